/*
 * Drives the end-of-level screen and the popups around it. It animates the stamina icons and
 * overflow counter, lights the earned stars, saves clears and ratings, and opens reward popups. It
 * also passes level details to Everyplay for replays, routes the Escape key to the topmost popup
 * and shows or hides the ad banner to suit it. The list loadedObjects works as a stack of open UI,
 * with the last element on top, and both Backbutton and BannerHandler read it. ResultStamina sets
 * bFinishStaminaEffect when its animation ends, and only after that does StaminaIndicator redraw
 * anything.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;
using UnityEngine.SocialPlatforms;
using Assets.Scripts;

public partial class GameEngine : MonoBehaviour {

  #region stamina
  /// <summary>
  /// Coroutine that first draws the stamina row for currentStamina and, 2.5 seconds later, spends
  /// one icon or refreshes the overflow counter. After a further 2 seconds it raises
  /// bFinishStaminaEffect.
  /// </summary>
  public IEnumerator ResultStamina()
  {
      // Counts the icons to dim. For example, with staminaMax 5 and currentStamina 3 this gives 2,
      // so icons 0 and 1 are dimmed and icons 2 to 4 are lit.
      int inactive_stamina = Data.staminaMax - currentStamina;

      // The equal case also takes this branch. With currentStamina 5 of 5 nothing is dimmed at
      // first, and icon 0 is the one that dims after the wait.
      if (currentStamina <= Data.staminaMax)
      {
          overStamina.SetActive(false);
          // Loops to staminaMax rather than staminas.Length, so staminas needs at least staminaMax
          // entries here.
          for (int i = 0; i < Data.staminaMax; i++)
          {
              if (i < inactive_stamina)
              {
                  staminas[i].color = new Color(1, 1, 1, 0.5f);
                  staminas[i].transform.FindChild("Glow").gameObject.SetActive(false);
              }
              else
              {
                  staminas[i].color = new Color(1, 1, 1, 1);
                  staminas[i].transform.FindChild("Glow").gameObject.SetActive(true);
              }
          }
          yield return new WaitForSeconds(2.5f);
          // Dims the first lit icon, so the row drops by one. In the 3-of-5 example, icon 2 dims
          // and only 3 and 4 stay lit.
          staminas[inactive_stamina].color = new Color(1, 1, 1, 0.5f);
          staminas[inactive_stamina].transform.FindChild("Glow").gameObject.SetActive(false);

          // The effect is parented to the dimmed icon with zero local position and unit scale, so
          // it sits exactly on that icon.
          GameObject wasteEffect = Instantiate(wasteStaminaEffect);
          wasteEffect.transform.SetParent(staminas[inactive_stamina].transform);
          wasteEffect.transform.localPosition = new Vector3(0, 0, 0);
          wasteEffect.transform.localScale = new Vector3(1, 1, 1);



      }
      else if (currentStamina > Data.staminaMax)
      {
          // Above the maximum, every icon stays lit and the surplus is shown as text. For example,
          // 7 of 5 shows "+2".
          overStamina.SetActive(true);
          overStamina.transform.FindChild("txt_OverStamina").GetComponent<UILabel>().text = "+"+(currentStamina - Data.staminaMax);

          for (int i = 0; i < staminas.Length; i++)
          {
              staminas[i].color = new Color(1, 1, 1, 1);
              staminas[i].transform.FindChild("Glow").gameObject.SetActive(true);
          }
          yield return new WaitForSeconds(2.5f);
          // Refreshes the label from the saved stamina rather than currentStamina, so the text
          // shows the stored value after the wait.
          overStamina.transform.FindChild("txt_OverStamina").GetComponent<UILabel>().text ="+" + (Data.pData.GetStamina() - Data.staminaMax);

          GameObject wasteEffect_2 = Instantiate(wasteStaminaEffect_2);
          wasteEffect_2.transform.SetParent(overStamina.transform);
          wasteEffect_2.transform.localPosition = new Vector3(0, 0, 0);
          wasteEffect_2.transform.localScale = new Vector3(1, 1, 1);

      }
      yield return new WaitForSeconds(2f);
      // Unlocks StaminaIndicator so that it takes over the display from here.
      bFinishStaminaEffect = true;
  }

  /// <summary>
  /// Redraws the stamina row from the saved stamina. Until ResultStamina has finished it does
  /// nothing, so it cannot overwrite that animation.
  /// </summary>
  void StaminaIndicator()
  {
      if (bFinishStaminaEffect)
      {
          // Below the maximum it lights every icon and then dims the first (staminaMax minus
          // stamina) of them, matching the layout ResultStamina uses. For example, 2 of 5 dims
          // icons 0 to 2.
          if (Data.pData.GetStamina() < Data.staminaMax)
          {
              overStamina.SetActive(false);
              for (int i = 0; i < staminas.Length; i++)
              {
                  staminas[i].color = new Color(1, 1, 1, 1);
                  staminas[i].transform.FindChild("Glow").gameObject.SetActive(true);
              }
              for (int i = 0; i < Data.staminaMax - Data.pData.GetStamina(); i++)
              {
                  staminas[i].color = new Color(1, 1, 1, 0.5f);
                  staminas[i].transform.FindChild("Glow").gameObject.SetActive(false);
              }
          }
          else if (Data.pData.GetStamina() == Data.staminaMax)
          {
              overStamina.SetActive(false);
              for (int i = 0; i < staminas.Length; i++)
              {
                  staminas[i].color = new Color(1, 1, 1, 1);
                  staminas[i].transform.FindChild("Glow").gameObject.SetActive(true);
              }
          }
          else if (Data.pData.GetStamina() > Data.staminaMax)
          {
              // Over the maximum the row is shown full and the surplus appears as "+N" in the
              // overflow label.
              overStamina.SetActive(true);
              overStamina.transform.FindChild("txt_OverStamina").GetComponent<UILabel>().text = "+" + (Data.pData.GetStamina() - Data.staminaMax);

              for (int i = 0; i < staminas.Length; i++)
              {
                  staminas[i].color = new Color(1, 1, 1, 1);
                  staminas[i].transform.FindChild("Glow").gameObject.SetActive(true);
              }
          }
      }
  }
  #endregion

  #region WatchMyVideoButton
  /// <summary>
  /// Tags the last recording with the level and star count, then plays it back. LevelType 0 is
  /// tagged as a plain chapter-level pair, 1 gets a challenge prefix and 2 gets the creative label
  /// and the custom map's name. Any other value sets no metadata, but the recording still plays.
  /// </summary>
  public void ViewMyVideo()
  {
      if (Global.LevelType == 0)
      {
          Everyplay.SetMetadata("level", Global.selectedChapter + "-" + Global.selectedLevel);
          // Chapter and level are 1-based, and each chapter takes 18 slots in the name table. For
          // example, chapter 2 level 3 reads entry 3 + 18 = 21 of Strings[1].
          Everyplay.SetMetadata("level_name", Global.Strings[1][(Global.selectedLevel) + ((Global.selectedChapter - 1) * 18)]);
          Everyplay.SetMetadata("score", nStars.Count);
          Everyplay.SetMetadata("score_num", nStars.Count);
      }
      else if (Global.LevelType == 1)
      {
          Everyplay.SetMetadata("level", "[CHALLENGE] " + Global.selectedChapter + "-" + Global.selectedLevel);
          // Challenge levels use the same index formula but read their names from Strings[14].
          Everyplay.SetMetadata("level_name", Global.Strings[14][(Global.selectedLevel) + ((Global.selectedChapter - 1) * 18)]);
          // Both score keys receive the same value, the number of stars earned.
          Everyplay.SetMetadata("score", nStars.Count);
          Everyplay.SetMetadata("score_num", nStars.Count);
      }
      else if (Global.LevelType == 2)
      {
          Everyplay.SetMetadata("level", "[CREATIVE MODE]");
          Everyplay.SetMetadata("level_name", CurrentCustomMapData.mapname);
          Everyplay.SetMetadata("score", nStars.Count);
          Everyplay.SetMetadata("score_num", nStars.Count);
      }
      Everyplay.PlayLastRecording();
  }
  #endregion

  /// <summary>
  /// Sets only the level tag, using the same rules as ViewMyVideo, and then opens the Everyplay
  /// game feed.
  /// </summary>
  public void EveryplayHome()
  {
      if (Global.LevelType == 0)
      {
          Everyplay.SetMetadata("level", Global.selectedChapter + "-" + Global.selectedLevel);
      }
      else if (Global.LevelType == 1)
      {
          Everyplay.SetMetadata("level", "[CHALLENGE] "+Global.selectedChapter+"-"+ Global.selectedLevel);
      }
      else if (Global.LevelType == 2)
      {
          Everyplay.SetMetadata("level", "[CREATIVE MODE]");
      }
      Everyplay.ShowWithPath("/feed/game");
  }
  /// <summary>
  /// Shows the star rating. Earned stars get full alpha and the rest get 0.4. For a count of 1 to
  /// 3, only the highest earned star has its Animator enabled. A count above 3 changes nothing.
  /// </summary>
  void GetStar()
  {
      if (nStars.Count == 0)
      {
          starUI_1.color = new Color(1, 1, 1, 0.4f);
          starUI_2.color = new Color(1, 1, 1, 0.4f);
          starUI_3.color = new Color(1, 1, 1, 0.4f);
      }
      else if (nStars.Count == 1)
      {
          starUI_1.gameObject.GetComponent<Animator>().enabled = true;
          
          starUI_1.color = new Color(1, 1, 1, 1);
          starUI_2.color = new Color(1, 1, 1, 0.4f);
          starUI_3.color = new Color(1, 1, 1, 0.4f);
      }
      else if (nStars.Count == 2)
      {
          starUI_2.gameObject.GetComponent<Animator>().enabled = true;

          starUI_1.color = new Color(1, 1, 1, 1);
          starUI_2.color = new Color(1, 1, 1, 1);
          starUI_3.color = new Color(1, 1, 1, 0.4f);
      }
      else if (nStars.Count == 3)
      {
          starUI_3.gameObject.GetComponent<Animator>().enabled = true;

          starUI_1.color = new Color(1, 1, 1, 1);
          starUI_2.color = new Color(1, 1, 1, 1);
          starUI_3.color = new Color(1, 1, 1, 1);
      }
  }
	/// <summary>
	/// Records a finished level. Story mode saves progress locally, and custom-map play updates the
	/// database, the user's total stars and the leaderboard. Either way it may open the reward
	/// popup, and it saves the player data at the end.
	/// </summary>
	public void ClearResult(){
    if (Global.nMode == Global.Mode.Story)
    {

        Data.SaveData("TotalStagesCleared");

        // Checks before SetLevelClear below, so this still sees the state before this clear and
        // logs the first clear only once. Note that this call takes the type first, while
        // GetLevelRating takes it last.
        if (!Data.pData.isLevelClear(Global.LevelType, Global.selectedChapter - 1,Global.selectedLevel - 1))
        {
            if (Global.LevelType == 0)
            {
                Global.FirebaseLog("Game", "Level_First_Clear", "Chapter: " + getStageString());
            }
            else
            {
               Global.FirebaseLog("Game", "Level_First_Clear", "ChallengeChapter: " + getStageString()); 
            }
        }

        // The reward popup opens only when this run beats the stored rating. For example, a 3-star
        // clear of a level rated 1 qualifies, but a repeat 3-star clear does not.
        if (nStars.Count > Data.pData.GetLevelRating(Global.selectedChapter - 1, Global.selectedLevel-1,Global.LevelType))
        {
            // The coroutine waits 1 second before showing the panel, so getStar, set on the next
            // line, is already in place when the panel appears.
            StartCoroutine(ChapterRewardPopup());
            // Passes the old rating to the reward panel. This must come before SetLevelClear,
            // which overwrites that rating.
            ChapterReward_Panel.GetComponent<ChapterReward>().getStar = Data.pData.GetLevelRating(Global.selectedChapter - 1, Global.selectedLevel - 1, Global.LevelType);
        }

        // Indices are 0-based here, while Global.selectedChapter and Global.selectedLevel are
        // 1-based.
        Data.pData.SetLevelClear(Global.selectedChapter - 1, Global.selectedLevel - 1, (short)nStars.Count, Global.LevelType);
        Player_IO.Save();
    }
    else if (Global.nMode == Global.Mode.CustomMap_Play)
    {
        // Records the stars and one more play against the map in the database.
        DBHelper.Instance.ClearStar(mapUser.mapid, nStars.Count);
        DBHelper.Instance.PlayCountup(mapUser.mapid);
        // Adds this run's stars to the user's running total each time, with no check against
        // earlier plays of the same map.
        Global.userData.star += nStars.Count;

        //리더보드 보냄
        Global.pTP_GPS.SendLeaderBoardScore(1, Global.userData.star);

        // Stores the updated user record under the player's UUID string.
        DBHelper.Instance.UpdateUser(Global.userData, Data.pData.GetUUID().ToString());


        
        // For daily maps, the popup opens only when this run beats the stored daily star count.
        if (nStars.Count > Data.pData.GetDailyStar(CurrentCustomMapData.mapid) && Global.C_Type == Global.CustomMapLevelSelectType.DailyMap)
        {
            StartCoroutine(ChapterRewardPopup());
            // Reads the old daily star count before SetDailyStar replaces it, so the panel
            // receives the previous value.
            Custom_ChapterReward_Panel.GetComponent<ChapterReward>().getStar = Data.pData.GetDailyStar(CurrentCustomMapData.mapid);
            Data.pData.SetDailyStar(nStars.Count, CurrentCustomMapData.mapid);
        }


        Player_IO.Save();
    }
	}

  /// <summary>
  /// Waits 1 second, then shows a reward panel. LevelType below 2 shows the chapter panel and
  /// anything else shows the custom one, so the choice follows LevelType, not nMode.
  /// </summary>
  IEnumerator ChapterRewardPopup()
  {
     
      yield return new WaitForSeconds(1f);
      if (Global.LevelType < 2)
      {
          ChapterReward_Panel.gameObject.SetActive(true);
      }
      else
      {
          Custom_ChapterReward_Panel.gameObject.SetActive(true); 
      }
  }
  /// <summary>
  /// Moves the cameras only when bDefaultAspect is false. Passing false replays the slide-in
  /// tweens, and passing true snaps the cameras to fixed resting positions.
  /// </summary>
  private void CameraMove(bool bReset)
  {
    if (!bDefaultAspect)
    {
        TweenPosition LevelCam_Tween = LevelCam.GetComponent<TweenPosition>();
        TweenPosition UICam_Tween = UICam.GetComponent<TweenPosition>();
        TweenPosition BackCam_Tween = BackCam.GetComponent<TweenPosition>();

        if (!bReset)
        {
            LevelCam_Tween.enabled = true;
            // Vector3 is a struct, so from and to are copied, their x set to fX_Reset, and then
            // written back. Only x changes, and y and z keep their tween values.
            Vector3 vecfrom = LevelCam_Tween.from;
            vecfrom.x = fX_Reset;
            LevelCam_Tween.from = vecfrom;
            vecfrom = LevelCam_Tween.to;
            vecfrom.x = fX_Reset;
            LevelCam_Tween.to = vecfrom;
            // Restarts each tween from its start so the slide plays again from the beginning.
            LevelCam_Tween.ResetToBeginning();
            UICam_Tween.enabled = true;
            UICam_Tween.ResetToBeginning();
            BackCam_Tween.enabled = true;
            BackCam_Tween.ResetToBeginning();
        }
        else
        {
            // The level and back cameras are set in world space, while the UI camera is set
            // relative to its parent.
            LevelCam.transform.position = new Vector3(fX_Reset, -10.2f, -15f);
            UICam.transform.localPosition = new Vector3(0.6f, -1f, 0f);
            BackCam.transform.position = new Vector3(18f, -10.2f, -15f);

            bReset = false;
        }
    }
  }

    void OnApplicationFocus(bool hasFocus)
    {
    }
    void OnApplicationPause(bool pauseStatus)
    {
        
    }


    /// <summary>
    /// Handles Escape for the topmost open UI. bBackPressed stays set while the key is held and
    /// clears only on a call where Escape is up, so one press fires one action however many times
    /// this is called during the hold.
    /// </summary>
    public void Backbutton()
    {
        if (Input.GetKey(KeyCode.Escape))
        {
            if (!bBackPressed)
            {
                bBackPressed = true;
                // With no popup open, it goes home only when no tutorial exists or the tutorial
                // has ended. During an unfinished tutorial the press is ignored.
                if (loadedObjects.Count == 0)
                {
                    if (tutorialManager.Tuto_Object != null && tutorialManager.Tuto_Object.GetComponent<TutorialPanel>().bTutorialEnd)
                    {
                        HomeButton();
                    }
                    else if (tutorialManager.Tuto_Object == null)
                    {
                        HomeButton();
                    }
                }
                else
                {
                    GameObject Last_GameObj = loadedObjects[loadedObjects.Count - 1];
                    // Matches on the object's name. Objects made with Instantiate carry Unity's
                    // "(Clone)" suffix, so those cases must include it.
                    switch (Last_GameObj.name)
                    {
                        case "Result_Fail":
                            Exit();
                            break;
                        case "Result_Clear":
                            Exit();
                            break;
                        case "PopupTutorial":
                            tutorialManager.Close();
                            break;
                        case "HintTutorial(Clone)":
                            tutorialManager.HintTutoClose(Last_GameObj);
                            break;
                        case "NoticePopup(Clone)":
                            popupManager.ExitButton(Last_GameObj.transform.FindChild("btn_Close").transform);
                            break;
                        case "DailyRewardPopup(Clone)":
                            // This case and the next two find the popup with GameObject.Find by
                            // name rather than using Last_GameObj, so they act on the first active
                            // object with that name.
                            GameObject.Find("DailyRewardPopup(Clone)").GetComponent<DailyReward>().GetDailyReward();
                            break;
                        case "DailyEventCheckPopup(Clone)":
                            GameObject.Find("DailyEventCheckPopup(Clone)").GetComponent<DailyRewardCheck>().Close();
                            break;
                        case "ChapterReward(Clone)":
                            GameObject.Find("ChapterReward(Clone)").GetComponent<ChapterRewardPopup>().GetReward();
                            break;

                        case "NoticeUnlockChallenge":
                                popupManager.ExitButton(GameObject.Find("NoticeUnlockChallenge").GetComponent<PopupInformation>().btn_Yes.transform);
                            // Closes the unlock notice and then opens the story for the current
                            // chapter, as a 0-based index.
                            popupManager.ViewStory(Global.selectedChapter - 1);

                            break;
                        case "Result_Publish_MapEditor":
                            GoToLobby();
                            break;
                        case "ObjectTutorial":
                            ObjectTutorial.GetComponent<ObjectTutorial>().ClosePopup();

                            break;
                        default:
                            // Any popup not named above is closed through the shared Back handler.
                            Back(Last_GameObj);
                            break;
                    }
                }
            }
        }
        else
        {
            bBackPressed = false;
        }
        
        
    }
  /// <summary>
  /// For players who have not bought the game, sets the banner to suit the topmost popup. Show
  /// cases act only when Global.isShowBanner is false, and hide cases act only when it is true.
  /// Popups not listed leave the banner as it is.
  /// </summary>
  public void BannerHandler()
  {
      if (!Data.pData.PurchasedGame())
      {
          if (loadedObjects.Count > 0)
          {
              GameObject last = loadedObjects[loadedObjects.Count - 1];

              switch (last.name)
              {
                  #region coming
                  case "AreaLockPopup(Clone)":
                      if (!Global.isShowBanner)
                      {
                          // BannerAD copies Global.isShowBanner after the call, so it stays in
                          // step only if adMob updates that flag.
                          adMob.ShowBanner();
                          BannerAD.SetActive(Global.isShowBanner);
                      }
                      break;
                  case "ExitPopup(Clone)":
                      if (!Global.isShowBanner)
                      {
                          adMob.ShowBanner();
                          BannerAD.SetActive(Global.isShowBanner);
                      }
                      break;
                  case "GetPopup(Clone)":
                      if (!Global.isShowBanner)
                      {
                          adMob.ShowBanner();
                          BannerAD.SetActive(Global.isShowBanner);
                      }
                      break;
                  case "InfficientPopup(Clone)":
                      if (!Global.isShowBanner)
                      {
                          adMob.ShowBanner();
                          BannerAD.SetActive(Global.isShowBanner);
                      }
                      break;
                  case "NoticePopup(Clone)":
                      if (!Global.isShowBanner)
                      {
                          adMob.ShowBanner();
                          BannerAD.SetActive(Global.isShowBanner);
                      }
                      break;
                  case "QuestionPopup(Clone)":
                      if (!Global.isShowBanner)
                      {
                          adMob.ShowBanner();
                          BannerAD.SetActive(Global.isShowBanner);
                      }
                      break;
                  case "SettingPopup(Clone)":
                      if (Global.isShowBanner)
                      {
                          // Settings, shop, review, tutorial and ad-offer popups hide the banner
                          // instead of showing it.
                          adMob.HideBanner();
                          BannerAD.SetActive(Global.isShowBanner);
                      }
                      break;
                  case "ShopPopup(Clone)":
                      if (Global.isShowBanner)
                      {
                          adMob.HideBanner();
                          BannerAD.SetActive(Global.isShowBanner);
                      }
                      break;
                  case "StaminaPopup(Clone)":
                      if (!Global.isShowBanner)
                      {
                          adMob.ShowBanner();
                          BannerAD.SetActive(Global.isShowBanner);
                      }
                      break;
                  case "Result_Clear":
                      if (!Global.isShowBanner)
                      {
                          adMob.ShowBanner();
                          BannerAD.SetActive(Global.isShowBanner);
                      }
                      break;
                  case "Result_Fail":
                      if (!Global.isShowBanner)
                      {
                          adMob.ShowBanner();
                          BannerAD.SetActive(Global.isShowBanner);
                      }
                      break;
                  case "Select_Retry":
                      if (!Global.isShowBanner)
                      {
                          adMob.ShowBanner();
                          BannerAD.SetActive(Global.isShowBanner);
                      }
                      break;
                  case "Hint_Popup":
                      if (!Global.isShowBanner)
                      {
                          adMob.ShowBanner();
                          BannerAD.SetActive(Global.isShowBanner);
                      }
                      break;
                  case "HomePopup":
                      if (!Global.isShowBanner)
                      {
                          adMob.ShowBanner();
                          BannerAD.SetActive(Global.isShowBanner);
                      }
                      break;
                  case "HintInfficientPopup":
                      if (!Global.isShowBanner)
                      {
                          adMob.ShowBanner();
                          BannerAD.SetActive(Global.isShowBanner);
                      }
                      break;
                  case "ReviewPopup(Clone)":
                      if (Global.isShowBanner)
                      {
                          adMob.HideBanner();
                          BannerAD.SetActive(Global.isShowBanner);
                      }
                      break;
                  case "PopupTutorial":
                      if (Global.isShowBanner)
                      {
                          adMob.HideBanner();
                          BannerAD.SetActive(Global.isShowBanner);
                      }
                      break;
                  case "LackStamina(Clone)":
                      if (!Global.isShowBanner)
                      {
                          adMob.ShowBanner();
                          BannerAD.SetActive(Global.isShowBanner);
                      }
                      break;
                  case "HintADPopup(Clone)":
                      if (!Global.isShowBanner)
                      {
                          adMob.ShowBanner();
                          BannerAD.SetActive(Global.isShowBanner);
                      }
                      break;
                  case "ShowADPopup(Clone)":
                      if (Global.isShowBanner)
                      {
                          adMob.HideBanner();
                          BannerAD.SetActive(Global.isShowBanner);
                      }
                      break;
                  case "ChapterReward(Clone)":
                      if (!Global.isShowBanner)
                      {
                          adMob.ShowBanner();
                          BannerAD.SetActive(Global.isShowBanner);
                      }
                      break;
                  case "DailyRewardPopup(Clone)":
                      if (!Global.isShowBanner)
                      {
                          adMob.ShowBanner();
                          BannerAD.SetActive(Global.isShowBanner);
                      }
                      break;
                  case "DailyEventCheckPopup(Clone)":
                      if (!Global.isShowBanner)
                      {
                          adMob.ShowBanner();
                          BannerAD.SetActive(Global.isShowBanner);
                      }
                      break;
                  #endregion

                  //맵에디터 배너
                  case "HomePopup_MapEditor":
                      if (!Global.isShowBanner)
                      {
                          adMob.ShowBanner();
                          BannerAD.SetActive(Global.isShowBanner);
                      }
                      break;
                  case "Result_Clear_MapEditor":
                      if (!Global.isShowBanner)
                      {
                          adMob.ShowBanner();
                          BannerAD.SetActive(Global.isShowBanner);
                      }
                      break;
                  case "Result_Fail_MapEditor":
                      if (!Global.isShowBanner)
                      {
                          adMob.ShowBanner();
                          BannerAD.SetActive(Global.isShowBanner);
                      }
                      break;
                  case "Result_Publish_MapEditor":
                      if (!Global.isShowBanner)
                      {
                          adMob.ShowBanner();
                          BannerAD.SetActive(Global.isShowBanner);
                      }
                      break;
                  case "ObjectTutorial":
                      if (Global.isShowBanner)
                      {
                          adMob.HideBanner();
                          BannerAD.SetActive(Global.isShowBanner);
                      }
                      break;
              }

          }
          else
          {
              // With nothing open, the banner is hidden and BannerAD is turned off directly rather
              // than copied from the flag.
              if (Global.isShowBanner)
              {
                  adMob.HideBanner();
                  BannerAD.SetActive(false);
              }
          }

      }
    }

}
