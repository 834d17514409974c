/*
 * Shows a localised update notice with three buttons wired in Start: the image opens the map
 * editor mode, "do not ask" toggles a persisted flag, and close starts the challenge tutorial.
 */
using UnityEngine;

public class UpdateNoticePopup : MonoBehaviour
{
    public UILabel Title;
    public UILabel Descript_1;
    public UILabel Descript_2;
    public UILabel Descript_3;
    public UILabel DoNotAskAgain;
    public UIButton CloseButton;
    public UIButton DoNotAsk;
    public UIButton NoticeImage;
    void Start() 
    {
        Title.bitmapFont = Global.Fonts[Global.Language - 1];
        Title.text = Global.Strings[19][29];

        Descript_2.bitmapFont = Global.Fonts[Global.Language - 1];
        Descript_2.text = Global.Strings[19][28];

        Descript_3.bitmapFont = Global.Fonts[Global.Language - 1];
        Descript_3.text = Global.Strings[0][88];

        DoNotAskAgain.bitmapFont = Global.Fonts[Global.Language - 1];
        DoNotAskAgain.text = Global.Strings[0][61];

        // Closes first, then switches mode using the "btn_MapEditor" object.
        EventDelegate.Add(NoticeImage.onClick, delegate () {
            Close();
            MainScene.mainScene.ChangeGameMode(GameObject.Find("btn_MapEditor"));
        });

        EventDelegate.Add(DoNotAsk.onClick, delegate () {
            DoNotAskToday();
        });

        EventDelegate.Add(CloseButton.onClick, delegate() {
            Close();
            GameObject.Find("MainScene").GetComponent<MainScene>().StartChallengeTutorial();
        });
    }

    /// <summary>
    /// Toggles `Global.bDoNotAsk`, mirrors it on the "Check" child and stores it as text.
    /// </summary>
    public void DoNotAskToday()
    {
        Global.bDoNotAsk = !Global.bDoNotAsk;
        DoNotAsk.transform.FindChild("Check").gameObject.SetActive(Global.bDoNotAsk);
        PlayerPrefs.SetString("DoNotAsk", Global.bDoNotAsk.ToString());
    }

    public void Close()
    {
        // Assumes this popup is the last entry in `Global.loadedObjects` and removes that entry
        // before destroying itself.
        Global.loadedObjects.RemoveAt(Global.loadedObjects.Count - 1);
        Destroy(this.gameObject);
    }
}
