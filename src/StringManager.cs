/*
 * Fills the scene's UI labels with localized text and the current language font when the scene
 * starts, picking which label arrays to fill by the active scene name. Scenes other than Main and
 * GameScene are left untouched.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Text;

public class StringManager : MonoBehaviour// 출력 할 스트링을 관리, 각종 언어적 요소를 처리 -> UI 영역.
{
    public UILabel[] MainSceneString;
    public UILabel[] MapEditorChapterName;
    public UILabel[] GameSceneString;
    public static string[,] LevelStrings; 

    private StringBuilder sb = new StringBuilder();



    void Start()
    {
        switch (SceneManager.GetActiveScene().name)
        {
            case "Main":
                for (int i = 0; i < MainSceneString.Length; i++)
                {
                    // Labels are offset by one in the table: label 0 takes entry 1, label 1 takes
                    // entry 2, and so on.
                    MainSceneString[i].text = Global.Strings[3][i + 1];
                    MainSceneString[i].bitmapFont = Global.Fonts[Global.Language - 1];
                }

                for (int i = 0; i < MapEditorChapterName.Length; i++)
                {
                    // Map editor chapter names come from table 19 with the same offset of one.
                    MapEditorChapterName[i].text = Global.Strings[19][i+1];
                    MapEditorChapterName[i].bitmapFont = Global.Fonts[Global.Language - 1];
                }
                break;
            case "GameScene":
                for (int i = 0; i < GameSceneString.Length; i++)
                {
                    GameSceneString[i].text = Global.Strings[4][i + 1];
                    GameSceneString[i].bitmapFont = Global.Fonts[Global.Language - 1];
                }
                break;
        }

    }

}
