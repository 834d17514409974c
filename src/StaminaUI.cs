/*
 * Shows one of three stamina views: permanent infinite stamina, timed infinite stamina with a
 * countdown, or the normal view. CheckInfinity picks the view, and Update refreshes the countdown
 * each frame while timed mode is active.
 */
using System;
using UnityEngine;

public class StaminaUI : MonoBehaviour
{
	public GameObject NormalUI;
	public GameObject InfinityTimerUI;
	public GameObject InfinityPermUI;
	public UILabel InfinityTimer;

	private void Start()
	{
		CheckInfinity();
	}

	private void Update()
	{
		if (Data.pData.IsInfStamina() && !Data.pData.IsPermInfStamina())
		{
			// Data.InfStaminaRemain is read as ticks. The format drops days, so 26 hours remaining
			// shows 02:00:00.
			TimeSpan timeSpan = TimeSpan.FromTicks(Data.InfStaminaRemain);
			InfinityTimer.text = string.Format("{0:D2}:{1:D2}:{2:D2}", timeSpan.Hours, timeSpan.Minutes, timeSpan.Seconds);
		}
	}

	/// <summary>
	/// Update never switches views, so the timer view stays up until this method runs again.
	/// </summary>
	public void CheckInfinity()
	{
		if (Data.pData.IsPermInfStamina())
		{
			NormalUI.SetActive(false);
			InfinityTimerUI.SetActive(false);
			InfinityPermUI.SetActive(true);
		}
		else if (Data.pData.IsInfStamina())
		{
			NormalUI.SetActive(false);
			InfinityTimerUI.SetActive(true);
			InfinityPermUI.SetActive(false);
			InfinityTimer.gameObject.SetActive(true);
			InfinityTimer.bitmapFont = Global.Fonts[Global.Language - 1];
		}
		else
		{
			NormalUI.SetActive(true);
			InfinityTimerUI.SetActive(false);
			InfinityPermUI.SetActive(false);
		}
	}
}
