/*
 * Restarts, advances and exits levels: it resets the current stage, edits the player's drawn
 * strokes, and moves on to the next level or out of play. ResetMap logs how the last attempt
 * ended, tears down the map, fox and goal objects, and resets flags, UI, result panels and ads. It
 * then rebuilds the stage from Global.activeLevel through loadlayout, and FinishScreenConversion
 * clears bRetrying half a second later. The stroke methods share gStrokes, StrokeRenderers and
 * ink_cnt, so removing a stroke refunds its ink. NextLevel updates the selected chapter and level,
 * saves them to PlayerPrefs and loads the level data; StartNextLevel and StartExit then fade out
 * and pick a scene, sometimes routing through ADScene.
 */
using System.Xml.Serialization;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using Assets.Scripts;

public partial class GameEngine : MonoBehaviour {

	/// <summary>
	/// Sets a fixed radius rather than scaling, so repeated calls change nothing further;
	/// ShrinkStrokeSize sets 0.25 in the same way.
	/// </summary>
	public void IncreaseStrokeSize() {
		foreach (List<GameObject> sublist in gStrokes)
		{
			foreach (GameObject ob in sublist)
			{
				ob.transform.GetComponent<CircleCollider2D> ().radius = 2;
			}
		}
	}

	public void ShrinkStrokeSize() {
		foreach (List<GameObject> sublist in gStrokes)
		{
			foreach (GameObject ob in sublist)
			{
				ob.transform.GetComponent<CircleCollider2D> ().radius = 0.25f;
			}
		}
	}

	/// <summary>
	/// Left-pads both numbers with zeros to four digits, for example chapter 3 and level 12 give
	/// "0003/Level: 0012". Values that already have four or more digits are left as they are.
	/// </summary>
	public static string getStageString()
	{
		string level = Global.selectedLevel.ToString();

		for (int i = level.Length; i < 4; i++)
		{
			level = "0" + level;

		}

		string chapter = Global.selectedChapter.ToString();

		for (int i = chapter.Length; i < 4; i++)
		{
			chapter = "0" + chapter;

		}

		return chapter + "/Level: " + level;
	}

