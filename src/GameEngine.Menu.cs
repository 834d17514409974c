/*
 * Drives the in-level menu for hints, sound settings and player-made levels, as methods on the
 * shared GameEngine partial class whose static lists hold the level's dots, strokes, map objects
 * and open popups. Hints flow from HintPopup or CheckFailHint into UseHint, which either consumes
 * the rewarded-ad flag or spends hint item 0. It then records the purchase per chapter, level and
 * level type, so later presses only toggle the overlay through OnHint. Popups fade in with a 0.2
 * second alpha tween and are pushed onto loadedObjects, which BuyHint, Like and DisLike treat as a
 * stack by removing its last entry. Publishing creates a database key, saves the level XML under
 * that key and uploads it, and MapShare later builds its link from the same key.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;
using System;
using Assets.Scripts;
using System.Xml.Serialization;

public partial class GameEngine: MonoBehaviour
{
  //Used for energy bars
  public static List<bool> bCloneCount = new List<bool>();
  public static List<bool> bCloneBars = new List<bool>();

  //Lists (used for storing and checking game objects)
  public static List<GameObject> gDots = new List<GameObject>(); //Stores dots
  /// <summary>
  /// Each inner list is one stroke, so gStrokes.Count is the number of strokes drawn, which is what
  /// CheckRetryMode reads.
  /// </summary>
  public static List<List<GameObject>> gStrokes = new List<List<GameObject>>(); //Stores list of strokes as a seperate list
  public static List<GameObject> gMapObjects = new List<GameObject>(); //Stores chain, switch, gate, moving block, and rotating block

  //Triggers for effects
  public static bool bShield = false;
  public static bool bMagnet = false;
  public static bool bRainbow = false;
  public static bool bEraseRainbow = false;
  static int nRainbowID = -1;
  public static TriggerMap triggerMap = new TriggerMap();

  public static int[] ink_cnt = new int[9];

  public static bool bStrokeErase = false;

  public static List<bool> bBlueStar = new List<bool>();
  static List<LineRenderer> StrokeRenderers = new List<LineRenderer>();
  public static int currentSlot = 0;
  /// <summary>
  /// Popups currently open, newest last; code that closes the top popup removes the last entry, so
  /// each popup shown must be added exactly once to keep that pairing right.
  /// </summary>
  public static List<GameObject> loadedObjects = new List<GameObject>();

  /// <summary>
  /// Once this level's hint is owned, the button toggles the overlay; otherwise it opens the hint
  /// popup, or the hint tutorial if the first-hint flag is not yet set.
  /// </summary>
  public void HintPopup()
  {
    // An unfinished tutorial panel is ended first so it does not stay on screen over the hint UI.
    if (tutorialManager.Tuto_Object != null && !tutorialManager.Tuto_Object.GetComponent<TutorialPanel>().bTutorialEnd)
    {
      tutorialManager.Tuto_Object.GetComponent<TutorialPanel>().End();
    }

    bFlashHint = true;
    // Stopping by name only affects a HintFlash coroutine that was started with the string
    // overload of StartCoroutine.
    StopCoroutine("HintFlash");

    // Chapter and level are stored 1-based in Global, hence the -1. All four UIButton state
    // sprites are swapped along with the image, so hovering or pressing does not show the previous
    // state.
    if(Data.pData.CheckHintPurchace(Global.selectedChapter-1,Global.selectedLevel-1,Global.LevelType))
    {
      if(bHintOn)
      {
        menuButtons[2].GetComponent<UIButton>().normalSprite = "Btn_LVS_Off";
        menuButtons[2].GetComponent<UIButton>().disabledSprite = "Btn_LVS_Off";
        menuButtons[2].GetComponent<UIButton>().hoverSprite = "Btn_LVS_Off";
        menuButtons[2].GetComponent<UIButton>().pressedSprite = "Btn_LVS_Off";

        menuButtons[2].transform.FindChild("Img_Hint").GetComponent<UISprite>().spriteName = "Btn_LVS_Off";

        bHintOn = false;
        OnHint();
      }
      else
      {
        menuButtons[2].GetComponent<UIButton>().normalSprite = "Btn_LVS_On";
        menuButtons[2].GetComponent<UIButton>().disabledSprite = "Btn_LVS_On";
        menuButtons[2].GetComponent<UIButton>().hoverSprite = "Btn_LVS_On";
        menuButtons[2].GetComponent<UIButton>().pressedSprite = "Btn_LVS_On";

        menuButtons[2].transform.FindChild("Img_Hint").GetComponent<UISprite>().spriteName = "Btn_LVS_On";

        bHintOn = true;
        OnHint();
      }
    }

    else
    {
      // Until the first-hint flag is set, the tutorial replaces the popup and nothing else below
      // runs.
      if(!Global.bIsFirstHint)
      {
        tutorialManager.HintTutorial();
        return;
      }

      //Turn off the hint available icon
      menuButtons[2].transform.FindChild("Glow").gameObject.SetActive(false);

      hintPopup.transform.FindChild("btn_Close").GetComponent<UIButton>().enabled = true;
      hintUseButton.enabled = true;

      // Pushed onto the popup stack, and drawing is switched off so strokes are not drawn under
      // the open popup.
      loadedObjects.Add(hintPopup);
      EraseClose();
      bDraw = false;

      //solutionCount
      hintPopup.transform.FindChild("txt_SolutionEA").GetComponent<UILabel>().bitmapFont = Global.Fonts[Global.Language-1];
      // Shows the count of item 0, the same item that UseHint spends and that HintRetry compares
      // with hintPrice.
      hintPopup.transform.FindChild("txt_SolutionEA").GetComponent<UILabel>().text = Data.pData.GetItemCount(0).ToString();

      //Animate the popup
      hintPopup.GetComponent<TweenAlpha>().from = 0.0f;
      hintPopup.GetComponent<TweenAlpha>().to = 1.0f;
      hintPopup.GetComponent<TweenAlpha>().duration = 0.2f;

      hintPopup.GetComponent<TweenAlpha>().ResetToBeginning();

      hintPopup.GetComponent<TweenAlpha>().enabled = true;
      hintPopup.SetActive(true);
    }

  }

  void CheckRetryMode()
  {
    // Retry is enabled only with more than one ink and at least one stroke; e.g. totalInk 2 with
    // one stroke enables it, while totalInk 1 disables it whatever has been drawn.
    if(totalInk > 1 && gStrokes.Count > 0)
    {
      Global.retryMode = (int)Global.Retry.Enable;
    }
    else
    {
      Global.retryMode = (int)Global.Retry.Disable;
    }
  }

  //retryMode
  public void RetryModeFix(GameObject check)
  {
    // Flips bCheckedRetry and shows the check mark exactly when it is now true.
    if(!bCheckedRetry)
    {
      bCheckedRetry = true;
    }
    else
    {
      bCheckedRetry = false;
    }
    check.SetActive(bCheckedRetry);
  }

  //retryMode
  public void RetryModeOnOff(GameObject check)
  {
    // selectRetry and bCheckedRetry are always left opposite to each other here, and the check
    // mark follows selectRetry.
    if(selectRetry)
    {
      selectRetry = false;
      bCheckedRetry = true;
    }
    else
    {
      selectRetry = true;
      bCheckedRetry = false;
    }

    check.SetActive(selectRetry);
  }

  //setting
  public void BGMOnOff(UIButton button)
  {
    // The UISprite and all four button state sprites change together, so the icon does not revert
    // on hover or press.
    if(Global.isBGM)
    {
      Global.isBGM = false;

      button.GetComponent<UISprite>().spriteName = "Btn_BGM_Off";

      button.normalSprite = "Btn_BGM_Off";
      button.hoverSprite = "Btn_BGM_Off";
      button.pressedSprite = "Btn_BGM_Off";
      button.disabledSprite = "Btn_BGM_Off";
    }

    else
    {
      Global.isBGM = true;
      button.GetComponent<UISprite>().spriteName = "Btn_BGM_On";

      button.normalSprite = "Btn_BGM_On";
      button.hoverSprite = "Btn_BGM_On";
      button.pressedSprite = "Btn_BGM_On";
      button.disabledSprite = "Btn_BGM_On";
    }

    // Stored as the bool's string form, "True" or "False", so whatever reads this key back has to
    // parse that form.
    PlayerPrefs.SetString("BGM",Global.isBGM.ToString());

    // The music player is notified, and so is only one background type, chosen by the current
    // resolution mode.
    BGMPlayer.BGMStatus();
    if(Global.bResolutionMode == (int)Global.ResolutionMode.Low)
    {
      BackgroundLowMode.BGMStatus();
    }
    else
    {
      BackgroundEffects.BGMStatus();
    }
  }

  public void SFXOnOff(UIButton button)
  {
    if(Global.isSFX)
    {
      Global.isSFX = false;

      button.GetComponent<UISprite>().spriteName = "Btn_SoundOff";

      button.normalSprite = "Btn_SoundOff";
      button.hoverSprite = "Btn_SoundOff";
      button.pressedSprite = "Btn_SoundOff";
      button.disabledSprite = "Btn_SoundOff";
    }

    else
    {
      Global.isSFX = true;

      button.GetComponent<UISprite>().spriteName = "Btn_SoundOn";

      button.normalSprite = "Btn_SoundOn";
      button.hoverSprite = "Btn_SoundOn";
      button.pressedSprite = "Btn_SoundOn";
      button.disabledSprite = "Btn_SoundOn";
    }

    // Unlike BGMOnOff, no player is notified here; effects check Global.isSFX when they play, as
    // OnHint does.
    PlayerPrefs.SetString("SFX",Global.isSFX.ToString());
  }

  //Hint Retry
  public void HintRetry(GameObject button)
  {
    // Requires at least hintPrice of item 0 but spends nothing here; it sets bHintRetry and
    // restarts the level. The button's name only chooses which analytics label is logged, and any
    // other name logs nothing.
    if(Data.pData.GetItemCount(0) >= hintPrice)
    {
      bHintRetry = true;
      Restart_Fresh();

      if(button.name == "Hint_TextBox")
      {
        Global.FirebaseLog("Goods","Hint_Retry", "Clear Scene");
      }
      else if(button.name == "btn_HintRetry")
      {
        Global.FirebaseLog("Goods","Hint_Retry", "Fail Scene");
      }
    }
    else
    {
      HintInfficient();
    }
  }

  public void ViewHintAD()
  {
    // Only requests the rewarded video; nothing in this method grants the hint.
    Global.pTP_ADMOB.RewardVideoShow(2);
  }

  //Use Hint
  public void UseHint()
  {
    ////////////////////////////

    if(bViewHintAD)
    {
      // Ad path: the flag is cleared first so one reward applies one hint, and no item is
      // deducted, unlike the branch below.
      bViewHintAD = false;

      bFlashHint = true;
      StopCoroutine("HintFlash");

      // The popup is closed only when something is on the popup stack, since this path can run
      // without the hint popup open.
      if(loadedObjects.Count > 0)
      {
        hintUseButton.enabled = false;
        Back(hintPopup);
        bHintRetry = false;
      }

      bDraw = true;
      bHintOn = true;
      failHintTextBox.gameObject.SetActive(false);
      hintTextBox.gameObject.SetActive(false);
      OnHint();
      // Recording the purchase makes later HintPopup presses toggle the overlay instead of
      // reopening the popup, and Player_IO.Save persists it immediately.
      Data.pData.PurchaceHint(Global.selectedChapter-1,Global.selectedLevel-1,Global.LevelType);
      Player_IO.Save();

      menuButtons[2].transform.FindChild("Glow").gameObject.SetActive(false);
      menuButtons[2].GetComponent<UIButton>().normalSprite = "Btn_LVS_On";
      menuButtons[2].GetComponent<UIButton>().disabledSprite = "Btn_LVS_On";
      menuButtons[2].GetComponent<UIButton>().hoverSprite = "Btn_LVS_On";
      menuButtons[2].GetComponent<UIButton>().pressedSprite = "Btn_LVS_On";

      menuButtons[2].transform.FindChild("Img_Hint").GetComponent<UISprite>().spriteName = "Btn_LVS_On";
    }
    else if(Data.pData.GetItemCount(0) >= hintPrice)
    {
      bFlashHint = true;
      StopCoroutine("HintFlash");

      // If the first-hint tutorial has not run, it is started, yet the hint is still applied and
      // paid for below.
      if(!Global.bIsFirstHint)
      {
        tutorialManager.HintTutorial();
      }
      else if(loadedObjects.Count > 0)
      {
        hintUseButton.enabled = false;
        Back(hintPopup);
        bHintRetry = false;
      }

      // Only normal and challenge levels are logged; any other level type still gets the hint
      // without an analytics entry.
      if(Global.LevelType == (int)Global.LEVELTYPE.NORMAL)
      {
        Global.FirebaseLog("Goods","Stage_Hint","Chapter: "+getStageString());
      }
      else if(Global.LevelType == (int)Global.LEVELTYPE.CHALLENGE)
      {
        Global.FirebaseLog("Goods","Stage_Hint","ChallengeChapter: "+getStageString());
      }

      bDraw = true;
      bHintOn = true;
      failHintTextBox.gameObject.SetActive(false);
      hintTextBox.gameObject.SetActive(false);
      OnHint();
      // Spends item 0, the count that was compared with hintPrice above, before the purchase is
      // recorded and saved.
      Data.pData.UseItem(0);
      Data.pData.PurchaceHint(Global.selectedChapter-1,Global.selectedLevel-1,Global.LevelType);
      Player_IO.Save();

      menuButtons[2].transform.FindChild("Glow").gameObject.SetActive(false);
      menuButtons[2].GetComponent<UIButton>().normalSprite = "Btn_LVS_On";
      menuButtons[2].GetComponent<UIButton>().disabledSprite = "Btn_LVS_On";
      menuButtons[2].GetComponent<UIButton>().hoverSprite = "Btn_LVS_On";
      menuButtons[2].GetComponent<UIButton>().pressedSprite = "Btn_LVS_On";

      menuButtons[2].transform.FindChild("Img_Hint").GetComponent<UISprite>().spriteName = "Btn_LVS_On";
    }

    else
    {
      HintInfficient();
    }
    ////////////////////////////////////////////
  }

  /// <summary>
  /// Shows or hides the hint image and its dark backdrop together according to bHintOn; the switch
  /// sound plays only when the hint turns on and SFX is enabled.
  /// </summary>
  public void OnHint()
  {
    if(bHintOn)
    {
      if(Global.isSFX)
      {
        Global.SFX.PlayOneShot(SoundManager.audioResource[(int)SoundManager.AudioEnum.Set_Menu_onOffSwitch]);
      }

      hintImage.gameObject.SetActive(true);
      hintBlack.SetActive(true);
    }
    else
    {
      hintImage.gameObject.SetActive(false);
      hintBlack.gameObject.SetActive(false);
    }
  }

  /// <summary>
  /// Fonts are set before text; Global.Language is 1-based, so language 1 uses Fonts[0]. The title,
  /// description and buy labels come from string table 0.
  /// </summary>
  public void HintInfficient()
  {
    infficientHint.transform.FindChild("txt_PopupTitle").GetComponent<UILabel>().bitmapFont = Global.Fonts[Global.Language - 1];
    infficientHint.transform.FindChild("txt_Description").GetComponent<UILabel>().bitmapFont = Global.Fonts[Global.Language - 1];
    infficientHint.transform.FindChild("txt_Buy").GetComponent<UILabel>().bitmapFont = Global.Fonts[Global.Language - 1];

    infficientHint.transform.FindChild("txt_PopupTitle").GetComponent<UILabel>().text = Global.Strings[0][7];
    infficientHint.transform.FindChild("txt_Description").GetComponent<UILabel>().text = Global.Strings[0][22];
    infficientHint.transform.FindChild("txt_Buy").GetComponent<UILabel>().text = Global.Strings[0][23];

    infficientHint.transform.FindChild("btn_Close").GetComponent<UIButton>().enabled = true;

    // Pushed onto the popup stack so BuyHint can pop it as the top entry.
    loadedObjects.Add(infficientHint);
    EraseClose();
    bDraw = false;

    infficientHint.GetComponent<TweenAlpha>().from = 0.0f;
    infficientHint.GetComponent<TweenAlpha>().to = 1.0f;
    infficientHint.GetComponent<TweenAlpha>().duration = 0.2f;
    infficientHint.GetComponent<TweenAlpha>().ResetToBeginning();

    infficientHint.GetComponent<TweenAlpha>().enabled = true;
    infficientHint.SetActive(true);
  }

  public void BuyHint()
  {
    // Assumes the insufficient-hint popup is the top of loadedObjects, pops it, then opens the
    // shop on its item page.
    loadedObjects.RemoveAt(loadedObjects.Count - 1);
    infficientHint.SetActive(false);

    popupManager.Shop((int)PopupManager.ShopPage.Item);
  }

  //Fox_Fire
  public void FollowFoxFire()
  {
    // The fire trails the fox only beyond 2 units, and the lerp factor grows with the excess; e.g.
    // distance 4 at 60 fps gives about 0.0167 × 2 ≈ 0.033 of the gap per frame, so a fire that
    // lags farther catches up faster.
    float distance = Vector3.Distance(Fox_Fire.transform.position, Fox.transform.position);

    if(distance > 2.0f)
    {
      Fox_Fire.transform.position = Vector3.Lerp(Fox_Fire.transform.position, Fox.transform.position, Time.deltaTime * (distance-2.0f));
    }

    ///////////////////////////////////////////////////////////
    if(Fox.GetComponent<Rigidbody2D>().velocity.x != 0.0f)
    {
      // Facing follows horizontal velocity, and at zero velocity the last facing is kept; the
      // negative x scale mirrors the sprite.
      if(Fox.GetComponent<Rigidbody2D>().velocity.x > 0.0f)
      {
        Fox_Fire.transform.localScale = new Vector3(0.15f,0.15f,0.15f);
      }
      else
      {
        Fox_Fire.transform.localScale = new Vector3(-0.15f,0.15f,0.15f);
      }
    }
  }

  public void FoxFireColor()
  {
    if(Fox_Fire.activeInHierarchy)
    {
      // Sprite, particle start color and the Circle child all get the same color for nCurrentInk 0
      // to 5; any other value keeps the current color but still fires the Change trigger.
      switch(nCurrentInk)
      {
      case 0:
        Fox_Fire.GetComponent<SpriteRenderer>().color = new Color(1.0f,1.0f,1.0f);
        Fox_Fire.GetComponent<ParticleSystem>().startColor = new Color(1.0f,1.0f,1.0f);

        Fox_Fire.transform.FindChild("Circle").GetComponent<SpriteRenderer>().color = new Color(1.0f,1.0f,1.0f);
        break;

      case 1:
        Fox_Fire.GetComponent<SpriteRenderer>().color = new Color(0.0f,1.0f,1.0f);
        Fox_Fire.GetComponent<ParticleSystem>().startColor = new Color(0.0f,1.0f,1.0f);

        Fox_Fire.transform.FindChild("Circle").GetComponent<SpriteRenderer>().color = new Color(0.0f,1.0f,1.0f);
        break;

      case 2:
        Fox_Fire.GetComponent<SpriteRenderer>().color = new Color(1.0f,0.0f,0.0f);
        Fox_Fire.GetComponent<ParticleSystem>().startColor = new Color(1.0f,0.0f,0.0f);

        Fox_Fire.transform.FindChild("Circle").GetComponent<SpriteRenderer>().color = new Color(1.0f,0.0f,0.0f);
        break;

      case 3:
        Fox_Fire.GetComponent<SpriteRenderer>().color = new Color(1.0f,1.0f,0.0f);
        Fox_Fire.GetComponent<ParticleSystem>().startColor = new Color(1.0f,1.0f,0.0f);

        Fox_Fire.transform.FindChild("Circle").GetComponent<SpriteRenderer>().color = new Color(1.0f,1.0f,0.0f);
        break;

      case 4:
        Fox_Fire.GetComponent<SpriteRenderer>().color = new Color(0.0f,1.0f,0.0f);
        Fox_Fire.GetComponent<ParticleSystem>().startColor = new Color(0.0f,1.0f,0.0f);

        Fox_Fire.transform.FindChild("Circle").GetComponent<SpriteRenderer>().color = new Color(0.0f,1.0f,0.0f);
        break;

      case 5:
        Fox_Fire.GetComponent<SpriteRenderer>().color = new Color(1.0f,0.3f,0.0f);
        Fox_Fire.GetComponent<ParticleSystem>().startColor = new Color(1.0f,0.3f,0.0f);

        Fox_Fire.transform.FindChild("Circle").GetComponent<SpriteRenderer>().color = new Color(1.0f,0.3f,0.0f);
        break;

      }

      Fox_Fire.GetComponent<Animator>().SetTrigger("Change");
    }
  }


  void CheckFailHint()
  {
    // No fail counting in editor or custom-map play.
    if(Global.nMode == Global.Mode.MapEditor_Play || Global.nMode == Global.Mode.CustomMap_Play)
    {
      return;
    }

    // Failures are counted only when the player has no hint items, has not bought this level's
    // hint, bHintAble is set and a rewarded video is loaded. With nFailCapacity 3 and the count
    // starting at 0, failures one to three raise it to 3, the fourth opens the ad offer, and the
    // count resets.
    if(Data.pData.GetItemCount(0) == 0 && !Data.pData.CheckHintPurchace(Global.selectedChapter-1,Global.selectedLevel-1,Global.LevelType) && bHintAble && Global.pTP_ADMOB.RewardVideoIsLoaded())
    {
      if(nFailStack >= Global.nFailCapacity)
      {
        PopupManager.bViewStaminaAD = true;
        bDraw = false;
        popupManager.HintAD();

        nFailStack = 0;
      }
      else
      {
        nFailStack++;
      }
    }
  }

  public void SetCustomMapName()
  {

    // An empty name falls back to the user name's Level N, where N is one more than the player's
    // map count; e.g. 4 existing maps gives Level 5.
    if(nameSpace.value.Length == 0)
    {
      //label
      customMapName.text = Global.userData.username+"'s Level "+(LevelManager.MyMaps.Count+1)+"";
      nameSpace.value = customMapName.text;
    }

    WaitingPanel.SetActive(true);

    Singleton<DBHelper>.Instance.Init();
    // The new key is kept in the key field, which names the saved file and is reused by MapShare
    // for the share link.
    key = Singleton<DBHelper>.Instance.GetNewMapKey();

    MapData mapdata = new MapData(key, Data.pData.GetUUID().ToString(), nameSpace.value , Global.userData.username, Global.userData.country);
    Singleton<DBHelper>.Instance.UpdateNewMap(mapdata,key);

    // sFileName has to be set before SaveLevel so the file is written as key.xml, the same file
    // the path below points the upload at.
    Level_IO.sFileName = key+".xml";
    Level_IO.SaveLevel(Global.activeLevel, false);

    String path = Level_IO.sFileLocation + "/Levels/CustomMap/"+Level_IO.sFileName;


    StorageHelper.UploadMap(key, path);

    // The leaderboard receives the map count including this new one.
    Global.pTP_GPS.SendLeaderBoardScore(Global.LeaderBoardName.MaxCreateCount, (LevelManager.MyMaps.Count+1));

    return;
  }

  public void PublishMap()
  {
    Global.rNetwork.CheckNetwork();
    // Connectivity is checked first. Without a user name, the name prompt opens instead of the
    // map-name prompt, so a map is not named or published with an empty user name.
    if(Global.bConnectNetwork)
    {
      if(Global.userData.username == string.Empty)
      {
        SetUserName_MapEditor.GetComponent<TweenAlpha>().from = 0.0f;
        SetUserName_MapEditor.GetComponent<TweenAlpha>().to = 1.0f;
        SetUserName_MapEditor.GetComponent<TweenAlpha>().duration = 0.2f;
        SetUserName_MapEditor.GetComponent<TweenAlpha>().ResetToBeginning();
        SetUserName_MapEditor.GetComponent<TweenAlpha>().enabled = true;

        SetUserName_MapEditor.transform.FindChild("btn_Close").GetComponent<UIButton>().enabled = true;
        SetUserName_MapEditor.SetActive(true);
        loadedObjects.Add(SetUserName_MapEditor);
      }
      else
      {
        //label
        customMapName.text = Global.userData.username+"'s Level "+(LevelManager.MyMaps.Count+1)+"";

        SetMapName_MapEditor.GetComponent<TweenAlpha>().from = 0.0f;
        SetMapName_MapEditor.GetComponent<TweenAlpha>().to = 1.0f;
        SetMapName_MapEditor.GetComponent<TweenAlpha>().duration = 0.2f;
        SetMapName_MapEditor.GetComponent<TweenAlpha>().ResetToBeginning();
        SetMapName_MapEditor.GetComponent<TweenAlpha>().enabled = true;

        SetMapName_MapEditor.transform.FindChild("btn_Close").GetComponent<UIButton>().enabled = true;
        SetMapName_MapEditor.SetActive(true);
        loadedObjects.Add(SetMapName_MapEditor);
      }
    }
    else
    {
      PopupManager.popupManager.DisconnectNetwork();
    }
  }

  public void MapShare()
  {
    Share_MapEditor.transform.Find("btn_Close").GetComponent<UIButton>().enabled = true;

    Share_MapEditor.GetComponent<UIPanel>().alpha = 0.0f;
    Share_MapEditor.GetComponent<TweenAlpha>().from = 0.0f;
    Share_MapEditor.GetComponent<TweenAlpha>().to = 1.0f;
    Share_MapEditor.GetComponent<TweenAlpha>().duration = 0.2f;
    Share_MapEditor.GetComponent<TweenAlpha>().ignoreTimeScale = false;
    Share_MapEditor.GetComponent<TweenAlpha>().ResetToBeginning();
    Share_MapEditor.GetComponent<TweenAlpha>().enabled = true;
    Share_MapEditor.SetActive(true);

    // Built from key when just published, else from the map being played.
    PopupManager.popupManager.ShareURL.text = DynamicLinkHelper.MakeDynamicLink(key ?? Global.currentMapid).ToString();

    loadedObjects.Add(Share_MapEditor);
  }

  public void GoToLobby()
  {
    Global.mainState = (int)Global.MainState.Lobby;

    StartCoroutine(LoadLobby());
  }

  IEnumerator LoadLobby()
  {
    // The scene loads only after the fade has had fadeDuration seconds to reach full opacity.
    TweenAlpha.Begin(fade.gameObject, fadeDuration, 1f);

    yield return new WaitForSeconds(fadeDuration);

    SceneManager.LoadScene("Main");
  }
  public void GoToEditor() {
    StartCoroutine(LoadEditor());
  }
  public void GoToNewMap() {
    StartCoroutine(LoadNewEditor());
  }

  IEnumerator LoadNewEditor()
  {
    TweenAlpha.Begin(fade.gameObject, fadeDuration, 1f);

    yield return new WaitForSeconds(fadeDuration);

    bGameStart = false;

    // The WIP file and active level are cleared so the editor opens blank in New mode.
    Level_IO.DeleteWIP();
    Global.activeLevel = null;

    Global.sCurrentFile = "None";
    Global.nMode = Global.Mode.MapEditor_New;

    // LoadScene takes effect at the end of the frame, so the Clear below still runs before the
    // editor scene starts; Global.loadedObjects is a separate list from this class's
    // loadedObjects.
    SceneManager.LoadScene("MapEditor");

    Global.loadedObjects.Clear();

  }

  IEnumerator LoadEditor()
  {
    bGameStart = false;

    TweenAlpha.Begin(fade.gameObject, fadeDuration, 1f);

    yield return new WaitForSeconds(fadeDuration);

    Global.nMode = Global.Mode.MapEditor_Edit;
    SceneManager.LoadScene("MapEditor");
  }

  public void FavoriteMap()
  {
    // Adding appends mapUser, and removing deletes the entry with the same mapid. Either way the
    // whole user record is written back under the device UUID.
    favorite = !favorite;

    if(favorite)
    {
      likeButton.GetComponent<UIButton>().normalSprite = "LevelLikeIconBtn_Active";
      likeButton.GetComponent<UISprite>().spriteName = "LevelLikeIconBtn_Active";

      Global.userData.favorites.Add(mapUser);
    }

    else
    {
      likeButton.GetComponent<UIButton>().normalSprite = "LevelLikeIconBtn_False";
      likeButton.GetComponent<UISprite>().spriteName = "LevelLikeIconBtn_False";

      Global.userData.favorites.RemoveAt(Global.userData.favorites.FindIndex(i=> i.mapid == mapUser.mapid ));
    }
    Singleton<DBHelper>.Instance.UpdateUser(Global.userData,Data.pData.GetUUID().ToString());
  }


  public void RatingPopup()
  {
    // Rating is offered only for maps not yet in clearmap; Like and DisLike both add the map
    // there, so each map can be rated once.
    if(!Global.userData.clearmap.Exists(i=> i.mapid == mapUser.mapid))
    {
      Popup_Rating.SetActive(true);
      loadedObjects.Add(Popup_Rating);
    }
  }

  /// <summary>
  /// Assumes the rating popup is the top of loadedObjects. It records the map as cleared, sends
  /// GoodMap for its id, saves the user record and refreshes the custom-map user data.
  /// </summary>
  public void Like()
  {
    Popup_Rating.SetActive(false);
    loadedObjects.RemoveAt(loadedObjects.Count-1);

    Global.userData.clearmap.Add(mapUser);
    Singleton<DBHelper>.Instance.GoodMap(mapUser.mapid);
    Singleton<DBHelper>.Instance.UpdateUser(Global.userData,Data.pData.GetUUID().ToString());
    Global.GetCustomMapUserData();
  }

  public void DisLike()
  {
    // Same steps as Like, but BadMap is sent for the map id.
    Popup_Rating.SetActive(false);
    loadedObjects.RemoveAt(loadedObjects.Count-1);

    Global.userData.clearmap.Add(mapUser);
    Singleton<DBHelper>.Instance.BadMap(mapUser.mapid);
    Singleton<DBHelper>.Instance.UpdateUser(Global.userData,Data.pData.GetUUID().ToString());
    Global.GetCustomMapUserData();
  }

  //check n edit to settingPopup
  public void ChangeCountry()
  {
    // Enables the close button's BoxCollider2D, whereas the other popups here enable its UIButton
    // component.
    flagSetting.transform.FindChild("btn_Close").GetComponent<BoxCollider2D>().enabled = true;

    loadedObjects.Add(flagSetting);
    flagSetting.SetActive(true);

    flagSetting.GetComponent<TweenAlpha>().from = 0.0f;
    flagSetting.GetComponent<TweenAlpha>().to = 1.0f;
    flagSetting.GetComponent<TweenAlpha>().duration = 0.2f;
    flagSetting.GetComponent<TweenAlpha>().ResetToBeginning();

    flagSetting.GetComponent<TweenAlpha>().enabled = true;
  }

  public void ChangeUserName()
  {
    // Gives the UserName input focus so the player can edit the name right away.
    UserName.isSelected = true;
  }

  public void OpenObjectTutorial()
  {
    // Same fade-in and stack pattern as the other popups; here the close button is reached through
    // the ObjectTutorial component.
    ObjectTutorial.GetComponent<ObjectTutorial>().btn_Close.enabled = true;

    ObjectTutorial.GetComponent<TweenAlpha>().from = 0.0f;
    ObjectTutorial.GetComponent<TweenAlpha>().to = 1.0f;
    ObjectTutorial.GetComponent<TweenAlpha>().duration = 0.2f;
    ObjectTutorial.GetComponent<TweenAlpha>().ResetToBeginning();

    ObjectTutorial.GetComponent<TweenAlpha>().enabled = true;

    loadedObjects.Add(ObjectTutorial);
    ObjectTutorial.SetActive(true);
  }
}
