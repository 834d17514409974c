/*
 * Makes an orb that, when a player hits it, switches the objects tied to its trigger.
 * OnCollisionEnter2D queues each player hit in objects, and FixedUpdate later works through that
 * queue once the game has started, then empties it. The orb type, taken from the prefab name in
 * Start, picks the action: type 0 flips each jet on or off for good, type 1 flips it for three
 * seconds and then flips it back, and type 2 turns each bar by 45 degrees. Types 0 and 1 then lock
 * the orb for three seconds, while type 2 never locks.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts;

public class Orb : MonoBehaviour {
	/// <summary>
	/// Set after a type 0 or 1 action and cleared by CooldownTimer three seconds later; type 2
	/// never sets it.
	/// </summary>
	private bool bCooldown;
	/// <summary>
	/// Name parts of the players that hit the orb since the last FixedUpdate; only the count is
	/// read.
	/// </summary>
	private List<string[]> objects = new List<string[]>();
	/// <summary>
	/// Filled from the trigger in play modes only; otherwise it stays empty and FixedUpdate acts on
	/// nothing.
	/// </summary>
	private List<GameObject> linkedObjects = new List<GameObject>();
	private Animator anim;
	/// <summary>
	/// Any other prefab name leaves the default 0, so it acts like WaterOrb.
	/// </summary>
	private int type;

	void Start () {
		// On a map preview nothing is set up, so anim stays null and linkedObjects stays empty.
		if (Global.bPreviewMap) {
			return;	
		}
		
		string[] nameParts = gameObject.name.Split('_');
		if (Global.nMode == Global.Mode.Play || Global.nMode == Global.Mode.MapEditor_Play || Global.nMode == Global.Mode.CustomMap_Play) {
			// The third underscore part of the name must parse as an integer, e.g.
			// "WaterOrb(Clone)_a_7" uses trigger 7.
			int triggerID = int.Parse (nameParts[2]);
			Trigger trigger = GameEngine.triggerMap.getTrigger(triggerID);
			linkedObjects = trigger.getList();
		}
		anim = gameObject.GetComponent<Animator>();
		if (nameParts[0] == "WaterOrb(Clone)") {
			type = 0;
		} else if (nameParts[0] == "WaterOrb2(Clone)") {
			type = 1;
		} else if (nameParts[0] == "BarOrb(Clone)") {
			type = 2;
		}
	}

	void FixedUpdate () {
		if (!GameEngine.bGameStart) {
			return;
		}
		// Each queued hit repeats the pass; for types 0 and 1 the first pass sets bCooldown, so
		// later hits in the same step do nothing, while two type 2 hits in one step turn the bars
		// twice.
		for (int i = 0; i < objects.Count; i++) {
			if (!bCooldown) {
				for (int j = 0; j < linkedObjects.Count; j++) {
					if (type == 0) {
						// The sound plays once per activation, not once per linked object.
						if (Global.isSFX && j == 0) {
							Global.SFX.PlayOneShot(SoundManager.audioResource[14]);
						}
						// An enabled main collider means the jet is on; this branch turns it off
						// by shrinking particles, swapping JetTrigger for JetTriggerOff and
						// zeroing child emission, and the else branch restores sizes of 3.3 to 5.3
						// and emission rates of 10, 10, 3 and 7.
						if (linkedObjects[j].GetComponent<BoxCollider2D>().enabled) {
							linkedObjects[j].GetComponent<BoxCollider2D>().enabled = false;
							linkedObjects[j].GetComponent<ParticleSystem>().startSize = UnityEngine.Random.Range(1.6f, 2.6f);
							linkedObjects[j].transform.FindChild("JetTrigger").GetComponent<BoxCollider2D>().enabled = false;
							linkedObjects[j].transform.FindChild("JetTriggerOff").GetComponent<BoxCollider2D>().enabled = true;
							linkedObjects[j].transform.FindChild("NearBubble").GetComponent<ParticleSystem>().emissionRate = 0;
							linkedObjects[j].transform.FindChild("JetBubble").GetComponent<ParticleSystem>().emissionRate = 0;
							linkedObjects[j].transform.FindChild("ForceDirection").GetComponent<ParticleSystem>().emissionRate = 0;
							linkedObjects[j].transform.FindChild("WaterJet").GetComponent<ParticleSystem>().emissionRate = 0;
						} else {
							linkedObjects[j].GetComponent<BoxCollider2D>().enabled = true;
							linkedObjects[j].GetComponent<ParticleSystem>().startSize = UnityEngine.Random.Range(3.3f, 5.3f);
							linkedObjects[j].transform.FindChild("JetTrigger").GetComponent<BoxCollider2D>().enabled = true;
							linkedObjects[j].transform.FindChild("JetTriggerOff").GetComponent<BoxCollider2D>().enabled = false;
							linkedObjects[j].transform.FindChild("NearBubble").GetComponent<ParticleSystem>().emissionRate = 10;
							linkedObjects[j].transform.FindChild("JetBubble").GetComponent<ParticleSystem>().emissionRate = 10;
							linkedObjects[j].transform.FindChild("ForceDirection").GetComponent<ParticleSystem>().emissionRate = 3;
							linkedObjects[j].transform.FindChild("WaterJet").GetComponent<ParticleSystem>().emissionRate = 7;
						}
					} else if (type == 1) {
						if (Global.isSFX && j == 0) {
							Global.SFX.PlayOneShot(SoundManager.audioResource[37]);
						}
						if (linkedObjects[j].GetComponent<BoxCollider2D>().enabled) {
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
		// Emptying the queue means hits that arrive during the cooldown are dropped, not saved for
		// later.
		objects.Clear();
	}
	
	/// <summary>
	/// Turns the bar 9 degrees per physics step while count runs 0, 9, 18, 27, 36, so five steps
	/// give 45 degrees.
	/// </summary>
	IEnumerator RotateBar(int index) {
		int count = 0;
		while (count < 45) {
			linkedObjects[index].GetComponent<Transform>().Rotate(new Vector3(0f, 0f, 9f));
			yield return new WaitForFixedUpdate();
			count+=9;	
		}
	}

	/// <summary>
	/// Uses the same off and on values as the type 0 branches, but restores the jet after three
	/// seconds.
	/// </summary>
	IEnumerator PulseOff(int index) {
		linkedObjects[index].GetComponent<BoxCollider2D>().enabled = false;
		linkedObjects[index].GetComponent<ParticleSystem>().startSize = UnityEngine.Random.Range(1.6f, 2.6f);
		linkedObjects[index].transform.FindChild("JetTrigger").GetComponent<BoxCollider2D>().enabled = false;
		linkedObjects[index].transform.FindChild("JetTriggerOff").GetComponent<BoxCollider2D>().enabled = true;
		linkedObjects[index].transform.FindChild("NearBubble").GetComponent<ParticleSystem>().emissionRate = 0;
		linkedObjects[index].transform.FindChild("JetBubble").GetComponent<ParticleSystem>().emissionRate = 0;
		linkedObjects[index].transform.FindChild("ForceDirection").GetComponent<ParticleSystem>().emissionRate = 0;
		linkedObjects[index].transform.FindChild("WaterJet").GetComponent<ParticleSystem>().emissionRate = 0;
		yield return new WaitForSeconds(3.0f);
		linkedObjects[index].GetComponent<BoxCollider2D>().enabled = true;
		linkedObjects[index].GetComponent<ParticleSystem>().startSize = UnityEngine.Random.Range(3.3f, 5.3f);
		linkedObjects[index].transform.FindChild("JetTrigger").GetComponent<BoxCollider2D>().enabled = true;
		linkedObjects[index].transform.FindChild("JetTriggerOff").GetComponent<BoxCollider2D>().enabled = false;
		linkedObjects[index].transform.FindChild("NearBubble").GetComponent<ParticleSystem>().emissionRate = 10;
		linkedObjects[index].transform.FindChild("JetBubble").GetComponent<ParticleSystem>().emissionRate = 10;
		linkedObjects[index].transform.FindChild("ForceDirection").GetComponent<ParticleSystem>().emissionRate = 3;
		linkedObjects[index].transform.FindChild("WaterJet").GetComponent<ParticleSystem>().emissionRate = 7;
	}

	/// <summary>
	/// Does the reverse of PulseOff: the jet turns on now and switches back off after three
	/// seconds.
	/// </summary>
	IEnumerator PulseOn(int index) {
		linkedObjects[index].GetComponent<BoxCollider2D>().enabled = true;
		linkedObjects[index].GetComponent<ParticleSystem>().startSize = UnityEngine.Random.Range(3.3f, 5.3f);
		linkedObjects[index].transform.FindChild("JetTrigger").GetComponent<BoxCollider2D>().enabled = true;
		linkedObjects[index].transform.FindChild("JetTriggerOff").GetComponent<BoxCollider2D>().enabled = false;
		linkedObjects[index].transform.FindChild("NearBubble").GetComponent<ParticleSystem>().emissionRate = 10;
		linkedObjects[index].transform.FindChild("JetBubble").GetComponent<ParticleSystem>().emissionRate = 10;
		linkedObjects[index].transform.FindChild("ForceDirection").GetComponent<ParticleSystem>().emissionRate = 3;
		linkedObjects[index].transform.FindChild("WaterJet").GetComponent<ParticleSystem>().emissionRate = 7;
		yield return new WaitForSeconds(3.0f);
		linkedObjects[index].GetComponent<BoxCollider2D>().enabled = false;
		linkedObjects[index].GetComponent<ParticleSystem>().startSize = UnityEngine.Random.Range(1.6f, 2.6f);
		linkedObjects[index].transform.FindChild("JetTrigger").GetComponent<BoxCollider2D>().enabled = false;
		linkedObjects[index].transform.FindChild("JetTriggerOff").GetComponent<BoxCollider2D>().enabled = true;
		linkedObjects[index].transform.FindChild("NearBubble").GetComponent<ParticleSystem>().emissionRate = 0;
		linkedObjects[index].transform.FindChild("JetBubble").GetComponent<ParticleSystem>().emissionRate = 0;
		linkedObjects[index].transform.FindChild("ForceDirection").GetComponent<ParticleSystem>().emissionRate = 0;
		linkedObjects[index].transform.FindChild("WaterJet").GetComponent<ParticleSystem>().emissionRate = 0;
	}

	/// <summary>
	/// Lasts as long as a pulse, so the orb can't fire again for three seconds.
	/// </summary>
	IEnumerator CooldownTimer() {
		yield return new WaitForSeconds(3.0f);
		bCooldown = false;
	}
	
	 void OnCollisionEnter2D(Collision2D col) {
		if (!GameEngine.bGameStart) {
			return;
		}
		string[] nameParts = col.gameObject.name.Split('_');
		// Only the part of the name before the first underscore is compared, so "Player(Clone)_x"
		// counts as a player.
		if (nameParts[0] == "Player(Clone)" || nameParts[0] == "PlayerClone") {
			objects.Add(nameParts);
		}
	}
}