	public void ResetMap()
	{
		loadedObjects.Clear();
		// The outcome flags are read here, before they are cleared further down, so the event
		// names how the previous attempt ended; stageClear takes precedence over playerDeath.
		// LevelType 0 is labelled "Chapter:", 1 is labelled "ChallengeChapter:", and any other
		// value logs nothing.
		if (Global.LevelType == 0)
		{
			if (stageClear)
			{
				Global.FirebaseLog("Game", "Stage_Clear_Retry", "Chapter: " + getStageString());
			}
			else if (playerDeath)
			{
				Global.FirebaseLog("Game", "Stage_Fail_Retry", "Chapter: " + getStageString());
			}
			else
			{
				Global.FirebaseLog("Game", "Stage_Retry", "Chapter: " + getStageString());
			}

			if (bHintOn)
			{
				Global.FirebaseLog("Goods", "Stage_Retry_Use_Hint", "Chapter: " + getStageString());
			}
		}
		else if (Global.LevelType == 1)
		{
			if (stageClear)
			{
				Global.FirebaseLog("Game", "Stage_Clear_Retry", "ChallengeChapter: " + getStageString());
			}
			else if (playerDeath)
			{
				Global.FirebaseLog("Game", "Stage_Fail_Retry", "ChallengeChapter: " + getStageString());
			}
			else
			{
				Global.FirebaseLog("Game", "Stage_Retry", "ChallengeChapter: " + getStageString());
			}

			if (bHintOn)
			{
				Global.FirebaseLog("Goods", "Stage_Retry_Use_Hint", "ChallengeChapter: " + getStageString());
			}
		}

		CheckFailHint();

		// Map editor playtests restart without an interstitial ad.
		if (Global.nMode != Global.Mode.MapEditor_Play)
		{
			Global.pTP_ADMOB.ShowIntervalAD();
		}

		Data.SaveData("TotalRetries");

		// Physics
		Time.timeScale = 1;
		// Puts simulation speed back to real time and gravity to the standard downward 9.81 before
		// the stage is rebuilt.
		Physics2D.gravity = new Vector2(0,-9.81f);
		
		// Camera
		if(Global.nMode == Global.Mode.Game_Camera || Global.nMode == Global.Mode.MapEditor_Edit_Camera)
		{
			ToggleCamera();
		}
		
		// Map new reset
		foreach(GameObject mapBlock in gMapObjects)
		{
			Destroy(mapBlock);
		}
		gMapObjects.Clear();
		
		triggerMap.Clear();

		bCloneBars.Clear();
		
		// Fox
		Destroy(Fox.gameObject);
		Destroy(FoxFire);
		
		nStars.Clear();
		
		// Flag
		bGameStart = false;
		playerDeath = false;
		stageClear = false;
		bDraw = true;
		bResultFade = false;

		// The chapter 1 check comes second, so it overrides the ink check and always hides
		// Fox_Fire in normal chapter 1.
		if (totalInk > 0) {
			Fox_Fire.SetActive(true);
		}

		if (Global.selectedChapter == 1 && Global.LevelType == 0) {
			Fox_Fire.SetActive(false);
		}

		CameraMove(true);

		ResultClear.SetActive(false);
		ResultFail.SetActive(false);

		Clear_MapEditor.SetActive(false);
		Fail_MapEditor.SetActive(false);

		bSpeed = false;
		// Every button state gets the same sprite, so the speed button shows normal speed whether
		// idle, hovered, pressed or disabled.
		speedButton.GetComponent<UISprite>().spriteName = "Btn_Speed_1";
		speedButton.normalSprite = "Btn_Speed_1";
		speedButton.hoverSprite = "Btn_Speed_1";
		speedButton.pressedSprite = "Btn_Speed_1";
		speedButton.disabledSprite = "Btn_Speed_1";

		//Clear All Buttons
		for (int i = 0; i < menuButtons.Length; i++) {
			menuButtons[i].GetComponent<UIButton>().enabled = true;
		}

		for (int i = 0; i < playButtons.Length; i++) {
			playButtons[i].GetComponent<UIButton>().enabled = true;
		}
		
		// Phase
		playPhase.SetActive(GameEngine.bGameStart);
		drawPhase.SetActive (true);

		drawPhase.GetComponent<UIPanel>().alpha = 1;
		playPhase.GetComponent<TweenAlpha>().ResetToBeginning();
		drawPhase.GetComponent<TweenAlpha>().ResetToBeginning();
		


		// Result
		SelectRetry.SetActive(false);
		SelectRetry.GetComponent<UIPanel>().alpha = 0;

		selectEffect_2.SetActive(false);
		selectEffect_3.SetActive(false);
		selectEffect_4.SetActive(false);

		bmenuOpen = false;
		bRainbow = false;
		bMagnet = false;
		bShield = false;

		rainbowOpen = false;
		bSelectedRainbow = false;
		bFinishStaminaEffect = false;

		rainbowButtons.SetActive(rainbowOpen);

		time = 0.1f;

		hintTextBox.gameObject.SetActive(false);
		failHintTextBox.ResetToBeginning();
		failHintTextBox.enabled = true;

		starUI_1.gameObject.GetComponent<Animator>().enabled = false;
		starUI_2.gameObject.GetComponent<Animator>().enabled = false;
		starUI_3.gameObject.GetComponent<Animator>().enabled = false;

		// Game and CustomMap_Play reuse the same result panels, but only Game re-enables
		// playPhaseRetry; MapEditor_Play has its own copies of the panels and stars.
		if (Global.nMode == Global.Mode.Game)
		{
			ResultClear.GetComponent<TweenAlpha>().ResetToBeginning();
			ResultClear.GetComponent<TweenAlpha>().enabled = true;
			ResultFail.GetComponent<TweenAlpha>().ResetToBeginning();
			ResultFail.GetComponent<TweenAlpha>().enabled = true;

			resultStarAnim_1.enabled = false;
			resultStarAnim_2.enabled = false;
			resultStarAnim_3.enabled = false;

			resultStarUI_1.spriteName = "Img_Star_Gray";
			resultStarUI_2.spriteName = "Img_Star_Gray";
			resultStarUI_3.spriteName = "Img_Star_Gray";

			playPhaseRetry.enabled = true;
		}
		else if (Global.nMode == Global.Mode.MapEditor_Play)
		{
			Clear_MapEditor.GetComponent<TweenAlpha>().ResetToBeginning();
			Clear_MapEditor.GetComponent<TweenAlpha>().enabled = true;
			Fail_MapEditor.GetComponent<TweenAlpha>().ResetToBeginning();
			Fail_MapEditor.GetComponent<TweenAlpha>().enabled = true;

			resultStarAnim_1_MapEditor.enabled = false;
			resultStarAnim_2_MapEditor.enabled = false;
			resultStarAnim_3_MapEditor.enabled = false;

			resultStarUI_1_MapEditor.spriteName = "Img_Star_Gray";
			resultStarUI_2_MapEditor.spriteName = "Img_Star_Gray";
			resultStarUI_3_MapEditor.spriteName = "Img_Star_Gray";
		}
		else if (Global.nMode == Global.Mode.CustomMap_Play)
		{
			ResultClear.GetComponent<TweenAlpha>().ResetToBeginning();
			ResultClear.GetComponent<TweenAlpha>().enabled = true;
			ResultFail.GetComponent<TweenAlpha>().ResetToBeginning();
			ResultFail.GetComponent<TweenAlpha>().enabled = true;

			resultStarAnim_1.enabled = false;
			resultStarAnim_2.enabled = false;
			resultStarAnim_3.enabled = false;

			resultStarUI_1.spriteName = "Img_Star_Gray";
			resultStarUI_2.spriteName = "Img_Star_Gray";
			resultStarUI_3.spriteName = "Img_Star_Gray";
		}
		
		// Both reward panels are made invisible, moved back to (0, 125, 0), and have their timers
		// zeroed.
		ChapterReward_Panel.alpha = 0;
		ChapterReward_Pos.position = new Vector3(0, 125, 0);

		ChapterReward_Panel.GetComponent<ChapterReward>().CalculateTime = 0;

		Custom_ChapterReward_Panel.alpha = 0;
		Custom_ChapterReward_Pos.position = new Vector3(0, 125, 0);

		Custom_ChapterReward_Panel.GetComponent<ChapterReward>().CalculateTime = 0;

		if (bTutorial)
		{
			tutorialManager.Restart();
		}

		if (guideStage)
		{
			GuideImage.gameObject.SetActive(true);
		}

		Everyplay.StopRecording();

		// RemoveStroke lowers nCloneMax when a rainbow clone-ink stroke is erased, so the limit is
		// restored from the level data on every retry.
		nCloneMax = Global.activeLevel.nCloneCount;

		// Destroy GoalTrigger
		if (GoalTrigger != null)
		{
			// The goal trigger is removed before loadlayout rebuilds the stage.
			Destroy  (GoalTrigger.gameObject);
		}

		loadlayout (Global.activeLevel);
		
		// The button name is the enum name of the current ink index, and ToggleInk is called after
		// it is set.
		Global.btnname = ((Global.Ink)nCurrentInk).ToString();
		
		ToggleInk();

		black.enabled = true;

		// Players who have not bought the game get the banner hidden and its flags cleared during
		// play.
		if (!Data.pData.PurchasedGame()) {
			Global.bInGameBanner = false;
			Global.isShowBanner = false;
			adMob.HideBanner();
			BannerAD.SetActive(Global.isShowBanner);
		}
		CheckReawrdAD();

		if (Global.nMode == Global.Mode.Game)
		{
			// CheckHintPurchace takes zero-based chapter and level, so chapter 2 level 5 is
			// checked as (1, 4, LevelType). UseHint runs only when a hint retry was requested and
			// the hint isn't already bought for this stage.
			if (bHintRetry && !Data.pData.CheckHintPurchace(Global.selectedChapter - 1, Global.selectedLevel - 1, Global.LevelType))
			{
				UseHint();
			}

			GuideImage.gameObject.SetActive(false);

			if (bHintOn)
			{
				hintImage.gameObject.SetActive(true);
			  hintBlack.gameObject.SetActive(true);
			}
			else
			{
				hintImage.gameObject.SetActive(false);
			  hintBlack.gameObject.SetActive(false);
			}

			// HintFlash is started by name so that it can also be stopped by name. When the hint
			// is already owned, the hint button's animator is switched off instead.
			if (!Data.pData.CheckHintPurchace(Global.selectedChapter - 1, Global.selectedLevel - 1, Global.LevelType))
			{
				StartCoroutine("HintFlash");
			}
			else
			{
				menuButtons[2].GetComponent<Animator>().enabled = false;
			}
		}

		if (Global.nMode == Global.Mode.Game && !Data.pData.IsInfStamina() && bHintAble)
		{
			StopCoroutine("ResultStamina");
		}

		// An open hint ad popup keeps drawing disabled, overriding the bDraw = true set above.
		if (GameObject.Find("HintADPopup(Clone)") != null)
		{
			bDraw = false;
		}

		// bRetrying stays set for another 0.5 seconds after the reset finishes.
		StartCoroutine(FinishScreenConversion());
	}

