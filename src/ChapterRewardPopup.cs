/*
 * Popup that previews and grants one chapter reward, chosen by Type (0, 1 or 2); Type is read in
 * Start, so it must be set by then. Start fills the labels, star total and bar, then picks the gem
 * or solution icon and amount from Global.LevelType and Type. Confirm calls GetReward, which
 * grants the reward, records the claim, saves and calls Close. Close removes the popup from the
 * loaded-objects list of the current scene and destroys it. AfterADView hides the ad button and
 * relabels the amount with ADBonus.
 */
using System;
using Assets.Scripts;
using UnityEngine;
using UnityEngine.SceneManagement;

public class ChapterRewardPopup : MonoBehaviour
{
	public UILabel Title;

	public UILabel Descript;

	public UILabel Star;

	public UILabel AD_ButtonText;

	public UISprite Progress;

	public GameObject ChapterReward_Gem;

	public GameObject ChapterReward_Solution;

	public UIButton Confirm;

	public UIButton ADButton;

	public UILabel Goal_1;

	public UILabel Goal_2;

	public UILabel Goal_3;

	/// <summary>
	/// Same LevelType_chapter_index key format that ChapterReward checks; GetReward writes it for
	/// LevelType 0 and 1 so the chapter screen hides the matching button.
	/// </summary>
	private string RewardData_1;

	private string RewardData_2;

	private string RewardData_3;

	/// <summary>
	/// Reward index matching the goal: 0, 1 or 2 for the first, second and third threshold.
	/// </summary>
	public int Type;

	/// <summary>
	/// Multiplier applied to LevelType 0 and 1 rewards in GetReward and to every amount shown by
	/// AfterADView; it defaults to 1.
	/// </summary>
	public int ADBonus = 1;

