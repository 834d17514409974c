/*
 * Plays this object's clip on the shared Global.SFX source when a player clone or a layer-8 object
 * hits it or enters its trigger, but only while sound effects are on and the game has started.
 */
using UnityEngine;

public class ObjectSound : MonoBehaviour {
	
	AudioSource audioSource;
	public AudioClip clip;
	public bool canSound = true;

	// Use this for initialization
	void Start () {
		audioSource = Global.SFX;
	}

	void OnCollisionEnter2D(Collision2D col)
	{
		if (Global.isSFX && GameEngine.bGameStart)
		{
			// Only the text before the first underscore is compared, so both "Player(Clone)" and
			// "Player(Clone)_x" match.
			string[] spl = col.gameObject.name.Split('_');
			if (spl[0] == "Player(Clone)" || col.gameObject.layer == 8)
			{
				audioSource.PlayOneShot(clip);
			}
		}
	}

	void OnTriggerEnter2D(Collider2D col)
	{
		if (Global.isSFX && GameEngine.bGameStart)
		{
			string[] spl = col.gameObject.name.Split('_');
			if (spl[0] == "Player(Clone)" || col.gameObject.layer == 8)
			{
				audioSource.PlayOneShot(clip);
			}
		}
	}
}