	IEnumerator FinishScreenConversion()
	{
		yield return new WaitForSeconds(0.5f);
		bRetrying = false;
	}

	/// <summary>
	/// After 30 seconds the hint button label gets its font (index Language - 1) and string-table
	/// text, and its animator starts. bFlashHint stops the flash from repeating on later retries
	/// within the same engine instance.
	/// </summary>
	IEnumerator HintFlash()
	{
		yield return new WaitForSeconds(30);

		if (!bFlashHint)
		{
			menuButtons[2].transform.FindChild("txtBox").transform.FindChild("txt_UseHint").GetComponent<UILabel>().bitmapFont = Global.Fonts[Global.Language - 1];
			menuButtons[2].transform.FindChild("txtBox").transform.FindChild("txt_UseHint").GetComponent<UILabel>().text = Global.Strings[0][98];
			menuButtons[2].GetComponent<Animator>().enabled = true;
		bFlashHint = true;
		}
	}
	
	/// <summary>
	/// Destroys every stroke and empties the stroke lists, then refills each ink count from the
	/// level data. The loop runs over ink_cnt's length, so nInkAmount needs at least that many
	/// entries.
	/// </summary>
	public void ClearStrokes()
	{
		foreach (List<GameObject> sublist in gStrokes)
		{
			foreach (GameObject ob in sublist)
			{
				Destroy(ob);
			}
		}
		gStrokes.Clear();
		StrokeRenderers.Clear();
		bCloneCount.Clear();
		
		// Stok
		for(int i=0; i<ink_cnt.Length; ++i)
		{
			ink_cnt[i] = Global.activeLevel.nInkAmount[i];
		}
	}