	private void Start()
	{
		this.Goal_1.bitmapFont = Global.Fonts[Global.Language - 1];
		this.Goal_2.bitmapFont = Global.Fonts[Global.Language - 1];
		this.Goal_3.bitmapFont = Global.Fonts[Global.Language - 1];
		this.Title.bitmapFont = Global.Fonts[Global.Language - 1];
		this.Descript.bitmapFont = Global.Fonts[Global.Language - 1];
		this.Star.bitmapFont = Global.Fonts[Global.Language - 1];
		this.Title.text = Global.Strings[0][79];
		this.Descript.text = Global.Strings[0][36];
		// The ad label and ADButton are optional in the prefab, so both are checked for null
		// before use.
		if (this.AD_ButtonText != null)
		{
			this.AD_ButtonText.bitmapFont = Global.Fonts[Global.Language - 1];
			this.AD_ButtonText.text = Global.Strings[0][91];
		}
		if (Global.LevelType < 2)
		{
			this.Goal_1.text = "18";
			this.Goal_2.text = "36";
			this.Goal_3.text = "54";
			this.RewardData_1 = string.Concat(new object[]
			{
				Global.LevelType,
				"_",
				Global.selectedChapter,
				"_",
				0
			});
			this.RewardData_2 = string.Concat(new object[]
			{
				Global.LevelType,
				"_",
				Global.selectedChapter,
				"_",
				1
			});
			this.RewardData_3 = string.Concat(new object[]
			{
				Global.LevelType,
				"_",
				Global.selectedChapter,
				"_",
				2
			});
			this.Star.text = Data.pData.GetChapterRating(Global.selectedChapter - 1, Global.LevelType) + "/" + Global.chapterLevelCount[Global.selectedChapter - 1][0] * 3;
			this.Progress.fillAmount = (float)Data.pData.GetChapterRating(Global.selectedChapter - 1, Global.LevelType) / (float)(Global.chapterLevelCount[Global.selectedChapter - 1][0] * 3);
			// Previews for LevelType below 2: 75 gems for the first and third goal and one
			// solution item for the second, which match GetReward when ADBonus is 1.
			switch (this.Type)
			{
			case 0:
				this.ChapterReward_Gem.SetActive(true);
				this.ChapterReward_Solution.SetActive(false);
				this.ChapterReward_Gem.transform.FindChild("txt_EA").GetComponent<UILabel>().text = "x" + 75;
				break;
			case 1:
				this.ChapterReward_Gem.SetActive(false);
				this.ChapterReward_Solution.SetActive(true);
				this.ChapterReward_Solution.transform.FindChild("txt_EA").GetComponent<UILabel>().text = "x" + 1;
				break;
			case 2:
				this.ChapterReward_Gem.SetActive(true);
				this.ChapterReward_Solution.SetActive(false);
				this.ChapterReward_Gem.transform.FindChild("txt_EA").GetComponent<UILabel>().text = "x" + 75;
				break;
			}
		}
		else
		{
			this.Goal_1.text = "15";
			this.Goal_2.text = "30";
			this.Goal_3.text = "45";
			// With the ad button hidden, Confirm is moved to x 0 so it sits alone in the centre.
			if (this.ADButton != null)
			{
				this.ADButton.gameObject.SetActive(false);
			}
			this.Confirm.transform.localPosition = new Vector3(0f, this.Confirm.transform.localPosition.y, this.Confirm.transform.localPosition.z);
			int allDailyStars = Data.pData.GetAllDailyStars();
			this.Star.text = string.Concat(new object[]
			{
				allDailyStars,
				"/",
				45
			});
			this.Progress.fillAmount = allDailyStars / 45f;
			// Previews for this branch are 20, 30 and 40 gems, the same fixed amounts GetReward
			// grants.
			switch (this.Type)
			{
			case 0:
				this.ChapterReward_Gem.SetActive(true);
				this.ChapterReward_Solution.SetActive(false);
				this.ChapterReward_Gem.transform.FindChild("txt_EA").GetComponent<UILabel>().text = "x" + 20;
				break;
			case 1:
				this.ChapterReward_Gem.SetActive(true);
				this.ChapterReward_Solution.SetActive(false);
				this.ChapterReward_Gem.transform.FindChild("txt_EA").GetComponent<UILabel>().text = "x" + 30;
				break;
			case 2:
				this.ChapterReward_Gem.SetActive(true);
				this.ChapterReward_Solution.SetActive(false);
				this.ChapterReward_Gem.transform.FindChild("txt_EA").GetComponent<UILabel>().text = "x" + 40;
				break;
			}
		}
		if (Global.isSFX)
		{
			Global.SFX.PlayOneShot(SoundManager.audioResource[60]);
		}
		if (this.ADButton != null)
		{
			EventDelegate.Add(this.ADButton.onClick, delegate
			{
				Global.pTP_ADMOB.RewardVideoShow(4);
			});
		}
		EventDelegate.Add(this.Confirm.onClick, delegate
		{
			this.GetReward();
		});
	}

	public void GetReward()
	{
		switch (this.Type)
		{
		case 0:
			if (Global.LevelType == 0)
			{
				// The amount scales with ADBonus, e.g. 2 gives 150 cash; the playData entry stores
				// the granted amount under RewardData_1.
				int amount = 75 * this.ADBonus;
				Data.pData.AddCash(amount);
				Data.pData.playData.Add(this.RewardData_1, amount);
				Global.FirebaseLog("ChapterReward", Global.selectedChapter.ToString(), "1");
			}
			else if (Global.LevelType == 1)
			{
				int amount = 75 * this.ADBonus;
				Data.pData.AddCash(amount);
				Data.pData.playData.Add(this.RewardData_1, amount);
				Global.FirebaseLog("Chall_ChapterReward", Global.selectedChapter.ToString(), "1");
			}
			else if (Global.LevelType == 2)
			{
				// For LevelType 2 the amount is fixed, and the claim is recorded with
				// SetDailyMapReward using the same index as Type.
				int amount = 20;
				Data.pData.AddCash(amount);
				Data.pData.SetDailyMapReward(0, true);
			}
			break;
		case 1:
			if (Global.LevelType == 0)
			{
				int amount = 1 * this.ADBonus;
				Data.pData.AddItem(0, amount);
				Data.pData.playData.Add(this.RewardData_2, amount);
				Global.FirebaseLog("ChapterReward", Global.selectedChapter.ToString(), "2");
			}
			else if (Global.LevelType == 1)
			{
				int amount = 1 * this.ADBonus;
				Data.pData.AddItem(0, amount);
				Data.pData.playData.Add(this.RewardData_2, amount);
				Global.FirebaseLog("Chall_ChapterReward", Global.selectedChapter.ToString(), "2");
			}
			else if (Global.LevelType == 2)
			{
				int amount = 30;
				Data.pData.AddCash(amount);
				Data.pData.SetDailyMapReward(1, true);
			}
			break;
		case 2:
			if (Global.LevelType == 0)
			{
				int amount = 75 * this.ADBonus;
				Data.pData.AddCash(amount);
				Data.pData.playData.Add(this.RewardData_3, amount);
				Global.FirebaseLog("ChapterReward", Global.selectedChapter.ToString(), "3");
			}
			else if (Global.LevelType == 1)
			{
				int amount = 75 * this.ADBonus;
				Data.pData.AddCash(amount);
				Data.pData.playData.Add(this.RewardData_3, amount);
				Global.FirebaseLog("Chall_ChapterReward", Global.selectedChapter.ToString(), "3");
			}
			else if (Global.LevelType == 2)
			{
				int amount = 40;
				Data.pData.AddCash(amount);
				Data.pData.SetDailyMapReward(2, true);
			}
			break;
		}
		// Progress is saved before the popup is destroyed, so the grant and its claim record are
		// persisted together.
		Player_IO.Save();
		this.Close();
	}

