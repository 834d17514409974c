/*
 * Fills the in-game HUD and popups with localized text and fonts, then shows the selected stage's
 * number, title, difficulty and earned stars for the current mode. It places the matching
 * background prefab, opens each level by panning the camera from the right end back toward the
 * player, and then either follows the player or lets the user drag the view. It also switches the
 * game between normal and triple speed, starts a restart or the restart-choice popup, and closes
 * popups. Open popups are tracked in the shared loadedObjects list, which RetryMode adds to and
 * Back removes from. Global.nMode, bSpeed, bDraw and bTutorial are read and written across these
 * methods and decide what each call does.
 */
using UnityEngine;
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using UnityEngine.Networking;
using System;

///InGame
public partial class GameEngine : MonoBehaviour
{
    /// <summary>
    /// Sets every label's bitmap font to the current language, fills fixed captions from
    /// Global.Strings, and then fills the stage panel for Game, MapEditor_Play or CustomMap_Play
    /// mode. Other modes get fonts and captions only.
    /// </summary>
    private void LoadInformation()
    {
        // Global.Language is used one-based, so Language 1 picks Fonts[0]. Every label below uses
        // the same index, so all of them switch language together.
        txt_StageName.bitmapFont = Global.Fonts[Global.Language - 1];
        txt_StageNum.bitmapFont = Global.Fonts[Global.Language - 1];
        txt_StageName_Custom.bitmapFont = Global.Fonts[Global.Language - 1];
        txt_Creator.bitmapFont = Global.Fonts[Global.Language - 1];

        Fail_StageNum.bitmapFont = Global.Fonts[Global.Language - 1];
        Fail_StageName_Custom.bitmapFont = Global.Fonts[Global.Language - 1];
        Fail_Creator.bitmapFont = Global.Fonts[Global.Language - 1];

        CustomMapName.bitmapFont = Global.Fonts[Global.Language - 1];
        CustomMapCreator.bitmapFont = Global.Fonts[Global.Language - 1];
        HintAD_txt.bitmapFont = Global.Fonts[Global.Language - 1];

        clearPanel.transform.FindChild("txt_stage").GetComponent<UILabel>().bitmapFont = Global.Fonts[Global.Language - 1];
        ResultFail.transform.FindChild("txt_stage").GetComponent<UILabel>().bitmapFont = Global.Fonts[Global.Language - 1];

        buttons[6].gameObject.transform.FindChild("Text").gameObject.GetComponent<UILabel>().bitmapFont = Global.Fonts[Global.Language - 1];

        Share_MapEditor_Title.bitmapFont = Global.Fonts[Global.Language - 1];

        stageNum.bitmapFont = Global.Fonts[Global.Language - 1];
        title.bitmapFont = Global.Fonts[Global.Language - 1];
        txt_ClearCheckbox.bitmapFont = Global.Fonts[Global.Language - 1];
        txt_FailCheckbox.bitmapFont = Global.Fonts[Global.Language - 1];

        txt_ClearCheckbox_MapEditor.bitmapFont = Global.Fonts[Global.Language - 1];
        txt_FailCheckbox_MapEditor.bitmapFont = Global.Fonts[Global.Language - 1];
        Share_MapEditor_Description.bitmapFont = Global.Fonts[Global.Language - 1];
        Rating_CustomMap_Title.bitmapFont = Global.Fonts[Global.Language - 1];
        Rating_CustomMap_Description.bitmapFont = Global.Fonts[Global.Language - 1];
        SetUserName_Title.bitmapFont = Global.Fonts[Global.Language - 1];
        SetUserName_Description.bitmapFont = Global.Fonts[Global.Language - 1];
        SetUserName_Maximum.bitmapFont = Global.Fonts[Global.Language - 1];
        SetMapName_Title.bitmapFont = Global.Fonts[Global.Language - 1];
        SetMapName_Description.bitmapFont = Global.Fonts[Global.Language - 1];
        SetMapName_Maximum.bitmapFont = Global.Fonts[Global.Language - 1];
        
        Publish_Title.bitmapFont = Global.Fonts[Global.Language - 1];
        Publish_Description.bitmapFont = Global.Fonts[Global.Language - 1];

        Publish_Home.bitmapFont = Global.Fonts[Global.Language - 1];
        Publish_Share.bitmapFont = Global.Fonts[Global.Language - 1];
        Publish_Editor.bitmapFont = Global.Fonts[Global.Language - 1];
        Publish_NewMap.bitmapFont = Global.Fonts[Global.Language - 1];
        HomePopup_MapEditor_Title.bitmapFont = Global.Fonts[Global.Language - 1];
        HomePopup_MapEditor_PlayTest.bitmapFont = Global.Fonts[Global.Language - 1];
        HomePopup_MapEditor_CheckRetry.bitmapFont = Global.Fonts[Global.Language - 1];
        ResultClear_MapEditor_Clear.bitmapFont = Global.Fonts[Global.Language - 1];
        ResultFail_MapEditor_Clear.bitmapFont = Global.Fonts[Global.Language - 1];
        Load_Custom_MapName.bitmapFont = Global.Fonts[Global.Language - 1];
        Load_Custom_UserName.bitmapFont = Global.Fonts[Global.Language - 1];
        txt_Difficulties.bitmapFont = Global.Fonts[Global.Language - 1];

        //Set Text
        txt_ClearCheckbox.text = Global.Strings[4][4];
        txt_FailCheckbox.text = Global.Strings[4][4];
        txt_ClearCheckbox_MapEditor.text = Global.Strings[4][4];
        txt_FailCheckbox_MapEditor.text = Global.Strings[4][4];
        Share_MapEditor_Title.text = Global.Strings[19][19];
        Share_MapEditor_Description.text = Global.Strings[19][76];
        Rating_CustomMap_Title.text = Global.Strings[19][77];
        Rating_CustomMap_Description.text = Global.Strings[19][78];
        SetUserName_Title.text = Global.Strings[19][85];
        SetUserName_Description.text = Global.Strings[19][86];
        SetUserName_Maximum.text = Global.Strings[19][87];
        SetMapName_Title.text = Global.Strings[19][71];
        SetMapName_Description.text = Global.Strings[19][72];
        SetMapName_Maximum.text = Global.Strings[19][73];
        Publish_Title.text = Global.Strings[19][74];
        Publish_Description.text = Global.Strings[19][75];
        Publish_Home.text = Global.Strings[19][81];
        Publish_Share.text = Global.Strings[19][82];
        Publish_Editor.text = Global.Strings[19][83];
        Publish_NewMap.text = Global.Strings[19][84];
        HomePopup_MapEditor_Title.text = Global.Strings[4][3];
        HomePopup_MapEditor_PlayTest.text = Global.Strings[19][70];
        HomePopup_MapEditor_CheckRetry.text = Global.Strings[4][4];
        ResultClear_MapEditor_Clear.text = Global.Strings[19][80];
        ResultFail_MapEditor_Clear.text = Global.Strings[19][79];

        HintAD_txt.text = Global.Strings[19][91];
        // Each caption is a fixed [table][entry] lookup in Global.Strings, so the same text can
        // appear on several labels, such as the four retry checkboxes that share one entry.
        txt_Loading.text = Global.Strings[0][34];


        // Only Game and CustomMap_Play switch between the CustomInfo and AdventureInfo panels.
        // MapEditor_Play leaves them as they were and edits the shared labels directly.
        if (Global.nMode == Global.Mode.Game)
        {
            CustomInfo.SetActive(false);
            AdventureInfo.SetActive(true);

            // sb is a shared StringBuilder, so it is cleared before reuse. Without this, "2 - 3"
            // would be appended after any text already in the buffer.
            sb.Remove(0, sb.Length);

            // selectedChapter and selectedLevel are one-based, so chapter 2, level 3 shows as "2 -
            // 3".
            stageNum.text = sb.AppendFormat("{0} - {1}", Global.selectedChapter, Global.selectedLevel).ToString();

            // LevelType 0 uses the normal tables and gold stars. LevelType 1 uses the challenge
            // tables and challenge star sprites. Any other value leaves difficulty, title and
            // stars unchanged.
            if (Global.LevelType == 0)
            {
                // Difficulty values here are 1 to 3, read with the zero-based indices [chapter -
                // 1][level - 1]. Any other value leaves the sprite and text from before.
                switch (Global.levelDifficulties[Global.selectedChapter - 1][Global.selectedLevel - 1])
                {
                    case 1:
                        img_Difficulties.spriteName = "Img_Diff_Indicator_Easy";
                        txt_Difficulties.text = Global.Strings[0][73];
                        break;
                    case 2:
                        img_Difficulties.spriteName = "Img_Diff_Indicator_Medium";
                        txt_Difficulties.text = Global.Strings[0][74];
                        break;
                    case 3:
                        img_Difficulties.spriteName = "Img_Diff_Indicator_Hard";
                        txt_Difficulties.text = Global.Strings[0][75];
                        break;
                }

                // The sprite name may have just changed, so the widget is resized to the new
                // sprite's native pixel size.
                img_Difficulties.MakePixelPerfect();   
                
                // Titles are laid out in blocks of 18 entries per chapter. Chapter 1 uses
                // selectedLevel directly, and each later chapter adds 18 more. For example,
                // chapter 2, level 3 reads Strings[1][18 + 3] = Strings[1][21]. Chapters above 5
                // keep the previous title.
                switch (Global.selectedChapter)
                {
                    //1-5
                    case 1:
                        title.text = Global.Strings[1][Global.selectedLevel];
                        break;
                    //6-10
                    case 2:
                        title.text = Global.Strings[1][18 + Global.selectedLevel];
                        break;
                    //11-15
                    case 3:
                        title.text = Global.Strings[1][36 + Global.selectedLevel];
                        break;
                    //16-20
                    case 4:
                        title.text = Global.Strings[1][54 + Global.selectedLevel];
                        break;
                    //21-25
                    case 5:
                        title.text = Global.Strings[1][72 + Global.selectedLevel];
                        break;
                }

                // The saved rating is the number of stars earned, and it indexes stars directly,
                // so it must not be larger than stars.Length. A rating of 2 lights stars[0] and
                // stars[1].
                if (Data.pData.GetLevelRating(Global.selectedChapter - 1, Global.selectedLevel - 1, Global.LevelType) > 0)
                {
                    // GetLevelRating is called again on every pass through the loop with the same
                    // arguments, so the bound is the same rating checked above.
                    for (int i = 0; i < Data.pData.GetLevelRating(Global.selectedChapter - 1, Global.selectedLevel - 1, Global.LevelType); i++)
                    {
                        stars[i].spriteName = "Img_Star";
                        stars[i].transform.FindChild("Glow").gameObject.SetActive(true);
                    }
                }
                else
                {
                    // With no rating, every star is set to gray and its glow child is hidden.
                    for (int i = 0; i < stars.Length; i++)
                    {
                        stars[i].spriteName = "Img_Star_Gray";
                        stars[i].transform.FindChild("Glow").gameObject.SetActive(false);
                    }
                }
            }
            else if (Global.LevelType == 1)
            {
                // Same layout as the normal branch, but the difficulty comes from
                // levelDifficulties_Challenge and the title from string table 14 with the same
                // 18-per-chapter offsets.
                switch (Global.levelDifficulties_Challenge[Global.selectedChapter - 1][Global.selectedLevel - 1])
                {
                    case 1:
                        img_Difficulties.spriteName = "Img_Diff_Indicator_Easy";
                        txt_Difficulties.text = Global.Strings[0][73];
                        break;
                    case 2:
                        img_Difficulties.spriteName = "Img_Diff_Indicator_Medium";
                        txt_Difficulties.text = Global.Strings[0][74];
                        break;
                    case 3:
                        img_Difficulties.spriteName = "Img_Diff_Indicator_Hard";
                        txt_Difficulties.text = Global.Strings[0][75];
                        break;
                }

                img_Difficulties.MakePixelPerfect();

                switch (Global.selectedChapter)
                {
                    //1-5
                    case 1:
                        title.text = Global.Strings[14][Global.selectedLevel];
                        break;
                    //6-10
                    case 2:
                        title.text = Global.Strings[14][18 + Global.selectedLevel];
                        break;
                    //11-15
                    case 3:
                        title.text = Global.Strings[14][36 + Global.selectedLevel];
                        break;
                    //16-20
                    case 4:
                        title.text = Global.Strings[14][54 + Global.selectedLevel];
                        break;
                    //21-25
                    case 5:
                        title.text = Global.Strings[14][72 + Global.selectedLevel];
                        break;
                }

                if (Data.pData.GetLevelRating(Global.selectedChapter - 1, Global.selectedLevel - 1, Global.LevelType) > 0)
                {
                    for (int i = 0; i < Data.pData.GetLevelRating(Global.selectedChapter - 1, Global.selectedLevel - 1, Global.LevelType); i++)
                    {
                        // Challenge stars also swap the glow child's sprite, because the glow
                        // object is shared by both star styles.
                        stars[i].spriteName = "Img_Star_Challenge";
                        stars[i].transform.FindChild("Glow").gameObject.SetActive(true);
                        stars[i].transform.FindChild("Glow").GetComponent<UISprite>().spriteName = "Img_StarGlow_Challenge";
                    }
                }
                else
                {
                    for (int i = 0; i < stars.Length; i++)
                    {
                        stars[i].spriteName = "Img_Star_Gray";
                        stars[i].transform.FindChild("Glow").gameObject.SetActive(false);
                    }
                }
            }
        }
        else if (Global.nMode == Global.Mode.MapEditor_Play)
        {
            //맵 정보 세팅
            img_Difficulties.gameObject.SetActive(false);
            // A level being tested from the editor has no difficulty or rating, so those widgets
            // are hidden rather than left showing old values.
            txt_Difficulties.gameObject.SetActive(false);

            for (int i = 0; i < stars.Length; i++)
            {
                stars[i].gameObject.SetActive(false);
            }
            // With the stars hidden, the stage label is moved to its parent's origin and the title
            // is blanked, so only the play-test caption shows.
            stageNum.text = Global.Strings[19][70];
            stageNum.transform.localPosition = Vector3.zero;
            title.text = string.Empty;
        }
        else if(Global.nMode == Global.Mode.CustomMap_Play)
        {
            // Custom maps use the custom panel. Their difficulty runs 0 to 2, not 1 to 3 as in the
            // adventure tables, so 0 is Easy here.
            CustomInfo.SetActive(true);
            AdventureInfo.SetActive(false);

            switch (Global.nMapEditorDifficulty)
            {
                case 0:
                    img_Difficulties.spriteName = "Img_Diff_Indicator_Easy";
                    txt_Difficulties.text = Global.Strings[0][73];
                    break;
                case 1:
                    img_Difficulties.spriteName = "Img_Diff_Indicator_Medium";
                    txt_Difficulties.text = Global.Strings[0][74];
                    break;
                case 2:
                    img_Difficulties.spriteName = "Img_Diff_Indicator_Hard";
                    txt_Difficulties.text = Global.Strings[0][75];
                    break;
            }
            img_Difficulties.MakePixelPerfect();

            // Only daily maps have a saved star count, keyed by the map id. For any other custom
            // map type, the stars are hidden entirely.
            if (Global.C_Type == Global.CustomMapLevelSelectType.DailyMap)
            {
                // GetDailyStar is read again as the loop bound. A value of 3 lights stars[0] to
                // stars[2] with the custom-level sprites.
                if (Data.pData.GetDailyStar(CurrentCustomMapData.mapid) > 0)
                {
                    for (int i = 0; i < Data.pData.GetDailyStar(CurrentCustomMapData.mapid); i++)
                    {
                        stars[i].spriteName = "Img_Star_CustomLevel";
                        stars[i].transform.FindChild("Glow").gameObject.SetActive(true);
                        stars[i].transform.FindChild("Glow").GetComponent<UISprite>().spriteName = "Img_StarGlow_CustomLevel";
                    }
                }
                else
                {
                    for (int i = 0; i < stars.Length; i++)
                    {
                        stars[i].spriteName = "Img_Star_Gray";
                        stars[i].transform.FindChild("Glow").gameObject.SetActive(false);
                    }
                }
            }
            else
            {
                for (int i = 0; i < stars.Length; i++)
                {
                    stars[i].gameObject.SetActive(false);
                }
            }

            // Map name and creator are copied from CurrentCustomMapData, which must already be set
            // before this runs in CustomMap_Play mode.
            Load_Custom_MapName.text = CurrentCustomMapData.mapname;
            Load_Custom_UserName.text = CurrentCustomMapData.username;
        }
    }

