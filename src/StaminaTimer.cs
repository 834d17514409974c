/*
 * Draws a stamina bar made of sprite slots, plus a recharge countdown label. Start finds the
 * PopupManager and paints the slots with StaminaFill. Each frame, Timer refreshes the countdown
 * while the stamina popup is open. It calls UpdateStamina when a global flag requests it, and
 * repaints fully once after the app loses focus. Global.currentUIStamina holds the last drawn
 * value, so UpdateStamina can work out which slots changed.
 */
using System;
using UnityEngine;

public class StaminaTimer : MonoBehaviour
{
	private PopupManager popupManager;
	public GameObject img_Timer;
	public UILabel txt_Timer;
	public GameObject StaminaIndicator;
	public UIGrid StaminaGrid;
	public UISprite[] Stamina;
	public GameObject wasteStaminaEffect;
	public GameObject chargeStaminaEffect;
	/// <summary>
	/// Set when focus is lost; the next Timer call repaints with StaminaFill and clears it.
	/// </summary>
	private bool update;

	private void Start()
	{
		popupManager = GameObject.Find("PopupManager").GetComponent<PopupManager>();
		StaminaFill();
		// StaminaFill has just drawn the current value, so a pending refresh request is dropped.
		Global.tempRefreshStamina = false;
	}

	private void Update()
	{
		Timer();
	}

	private void Timer()
	{
		if (popupManager.bOpenStaminaPopup)
		{
			if (Data.pData.GetStamina() < Data.staminaMax)
			{
				// Only minutes and seconds are shown, so for example 90 seconds of ticks reads
				// "01:30".
				TimeSpan timeSpan = TimeSpan.FromTicks(Data.staminaCooltime);
				txt_Timer.text = string.Format("{0:D2}:{1:D2}", timeSpan.Minutes, timeSpan.Seconds);
			}
			else if (Data.pData.GetStamina() >= Data.staminaMax)
			{
				img_Timer.SetActive(false);
				// At or above max the timer icon is hidden and the label is centred at x 0.
				txt_Timer.text = Global.Strings[0][45];
				txt_Timer.transform.localPosition = new Vector3(0f, -22f, 0f);
			}
		}

		if (Global.bGetStamina || Global.tempRefreshStamina)
		{
			UpdateStamina();
		}

		if (update)
		{
			StaminaFill();
			update = false;
		}
	}

	private void OnApplicationFocus(bool bFocus)
	{
		if (!bFocus)
		{
			update = true;
		}
	}

	public void UpdateStamina()
	{
		if (Data.pData.GetStamina() <= Data.staminaMax)
		{
			StaminaIndicator.SetActive(false);
			StaminaGrid.enabled = true;
			img_Timer.SetActive(true);
			txt_Timer.transform.localPosition = new Vector3(11f, -22f, 0f);
			// Empty slots occupy the front of the array. With max 5, shown 2 and now 4,
			// emptyBefore is 3 and emptyNow is 1, so slots 2 and 1 light up, each with a charge
			// effect. If stamina dropped, the loop body never runs.
			int emptyBefore = Data.staminaMax - Global.currentUIStamina;
			int emptyNow = Data.staminaMax - Data.pData.GetStamina();
			int slot = emptyBefore - 1;
			while (slot >= emptyNow)
			{
				Stamina[slot].color = new Color(1f, 1f, 1f, 1f);
				Stamina[slot].transform.FindChild("Glow").gameObject.SetActive(true);
				GameObject effect = UnityEngine.Object.Instantiate(chargeStaminaEffect);
				effect.transform.SetParent(Stamina[slot].transform);
				effect.transform.localPosition = new Vector3(-5.5f, -8.5f, 0f);
				effect.transform.localScale = new Vector3(1f, 1f, 1f);
				slot--;
			}
		}

		if (Data.pData.GetStamina() > Data.staminaMax)
		{
			StaminaIndicator.SetActive(true);
			StaminaGrid.enabled = true;
			img_Timer.SetActive(false);
			txt_Timer.transform.localPosition = new Vector3(0f, -22f, 0f);
			// Shows the surplus, so 7 of 5 reads "+2".
			StaminaIndicator.transform.FindChild("txt_StminaOver").GetComponent<UILabel>().text = "+" + (Data.pData.GetStamina() - Data.staminaMax);
			for (int i = 0; i < Data.staminaMax; i++)
			{
				Stamina[i].color = new Color(1f, 1f, 1f, 1f);
				Stamina[i].transform.FindChild("Glow").gameObject.SetActive(true);
			}
		}

		Global.currentUIStamina = Data.pData.GetStamina();
	}

	public void StaminaFill()
	{
		// Repaints everything without effects and resets the drawn value.
		Global.currentUIStamina = Data.pData.GetStamina();
		if (Global.currentUIStamina < Data.staminaMax)
		{
			StaminaIndicator.SetActive(false);
			StaminaGrid.enabled = true;
			img_Timer.SetActive(true);
			txt_Timer.transform.localPosition = new Vector3(11f, -22f, 0f);
			for (int i = 0; i < Data.staminaMax; i++)
			{
				Stamina[i].color = new Color(1f, 1f, 1f, 1f);
				Stamina[i].transform.FindChild("Glow").gameObject.SetActive(true);
			}
			// With max 5 and stamina 3, slots 0 and 1 are dimmed to half alpha with no glow.
			for (int j = 0; j < Data.staminaMax - Data.pData.GetStamina(); j++)
			{
				Stamina[j].color = new Color(1f, 1f, 1f, 0.5f);
				Stamina[j].transform.FindChild("Glow").gameObject.SetActive(false);
			}
		}
		else if (Global.currentUIStamina == Data.staminaMax)
		{
			StaminaIndicator.SetActive(false);
			StaminaGrid.enabled = true;
			img_Timer.SetActive(false);
			txt_Timer.transform.localPosition = new Vector3(0f, -22f, 0f);
			int i = 0;
			while (i < Data.staminaMax)
			{
				Stamina[i].color = new Color(1f, 1f, 1f, 1f);
				Stamina[i].transform.FindChild("Glow").gameObject.SetActive(true);
				i++;
			}
		}
		else if (Global.currentUIStamina > Data.staminaMax)
		{
			StaminaIndicator.SetActive(true);
			StaminaGrid.enabled = true;
			img_Timer.SetActive(false);
			txt_Timer.transform.localPosition = new Vector3(0f, -22f, 0f);
			StaminaIndicator.transform.FindChild("txt_StminaOver").GetComponent<UILabel>().text = "+" + (Data.pData.GetStamina() - Data.staminaMax);
			for (int k = 0; k < Data.staminaMax; k++)
			{
				Stamina[k].color = new Color(1f, 1f, 1f, 1f);
				Stamina[k].transform.FindChild("Glow").gameObject.SetActive(true);
			}
		}
	}
}
