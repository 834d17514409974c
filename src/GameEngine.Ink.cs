/*
 * Runs the draw phase of a level, where the player picks one of six inks and drags strokes that
 * become chains of ink dots, and then switches to the play phase and handles restarts. Update
 * sends each frame to Update_Game while drawing, or to Update_Camera in camera modes and once play
 * has started, and FixedUpdate runs the bar, timer and label updates on every physics step.
 * Update_Game turns a press, drag and release into AddStroke, Stack_DrawDots, checkTouch and
 * DrawDot calls. These group dots in gStrokes by currentSlot and keep one LineRenderer per slot in
 * StrokeRenderers. ToggleInk reads Global.btnname and sets nCurrentInk, bDraw and the eraser flag
 * that the drawing path checks, and TogglePlay and the restart methods end or reset the round.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using System.Resources;
using UnityEngine.Analytics;

public partial class GameEngine : MonoBehaviour
{
    /// <summary>
    /// Before bGameStart is set, the three draw modes go to Update_Game and the two camera modes to
    /// Update_Camera, and any other mode gets no input handling here. After bGameStart is set,
    /// every mode goes to Update_Camera. The fade colour is forced to transparent on every
    /// draw-phase frame, not just once. The back button, stamina indicator and banner are updated
    /// every frame in all cases.
    /// </summary>
    void Update()
    {
        // default game scene settings                                                                                  
        if (!bGameStart)
        {
            // make sure there's no fade out on game scene start                                                        
            fade.color = new Color(0, 0, 0, 0);

            // default, edit, custom mode game                                                                          
            if (Global.nMode == Global.Mode.Game ||
                Global.nMode == Global.Mode.MapEditor_Play ||
                Global.nMode == Global.Mode.CustomMap_Play)
            {
                Update_Game();
            }

            // camera mode game                                                                                         
            else if (Global.nMode == Global.Mode.Game_Camera ||
                     Global.nMode == Global.Mode.MapEditor_Play_Camera)
            {
                Update_Camera();
            }
        }
        // camera mode game                                                                                             
        else
        {
            Update_Camera();
        }

        // misc                                                                                                         
        Backbutton();
        StaminaIndicator();
        BannerHandler();
    }
    /// <summary>
    /// Called every draw-phase frame from Update_Game. It writes each of the six ink counts to its
    /// button label. A button whose count is zero, or every button while the rainbow is selected,
    /// is disabled, greyed, stripped of particle and shine, and has its scale tween stopped and its
    /// scale reset. The enabled branch only restores the label and cap colours, so highlight
    /// effects stay as ToggleInk and InkSelectEffect left them.
    /// </summary>
    public void UpdateInkStatus()  // properly display ink counts on ink menu and erasers                             
    {
        for (int i = 0; i < 6; i++)
        {
            buttons[i].gameObject.transform.FindChild("Text").gameObject.GetComponent<UILabel>().text = ink_cnt[i].ToString();
            if (ink_cnt[i] == 0 || bSelectedRainbow)
            {
                // disable button color tween                                                                           
                buttons[i].isEnabled = false;
                buttons[i].transform.FindChild("Text").GetComponent<UILabel>().color = buttons[i].disabledColor;
                buttons[i].transform.FindChild("Img_Cap").GetComponent<UISprite>().color = buttons[i].disabledColor;
                buttons[i].transform.FindChild("Particle").gameObject.SetActive(false);
                buttons[i].transform.FindChild("Shine").gameObject.SetActive(false);
                buttons[i].GetComponent<TweenScale>().enabled = false;
                buttons[i].transform.localScale = new Vector3(1, 1, 1);
            }
            else if(ink_cnt[i] != 0 && !bSelectedRainbow)
            {
                buttons[i].isEnabled = true;
                buttons[i].transform.FindChild("Text").GetComponent<UILabel>().color = buttons[i].defaultColor;
                buttons[i].transform.FindChild("Img_Cap").GetComponent<UISprite>().color = buttons[i].defaultColor;
            }
        }
    }
    /// <summary>
    /// Shows nCloneMax on the seventh button, so buttons needs at least seven entries. It runs on
    /// every physics step from FixedUpdate, which picks up the decrement ToggleInk makes.
    /// </summary>
    public void CloneRemain()
    {
        buttons[6].gameObject.transform.FindChild("Text").gameObject.GetComponent<UILabel>().text = nCloneMax.ToString();
    }
    /// <summary>
    /// Returns the stroke count left for the selected ink, which RemoveInk lowers by one per
    /// stroke. This is not remaining_ink, the dot budget of the stroke in progress.
    /// </summary>
    private int GetRemainingInk()
    {
        return ink_cnt[nCurrentInk];
    }

    /// <summary>
    /// A stroke runs across frames: a press in the drawing band starts it and sets startdraw, held
    /// frames extend it, and the release finishes it. More than one touch, a started game or bDraw
    /// being false skips all drawing input.
    /// </summary>
    public void Update_Game()
    {
        // update current ink status                                                                                    
        UpdateInkStatus();

        // in playing mode                                                                                              
        if (Input.touchCount <= 1 && !bGameStart && bDraw)
        {
            //If you are clicking the mouse, put it in a position in the world where you clicked

            Vector3 cursorPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);

            // Shown only on the press frame, inside the band y between -19.5 and 2.5, when the
            // selected ink is used up but totalInk is positive and eraser mode is off. The warning
            // flag stops repeated presses from restarting the tweens until the button is released,
            // which clears it below.
            if (!warning && GetRemainingInk() <= 0 &&
                totalInk > 0 && !bStrokeErase &&
                Input.GetMouseButtonDown(0) &&
                cursorPos.y < 2.5f && cursorPos.y > -19.5f)
            {
                warning = true;
                notEnoughStroke.SetActive(true);
                notEnoughStroke.GetComponent<TweenAlpha>().ResetToBeginning();
                notEnoughStroke.GetComponent<TweenAlpha>().enabled = true;
                notEnoughStroke.GetComponent<TweenPosition>().ResetToBeginning();
                notEnoughStroke.GetComponent<TweenPosition>().enabled = true;
            }

            if (Input.GetMouseButtonUp(0))
                warning = false;

            // While startdraw is set, a press can't begin another stroke; the frame either
            // finishes the stroke on release or extends it while held.
            if (startdraw)//When mouseclick, fixed position
            {
                if (Input.GetMouseButtonUp(0))
                {
                    // z is zeroed because ScreenToWorldPoint keeps the camera's depth, and the
                    // dots belong on the 2D plane.
                    cursorPos.z = 0;
                    startdraw = false;
                    // to prevent error of curve line not being printed                                                 
                    if (cCurve.Stack_DrawDots(cursorPos, 1))
                    {
                        // Each Curve row gives x, y and two values passed on as scale and opacity.
                        // bEnd true lets the closing points through checkTouch even when they are
                        // nearer than 0.125 to the last dot.
                        for (int i = 0; i < cCurve.Curve.GetLength(0); i++)
                        {
                            Vector3 pos = new Vector3(cCurve.Curve[i, 0], cCurve.Curve[i, 1], 0);
                            checkTouch(pos, cCurve.Curve[i, 2], cCurve.Curve[i, 3], true);
                        }
                    }
                    FoxFire.GetComponent<FoxfireParticle>().ToggleParticle(false);

                    // Makes the sprite of the stroke's newest dot visible, as DrawDot does for the
                    // first dot. This reads the last element, so the stroke must already hold a
                    // dot.
                    gStrokes[currentSlot][gStrokes[currentSlot].Count - 1].GetComponent<SpriteRenderer>().enabled = true;
                    Global.SFX.loop = false;
                    bLineDraw = false;

                    // for tutorial 1-1 : for swipe                                                                     
                    if (GameObject.Find("Tutorial_1-1(Clone)") != null)
                    {
                        if (TutorialPanel.TutorialPhase == 4)
                            GameObject.Find("Tutorial_1-1(Clone)").GetComponent<TutorialPanel>().NextTutorial();
                    }

                    // bRainbowAvailable is cleared when a rainbow stroke begins, so from then on
                    // every release puts nPrevInk back as the current ink and resets the heart
                    // colour. The colours match the ToggleInk cases for the same index; for
                    // example, 5 gives orange (1, 0.68, 0.22). Any index outside 0 to 5 leaves the
                    // colour as it was.
                    if(!bRainbowAvailable)
                    {
                        nCurrentInk = nPrevInk;
                        switch(nCurrentInk) // heart color
                        {
                            case 0:
                                FoxFire.GetComponent<ParticleSystem>().startColor = new Color(1, 1, 1);
                                break;
                            case 1:
                                FoxFire.GetComponent<ParticleSystem>().startColor = new Color(0, 1, 1, 1);
                                break;
                            case 2:
                                FoxFire.GetComponent<ParticleSystem>().startColor = new Color(1, 0, 0);
                                break;
                            case 3:
                                FoxFire.GetComponent<ParticleSystem>().startColor = new Color(1, 1, 0);
                                break;
                            case 4:
                                FoxFire.GetComponent<ParticleSystem>().startColor = new Color(0, 1, 0);
                                break;
                            case 5:
                                FoxFire.GetComponent<ParticleSystem>().startColor = new Color(1, 0.68f, 0.22f);
                                break;

                        }
                    }
                    // Saved once per finished stroke, under the "TotalStrokes" key.
                    Data.SaveData("TotalStrokes");
                }
                else if (remaining_ink > 0)//when mouseclick is maintained, 
                {
                    // Held frames add points only while the stroke has dot budget. Once
                    // remaining_ink reaches zero, the drag is ignored until release.
                    cursorPos.z = 0;
                    // Stack_DrawDots returns true when Curve holds points to place. Each one goes
                    // through checkTouch with bEnd false, so the 0.125 spacing rule applies.
                    if (cCurve.Stack_DrawDots(cursorPos, 2))
                    {
                        for (int i = 0; i < cCurve.Curve.GetLength(0); i++)
                        {
                            Vector3 pos = new Vector3(cCurve.Curve[i, 0], cCurve.Curve[i, 1], 0);
                            checkTouch(pos, cCurve.Curve[i, 2], cCurve.Curve[i, 3], false);
                        }
                    }
                }
            }
            // if mouseclick is down when the game start, 
            else if (Input.GetMouseButtonDown(0) && cursorPos.y < 2.5f && cursorPos.y > -19.5f)
            {
                // A rainbow stroke spends no ink count and starts no draw sound. Its slot is
                // created before its first point, and clearing bRainbowAvailable sends later
                // presses down the normal path. The eraser and play buttons are re-enabled here.
                if(bRainbow && bRainbowAvailable)
                {
                    if (!bLineDraw)
                    {
                        bLineDraw = true;
                    }
                    AddStroke();
                    remaining_ink = allowed_ink;
                    startdraw = true;

                    cursorPos.z = 0;
                    cCurve.Stack_DrawDots(cursorPos, 0); //store the status at x, y   
                    bRainbowAvailable = false;
                    bSelectedRainbow = false;
                    // After AddStroke this equals currentSlot; for example, with three earlier
                    // strokes both are 3.
                    nRainbowID = gStrokes.Count - 1;
                    eraser.isEnabled = true;
                    play.isEnabled = true;
                    selectEffect_1.SetActive(true);
                }
                else if (GetRemainingInk() > 0 && !bStrokeErase)
                {
                    // A normal stroke needs a count left for the selected ink and eraser mode off.
                    // The looping draw sound starts only if bLineDraw was false, and the release
                    // turns the loop off and clears bLineDraw.
                    if (!bLineDraw)
                    {
                        bLineDraw = true;
                        if (Global.isSFX)
                        {
                            Global.SFX.loop = true;
                            Global.SFX.clip = SoundManager.audioResource[26];
                            Global.SFX.Play();
                        }
                    }
                    // One ink count is spent per stroke, not per dot, and the stroke's dot budget
                    // is refilled from allowed_ink. AddStroke follows the first Stack_DrawDots
                    // call, but no DrawDot runs before it, because that first result is not passed
                    // to checkTouch.
                    RemoveInk();
                    remaining_ink = allowed_ink;
                    startdraw = true;

                    cursorPos.z = 0;
                    cCurve.Stack_DrawDots(cursorPos, 0); //store the status at x, y                    

                    // new stroke inserted                                                                              
                    AddStroke();
                }
            }
        }
    }
    /// <summary>
    /// currentSlot takes the count from before the add, so it indexes the new list; the first
    /// stroke gets slot 0. bCloneCount gains a matching false entry, which keeps it index-parallel
    /// with gStrokes. bStrokeStart makes the next DrawDot set up this stroke's LineRenderer, and
    /// bNewStroke makes DrawDot append that renderer instead of replacing one.
    /// </summary>
    void AddStroke()
    {
        bStrokeStart = true;

        // start drawing a stroke, so next drawndot belongs to a different group                                        
        currentSlot = gStrokes.Count;

        bCloneCount.Add(false);
        gStrokes.Add(new List<GameObject>());
        bNewStroke = true;
    }

    /// <summary>
    /// Runs once per physics step, so these updates follow the fixed timestep rather than the frame
    /// rate.
    /// </summary>
    void FixedUpdate()
    {
        Start_CamMove();
        RemainInk_Bar();
        GetStar();
        StartTimer();
        FollowFoxFire();
        CloneRemain();
    }

    /// <summary>
    /// Static: it reaches the player through the static Fox and spawns the pickup effect at col's
    /// position. Type 0 turns on the magnet, 1 turns on the shield and clears Player.bCrush, and 2
    /// flips vertical gravity. Any other type does nothing.
    /// </summary>
    public static void ToggleObject(int type, Transform col)
    {
        Player player = Fox.GetComponent<Player>();

        switch (type)
        {
            case 0:
                bMagnet = true;
                player.magnetEffect.SetActive(bMagnet);
                Instantiate(player.StarGetEffect, col.transform.position, Quaternion.identity);
                break;

            case 1:
                bShield = true;
                Player.bCrush = false;
                Player.bShieldAlive = true;
                player.shieldEffect.SetActive(bShield);
                Instantiate(player.KeyGetEffect, col.transform.position, Quaternion.identity);
                break;

            case 2:
                // Only y is negated and x becomes 0, so (0, -9.81) turns into (0, 9.81), and a
                // second pickup flips it back.
                Physics2D.gravity = new Vector2(0, -Physics2D.gravity.y);
                Instantiate(player.gravityGetEffect, col.transform.position, Quaternion.identity);
                ReverseGravityEffect();
                break;

            default:
                break;
        }
    }
    /// <summary>
    /// Called after the flip, so "Down" plays when the new gravity points down and "Up" when it
    /// points up. The prefab is loaded from Resources on every call.
    /// </summary>
    private static void ReverseGravityEffect()
    {
        GameObject gravityEffect = Instantiate(Resources.Load("Prefabs/GravityReverse")) as GameObject;
        if (Physics2D.gravity.y < 0)
        {
            gravityEffect.GetComponent<Animator>().SetTrigger("Down");
        }
        else
        {
            gravityEffect.GetComponent<Animator>().SetTrigger("Up");
        }
    }
    /// <summary>
    /// For indices 0 to 5 the switch does the same as ink_cnt[nCurrentInk]--. Both callers check
    /// the count is above zero first, so this path can't push it negative. The selection indicator
    /// is hidden once the last stroke of this ink is taken.
    /// </summary>
    private void RemoveInk()
    {
        switch (nCurrentInk)
        {
            case 0: ink_cnt[0]--; break;
            case 1: ink_cnt[1]--; break;
            case 2: ink_cnt[2]--; break;
            case 3: ink_cnt[3]--; break;
            case 4: ink_cnt[4]--; break;
            case 5: ink_cnt[5]--; break;
            default: break;
        }

        if (ink_cnt[nCurrentInk] <= 0)
            selectEffect_1.SetActive(false);
    }
    /// <summary>
    /// A dot is placed only while the stroke has budget, and only if the point is more than 0.125
    /// from the last placed dot or is an end point; each dot costs one unit of remaining_ink.
    /// prevPos carries over between strokes, so a new stroke's first point is measured against the
    /// previous stroke's last dot. Example: if allowed_ink were 40, a straight drag sampled every
    /// 0.13 units would place at most 40 dots, about 5 units long.
    /// </summary>
    void checkTouch(Vector3 pos, float scale, float opacity, bool bEnd)
    {
        if ((remaining_ink > 0 && (prevPos - pos).magnitude > 0.125f) || (remaining_ink > 0 && bEnd))
        {
            FoxFire.transform.position = pos;
            FoxFire.GetComponent<FoxfireParticle>().ToggleParticle(true);
            remaining_ink--;
            prevPos = pos;
            DrawDot(pos, bEnd);
        }
    }

    /// <summary>
    /// Spawns the prefab of the current ink and adds it to the current slot's group. Inks 0 to 2 go
    /// on layer 10 and inks 3 to 5 on layer 8. The stroke's first dot carries the stroke's
    /// LineRenderer, and later dots only add vertices to it.
    /// </summary>
    void DrawDot(Vector3 pos, bool bEnd)
    {
        // instantiate ink                                                                                              
        Transform ink_clone = Instantiate(ink[nCurrentInk], pos, Quaternion.identity);
        // The slot suffix, such as "_3", lets a dot's stroke be told from its name.
        ink_clone.name = ink_clone.name + "_" + currentSlot;

        if (nCurrentInk < 3)
            ink_clone.gameObject.layer = 10;
        else
            ink_clone.gameObject.layer = 8;
        // make sure of grouping by currentSlot                                                                         
        gStrokes[currentSlot].Add(ink_clone.gameObject);

        // At the first dot the group's count is 1, so the renderer gets one vertex at index 0, and
        // drawCount starts at 1.
        if (bStrokeStart)
        {
            gStrokes[currentSlot][0].GetComponent<SpriteRenderer>().enabled = true;
            bStrokeStart = false;
            ink_clone.GetComponent<LineRenderer>().enabled = true;
            // Appending keeps the renderer at index currentSlot only when StrokeRenderers already
            // holds exactly currentSlot entries. Otherwise the slot's existing entry is
            // overwritten.
            if (bNewStroke)
            {
                StrokeRenderers.Add(ink_clone.GetComponent<LineRenderer>());
            }
            else
            {
                StrokeRenderers[currentSlot] = ink_clone.GetComponent<LineRenderer>();
            }
            StrokeRenderers[currentSlot].sortingOrder = 16; // rendering ink above grid                                
            StrokeRenderers[currentSlot].SetVertexCount(gStrokes[currentSlot].Count);
            StrokeRenderers[currentSlot].SetPosition(gStrokes[currentSlot].Count - 1, pos);
            drawPos = pos;
            drawCount = 1;
        }

        // Line vertices are sparser than dots: one is added only more than 0.25 from the last
        // vertex, or at an end point. With dots 0.13 apart, every second dot becomes a vertex, at
        // 0.26. On a stroke's first dot the distance is zero, so this runs only if that dot is
        // also the end, giving two vertices at one point.
        if ((drawPos - pos).magnitude > 0.25f || bEnd)
        {
            drawCount++;
            StrokeRenderers[currentSlot].SetVertexCount(drawCount);
            StrokeRenderers[currentSlot].SetPosition(drawCount - 1, pos);
            drawPos = pos;
        }
    }
    /// <summary>
    /// Callers set Global.btnname before calling; it selects an ink or the eraser, and any other
    /// value only resets the buttons and recolours the fox fire. In camera modes the camera is
    /// toggled first.
    /// </summary>
    public void ToggleInk()
    {
        if (Global.nMode == Global.Mode.Game_Camera ||
            Global.nMode == Global.Mode.MapEditor_Play_Camera)
            ToggleCamera();

        // bCloneAdded is cleared here, so nCloneMax drops once per added clone, and only while the
        // rainbow is still available.
        if (bCloneAdded && bRainbowAvailable)
        {
            bCloneAdded = false;
            nCloneMax--;
        }

        // select eraser, interfere with normal ink selection                                                          
        if (bStrokeErase && Global.btnname != "ToggleGameEraser")
        {
            // Picking anything other than the eraser leaves eraser mode first, with the same steps
            // EraseClose uses.
            bStrokeErase = false;
            deleteBlack.GetComponent<Animator>().SetTrigger("Undelete");
            txt_Delete.from = 0.75f;
            txt_Delete.to = 0;
            txt_Delete.ResetToBeginning();
            txt_Delete.enabled = true;
            ShrinkStrokeSize();
        }

        // reset other ink buttons                                                                                      
        for (int i = 0; i < 6; i++)
        {
            // All six ink buttons and the eraser go back to normal, so only the button highlighted
            // below animates afterwards.
            buttons[i].GetComponent<TweenScale>().enabled = false;
            buttons[i].transform.localScale = new Vector3(1, 1, 1);
            buttons[i].transform.FindChild("Img_Cap").gameObject.SetActive(true);
            buttons[i].transform.FindChild("Particle").gameObject.SetActive(false);
            buttons[i].transform.FindChild("Shine").gameObject.SetActive(false);
            buttons[i].transform.FindChild("Shine").GetComponent<UISprite>().alpha = 0;
        }
        eraser.GetComponent<TweenScale>().enabled = false;
        eraser.transform.localScale = new Vector3(1, 1, 1);

        // The labels must match btnname exactly. ToggleInk_temp sets btnname from the pressed
        // object's name, and the eraser-off branch sets it from a Global.Ink name.
        switch (Global.btnname)
        {
            case "ToggleWhite":
                nCurrentInk = 0;
                // bDraw lets Update_Game accept drawing input, and InkSelectEffect needs
                // nCurrentInk set before it runs.
                bDraw = true;
                InkSelectEffect();
                selectEffect_1.GetComponent<UISprite>().color = new Color(1, 1, 1, 1);
                FoxFire.GetComponent<ParticleSystem>().startColor = new Color(1, 1, 1); // heart color                
                // Only the first tutorial object found is checked. White advances 1-1 or 1-2 at
                // phase 3, or 1-9 at phase 1.
                if (GameObject.Find("Tutorial_1-1(Clone)") != null)
                {
                    if (bTutorial && TutorialPanel.TutorialPhase == 3)
                    {
                        GameObject.Find("Tutorial_1-1(Clone)").GetComponent<TutorialPanel>().NextTutorial();
                    }
                }
                // for erase tutorial                                                                                       
                else if (GameObject.Find("Tutorial_1-2(Clone)") != null)
                {
                    if (bTutorial && TutorialPanel.TutorialPhase == 3)
                    {
                        GameObject.Find("Tutorial_1-2(Clone)").GetComponent<TutorialPanel>().NextTutorial();
                    }
                }
                // for ink tutorial                                                                                         
                else if (GameObject.Find("Tutorial_1-9(Clone)") != null)
                {
                    if (bTutorial && TutorialPanel.TutorialPhase == 1)
                    {
                        GameObject.Find("Tutorial_1-9(Clone)").GetComponent<TutorialPanel>().NextTutorial();
                    }
                }
                // Only the white pick shows the tutorial panel again, when it is hidden and not
                // finished.
                if (tutorialManager.Tuto_Object != null && !tutorialManager.Tuto_Object.activeInHierarchy
                    && !tutorialManager.Tuto_Object.GetComponent<TutorialPanel>().bTutorialEnd)
                    tutorialManager.Tuto_Object.SetActive(true);
                break;

            case "ToggleBlue":
                nCurrentInk = 1;
                bDraw = true;
                InkSelectEffect();
                selectEffect_1.GetComponent<UISprite>().color = new Color(0, 1, 1, 1);
                FoxFire.GetComponent<ParticleSystem>().startColor = new Color(0, 1, 1, 1); // heart color           
                break;

            case "ToggleRed":
                nCurrentInk = 2;
                bDraw = true;
                InkSelectEffect();
                selectEffect_1.GetComponent<UISprite>().color = new Color(1, 0, 0, 1);
                FoxFire.GetComponent<ParticleSystem>().startColor = new Color(1, 0, 0); // heart color               
                break;

            case "ToggleYellow":
                nCurrentInk = 3;
                bDraw = true;
                InkSelectEffect();
                selectEffect_1.GetComponent<UISprite>().color = new Color(1, 1, 0, 1);
                FoxFire.GetComponent<ParticleSystem>().startColor = new Color(1, 1, 0); // heart color               
                // for movable tutorial                                                                                     
                if (GameObject.Find("Tutorial_1-9(Clone)") != null)
                {
                    // Yellow also advances 1-9 at phase 1, so either white or yellow moves that
                    // step on.
                    if (bTutorial && TutorialPanel.TutorialPhase == 1)
                    {
                        GameObject.Find("Tutorial_1-9(Clone)").GetComponent<TutorialPanel>().NextTutorial();
                    }
                }
                break;

            case "ToggleGreen":
                nCurrentInk = 4;
                bDraw = true;
                InkSelectEffect();
                selectEffect_1.GetComponent<UISprite>().color = new Color(0, 1, 0, 1);
                FoxFire.GetComponent<ParticleSystem>().startColor = new Color(0, 1, 0); // heart color                 
                break;

            case "ToggleOrange":
                nCurrentInk = 5;
                bDraw = true;
                InkSelectEffect();
                selectEffect_1.GetComponent<UISprite>().color = new Color(1, 0.68f, 0.22f, 1);
                FoxFire.GetComponent<ParticleSystem>().startColor = new Color(1, 0.68f, 0.22f); // heart color          
                break;

            case "ToggleGameEraser":
                // The eraser button toggles: the first press enters eraser mode and the next press
                // leaves it.
                if (!bStrokeErase)
                {
                    // ink eraser mode                                                                            
                    deleteBlack.SetActive(true);
                    deleteBlack.GetComponent<Animator>().SetTrigger("Delete");
                    bStrokeErase = true;
                    txt_Delete.from = 0;
                    txt_Delete.to = 0.75f;
                    txt_Delete.GetComponent<TweenAlpha>().ResetToBeginning();
                    txt_Delete.GetComponent<TweenAlpha>().enabled = true;

                    // Strokes are enlarged while erasing and shrunk again on exit, and the
                    // selection indicator moves onto the eraser.
                    IncreaseStrokeSize();
                    eraser.GetComponent<TweenScale>().enabled = true; // eraser tween effect                       
                    selectEffect_1.SetActive(true);
                    selectEffect_1.transform.SetParent(eraser.transform);
                    selectEffect_1.GetComponent<UISprite>().color = new Color(1, 1, 1, 1);
                    selectEffect_1.transform.localPosition = new Vector3(0, 0, -1);
                    // for erase tutorial                                                                       
                    if (GameObject.Find("Tutorial_1-2(Clone)") != null)
                    {
                        // In tutorial 1-2, phase 1 advances on entering eraser mode, and phase 4
                        // hides the panel instead.
                        if (bTutorial && TutorialPanel.TutorialPhase == 1)
                        {
                            GameObject.Find("Tutorial_1-2(Clone)").GetComponent<TutorialPanel>().NextTutorial();
                        }
                        else if(bTutorial && TutorialPanel.TutorialPhase == 4)
                        {
                            tutorialManager.Tuto_Object.SetActive(false);
                        }
                    }
                    else if (tutorialManager.Tuto_Object != null && !tutorialManager.Tuto_Object.GetComponent<TutorialPanel>().bTutorialEnd)
                    {
                        // Outside tutorial 1-2, an unfinished tutorial panel flips its visibility
                        // each time eraser mode is entered.
                        tutorialManager.Tuto_Object.SetActive(!tutorialManager.Tuto_Object.activeInHierarchy);
                    }
                }
                else
                {
                    // On exit, the panel flips again only in tutorial 1-2 at phase 4, or for an
                    // unfinished tutorial outside 1-2.
                    if (tutorialManager.Tuto_Object != null)
                    {
                        if (GameObject.Find("Tutorial_1-2(Clone)") != null)
                        {
                            if (bTutorial && TutorialPanel.TutorialPhase == 4)
                            {
                                tutorialManager.Tuto_Object.SetActive(!tutorialManager.Tuto_Object.activeInHierarchy);
                            }
                        }
                        else if (!tutorialManager.Tuto_Object.GetComponent<TutorialPanel>().bTutorialEnd)
                            tutorialManager.Tuto_Object.SetActive(!tutorialManager.Tuto_Object.activeInHierarchy);
                    }
                    // eraser mode off                                                                             
                    bStrokeErase = false;
                    deleteBlack.GetComponent<Animator>().SetTrigger("Undelete");
                    txt_Delete.from = 0.75f;
                    txt_Delete.to = 0;
                    txt_Delete.ResetToBeginning();
                    txt_Delete.enabled = true;
                    ShrinkStrokeSize();

                    // reselect recent current ink                                                                 
                    Global.Ink currentInk = (Global.Ink)nCurrentInk;
                    // The current ink is reselected by casting nCurrentInk to Global.Ink and
                    // calling ToggleInk again with that name. bStrokeErase is already false, so
                    // the nested call skips the eraser exit and runs a normal ink case. With no
                    // strokes left for that ink, only the indicator is hidden.
                    if (ink_cnt[nCurrentInk] > 0)
                    {
                        Global.btnname = currentInk.ToString();
                        ToggleInk();
                    }
                    else // remove ink effect if none left on the selected ink                                       
                    {
                        selectEffect_1.SetActive(false);
                    }
                }
                break;

            default:
                break;
        }
        // Runs after every call, including the nested reselect, so it runs twice when the eraser
        // is turned off.
        FoxFireColor();
    }

    /// <summary>
    /// Highlights the button at nCurrentInk and reparents the shared indicator onto it at local z
    /// -1, in front of the button.
    /// </summary>
    void InkSelectEffect()
    {
        buttons[nCurrentInk].GetComponent<TweenScale>().enabled = true;
        buttons[nCurrentInk].transform.FindChild("Img_Cap").gameObject.SetActive(false);
        buttons[nCurrentInk].transform.FindChild("Particle").gameObject.SetActive(true);
        buttons[nCurrentInk].transform.FindChild("Shine").gameObject.SetActive(true);
        buttons[nCurrentInk].transform.FindChild("Shine").GetComponent<TweenAlpha>().ResetToBeginning();
        buttons[nCurrentInk].transform.FindChild("Shine").GetComponent<TweenAlpha>().enabled = true;

        // selected ink indicator trigger                                                                               
        selectEffect_1.SetActive(true);
        selectEffect_1.transform.SetParent(buttons[nCurrentInk].transform);
        selectEffect_1.transform.localPosition = new Vector3(0, 0, -1);
    }
    /// <summary>
    /// Does nothing unless eraser mode is on. Otherwise it leaves eraser mode like the eraser-off
    /// branch of ToggleInk, minus the tutorial panel handling. Play and both restarts call it
    /// first.
    /// </summary>
    void EraseClose()
    {
        if (bStrokeErase)
        {
            // eraser mode off                                                                         
            bStrokeErase = false;
            deleteBlack.GetComponent<Animator>().SetTrigger("Undelete");
            txt_Delete.from = 0.75f;
            txt_Delete.to = 0;
            txt_Delete.ResetToBeginning();
            txt_Delete.enabled = true;
            ShrinkStrokeSize();

            // reselect recent current ink                                                                 
            Global.Ink currentInk = (Global.Ink)nCurrentInk;
            if (ink_cnt[nCurrentInk] > 0)
            {
                Global.btnname = currentInk.ToString();
                ToggleInk();
            }
            else // remove ink effect if none left on the selected ink                                   
            {
                selectEffect_1.SetActive(false);
            }
        }
    }

    //INK BUttons
    public void ToggleInk_temp(GameObject pressed)
    {
        // The pressed object's name becomes the case label, so ink button objects must be named
        // like "ToggleRed".
        Global.btnname = pressed.gameObject.name;
        ToggleInk();

        // Picking any button closes an open rainbow menu, clears bRainbow and turns drawing back
        // on.
        if (rainbowOpen == true)
        {
            bRainbow = false;
            rainbowOpen = false;
            bDraw = true;
            rainbowButtons.GetComponent<Animator>().SetTrigger("close");
        }
    }

    /// <summary>
    /// bGameStart is set only after a one-second wait. Until then Update still sends frames to
    /// Update_Game, and the check stops a second queued Play from posing the fox twice.
    /// </summary>
    IEnumerator Play()
    {
        // camera positioning                                                                                           
        CameraMove(false);

        yield return new WaitForSeconds(1f);
        if (!bGameStart)
        {
            bGameStart = true;
            Fox.GetComponent<Player>().FoxTransformPose();
        }
    }

    /// <summary>
    /// Only works in the draw phase. It hides draw UI, menu buttons, hints and selection effects,
    /// ends any tutorial, and starts Play.
    /// </summary>
    public void TogglePlay()
    {
        EraseClose();

        if (!bGameStart)
        {
            // game mode on                                                                                             
            play.GetComponent<ButtonSFX>().OnClick();

            // everyplay record                                                                                             
            if (Global.isRecording)
            {
                // Recording starts here only when Global.isRecording is set.
                Everyplay.StartRecording();
            }

            // tutorial UI                                                                                                  
            if (bTutorial)
            {

                tutorialManager.TutorialPlay();
            }

            playPhase.SetActive(true);
            ShrinkStrokeSize();
            // Cross-fades the draw UI from 1 to 0 and the play UI from 0 to 1, the play UI over
            // 0.5 seconds.
            drawPhase.GetComponent<TweenAlpha>().from = 1;
            drawPhase.GetComponent<TweenAlpha>().to = 0;
            drawPhase.GetComponent<TweenAlpha>().ResetToBeginning();
            drawPhase.GetComponent<TweenAlpha>().enabled = true;
            playPhase.GetComponent<TweenAlpha>().from = 0;
            playPhase.GetComponent<TweenAlpha>().to = 1;
            playPhase.GetComponent<TweenAlpha>().duration = 0.5f;
            playPhase.GetComponent<TweenAlpha>().ResetToBeginning();
            playPhase.GetComponent<TweenAlpha>().enabled = true;

            // remove menu buttons                                                                                          
            for (int i = 0; i < menuButtons.Length; i++)
            {
                // Menu buttons stay disabled during play; nothing shown here turns them back on.
                menuButtons[i].GetComponent<UIButton>().enabled = false;
            }

            // remove ink selection 2D effect                                                                               
            for (int i = 0; i < 6; i++)
            {
                buttons[i].transform.FindChild("Particle").gameObject.SetActive(false);
            }
            selectEffect_1.SetActive(false);
            selectEffect_2.SetActive(false);
            selectEffect_3.SetActive(false);
            selectEffect_4.SetActive(false);

            hintImage.gameObject.SetActive(false);
            hintBlack.gameObject.SetActive(false);
            GuideImage.gameObject.SetActive(false);

            // force to end tutorial                                                                                    
            if (tutorialManager.Tuto_Object != null && !tutorialManager.Tuto_Object.GetComponent<TutorialPanel>().bTutorialEnd)
            {
                // A tutorial that is not finished is ended so it cannot stay open during play.
                tutorialManager.Tuto_Object.GetComponent<TutorialPanel>().End();
            }

            StartCoroutine(Play());
        }
    }

    public void DrawUIHide()
    {
        drawPhase.SetActive(false);
    }

    /// <summary>
    /// Called from FixedUpdate, and only in the scene named "GameScene" after play starts. When the
    /// countdown reaches zero, the fox's body is woken and the timer restarts at 0.1. Example: with
    /// a 0.02 second step, WakeUp runs every fifth step.
    /// </summary>
    void StartTimer()
    {
        Scene scene = SceneManager.GetActiveScene();
        if (bGameStart && scene.name == "GameScene")
        {
            if (time >= 0)
            {
                time -= Time.deltaTime;
                if (time <= 0)
                {
                    Fox.GetComponent<Rigidbody2D>().WakeUp();
                    time = 0.1f;
                }
            }
        }
    }

    /// <summary>
    /// Disables both button sets, saves under "TotalFreshRetries", fades to black over fadeDuration
    /// and freezes the fox. After the wait it resets the black tween, resets the map, and then
    /// removes every stroke.
    /// </summary>
    IEnumerator StartRestart_Fresh()
    {
        bRetrying = true;
        for (int i = 0; i < menuButtons.Length; i++)
        {
            menuButtons[i].GetComponent<UIButton>().enabled = false;
        }

        for (int i = 0; i < playButtons.Length; i++)
        {
            playButtons[i].GetComponent<UIButton>().enabled = false;
        }

        Data.SaveData("TotalFreshRetries");

        // The fox becomes kinematic with zero velocity, so it cannot move while the screen fades.
        TweenAlpha.Begin(fade.gameObject, fadeDuration, 1);
        Fox.GetComponent<Rigidbody2D>().isKinematic = true;
        Fox.GetComponent<Rigidbody2D>().velocity = new Vector2(0, 0);
        yield return new WaitForSeconds(fadeDuration);
        black.ResetToBeginning();
        ResetMap();
        ClearStrokes();
    }

    /// <summary>
    /// Same sequence as the fresh restart, but it saves under "TotalDirtyRetries", keeps the drawn
    /// strokes and resets every bCloneCount flag to false before ResetMap.
    /// </summary>
    IEnumerator StartRestart_Dirty()
    {
        bRetrying = true;
        for (int i = 0; i < menuButtons.Length; i++)
        {
            menuButtons[i].GetComponent<UIButton>().enabled = false;
        }

        for (int i = 0; i < playButtons.Length; i++)
        {
            playButtons[i].GetComponent<UIButton>().enabled = false;
        }

        Data.SaveData("TotalDirtyRetries");

        TweenAlpha.Begin(fade.gameObject, fadeDuration, 1);
        Fox.GetComponent<Rigidbody2D>().isKinematic = true;
        Fox.GetComponent<Rigidbody2D>().velocity = new Vector2(0, 0);
        yield return new WaitForSeconds(fadeDuration);
        black.ResetToBeginning();
        for (int i = 0; i < bCloneCount.Count; i++)
            bCloneCount[i] = false;
        ResetMap();
    }

    /// <summary>
    /// Time.timeScale is reset to 1 first because WaitForSeconds runs on scaled time, and the
    /// restart coroutine would never resume while the game is paused.
    /// </summary>
    public void Restart_Fresh()
    {
        Time.timeScale = 1;

        EraseClose();

        // checkbox for UI                                                                                              
        if (bCheckedRetry)
        {
            // When bCheckedRetry is set, the fresh choice is recorded and all six retry checkbox
            // parents are shown again.
            bRestartFresh = true;

            selectRetry = false;
            retryModeCheck_Clear.transform.parent.gameObject.SetActive(true);
            retryModeCheck_Fail.transform.parent.gameObject.SetActive(true);
            retryModeCheck_Menu.transform.parent.gameObject.SetActive(true);
            retryModeCheck_Clear_MapEditor.transform.parent.gameObject.SetActive(true);
            retryModeCheck_Fail_MapEditor.transform.parent.gameObject.SetActive(true);
            retryModeCheck_Menu_MapEditor.transform.parent.gameObject.SetActive(true);

        }

        // A restart needs infinite stamina, stamina above zero, or custom map play. Otherwise only
        // the lack-of-stamina popup opens and nothing is reset.
        if (Data.pData.IsInfStamina() || Data.pData.GetStamina() > 0 || Global.nMode == Global.Mode.CustomMap_Play)
        {
            StartCoroutine(StartRestart_Fresh());
        }
        else
        {
            // failed warning                                                                                       
            popupManager.LackStaminaPopup();
        }
    }

    /// <summary>
    /// Same as Restart_Fresh except that it sets bRestartDirty and starts the restart that keeps
    /// strokes.
    /// </summary>
    public void Restart_Dirty()
    {
        Time.timeScale = 1;

        EraseClose();

        // checkbox for UI                                                                                              
        if (bCheckedRetry)
        {
            bRestartDirty = true;

            selectRetry = false;
            retryModeCheck_Clear.transform.parent.gameObject.SetActive(true);
            retryModeCheck_Fail.transform.parent.gameObject.SetActive(true);
            retryModeCheck_Menu.transform.parent.gameObject.SetActive(true);
            retryModeCheck_Clear_MapEditor.transform.parent.gameObject.SetActive(true);
            retryModeCheck_Fail_MapEditor.transform.parent.gameObject.SetActive(true);
            retryModeCheck_Menu_MapEditor.transform.parent.gameObject.SetActive(true);
        }

        if (Data.pData.IsInfStamina() || Data.pData.GetStamina() > 0 || Global.nMode == Global.Mode.CustomMap_Play)
        {
            StartCoroutine(StartRestart_Dirty());
        }
        else
        {
            // failed warning                                                                                       
            popupManager.LackStaminaPopup();
        }
    }
}
