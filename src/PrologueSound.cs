using UnityEngine;

public class PrologueSound : MonoBehaviour
{

	public static AudioSource BGM;
	public static bool bCreated;
	public static AudioClip PrologueClip = null;
	public static bool bMusicOn;
	
	void Start()
	{
		BGM = GetComponent<AudioSource>();
		
		if(!bCreated)
		{
			DontDestroyOnLoad(transform.gameObject);
			bCreated = true;
		}
	}
}