	/// <summary>
	/// type is a stroke object's name with Unity's "(Clone)" suffix, mapped to ink_cnt slots 0 to
	/// 5. A stroke whose index matches nRainbowID gets no refund and sets bEraseRainbow instead;
	/// for yellow, green and orange ink, erasing the rainbow stroke also lowers nCloneMax. An
	/// unrecognised type leaves everything unchanged.
	/// </summary>
	public static void RemoveStroke(string type, int index)
	{
		bool bInkStroke = false;
		switch(type)
		{
		case "BlackInk(Clone)":
			if (index != nRainbowID) {
				ink_cnt [0]++;
			} else {
				bEraseRainbow = true;
			}
			bInkStroke = true;
			break;
			
		case "BlueInk(Clone)":
			if (index != nRainbowID) {
				ink_cnt [1]++;
			} else {
				bEraseRainbow = true;
			}
			bInkStroke = true;
			break;
		case "RedInk(Clone)":
			if (index != nRainbowID) {
				ink_cnt [2]++;
			} else {
				bEraseRainbow = true;
			}
			bInkStroke = true;
			break;

		case "YellowInk(Clone)":
			if (index != nRainbowID) {
				ink_cnt [3]++;
			} else {
				nCloneMax--;
				bEraseRainbow = true;
			}
			bInkStroke = true;
			break;
			
		case "GreenInk(Clone)":
			if (index != nRainbowID) {
				ink_cnt [4]++;
			} else {
				nCloneMax--;
				bEraseRainbow = true;
			}
			bInkStroke = true;
			break;
			
		case "OrangeInk(Clone)":
			if (index != nRainbowID) {
				ink_cnt [5]++;
			} else {
				nCloneMax--;
				bEraseRainbow = true;
			}
			bInkStroke = true;
			break;
			
		}
		
		if (bInkStroke)
		{
			// The rainbow marker is reset to -1, so a later stroke that reuses this index is not
			// taken for the rainbow stroke.
			if (index == nRainbowID){
				nRainbowID = -1;
			}

			foreach (GameObject ob in gStrokes[index]) {
				Destroy (ob);
			}
			// The slot is emptied and its renderer set to null rather than removed, so the indices
			// of the other strokes in gStrokes and StrokeRenderers stay valid.
			gStrokes[index].Clear ();

			StrokeRenderers[index] = null;

		}
	}

