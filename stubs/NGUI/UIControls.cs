// Stand-in for NGUI's layout and input controls (UIGrid, UIScrollView, UICenterOnChild, UIAnchor, UIInput,
// UIProgressBar, UISlider): the game only switches the layout ones on and off; the others keep their value.
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : UIWidgetContainer
{
}

public class UIScrollView : MonoBehaviour
{
}

public class UICenterOnChild : MonoBehaviour
{
}

public class UIAnchor : MonoBehaviour
{
}

public class UIInput : MonoBehaviour
{
    public UILabel label;
    public List<EventDelegate> onSubmit = new List<EventDelegate>();

    string mValue = "";

    // Setting the value shows it in the label, as NGUI does.
    public string value
    {
        get { return mValue; }
        set
        {
            mValue = value;
            if (label != null) label.text = value;
        }
    }

    public bool isSelected { get; set; }

    // The text was entered: runs onSubmit.
    public void Submit()
    {
        EventDelegate.Execute(onSubmit);
    }
}

public class UIProgressBar : UIWidgetContainer
{
    float mValue = 1f;

    public float value
    {
        get { return mValue; }
        set { mValue = System.Math.Clamp(value, 0f, 1f); }
    }
}

public class UISlider : UIProgressBar
{
}
