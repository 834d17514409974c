/*
 * Holds a level-select button's label, star and lock objects, unlock and clear flags, and stage
 * number.
 */
using UnityEngine;

public class LevelButton : MonoBehaviour
{
    public UILabel LevelText;
    public bool unlocked;
    public bool isClear;
    public GameObject Star1;
    public GameObject Star2;
    public GameObject Star3;
    public GameObject img_Lock;

    public int stageNum = 0;
}
