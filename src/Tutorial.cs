/*
 * Runs the tutorial of the tutorial stages (Global.bIsTutorial) in GameScene. StartTutorial opens
 * the "PopupTutorial" popup and, for the stages that have one, the Tutorial_<c>-<l> panel that
 * TutorialPanel drives step by step; buttons are the in-game menu buttons the panel unlocks.
 * It also shows the hint tutorial the first time the hint button is pressed.
 */
using UnityEngine;

public class Tutorial : MonoBehaviour
{
    public UIButton[] buttons = new UIButton[13];
    public UIGrid menuButtonsGrid;
    public bool bAnimationTuto = false;

    // The current stage's panel; null when the stage has none
    public GameObject Tuto_Object { get; private set; }

    TutorialPanel panel;
    GameObject popupTutorial;

    public void StartTutorial()
    {
        string stage = Global.selectedChapter + "-" + Global.selectedLevel;

        switch (stage)
        {
            // the stages TutorialPanel knows
            case "1-1":
            case "1-2":
            case "1-3":
            case "1-4":
            case "1-7":
            case "1-9":
            case "2-5":
                // The panel enables the buttons as its steps need them
                for (int i = 0; i < buttons.Length; i++)
                {
                    buttons[i].enabled = false;
                    buttons[i].defaultColor = new Color(1f, 1f, 1f, 0.25f);
                }

                Tuto_Object = Instantiate(Resources.Load<GameObject>("Prefabs/Tutorial/Tutorial_" + stage));
                Tuto_Object.transform.SetParent(GameObject.Find("UI_Camera").transform);
                Tuto_Object.transform.localPosition = new Vector3(0, 0, 0);
                Tuto_Object.transform.localScale = new Vector3(1, 1, 1);
                panel = Tuto_Object.GetComponent<TutorialPanel>();
                break;
        }

        // GameEngine finds it on the popup stack by this name
        popupTutorial = Instantiate(Resources.Load<GameObject>("Prefabs/Popups/PopupTutorial"));
        popupTutorial.name = "PopupTutorial";
        popupTutorial.transform.SetParent(GameObject.Find("UI_Camera").transform);
        popupTutorial.transform.localPosition = new Vector3(0, 0, 0);
        popupTutorial.transform.localScale = new Vector3(1, 1, 1);
        EventDelegate.Add(popupTutorial.transform.FindChild("btn_Close").GetComponent<UIButton>().onClick, delegate
        {
            Close();
        });

        GameEngine.loadedObjects.Add(popupTutorial);
    }

    // Play pressed: the step waiting for it is done
    public void TutorialPlay()
    {
        if (panel != null && !panel.bTutorialEnd)
            panel.NextTutorial();
    }

    // Retry: the stage plays on without the panel
    public void Restart()
    {
        if (panel != null && !panel.bTutorialEnd)
            panel.End();
    }

    public void Close()
    {
        GameEngine.engine.Back(popupTutorial);

        // Without a panel nothing else turns drawing on
        if (Tuto_Object == null)
            GameEngine.engine.bDraw = true;
    }

    public void HintTutorial()
    {
        GameObject popup = Instantiate(Resources.Load<GameObject>("Prefabs/Popups/HintTutorial"));
        popup.transform.SetParent(GameObject.Find("UI_Camera").transform);
        popup.transform.localPosition = new Vector3(0, 0, 0);
        popup.transform.localScale = new Vector3(1, 1, 1);
        EventDelegate.Add(popup.transform.FindChild("btn_Close").GetComponent<UIButton>().onClick, delegate
        {
            HintTutoClose(popup);
        });

        GameEngine.loadedObjects.Add(popup);
        GameEngine.engine.bDraw = false;
    }

    public void HintTutoClose(GameObject popup)
    {
        GameEngine.engine.Back(popup);

        Global.bIsFirstHint = true;
        PlayerPrefs.SetString("HintTutorial", Global.bIsFirstHint.ToString());
    }
}
