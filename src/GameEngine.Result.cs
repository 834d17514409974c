/*
 * Runs the pause menu, exit, ink bar, reward-ad button and clear/fail result screens for three
 * play modes: normal stages, map-editor test play and custom-map play. StageClear and FailStage
 * branch on Global.nMode. Each fades out playPhase at most once, guarded by the bResultFade flag
 * that both methods share, and shows its result panel. StageClear then starts ResultStarAnimation,
 * which reveals stars according to nStars.Count after timed waits. Popups that are shown are
 * appended to loadedObjects. Time.timeScale is set to 0 by the pause menu and set back to 1 on
 * clear, fail and exit, so the scaled-time waits in the coroutines can advance.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public partial class GameEngine : MonoBehaviour {

	/// <summary>
	/// Pauses play and opens the home popup for the current mode. In normal and custom-map play,
	/// only bPause is set while bRetrying is true. Map-editor play has no bRetrying check. In any
	/// other mode only bPause is set.
	/// </summary>
	public void HomeButton()
	{
		bPause = true;

		if (Global.nMode == Global.Mode.Normal || Global.nMode == Global.Mode.CustomMap_Play)
		{
			if(!bRetrying)
			{
				// The close button is enabled again each time the popup opens.
				HomePopup.transform.FindChild("btn_Close").GetComponent<UIButton>().enabled = true;

				loadedObjects.Add(HomePopup);

				audiosource.loop = false;

				// Scaled time stops here. The popup fade below sets ignoreTimeScale, so it still
				// plays while the game is frozen.
				Time.timeScale = 0.0f;  

				// During a tutorial, EraseClose runs only once the tutorial panel reports
				// bTutorialEnd. If there is no tutorial object, or the tutorial has not ended, it
				// is skipped.
				if(bTutorial == true)
				{
					if(tutorialManager.Tuto_Object != null && tutorialManager.Tuto_Object.GetComponent<TutorialPanel>().bTutorialEnd == true)
						EraseClose();
				}
				else EraseClose();

				// The drawing flag is kept in bPrevDraw before drawing is switched off, so the
				// earlier value is not lost.
				bPrevDraw = bDraw;
				bDraw = false;

				// The menu's retry checkmark shows the current selectRetry value.
				retryModeCheck_Menu.SetActive(selectRetry);

				// Every sprite state of the BGM button (normal, hover, pressed, disabled) gets the
				// same sprite. The button then shows the current on/off setting whatever state it
				// is in.
				if(Global.isBGM == true)
				{
					HomePopup.transform.FindChild("btn_BGM").GetComponent<UISprite>().spriteName = "Btn_BGM_On";
					HomePopup.transform.FindChild("btn_BGM").GetComponent<UIButton>().normalSprite = "Btn_BGM_On";
					HomePopup.transform.FindChild("btn_BGM").GetComponent<UIButton>().hoverSprite = "Btn_BGM_On";
					HomePopup.transform.FindChild("btn_BGM").GetComponent<UIButton>().pressedSprite = "Btn_BGM_On";
					HomePopup.transform.FindChild("btn_BGM").GetComponent<UIButton>().disabledSprite = "Btn_BGM_On";
				}
				else
				{
					HomePopup.transform.FindChild("btn_BGM").GetComponent<UISprite>().spriteName = "Btn_BGM_Off";
					HomePopup.transform.FindChild("btn_BGM").GetComponent<UIButton>().normalSprite = "Btn_BGM_Off";
					HomePopup.transform.FindChild("btn_BGM").GetComponent<UIButton>().hoverSprite = "Btn_BGM_Off";
					HomePopup.transform.FindChild("btn_BGM").GetComponent<UIButton>().pressedSprite = "Btn_BGM_Off";
					HomePopup.transform.FindChild("btn_BGM").GetComponent<UIButton>().disabledSprite = "Btn_BGM_Off";
				}

				// The sound button mirrors Global.isSFX the same way, again setting all four
				// button states.
				if(Global.isSFX == true)
				{
					HomePopup.transform.FindChild("btn_Sound").GetComponent<UISprite>().spriteName = "Btn_SoundOn";
					HomePopup.transform.FindChild("btn_Sound").GetComponent<UIButton>().normalSprite = "Btn_SoundOn";
					HomePopup.transform.FindChild("btn_Sound").GetComponent<UIButton>().hoverSprite = "Btn_SoundOn";
					HomePopup.transform.FindChild("btn_Sound").GetComponent<UIButton>().pressedSprite = "Btn_SoundOn";
					HomePopup.transform.FindChild("btn_Sound").GetComponent<UIButton>().disabledSprite = "Btn_SoundOn";
				}
				else
				{
					HomePopup.transform.FindChild("btn_Sound").GetComponent<UISprite>().spriteName = "Btn_SoundOff";
					HomePopup.transform.FindChild("btn_Sound").GetComponent<UIButton>().normalSprite = "Btn_SoundOff";
					HomePopup.transform.FindChild("btn_Sound").GetComponent<UIButton>().hoverSprite = "Btn_SoundOff";
					HomePopup.transform.FindChild("btn_Sound").GetComponent<UIButton>().pressedSprite = "Btn_SoundOff";
					HomePopup.transform.FindChild("btn_Sound").GetComponent<UIButton>().disabledSprite = "Btn_SoundOff";
				}		

				// Fades the popup from 0 to 1 over 0.2 s. ResetToBeginning before enabling makes a
				// popup shown earlier restart from alpha 0.
				HomePopup.GetComponent<TweenAlpha>().from = 0.0f;
				HomePopup.GetComponent<TweenAlpha>().to = 1.0f;
				HomePopup.GetComponent<TweenAlpha>().duration = 0.2f;
				HomePopup.GetComponent<TweenAlpha>().ignoreTimeScale = true;
				HomePopup.GetComponent<TweenAlpha>().ResetToBeginning();
				HomePopup.GetComponent<TweenAlpha>().enabled = true;

				HomePopup.SetActive(true);
			}
		}
		else if(Global.nMode == Global.Mode.MapEditor_Play)
		{
			// Map-editor play uses its own popup and calls EraseClose unconditionally; otherwise
			// it follows the same steps as the branch above.
			HomePopup_MapEditor.transform.FindChild("btn_Close").GetComponent<UIButton>().enabled = true;
			
			loadedObjects.Add(HomePopup_MapEditor);
			
			audiosource.loop = false;
			
			Time.timeScale = 0.0f;  
			
			EraseClose();
			
			bPrevDraw = bDraw;
			bDraw = false;

			retryModeCheck_Menu.SetActive(selectRetry);
			
			if(Global.isBGM == true)
			{
				HomePopup_MapEditor.transform.FindChild("btn_BGM").GetComponent<UISprite>().spriteName = "Btn_BGM_On";
				HomePopup_MapEditor.transform.FindChild("btn_BGM").GetComponent<UIButton>().normalSprite = "Btn_BGM_On";
				HomePopup_MapEditor.transform.FindChild("btn_BGM").GetComponent<UIButton>().hoverSprite = "Btn_BGM_On";
				HomePopup_MapEditor.transform.FindChild("btn_BGM").GetComponent<UIButton>().pressedSprite = "Btn_BGM_On";
				HomePopup_MapEditor.transform.FindChild("btn_BGM").GetComponent<UIButton>().disabledSprite = "Btn_BGM_On";
			}
			else
			{
				HomePopup_MapEditor.transform.FindChild("btn_BGM").GetComponent<UISprite>().spriteName = "Btn_BGM_Off";
				HomePopup_MapEditor.transform.FindChild("btn_BGM").GetComponent<UIButton>().normalSprite = "Btn_BGM_Off";
				HomePopup_MapEditor.transform.FindChild("btn_BGM").GetComponent<UIButton>().hoverSprite = "Btn_BGM_Off";
				HomePopup_MapEditor.transform.FindChild("btn_BGM").GetComponent<UIButton>().pressedSprite = "Btn_BGM_Off";
				HomePopup_MapEditor.transform.FindChild("btn_BGM").GetComponent<UIButton>().disabledSprite = "Btn_BGM_Off";
			}
			
			if(Global.isSFX == true)
			{
				HomePopup_MapEditor.transform.FindChild("btn_Sound").GetComponent<UISprite>().spriteName = "Btn_SoundOn";
				HomePopup_MapEditor.transform.FindChild("btn_Sound").GetComponent<UIButton>().normalSprite = "Btn_SoundOn";
				HomePopup_MapEditor.transform.FindChild("btn_Sound").GetComponent<UIButton>().hoverSprite = "Btn_SoundOn";
				HomePopup_MapEditor.transform.FindChild("btn_Sound").GetComponent<UIButton>().pressedSprite = "Btn_SoundOn";
				HomePopup_MapEditor.transform.FindChild("btn_Sound").GetComponent<UIButton>().disabledSprite = "Btn_SoundOn";
			}
			else
			{
				HomePopup_MapEditor.transform.FindChild("btn_Sound").GetComponent<UISprite>().spriteName = "Btn_SoundOff";
				HomePopup_MapEditor.transform.FindChild("btn_Sound").GetComponent<UIButton>().normalSprite = "Btn_SoundOff";
				HomePopup_MapEditor.transform.FindChild("btn_Sound").GetComponent<UIButton>().hoverSprite = "Btn_SoundOff";
				HomePopup_MapEditor.transform.FindChild("btn_Sound").GetComponent<UIButton>().pressedSprite = "Btn_SoundOff";
				HomePopup_MapEditor.transform.FindChild("btn_Sound").GetComponent<UIButton>().disabledSprite = "Btn_SoundOff";
			}		
			
			HomePopup_MapEditor.GetComponent<TweenAlpha>().from = 0.0f;
			HomePopup_MapEditor.GetComponent<TweenAlpha>().to = 1.0f;
			HomePopup_MapEditor.GetComponent<TweenAlpha>().duration = 0.2f;
			HomePopup_MapEditor.GetComponent<TweenAlpha>().ignoreTimeScale = true;
			HomePopup_MapEditor.GetComponent<TweenAlpha>().ResetToBeginning();
			HomePopup_MapEditor.GetComponent<TweenAlpha>().enabled = true;
			
			HomePopup_MapEditor.SetActive(true);
		}

	}
	
	/// <summary>
	/// Logs the exit if the stage was cleared. It then hides the in-game banner for players who
	/// have not purchased the game, stops sound effects, unfreezes time and stops recording.
	/// Finally it clears bGameStart and starts the StartExit coroutine.
	/// </summary>
	public void Exit()
	{
		#region Firebase Analytics
		// LevelType 0 is logged as a chapter and 1 as a challenge chapter. Any other value logs
		// nothing.
		if(stageClear == true)
		{
			if(Global.LevelType == 0)
			{
				Global.FirebaseLog("Game", "Stage_Exit", "Chapter: " + getStageString());
			}
			else if(Global.LevelType == 1)
			{
				Global.FirebaseLog("Game", "Stage_Exit", "ChallengeChapter: " + getStageString());
			}
		}
		#endregion

		// For players without a purchase, both banner flags are cleared before the banner is
		// hidden. BannerAD is then deactivated to match isShowBanner, which is now false.
		if(!Data.pData.PurchasedGame())
		{
			Global.bInGameBanner = false;
			Global.isShowBanner = false;
			adMob.HideBanner();
			BannerAD.SetActive(Global.isShowBanner);
		}

		Global.SFX.Stop();

		// Restores normal time after a pause that set it to 0, so scaled-time waits and tweens
		// advance again.
		Time.timeScale = 1;
		Everyplay.StopRecording();
		
		bGameStart = false;

		StartCoroutine(StartExit());
	}

	/// <summary>
	/// Shows the ink bar only while startdraw is true and fills it by the share of ink left. The
	/// cast makes the division floating-point: for example, 30 of 120 ink gives a fill of 0.25, a
	/// quarter of the bar.
	/// </summary>
	public void RemainInk_Bar()
	{
		if(startdraw == true)
		{
			InkBar_obj.SetActive(true);
			InkRemain_bar.fillAmount = (float)remaining_ink/allowed_ink; 
		}
		else
		{
			InkBar_obj.SetActive(false);
		}
	}

	/// <summary>
	/// Waits 0.8 s of scaled time and then asks popupManager for the review question. StageClear
	/// sets timeScale to 1 first, so this wait can complete.
	/// </summary>
	IEnumerator ReviewPopup()
	{
		yield return new WaitForSeconds(0.8f);

		popupManager.ReviewQuestionPopup();
	}

	/// <summary>
	/// Same 0.8 s delay as ReviewPopup, then opens the rating popup for custom maps.
	/// </summary>
	IEnumerator OpenRatingPopup()
	{
		yield return new WaitForSeconds(0.8f);

		RatingPopup();
	}

	/// <summary>
	/// Decides whether the result screen's reward-ad button is visible. It refreshes the network
	/// state first, and the button can only appear when online and a reward video is loaded. If no
	/// video is loaded, the button is hidden and a new reward ad is requested.
	/// </summary>
	public void CheckReawrdAD()
	{
		checkNetwork.CheckNetwork();

		if(Global.bConnectNetwork)
		{
            if (Global.pTP_ADMOB.RewardVideoIsLoaded())
            {

                // With timed or permanent infinite stamina, the button depends only on the reward
                // cap: it is shown while the cap is above 0.
                if (Data.pData.IsInfStamina() || Data.pData.IsPermInfStamina())
                {
                    if (Data.GetRewardCap() > 0)
                    {
                        Result_ADButton.SetActive(true);
                    }
                    else if (Data.GetRewardCap() <= 0)
                    {
                        Result_ADButton.SetActive(false);
                    }
                }
                else if (!Data.pData.IsInfStamina() && !Data.pData.IsPermInfStamina())
                {
                    // Without infinite stamina, either a remaining reward cap or missing stamina
                    // is enough. For example, a cap of 0 with stamina 3 of a maximum of 5 shows
                    // the button; a cap of 0 with stamina 5 of 5 hides it.
                    if (Data.GetRewardCap() > 0 || Data.pData.GetStamina() < Data.staminaMax)
                    {
                        Result_ADButton.SetActive(true);
                    }
                    else if (Data.GetRewardCap() <= 0 && Data.pData.GetStamina() >= Data.staminaMax)
                    {
                        Result_ADButton.SetActive(false);
                    }
                }
            }
            else
            {
                Result_ADButton.SetActive(false);
                Global.pTP_ADMOB.RequestRewardAD();
            }
		}
		else
		{
			Result_ADButton.SetActive(false);
		}
	}

	/// <summary>
	/// Handles a cleared stage for the current mode. Time is unfrozen first so the fades and the
	/// waits in ResultStarAnimation advance.
	/// </summary>
	public void StageClear() 
	{ 
		if(Time.timeScale != 1.0f) Time.timeScale = 1.0f;

		if(Global.nMode == Global.Mode.Normal)
		{
			// All play buttons are disabled so the stage cannot be interacted with behind the
			// result screen.
			for(int i = 0; i < playButtons.Length; i++)
			{
				playButtons[i].GetComponent<UIButton>().enabled = false;
			}
			Global.isUpdateAcheive = true;

			
			#region Firebase Analytics
			if(Global.LevelType == 0)
			{
				// The clear log includes the number of stars collected. A second log is written
				// when a hint was used (bHintOn).
				Global.FirebaseLog("Game", "Stage_Clear", "Chapter: " + getStageString() + "/Star: " + nStars.Count);
				if(bHintOn)
				{
					Global.FirebaseLog("Goods", "Stage_Clear_Use_Hint", "Chapter: " + getStageString());
				}
			}
			else if(Global.LevelType == 1)
			{
				Global.FirebaseLog("Game", "Stage_Clear", "ChallengeChapter: " + getStageString() + "/Star: " + nStars.Count);
				if(bHintOn)
				{
					Global.FirebaseLog("Goods", "Stage_Clear_Use_Hint", "ChallengeChapter: " + getStageString());
				}
			}
			#endregion
			
			// currentStamina is read here, before UseStamina runs further down, so it holds the
			// value from before this clear is charged.
			currentStamina = Data.pData.GetStamina();
			
			bSpeed = false;
			
			retryModeCheck_Clear.SetActive(selectRetry);
			
			if(bReviewPoint == true)
			{
				StartCoroutine(ReviewPopup());
			}
			
			// The first clear of chapter 1, level 1 in the regular level type marks the prologue
			// finished and stores it in PlayerPrefs. Because of the finishPrologue == 0 check,
			// this happens only once.
			if(Global.selectedChapter == 1 && Global.selectedLevel == 1 && Global.LevelType == 0 && Global.finishPrologue == 0)
			{
				Global.finishPrologue = 1;
				PlayerPrefs.SetInt("bFinishPrologue", Global.finishPrologue);
			}
			
			// bResultFade is shared with FailStage. Whichever of clear or fail runs first copies
			// the stage label and fades playPhase out over 0.5 s; later calls skip it.
			if(!bResultFade)
			{
				clearPanel.transform.FindChild("txt_stage").GetComponent<UILabel>().text
					= stageNum.text;
				
				bResultFade = true;
				
				playPhase.GetComponent<TweenAlpha>().from = 1.0f;
				playPhase.GetComponent<TweenAlpha>().to = 0.0f;
				playPhase.GetComponent<TweenAlpha>().duration = 0.5f;
				playPhase.GetComponent<TweenAlpha>().ResetToBeginning();
				playPhase.GetComponent<TweenAlpha>().enabled = true;
			}
			
			
			
			// When no recording is active, the replay panel is hidden and the clear panel is moved
			// to the centre.
			if(!Global.isRecording)
			{
				replayPanel.SetActive(false);
				clearPanel.transform.localPosition = new Vector3(0, 0, 0);
			}
			
			if(Global.nMode == Global.Mode.Normal)
			{
				// Stamina is spent only outside tutorials and without infinite stamina.
				// ResultStamina is started by name, which lets it be stopped by the same string.
				// In a tutorial, bFinishStaminaEffect is set straight away instead. With infinite
				// stamina outside a tutorial, neither branch runs.
				if(!Data.pData.IsInfStamina() && bTutorial == false)
				{
					// 튜토리얼이 아닐 때 사용
					Data.UseStamina();
					
					
					StartCoroutine("ResultStamina");
				}
				else if(Global.nMode == Global.Mode.Normal && bTutorial == true)
				{
					bFinishStaminaEffect = true;
				}
			}
			
			// The ad label's font is picked from Global.Fonts at Global.Language minus one, so
			// Language 1 selects the first font.
			Result_ADText.bitmapFont = Global.Fonts[Global.Language - 1];
			Result_ADText.text = Global.Strings[0][76];
			
			StartCoroutine(ResultStarAnimation());

		}
		else if(Global.nMode == Global.Mode.MapEditor_Play)
		{
			// 3개 얻어야 클리어
			if(nStars.Count < 3)
			{
				// Map-editor play needs all 3 stars. With fewer, playerDeath is set first because
				// FailStage only shows its panel when playerDeath is true.
				playerDeath = true;
				FailStage();
			}
			else if(nStars.Count >= 3)
			{
				
				// A 3-star map-editor clear disables play, fades out once and starts the stars. It
				// spends no stamina and sets no stage label.
				for(int i = 0; i < playButtons.Length; i++)
				{
					playButtons[i].GetComponent<UIButton>().enabled = false;
				}

				if(!bResultFade)
				{
					bResultFade = true;
					
					playPhase.GetComponent<TweenAlpha>().from = 1.0f;
					playPhase.GetComponent<TweenAlpha>().to = 0.0f;
					playPhase.GetComponent<TweenAlpha>().duration = 0.5f;
					playPhase.GetComponent<TweenAlpha>().ResetToBeginning();
					playPhase.GetComponent<TweenAlpha>().enabled = true;
				}
				
				bSpeed = false;
				
				retryModeCheck_Clear_MapEditor.SetActive(selectRetry);
				
				StartCoroutine(ResultStarAnimation());
			}
		}
		else if(Global.nMode == Global.Mode.CustomMap_Play)
		{
			// Custom-map clears follow the normal path but add the delayed rating popup and use
			// their own stamina rule.
			for(int i = 0; i < playButtons.Length; i++)
			{
				playButtons[i].GetComponent<UIButton>().enabled = false;
			}
			
			currentStamina = Data.pData.GetStamina();
			
			bSpeed = false;
			
			retryModeCheck_Clear.SetActive(selectRetry);
			
			if(Time.timeScale != 1.0f) Time.timeScale = 1.0f;
			
			if(!bResultFade)
			{
				clearPanel.transform.FindChild("txt_stage").GetComponent<UILabel>().text
					= stageNum.text;
				
				bResultFade = true;
				
				playPhase.GetComponent<TweenAlpha>().from = 1.0f;
				playPhase.GetComponent<TweenAlpha>().to = 0.0f;
				playPhase.GetComponent<TweenAlpha>().duration = 0.5f;
				playPhase.GetComponent<TweenAlpha>().ResetToBeginning();
				playPhase.GetComponent<TweenAlpha>().enabled = true;
			}
			
			StartCoroutine(OpenRatingPopup());
			
			if(!Global.isRecording)
			{
				replayPanel.SetActive(false);
				clearPanel.transform.localPosition = new Vector3(0, 0, 0);
			}
			
			// Without infinite stamina, stamina is spent only when Global.bDynamic is false and
			// CheckMyMap returns false for this map id. Otherwise the stamina display is hidden.
			if(!Data.pData.IsInfStamina())
			{
				if(!Global.bDynamic && !LevelManager.CheckMyMap(CurrentCustomMapData.mapid))
				{
					if(Global.bDynamic)
						Global.bDynamic = false;
						
					Data.UseStamina();
					
					
					StartCoroutine("ResultStamina");
				}
				else
				{
					stamina.SetActive(false);
				}
			}
			
			Result_ADText.bitmapFont = Global.Fonts[Global.Language - 1];
			Result_ADText.text = Global.Strings[0][76];
			
			StartCoroutine(ResultStarAnimation());

		}
	}
	
	/// <summary>
	/// Shows the failure screen for the current mode, but only when playerDeath is true. The sound,
	/// stage label and playPhase fade run once, through the bResultFade flag shared with
	/// StageClear, while the panel activation repeats on every call.
	/// </summary>
	public void FailStage()
	{
		if(Global.nMode == Global.Mode.Normal)
		{
			if(playerDeath == true)
			{	
				retryModeCheck_Fail.SetActive(selectRetry);
				
				loadedObjects.Add(ResultFail);
				ResultFail.SetActive(playerDeath);
				
				// The hint prompt appears only when a hint is available and not already bought for
				// this stage. Chapter and level are passed zero-based, so chapter 2, level 5 is
				// checked as (1, 4).
				if(Global.nMode == Global.Mode.Normal && bHintAble && !Data.pData.CheckHintPurchace(Global.selectedChapter - 1, Global.selectedLevel - 1, Global.LevelType))
				{
					failHintTextBox.gameObject.SetActive(true);
					failHintTextBox.ResetToBeginning();
					failHintTextBox.enabled = true;
				}
			}
			
			
			if(playerDeath == true && !bResultFade)
			{
				if(Time.timeScale != 1.0f) Time.timeScale = 1.0f;
				
				bSpeed = false;
				if(Global.isSFX == true)
				{
					Global.SFX.PlayOneShot(SoundManager.audioResource[28]);
				}
				
				ResultFail.transform.FindChild("txt_stage").GetComponent<UILabel>().text
					= stageNum.text;
				
				bResultFade = true;
				
				playPhase.GetComponent<TweenAlpha>().from = 1.0f;
				playPhase.GetComponent<TweenAlpha>().to = 0.0f;
				playPhase.GetComponent<TweenAlpha>().duration = 0.5f;
				playPhase.GetComponent<TweenAlpha>().ResetToBeginning();
				playPhase.GetComponent<TweenAlpha>().enabled = true;
				

			}

			// In normal mode CheckFailHint runs on every call, whether or not playerDeath is set.
			CheckFailHint();
		}
		else if(Global.nMode == Global.Mode.MapEditor_Play)
		{
			// Map-editor failure uses its own panel and sets no stage label or hint prompt.
			if(playerDeath == true)
			{	
				retryModeCheck_Fail_MapEditor.SetActive(selectRetry);
				
				loadedObjects.Add(Fail_MapEditor);
				Fail_MapEditor.SetActive(playerDeath);
			}
			
			
			if(playerDeath == true && !bResultFade)
			{
				if(Time.timeScale != 1.0f) Time.timeScale = 1.0f;
				
				bSpeed = false;
				
				if(Global.isSFX == true)
				{
					Global.SFX.PlayOneShot(SoundManager.audioResource[28]);
				}
				
				bResultFade = true;
				
				playPhase.GetComponent<TweenAlpha>().from = 1.0f;
				playPhase.GetComponent<TweenAlpha>().to = 0.0f;
				playPhase.GetComponent<TweenAlpha>().duration = 0.5f;
				playPhase.GetComponent<TweenAlpha>().ResetToBeginning();
				playPhase.GetComponent<TweenAlpha>().enabled = true;
				

			}
		}
		else if(Global.nMode == Global.Mode.CustomMap_Play)
		{
			// Custom-map failure matches normal mode but without the hint prompt or CheckFailHint.
			if(playerDeath == true)
			{	
				retryModeCheck_Fail.SetActive(selectRetry);
				
				loadedObjects.Add(ResultFail);
				ResultFail.SetActive(playerDeath);
				
			}
			
			
			if(playerDeath == true && !bResultFade)
			{
				if(Time.timeScale != 1.0f) Time.timeScale = 1.0f;
				
				bSpeed = false;
				if(Global.isSFX == true)
				{
					Global.SFX.PlayOneShot(SoundManager.audioResource[28]);
				}
				
				ResultFail.transform.FindChild("txt_stage").GetComponent<UILabel>().text
					= stageNum.text;
				
				bResultFade = true;
				
				playPhase.GetComponent<TweenAlpha>().from = 1.0f;
				playPhase.GetComponent<TweenAlpha>().to = 0.0f;
				playPhase.GetComponent<TweenAlpha>().duration = 0.5f;
				playPhase.GetComponent<TweenAlpha>().ResetToBeginning();
				playPhase.GetComponent<TweenAlpha>().enabled = true;
				
				
			}

		}
	}

	/// <summary>
	/// In normal mode, shares a replay thumbnail through the ReplayVideo component on this object
	/// and logs the share. In custom-map play it calls MapShare. Any other mode does nothing.
	/// </summary>
	public void ShareScreenshot()
	{
		if(Global.nMode == Global.Mode.Normal)
		{
			GetComponent<ReplayVideo>().ShareThumbnail("Share Your Solution!", "#StellarFox");
			Global.FirebaseLog("ShareReplayThumbnail", null, null);
		}
		else if(Global.nMode == Global.Mode.CustomMap_Play)
			MapShare();
			
			
			
	}


	/// <summary>
	/// Coroutine started by StageClear. It waits 0.6 s, chooses the star sprite, stops recording,
	/// shows the clear panel and plays a sound. After a further 1.1 s it lights the earned stars
	/// 0.1 s apart and grays the unearned ones. A count outside 0–3 lights nothing. All waits use
	/// scaled time.
	/// </summary>
	IEnumerator ResultStarAnimation()
	{
		if(Global.nMode == Global.Mode.Normal)
		{		
			yield return new WaitForSeconds(0.6f);
			
			// The regular star is used for LevelType 0 and the challenge star for 1. Any other
			// value keeps the previous starName.
			if(Global.LevelType == 0)
				starName = "Img_Star";
			else if(Global.LevelType == 1)
				starName = "Img_Star_Challenge";
			
			if(Global.isRecording)
				Everyplay.StopRecording();
			
			loadedObjects.Add(ResultClear);
			ResultClear.SetActive(true);
			
			#region Daily Reward
			// On chapter 1, level 1 of the regular type, with a daily reward count of 0, the daily
			// reward popup is created from Resources. SetParent keeps the world position by
			// default, so local position and scale are reset afterwards to place it centred and at
			// scale 1 under UI_Camera.
			if(Global.selectedChapter == 1 && Global.selectedLevel == 1 && Global.LevelType == 0 
			   && Data.pData.getCurrentRewardCount(Data.nDailyRewardNum) == 0)
			{
				// 처음 start 아이템 받고 들어오는 경우 오늘의 보상을 받자.
				GameObject dailyreward = (Instantiate(Resources.Load("Prefabs/Popups/DailyRewardPopup")) as GameObject);
				dailyreward.transform.SetParent(GameObject.Find("UI_Camera").transform);
				dailyreward.transform.localPosition = new Vector3(0, 0, 0);
				dailyreward.transform.localScale = new Vector3(1, 1, 1);
				
				loadedObjects.Add(dailyreward);		
			}
			#endregion
			
			
			if(Global.isSFX == true)
			{
				Global.SFX.PlayOneShot(SoundManager.audioResource[21]);
			}
			
			yield return new WaitForSeconds(1.1f);
			
			// Zero stars sets no star sprites and only offers the hint prompt. In normal mode the
			// prompt follows 0, 1 or 2 stars, never 3.
			if(nStars.Count == 0)
			{
				if(bHintAble && !Data.pData.CheckHintPurchace(Global.selectedChapter - 1, Global.selectedLevel - 1, Global.LevelType))
				{
					hintTextBox.gameObject.SetActive(true);
					hintTextBox.ResetToBeginning();
					hintTextBox.enabled = true;
					
					CheckFailHint();
				}
			}
			else if(nStars.Count == 1)
			{
				if(Global.isSFX == true)
				{
					Global.SFX.PlayOneShot(SoundManager.audioResource[31]);
				}
				
				resultStarAnim_1.enabled = true;
				
				// Slots beyond the earned count are set gray, so sprites left from an earlier
				// result do not show.
				resultStarUI_1.spriteName = starName;
				resultStarUI_2.spriteName = "Img_Star_Gray";
				resultStarUI_3.spriteName = "Img_Star_Gray";
				
				yield return new WaitForSeconds(0.1f);
				
				if(bHintAble && !Data.pData.CheckHintPurchace(Global.selectedChapter - 1, Global.selectedLevel - 1, Global.LevelType))
				{
					hintTextBox.gameObject.SetActive(true);
					hintTextBox.ResetToBeginning();
					hintTextBox.enabled = true;
					
					CheckFailHint();
				}
			}
			else if(nStars.Count == 2)
			{
				if(Global.isSFX == true)
				{
					Global.SFX.PlayOneShot(SoundManager.audioResource[32]);
				}
				
				resultStarAnim_1.enabled = true;
				
				resultStarUI_1.spriteName = starName;
				
				yield return new WaitForSeconds(0.1f);
				
				resultStarAnim_2.enabled = true;
				
				resultStarUI_2.spriteName = starName;
				resultStarUI_3.spriteName = "Img_Star_Gray";
				
				yield return new WaitForSeconds(0.1f);
				
				if(bHintAble && !Data.pData.CheckHintPurchace(Global.selectedChapter - 1, Global.selectedLevel - 1, Global.LevelType))
				{
					hintTextBox.gameObject.SetActive(true);
					hintTextBox.ResetToBeginning();
					hintTextBox.enabled = true;
					
					CheckFailHint();
				}
			}
			else if(nStars.Count == 3)
			{
				if(Global.isSFX == true)
				{
					Global.SFX.PlayOneShot(SoundManager.audioResource[33]);
				}
				
				
				resultStarAnim_1.enabled = true;
				
				resultStarUI_1.spriteName = starName;
				
				yield return new WaitForSeconds(0.1f);
				
				resultStarAnim_2.enabled = true;
				
				resultStarUI_2.spriteName = starName;
				
				yield return new WaitForSeconds(0.1f);
				
				resultStarAnim_3.enabled = true;
				
				resultStarUI_3.spriteName = starName;
				
				
				yield return null;
			}
			
			
			StopCoroutine(ResultStarAnimation());
		}
		else if(Global.nMode == Global.Mode.MapEditor_Play)
		{
			// The map-editor variant always uses the plain star and its own star widgets, with no
			// hint prompt or daily reward. StageClear only starts it after a 3-star clear.
			yield return new WaitForSeconds(0.6f);
			starName = "Img_Star";
			
			if(Global.isRecording)
				Everyplay.StopRecording();
			
			loadedObjects.Add(Clear_MapEditor);
			Clear_MapEditor.SetActive(true);
			
			if(Global.isSFX == true)
			{
				Global.SFX.PlayOneShot(SoundManager.audioResource[21]);
			}
			
			yield return new WaitForSeconds(1.1f);
			
			// This branch does nothing, so no stars are lit.
			if(nStars.Count == 0)
			{
				
			}
			else if(nStars.Count == 1)
			{
				if(Global.isSFX == true)
				{
					Global.SFX.PlayOneShot(SoundManager.audioResource[31]);
				}
				resultStarAnim_1_MapEditor.enabled = true;
				
				resultStarUI_1_MapEditor.spriteName = starName;
				resultStarUI_2_MapEditor.spriteName = "Img_Star_Gray";
				resultStarUI_3_MapEditor.spriteName = "Img_Star_Gray";
				
			}
			else if(nStars.Count == 2)
			{
				if(Global.isSFX == true)
				{
					Global.SFX.PlayOneShot(SoundManager.audioResource[32]);
				}
				
				resultStarAnim_1_MapEditor.enabled = true;
				resultStarUI_1_MapEditor.spriteName = starName;	
				
				yield return new WaitForSeconds(0.1f);
				
				resultStarAnim_2_MapEditor.enabled = true;
				
				resultStarUI_2_MapEditor.spriteName = starName;
				resultStarUI_3_MapEditor.spriteName = "Img_Star_Gray";
			}
			else if(nStars.Count == 3)
			{
				if(Global.isSFX == true)
				{
					Global.SFX.PlayOneShot(SoundManager.audioResource[33]);
				}
				
				resultStarAnim_1_MapEditor.enabled = true;
				resultStarUI_1_MapEditor.spriteName = starName;
				
				yield return new WaitForSeconds(0.1f);
				
				resultStarAnim_2_MapEditor.enabled = true;
				resultStarUI_2_MapEditor.spriteName = starName;
				
				yield return new WaitForSeconds(0.1f);
				
				resultStarAnim_3_MapEditor.enabled = true;
				resultStarUI_3_MapEditor.spriteName = starName;
				
				
				yield return null;
			}
			StopCoroutine(ResultStarAnimation());
		}
		else if(Global.nMode == Global.Mode.CustomMap_Play)
		{		
			// The custom-map variant uses the custom-level star sprite on the shared result
			// widgets and offers no hint prompt.
			yield return new WaitForSeconds(0.6f);
			
			starName = "Img_Star_CustomLevel";
			
			if(Global.isRecording)
				Everyplay.StopRecording();
			
			loadedObjects.Add(ResultClear);
			ResultClear.SetActive(true);
			
			if(Global.isSFX == true)
			{
				Global.SFX.PlayOneShot(SoundManager.audioResource[21]);
			}
			
			yield return new WaitForSeconds(1.1f);
			
			if(nStars.Count == 0)
			{
			}
			else if(nStars.Count == 1)
			{
				if(Global.isSFX == true)
				{
					Global.SFX.PlayOneShot(SoundManager.audioResource[31]);
				}
				
				resultStarAnim_1.enabled = true;

				resultStarUI_1.spriteName = starName;
				resultStarUI_2.spriteName = "Img_Star_Gray";
				resultStarUI_3.spriteName = "Img_Star_Gray";
				
			}
			else if(nStars.Count == 2)
			{
				if(Global.isSFX == true)
				{
					Global.SFX.PlayOneShot(SoundManager.audioResource[32]);
				}

				resultStarAnim_1.enabled = true;
				resultStarUI_1.spriteName = starName;	
				
				yield return new WaitForSeconds(0.1f);
				
				resultStarAnim_2.enabled = true;
				
				resultStarUI_2.spriteName = starName;
				resultStarUI_3.spriteName = "Img_Star_Gray";
			}
			else if(nStars.Count == 3)
			{
				if(Global.isSFX == true)
				{
					Global.SFX.PlayOneShot(SoundManager.audioResource[33]);
				}

				resultStarAnim_1.enabled = true;
				resultStarUI_1.spriteName = starName;
				
				yield return new WaitForSeconds(0.1f);
				
				resultStarAnim_2.enabled = true;
				resultStarUI_2.spriteName = starName;
				
				yield return new WaitForSeconds(0.1f);
				
				resultStarAnim_3.enabled = true;
				resultStarUI_3.spriteName = starName;
				
				yield return null;
			}
			
			StopCoroutine(ResultStarAnimation());
		}

	}
}
