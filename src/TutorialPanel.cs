/*
 * Runs a step-by-step tutorial overlay. Start finds the scene's GameEngine and Tutorial manager,
 * maps the panel's clone name to an offset into `Global.Strings[16]`, fills the labels and shows
 * phase 0. NextTutorial hides the current step and advances the static TutorialPhase, then shows
 * the next step or calls End. Tutorial enables or dims specific manager buttons per chapter, level
 * and phase, with alpha 0.25 for dimmed and 1 for full. End releases every button, hides the panel
 * and lets drawing resume.
 */
using UnityEngine;

public class TutorialPanel : MonoBehaviour 
{
    GameEngine engine;
    Tutorial tuto;
    /// <summary>
    /// One object per phase, shown one at a time. The array length sets the number of phases.
    /// </summary>
    public GameObject[] Tutorials;
    public UILabel[] Tutorial_text;
    /// <summary>
    /// Offset of this panel's first label text in `Global.Strings[16]`.
    /// </summary>
    int TutorialNum;
    /// <summary>
    /// Set by End once the last phase passes or the tutorial ends early.
    /// </summary>
    public bool bTutorialEnd = false;

    void Start()
    {
        bTutorialEnd = false;
        TutorialPhase = 0;
        engine = GameObject.Find("GameEngine").GetComponent<GameEngine>();
        tuto = GameObject.Find("TutorialManager").GetComponent<Tutorial>();

        // Names carry the "(Clone)" suffix Unity adds on Instantiate. A name not listed leaves
        // TutorialNum at 0.
        switch(gameObject.name)
        {
            case "Tutorial_1-1(Clone)":
                TutorialNum = 1;
                break;
			case "Tutorial_1-2(Clone)":
                TutorialNum = 8;                      
                break;
			case "Tutorial_1-3(Clone)":
                TutorialNum = 13;
                break;
			case "Tutorial_1-4(Clone)":
                TutorialNum = 16;	
                break;
			case "Tutorial_1-7(Clone)":
                TutorialNum = 19;	
                break;
			case "Tutorial_1-9(Clone)":
                TutorialNum = 21;	
                break;
            case "Tutorial_2-5(Clone)":
                TutorialNum = 23;	
                break;
        }

        // Label i gets `Global.Strings[16][i+TutorialNum]`, so for 1-2 label 0 shows entry 8 and
        // label 1 shows entry 9. The font index is Language − 1, so Language counts from 1.
        for (int i = 0; i < Tutorial_text.Length; i++)
        {
            Tutorial_text[i].bitmapFont = Global.Fonts[Global.Language - 1];
            Tutorial_text[i].text = Global.Strings[16][(i+TutorialNum)];
        }

        TutorialPhase = 0;
        Tutorial();
    }

    /// <summary>
    /// Hides the current step before incrementing. With 5 steps, phase 4 becomes 5 and End runs.
    /// </summary>
    public void NextTutorial()
    {
        Tutorials[TutorialPhase].SetActive(false);
        TutorialPhase++;
        if (TutorialPhase < Tutorials.Length)
        {
            Tutorial();
        }
        else if(TutorialPhase >= Tutorials.Length)
        {
            End();
        }
    }

