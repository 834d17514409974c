/*
 * Button handlers for the prologue: one advances the prologue scene, the other hides this object.
 */
using UnityEngine;

public class ToggleNext : MonoBehaviour
{
	public TweenAlpha next;

	public void UnHideToggle()
	{
		GameObject.Find("PrologueManager").GetComponent<Prologue>().NextScene();
	}

	// 다음 씬 넘어가는 버튼 없어짐.
	public void InActive()
	{
		 gameObject.SetActive (false);
	}
}