    /// <summary>
    /// Runs when the title overlay is pressed. In Game mode it blocks drawing and starts the
    /// tutorial when one applies, and in every mode it starts the overlay's fade.
    /// </summary>
    public void FadeoutTitle(GameObject pressed)
    {
        if (Global.nMode == Global.Mode.Game)
        {
            // Drawing stays blocked here. RemoveLoadingFrame turns it back on later, and only for
            // non-tutorial stages.
            bDraw = false;

            if (bTutorial == true)
            {
                tutorialManager.StartTutorial();
            }
        }

        // The collider is disabled first so a second press cannot start the fade or the tutorial
        // again.
        pressed.GetComponent<BoxCollider2D>().enabled = false;
        pressed.GetComponent<TweenAlpha>().enabled = true;
    }

    /// <summary>
    /// Hides the loading frame and marks loading as finished. Drawing is turned on here only when
    /// no tutorial is running, because the tutorial controls bDraw itself.
    /// </summary>
    public void RemoveLoadingFrame(GameObject obj)
    {
        if (bTutorial == false)
        {
            bDraw = true;
        }

        // Guide stages also show their guide image once the frame is gone.
        if (guideStage)
        {
            GuideImage.gameObject.SetActive(true);
        }

        obj.SetActive(false);
        // bDoneLoading is set last, after drawing, the guide image and the frame have been
        // updated.
        bDoneLoading = true;
    }

