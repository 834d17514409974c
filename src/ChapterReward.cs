/*
 * Shows a chapter's star progress toward three reward thresholds and wires up the three reward
 * buttons. When Global.LevelType is below 2, OnEnable uses goals 18/36/54 and a total derived from
 * the chapter's level count; otherwise it uses 15/30/45 out of a fixed 45. In GameScene the
 * buttons are hidden and the bar starts at the stars held before this level. GetStar then adds the
 * level's stars to the label one by one and sets bCalculate, which lets Update slide the bar to
 * the new total. In other scenes each unclaimed button either opens the reward popup through
 * PopupManager or calls LackStars.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;

public class ChapterReward : MonoBehaviour
{
	private PopupManager popup;

	public UILabel TotalStar;

	public UILabel Goal_1;

	public UILabel Goal_2;

	public UILabel Goal_3;

	public UIButton Reward_1;

	public UIButton Reward_2;

	public UIButton Reward_3;

	public UISprite Progress;

	/// <summary>
	/// Denominator for the label and the bar; in the LevelType below 2 branch it is the level count
	/// times 3, e.g. 18 levels give 54.
	/// </summary>
	private int totalStar;

	/// <summary>
	/// Star count shown on the label; in GameScene it starts below the stored total and GetStar
	/// raises it one star at a time.
	/// </summary>
	private int currentStar;

	/// <summary>
	/// How many of GameEngine.nStars have already been counted; OnEnable subtracts only the
	/// uncounted ones, and GetStar counts it up to nStars.Count.
	/// </summary>
	public int getStar;

	/// <summary>
	/// Interpolated bar value computed each frame by Update while bCalculate is set.
	/// </summary>
	private float starGuage;

	/// <summary>
	/// Lerp start value, fixed at the pre-count star total so the bar animates from there to
	/// currentStar.
	/// </summary>
	private float startStar;

	/// <summary>
	/// Claim key in the form LevelType_chapter_index, e.g. "0_3_0" for LevelType 0, chapter 3; if
	/// the key is present in playData, that reward is treated as claimed.
	/// </summary>
	private string RewardData_1;

	private string RewardData_2;

	private string RewardData_3;

	/// <summary>
	/// Threshold index (0, 1 or 2) passed to the popup for the highest goal this level crossed.
	/// </summary>
	private int type;

	public int ADBonus = 1;

	/// <summary>
	/// Lerp parameter for the bar; grows by one per second once bCalculate is set.
	/// </summary>
	public float CalculateTime;

	/// <summary>
	/// Set by GetStar when counting finishes; gates the bar animation in Update and is cleared when
	/// the bar reaches currentStar.
	/// </summary>
	private bool bCalculate;

	/// <summary>
	/// Reused for every label update and emptied before each AppendFormat so old text does not
	/// accumulate.
	/// </summary>
	private StringBuilder sb = new StringBuilder();

	private void OnEnable()
	{
		// Fonts are indexed by Language minus one, so Language counts from 1.
		this.TotalStar.bitmapFont = Global.Fonts[Global.Language - 1];
		this.Goal_1.bitmapFont = Global.Fonts[Global.Language - 1];
		this.Goal_2.bitmapFont = Global.Fonts[Global.Language - 1];
		this.Goal_3.bitmapFont = Global.Fonts[Global.Language - 1];
		if (Global.LevelType < 2)
		{
			// PopupManager is looked up by object name, so an object with that name must exist in
			// the active scene.
			this.popup = GameObject.Find("PopupManager").GetComponent<PopupManager>();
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
			// selectedChapter counts from 1, hence the minus one; the first entry for the chapter
			// times three gives the maximum stars.
			this.totalStar = Global.chapterLevelCount[Global.selectedChapter - 1][0] * 3;
			this.currentStar = Data.pData.GetChapterRating(Global.selectedChapter - 1, Global.LevelType);
			if (SceneManager.GetActiveScene().name == "GameScene")
			{
				this.Reward_1.gameObject.SetActive(false);
				this.Reward_2.gameObject.SetActive(false);
				this.Reward_3.gameObject.SetActive(false);
				// Rolls the shown count back by the stars not yet counted: stored rating 37,
				// nStars.Count 3 and getStar 0 give currentStar 34.
				this.currentStar -= GameEngine.nStars.Count - this.getStar;
				this.startStar = this.currentStar;
				this.sb.Remove(0, this.sb.Length);
				this.TotalStar.text = this.sb.AppendFormat("{0}/{1}", this.currentStar, this.totalStar).ToString();
				this.Progress.fillAmount = (float)this.currentStar / (float)this.totalStar;
				// Picks the highest goal that the stored rating reaches but the pre-level count
				// did not, testing from the top so only one popup opens; with rating 37 and
				// currentStar 34 only the 36 check matches, giving type 1. A zero tween delay
				// makes the fade start at once.
				if (Data.pData.GetChapterRating(Global.selectedChapter - 1, Global.LevelType) == 54 && this.currentStar < 54)
				{
					base.GetComponent<TweenAlpha>().delay = 0f;
					this.type = 2;
					this.popup.ChapterRewardPopup(this.type);
				}
				else if (Data.pData.GetChapterRating(Global.selectedChapter - 1, Global.LevelType) >= 36 && this.currentStar < 36)
				{
					base.GetComponent<TweenAlpha>().delay = 0f;
					this.type = 1;
					this.popup.ChapterRewardPopup(this.type);
				}
				else if (Data.pData.GetChapterRating(Global.selectedChapter - 1, Global.LevelType) >= 18 && this.currentStar < 18)
				{
					base.GetComponent<TweenAlpha>().delay = 0f;
					this.type = 0;
					this.popup.ChapterRewardPopup(this.type);
				}
				// Counting and the bar animation start together with the slide-in and fade tweens,
				// which are rewound so they replay on every enable.
				base.StartCoroutine(this.GetStar());
				base.transform.FindChild("Pos").GetComponent<TweenPosition>().ResetToBeginning();
				base.transform.FindChild("Pos").GetComponent<TweenPosition>().enabled = true;
				base.GetComponent<TweenAlpha>().ResetToBeginning();
				base.GetComponent<TweenAlpha>().enabled = true;
			}
			else
			{
				this.sb.Remove(0, this.sb.Length);
				this.TotalStar.text = this.sb.AppendFormat("{0}/{1}", this.currentStar, this.totalStar).ToString();
				this.Progress.fillAmount = (float)this.currentStar / (float)this.totalStar;
				// A claimed reward's key hides its button; unclaimed buttons are shown and wired
				// below.
				if (Data.pData.playData.ContainsKey(this.RewardData_1))
				{
					this.Reward_1.gameObject.SetActive(false);
				}
				else
				{
					this.Reward_1.gameObject.SetActive(true);
				}
				if (Data.pData.playData.ContainsKey(this.RewardData_2))
				{
					this.Reward_2.gameObject.SetActive(false);
				}
				else
				{
					this.Reward_2.gameObject.SetActive(true);
				}
				if (Data.pData.playData.ContainsKey(this.RewardData_3))
				{
					this.Reward_3.gameObject.SetActive(false);
				}
				else
				{
					this.Reward_3.gameObject.SetActive(true);
				}
				// Buttons for goals the player has reached get the getable look and a handler that
				// opens the popup for that index and hides the button; buttons for goals not yet
				// reached call LackStars.
				if (this.currentStar == 54)
				{
					this.ActivateReward(this.Reward_1);
					this.ActivateReward(this.Reward_2);
					this.ActivateReward(this.Reward_3);
					EventDelegate.Add(this.Reward_1.onClick, delegate
					{
						this.popup.ChapterRewardPopup(0);
						this.Reward_1.gameObject.SetActive(false);
					});
					EventDelegate.Add(this.Reward_2.onClick, delegate
					{
						this.popup.ChapterRewardPopup(1);
						this.Reward_2.gameObject.SetActive(false);
					});
					EventDelegate.Add(this.Reward_3.onClick, delegate
					{
						this.popup.ChapterRewardPopup(2);
						this.Reward_3.gameObject.SetActive(false);
					});
				}
				else if (this.currentStar >= 36)
				{
					this.ActivateReward(this.Reward_1);
					this.ActivateReward(this.Reward_2);
					EventDelegate.Add(this.Reward_1.onClick, delegate
					{
						this.popup.ChapterRewardPopup(0);
						this.Reward_1.gameObject.SetActive(false);
					});
					EventDelegate.Add(this.Reward_2.onClick, delegate
					{
						this.popup.ChapterRewardPopup(1);
						this.Reward_2.gameObject.SetActive(false);
					});
					EventDelegate.Add(this.Reward_3.onClick, delegate
					{
						this.LackStars();
					});
				}
				else if (this.currentStar >= 18)
				{
					this.ActivateReward(this.Reward_1);
					EventDelegate.Add(this.Reward_1.onClick, delegate
					{
						this.popup.ChapterRewardPopup(0);
						this.Reward_1.gameObject.SetActive(false);
					});
					EventDelegate.Add(this.Reward_2.onClick, delegate
					{
						this.LackStars();
					});
					EventDelegate.Add(this.Reward_3.onClick, delegate
					{
						this.LackStars();
					});
				}
				else if (this.currentStar < 18)
				{
					EventDelegate.Add(this.Reward_1.onClick, delegate
					{
						this.LackStars();
					});
					EventDelegate.Add(this.Reward_2.onClick, delegate
					{
						this.LackStars();
					});
					EventDelegate.Add(this.Reward_3.onClick, delegate
					{
						this.LackStars();
					});
				}
			}
		}
		else
		{
			// The branch for LevelType 2 and above reads stars from GetAllDailyStars with a fixed
			// total of 45 and does not use playData keys.
			this.popup = GameObject.Find("PopupManager").GetComponent<PopupManager>();
			this.Goal_1.text = "15";
			this.Goal_2.text = "30";
			this.Goal_3.text = "45";
			this.totalStar = 45;
			this.currentStar = Data.pData.GetAllDailyStars();
			if (SceneManager.GetActiveScene().name == "GameScene")
			{
				this.Reward_1.gameObject.SetActive(false);
				this.Reward_2.gameObject.SetActive(false);
				this.Reward_3.gameObject.SetActive(false);
				// Same rollback as above: the stars not yet counted are removed so GetStar can add
				// them back.
				this.currentStar -= GameEngine.nStars.Count - this.getStar;
				this.startStar = this.currentStar;
				this.sb.Remove(0, this.sb.Length);
				this.TotalStar.text = this.sb.AppendFormat("{0}/{1}", this.currentStar, this.totalStar).ToString();
				this.Progress.fillAmount = (float)this.currentStar / (float)this.totalStar;
				// Same highest-goal-first choice as above, with goals 45, 30 and 15 and
				// DailyChapterRewardPopup.
				if (Data.pData.GetAllDailyStars() == 45 && this.currentStar < 45)
				{
					base.GetComponent<TweenAlpha>().delay = 0f;
					this.type = 2;
					this.popup.DailyChapterRewardPopup(this.type);
				}
				else if (Data.pData.GetAllDailyStars() >= 30 && this.currentStar < 30)
				{
					base.GetComponent<TweenAlpha>().delay = 0f;
					this.type = 1;
					this.popup.DailyChapterRewardPopup(this.type);
				}
				else if (Data.pData.GetAllDailyStars() >= 15 && this.currentStar < 15)
				{
					base.GetComponent<TweenAlpha>().delay = 0f;
					this.type = 0;
					this.popup.DailyChapterRewardPopup(this.type);
				}
				base.StartCoroutine(this.GetStar());
				base.transform.FindChild("Pos").GetComponent<TweenPosition>().ResetToBeginning();
				base.transform.FindChild("Pos").GetComponent<TweenPosition>().enabled = true;
				base.GetComponent<TweenAlpha>().ResetToBeginning();
				base.GetComponent<TweenAlpha>().enabled = true;
			}
			else
			{
				this.sb.Remove(0, this.sb.Length);
				this.TotalStar.text = this.sb.AppendFormat("{0}/{1}", this.currentStar, this.totalStar).ToString();
				this.Progress.fillAmount = (float)this.currentStar / (float)this.totalStar;
				// Claimed state for this branch comes from CheckDailyMapReward by index; true
				// hides the button.
				if (Data.pData.CheckDailyMapReward(0))
				{
					this.Reward_1.gameObject.SetActive(false);
				}
				else
				{
					this.Reward_1.gameObject.SetActive(true);
				}
				if (Data.pData.CheckDailyMapReward(1))
				{
					this.Reward_2.gameObject.SetActive(false);
				}
				else
				{
					this.Reward_2.gameObject.SetActive(true);
				}
				if (Data.pData.CheckDailyMapReward(2))
				{
					this.Reward_3.gameObject.SetActive(false);
				}
				else
				{
					this.Reward_3.gameObject.SetActive(true);
				}
				// Same wiring as the other branch, with the 15/30/45 goals and
				// DailyChapterRewardPopup.
				if (this.currentStar == 45)
				{
					this.ActivateReward(this.Reward_1);
					this.ActivateReward(this.Reward_2);
					this.ActivateReward(this.Reward_3);
					EventDelegate.Add(this.Reward_1.onClick, delegate
					{
						this.popup.DailyChapterRewardPopup(0);
						this.Reward_1.gameObject.SetActive(false);
					});
					EventDelegate.Add(this.Reward_2.onClick, delegate
					{
						this.popup.DailyChapterRewardPopup(1);
						this.Reward_2.gameObject.SetActive(false);
					});
					EventDelegate.Add(this.Reward_3.onClick, delegate
					{
						this.popup.DailyChapterRewardPopup(2);
						this.Reward_3.gameObject.SetActive(false);
					});
				}
				else if (this.currentStar >= 30)
				{
					this.ActivateReward(this.Reward_1);
					this.ActivateReward(this.Reward_2);
					EventDelegate.Add(this.Reward_1.onClick, delegate
					{
						this.popup.DailyChapterRewardPopup(0);
						this.Reward_1.gameObject.SetActive(false);
					});
					EventDelegate.Add(this.Reward_2.onClick, delegate
					{
						this.popup.DailyChapterRewardPopup(1);
						this.Reward_2.gameObject.SetActive(false);
					});
					EventDelegate.Add(this.Reward_3.onClick, delegate
					{
						this.LackStars();
					});
				}
				else if (this.currentStar >= 15)
				{
					this.ActivateReward(this.Reward_1);
					EventDelegate.Add(this.Reward_1.onClick, delegate
					{
						this.popup.DailyChapterRewardPopup(0);
						this.Reward_1.gameObject.SetActive(false);
					});
					EventDelegate.Add(this.Reward_2.onClick, delegate
					{
						this.LackStars();
					});
					EventDelegate.Add(this.Reward_3.onClick, delegate
					{
						this.LackStars();
					});
				}
				else if (this.currentStar < 15)
				{
					EventDelegate.Add(this.Reward_1.onClick, delegate
					{
						this.LackStars();
					});
					EventDelegate.Add(this.Reward_2.onClick, delegate
					{
						this.LackStars();
					});
					EventDelegate.Add(this.Reward_3.onClick, delegate
					{
						this.LackStars();
					});
				}
			}
		}
	}

	private void Update()
	{
		if (this.bCalculate)
		{
			// Dividing by 1 leaves deltaTime unchanged, so the bar takes one second to move from
			// startStar to currentStar.
			this.CalculateTime += Time.deltaTime / 1f;
			this.starGuage = Mathf.Lerp(this.startStar, this.currentStar, this.CalculateTime);
			this.Progress.fillAmount = this.starGuage / this.totalStar;
			// Mathf.Lerp clamps its parameter at 1 and then returns currentStar exactly, so this
			// equality test ends the animation once CalculateTime reaches 1.
			if (this.starGuage == this.currentStar)
			{
				this.bCalculate = false;
			}
		}
	}

	public IEnumerator GetStar()
	{
		// After a two-second pause, each star is added every 0.1 s; for 3 stars the label steps
		// three times over 0.3 s, while the bar waits until counting ends.
		yield return new WaitForSeconds(2f);
		while (this.getStar < GameEngine.nStars.Count)
		{
			yield return new WaitForSeconds(0.1f);
			this.getStar++;
			this.currentStar++;
			this.sb.Remove(0, this.sb.Length);
			this.TotalStar.text = this.sb.AppendFormat("{0}/{1}", this.currentStar, this.totalStar).ToString();
		}
		this.bCalculate = true;
		yield break;
	}

	private void ActivateReward(UIButton reward)
	{
		// All four button state sprites get the same name so the button looks the same in every
		// state; the scale tween makes it pulse.
		reward.GetComponent<UISprite>().spriteName = "Btn_ChapReward_Getable";
		reward.normalSprite = "Btn_ChapReward_Getable";
		reward.hoverSprite = "Btn_ChapReward_Getable";
		reward.disabledSprite = "Btn_ChapReward_Getable";
		reward.pressedSprite = "Btn_ChapReward_Getable";
		reward.GetComponent<TweenScale>().enabled = true;
	}

	public void LackStars()
	{
		// Looks PopupManager up again on each call instead of using the popup field.
		GameObject.Find("PopupManager").GetComponent<PopupManager>().LackStars();
	}
}
