using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts;

public class Orb : MonoBehaviour {
	private bool bCooldown;
	private List<string[]> objects = new List<string[]>();
	private List<GameObject> linkedList = new List<GameObject>();
	private Animator anim;
	private int type;

	void Start () {
		if (Global.bPreviewMap) {
			return;	
		}
		
		string[] stringArray = gameObject.name.Split('_');
		if (Global.nMode == Global.Mode.Play || Global.nMode == Global.Mode.MapEditor_Play || Global.nMode == Global.Mode.CustomMap_Play) {
			int triggerID = int.Parse (stringArray[2]);
			Trigger trigger = GameEngine.triggerMap.getTrigger(triggerID);
			linkedList = trigger.getList();
		}
		anim = gameObject.GetComponent<Animator>();
		if (stringArray[0] == "WaterOrb(Clone)") {
			type = 0;
		} else if (stringArray[0] == "WaterOrb2(Clone)") {
			type = 1;
		} else if (stringArray[0] == "BarOrb(Clone)") {
			type = 2;
		}
	}

	void FixedUpdate () {
		if (!GameEngine.bGameStart) {
			return;
		}
		int length = objects.Count;

		for (int i = 0; i < length; i++) {
			if (!bCooldown) {
				for (int j = 0; j < linkedList.Count; j++) {
					if (type == 0) {
						if (Global.isSFX && j == 0) {
							Global.SFX.PlayOneShot(SoundManager.audioResource[14]);
						}
						if (linkedList[j].GetComponent<BoxCollider2D>().enabled) {
							linkedList[j].GetComponent<BoxCollider2D>().enabled = false;
							linkedList[j].GetComponent<ParticleSystem>().startSize = UnityEngine.Random.Range(1.6f, 2.6f);
							linkedList[j].transform.FindChild("JetTrigger").GetComponent<BoxCollider2D>().enabled = false;
							linkedList[j].transform.FindChild("JetTriggerOff").GetComponent<BoxCollider2D>().enabled = true;
							linkedList[j].transform.FindChild("NearBubble").GetComponent<ParticleSystem>().emissionRate = 0;
							linkedList[j].transform.FindChild("JetBubble").GetComponent<ParticleSystem>().emissionRate = 0;
							linkedList[j].transform.FindChild("ForceDirection").GetComponent<ParticleSystem>().emissionRate = 0;
							linkedList[j].transform.FindChild("WaterJet").GetComponent<ParticleSystem>().emissionRate = 0;
						} else {
							linkedList[j].GetComponent<BoxCollider2D>().enabled = true;
							linkedList[j].GetComponent<ParticleSystem>().startSize = UnityEngine.Random.Range(3.3f, 5.3f);
							linkedList[j].transform.FindChild("JetTrigger").GetComponent<BoxCollider2D>().enabled = true;
							linkedList[j].transform.FindChild("JetTriggerOff").GetComponent<BoxCollider2D>().enabled = false;
							linkedList[j].transform.FindChild("NearBubble").GetComponent<ParticleSystem>().emissionRate = 10;
							linkedList[j].transform.FindChild("JetBubble").GetComponent<ParticleSystem>().emissionRate = 10;
							linkedList[j].transform.FindChild("ForceDirection").GetComponent<ParticleSystem>().emissionRate = 3;
							linkedList[j].transform.FindChild("WaterJet").GetComponent<ParticleSystem>().emissionRate = 7;
						}
					} else if (type == 1) {
						if (Global.isSFX && j == 0) {
							Global.SFX.PlayOneShot(SoundManager.audioResource[37]);
						}
						if (linkedList[j].GetComponent<BoxCollider2D>().enabled) {
							StartCoroutine(PulseOff(j));
						} else {
							StartCoroutine(PulseOn(j));
						}
					} else if (type == 2) {
						StartCoroutine(RotateBar(j));
						anim.SetTrigger("Hit");
					}
				}
				if (type != 2) {
					bCooldown = true;
					anim.SetTrigger("Off");
					StartCoroutine(CooldownTimer());
				}
			}
		}
		objects.Clear();
	}
	
	IEnumerator RotateBar(int index) {
		int count = 0;
		while (count < 45) {
			linkedList[index].GetComponent<Transform>().Rotate(new Vector3(0f, 0f, 9f));
			yield return new WaitForFixedUpdate();
			count+=9;	
		}
	}

