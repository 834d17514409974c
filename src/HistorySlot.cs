/*
 * Drives one slot in the map editor's history bar: it shows an object's icon, lets a click select
 * or deselect that object for placing, and greys itself out when it can't be used. Slots with type
 * 0 get a fixed object from their GameObject name in Start; other slots take the GameObject name
 * itself. UseHistory compares the slot's object code with Global.btnSelected to choose between
 * selecting and deselecting. Update checks availability every frame from the editor's mode and
 * from the level's player, goal and star state. SettingHistory sets the icon and decides whether
 * the count label shows.
 */
using UnityEngine;

public class HistorySlot : MonoBehaviour
{
    /// <summary>
    /// Fetched in Start, before Start makes its first call to SettingHistory.
    /// </summary>
    private UIButton button;

    public static bool bSelectedHistory = false;
    public string objName;
    /// <summary>
    /// Object code set by CheckHistoryObject. It keeps its previous value for names that the switch
    /// doesn't list, such as Obj_Fox.
    /// </summary>
    public int btnSelected;

    public UILabel text_EA;
    public UISprite sprite;

    /// <summary>
    /// 0 makes Start pick objName from the fixed slot-name table; any other value uses the
    /// GameObject name.
    /// </summary>
    public int type;
    public GameObject Selected;

    private void Start()
    {
        button = GetComponent<UIButton>();
        if (type == 0)
        {
            switch (gameObject.name)
            {
                // Slots 1 to 4 map to fixed objects. Any other name leaves objName null, and
                // SettingHistory then falls back to Global.btnname.
                case "HistorySlot_1": objName = "Obj_Fox"; break;
                case "HistorySlot_2": objName = "Obj_Goal"; break;
                case "HistorySlot_3": objName = "Obj_Star"; break;
                case "HistorySlot_4": objName = "Obj_Spike"; break;

            }

            SettingHistory();
        }
        else
        {
            // Start doesn't call SettingHistory for these slots, so their icon is left unchanged
            // here.
            objName = gameObject.name;
        }
    }

    private bool CheckHistoryObject(string objname)
    {
        switch (objname)
        {
            case "Obj_Goal": btnSelected = 2; break;
            case "Obj_Star": btnSelected = 3; break;
            case "Obj_Spike": btnSelected = 5; break;
            case "Obj_Marimo": btnSelected = 13; break;
            case "Obj_Warp_Orange": btnSelected = 14; break;
            case "Obj_Warp_Blue": btnSelected = 15; break;
            case "Obj_Airspike": btnSelected = 20; break;
            case "LinkObjects": btnSelected = 21; break;
            case "Obj_Blackhole": btnSelected = 22; break;
            case "Obj_StarKey": btnSelected = 41; break;
            case "Obj_Magnet": btnSelected = 55; break;
            case "Obj_Shield": btnSelected = 56; break;
            case "Obj_GravityBall": btnSelected = 57; break;
            case "Obj_WaterJet": btnSelected = 58; break;
            case "Obj_Orb_Blue": btnSelected = 62; break;
            case "Obj_Orb_Green": btnSelected = 67; break;
            case "Obj_Star_Super": btnSelected = 68; break;
            case "Obj_Pillar_White": btnSelected = 70; break;
            case "Obj_Pillar_Yellow": btnSelected = 74; break;
            case "Obj_MagicStone": btnSelected = 78; break;
            case "Obj_BrickCracked": btnSelected = 79; break;
            case "Obj_BrickCracked2": btnSelected = 80; break;
            case "Obj_Orb_Light": btnSelected = 81; break;
        }

        // Returns false when this object is already the selected one, which UseHistory treats as a
        // request to deselect.
        if (btnSelected == Global.btnSelected)
        {
            return false;
        }
        else
        {
            return true;
        }

    }

    public void UseHistory()
    {

        if (CheckHistoryObject(objName))
        {
            // Global.btnname is set before ToggleEditObject runs.
            Global.btnname = objName;

            MapEditor.mapEditor.ToggleEditObject();

            // Clears the Selected marker on every history slot, this one included, so that after
            // the next line only this slot's marker shows.
            for (int i = 0; i < MapEditor.mapEditor.History.Count; i++)
            {
                MapEditor.mapEditor.History[i].GetComponent<HistorySlot>().Selected.SetActive(false);
            }

            Selected.SetActive(true);
        }
        else
        {
            // Clicking the object that is already selected deselects it: this hides
            // Object_Director if it is shown and sets Global.btnSelected to -1, which no object
            // code matches.
            if (MapEditor.mapEditor.Object_Director.activeInHierarchy)
            {
                MapEditor.mapEditor.Object_Director.SetActive(false);
            }
            Global.btnSelected = -1;
            MapEditor.mapEditor.HistoryUnselect();
        }
    }