    //모드 세팅하고 배경 alive 부터 불러욤
    void CreateBackground()
    {
        // bTutorial is worked out only for normal adventure levels. In other modes and for
        // challenge levels, it keeps whatever value it already had.
        if (Global.nMode == Global.Mode.Game && Global.LevelType == 0)
        {
            // The table entry is converted with Convert.ToBoolean, so any nonzero value marks the
            // level as a tutorial.
            bTutorial = System.Convert.ToBoolean(Global.bIsTutorial[Global.selectedChapter - 1][Global.selectedLevel - 1]);
        }

        // Tutorial levels choose their background by chapter: chapter 1 level 1 gets
        // StartBackground, other chapter-1 levels get Tuto_Background_1, and chapters 2 to 5 get
        // Tuto_Background_2 to 5. Other chapters create no background.
        if (bTutorial)
        {
            if (Global.selectedChapter == 1 && Global.selectedLevel == 1)
            {
                // Low resolution mode loads the copy of the prefab under LowModeBackground. Every
                // background is placed at (18, -9, 0), and 18 is also the camera's lowest x
                // position.
                if (Global.bResolutionMode == (int)Global.ResolutionMode.Low)
                    Instantiate(Resources.Load("Prefabs/LowModeBackground/StartBackground"), new Vector3(18, -9, 0), Quaternion.identity);
                else
                    Instantiate(Resources.Load("Prefabs/StartBackground"), new Vector3(18, -9, 0), Quaternion.identity);
            }
            else if (Global.selectedChapter == 1)
            {
                if (Global.bResolutionMode == (int)Global.ResolutionMode.Low)
                    Instantiate(Resources.Load("Prefabs/LowModeBackground/Tuto_Background_1"), new Vector3(18, -9, 0), Quaternion.identity);
                else
                    Instantiate(Resources.Load("Prefabs/Tuto_Background_1"), new Vector3(18, -9, 0), Quaternion.identity);
            }
            else if (Global.selectedChapter == 2)
            {
                if (Global.bResolutionMode == (int)Global.ResolutionMode.Low)
                    Instantiate(Resources.Load("Prefabs/LowModeBackground/Tuto_Background_2"), new Vector3(18, -9, 0), Quaternion.identity);
                else
                    Instantiate(Resources.Load("Prefabs/Tuto_Background_2"), new Vector3(18, -9, 0), Quaternion.identity);
            }
            else if (Global.selectedChapter == 3)
            {
                if (Global.bResolutionMode == (int)Global.ResolutionMode.Low)
                    Instantiate(Resources.Load("Prefabs/LowModeBackground/Tuto_Background_3"), new Vector3(18, -9, 0), Quaternion.identity);
                else
                    Instantiate(Resources.Load("Prefabs/Tuto_Background_3"), new Vector3(18, -9, 0), Quaternion.identity);
            }
            else if (Global.selectedChapter == 4)
            {
                if (Global.bResolutionMode == (int)Global.ResolutionMode.Low)
                    Instantiate(Resources.Load("Prefabs/LowModeBackground/Tuto_Background_4"), new Vector3(18, -9, 0), Quaternion.identity);
                else
                    Instantiate(Resources.Load("Prefabs/Tuto_Background_4"), new Vector3(18, -9, 0), Quaternion.identity);
            }
            else if (Global.selectedChapter == 5)
            {
                if (Global.bResolutionMode == (int)Global.ResolutionMode.Low)
                    Instantiate(Resources.Load("Prefabs/LowModeBackground/Tuto_Background_5"), new Vector3(18, -9, 0), Quaternion.identity);
                else
                    Instantiate(Resources.Load("Prefabs/Tuto_Background_5"), new Vector3(18, -9, 0), Quaternion.identity);
            }
        }
        else
        {
            // Other levels choose the background by nTerrain. Terrains 0 to 4 use Background to
            // Background_5, 5 to 9 reuse Tuto_Background_1 to 5, 10 uses StartBackground, and any
            // other value falls back to Background.
            switch (Global.activeLevel.nTerrain)
            {
                case 0:
                    if (Global.bResolutionMode == (int)Global.ResolutionMode.Low)
                        Instantiate(Resources.Load("Prefabs/LowModeBackground/Background"), new Vector3(18, -9, 0), Quaternion.identity);
                    else
                        Instantiate(Resources.Load("Prefabs/Background"), new Vector3(18, -9, 0), Quaternion.identity);
                    break;
                case 1:
                    if (Global.bResolutionMode == (int)Global.ResolutionMode.Low)
                        Instantiate(Resources.Load("Prefabs/LowModeBackground/Background_2"), new Vector3(18, -9, 0), Quaternion.identity);
                    else
                        Instantiate(Resources.Load("Prefabs/Background_2"), new Vector3(18, -9, 0), Quaternion.identity);
                    break;
                case 2:
                    if (Global.bResolutionMode == (int)Global.ResolutionMode.Low)
                        Instantiate(Resources.Load("Prefabs/LowModeBackground/Background_3"), new Vector3(18, -9, 0), Quaternion.identity);
                    else
                        Instantiate(Resources.Load("Prefabs/Background_3"), new Vector3(18, -9, 0), Quaternion.identity);
                    break;
                case 3:
                    if (Global.bResolutionMode == (int)Global.ResolutionMode.Low)
                        Instantiate(Resources.Load("Prefabs/LowModeBackground/Background_4"), new Vector3(18, -9, 0), Quaternion.identity);
                    else
                        Instantiate(Resources.Load("Prefabs/Background_4"), new Vector3(18, -9, 0), Quaternion.identity);
                    break;
                case 4:
                    if (Global.bResolutionMode == (int)Global.ResolutionMode.Low)
                        Instantiate(Resources.Load("Prefabs/LowModeBackground/Background_5"), new Vector3(18, -9, 0), Quaternion.identity);
                    else
                        Instantiate(Resources.Load("Prefabs/Background_5"), new Vector3(18, -9, 0), Quaternion.identity);
                    break;
                case 5:
                    if (Global.bResolutionMode == (int)Global.ResolutionMode.Low)
                        Instantiate(Resources.Load("Prefabs/LowModeBackground/Tuto_Background_1"), new Vector3(18, -9, 0), Quaternion.identity);
                    else
                        Instantiate(Resources.Load("Prefabs/Tuto_Background_1"), new Vector3(18, -9, 0), Quaternion.identity);
                    break;
                case 6:
                    if (Global.bResolutionMode == (int)Global.ResolutionMode.Low)
                        Instantiate(Resources.Load("Prefabs/LowModeBackground/Tuto_Background_2"), new Vector3(18, -9, 0), Quaternion.identity);
                    else
                        Instantiate(Resources.Load("Prefabs/Tuto_Background_2"), new Vector3(18, -9, 0), Quaternion.identity);
                    break;
                case 7:
                    if (Global.bResolutionMode == (int)Global.ResolutionMode.Low)
                        Instantiate(Resources.Load("Prefabs/LowModeBackground/Tuto_Background_3"), new Vector3(18, -9, 0), Quaternion.identity);
                    else
                        Instantiate(Resources.Load("Prefabs/Tuto_Background_3"), new Vector3(18, -9, 0), Quaternion.identity);
                    break;
                case 8:
                    if (Global.bResolutionMode == (int)Global.ResolutionMode.Low)
                        Instantiate(Resources.Load("Prefabs/LowModeBackground/Tuto_Background_4"), new Vector3(18, -9, 0), Quaternion.identity);
                    else
                        Instantiate(Resources.Load("Prefabs/Tuto_Background_4"), new Vector3(18, -9, 0), Quaternion.identity);
                    break;
                case 9:
                    if (Global.bResolutionMode == (int)Global.ResolutionMode.Low)
                        Instantiate(Resources.Load("Prefabs/LowModeBackground/Tuto_Background_5"), new Vector3(18, -9, 0), Quaternion.identity);
                    else
                        Instantiate(Resources.Load("Prefabs/Tuto_Background_5"), new Vector3(18, -9, 0), Quaternion.identity);
                    break;
                case 10:
                    if (Global.bResolutionMode == (int)Global.ResolutionMode.Low)
                        Instantiate(Resources.Load("Prefabs/LowModeBackground/StartBackground"), new Vector3(18, -9, 0), Quaternion.identity);
                    else
                        Instantiate(Resources.Load("Prefabs/StartBackground"), new Vector3(18, -9, 0), Quaternion.identity);
                    break;
                default:
                    if (Global.bResolutionMode == (int)Global.ResolutionMode.Low)
                        Instantiate(Resources.Load("Prefabs/LowModeBackground/Background"), new Vector3(18, -9, 0), Quaternion.identity);
                    else
                        Instantiate(Resources.Load("Prefabs/Background"), new Vector3(18, -9, 0), Quaternion.identity);
                    break;
            }
        }
    }