    /// <summary>
    /// Shows the current phase's object and then applies button changes keyed on
    /// `Global.selectedChapter` and `selectedLevel`, not on TutorialNum.
    /// </summary>
    void Tutorial()
    {
        Tutorials[TutorialPhase].SetActive(true);

        if(Global.selectedChapter == 1)
        {
            if(Global.selectedLevel == 1)
            {
                if(TutorialPhase == 3)
                {
                    tuto.buttons[5].enabled = true;
                    tuto.buttons[5].defaultColor = new Color(1f, 1f, 1f, 1f);
                }
                else if(TutorialPhase == 6)
                {
                    tuto.buttons[0].enabled = true;
                    tuto.buttons[0].defaultColor = new Color(1f, 1f, 1f, 1f);
                }
            }
            else if(Global.selectedLevel == 2)
            {
                if (TutorialPhase == 1)
                {
                    tuto.buttons[11].enabled = true; //Skip Tutorial(Cross Button)
                    tuto.buttons[11].defaultColor = new Color(1f, 1f, 1f, 1f);
                }
                else if (TutorialPhase == 2)
                {
                    // Disables skip and hides the delete label during phase 2. Phase 3 re-enables
                    // skip, and phase 4 brings the label back.
                    tuto.buttons[11].enabled = false; //Skip Tutorial(Cross Button)
                    tuto.buttons[11].defaultColor = new Color(1f, 1f, 1f, 0.25f);
                    engine.txt_Delete.gameObject.SetActive(false);
                }
                else if (TutorialPhase == 3)
                {
                    tuto.buttons[11].enabled = true; //Skip Tutorial(Cross Button)
                    tuto.buttons[11].defaultColor = new Color(1f, 1f, 1f, 1f);
                    tuto.buttons[5].enabled = true;
                    tuto.buttons[5].defaultColor = new Color(1f, 1f, 1f, 1f);
                }
                else if (TutorialPhase == 4)
                {
                    engine.txt_Delete.gameObject.SetActive(true);
                    for (int i = 0; i < tuto.buttons.Length; ++i)
                    {
                        tuto.buttons[i].enabled = true;
                        tuto.buttons[i].defaultColor = new Color(1f, 1f, 1f, 1f);
                    }
                }
            }
            else if (Global.selectedLevel == 3)
            {
                // In levels 3 and 4, phases 0 and 1 change only the colour of button 5, not
                // whether it is enabled.
                if (TutorialPhase == 0)
                {
                    tuto.buttons[5].defaultColor = new Color(1f, 1f, 1f, 1f);
                }
                else if (TutorialPhase == 1)
                {
                    tuto.buttons[5].defaultColor = new Color(1f, 1f, 1f, 0.25f);
                }
                else if (TutorialPhase == 2)
                {
                    for (int i = 0; i < tuto.buttons.Length; ++i)
                    {
                        tuto.buttons[i].enabled = true;
                        tuto.buttons[i].defaultColor = new Color(1f, 1f, 1f, 1f);
                    }
                    // Once every button is released, ink is toggled to hand control back.
                    engine.ToggleInk();
                }
            }
            else if (Global.selectedLevel == 4)
            {
                if (TutorialPhase == 0)
                {
                    tuto.buttons[5].defaultColor = new Color(1f, 1f, 1f, 1f);
                }
                else if (TutorialPhase == 1)
                {
                    tuto.buttons[5].defaultColor = new Color(1f, 1f, 1f, 0.25f);
                }
                else if (TutorialPhase == 2)
                {
                    for (int i = 0; i < tuto.buttons.Length; ++i)
                    {
                        tuto.buttons[i].enabled = true;
                        tuto.buttons[i].defaultColor = new Color(1f, 1f, 1f, 1f);
                    }
                    engine.ToggleInk();
                }
            }
            else if(Global.selectedLevel == 7)
            {
                switch (TutorialPhase)
                {
                    case 1:
                        tuto.buttons[3].enabled = true;
                        tuto.buttons[3].defaultColor = new Color(1f, 1f, 1f, 1f);
                        break;
                }
            } 
            else if(Global.selectedLevel == 9)
            {
                switch (TutorialPhase)
                {
                    case 0:
                        tuto.buttons[5].defaultColor = new Color(1f, 1f, 1f, 1f);
                        tuto.buttons[8].defaultColor = new Color(1f, 1f, 1f, 1f);
                        break;
                    case 1:
                        // Level 9 brightens buttons 5 and 8 in phase 0 and only makes them
                        // clickable in phase 1.
                        tuto.buttons[5].enabled = true;
                        tuto.buttons[8].enabled = true;
                        break;
                }
            }
        }
        else if(Global.selectedChapter == 2)
        {
            if(Global.selectedLevel == 5)
            {
                switch (TutorialPhase)
                {
                    case 0:
                        tuto.buttons[12].defaultColor = new Color(1f, 1f, 1f, 1f);
                        break;
                    case 1:
                        tuto.buttons[12].defaultColor = new Color(1f, 1f, 1f, 0.25f);
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Re-enables every manager button however far the tutorial got. It deactivates the panel
    /// without destroying it and toggles ink for levels 1-7 and 2-5, whose phase steps never call
    /// ToggleInk.
    /// </summary>
    public void End()
    {
        bTutorialEnd = true;

        //To enable Inks, star, GoalPortal
        for (int i = 0; i < tuto.buttons.Length; i++)
        {
            tuto.buttons[i].enabled = true;
            tuto.buttons[i].defaultColor = new Color(1f, 1f, 1f, 1f);
        }

        this.gameObject.SetActive(false);

        if(Global.selectedChapter == 1)
        {
            if (Global.selectedLevel == 7) { engine.ToggleInk(); }
        }
        else if(Global.selectedChapter == 2)
        {
            if (Global.selectedLevel == 5)
                engine.ToggleInk();
        }

        //Draw Resume
        engine.bDraw = true;
    }

    /// <summary>
    /// Static, so all panels share it and other classes can read it. Start resets it to 0.
    /// </summary>
    public static int TutorialPhase = 0;
}
