/*
 * Shows a paged help popup for one game object. Start sets the label fonts and fills the popup for
 * one default button. Tutorial fills the pages for a pressed button, chosen by that button's name,
 * and PreviousButton and NextButton step through those pages while ArrowIndicate shows or hides
 * the arrows. totalPage and currentPage are the state these methods share. TutorialText must be at
 * least as long as TutorialImage, because the loops run to TutorialImage.Length and index both
 * arrays. ClosePopup hands closing to the game engine in GameScene and otherwise fades and hides
 * the popup itself.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using System.Collections.Generic;
public class ObjectTutorial : MonoBehaviour {
    public GameObject[] Buttons;
    public GameObject img_Selected;
    public UIButton btn_Close;
    public UISprite[] TutorialImage;
    public UILabel[] TutorialText;
    public GameObject nextButton_Right;
    public GameObject nextButton_Left;
    /// <summary>
    /// Holds the index of the last page, not a count: 0 means one page and 2 means three.
    /// </summary>
    int totalPage;
    /// <summary>
    /// Holds the 0-based index of the page now shown.
    /// </summary>
    int currentPage;

    // Use this for initialization
    void Start () {
        // Global.Language is treated as 1-based, so language 1 picks Fonts[0]. Only the first four
        // labels get this font.
        TutorialText[0].bitmapFont = Global.Fonts[Global.Language - 1];
        TutorialText[1].bitmapFont = Global.Fonts[Global.Language - 1];
        TutorialText[2].bitmapFont = Global.Fonts[Global.Language - 1];
        TutorialText[3].bitmapFont = Global.Fonts[Global.Language - 1];
        // Fills the popup with the entry for Buttons[16] so that it opens with content.
        Tutorial(Buttons[16]);
    }

	/// <summary>
	/// Resets paging to page 0 and hides both arrows before the switch. Only the multi-page entries
	/// turn the right arrow back on, so a single-page entry shows no arrows.
	/// </summary>
	public void Tutorial(GameObject pressed)
    {
        totalPage = 0;
        currentPage = 0;
        nextButton_Right.SetActive(false);
        nextButton_Left.SetActive(false);
        TutorialImage[0].gameObject.SetActive(true);
        TutorialText[0].gameObject.SetActive(true);
        for (int i = 1; i < TutorialImage.Length; i++)
        {
            TutorialImage[i].gameObject.SetActive(false);
            TutorialText[i].gameObject.SetActive(false);
        }
        // Reparenting with unit scale and zero local position places the selection marker on the
        // pressed button.
        img_Selected.transform.SetParent(pressed.transform);
        img_Selected.transform.localScale = Vector3.one;
        img_Selected.transform.localPosition = Vector3.zero;
        // A name not listed here falls to default and leaves page 0 with the sprite and text it
        // last had.
        switch(pressed.name)
        {
            case ("Spike"):
                // Sets up two pages, index 0 and index 1, so the right arrow starts out visible.
                totalPage = 1;
                currentPage = 0;
                nextButton_Right.SetActive(true);
                TutorialImage[0].spriteName = "Tuto_Thorn1";
                TutorialImage[1].spriteName = "Tuto_Thorn2";
                TutorialText[0].text = Global.Strings[5][5];
                TutorialText[1].text = Global.Strings[5][6];
                break;
            case ("StarKey"):
                TutorialImage[0].spriteName = "Tuto_StarKey";
                TutorialText[0].text = Global.Strings[5][7];
                break;
            case ("Marimo"):
                TutorialImage[0].spriteName = "Tuto_Marimo";
                TutorialText[0].text = Global.Strings[5][9];
                break;
            case ("Wormhole"):
                TutorialImage[0].spriteName = "Tuto_Wormhole";
                TutorialText[0].text = Global.Strings[5][10];
                break;
            case ("Magnet"):
                TutorialImage[0].spriteName = "Tuto_MagnetItem";
                TutorialText[0].text = Global.Strings[5][12];
                break;
            case ("Shield"):
                TutorialImage[0].spriteName = "Tuto_ShieldItem";
                TutorialText[0].text = Global.Strings[5][14];
                break;
            case ("Gravity"):
                TutorialImage[0].spriteName = "Tuto_GravityReverseItem";
                TutorialText[0].text = Global.Strings[5][15];
                break;
            case ("Blackhole"):
                TutorialImage[0].spriteName = "Tuto_Blackhole";
                TutorialText[0].text = Global.Strings[5][17];
                break;
            case ("WaterJet"):
                TutorialImage[0].spriteName = "Tuto_UnderWater2";
                TutorialText[0].text = Global.Strings[5][19];
                break;
            case ("BlueWaterOrb"):
                TutorialImage[0].spriteName = "Tuto_BlueWaterOrb";
                TutorialText[0].text = Global.Strings[5][20];
                break;
            case ("GreenWaterOrb"):
                TutorialImage[0].spriteName = "Tuto_GreenWaterOrb";
                TutorialText[0].text = Global.Strings[5][21];
                break;
            case ("SuperChargedStar"):
                TutorialImage[0].spriteName = "Tuto_RedStar2";
                TutorialText[0].text = Global.Strings[5][23];
                break;
            case ("LightOrb"):
                totalPage = 1;
                currentPage = 0;
                nextButton_Right.SetActive(true);
                TutorialImage[0].spriteName = "Tuto_BlackStar1";
                TutorialImage[1].spriteName = "Tuto_BlackStar2";
                TutorialText[0].text = Global.Strings[5][24];
                TutorialText[1].text = Global.Strings[5][25];
                break;
            case ("WhiteBar"):
                TutorialImage[0].spriteName = "Tuto_WhiteBar";
                TutorialText[0].text = Global.Strings[5][26];
                break;
            case ("YellowBar"):
                TutorialImage[0].spriteName = "Tuto_YellowBar";
                TutorialText[0].text = Global.Strings[5][27];
                break;
            case ("MagicStone"):
                TutorialImage[0].spriteName = "Tuto_BarSwitch";
                TutorialText[0].text = Global.Strings[5][28];
                break;
            case ("White"):
                TutorialImage[0].spriteName = "Tuto_WhiteInk";
                TutorialText[0].text = Global.Strings[19][109];
                break;
            case ("Blue"):
                TutorialImage[0].spriteName = "Tuto_BlueInk";
                TutorialText[0].text = Global.Strings[5][8];
                break;
            case ("Red"):
                TutorialImage[0].spriteName = "Tuto_RedInk";
                TutorialText[0].text = Global.Strings[5][11];
                break;
            case ("Yellow"):
                // Sets up three pages, index 0 to index 2.
                totalPage = 2;
                currentPage = 0;
                nextButton_Right.SetActive(true);
                TutorialImage[0].spriteName = "Tuto_YellowInk2";
                TutorialImage[1].spriteName = "Tuto_YellowInk3";
                TutorialImage[2].spriteName = "Tuto_YellowInk4";
                TutorialText[0].text = Global.Strings[5][2];
                TutorialText[1].text = Global.Strings[5][3];
                TutorialText[2].text = Global.Strings[5][4];
                break;
            case ("Green"):
                TutorialImage[0].spriteName = "Tuto_GreenInk";
                TutorialText[0].text = Global.Strings[5][13];
                break;
            case ("Orange"):
                TutorialImage[0].spriteName = "Tuto_OrangeInk";
                TutorialText[0].text = Global.Strings[5][16];
                break;
            default:
                break;
        }
        // Resizes every sprite, shown or hidden, to the native size of the sprite just assigned to
        // it.
        for (int i = 0; i < TutorialImage.Length; i++)
        {
            TutorialImage[i].MakePixelPerfect();
        }
    }

    public void PreviousButton()
    {
        // Steps back only from a page in 1..totalPage. For example, from page 2 of the Yellow
        // entry it moves to page 1 and shows only image 1 and text 1.
        if (currentPage > 0 && currentPage <= totalPage)
        {
            currentPage -= 1;
            // Activating only index currentPage leaves exactly one page visible.
            for (int i = 0; i < TutorialImage.Length; i++)
            {
                if (i == currentPage)
                {
                    TutorialImage[i].gameObject.SetActive(true);
                    TutorialText[i].gameObject.SetActive(true);
                }
                else
                {
                    TutorialImage[i].gameObject.SetActive(false);
                    TutorialText[i].gameObject.SetActive(false);
                }
            }
        }
        // The arrows are refreshed even when no step was taken.
        ArrowIndicate();
    }

    public void NextButton()
    {
        // From page 0 of a two-page entry this moves to page 1. ArrowIndicate then hides the right
        // arrow, because 1 equals totalPage.
        if (currentPage >= 0)
        {
            currentPage += 1;
            for (int i = 0; i < TutorialImage.Length; i++)
            {
                if (i == currentPage)
                {
                    TutorialImage[i].gameObject.SetActive(true);
                    TutorialText[i].gameObject.SetActive(true);
                }
                else
                {
                    TutorialImage[i].gameObject.SetActive(false);
                    TutorialText[i].gameObject.SetActive(false);
                }
            }
        }
        ArrowIndicate();
    }

    /// <summary>
    /// A middle page shows both arrows, the last page only the left one and the first page only the
    /// right one. For example, with totalPage 2, page 1 shows both.
    /// </summary>
    void ArrowIndicate()
    {
        if (currentPage < totalPage && currentPage > 0){
            nextButton_Right.SetActive(true);
            nextButton_Left.SetActive(true);
        }
        else if (currentPage == totalPage){
            nextButton_Right.SetActive(false);
            nextButton_Left.SetActive(true);
        }
        else if (currentPage == 0){
            nextButton_Right.SetActive(true);
            nextButton_Left.SetActive(false);
        }
    }

    public void ClosePopup()
    {
        // In GameScene, closing is left to GameEngine.engine.Back; in any other scene the popup
        // fades and hides itself.
        if (SceneManager.GetActiveScene().name == "GameScene")
        {
            GameEngine.engine.Back(gameObject);
        }
        else{
            if (Global.isSFX == true)
            {
                Global.SFX.PlayOneShot(SoundManager.audioResource[46]);
            }
            // Disabling the close button for the fade keeps repeated clicks from removing another
            // entry from Global.loadedObjects.
            btn_Close.enabled = false;
            // Expects this popup to be the last entry of Global.loadedObjects. On an empty list,
            // RemoveAt(-1) throws ArgumentOutOfRangeException.
            Global.loadedObjects.RemoveAt(Global.loadedObjects.Count-1);
            GetComponent<TweenAlpha>().from = 1f;
            GetComponent<TweenAlpha>().to = 0f;
            GetComponent<TweenAlpha>().duration = 0.2f;
            // Calling ResetToBeginning and then enabling the tween restarts the 1-to-0 alpha fade
            // from full opacity, even if it has run before.
            GetComponent<TweenAlpha>().ResetToBeginning();
            GetComponent<TweenAlpha>().enabled = true;
            // The wait equals the 0.2 s tween duration, so the object is deactivated as it reaches
            // full transparency.
            StartCoroutine(FadePopup(0.2f, gameObject));
        }
    }

    /// <summary>
    /// WaitForSeconds counts scaled time, so this delay stretches or shrinks with Time.timeScale.
    /// </summary>
    IEnumerator FadePopup(float time, GameObject popup)
    {
        yield return new WaitForSeconds(time);
        popup.SetActive(false);
    }
}