    /// <summary>
    /// Switches a play mode to its camera variant and back. Modes with no camera variant are left
    /// unchanged.
    /// </summary>
    public void ToggleCamera()
    {
        switch (Global.nMode)
        {
            case Global.Mode.Game:
                Global.nMode = Global.Mode.Game_Camera;
                break;
            case Global.Mode.Game_Camera:
                Global.nMode = Global.Mode.Game;
                break;
            case Global.Mode.MapEditor_Play:
                Global.nMode = Global.Mode.MapEditor_Play_Camera;
                break;
            case Global.Mode.MapEditor_Play_Camera:
                Global.nMode = Global.Mode.MapEditor_Play;
                break;
        }
    }

    /// <summary>
    /// Moves the camera along x only, always keeping it between 18 and x_bound. During play it
    /// follows Fox. Before play it follows a single-finger or mouse drag.
    /// </summary>
    void Update_Camera()
    {
        // While the game runs, the camera's x copies Fox's x and its y and z stay the same. Fox at
        // x 10 gives a camera x of 18, and Fox past x_bound gives x_bound.
        if (bGameStart)
        {
            Campos = LevelCam.GetComponent<Transform>().position;
            Campos.x = Fox.position.x;

            if (Campos.x < 18)
            {
                Campos.x = 18;
            }
            else if (Campos.x > x_bound)
            {
                Campos.x = x_bound;
            }

            LevelCam.GetComponent<Transform>().position = Campos;
        }
        else
        {
            // With two or more touches the drag code is skipped, so pinching or multi-finger
            // touches do not pan the view.
            if (Input.touchCount <= 1)
            {
                // On press, the world point under the pointer is saved and dragging starts. On
                // release, dragging stops.
                if (Input.GetMouseButtonDown(0))
                {
                    lastpos = LevelCam.ScreenToWorldPoint(Input.mousePosition);
                    startmove = true;
                }
                else if (Input.GetMouseButtonUp(0))
                {
                    startmove = false;
                }

                if (startmove)
                {
                    Vector3 curpos = LevelCam.ScreenToWorldPoint(Input.mousePosition);
                    // The camera moves by half the pointer's world movement, in the opposite
                    // direction. Dragging from world x 20 to 24 gives (20 - 24) / 2 = -2, so the
                    // camera moves 2 units left.
                    Campos = LevelCam.GetComponent<Transform>().position + new Vector3((lastpos.x - curpos.x) / 2, 0);

                    if (Campos.x < 18)
                    {
                        Campos.x = 18;
                    }
                    else if (Campos.x > x_bound)
                    {
                        Campos.x = x_bound;
                    }

                    LevelCam.GetComponent<Transform>().position = Campos;
                    // The point is taken again after the camera has moved, so the next frame
                    // measures only new pointer movement and not the shift the camera just made.
                    lastpos = LevelCam.ScreenToWorldPoint(Input.mousePosition);
                }
            }
        }
    }

