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
            if (Data.pData.isChapterAllClear(4, 0))
            {
                Global.mainState = 1;
                
                GameObject.Find("PopupManager").GetComponent<PopupManager>().UpdateChapter();
            }
        }
    }
    
    
}
