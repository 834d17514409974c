/*
 * Network check on "GameObject" (Global.rNetwork): CheckNetwork sets Global.bConnectNetwork at
 * once from the device's reachability.
 */
using UnityEngine;

public class RequestNetwork : MonoBehaviour
{
	public void CheckNetwork()
	{
		Global.bConnectNetwork = Application.internetReachability != NetworkReachability.NotReachable;
	}
}
