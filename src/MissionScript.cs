using System.Collections.Generic;

/// <summary>
/// Mission progress: how many times each action ("make", "clear", "get") was done with each lid.
/// </summary>
public class MissionScript
{
	// Keyed "action:lid".
	public static Dictionary<string, int> m_counts = new Dictionary<string, int> ();

	public static void runMisson (string c_action, string c_lid, int c_count)
	{
		string key = c_action + ":" + c_lid;
		int old;
		m_counts.TryGetValue (key, out old);
		m_counts [key] = old + c_count;
	}
}
