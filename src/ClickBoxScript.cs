/// <summary>
/// A switch (tag "clickBox") that the player turns on by landing on it; no key is needed.
/// </summary>
public class ClickBoxScript : SwitchScript
{
	public void clickThis ()
	{
		trunOn ();
	}
}
