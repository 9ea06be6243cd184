// Stand-in for Photon PUN classic's Photon.MonoBehaviour (a MonoBehaviour with photonView) and PhotonView:
// RPC records the call in PhotonNetwork.sentRPCs and, for targets that include this player (All, AllBuffered,
// MasterClient while master), invokes the [RPC] methods of that name on the view's GameObject by reflection.
// An RPC from another player reaches every view the same way (PhotonNetwork.SimulateRPC).
using System.Reflection;

namespace Photon
{
	public class MonoBehaviour : UnityEngine.MonoBehaviour
	{
		public PhotonView photonView
		{
			get
			{
				PhotonView view = GetComponent<PhotonView>();
				return view != null ? view : gameObject.AddComponent<PhotonView>();
			}
		}
	}
}

public class PhotonView : Photon.MonoBehaviour
{
	public void RPC(string methodName, PhotonTargets target, params object[] parameters)
	{
		PhotonNetwork.SentRPC rpc = new PhotonNetwork.SentRPC { methodName = methodName, target = target, parameters = parameters };
		if (PhotonNetwork.Send(rpc)) Execute(methodName, parameters);
	}

	// Runs the [RPC] methods of that name on this view's GameObject, as PUN does for an RPC that reaches this player.
	internal void Execute(string methodName, object[] parameters)
	{
		const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
		foreach (UnityEngine.MonoBehaviour script in GetComponents<UnityEngine.MonoBehaviour>())
			foreach (MethodInfo method in script.GetType().GetMethods(flags))
				if (method.Name == methodName && method.IsDefined(typeof(UnityEngine.RPC), true) && method.GetParameters().Length == parameters.Length)
					method.Invoke(script, parameters);
	}
}
