// A plain stand-in for the Unity engine's old networking: one machine acting as the server, and no other machine.
using System;

namespace UnityEngine;

public class RPCAttribute : Attribute {
}

public enum RPCMode { Server, Others, All, AllBuffered }

public struct NetworkPlayer {
}

public struct NetworkViewID {
}

public struct NetworkMessageInfo {
	public double timestamp;
}

public class NetworkView : Component {
	public bool isMine = true;
	public NetworkViewID viewID;

	public void RPC (string name, RPCMode mode, params object[] args)
	{
		foreach (Component c in gameObject.components.ToArray ()) {
			if (mode != RPCMode.Others) {
				Engine.Call (c, name, args);
			}
		}
	}
}

public static class Network {
	public static NetworkPlayer player;
	public static double time => Time.time;
	public static void InitializeServer (int connections, int listenPort, bool useNat) { }
	/// <summary>
	/// Always false in this stub; Unity reports whether the machine has a public address.
	/// </summary>
	public static bool HavePublicAddress () => false;
	public static Object Instantiate (Object prefab, Vector3 position, Quaternion rotation, int group) => Object.Instantiate (prefab, position, rotation);
	public static void Destroy (GameObject gameObject) => Object.Destroy (gameObject);
	public static void RemoveRPCs (NetworkViewID viewID) { }
}
