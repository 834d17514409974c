/*
 * Sets up one chapter button on the story map when it is enabled, and opens that chapter's story
 * through PopupManager when it is clicked. Buttons numbered below 6 unlock from chapter progress.
 * A button with any other number changes only once chapter 4 of the adventure is fully cleared,
 * and from then on it opens story 5.
 */
using UnityEngine;

public class StoryChapter : MonoBehaviour {

    public int num;
    public bool Unlock;

    public GameObject img_Lock;
    public GameObject ChapterInfo;

    public UILabel ChapterNum;
    public UILabel ChapterName;

    private void OnEnable()
    {
        if(num < 6)
        {
            // Chapter 1 is always open; chapter n opens once chapter n-1 is available.
            if(num > 1)
            Unlock = Data.pData.GetChapterAvailability(num - 1, 0);
            else Unlock = true;
            if (!Unlock)
            {
                GetComponent<UISprite>().spriteName = "Btn_Area" + num + "_Locked";
                GetComponent<UIButton>().enabled = false;
                ChapterInfo.SetActive(false);
                img_Lock.SetActive(true);
            }
            else
            {
                // Every button state uses the same sprite, so hovering and pressing show no
                // change.
                GetComponent<UISprite>().spriteName = "Btn_Area" + num;
                GetComponent<UIButton>().disabledSprite = "Btn_Area" + num;
                GetComponent<UIButton>().hoverSprite = "Btn_Area" + num;
                GetComponent<UIButton>().normalSprite = "Btn_Area" + num;
                GetComponent<UIButton>().pressedSprite = "Btn_Area" + num; 
                GetComponent<UIButton>().enabled = true;
                ChapterNum.bitmapFont = Global.Fonts[Global.Language - 1];
                ChapterName.bitmapFont = Global.Fonts[Global.Language - 1];
                // Two entries per chapter: for num = 2 the name is Strings[3][6] and the number is
                // Strings[3][7].
                ChapterNum.text = Global.Strings[3][num * 2 + 3];
                ChapterName.text = Global.Strings[3][num * 2 + 2];
                ChapterInfo.SetActive(true);
                img_Lock.SetActive(false);
            }
        }
        else if (Data.pData.isChapterAllClear(CHAPTER.chapter4, MAIN.ADVENTURE))
        {
            // Unlock stays false for this button, so OnClick takes the all-clear branch.
            Unlock = false;
            ChapterName.gameObject.SetActive(true);
            img_Lock.SetActive(false);
        }
    }

    void OnClick()
    {
        if (Unlock)
        {
            // num is 1-based while ViewStory takes a 0-based index.
            GameObject.Find("PopupManager").GetComponent<PopupManager>().ViewStory(num - 1);
        }
        else if (!Unlock && Data.pData.isChapterAllClear(CHAPTER.chapter4, MAIN.ADVENTURE))
            GameObject.Find("PopupManager").GetComponent<PopupManager>().ViewStory(5);
    }
}