	/// <summary>
	/// Fades out first and waits for the fade before switching scenes.
	/// </summary>
	IEnumerator StartNextLevel()
	{
		TweenAlpha.Begin (fade.gameObject, fadeDuration, 1);

		yield return new WaitForSeconds (fadeDuration);

		if(Global.LevelType == 0) {
			Global.activeLevel.nTerrain = Global.selectedChapter - 1;
		}
		if (!Data.pData.PurchasedGame()) {
			if (!bTutorial) {
				Global.nADNextScene = 1;
				// Random.Range on ints excludes the upper bound, so a chance of 10 means a 1-in-10
				// roll for ADScene. Each miss lowers the chance by one, raising the odds, and at 1
				// the roll is always 0; a hit resets the chance to 10.
				Global.nADLeadtoBuy = Random.Range(0, Global.nADLeadChance);
				if (Global.nADLeadtoBuy == 0) {
					Global.nADLeadChance = 10;
					SceneManager.LoadScene ("ADScene");
				} else {
					if (Global.nADLeadChance > 0)
					{
						Global.nADLeadChance--;
					}
					Global.pTP_ADMOB.ShowIntervalAD();
					SceneManager.LoadScene ("GameScene");
				}
			} else {
				// During the tutorial, only normal chapter 1 level 8 routes through ADScene.
				if (Global.LevelType == 0 && Global.selectedChapter == 1 && Global.selectedLevel == 8) {
					Global.nADNextScene = 1;
					Global.nADLeadtoBuy = Random.Range(0, Global.nADLeadChance);
					Global.pTP_ADMOB.ShowIntervalAD();
					Global.nADLeadChance = 10;
					SceneManager.LoadScene ("ADScene");
				} else {
					SceneManager.LoadScene ("GameScene");
				}
			}
		} else {
			SceneManager.LoadScene ("GameScene");
		}
	}

	IEnumerator NoticeUnlockChallenge()
	{
		TweenAlpha.Begin (fade.gameObject, fadeDuration, 1);
		
		yield return new WaitForSeconds (fadeDuration);

		popupManager.NoticeUnlockChallenge ();
	}