	IEnumerator PulseOff(int index) {
		linkedList[index].GetComponent<BoxCollider2D>().enabled = false;
		linkedList[index].GetComponent<ParticleSystem>().startSize = UnityEngine.Random.Range(1.6f, 2.6f);
		linkedList[index].transform.FindChild("JetTrigger").GetComponent<BoxCollider2D>().enabled = false;
		linkedList[index].transform.FindChild("JetTriggerOff").GetComponent<BoxCollider2D>().enabled = true;
		linkedList[index].transform.FindChild("NearBubble").GetComponent<ParticleSystem>().emissionRate = 0;
		linkedList[index].transform.FindChild("JetBubble").GetComponent<ParticleSystem>().emissionRate = 0;
		linkedList[index].transform.FindChild("ForceDirection").GetComponent<ParticleSystem>().emissionRate = 0;
		linkedList[index].transform.FindChild("WaterJet").GetComponent<ParticleSystem>().emissionRate = 0;
		yield return new WaitForSeconds(3.0f);
		linkedList[index].GetComponent<BoxCollider2D>().enabled = true;
		linkedList[index].GetComponent<ParticleSystem>().startSize = UnityEngine.Random.Range(3.3f, 5.3f);
		linkedList[index].transform.FindChild("JetTrigger").GetComponent<BoxCollider2D>().enabled = true;
		linkedList[index].transform.FindChild("JetTriggerOff").GetComponent<BoxCollider2D>().enabled = false;
		linkedList[index].transform.FindChild("NearBubble").GetComponent<ParticleSystem>().emissionRate = 10;
		linkedList[index].transform.FindChild("JetBubble").GetComponent<ParticleSystem>().emissionRate = 10;
		linkedList[index].transform.FindChild("ForceDirection").GetComponent<ParticleSystem>().emissionRate = 3;
		linkedList[index].transform.FindChild("WaterJet").GetComponent<ParticleSystem>().emissionRate = 7;
	}

	IEnumerator PulseOn(int index) {
		linkedList[index].GetComponent<BoxCollider2D>().enabled = true;
		linkedList[index].GetComponent<ParticleSystem>().startSize = UnityEngine.Random.Range(3.3f, 5.3f);
		linkedList[index].transform.FindChild("JetTrigger").GetComponent<BoxCollider2D>().enabled = true;
		linkedList[index].transform.FindChild("JetTriggerOff").GetComponent<BoxCollider2D>().enabled = false;
		linkedList[index].transform.FindChild("NearBubble").GetComponent<ParticleSystem>().emissionRate = 10;
		linkedList[index].transform.FindChild("JetBubble").GetComponent<ParticleSystem>().emissionRate = 10;
		linkedList[index].transform.FindChild("ForceDirection").GetComponent<ParticleSystem>().emissionRate = 3;
		linkedList[index].transform.FindChild("WaterJet").GetComponent<ParticleSystem>().emissionRate = 7;
		yield return new WaitForSeconds(3.0f);
		linkedList[index].GetComponent<BoxCollider2D>().enabled = false;
		linkedList[index].GetComponent<ParticleSystem>().startSize = UnityEngine.Random.Range(1.6f, 2.6f);
		linkedList[index].transform.FindChild("JetTrigger").GetComponent<BoxCollider2D>().enabled = false;
		linkedList[index].transform.FindChild("JetTriggerOff").GetComponent<BoxCollider2D>().enabled = true;
		linkedList[index].transform.FindChild("NearBubble").GetComponent<ParticleSystem>().emissionRate = 0;
		linkedList[index].transform.FindChild("JetBubble").GetComponent<ParticleSystem>().emissionRate = 0;
		linkedList[index].transform.FindChild("ForceDirection").GetComponent<ParticleSystem>().emissionRate = 0;
		linkedList[index].transform.FindChild("WaterJet").GetComponent<ParticleSystem>().emissionRate = 0;
	}

	IEnumerator CooldownTimer() {
		yield return new WaitForSeconds(3.0f);
		bCooldown = false;
	}
	
	 void OnCollisionEnter2D(Collision2D col) {
		if (!GameEngine.bGameStart) {
			return;
		}
		string[] stringArray = col.gameObject.name.Split('_');
		if (stringArray[0] == "Player(Clone)" || stringArray[0] == "PlayerClone") {
			objects.Add(stringArray);
		}
	}
}
