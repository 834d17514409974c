/*
 * The daily login reward popup (Prefabs/Popups/DailyRewardPopup), opened from Main and after the
 * first clear of stage 1-1. The reward is login reward Data.nDailyRewardNum as Data.SaveAll
 * registers it: type 0 (a hint, item kind 0), quantity 1. Watching the ad doubles it (ADBonus).
 * It closes as the daily event check popup does.
 */
using Assets.Scripts;
using UnityEngine;

public class DailyReward : DailyRewardCheck
{
	public UILabel AD_ButtonText;

	public GameObject Reward;

	public UIButton Confirm;

	public UIButton ADButton;

	public int ADBonus = 1;

	private void Start()
	{
		if (this.AD_ButtonText != null)
		{
			this.AD_ButtonText.bitmapFont = Global.Fonts[Global.Language - 1];
			this.AD_ButtonText.text = Global.Strings[0][91];
		}
		this.Reward.transform.FindChild("txt_EA").GetComponent<UILabel>().text = "x" + 1;
		if (Global.isSFX)
		{
			Global.SFX.PlayOneShot(SoundManager.audioResource[60]);
		}
		if (this.ADButton != null)
		{
			EventDelegate.Add(this.ADButton.onClick, delegate
			{
				Global.pTP_ADMOB.RewardVideoShow(3);
			});
		}
		EventDelegate.Add(this.Confirm.onClick, delegate
		{
			this.GetDailyReward();
		});
	}

	public void GetDailyReward()
	{
		int amount = 1 * this.ADBonus;
		Data.pData.AddItem(0, amount);
		Data.pData.ClaimReward(Data.nDailyRewardNum);
		Global.FirebaseLog("DailyReward", Data.pData.getCurrentRewardCount(Data.nDailyRewardNum).ToString(), amount.ToString());
		Player_IO.Save();
		this.Close();
	}

	public void AfterADView()
	{
		if (this.ADButton != null)
		{
			this.ADButton.gameObject.SetActive(false);
		}
		this.Confirm.transform.localPosition = new Vector3(0f, this.Confirm.transform.localPosition.y, this.Confirm.transform.localPosition.z);
		this.Reward.transform.FindChild("txt_EA").GetComponent<UILabel>().text = "x" + 1 * this.ADBonus;
	}
}
