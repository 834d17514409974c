// Stand-in for NGUI's buttons (UIWidgetContainer, UIButtonColor, UIButton, UIButtonScale): state sprites,
// colors, isEnabled and the onClick list that a click runs.
using System.Collections.Generic;
using UnityEngine;

public class UIWidgetContainer : MonoBehaviour
{
}

public class UIButtonColor : UIWidgetContainer
{
    public Color disabledColor = new Color(0.5f, 0.5f, 0.5f, 1f);
    public Color defaultColor { get; set; } = Color.white;
}

public class UIButton : UIButtonColor
{
    public string hoverSprite;
    public string pressedSprite;
    public string disabledSprite;
    public List<EventDelegate> onClick = new List<EventDelegate>();

    public string normalSprite { get; set; }

    // As in NGUI: enabled and the collider (if any) enabled; setting it switches the collider, or the
    // component when there is no collider, and shows the normal or disabled sprite.
    public bool isEnabled
    {
        get
        {
            if (!enabled) return false;
            Collider2D col = GetComponent<Collider2D>();
            return col == null || col.enabled;
        }
        set
        {
            if (isEnabled == value) return;
            Collider2D col = GetComponent<Collider2D>();
            if (col != null) col.enabled = value;
            else enabled = value;
            string sprite = value ? normalSprite : disabledSprite;
            UISprite target = GetComponent<UISprite>();
            if (target != null && !string.IsNullOrEmpty(sprite)) target.spriteName = sprite;
        }
    }
}

public class UIButtonScale : MonoBehaviour
{
}
