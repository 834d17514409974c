/*
 * Polls the network every five seconds by restarting its own coroutine, counting consecutive
 * failed checks read from Global.bConnectNetwork. When a pass starts with two or more failures, it
 * closes this popup through its btn_Close child and calls DisconnectNetwork.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class CheckNetwork : MonoBehaviour
{
	private PopupManager popupManager;

	private RequestNetwork checkNetwork;

	private int count;

	private void Start()
	{
		this.popupManager = GameObject.Find("PopupManager").GetComponent<PopupManager>();
		this.checkNetwork = GameObject.Find("GameObject").GetComponent<RequestNetwork>();
		base.StartCoroutine("NetworkChecking");
	}

	private IEnumerator NetworkChecking()
	{
		if (this.count >= 2)
		{
			this.popupManager.ExitButton(base.transform.FindChild("btn_Close"));
			this.popupManager.DisconnectNetwork();
		}
		this.checkNetwork.CheckNetwork();
		if (!Global.bConnectNetwork)
		{
			this.count++;
		}
		else
		{
			this.count = 0;
		}
		yield return new WaitForSeconds(5f);
		base.StartCoroutine("NetworkChecking");
		yield break;
	}
}
