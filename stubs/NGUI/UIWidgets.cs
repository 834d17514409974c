// Stand-in for NGUI's widgets and panel (UIRect, UIWidget, UILabel, UISprite, UI2DSprite, UIPanel, UIFont):
// they keep the values the game sets; nothing is drawn.
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
    public abstract float alpha { get; set; }
}

public class UIWidget : UIRect
{
    public Color color { get; set; } = Color.white;

    public override float alpha
    {
        get { return color.a; }
        set { Color c = color; c.a = value; color = c; }
    }

    public int width { get; set; } = 100;

    public void MakePixelPerfect() { }
}

public class UILabel : UIWidget
{
    public string text { get; set; } = "";
    public UIFont bitmapFont { get; set; }
    public NGUIText.Alignment alignment { get; set; }
}

public class UIBasicSprite : UIWidget
{
    public float fillAmount { get; set; } = 1f;
}

public class UISprite : UIBasicSprite
{
    public string spriteName { get; set; }
}

public class UI2DSprite : UIBasicSprite
{
    public Sprite sprite2D { get; set; }
}

public class UIPanel : UIRect
{
    public override float alpha { get; set; } = 1f;
    public Vector2 clipOffset { get; set; }
    public int sortingOrder { get; set; }
}

// A bitmap font asset (Resources.Load gives a blank named one).
public class UIFont : Object
{
}