	public void NextLevel(GameObject pressed)
	{
		// terrainCount is the number of chapters for the active level type, and levelCount[c -
		// 1][0] is the last level number of chapter c.
		int terrainCount = 0;
		int[][] levelCount = Global.chapterLevelCount;
		if (Global.LevelType == 0) {
			terrainCount = Global.chapterLevelCount.Length;
		} else if (Global.LevelType == 1) {
			terrainCount = Global.challengeLevelCount.Length;
			levelCount = Global.challengeLevelCount;
		}
		
		// The final level of the final chapter opens the ending story for normal levels or the
		// coming-soon popup for challenges, and never loads a scene here.
		if (Global.selectedChapter == terrainCount && Global.selectedLevel == levelCount[Global.selectedChapter - 1][0]) {
			if (Global.LevelType == 0) {
				Global.bViewStoryPopup = false;
				Global.bViewStoryGameScene = true;
				popupManager.ViewStory(5);
			}
			else if (Global.LevelType == 1) {
				popupManager.UpdateSoonPopup();
			}
		}
		else {
		if(Data.pData.GetStamina() > 0 || Data.pData.IsInfStamina()){
		if(Global.selectedLevel < levelCount[Global.selectedChapter - 1][0]){
			pressed.GetComponent<ButtonSFX>().OnClick ();
			pressed.GetComponent<UIButton>().enabled = false;
					
			Global.selectedLevel ++;
			if (Global.LevelType == 0) {
				Global.nLatestStage = Global.selectedLevel;
				PlayerPrefs.SetInt ("LatestPlayStage", Global.nLatestStage);
			} else if (Global.LevelType == 1) {
				Global.nLatestChallengeStage = Global.selectedLevel;
				PlayerPrefs.SetInt ("LatestPlayStage_Ch", Global.nLatestChallengeStage);
			} 
			
			// Stage names are "chapter_level", for example "2_5".
			string stageName = Global.selectedChapter.ToString () + "_" + Global.selectedLevel.ToString ();
			Global.activeLevel = Level_IO.LoadLevel_Game (stageName);
			
			loadedObjects.Clear ();

			StartCoroutine(StartNextLevel());
		}else if(Global.selectedLevel == levelCount[Global.selectedChapter-1][0]){
			
			// The clear check passes the current chapter minus one, while the unlock passes
			// selectedChapter itself, which is one higher.
			if (Global.LevelType == 0 && Data.pData.isChapterAllClear (Global.selectedChapter - 1, 0))
			{
				Data.pData.UnlockChapter(Global.selectedChapter, 0);
			}

				if(Data.pData.GetChapterAvailability(Global.selectedChapter, Global.LevelType)){
					pressed.GetComponent<ButtonSFX>().OnClick ();
					pressed.GetComponent<UIButton>().enabled = false;
						
					Global.selectedChapter ++;
					// "LatestChapter" is saved for both level types, in addition to the per-type
					// keys below.
					PlayerPrefs.SetInt("LatestChapter", Global.selectedChapter);
					if (Global.LevelType == 0) {
						Global.nLatestChapter = Global.selectedChapter;
						PlayerPrefs.SetInt ("LatestPlayChapter", Global.nLatestChapter);
						Global.selectedLevel = 1;
						Global.nLatestStage = Global.selectedLevel;
						PlayerPrefs.SetInt ("LatestPlayStage", Global.nLatestStage);
					} else if (Global.LevelType == 1) {
						Global.nLatestChallengeChapter = Global.selectedChapter;
						PlayerPrefs.SetInt ("LatestPlayChallengeChapter", Global.nLatestChallengeChapter);
						Global.selectedLevel = 1;
						Global.nLatestChallengeStage = Global.selectedLevel;
						PlayerPrefs.SetInt ("LatestPlayStage_Ch", Global.nLatestChallengeStage);
					} 
					
					string stageName = Global.selectedChapter.ToString () + "_" + Global.selectedLevel.ToString ();
					Global.activeLevel = Level_IO.LoadLevel_Game (stageName);
					
					loadedObjects.Clear ();
					
					// 챕터 스토리 보여주기.
					if (Global.bViewStories[Global.selectedChapter - 2] == 0 && Global.LevelType == 0) {
						if(Global.selectedChapter - 1 == 1)	// 프롤로그 -> 첫 챕터
						{
							Global.bViewStoryGameScene = true;
							StartCoroutine(NoticeUnlockChallenge());
						}
						else
						{
							Global.bViewStoryGameScene = true;
							popupManager.ViewStory(Global.selectedChapter - 1);
						}
					} else {
						StartCoroutine(StartNextLevel());
					}
				}else{
					popupManager.ChapterLock(Global.selectedChapter, Global.LevelType);
				}
		}
		}else{
			// With no stamina and no infinite-stamina flag, NextLevel only shows the stamina
			// popup.
			popupManager.LackStaminaPopup();
		}
		}
	}

