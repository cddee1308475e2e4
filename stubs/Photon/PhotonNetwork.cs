// Stand-in for Photon PUN classic: the game server is not available here; offline, RPCs run on the same object at once.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public enum PhotonTargets { All }

public class PhotonPlayer { }

public class PunRPCAttribute : System.Attribute { }

public static class PhotonNetwork
{
	public static void sendCustomDict(int c_code, Dictionary<byte, object> c_dict)
	{
		string msg = "Photon offline, not sent: event " + c_code;
		foreach (KeyValuePair<byte, object> kv in c_dict)
		{
			msg += " " + kv.Key + "=" + kv.Value;
		}
		Debug.Log(msg);
	}

	public static void getShopList(string c_a, string c_b)
	{
		Debug.Log("Photon offline, not sent: getShopList " + c_a + " " + c_b);
	}
}

public class PhotonView : MonoBehaviour
{
	public void RPC(string methodName, PhotonTargets target, params object[] parameters) { runRPC(methodName, parameters); }

	/// <summary>
	/// targetPlayer is ignored and the call runs on this object, unlike PUN, which sends it to that
	/// player.
	/// </summary>
	public void RPC(string methodName, PhotonPlayer targetPlayer, params object[] parameters) { runRPC(methodName, parameters); }

	void runRPC(string c_name, object[] c_args)
	{
		bool found = false;
		foreach (MonoBehaviour mb in GetComponents<MonoBehaviour>())
		{
			MethodInfo m = mb.GetType().GetMethod(c_name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (m != null && m.IsDefined(typeof(PunRPCAttribute), true))
			{
				m.Invoke(mb, c_args);
				found = true;
			}
		}
		if (!found)
		{
			Debug.Log("PhotonView has no method " + c_name + " marked with [PunRPC]");
		}
	}
}
