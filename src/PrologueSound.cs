/*
 * Keeps one music AudioSource across scene loads; the first instance stores it in BGM, and later
 * copies destroy themselves.
 */
using UnityEngine;

public class PrologueSound : MonoBehaviour
{

	public static AudioSource BGM;
	public static bool bCreated;
	public static AudioClip PrologueClip = null;
	public static bool bMusicOn;
	
	void Start()
	{
		if(!bCreated)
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