	/// <summary>
	/// A set bDynamic flag goes straight to the lobby and is cleared. Players who have not bought
	/// the game go through the ad logic, and the rest go directly to the destination scene.
	/// </summary>
	IEnumerator StartExit()
	{
		TweenAlpha.Begin (fade.gameObject, fadeDuration, 1);
		
		yield return new WaitForSeconds (fadeDuration);

		Debug.Log("bDynamic : " + Global.bDynamic);

		if (Global.bDynamic) {
			Global.bDynamic = false;
			GoToLobby();
		} else if (!Data.pData.PurchasedGame()) {
			Global.nADNextScene = 0;
			Global.nADLeadtoBuy = Random.Range(0, Global.nADLeadChance);
			// Normal chapter 1 level 7 always shows an interstitial and goes to ADScene, whatever
			// the roll.
			if (Global.LevelType == 0 && Global.selectedChapter == 1 && Global.selectedLevel == 7) {
				Global.pTP_ADMOB.ShowIntervalAD();
				Global.nADLeadChance = 10;
				SceneManager.LoadScene ("ADScene");
			} else {
			if (Global.nADLeadtoBuy == 0) {
				// && binds tighter than ||, so the test is (normal chapter 1 and level below 7) or
				// bViewStaminaAD or a map editor playtest. Any of these skips ADScene even on a
				// winning roll.
				if (Global.LevelType == 0 && Global.selectedChapter == 1 && Global.selectedLevel < 7 || PopupManager.bViewStaminaAD || Global.nMode == Global.Mode.MapEditor_Play) {
					if (Global.nMode == Global.Mode.Game || Global.nMode == Global.Mode.Game_Camera) {
						Global.nMode = Global.Mode.Game;
						SceneManager.LoadScene ("LevelSelect");
					} else if (Global.nMode == Global.Mode.CustomMap_Play) {
						Global.nMode = Global.Mode.CustomMap_Play;
						SceneManager.LoadScene ("LevelSelect");
					} else {
						Global.nMode = Global.Mode.MapEditor_Edit;
						SceneManager.LoadScene ("MapEditor");
					}
				} else {
					Global.nADLeadChance = 10;
					SceneManager.LoadScene ("ADScene");
				}
			} else {
				// On a miss the chance shrinks and an interstitial plays, except in map editor
				// playtests.
				if (Global.nMode != Global.Mode.MapEditor_Play) {
					if (Global.nADLeadChance > 0) {
						Global.nADLeadChance--;
					}
					Global.pTP_ADMOB.ShowIntervalAD ();
				}
				// Game and Game_Camera both return to LevelSelect as Game, CustomMap_Play returns
				// to LevelSelect unchanged, and every other mode goes to MapEditor as
				// MapEditor_Edit.
				if (Global.nMode == Global.Mode.Game || Global.nMode == Global.Mode.Game_Camera || Global.nMode == Global.Mode.CustomMap_Play) {
					if (Global.nMode == Global.Mode.Game || Global.nMode == Global.Mode.Game_Camera) {
						Global.nMode = Global.Mode.Game;
					} else {
						Global.nMode = Global.Mode.CustomMap_Play;
					}
					SceneManager.LoadScene ("LevelSelect");
				} else {
					Global.nMode = Global.Mode.MapEditor_Edit;
					SceneManager.LoadScene ("MapEditor");
				}
			}
			}
		} else {
			if (Global.nMode == Global.Mode.Game || Global.nMode == Global.Mode.Game_Camera || Global.nMode == Global.Mode.CustomMap_Play) {
				if (Global.nMode == Global.Mode.Game || Global.nMode == Global.Mode.Game_Camera) {
					Global.nMode = Global.Mode.Game;
				} else {
					Global.nMode = Global.Mode.CustomMap_Play;
				}
				SceneManager.LoadScene ("LevelSelect");
			} else {
				Global.nMode = Global.Mode.MapEditor_Edit;
				SceneManager.LoadScene ("MapEditor");
			}
		}
	}
}
