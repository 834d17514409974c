/*
 * Plays a whale sound when `Global.isBGM` is set. NextAnimation waits 5–10 s, sets the Animator
 * int "Swim" to a random 0–6, and one second later sets it to 999.
 */
using UnityEngine;
using System.Collections;

public class WhaleControl : MonoBehaviour 
{
    public Animator whale;
    AudioSource audioSource;
    public AudioClip clip;

	void Start ()
    {
        audioSource = Global.SFX; 
	}


    public void Whale()
    {
        if(Global.isBGM)
        {
            audioSource.PlayOneShot(SoundManager.audioResource[9]);
        }
    }

    public IEnumerator NextAnimation()
    {
        yield return new WaitForSeconds(Random.Range(5f, 10f));
        whale.SetInteger("Swim", Random.Range(0, 7));
        StartCoroutine(WhaleAnimation());
        yield return null;
    }

    IEnumerator WhaleAnimation()
    {
        yield return new WaitForSeconds(1f);
        whale.SetInteger("Swim", 999);
    }
}
