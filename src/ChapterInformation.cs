/*
 * Handles a click on a chapter entry: only chapter 5 outside challenge mode reacts, and only once
 * chapter 4's adventure is all clear, by setting the main state to FromLevel and calling
 * PopupManager.UpdateChapter.
 */
using UnityEngine;

public class ChapterInformation : MonoBehaviour
{

    public bool isChallenge;
    public bool isLock;
    public int ChapterNum;
    public int ChapterTreshold;
    
    void OnClick()
    {
        

        if(ChapterNum == 5 && !isChallenge)
        {
            if (Data.pData.isChapterAllClear(CHAPTER.chapter4, MAIN.ADVENTURE))
            {
                Global.mainState = MainState.FromLevel;
                
                GameObject.Find("PopupManager").GetComponent<PopupManager>().UpdateChapter();
            }
        }
    }
    
    
}
