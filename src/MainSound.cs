/*
 * Keeps the first instance's object alive across scene loads; each instance's Start points the
 * shared static BGM at its own AudioSource.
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
		BGM = GetComponent<AudioSource>();
		if (!bCreated)
		{
			DontDestroyOnLoad(transform.gameObject);
			bCreated = true;
		}
	}
}