    /// <summary>
    /// Handles the retry button. It always flags achievements for updating, then picks a fresh
    /// restart, a dirty restart or the choice popup from selectRetry, bRestartDirty and
    /// bRestartFresh.
    /// </summary>
    public void RetryMode()
    {
        Global.isUpdateAcheive = true;

        // Without selectRetry, a dirty restart is possible only when bRestartDirty is set.
        // CheckRetryMode then sets Global.retryMode, with Disable restarting fresh and Enable keeping
        // the drawing. If neither flag is set, nothing restarts.
        if (!selectRetry)
        {
            if (bRestartDirty)
            {
                CheckRetryMode();

                if (Global.retryMode == (int)Global.Retry.Disable)
                {
                    // The game is paused before each restart call, so nothing moves while the
                    // restart runs.
                    Time.timeScale = 0;
                    Restart_Fresh();
                }
                else if (Global.retryMode == (int)Global.Retry.Enable)
                {
                    Time.timeScale = 0;
                    Restart_Dirty();
                }
            }
            else if (bRestartFresh)
            {
                Time.timeScale = 0;
                Restart_Fresh();
            }
        }
        else
        {
            // With selectRetry, Enable opens the SelectRetry popup instead of restarting at once,
            // so the player can choose.
            CheckRetryMode();

            if (Global.retryMode == (int)Global.Retry.Disable)
            {
                Time.timeScale = 0;
                Restart_Fresh();
            }
            else if (Global.retryMode == (int)Global.Retry.Enable)
            {
                Time.timeScale = 0;
                // The game is paused and drawing is blocked while the popup is open. Back turns
                // them on again when the last popup closes.
                bDraw = false;

                retryModeCheck_Retry.SetActive(bCheckedRetry);

                // The popup is added to loadedObjects because Back removes the last entry of that
                // list when it closes.
                loadedObjects.Add(SelectRetry);
                SelectRetry.SetActive(true);
                // Back disables this close button when closing, so it is enabled again each time
                // the popup opens.
                SelectRetry.transform.FindChild("btn_Close").GetComponent<UIButton>().enabled = true;
                SelectRetry.GetComponent<TweenAlpha>().ResetToBeginning();
                SelectRetry.GetComponent<TweenAlpha>().enabled = true;
            }
        }
    }