    private void Update()
    {
        // While objects are being moved or linked, every slot is disabled and dimmed to half
        // alpha.
        if (!MapEditor.mapEditor.bObjectMove && !MapEditor.mapEditor.bLinkMode)
        {
            if (null != objName)
            {
                switch (objName)
                {
                    // Fox and Goal allow one each: once the level has a player, or
                    // GameEngine.GoalTrigger is set, the count shows 0 and the slot is disabled.
                    case "Obj_Fox":
                        if (Global.activeLevel.PlayerExists())
                        {
                            text_EA.text = 0.ToString();
                            button.enabled = false;
                            GetComponent<UISprite>().alpha = 0.5f;
                        }
                        else
                        {
                            // Re-enables the button and restores alpha only when the button was
                            // off, so nothing is reassigned on frames where it is already on.
                            if (!button.enabled)
                            {
                                button.enabled = true;
                                GetComponent<UISprite>().alpha = 1;
                            }
                            text_EA.text = 1.ToString();

                        }
                        break;
                    case "Obj_Goal":
                        if (GameEngine.GoalTrigger != null)
                        {
                            text_EA.text = 0.ToString();
                            button.enabled = false;
                            GetComponent<UISprite>().alpha = 0.5f;
                        }
                        else
                        {
                            if (!button.enabled)
                            {
                                button.enabled = true;
                                GetComponent<UISprite>().alpha = 1;
                            }
                            text_EA.text = 1.ToString();

                        }
                        break;
                    case "Obj_Star":
                        // Star shows the editor's remaining StarCount; at 0 or below, the slot is
                        // disabled.
                        if (MapEditor.mapEditor.StarCount <= 0)
                        {
                            text_EA.text = 0.ToString();
                            button.enabled = false;
                            GetComponent<UISprite>().alpha = 0.5f;
                        }
                        else
                        {
                            if (!button.enabled)
                            {
                                button.enabled = true;
                                GetComponent<UISprite>().alpha = 1;
                            }
                            text_EA.text = MapEditor.mapEditor.StarCount.ToString();

                        }
                        break;
                    // Other objects have no limit, so they only need re-enabling after a move or
                    // link mode ends.
                    default:
                        if (!button.enabled)
                        {
                            button.enabled = true;
                            GetComponent<UISprite>().alpha = 1;
                        }
                        break;
                }
            }
        }
        else
        {
            button.enabled = false;
            GetComponent<UISprite>().alpha = 0.5f;
        }
    }



    public void SettingHistory()
    {
        // The count label is hidden by default and shown only for Fox, Goal and Star, the three
        // objects that Update counts.
        text_EA.gameObject.SetActive(false);

        if (objName == null)
        {
            // A slot that has no object yet takes the name of the currently chosen button.
            objName = Global.btnname;
        }

        // Resets the slot to enabled and full alpha; Update dims it again on the next frame if
        // needed.
        button.enabled = true;
        GetComponent<UISprite>().alpha = 1.0f;

        // Names not listed leave the icon's sprite unchanged.
        switch (objName)
        {
            case "Obj_Fox":
                text_EA.gameObject.SetActive(true);
                sprite.spriteName = "Fox";
                break;
            case "Obj_Goal":
                text_EA.gameObject.SetActive(true);
                sprite.spriteName = "Goal";
                break;
            case "Obj_Star":
                text_EA.gameObject.SetActive(true);
                sprite.spriteName = "Star";
                break;
            case "Obj_Spike":
                sprite.spriteName = "Angle_Spike";
                break;
            case "Obj_Marimo":
                sprite.spriteName = "Marimo";
                break;
            case "Obj_Warp_Orange":
                sprite.spriteName = "Wormhole_Orange";
                break;
            case "Obj_Warp_Blue":
                sprite.spriteName = "Wormhole_Blue";
                break;
            case "Obj_Airspike":
                sprite.spriteName = "AirSpike";
                break;
            case "Obj_Blackhole":
                sprite.spriteName = "MiniBlackhole";
                break;
            case "Obj_StarKey":
                sprite.spriteName = "StarKey";
                break;
            case "Obj_Magnet":
                sprite.spriteName = "Magnet";
                break;
            case "Obj_Shield":
                sprite.spriteName = "Shield";
                break;
            case "Obj_GravityBall":
                sprite.spriteName = "GravityBall";
                break;
            case "Obj_WaterJet":
                sprite.spriteName = "WaterJet";
                break;
            case "Obj_Orb_Blue":
                sprite.spriteName = "BlueOrb";
                break;
            case "Obj_Orb_Green":
                sprite.spriteName = "GreenOrb";
                break;
            case "Obj_Star_Super":
                sprite.spriteName = "SuperchargedStar";
                break;
            case "Obj_Pillar_White":
                sprite.spriteName = "WhiteBar";
                break;
            case "Obj_Pillar_Yellow":
                sprite.spriteName = "YellowBar";
                break;
            case "Obj_MagicStone":
                sprite.spriteName = "MagicStone";
                break;
            case "Obj_BrickCracked":
                sprite.spriteName = "BreakBrick_1";
                break;
            case "Obj_BrickCracked2":
                sprite.spriteName = "BreakBrick_2";
                break;
            case "Obj_Orb_Light":
                sprite.spriteName = "LightOrb";
                break;
        }

        // Resizes the icon so that each one takes its own sprite's dimensions.
        sprite.MakePixelPerfect();

    }
}
