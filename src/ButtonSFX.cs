/*
 * On click, plays buttonSFX once through Global.SFX when the button is enabled and SFX is on.
 */
using UnityEngine;

public class ButtonSFX : MonoBehaviour
{
    public AudioClip buttonSFX;
    
    public void OnClick()
    {
        if (this.GetComponent<UIButton>().enabled)
        {
            if (Global.isSFX)
                Global.SFX.PlayOneShot(buttonSFX);
        }
    }
}