    /// <summary>
    /// Prepares the opening camera pan. It sets the right-hand limit, remembers where the camera
    /// should end up, and jumps the camera to the right end.
    /// </summary>
    public void StartCamera()
    {
        // The right-hand limit is the level width minus 27. A width of 100 gives x_bound 73.
        x_bound = Global.activeLevel.width - 27;
        // The end point is Fox's x clamped into [18, x_bound], the same clamp Update_Camera uses.
        // For example, Fox at 5 ends the pan at 18.
        fX_Reset = Fox.position.x;

        if (fX_Reset < 18)
        {
            fX_Reset = 18;
        }
        else if (fX_Reset > x_bound)
        {
            fX_Reset = x_bound;
        }

        Campos = LevelCam.GetComponent<Transform>().position;
        Campos.x = x_bound;
        LevelCam.GetComponent<Transform>().position = Campos;

        // The pan runs only if the right end lies past 18. Until it finishes, the drawing UI is
        // hidden by setting its panel alpha to 0.
        if (Campos.x > 18)
        {
            drawPhase.GetComponent<UIPanel>().alpha = 0;
            startCam = true;
        }
    }

    /// <summary>
    /// Each call moves the camera camSpeed to the left. Once x drops below 18, it jumps to
    /// fX_Reset, fades the drawing UI in and ends the pan.
    /// </summary>
    public void Start_CamMove()
    {
        if (startCam)
        {
            // With x_bound 73 and camSpeed 1, the camera steps 73, 72, … 18, 17, which is 56
            // moving calls. The next call does the jump, because x exactly 18 still counts as a
            // move.
            if (Campos.x >= 18)
            {
                Campos.x -= camSpeed;
                LevelCam.GetComponent<Transform>().position = Campos;
            }
            else if (Campos.x <= 18)
            {
                Campos.x = fX_Reset;
                LevelCam.GetComponent<Transform>().position = Campos;

                // The tween is set to go from 0 to 1 and restarted, so the drawing UI that
                // StartCamera hid fades back in from fully transparent.
                drawPhase.GetComponent<TweenAlpha>().from = 0;
                drawPhase.GetComponent<TweenAlpha>().to = 1;
                drawPhase.GetComponent<TweenAlpha>().ResetToBeginning();
                drawPhase.GetComponent<TweenAlpha>().enabled = true;

                startCam = false;
            }
        }
    }

