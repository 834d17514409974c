/*
 * Keeps the first instance's object alive across scene loads and points the shared static BGM at its
 * AudioSource; a later instance (the scene loaded again) destroys itself.
 */
using UnityEngine;

public class MainSound : MonoBehaviour
{

	public static bool bCreated;

	public static bool bMusicOn;

	public static AudioSource BGM;

	public static AudioClip PrologueClip = null;
	// Use this for initialization
	void Start () {
		if (!bCreated)
		{
			BGM = GetComponent<AudioSource>();
			DontDestroyOnLoad(transform.gameObject);
			bCreated = true;
		}
		else
		{
			Destroy(transform.gameObject);
		}
	}
}
