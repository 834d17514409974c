/*
 * Plays a looping sound on the game's audio source while the player, or anything on layer 8,
 * touches this object through a trigger or a collision, and lets the loop run out when contact
 * ends. The source is kept in a static field, so all instances drive the same AudioSource.
 */
using UnityEngine;
using System;

public class StayObject_Sound : MonoBehaviour
{
    static AudioSource audioSource;

    public AudioClip clip;

    private void OnEnable()
    {
        // The source is fetched and stopped only outside map previews and in the listed play
        // modes; otherwise this instance leaves the static field as it was.
        if (!Global.bPreviewMap)
        {
            if (Global.nMode == Global.Mode.Story || Global.nMode == Global.Mode.MapEditor_Play || Global.nMode == Global.Mode.CustomMap_Play || Global.nMode == Global.Mode.CustomMap_Play)
            {
                audioSource = GameEngine.audiosource;
                audioSource.Stop();
            }
        }
    }

    void OnTriggerEnter2D(Collider2D col)
    {
        if (Global.isSFX && GameEngine.bGameStart)
        {
            // Only the part before the first underscore is compared, so both "Player(Clone)" and
            // "Player(Clone)_2" match.
            string[] nameParts = col.gameObject.name.Split('_');
            if (nameParts[0] == "Player(Clone)" || col.gameObject.layer == 8)
            {
                audioSource.clip = clip;
                audioSource.loop = true;
                audioSource.Play();
            }
        }
    }

    void OnCollisionEnter2D(Collision2D col)
    {
        if (Global.isSFX && GameEngine.bGameStart)
        {
            string[] nameParts = col.gameObject.name.Split('_');
            if (nameParts[0] == "Player(Clone)" || col.gameObject.layer == 8)
            {
                audioSource.clip = clip;
                audioSource.loop = true;
                audioSource.Play();
            }
        }
    }
    void OnCollisionExit2D(Collision2D col)
    {
        if (Global.isSFX && GameEngine.bGameStart)
        {
            string[] nameParts = col.gameObject.name.Split('_');
            if (nameParts[0] == "Player(Clone)" || col.gameObject.layer == 8)
            {
                // Clearing loop lets the current pass of the clip finish instead of cutting it
                // off.
                audioSource.loop = false;
            }
        }
    }

    void OnTriggerExit2D(Collider2D col)
    {
        if (Global.isSFX && GameEngine.bGameStart)
        {
            string[] nameParts = col.gameObject.name.Split('_');
            if (nameParts[0] == "Player(Clone)" || col.gameObject.layer == 8)
            {
                audioSource.loop = false;
            }
        }
    }
}