    /// <summary>
    /// The new time scale is applied at the end of the current frame, so the frame in progress
    /// finishes at the old speed.
    /// </summary>
    IEnumerator ChangeTimeScale(float scale)
    {
        yield return new WaitForEndOfFrame();

        Time.timeScale = scale;
    }

    /// <summary>
    /// Switches between triple and normal speed. bSpeed remembers the choice, and Back uses it to
    /// restore the speed after a popup.
    /// </summary>
    public void GameSpeed()
    {
        if (!bSpeed)
        {
            speedButton.GetComponent<UISprite>().spriteName = "Btn_Speed_3";
            // All four button state sprites are changed too, so hovering, pressing or disabling
            // the button keeps showing the current speed.
            speedButton.normalSprite = "Btn_Speed_3";
            speedButton.hoverSprite = "Btn_Speed_3";
            speedButton.pressedSprite = "Btn_Speed_3";
            speedButton.disabledSprite = "Btn_Speed_3";
            StartCoroutine(ChangeTimeScale(3));
            bSpeed = true;
        }
        else if (bSpeed)
        {
            speedButton.GetComponent<UISprite>().spriteName = "Btn_Speed_1";
            speedButton.normalSprite = "Btn_Speed_1";
            speedButton.hoverSprite = "Btn_Speed_1";
            speedButton.pressedSprite = "Btn_Speed_1";
            speedButton.disabledSprite = "Btn_Speed_1";
            StartCoroutine(ChangeTimeScale(1));
            bSpeed = false;
        }
    }