	public void AfterADView()
	{
		if (this.ADButton != null)
		{
			this.ADButton.gameObject.SetActive(false);
		}
		// Confirm is centred the same way Start centres it when there is no ad button.
		this.Confirm.transform.localPosition = new Vector3(0f, this.Confirm.transform.localPosition.y, this.Confirm.transform.localPosition.z);
		if (Global.LevelType == 2)
		{
			switch (this.Type)
			{
			case 0:
				this.ChapterReward_Gem.SetActive(true);
				this.ChapterReward_Solution.SetActive(false);
				this.ChapterReward_Gem.transform.FindChild("txt_EA").GetComponent<UILabel>().text = "x" + 20 * this.ADBonus;
				return;
			case 1:
				this.ChapterReward_Gem.SetActive(true);
				this.ChapterReward_Solution.SetActive(false);
				this.ChapterReward_Gem.transform.FindChild("txt_EA").GetComponent<UILabel>().text = "x" + 30 * this.ADBonus;
				return;
			case 2:
				this.ChapterReward_Gem.SetActive(true);
				this.ChapterReward_Solution.SetActive(false);
				this.ChapterReward_Gem.transform.FindChild("txt_EA").GetComponent<UILabel>().text = "x" + 40 * this.ADBonus;
				return;
			default:
				return;
			}
		}
		switch (this.Type)
		{
		case 0:
			this.ChapterReward_Gem.SetActive(true);
			this.ChapterReward_Solution.SetActive(false);
			this.ChapterReward_Gem.transform.FindChild("txt_EA").GetComponent<UILabel>().text = "x" + 75 * this.ADBonus;
			break;
		case 1:
			this.ChapterReward_Gem.SetActive(false);
			this.ChapterReward_Solution.SetActive(true);
			// The solution reward is one item times ADBonus, so only the multiplier is shown.
			this.ChapterReward_Solution.transform.FindChild("txt_EA").GetComponent<UILabel>().text = "x" + this.ADBonus;
			break;
		case 2:
			this.ChapterReward_Gem.SetActive(true);
			this.ChapterReward_Solution.SetActive(false);
			this.ChapterReward_Gem.transform.FindChild("txt_EA").GetComponent<UILabel>().text = "x" + 75 * this.ADBonus;
			break;
		}
	}

	public void Close()
	{
		if (SceneManager.GetActiveScene().name == "GameScene")
		{
			// The popup is taken to be the last entry in the scene's loaded-objects list, so it
			// must have been the most recent one opened.
			GameEngine.loadedObjects.RemoveAt(GameEngine.loadedObjects.Count - 1);
		}
		else
		{
			Global.loadedObjects.RemoveAt(Global.loadedObjects.Count - 1);
		}
		UnityEngine.Object.Destroy(base.gameObject);
	}
}
