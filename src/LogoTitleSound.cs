/*
 * Plays a logo sound at half volume only when music, effects and prologue-finished flags allow it.
 */
using UnityEngine;

public class LogoTitleSound : MonoBehaviour
{
	public void SoundPlay()
	{
		if (Global.isBGM && Global.finishPrologue != 0 && Global.mainState == eMainState.MAIN_LOGO && Global.isSFX)
		{
			Global.SFX.PlayOneShot(SoundManager.audioResource[66], 0.5f);
		}
	}
}