    /// <summary>
    /// Closes the popup passed in. It plays the close sound, removes the last popup from
    /// loadedObjects, restores game speed, fades the popup out, and turns drawing back on when no
    /// popups remain.
    /// </summary>
    public void Back(GameObject parent)
    {   
        // ButtonSFX is optional, so the click sound is played only if the close button has one.
        if (parent.transform.FindChild("btn_Close").GetComponent<ButtonSFX>() != null)
        {
            parent.transform.FindChild("btn_Close").GetComponent<ButtonSFX>().OnClick();
        }

        // The close button is disabled so repeated presses during the fade cannot remove more
        // entries from loadedObjects.
        parent.transform.FindChild("btn_Close").GetComponent<UIButton>().enabled = false;
        Global.bQuestion = false;
        // This assumes the popup being closed is the last one added and that the list is not
        // empty. RemoveAt on an empty list throws.
        loadedObjects.RemoveAt(loadedObjects.Count - 1);

        // The tutorial popup leaves Time.timeScale as it is. Every other popup returns it to 3 or
        // 1 according to bSpeed.
        if (parent.name != "ObjectTutorial")
        {
            if (bSpeed)
            {
                Time.timeScale = 3;
            }
            else
            {
                Time.timeScale = 1;
            }
        }

        // The tween is set to fade from 1 to 0 over 0.2 seconds and restarted, so a popup closed
        // twice still fades from fully visible.
        parent.GetComponent<TweenAlpha>().from = 1;
        parent.GetComponent<TweenAlpha>().to = 0;
        parent.GetComponent<TweenAlpha>().duration = 0.2f;
        parent.GetComponent<TweenAlpha>().ResetToBeginning();
        parent.GetComponent<TweenAlpha>().enabled = true;

        // The popup is deactivated only after the fade has had time to finish.
        StartCoroutine(FadePopup(0.2f, parent));

        if (loadedObjects.Count == 0)
        {
            // During a tutorial, drawing is turned on if the tutorial panel has finished, and
            // otherwise set back to bPrevDraw. If there is no Tuto_Object, bDraw is not changed.
            if (bTutorial)
            {
                if (tutorialManager.Tuto_Object != null)
                {
                    if (tutorialManager.Tuto_Object.GetComponent<TutorialPanel>().bTutorialEnd)
                        bDraw = true;
                    else
                        bDraw = bPrevDraw;
                }
            }
            else
            {
                bDraw = true;
            }
        }
    }

    /// <summary>
    /// Deactivates the popup after a delay. WaitForSeconds counts scaled time, so at speed 3 the
    /// 0.2-second wait passes in about 0.067 real seconds.
    /// </summary>
    IEnumerator FadePopup(float time, GameObject parent)
    {
        yield return new WaitForSeconds(time);
        parent.SetActive(false);
    }
}
