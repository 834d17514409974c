/*
 * Runs a tile-based level editor scene. Start loads or creates Global.activeLevel, fills the
 * settings UI from it and builds the scene objects. Each frame, Update_Editor turns a single
 * pointer press into placing, selecting, moving or linking map objects, and Global.btnSelected
 * picks which handler runs. Placements and moves are written both to the level data, in map cells,
 * and to scene objects, in world units, using map_x = x + 4 and map_y = 2 - y.
 * Global.loadedObjects works as a stack of open panels and popups, and editing is blocked while it
 * holds anything. Highlights raise sorting orders by 25, and the matching hide call must lower
 * them again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Assets.Scripts;


/// <summary>
/// One controller holds all editor state. Start publishes the running instance in the static field
/// mapEditor.
/// </summary>
public class MapEditor : MonoBehaviour
{
    /// <summary>
    /// Set to this in Start. Being static, it refers to the most recently started editor instance.
    /// </summary>
    public static MapEditor mapEditor;
    /// <summary>
    /// Cursor hotspot in pixels, chosen per brush or object in ToggleEditObject. This class only
    /// ever assigns it.
    /// </summary>
    public Vector2 hotSpot;
    public UISprite terrainButton;
    public GameObject terrainList;
    public GameObject GridButton;
    public UILabel txt_Gravity;
    public UILabel txt_Drag;
    public UILabel txt_Map;

    /// <summary>
    /// Index into backGrounds of the visible background. It is static and survives scene reloads,
    /// but Start overwrites it from the level's nTerrain. ToggleMap indexes with it, so it must
    /// stay within 0 to backGrounds.Length - 1.
    /// </summary>
    private static int mapNum = 0;
    public GameObject[] backGrounds;
    /// <summary>
    /// Second flag of the two-flag latch that DrawControl flips.
    /// </summary>
    private bool bPrevDraw;

    public Texture2D[] cursorTexture = new Texture2D[9];
    /// <summary>
    /// Filled in the inspector. setValue_temp reads the six ink inputs from entries 0 to 5, the
    /// clone input from entry 6 and the width label from entry 7, so the array needs at least eight
    /// entries.
    /// </summary>
    public UIButton[] buttons = new UIButton[8];
    private AudioSource audiosource;
    public Camera LevelCam;
    /// <summary>
    /// Four panels switched by TogglePanels. Index 0 is the panel ToggleSettings treats as
    /// settings. ToggleEditObject_temp checks 1 and 2 to tell a brush pick from an object pick.
    /// Index 3 is the control panel opened for a selected object.
    /// </summary>
    public GameObject[] panels;
    public GameObject terrainMode;
    public GameObject objectMode;
    public GameObject terrainRotateButton;

    /// <summary>
    /// Control-panel buttons. ToggleObjectControlPanel shows entries 1 to 4 depending on the object
    /// type. Entry 3 also carries the water-jet on/off sprite, entries 2 and 4 are restyled by
    /// SetWarpLink and SetStarType, and entry 5 by ToggleObjectMove.
    /// </summary>
    public GameObject[] objectControlButtons;

    /// <summary>
    /// These report values from 0 to 1. InitiateMapSettings maps level values onto them, and the
    /// Change methods near the end of the class map them back.
    /// </summary>
    public UIProgressBar slider_mapsize;
    public UIProgressBar slider_gravity;
    public UIProgressBar slider_resistance;
    public UIProgressBar slider_clones;

    public UILabel label_mapsize;
    public UILabel label_gravity;
    public UILabel label_resistance;
    public UILabel label_clones;

    /// <summary>
    /// One label and one slider per ink colour, indexed 0 to 5 like nInkAmount. InitiateMapSettings
    /// loops over exactly six entries.
    /// </summary>
    public UILabel[] inklabels;
    public UISlider[] inksliders;

    public UIButton linkWarp;
    /// <summary>
    /// Prefab cloned once per drawn link. Every clone is added to linkArrows so that HideWarpLinks
    /// can destroy it.
    /// </summary>
    public Transform linkArrow;

    public List<Transform> linkArrows = new List<Transform>();
    /// <summary>
    /// The link source as {map_x, map_y, id}, set by ShowWarpLinks_Type. InitiateLink, EndWarpLink
    /// and ShowWarpLinks_Selected read it without checks, so SetWarpLink must have run first.
    /// </summary>
    public static int[] selectedWarp;

    /// <summary>
    /// Selected object, with its type in selectedObjectType. The type is parsed from the second
    /// '_'-separated part of the object's name, and -1 means nothing is selected. Many handlers
    /// read both fields directly, so they must always describe the same object.
    /// </summary>
    public GameObject selectedObject = null;
    public int selectedObjectType = -1;

    public GameObject objectButton;
    /// <summary>
    /// Chooser shown when a press hits several stacked objects. Buttons are built under
    /// objectSelectGrid, objectSelectSquare marks the pending pick, and objectSelectArrow appears
    /// once there are six or more buttons.
    /// </summary>
    public Transform objectSelectGrid;
    public GameObject objectSelectPanel;
    public UIPanel objectSelectScroll;
    public GameObject objectSelectArrow;
    public GameObject objectSelectSquare;

    public GameObject Popup_Exit;
    public GameObject Popup_NewMap;
    public GameObject Popup_Notice;
    public GameObject Popup_Menu;

    /// <summary>
    /// Static, so it outlives the scene; NewMap, Exit, LoadLevels and TogglePlay clear it before
    /// leaving. While it is true, Update_Editor skips all of its pointer handling.
    /// </summary>
    public static bool bErase = false;
    /// <summary>
    /// True in object mode and false in terrain mode. Because it is static, Start resets it to
    /// false for each new scene.
    /// </summary>
    public static bool bObjectMode = false;

    /// <summary>
    /// Recent-pick slots in display order. SetObjectHistory rotates them, and HistoryUnselect
    /// clears their selection marks.
    /// </summary>
    public List<UIButton> History = new List<UIButton>();

    /// <summary>
    /// TogglePlay only starts a test run when this is 0. RemoveObject adds one back for each star
    /// or gravity star removed outside link mode.
    /// </summary>
    public int StarCount = 3;
    /// <summary>
    /// Objects under the last link-mode press that passed CheckLinkable. HighLightLayerdObject
    /// raises them together when there is more than one.
    /// </summary>
    public List<GameObject> LayerdObjects = new List<GameObject>();

    public Transform SelectedPanel_1;
    public Transform SelectedPanel_2;
    /// <summary>
    /// Marker reparented onto the active brush or eraser button. It is hidden when the editor
    /// switches modes.
    /// </summary>
    public Transform BrushModeSelect;

    /// <summary>
    /// Overlay switched on by every highlight call. NoneHighLightObject leaves it on when the
    /// object being lowered is the chooser's pending pick.
    /// </summary>
    public GameObject Highlight_Black;
    /// <summary>
    /// True while the Move button is engaged. While set, it blocks history updates and stops
    /// ActiveButtons from re-enabling the anchor buttons.
    /// </summary>
    public bool bObjectMove;

    public GameObject Object_Director;
    public UILabel Object_Director_Descript;

    /// <summary>
    /// Mirrors whether the menu popup is open. Update_Editor takes no input while it is true, and
    /// PopupDisable clears it.
    /// </summary>
    public bool bPause;

    public GameObject ObjectTutorial;

    public UILabel txt_SettingLevel;
    public UILabel txt_Background;
    public UILabel txt_Param;
    public UILabel txt_Stardust;
    public UILabel txt_Background_1;
    public UILabel txt_Background_2;
    public UILabel txt_Background_3;
    public UILabel txt_Background_4;
    public UILabel txt_Background_5;
    public UILabel txt_Background_6;
    public UILabel txt_Background_7;
    public UILabel txt_Background_8;
    public UILabel txt_Background_9;
    public UILabel txt_Background_10;
    public UILabel txt_Background_11;
    public UILabel txt_gravity;
    public UILabel txt_Resist;
    public UILabel txt_clone;
    public UILabel txt_TerrainTitle;
    public UILabel txt_baseTerrain;
    public UILabel txt_OranmTerrain;
    public UILabel txt_ObjectTitle;
    public UILabel txt_MenuPopup_Title;
    public UILabel txt_Youtube;
    public UILabel txt_Exit_Title;
    public UILabel txt_Exit_Descript;
    public UILabel txt_Newmap_Title;
    public UILabel txt_Newmap_Descript;
    public UILabel txt_Notice_Title;
    public UILabel txt_Notice_Descript;
    public UILabel txt_ObjectSelect_Textbox;

    /// <summary>
    /// Menu toggles: entry 0 follows Global.isBGM, entry 1 Global.isSFX and entry 2 bGrid.
    /// ToggleMenu restyles them each time the menu opens.
    /// </summary>
    public UIButton[] MenuButtons;

    /// <summary>
    /// True only while RotateObject runs, so that SetObjectHistory ignores the replacements a
    /// rotation makes.
    /// </summary>
    private bool bRotate = false;
    private Collider2D col;
    /// <summary>
    /// Width chosen on the settings slider. ToggleSettings applies it to the level only when the
    /// settings panel closes.
    /// </summary>
    private int mapsize = 45;
    private float perspectiveZoomSpeed = 0.5f;
    private float orthoZoomSpeed = 0.1f;

    /// <summary>
    /// Start order matters. Static leftovers are reset first. Then the level is loaded or created,
    /// the settings UI is synced from it, scene objects are built, the background is shown and
    /// autosaving begins.
    /// </summary>
    void Start()
    {
        // Fonts and texts are applied before any panel can be shown.
        StringSetting();
        // These are static fields, so values from an earlier editor scene are reset here.
        // btnSelected 1 matches currentButton = 1 set at the end of Start.
        mapEditor = this;
        GameEngine.gMapObjects.Clear();
        Global.btnSelected = 1;
        bObjectMode = false;
        HistorySlot.bSelectedHistory = false;

        // A new session resumes WIP.xml if it loads, and otherwise starts from an initialised
        // empty level. Either way the mode then becomes Edit, so a later reload of this scene
        // skips this block and keeps the level already in memory.
        if (Global.nMode == Global.Mode.MapEditor_New)
        {
            Global.activeLevel = (Level_EX)Level_IO.LoadLevel("WIP.xml");

            if (Global.activeLevel == null)
            {
                Global.activeLevel = new Level_EX();
                Global.activeLevel.Init();
            }
            else
            {
                // Only a loaded file is remembered as the current file. A fresh level keeps
                // whatever sCurrentFile already held.
                Global.sCurrentFile = "WIP.xml";
            }
            Global.nMode = Global.Mode.MapEditor_Edit;
            // Opens panel 0, the settings panel, when a new map starts.
            TogglePanels(0);
        }

        // Syncs sliders and labels from the level data, then builds the scene objects from that
        // same level.
        InitiateMapSettings();
        GameEngine.loadlayout(Global.activeLevel);
        // The editor starts in terrain mode, so object colliders are disabled and Physics2D
        // raycasts do not hit objects.
        SwapTerrainOrder(false);

        terrainButton.spriteName = "Brick";
        terrainButton.MakePixelPerfect();
        terrainList.SetActive(false);

        // The background comes from the level's stored terrain index, not from the static value
        // left by a previous scene.
        mapNum = Global.activeLevel.nTerrain;
        ToggleMap();


        audiosource = GetComponent<AudioSource>();

        // Right limit for camera panning. A 45-wide level gives 45 - 27 = 18, equal to the left
        // limit in Update_Camera, so that camera cannot pan at all.
        x_bound = Global.activeLevel.width - 27;
        currentButton = 1;

         // Runs until this component is destroyed. See AutoSaving.
         StartCoroutine(AutoSaving());
    }

    /// <summary>
    /// Global.Language is 1-based while Fonts is 0-based, so language 1 uses Fonts[0]. Texts come
    /// from Global.Strings[table][entry] at fixed positions.
    /// </summary>
    void StringSetting()
    {
        Object_Director_Descript.bitmapFont = Global.Fonts[Global.Language - 1];
        txt_SettingLevel.bitmapFont = Global.Fonts[Global.Language - 1];
        txt_Background.bitmapFont = Global.Fonts[Global.Language - 1];
        txt_Param.bitmapFont = Global.Fonts[Global.Language - 1];
        txt_Stardust.bitmapFont = Global.Fonts[Global.Language - 1];
        txt_Background_1.bitmapFont = Global.Fonts[Global.Language - 1];
        txt_Background_2.bitmapFont = Global.Fonts[Global.Language - 1];
        txt_Background_3.bitmapFont = Global.Fonts[Global.Language - 1];
        txt_Background_4.bitmapFont = Global.Fonts[Global.Language - 1];
        txt_Background_5.bitmapFont = Global.Fonts[Global.Language - 1];
        txt_Background_6.bitmapFont = Global.Fonts[Global.Language - 1];
        txt_Background_7.bitmapFont = Global.Fonts[Global.Language - 1];
        txt_Background_8.bitmapFont = Global.Fonts[Global.Language - 1];
        txt_Background_9.bitmapFont = Global.Fonts[Global.Language - 1];
        txt_Background_10.bitmapFont = Global.Fonts[Global.Language - 1];
        txt_Background_11.bitmapFont = Global.Fonts[Global.Language - 1];
        txt_gravity.bitmapFont = Global.Fonts[Global.Language - 1];
        txt_Resist.bitmapFont = Global.Fonts[Global.Language - 1];
        txt_clone.bitmapFont = Global.Fonts[Global.Language - 1];
        txt_TerrainTitle.bitmapFont = Global.Fonts[Global.Language - 1];
        txt_baseTerrain.bitmapFont = Global.Fonts[Global.Language - 1];
        txt_OranmTerrain.bitmapFont = Global.Fonts[Global.Language - 1];
        txt_ObjectTitle.bitmapFont = Global.Fonts[Global.Language - 1];
        txt_Youtube.bitmapFont = Global.Fonts[Global.Language - 1];
        txt_Exit_Title.bitmapFont = Global.Fonts[Global.Language - 1];
        txt_Exit_Descript.bitmapFont = Global.Fonts[Global.Language - 1];
        txt_Newmap_Title.bitmapFont = Global.Fonts[Global.Language - 1];
        txt_Newmap_Descript.bitmapFont = Global.Fonts[Global.Language - 1];
        txt_Notice_Title.bitmapFont = Global.Fonts[Global.Language - 1];
        txt_Notice_Descript.bitmapFont = Global.Fonts[Global.Language - 1];
        txt_ObjectSelect_Textbox.bitmapFont = Global.Fonts[Global.Language - 1];
        txt_MenuPopup_Title.bitmapFont = Global.Fonts[Global.Language - 1];

        // Most labels read table 19. The three popup titles share entry 7 of table 0.
        txt_SettingLevel.text = Global.Strings[19][34];
        txt_Background.text = Global.Strings[19][35];
        txt_Param.text = Global.Strings[19][36];
        txt_Stardust.text = Global.Strings[19][37];
        txt_Background_1.text = Global.Strings[19][38];
        txt_Background_2.text = Global.Strings[19][39];
        txt_Background_3.text = Global.Strings[19][40];
        txt_Background_4.text = Global.Strings[19][41];
        txt_Background_5.text = Global.Strings[19][42];
        txt_Background_6.text = Global.Strings[19][43];
        txt_Background_7.text = Global.Strings[19][44];
        txt_Background_8.text = Global.Strings[19][45];
        txt_Background_9.text = Global.Strings[19][46];
        txt_Background_10.text = Global.Strings[19][47];
        txt_Background_11.text = Global.Strings[19][48];
        txt_gravity.text = Global.Strings[19][49];
        txt_Resist.text = Global.Strings[19][50];
        txt_clone.text = Global.Strings[19][51];
        txt_TerrainTitle.text = Global.Strings[19][96];
        txt_baseTerrain.text = Global.Strings[19][32];
        txt_OranmTerrain.text = Global.Strings[19][33];
        txt_ObjectTitle.text = Global.Strings[19][97];
        txt_Youtube.text = Global.Strings[19][53];
        txt_Exit_Title.text = Global.Strings[0][7];
        txt_Exit_Descript.text = Global.Strings[19][54];
        txt_Newmap_Title.text = Global.Strings[0][7];
        txt_Newmap_Descript.text = Global.Strings[19][55];
        txt_Notice_Title.text = Global.Strings[0][7];
        txt_Notice_Descript.text = Global.Strings[19][57];
        txt_ObjectSelect_Textbox.text = Global.Strings[19][61];
        txt_MenuPopup_Title.text = Global.Strings[4][3];
    }

    /// <summary>
    /// Copies the level's settings into the settings UI. Each Change method below reverses the
    /// matching formula.
    /// </summary>
    void InitiateMapSettings()
    {
        // Starts the pending width at the level's current width, so ToggleSettings sees no change
        // until the size slider moves.
        mapsize = Global.activeLevel.width;

        // Gravity from -2.5 to 2.5 maps onto 0 to 1 as (g / 0.1 + 25) / 50. For example, the
        // default 1 gives (10 + 25) / 50 = 0.7, and -2.5 gives 0.
        slider_gravity.value = ((Global.activeLevel.fGravity / fgravity_incr) + gravityRange) / (gravityRange * 2);
        label_gravity.text = Global.activeLevel.fGravity.ToString();

        // Drag uses the same -2.5 to 2.5 scale. A drag of 0 puts the slider at 0.5.
        slider_resistance.value = ((Global.activeLevel.fDrag / fresist_incr) + resistRange) / (resistRange * 2);
        label_resistance.text = Global.activeLevel.fDrag.ToString();

        // Clones divide by maxClones (9), so 3 clones give about 0.333.
        slider_clones.value = (float)Global.activeLevel.nCloneCount / maxClones;
        label_clones.text = Global.activeLevel.nCloneCount.ToString();


        // Inks also divide by 9. This assumes nInkAmount, inklabels and inksliders each hold at
        // least six entries.
        for (int i = 0; i < 6; i++)
        {
            inklabels[i].text = Global.activeLevel.nInkAmount[i].ToString();
            inksliders[i].value = Global.activeLevel.nInkAmount[i] / 9f;
        }
    }

    /// <summary>
    /// Restores the defaults: background 0, gravity 1, drag 0, three clones and three of each ink.
    /// InitiateMapSettings then refreshes every slider and label from those values.
    /// </summary>
    public void ResetMapSettings()
    {
        // Updates the static index and the level together, so ToggleMap shows background 0 at
        // once.
        mapNum = Global.activeLevel.nTerrain = 0;
        ToggleMap();

        Global.activeLevel.fGravity = 1;
        Global.activeLevel.fDrag = 0;
        Global.activeLevel.nCloneCount = 3;
        for (int i = 0; i < 6; i++)
        {
            Global.activeLevel.nInkAmount[i] = 3;
        }

        InitiateMapSettings();

        // GameObject.Find only returns active objects, so List_Background_1 must be active here.
        // ChangeBackground maps that name to index 0 (third part 1, minus one), which matches
        // mapNum.
        BackgroundSelect.transform.SetParent(GameObject.Find("List_Background_1").transform);
        BackgroundSelect.transform.localPosition = new Vector3(0, 0, 0);
    }

    /// <summary>
    /// Opens panels[type] if it was closed and closes all four panels otherwise, so at most one
    /// panel is open at a time; -1 closes them all. Global.loadedObjects is kept as a stack. For
    /// example, opening panel 1 on an empty list pushes it, and pressing it again pops it. When
    /// some other entry is on top, nothing is pushed or popped.
    /// </summary>
    void TogglePanels(int type)
    {
        // All entries start false, so every panel except the toggled one ends up inactive.
        bool[] active = new bool[4];
        if (type != -1)
        {
            active[type] = !panels[type].activeInHierarchy;
        }

        switch (type)
        {
            case -1:
                // Closing everything also forgets every open popup entry, which lets Update_Editor
                // take input again.
                Global.loadedObjects.Clear();
                break;
            default:
                if (Global.loadedObjects.Count > 0)
                {
                    // Entries are matched by name, not by reference.
                    if (Global.loadedObjects[Global.loadedObjects.Count-1].name == panels[type].name)
                    {
                        Global.loadedObjects.RemoveAt(Global.loadedObjects.Count - 1);
                    }
                }
                else
                {
                    Global.loadedObjects.Add(panels[type]);
                }
                break;
        }

        panels[0].SetActive(active[0]);
        panels[1].SetActive(active[1]);
        panels[2].SetActive(active[2]);
        panels[3].SetActive(active[3]);

        // Any object highlight is dropped whenever the panels change.
        NoneHighLightObject(selectedObject, selectedObjectType);
    }

    void PopupLoadedObjects(int type)
    {

    }

    /// <summary>
    /// Flips the menu popup and pauses editor input while it is open. On opening, the three toggle
    /// buttons get sprites that match the current music, sound and grid flags. Every UIButton state
    /// sprite is set too, so hovering or pressing does not swap in another image.
    /// </summary>
    public void ToggleMenu()
    {
        Popup_Menu.SetActive(!Popup_Menu.activeInHierarchy);
        // bPause follows the popup's real state after the flip rather than being toggled
        // separately.
        bPause = Popup_Menu.activeInHierarchy;
        if (Popup_Menu.activeInHierarchy)
        {
            if (Global.isBGM)
            {
                MenuButtons[0].GetComponent<UISprite>().spriteName = "Btn_BGM_On";
                MenuButtons[0].normalSprite = "Btn_BGM_On";
                MenuButtons[0].hoverSprite = "Btn_BGM_On";
                MenuButtons[0].pressedSprite = "Btn_BGM_On";
                MenuButtons[0].disabledSprite = "Btn_BGM_On";
            }
            else
            {
                MenuButtons[0].GetComponent<UISprite>().spriteName = "Btn_BGM_Off";
                MenuButtons[0].normalSprite = "Btn_BGM_Off";
                MenuButtons[0].hoverSprite = "Btn_BGM_Off";
                MenuButtons[0].pressedSprite = "Btn_BGM_Off";
                MenuButtons[0].disabledSprite = "Btn_BGM_Off";
            }
            if (Global.isSFX)
            {
                MenuButtons[1].GetComponent<UISprite>().spriteName = "Btn_SoundOn";
                MenuButtons[1].normalSprite = "Btn_SoundOn";
                MenuButtons[1].hoverSprite = "Btn_SoundOn";
                MenuButtons[1].pressedSprite = "Btn_SoundOn";
                MenuButtons[1].disabledSprite = "Btn_SoundOn";
            }
            else
            {
                MenuButtons[1].GetComponent<UISprite>().spriteName = "Btn_SoundOff";
                MenuButtons[1].normalSprite = "Btn_SoundOff";
                MenuButtons[1].hoverSprite = "Btn_SoundOff";
                MenuButtons[1].pressedSprite = "Btn_SoundOff";
                MenuButtons[1].disabledSprite = "Btn_SoundOff";
            }

            if (bGrid)
            {
                MenuButtons[2].GetComponent<UISprite>().spriteName = "Btn_GridOn";
                MenuButtons[2].normalSprite = "Btn_GridOn";
                MenuButtons[2].hoverSprite = "Btn_GridOn";
                MenuButtons[2].pressedSprite = "Btn_GridOn";
                MenuButtons[2].disabledSprite = "Btn_GridOn";
            }
            else
            {
                MenuButtons[2].GetComponent<UISprite>().spriteName = "Btn_GridOff";
                MenuButtons[2].normalSprite = "Btn_GridOff";
                MenuButtons[2].hoverSprite = "Btn_GridOff";
                MenuButtons[2].pressedSprite = "Btn_GridOff";
                MenuButtons[2].disabledSprite = "Btn_GridOff";
            }

        }
    }

    /// <summary>
    /// Update_Editor only handles input while this is true. ToggleBrushMode, PopupClose and
    /// ResetMap set it back to true.
    /// </summary>
    bool bDraw = true;
    /// <summary>
    /// Grid visibility. GridOnOff flips it, and ToggleMenu reflects it on MenuButtons[2].
    /// </summary>
    bool bGrid = true;

    /// <summary>
    /// A two-flag latch. Starting from bDraw true and bPrevDraw false, one call leaves bDraw false
    /// and bPrevDraw true. The next call sets bDraw true again, then immediately moves it back to
    /// bPrevDraw. So after any call where either flag was set, the result is bDraw false and
    /// bPrevDraw true.
    /// </summary>
    void DrawControl()
    {
        if (bPrevDraw)  //현재 그렸는지 보고 간단하게 턴 오프시키는 곳...
        {
            bDraw = true;
            bPrevDraw = false;
        }

        if (bDraw)      //한 좌표(x,y)당 한 오브젝트를 칠하도록 함.
        {
            bPrevDraw = bDraw;
            bDraw = false;
        }
    }

    /// <summary>
    /// Puts the on or off sprite on objectControlButtons[3] for the sixteen water-jet types. The
    /// off group is 63–66 and 131–134, the on group 58–61 and 127–130. Any other type leaves the
    /// button untouched.
    /// </summary>
    private void WaterZetOnOffImage(int type)
    {
        switch (type)
        {
            case 63:   //왼쪽 off
            case 64:   //위 off
            case 65:   //오른쪽 off
            case 66:   //아래 off
            case 131:   //왼쪽 off
            case 132:   //위 off
            case 133:   //오른쪽 off
            case 134:   //아래 off
                objectControlButtons[3].GetComponent<UISprite>().spriteName = "Btn_WaterJetOff";
                objectControlButtons[3].GetComponent<UIButton>().disabledSprite = "Btn_WaterJetOff";
                objectControlButtons[3].GetComponent<UIButton>().hoverSprite = "Btn_WaterJetOff";
                objectControlButtons[3].GetComponent<UIButton>().normalSprite = "Btn_WaterJetOff";
                objectControlButtons[3].GetComponent<UIButton>().pressedSprite = "Btn_WaterJetOff";
                break;
            case 58:   //왼쪽 on
            case 59:   //위 on
            case 60:   //오른쪽 on
            case 61:   //아래 on
            case 127:  //왼쪽
            case 128:  //위
            case 129:  //오른쪽
            case 130:  //아래
                objectControlButtons[3].GetComponent<UISprite>().spriteName = "Btn_WaterJetOn";
                objectControlButtons[3].GetComponent<UIButton>().disabledSprite = "Btn_WaterJetOn";
                objectControlButtons[3].GetComponent<UIButton>().hoverSprite = "Btn_WaterJetOn";
                objectControlButtons[3].GetComponent<UIButton>().normalSprite = "Btn_WaterJetOn";
                objectControlButtons[3].GetComponent<UIButton>().pressedSprite = "Btn_WaterJetOn";
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Swaps the selected object in place for one of the given type and keeps its cell. Only the
    /// scene object is removed here. The level entry is then retyped through
    /// Global.activeLevel.replaceObject rather than removed and added again, and only when
    /// GameEngine.PlaceObject succeeds.
    /// </summary>
    private void replaceObject(int type)
    {   //selectedObject => type

        WaterZetOnOffImage(type);

        // The world position is truncated to whole units, the same way Update_Editor converts the
        // pointer.
        int selected_x = (int)selectedObject.transform.position.x;
        int selected_y = (int)selectedObject.transform.position.y;

        // Same conversion as everywhere else. For example, world (10, -3) is map cell (14, 5).
        int map_selected_x = selected_x + 4;
        int map_selected_y = (-selected_y + 2);

        //Destroy.cs에서 창을 닫고 없앴기 때문에
        //여기서 또 지우는 과정이 필요하지 않음.
        selectedObject.GetComponent<Destroy>().Remove_GameObjectOnly();

        // If placement fails, the old scene object is already gone and the level entry keeps the
        // old type.
        if (GameEngine.PlaceObject(type, selected_x, selected_y))
        {
            Global.activeLevel.replaceObject(map_selected_x, map_selected_y, selectedObjectType, type);
            // The last entry of gMapObjects is taken as the newly placed object. Passing a
            // different object deselects the old reference and opens the control panel for the new
            // one.
            ToggleObjectControlPanel(GameEngine.gMapObjects[GameEngine.gMapObjects.Count - 1]);
        }
    }

    /// <summary>
    /// Works on any object, not just the selection. It removes the object fully with Remove, then
    /// places the new type through PlaceObject_edit, which writes both the level data and the
    /// scene.
    /// </summary>
    private void replaceObject(GameObject selected, int type)
    {   //selected => selectedObject

        int selected_x = (int)selected.transform.position.x;
        int selected_y = (int)selected.transform.position.y;

        int map_selected_x = selected_x + 4;
        int map_selected_y = (-selected_y + 2);

        //Destroy.cs에서 창을 닫고 없앴기 때문에
        //여기서 또 지우는 과정이 필요하지 않음.
        selected.GetComponent<Destroy>().Remove();

        // PlaceObject_edit reads the type from Global.btnSelected, so the current brush is swapped
        // out around the call and put back afterwards.
        int temp = Global.btnSelected;
        Global.btnSelected = type;

        PlaceObject_edit(selected_x, selected_y, map_selected_x, map_selected_y);
        Global.btnSelected = temp;
    }

    /// <summary>
    /// Flips a water jet between its on and off variant. Types 58–61 pair with 63–66 (an offset of
    /// 5), and 127–130 pair with 131–134 (an offset of 4). Every other type does nothing.
    /// </summary>
    public void ToggleObject()
    {   //selectedObject => type

        switch(selectedObjectType)
        {
            case 58: //왼쪽 on
                replaceObject(63);
                break;
            case 59: //위 on
                replaceObject(64);
                break;
            case 60: //오른쪽 on
                replaceObject(65);
                break;
            case 61: //아래 on
                replaceObject(66);
                break;
            case 63:  //왼쪽 off
                replaceObject(58);
                break;
            case 64:  //위 off
                replaceObject(59);
                break;
            case 65:  //오른쪽 off
                replaceObject(60);
                break;
            case 66:  //아래 off
                replaceObject(61);
                break;
            case 127:  //왼쪽
                replaceObject(131);
                break;
            case 128:  //위
                replaceObject(132);
                break;
            case 129:  //오른쪽
                replaceObject(133);
                break;
            case 130:  //아래
                replaceObject(134); 
                break;
            case 131:  //왼쪽 off
                replaceObject(127);
                break;
            case 132:  //위 off
                replaceObject(128);
                break;
            case 133:  //오른쪽 off
                replaceObject(129);
                break;
            case 134:  //아래 off
                replaceObject(130);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Rotates the selected object by replacing it with the next type in its cycle. Spikes run
    /// 5→16→6→17→7→18→8→19→5, so a full turn takes eight presses.
    /// </summary>
    public void RotateObject()
    {   //selectedObject => type
        // Suppresses SetObjectHistory while the replacements below run.
        bRotate = true;

        switch (selectedObjectType)
        {
            // The fox is not replaced. Its facing is stored as nFoxDirection, where 0 becomes 1
            // and any other value flips sign, and it is applied as the sign of the x scale. For
            // example, -1 gives a scale of (-0.8, 0.8, 1).
            case 0:  //Fox
                if (Global.activeLevel.nFoxDirection == 0)
                {
                    Global.activeLevel.nFoxDirection = 1;
                }
                else
                {
                    Global.activeLevel.nFoxDirection *= -1;
                }
                GameEngine.Fox.transform.localScale = new Vector3(0.8f * Global.activeLevel.nFoxDirection, 0.8f, 1);
                break;

            case 5:  //Spike
                replaceObject(16);
                break;
            case 6:  //Spike
                replaceObject(17);
                break;
            case 7:  //Spike
                replaceObject(18);
                break;
            case 8:  //Spike
                replaceObject(19);
                break;

            case 16:  //Spike
                replaceObject(6);
                break;
            case 17:  //Spike
                replaceObject(7);
                break;
            case 18:  //Spike
                replaceObject(8);
                break;
            case 19:  //Spike
                replaceObject(5);
                break;

            // White bars cycle 70→73→71→72→70, and yellow bars cycle 74→77→75→76→74.
            case 70:  //WhiteBar
                replaceObject(73);
                break;
            case 71:  //WhiteBar
                replaceObject(72);
                break;
            case 72:  //WhiteBar
                replaceObject(70);
                break;
            case 73:  //WhiteBar
                replaceObject(71);
                break;

            case 74:  //YellowBar
                replaceObject(77);
                break;
            case 75:  //YellowBar
                replaceObject(76);
                break;
            case 76:  //YellowBar
                replaceObject(74);
                break;
            case 77:  //YellowBar
                replaceObject(75);
                break;


            // Water jets cycle 58→130→61→127→59→128→60→129→58 when on.
            case 58: //왼쪽 on
                replaceObject(130);
                break;
            case 59: //위 on
                replaceObject(128);
                break;
            case 60: //오른쪽 on
                replaceObject(129);
                break;
            case 61: //아래 on
                replaceObject(127);
                break;
            // When off they cycle 63→134→66→131→64→132→65→133→63. Each step therefore keeps the
            // on/off state, and position by position it matches the ToggleObject pairs, so
            // rotating and toggling can be done in either order.
            case 63:  //왼쪽 off
                replaceObject(134);
                break;
            case 64:  //위 off
                replaceObject(132);
                break;
            case 65:  //오른쪽 off
                replaceObject(133);
                break;
            case 66:  //아래 off
                replaceObject(131);
                break;
            case 127:  //왼쪽
                replaceObject(59);
                break;
            case 128:  //위
                replaceObject(60);
                break;
            case 129:  //오른쪽
                replaceObject(58);
                break;
            case 130:  //아래
                replaceObject(61);
                break;
            case 131:  //왼쪽 off
                replaceObject(64);
                break;
            case 132:  //위 off
                replaceObject(65);
                break;
            case 133:  //오른쪽 off
                replaceObject(63);
                break;
            case 134:  //아래 off
                replaceObject(66);
                break;
            default:
                break;
            
        }
        bRotate = false;
    }

    /// <summary>
    /// Selecting a new object first ends the old selection: it clears bUIActive and drops the old
    /// object's highlight. It then adopts the new object and opens its panel.
    /// </summary>
    public void ToggleObjectControlPanel(GameObject obj)
    {
        // Tapping the object that is already selected goes straight to the int overload, which
        // toggles panel 3 shut or open.
        if (!obj.Equals(selectedObject))
        {
            if (selectedObject != null)
            {
                selectedObject.GetComponent<Destroy>().bUIActive = false;
                NoneHighLightObject(selectedObject, selectedObjectType);
            }
            selectedObject = obj;
            // The type is the integer after the first '_' in the object's name. A name whose
            // second part is not numeric makes int.Parse throw, and a name with no '_' fails on
            // the index.
            selectedObjectType = int.Parse(obj.gameObject.name.Split('_')[1]);

            // Closed here so that the toggle in the int overload always opens the panel for a
            // newly chosen object.
            panels[3].SetActive(false);
            ToggleObjectControlPanel(selectedObjectType);
        }
        else
            ToggleObjectControlPanel(selectedObjectType);
    }

    /// <summary>
    /// -1 ends the selection: it hides the hint, closes panel 3, clears bUIActive, drops the
    /// highlight and restores the anchor buttons. Any other type toggles panel 3 for
    /// selectedObject, which must not be null on that path.
    /// </summary>
    public void ToggleObjectControlPanel(int type)
    {
        if (type == -1)
        {
            bObjSelectedAlone = false;
            if (Object_Director.activeInHierarchy)
            {
                Object_Director.SetActive(false);
            }
            panels[3].SetActive(false);
            if (selectedObject != null)
            {
                selectedObject.GetComponent<Destroy>().bUIActive = false;
            }
            NoneHighLightObject(selectedObject, selectedObjectType);
            ActiveButtons();
        }
        else
        {
            // Toggles the panel. bUIActive on the object's Destroy component then mirrors whether
            // its panel is open.
            panels[3].SetActive(!panels[3].activeInHierarchy);

            selectedObject.GetComponent<Destroy>().bUIActive = panels[3].activeInHierarchy;

            if (panels[3].activeInHierarchy)
            {
                // Shows the buttons each type can use. Types not listed keep whatever buttons the
                // previous object left visible.
                switch(type)
                {
                    case 70:    //White Bar
                    case 71:
                    case 72:
                    case 73:
                    case 74:    //Yellow Bar
                    case 75:
                    case 76:
                    case 77:
                    case 5:    //Angle Spike
                    case 6:
                    case 7:
                    case 8:
                    case 16:    //Angle Blade
                    case 17:
                    case 18:
                    case 19:
                        // Button 1 is shown for the bars and spikes that RotateObject cycles, and
                        // button 3 for the water jets that ToggleObject flips.
                        objectControlButtons[1].SetActive(true);
                        objectControlButtons[2].SetActive(false);
                        objectControlButtons[3].SetActive(false);
                        objectControlButtons[4].SetActive(false);
                        break;
                    case 55:   //Magnet
                    case 56:   //Shield
                    case 57:   //Gravity Ball
                    case 68:   //Star Magnet
                    case 69:   //Star Gravity
                    case 79:   //Breakable Brick
                    case 80:   //Breakable Brick 2
                    case 0:    //Fox
                    case 2:    //Goal
                    case 3:    //Star
                    case 13:   //Marimo
                    case 20:   //Air Spike
                    case 22:   //Mini Black hole
                    case 41:   //Star Key
                        objectControlButtons[1].SetActive(false);
                        objectControlButtons[2].SetActive(false);
                        objectControlButtons[3].SetActive(false);
                        objectControlButtons[4].SetActive(false);
                        break;
                    // Button 2 appears for the types SetWarpLink and SetLinkText handle: warps,
                    // the two orbs and the magic stone.
                    case 14:   //Warp Orange
                    case 15:   //Warp Blue
                        objectControlButtons[1].SetActive(false);
                        objectControlButtons[2].SetActive(true);
                        objectControlButtons[3].SetActive(false);
                        objectControlButtons[4].SetActive(false);
                        break;
                    case 58:   //Water Jet
                    case 59:   //Water Jet
                    case 60:   //Water Jet
                    case 61:   //Water Jet
                    case 63:   //Water Jet
                    case 64:   //Water Jet
                    case 65:   //Water Jet
                    case 66:   //Water Jet
                    case 127:   //Water Jet
                    case 128:   //Water Jet
                    case 129:   //Water Jet
                    case 130:   //Water Jet
                    case 131:   //Water Jet
                    case 132:   //Water Jet
                    case 133:   //Water Jet
                    case 134:   //Water Jet
                        objectControlButtons[1].SetActive(true);
                        objectControlButtons[2].SetActive(false);
                        objectControlButtons[3].SetActive(true);
                        objectControlButtons[4].SetActive(false);
                        break;
                    case 62:   //Blue Orb
                    case 67:   //Green Orb
                    case 78:   //Magic Stone
                        objectControlButtons[1].SetActive(false);
                        objectControlButtons[2].SetActive(true);
                        objectControlButtons[3].SetActive(false);
                        objectControlButtons[4].SetActive(false);
                        break;
                    // Button 4 appears only for type 81, and SetStarType drives it.
                    case 81:   //Light Orb
                        objectControlButtons[1].SetActive(false);
                        objectControlButtons[2].SetActive(false);
                        objectControlButtons[3].SetActive(false);
                        objectControlButtons[4].SetActive(true);
                        break;
                }

                // Re-enabling the grid lets it lay out the buttons just shown or hidden.
                panels[3].GetComponentInChildren<UIGrid>().enabled = true;
                HighLightObject(selectedObject, selectedObjectType);
            }
            else
            {
                NoneHighLightObject(selectedObject, selectedObjectType);
            }

        }

        // Runs for every type. For non-water-jet types, including -1, it changes nothing.
        WaterZetOnOffImage(type);
    }

    /// <summary>
    /// Switches between terrain and object mode after ending any selection, popup, history mark or
    /// erase state. btnSelected becomes -1, so nothing is placed until a new pick is made.
    /// </summary>
    public void ToggleObjectMode(Transform button)
    {
        Object_Director.SetActive(false);
        // -1 closes every panel and empties the popup stack.
        TogglePanels(-1);
        HistoryUnselect();
        BrushModeSelect.gameObject.SetActive(false);
        Global.btnSelected = -1;
        if (bErase)
        {
            bErase = false;
        }
        // bObjectMode still holds the old mode here. It flips at the end.
        if (bObjectMode)
        {
            terrainMode.SetActive(true);
            objectMode.SetActive(false);
            // The mode switch knob sits at -17 in terrain mode and at 17 in object mode.
            button.localPosition = new Vector3(-17f, 0, 0);
            // GameObject.Find only returns active objects, so btn_Brush must be active once
            // terrainMode is shown.
            SwapTerrainOrder(false);
            ToggleBrushMode(GameObject.Find("btn_Brush").transform);
        }
        else
        {
            terrainMode.SetActive(false);
            objectMode.SetActive(true);
            button.localPosition = new Vector3(17f, 0, 0);
            SwapTerrainOrder(true);
        }
        bObjectMode = !bObjectMode;
    }

    /// <summary>
    /// Turns the Collider2D of every object flagged bIsObject on when front is true and off
    /// otherwise. Non-object entries keep their colliders. Each entry in gMapObjects needs a
    /// Destroy component.
    /// </summary>
    private void SwapTerrainOrder(bool front)
    {
        foreach (GameObject obj in GameEngine.gMapObjects)
        {
            if (obj.GetComponent<Destroy>().bIsObject)
            {
                obj.GetComponent<Collider2D>().enabled = front;
            }
        }
    }

    /// <summary>
    /// Returns to painting with the last brush, saved in currentButton. It moves the marker onto
    /// the pressed button and re-enables the rotate button that ToggleEraser dims.
    /// </summary>
    public void ToggleBrushMode(Transform pressed)
    {
        Object_Director.SetActive(true);
        BrushModeSelect.gameObject.SetActive(true);
        BrushModeSelect.SetParent(pressed);
        BrushModeSelect.localScale = new Vector3(1, 1, 1);
        BrushModeSelect.localPosition = new Vector3(0, 0, 0);
        terrainRotateButton.GetComponent<UISprite>().alpha = 1;
        terrainRotateButton.GetComponent<UIButton>().enabled = true;
        TogglePanels(-1);
        bDraw = true;
        bErase = false;
        // Restores the brush chosen last, so a rotated brush keeps its rotation after a detour
        // through the eraser or object mode.
        Global.btnSelected = currentButton;
        if (Global.btnSelected == 1)
        {
            Object_Director_Descript.text = Global.Strings[19][31];
        }
        else
        {
            Object_Director_Descript.text = Global.Strings[19][31];
        }
    }

    /// <summary>
    /// Enters erase mode. The marker moves onto the pressed button, btnSelected becomes the Eraser
    /// value and the rotate button is dimmed.
    /// </summary>
    public void ToggleEraser(Transform pressed)
    {
        Object_Director.SetActive(true);
        Object_Director_Descript.text = Global.Strings[19][30];
        BrushModeSelect.gameObject.SetActive(true);
        BrushModeSelect.SetParent(pressed);
        BrushModeSelect.localScale = new Vector3(1, 1, 1);
        BrushModeSelect.localPosition = new Vector3(0, 0, 0);
        TogglePanels(-1);
        Global.btnSelected = (int)TerrainSelect.Eraser;
        // Only touches the rotate button if it is currently shown. ToggleBrushMode undoes this.
        if (terrainRotateButton.activeInHierarchy)
        {
            terrainRotateButton.GetComponent<UISprite>().alpha = 0.5f;
            terrainRotateButton.GetComponent<UIButton>().enabled = false;
        }
        bErase = true;
    }

    /// <summary>
    /// Toggles panel 1. ToggleObjectPanel below does the same for panel 2.
    /// </summary>
    public void ToggleBrushPanel()
    {
        TogglePanels(1);
    }
    public void ToggleObjectPanel()
    {
        TogglePanels(2);
    }

    /// <summary>
    /// Per-frame editor input. It first handles flags set from static code, then maps a press to a
    /// map cell and dispatches on Global.btnSelected.
    /// </summary>
    private void Update_Editor()
    {
        // ObjectDestroyed is static and can only raise this flag, so the instance destroys the
        // FoxFire object here on the next frame.
        if (bPlayerDestroyed)
        {
            Destroy(GameEngine.FoxFire.gameObject);
            bPlayerDestroyed = false;
        }

        // A static request to reapply the current pick. A bCursorType of 0 only clears the
        // request.
        if (bCursorChanged)
        {
            if (bCursorType == 0)
            {
            }
            else
            {
                ToggleEditObject();
            }
            bCursorChanged = false;
        }

        // Ignores input during multi-touch, in erase mode, while paused, while bDraw is false, or
        // while any panel or popup is on the stack.
        if (Input.touchCount <= 1 && bDraw && !bErase && !bPause && Global.loadedObjects.Count == 0)
        {

            // Uses Camera.main rather than LevelCam.
            Vector3 inpos = Camera.main.ScreenToWorldPoint(Input.mousePosition);      //터치/마우스 입력좌표
            /*◆중요◆ x, y offset 계산
             * x   : - 4
             * y   : + 2
             */
            int x = (int)inpos.x;
            int y = (int)inpos.y;

            // (int) truncates toward zero. For example, world (10.7, -3.2) gives x 10 and y -3,
            // which is map cell (14, 5).
            int map_x = x + 4;   //맵상 x,y로 변환
            int map_y = (-y) + 2;

            // Outside the grid the cell is clamped to the nearest edge, and only a move in
            // progress is finished there. For example, on a 45-wide level map_x 54 becomes 44.
            // Every other action is dropped for this frame.
            if (map_y < 0 || map_y >= Global.activeLevel.height || map_x < 0 || map_x >= Global.activeLevel.width)
            {
                //index out of bounds!
                if (map_y < 0) { map_y = 0; }
                else if (map_y >= Global.activeLevel.height) { map_y = Global.activeLevel.height - 1; }

                if (map_x < 0) { map_x = 0; }
                else if (map_x >= Global.activeLevel.width) { map_x = Global.activeLevel.width - 1; }

                if (Global.btnSelected == (int)TerrainSelect.Move)
                {
                    MouseUp(map_x, map_y,x,y);
                }
                return;
            }

            // Move, the three link modes and ObjectSelect have their own handlers. Every other
            // value is treated as a brush or object to place.
            switch (Global.btnSelected)
            {
                case (int)TerrainSelect.Move:   // 오브젝트 이동
                    HandleObjectMove(inpos,x,y,map_x,map_y);
                    break;
                case (int)TerrainSelect.Link:
                case (int)TerrainSelect.WarpLink:
                case (int)TerrainSelect.ObjectLink:
                    HandleObjectLink(inpos,x,y,map_x,map_y);
                    break;
                case (int)TerrainSelect.ObjectSelect:
                    HandleObjectSelect(inpos, x, y, map_x, map_y);
                    break;
                default:    //일반적인 오브젝트 배치 / 제거
                    HandleObjectPlacement(inpos, x, y, map_x, map_y);
                    break;
            }

        }
    }

    private static int[] link_1 = null_link;
    private static int[] link_2 = null_link;
    /// <summary>
    /// Sentinel {-99, -99, -99} for an empty link end. ToggleEditObject's LinkObjects case resets
    /// link_1 and link_2 to it.
    /// </summary>
    private static int[] null_link = { -99, -99, -99 };
    /// <summary>
    /// True between a press on the selected object and the release that MouseUp commits.
    /// </summary>
    private bool bMove = false;
    /// <summary>
    /// Cell and world position from before the drag, used to undo a rejected move.
    /// </summary>
    private int orig_x;
    private int orig_y;
    private Vector3 orig_transform_pos = new Vector3();


    private float fTouchTimer = 0f;
    /// <summary>
    /// Set by PlaceObject_edit when Ground is placed. HandleObjectPlacement keeps placing every
    /// frame while it is set and clears it on release.
    /// </summary>
    public static bool bDrag = false;
    /// <summary>
    /// Static requests read by Update_Editor. A change with a nonzero bCursorType reapplies
    /// ToggleEditObject on the next frame.
    /// </summary>
    public static bool bCursorChanged = false;
    public static int bCursorType = 1;
    public static bool bLongTouch = false;
    private bool checkCollider = false;
    /// <summary>
    /// Flipped on each single-object tap in HandleObjectSelect, so the hint shows on every other
    /// tap. Closing the panel through type -1 resets it.
    /// </summary>
    private bool bObjSelectedAlone = false;
    /// <summary>
    /// The object picked once in a chooser. A second tap on the same one confirms it.
    /// EventObjectType is parsed from its name in the same way as selectedObjectType.
    /// </summary>
    private GameObject EventObject = null;
    private int EventObjectType;
    /// <summary>
    /// Frame placed on the chosen background button.
    /// </summary>
    public GameObject BackgroundSelect;
    
    TouchScreenKeyboard keyboard;
    bool bUserInput;

    bool startmove;
    Vector3 lastpos;
    Vector3 Campos;
    /// <summary>
    /// Right limit for camera x, kept at level width - 27.
    /// </summary>
    float x_bound = 0;
    /// <summary>
    /// Static flag set elsewhere.
    /// </summary>
    public static bool bPlayerPlaced = false;
    /// <summary>
    /// Raised by ObjectDestroyed when the fox is removed, and consumed by Update_Editor.
    /// </summary>
    private static bool bPlayerDestroyed = false;

    
    /// <summary>
    /// True while SetWarpLink or SetStarType link mode is on. It changes how RemoveObject counts
    /// stars and whether ActiveButtons restores the anchors.
    /// </summary>
    public bool bLinkMode = false;
    /// <summary>
    /// The object whose links are being edited. It is left out of the linkable highlight.
    /// </summary>
    GameObject OriginLinkPortal = null;
    /// <summary>
    /// True while the link chooser is open.
    /// </summary>
    public static bool bObjectSelect = false;
    /// <summary>
    /// Makes sure the +25 and -25 sorting offsets for linkable objects are each applied only once.
    /// </summary>
    private bool bShowLinkable;
    /// <summary>
    /// One flag shared by the single and the layered highlight, so only one of them can be raised
    /// at a time.
    /// </summary>
    private bool bHighlighted;
    /// <summary>
    /// Anchor buttons dimmed and disabled during choosers, linking and moving.
    /// </summary>
    public UIButton[] AnchorButtons;
    
    /// <summary>
    /// Recorded by ToggleObjectMove.
    /// </summary>
    private GameObject moveObject = null;
    public static bool bBlockSelectUI = false;

    /// <summary>
    /// Drag-to-move for the selected object. A press on it starts the drag, each later frame moves
    /// it, and the release commits the move through MouseUp.
    /// </summary>
    private void HandleObjectMove(Vector3 inpos, int x, int y, int map_x, int map_y)
    {
        if (Input.GetMouseButtonDown(0))
        {
            Vector2 inpos_2d = new Vector2(inpos.x, inpos.y);
            RaycastHit2D[] hits = Physics2D.RaycastAll(inpos_2d, Vector2.zero);
            
            // Only a press that hits the selected object itself starts a drag. Other hits are
            // ignored, so a drag never picks up a different object.
            if (hits.Length != 0 && bObjectMode)
            {
                foreach(RaycastHit2D hit in hits)
                {
                    if (hit.transform.gameObject == selectedObject)
                    {
                        bMove = true;
                        // The original cell uses the same +4 / 2 - y conversion as the pointer.
                        orig_transform_pos = selectedObject.transform.position;
                        orig_y = -(int)selectedObject.transform.position.y + 2;
                        orig_x = (int)(selectedObject.transform.position.x + 4f);

                        Debug.Log("Mouse DOWN!");
                        break;
                    }
                }
                
            }
        }
        else if (Input.GetMouseButtonUp(0))
        {
            // A release always goes to MouseUp, which does nothing unless a drag is running.
            MouseUp(map_x, map_y, x, y);
        }
        else if (bMove)
        {
            // Hides the hint while dragging. MouseUp shows it again.
            if (Object_Director.activeInHierarchy)
            {
                Object_Director.SetActive(false);
            }
            Debug.Log("Move Mode: " + map_x + ", " + map_y);
            // Follows the pointer in whole units every frame. The level data is not touched until
            // release.
            selectedObject.transform.position = new Vector3(x, y);
        }
    }

    /// <summary>
    /// Commits a drag through Global.activeLevel.moveObject. Results 0, -1 and -2 each put the
    /// object back at orig_transform_pos. Any other value snaps it to the target cell.
    /// </summary>
    void MouseUp(int map_x, int map_y, int x, int y)
    {
        if (bMove)
        {
            if (!Object_Director.activeInHierarchy)
            {
                Object_Director.SetActive(true);
                Object_Director_Descript.text = Global.Strings[19][60];
            }
            
            bMove = false;
            
            int res;
            // The type is passed so the level can find the right object at the original cell.
            res = Global.activeLevel.moveObject(orig_x, orig_y, map_x, map_y, selectedObjectType);
            if (res == 0)
            {
                Debug.Log("Move Mode: Object Does Not Exist");
                selectedObject.transform.position = orig_transform_pos;
            }
            else if (res == -1)
            {
                Debug.Log("Move Mode: Out of Bounds");
                selectedObject.transform.position = orig_transform_pos;
            }
            else if (res == -2)
            {
                Debug.Log("Move Mode: Object Already Exists at Target Location");
                selectedObject.transform.position = orig_transform_pos;
            }
            else
            {
                // Converts back with x = map_x - 4 and y = 2 - map_y. For example, cell (14, 5)
                // becomes (10, -3).
                selectedObject.transform.position = new Vector3(map_x - 4, -map_y + 2);
            }
        }
    }

    /// <summary>
    /// Link-mode press. It collects the objects under the pointer that CheckLinkable accepts for
    /// the selected type. One candidate is linked at once. Several open a chooser that needs two
    /// taps. None closes an open chooser.
    /// </summary>
    void HandleObjectLink(Vector3 inpos, int x, int y, int map_x, int map_y)
    {
        if (Input.GetMouseButtonDown(0))
        {
            Debug.Log("Link Mode: " + map_x + ", " + map_y);
            // The pending-pick marker and the scroll hint start hidden on every press.
            objectSelectArrow.SetActive(false);
            objectSelectSquare.SetActive(false);
            Vector2 inpos_2d = new Vector2(inpos.x, inpos.y);
            RaycastHit2D[] hits = Physics2D.RaycastAll(inpos_2d, Vector2.zero);
            // Lowers the previous press's group before the list is cleared. A single entry was
            // never raised, so it is skipped.
            if (LayerdObjects.Count > 1)
            {
                NoneHighLightLayerdObject();
            }
            LayerdObjects.Clear();
            
            // Object colliders are only active in object mode, so hits are only used there.
            if (hits.Length != 0 && bObjectMode)
            {
                objectSelectSquare.transform.SetParent(objectSelectPanel.transform);
                objectSelectSquare.transform.localPosition = new Vector3(0, 0, 0);
                // The chooser is rebuilt from scratch on every press.
                NGUITools.DestroyChildren(objectSelectGrid);
                int num_obj = 0;
                GameObject final_object = null;
                foreach (RaycastHit2D hit in hits)
                {
                    Destroy obj_layer = hit.transform.GetComponent<Destroy>();
                    // Needs a Destroy component flagged as an object whose type can link to the
                    // selected one.
                    if (obj_layer != null && obj_layer.bIsObject && CheckLinkable(hit.transform.GetComponent<Destroy>().objectType))
                    {
                        final_object = hit.transform.gameObject;

                        num_obj++;
                        GameObject objectbutton = Instantiate(objectButton, Vector3.zero, Quaternion.identity);
                        objectbutton.transform.SetParent(objectSelectGrid, false);
                        UISprite UIobj = objectbutton.GetComponent<UISprite>();
                        UIobj.spriteName = GetObjectImageName(hit.transform.GetComponent<Destroy>().objectType);

                        UIobj.MakePixelPerfect();
                        UIobj.transform.localScale = new Vector3(0.7f, 0.7f, 0.7f);

                        // foreach gives each iteration its own hit variable, so each button's
                        // lambda links its own object.
                        EventDelegate.Add(objectbutton.GetComponent<UIButton>().onClick, () => ObjectLinkEvent(hit.transform.gameObject,objectbutton.transform));
                        LayerdObjects.Add(hit.transform.gameObject);
                    }
                    Debug.Log("hit object : " + hit.collider.gameObject.name);
                }

                // With several candidates the control panel closes and the chooser opens with the
                // candidates raised together.
                if (num_obj > 1)
                {
                    // Six or more buttons enable scrolling and the scroll hint arrow.
                    if (num_obj >= 6)
                    {
                        objectSelectScroll.GetComponent<UIScrollView>().enabled = true;
                        objectSelectArrow.SetActive(true);
                    }
                    else
                    {
                        objectSelectScroll.GetComponent<UIScrollView>().enabled = false;
                    }

                    // Puts the scroll view back to a fixed start offset each time the chooser
                    // opens.
                    objectSelectScroll.clipOffset = new Vector2(472, 0);
                    objectSelectScroll.transform.localPosition = new Vector3(0, 0, 0);
                    ToggleObjectControlPanel(-1);

                    // The general linkable highlight is dropped so that only this press's
                    // candidates are raised.
                    HideLinkableObject();
                    bObjectSelect = true;
                    objectSelectPanel.SetActive(true);
                    objectSelectGrid.GetComponent<UIGrid>().enabled = true;
                    HighLightLayerdObject();
                    Object_Director.SetActive(true);
                    Object_Director_Descript.text = Global.Strings[19][65];
                }
                else if (num_obj == 0)
                {
                    // A press on nothing linkable closes an open chooser and returns to the
                    // selected object's panel and highlight.
                    if (bObjectSelect)
                    {
                        objectSelectPanel.SetActive(false);
                        ToggleObjectControlPanel(selectedObject);
                        bObjectSelect = false;
                        ShowLinkableObject();

                        if (EventObject != null)
                        {
                            NoneHighLightObject(EventObject, EventObjectType);
                            EventObject = null;
                        }
                    }  
                }
                else
                {
                    // Exactly one candidate links at once, without the chooser.
                    SetLinkText();
                    final_object.GetComponent<Destroy>().Link();
                    objectSelectPanel.SetActive(false);
                    bObjectSelect = false;
                }   
            }
            else if (bObjectSelect)
            {
                // A press on empty space closes an open chooser in the same way.
                objectSelectPanel.SetActive(false);
                ToggleObjectControlPanel(selectedObject);
                bObjectSelect = false;
                ShowLinkableObject();

                if (EventObject != null)
                {
                    NoneHighLightObject(EventObject, EventObjectType);
                    EventObject = null;
                }
            }
        }
    }

    /// <summary>
    /// Select-mode press. A UI-layer hit cancels the normal clearing. No hits deselects. One object
    /// toggles its control panel. Several objects open a chooser that needs two taps.
    /// </summary>
    void HandleObjectSelect(Vector3 inpos, int x, int y, int map_x, int map_y)
    {
        
        if (Input.GetMouseButtonDown(0))
        {
            // Reset on every press. It becomes true at the first hit on layer 5, Unity's built-in
            // UI layer.
            checkCollider = false;
            Vector2 inpos_2d = new Vector2(inpos.x, inpos.y);
            RaycastHit2D[] hits = Physics2D.RaycastAll(inpos_2d, Vector2.zero);
            objectSelectArrow.SetActive(false);
            objectSelectSquare.SetActive(false);
            EventObject = null;

            // Clearing runs once for each hit examined before the first UI-layer hit. Once a
            // UI-layer hit is seen, later hits clear nothing.
            if (hits.Length > 0 && Global.btnSelected == (int)TerrainSelect.ObjectSelect)
            {
                for (int i = 0; i < hits.Length; i++)
                {
                    if (hits[i].collider.gameObject.layer == 5)
                    {
                        checkCollider = true;
                    }
                    if (!checkCollider)
                    {
                        // Both checks end with OriginLinkPortal cleared, so any link origin is
                        // forgotten.
                        if (selectedObject != null && selectedObject == OriginLinkPortal)
                        {
                            OriginLinkPortal = null;
                        }
                        if (OriginLinkPortal != null)
                        {
                            OriginLinkPortal = null;
                        }
                        ToggleObjectControlPanel(-1);
                        HideWarpLinks();
                        objectSelectPanel.SetActive(false);
                        Object_Director.SetActive(false);
                    }
                }
            }

            // A press on empty space ends the selection and removes all link arrows.
            if (hits.Length == 0)
            {
                ToggleObjectControlPanel(-1);
                HideWarpLinks();
                objectSelectPanel.SetActive(false);
                Debug.Log("0 Hits");
            }
            else if (bObjectMode)
            {
                // Object colliders only exist in object mode, so only then are hits sorted into
                // objects.
                objectSelectSquare.transform.SetParent(objectSelectPanel.transform);
                objectSelectSquare.transform.localPosition = new Vector3(0, 0, 0);
                // The chooser buttons are destroyed before the loop, even if the loop then returns
                // early.
                NGUITools.DestroyChildren(objectSelectGrid);
                int num_obj = 0;
                GameObject final_object = null;
                foreach (RaycastHit2D hit in hits)
                {
                    // Any UI-layer hit other than one named DraggablePanel ends the handler at
                    // once, leaving the rest of the press unhandled.
                    if (hit.collider.gameObject.layer == 5 && hit.collider.gameObject.name != "DraggablePanel")
                    {
                        Debug.Log("UI Hits");
                        return;
                    }
                    Destroy obj_layer = hit.transform.GetComponent<Destroy>();
                    if (obj_layer!=null && obj_layer.bIsObject)
                    {
                        num_obj++;
                        GameObject objectbutton = Instantiate(objectButton, Vector3.zero, Quaternion.identity);
                        objectbutton.transform.SetParent(objectSelectGrid, false);
                        UISprite UIobj = objectbutton.GetComponent<UISprite>();
                        // The type comes from the name, not from the Destroy component.
                        int type = int.Parse(hit.transform.gameObject.name.Split('_')[1]);
                        UIobj.spriteName = GetObjectImageName(type);
                        
                        UIobj.MakePixelPerfect();
                        UIobj.transform.localScale = new Vector3(0.7f, 0.7f, 0.7f);

                        // Each lambda captures its own hit, as in HandleObjectLink.
                        EventDelegate.Add(objectbutton.GetComponent<UIButton>().onClick, () => ObjectSelectEvent(hit.transform.gameObject,objectbutton.transform));
                        final_object = hit.transform.gameObject;
                    }
                    
                    Debug.Log("hit object : " + hit.collider.gameObject.name);
                }
                
                // Several objects: the selection ends and the chooser opens.
                if (num_obj > 1)
                {
                    if (num_obj >= 6)
                    {
                        objectSelectScroll.GetComponent<UIScrollView>().enabled = true;
                        objectSelectArrow.SetActive(true);
                    }
                    else
                    {
                        objectSelectScroll.GetComponent<UIScrollView>().enabled = false;
                    }

                    objectSelectScroll.clipOffset = new Vector2(472, 0);
                    objectSelectScroll.transform.localPosition = new Vector3(0, 0, 0);
                    ToggleObjectControlPanel(-1);
                    HideWarpLinks();
                    objectSelectPanel.SetActive(true);
                    objectSelectGrid.GetComponent<UIGrid>().enabled = true;


                    // Anchor buttons are dimmed and disabled while the chooser is open.
                    // ActiveButtons brings them back.
                    for(int i = 0; i < AnchorButtons.Length; i++)
                    {
                        AnchorButtons[i].GetComponent<UISprite>().alpha = 0.5f;
                        AnchorButtons[i].enabled = false;
                    }
                    
                    Object_Director.SetActive(true);
                    Object_Director_Descript.text = Global.Strings[19][62];
                }
                else if (num_obj == 0)
                {
                    // Only non-object colliders were hit, so this counts as empty space.
                    ToggleObjectControlPanel(-1);
                    HideWarpLinks();
                    objectSelectPanel.SetActive(false);
                }
                else
                {
                    // One object: the hint shows on every other tap, and the control panel toggles
                    // for that object.
                    bObjSelectedAlone = !bObjSelectedAlone;
                    Object_Director.SetActive(bObjSelectedAlone);
                    Object_Director_Descript.text = Global.Strings[19][59];
                    objectSelectPanel.SetActive(false);
                    ToggleObjectControlPanel(final_object);
                }
            }
            
        }
    }

    /// <summary>
    /// Placement mode. A press places one object of the current brush type. A placed Ground starts
    /// a drag that places on every following frame until release.
    /// </summary>
    void HandleObjectPlacement(Vector3 inpos,int x, int y, int map_x, int map_y)
    {
        // While dragging, placement runs every frame at the pointer's cell. Cells the level
        // refuses are skipped.
        if (bDrag)
        {
            if(Object_Director.activeInHierarchy)
            {
                Object_Director.SetActive(false);
            }
            PlaceObject_edit(x, y, map_x, map_y);
            if (Input.GetMouseButtonUp(0))
            {
                bDrag = false;
            }
        }
        else if (Input.GetMouseButtonDown(0))
        {
            Debug.Log(Input.mousePosition);
            // Presses within 27 screen pixels of the bottom edge place nothing.
            if (Input.mousePosition.y > 27f)
            {
                if (Object_Director.activeInHierarchy)
                {
                    Object_Director.SetActive(false);
                }
                // On success the editor switches to select mode with the new object selected. It
                // is taken as the last entry of gMapObjects.
                if (PlaceObject_edit(x, y, map_x, map_y))
                {
                    Global.btnSelected = (int)TerrainSelect.ObjectSelect;
                    ToggleObjectControlPanel(GameEngine.gMapObjects[GameEngine.gMapObjects.Count - 1]);
                    Object_Director.SetActive(true);
                    Object_Director_Descript.text = Global.Strings[19][59];
                    objectSelectPanel.SetActive(false);
                    Debug.Log("Object Placed");
                }
                // Placing ends link mode, removes link arrows and clears the history mark, whether
                // or not the placement succeeded.
                bLinkMode = false;
                HideWarpLinks();
                HistoryUnselect();
            }
        }
    }

    /// <summary>
    /// Chooser button in link mode. The first tap on an object marks it and raises it alone. A
    /// second tap on the same object links it and returns to the selected object's panel.
    /// </summary>
    void ObjectLinkEvent(GameObject obj,Transform pos)
    {
        // EventObject still holds the first pick, so equality means this is the confirming tap.
        if (EventObject != obj)
        {
            if (pos != null)
            {
                objectSelectSquare.transform.SetParent(pos);
                objectSelectSquare.transform.localPosition = new Vector3(0, 0, 0);
                objectSelectSquare.SetActive(true);
            }

            if (EventObject != null)
            {
                NoneHighLightObject(EventObject, EventObjectType);
            }
            EventObject = obj;
            EventObjectType = int.Parse(obj.gameObject.name.Split('_')[1]);

            // The group raise is dropped so that the single pick can be raised through the shared
            // bHighlighted flag.
            NoneHighLightLayerdObject();
            LayerdObjects.Clear();
            HighLightObject(EventObject, EventObjectType);
        }
        else
        {
            // The Destroy component performs the link, using the object that was picked twice.
            obj.GetComponent<Destroy>().Link();
            objectSelectPanel.SetActive(false);
            bObjectSelect = false;
            ToggleObjectControlPanel(selectedObject);
            EventObject = null;
        }
    }

    /// <summary>
    /// Chooser button in select mode. The first tap marks and selects the object. A second tap on
    /// it opens its control panel.
    /// </summary>
    void ObjectSelectEvent(GameObject obj, Transform pos)
    {
        if (EventObject != obj)
        {
            if (pos != null)
            {
                objectSelectSquare.transform.SetParent(pos);
                objectSelectSquare.transform.localPosition = new Vector3(0, 0, 0);
                objectSelectSquare.SetActive(true);
            }
            
            if (EventObject != null)
            {
                NoneHighLightObject(EventObject, EventObjectType);
            }
            EventObject = obj;
            EventObjectType = int.Parse(obj.gameObject.name.Split('_')[1]);

            // Because the object becomes the selection before the confirming tap, the later
            // ToggleObjectControlPanel(obj) takes its same-object branch. That branch opens panel
            // 3 again, since the chooser had closed it.
            selectedObject = EventObject;
            selectedObjectType = int.Parse(obj.gameObject.name.Split('_')[1]);
            HighLightObject(EventObject, EventObjectType);
        }
        else
        {
            
            // Hides the hint and restores the anchor buttons, unless link or move mode holds them.
            ActiveButtons();
            if (!bLinkMode)
            {
                Object_Director_Descript.text = Global.Strings[19][59];
            }
            else
            {
                Object_Director.SetActive(false);
            }
            
            objectSelectPanel.SetActive(false);
            ToggleObjectControlPanel(obj);
            EventObject = null;
        }
    }

    /// <summary>
    /// Sprite name for chooser buttons. Spikes, bars and water jets share one sprite per family
    /// whatever their direction.
    /// </summary>
    private string GetObjectImageName(int type)
    {
        switch (type)
        {
            case 0: //Fox
                return "Fox";
            //Angle Spikes
            case 5:
            case 6:
            case 7:
            case 8:
            case 16:
            case 17:
            case 18:
            case 19:
                return "Angle_Spike";
            //White Bar
            case 70:
            case 71:
            case 72:
            case 73:
                return "WhiteBar";
            case 74:    //Yellow Bar
            case 75:    
            case 76:
            case 77:
                return "YellowBar";
            case 2: //Goal
                return "Goal";
            case 3: //Star
                return "Star";
            case 13: //Marimo
                return "Marimo";
            case 20: //Air Spike
                return "AirSpike";
            case 22: // Mini Black hole
                return "MiniBlackhole";
            case 41: // Star Key
                return "StarKey";
            case 55: //Magnet
                return "Magnet";
            case 56: //Shield
                return "Shield";
            case 57: // Gravity Ball
                return "GravityBall";
            case 68: //Star Magnet
                return "SuperchargedStar";
            case 69: //Star Gravity
                // 69 reuses the plain star sprite.
                return "Star";
            case 79:    //Breakable Brick
                return "BreakBrick_1";
            case 80:    //Breakable Brick 2
                return "BreakBrick_2";
            case 14: //Warp
                return "Wormhole_Orange";
            case 15: //Warp
                return "Wormhole_Blue";
            case 58:    //Water Jet
            case 59:    //Water Jet
            case 60:    //Water Jet
            case 61:    //Water Jet
            case 63:    //Water Jet
            case 64:    //Water Jet
            case 65:    //Water Jet
            case 66:    //Water Jet
            case 127:    //Water Jet
            case 128:    //Water Jet
            case 129:    //Water Jet
            case 130:    //Water Jet
            case 131:    //Water Jet
            case 132:    //Water Jet
            case 133:    //Water Jet
            case 134:    //Water Jet
                return "WaterJet";
            case 62:    //Blue Orb
                return "BlueOrb";
            case 67:    //Green Orb
                return "GreenOrb";
            case 78:    //Magic Stone
                return "MagicStone";
            case 81:    //Lihgt Orb
                return "LightOrb";
        }
        // Types not listed return null, which leaves the button's sprite name null.
        return null;
    }


    /// <summary>
    /// Places the Global.btnSelected type at a cell. The level data is written first, and the scene
    /// object only if that succeeds. Returns true only when both steps succeed.
    /// </summary>
    private bool PlaceObject_edit(int x, int y, int map_x, int map_y)
    {
        if (Global.btnSelected == (int)TerrainSelect.Fox)
        {
            // Only one fox can exist. While the level has a player, fox placement returns false.
            if (!Global.activeLevel.PlayerExists())
            {
                // A -1 from addObject stops before anything is placed in the scene.
                if (Global.activeLevel.addObject(map_x, map_y, Global.btnSelected) == -1)
                {

                    return false;
                }
                else
                {
                    return GameEngine.PlaceObject(Global.btnSelected, x, y);
                    
                }
            }
            else
            {
                return false;
            }
        }
        else
        {
            if (Global.activeLevel.addObject(map_x, map_y, Global.btnSelected) == -1)
            {

                return false;
            }
            else
            {
                // Only Ground turns on drag placement.
                if (Global.btnSelected == (int)TerrainSelect.Ground)
                {
                    bDrag = true;
                }
                return GameEngine.PlaceObject(Global.btnSelected, x, y);
            }
        }
    }

    /// <summary>
    /// Editor input runs in the Edit and New modes, and camera panning in Edit_Camera. Any other
    /// mode does nothing here.
    /// </summary>
    void Update()
    {

        // The bitwise | evaluates both comparisons but gives the same result as ||.
        if (Global.nMode == Global.Mode.MapEditor_Edit | Global.nMode == Global.Mode.MapEditor_New)
        {
            Update_Editor();
        }

        else if (Global.nMode == Global.Mode.MapEditor_Edit_Camera)
            Update_Camera();
    }
    
    /// <summary>
    /// Starts a fresh map. It deletes the work-in-progress file, drops the level and reloads this
    /// scene in New mode, so Start takes its New branch.
    /// </summary>
    public void NewMap()
    {
        if (bErase)
        {
            bErase = false;
        }
        // Deleted before the reload, so that Start's attempt to load WIP.xml does not bring back
        // the discarded work.
        Level_IO.DeleteWIP();
        Global.activeLevel = null;
        Global.sCurrentFile = "None";
        Global.nMode = Global.Mode.MapEditor_New;
        SceneManager.LoadScene("MapEditor");
        // LoadScene completes in the next frame, so this clear still runs in the old scene first.
        Global.loadedObjects.Clear();
    }
    /// <summary>
    /// Slider range added to the minimum width of 45, so widths run from 45 to 135.
    /// </summary>
    private static int maxMapSize = 90;

    /// <summary>
    /// Deletes the selected object. It adjusts star-key and star bookkeeping, clears the brush,
    /// removes the object and ends the selection.
    /// </summary>
    public void RemoveObject()
    {
        if (selectedObject != null)
        {
            // Each star key removed drops the first entry of GameEngine.bBlueStar. When none
            // remain and a goal exists, the goal's animator returns to Idle.
            if (selectedObjectType == (int)TerrainSelect.StarKey)
            {
                GameEngine.bBlueStar.RemoveAt(0);
                if (GameEngine.bBlueStar.Count == 0 && GameEngine.GoalTrigger != null)
                    GameEngine.GoalTrigger.GetComponent<Animator>().SetTrigger("Idle");
            }
            else if (selectedObjectType == (int)TerrainSelect.Star || selectedObjectType == (int)TerrainSelect.StarGravity)
            {
                // Outside link mode, a removed star counts again toward the StarCount that must
                // reach 0 before play.
                if (!bLinkMode)
                {
                    StarCount++;
                }
            }
            // Set to -1 before removal, so nothing is placed until a new pick.
            Global.btnSelected = -1;
            selectedObject.GetComponent<Destroy>().Remove();
            ToggleObjectControlPanel(-1);
            HideWarpLinks();
        }
    }

    /// <summary>
    /// Decides whether an object of the given type can be a link target for the selected object.
    /// Only fixed pairs are accepted. Every other pair, including any with nothing selected,
    /// returns false.
    /// </summary>
    private bool CheckLinkable(int type)
    {
        bool linkable=false;
        switch ((TerrainSelect)type)
        {
            // Warps only link to warps.
            case TerrainSelect.WarpOrange:
            case TerrainSelect.WarpBlue:
                if (selectedObjectType == (int)TerrainSelect.WarpOrange || selectedObjectType == (int)TerrainSelect.WarpBlue)
                {
                    linkable = true;
                }
                break;
            // Water jets of every direction link only to a selected blue or green orb.
            case TerrainSelect.WaterJetDown:
            case TerrainSelect.WaterJetLeftDown:
            case TerrainSelect.WaterJetLeftUp:
            case TerrainSelect.WaterJetUp:
            case TerrainSelect.WaterJetRightUp:
            case TerrainSelect.WaterJetRightDown:
            case TerrainSelect.WaterJetLeft:
            case TerrainSelect.WaterJetRight:
            case TerrainSelect.DownWaterJet:
            case TerrainSelect.LeftDownWaterJet:
            case TerrainSelect.LeftUpWaterJet:
            case TerrainSelect.UpWaterJet:
            case TerrainSelect.RightUpWaterJet:
            case TerrainSelect.RightDownWaterJet:
            case TerrainSelect.LeftWaterJet:
            case TerrainSelect.RightWaterJet:
                if (selectedObjectType == (int)TerrainSelect.BlueOrb || selectedObjectType == (int)TerrainSelect.GreenOrb)
                {
                    linkable = true;
                }
                break;
            // Pillars link only to a selected magic stone.
            case TerrainSelect.WhitePillar:
            case TerrainSelect.WhitePillar_Left:
            case TerrainSelect.WhitePillar_Up:
            case TerrainSelect.WhitePillar_Down:
            case TerrainSelect.YellowPillar:
            case TerrainSelect.YellowPillar_Left:
            case TerrainSelect.YellowPillar_Up:
            case TerrainSelect.YellowPillar_Down:
                if (selectedObjectType == (int)TerrainSelect.MagicStone)
                {
                    linkable = true;
                }
                break;
            // Stars link only to a selected light orb.
            case TerrainSelect.Star:
            case TerrainSelect.StarGravity:
                if (selectedObjectType == (int)TerrainSelect.LightOrb)
                {
                    linkable = true;
                }
                break;
            default:
                linkable = false;
                break;
        }
        return linkable;
    }

    /// <summary>
    /// Toggles a non-warp link between the selected source in selectedWarp and the object of the
    /// given type at a position, then redraws the arrows. Types that CheckLinkable rejects are
    /// ignored.
    /// </summary>
    public void InitiateLink(Vector3 position, int type)
    {
        bool linkable = CheckLinkable(type);
        if (!linkable)
        {
            return;
        }
        // Converts the world position to a map cell, e.g. (10, -3) becomes (14, 5).
        int map_y = -(int)position.y + 2;
        int map_x = (int)(position.x + 4f);
        MapObject mo = Global.activeLevel.FindObject_type(map_x, map_y, type);

        if (mo!=null)
        {
            bool isSame=false;
            Debug.Log("Link 2(" + map_x + ", " + map_y + ") - Type : " + type + ", id: " + mo.id);
            link_2 = new int[] { map_x, map_y, mo.id };
            
            // If the target already lists the source's id among its links, the link is removed.
            // Otherwise it is added. Tapping the same target twice therefore restores the original
            // state.
            foreach (Link ln in mo.linkedObjects)
            {
                if (ln.id == selectedWarp[2])
                {
                    isSame = true;
                    Global.activeLevel.UnLinkObjects(selectedWarp, link_2);
                    break;
                }
            }
            if (!isSame)
            {
                Global.activeLevel.LinkObjects(selectedWarp, link_2);
            }
        }
        // Arrows are redrawn even when no object of that type is at the cell.
        ShowWarpLinks_Selected();
    }

    /// <summary>
    /// Static hook that removes a destroyed object's entry from the level data at the cell its
    /// position maps to.
    /// </summary>
    public static void ObjectDestroyed(Vector3 position, int type)
    {
        int map_y = -(int)position.y + 2;
        int map_x = (int)(position.x + 4f);
        // The fox's extra scene object cannot be destroyed from static code, so a flag hands that
        // to Update_Editor.
        if(type == (int)TerrainSelect.Fox)
        {
            bPlayerDestroyed = true;
        }
        Global.activeLevel.removeObject(map_x, map_y, type);
    }

    /// <summary>
    /// Steps drag by 0.1 per press with no bound. The label shows the float's own string form.
    /// </summary>
    public void ModifyDrag(GameObject pressed)
    {
        if (pressed.gameObject.name == "MinusDrag")
        {
            Global.activeLevel.fDrag -= .1f;
        }
        else
        {
            Global.activeLevel.fDrag += .1f;
        }
        txt_Drag.text = Global.activeLevel.fDrag.ToString();
    }
    /// <summary>
    /// Steps gravity by 0.1 per press with no bound, like ModifyDrag.
    /// </summary>
    public void ModifyGravity(GameObject pressed)
    {
        if (pressed.gameObject.name == "MinusGravity")
        {
            Global.activeLevel.fGravity -= .1f;
        }
        else
        {
            Global.activeLevel.fGravity += .1f;
        }
        txt_Gravity.text = Global.activeLevel.fGravity.ToString();
    }
    /// <summary>
    /// Steps the background index by one and keeps it within 0 to backGrounds.Length - 1, then
    /// stores it in the level and shows it.
    /// </summary>
    public void ModifyMap(GameObject pressed)
    {
        if (pressed.gameObject.name == "MinusMap")
        {
            if (mapNum > 0)
            {
                mapNum--;
            }
        }
        else
        {
            if (mapNum >= 0 && mapNum < backGrounds.Length - 1)
            {
                mapNum++;
            }
        }
        Global.activeLevel.nTerrain = mapNum;
        ToggleMap();
        txt_Map.text = mapNum.ToString();
    }

    /// <summary>
    /// Picks a background from the pressed button's name: the third '_'-separated part minus one. A
    /// name whose third part is 1 gives index 0. It then applies that background's gravity and drag
    /// presets.
    /// </summary>
    public void ChangeBackground(GameObject pressed)
    {
        string[] name = pressed.name.Split('_');
        mapNum = int.Parse(name[2]) - 1;
        Global.activeLevel.nTerrain = mapNum;
        ToggleMap();
        txt_Map.text = mapNum.ToString();
        BackgroundSelect.transform.SetParent(pressed.transform);
        BackgroundSelect.transform.localPosition = new Vector3(0, 0, 0);

        // Backgrounds 3 and 8 get gravity 0.3 and drag 0.5. Backgrounds 4 and 9 get 0 and 0. Every
        // other background gets gravity 1 and drag 0.
        switch(mapNum)
        {
            case 3:
                Global.activeLevel.fGravity = 0.3f;
                Global.activeLevel.fDrag = 0.5f;
                break;
            case 4:
                Global.activeLevel.fGravity = 0;
                Global.activeLevel.fDrag = 0;
                break;
            case 8:
                Global.activeLevel.fGravity = 0.3f;
                Global.activeLevel.fDrag = 0.5f;
                break;
            case 9:
                Global.activeLevel.fGravity = 0;
                Global.activeLevel.fDrag = 0;
                break;
            default:
                Global.activeLevel.fGravity = 1;
                Global.activeLevel.fDrag = 0;
                break;
        }

        // Same mapping as InitiateMapSettings. For example, gravity 0.3 gives (3 + 25) / 50 =
        // 0.56.
        slider_gravity.value = ((Global.activeLevel.fGravity / fgravity_incr) + gravityRange) / (gravityRange * 2);
        label_gravity.text = Global.activeLevel.fGravity.ToString();

        slider_resistance.value = ((Global.activeLevel.fDrag / fresist_incr) + resistRange) / (resistRange * 2);
        label_resistance.text = Global.activeLevel.fDrag.ToString();
    }

    /// <summary>
    /// Shows exactly one background. mapNum must be a valid index.
    /// </summary>
    private void ToggleMap()
    {
        for (int i = 0; i < backGrounds.Length; i++)
        {
            backGrounds[i].SetActive(false);
        }
        backGrounds[mapNum].SetActive(true);
    }

    /// <summary>
    /// Rotates the brush to its next orientation. btnSelected moves to the next type in the cycle,
    /// and the preview button is flipped or turned to match. Nothing changes while erasing or for
    /// brushes outside these cycles.
    /// </summary>
    public void RotateBrush()
    {
        if (!bErase)
        {
            switch ((TerrainSelect)Global.btnSelected)
            {
                // Angled ground runs in four steps:
                // AngleGround→DownLeft→DownRight→AngleGround_Left→AngleGround. The preview scales
                // (1,-1), (-1,-1), (-1,1) and back to (1,1).
                case TerrainSelect.AngleGround:
                    terrainButton.transform.localScale = new Vector3(1, -1, 1);
                    Global.btnSelected = (int)TerrainSelect.DownLeft;
                    break;
                case TerrainSelect.AngleGround_Left:
                    terrainButton.transform.localScale = new Vector3(1, 1, 1);
                    Global.btnSelected = (int)TerrainSelect.AngleGround;
                    break;
                case TerrainSelect.DownLeft:
                    terrainButton.transform.localScale = new Vector3(-1, -1, 1);
                    Global.btnSelected = (int)TerrainSelect.DownRight;
                    break;
                case TerrainSelect.DownRight:
                    terrainButton.transform.localScale = new Vector3(-1, 1, 1);
                    Global.btnSelected = (int)TerrainSelect.AngleGround_Left;
                    break;
                // Angled grass and flower brushes have two states, alternating between a -90
                // degree turn and 0.
                case TerrainSelect.AngleGrassBase_1:
                    terrainButton.transform.eulerAngles = new Vector3(0, 0, -90);
                    Global.btnSelected = (int)TerrainSelect.AngleGrassBase_1_right;
                    break;
                case TerrainSelect.AngleGrassBase_1_right:
                    terrainButton.transform.eulerAngles = new Vector3(0, 0, 0);
                    Global.btnSelected = (int)TerrainSelect.AngleGrassBase_1;
                    break;
                case TerrainSelect.AngleGrassBase_2:
                    terrainButton.transform.eulerAngles = new Vector3(0, 0, -90);
                    Global.btnSelected = (int)TerrainSelect.AngleGrassBase_2_right;
                    break;
                case TerrainSelect.AngleGrassBase_2_right:
                    terrainButton.transform.eulerAngles = new Vector3(0, 0, 0);
                    Global.btnSelected = (int)TerrainSelect.AngleGrassBase_2;
                    break;
                case TerrainSelect.AngleGrassBase_3:
                    terrainButton.transform.eulerAngles = new Vector3(0, 0, -90);
                    Global.btnSelected = (int)TerrainSelect.AngleGrassBase_3_right;
                    break;
                case TerrainSelect.AngleGrassBase_3_right:
                    terrainButton.transform.eulerAngles = new Vector3(0, 0, 0);
                    Global.btnSelected = (int)TerrainSelect.AngleGrassBase_3;
                    break;
                case TerrainSelect.AngleFlower_1:
                    terrainButton.transform.eulerAngles = new Vector3(0, 0, -90);
                    Global.btnSelected = (int)TerrainSelect.AngleFlower_1_right;
                    break;
                case TerrainSelect.AngleFlower_1_right:
                    terrainButton.transform.eulerAngles = new Vector3(0, 0, 0);
                    Global.btnSelected = (int)TerrainSelect.AngleFlower_1;
                    break;
                // Round diagonals run Up→Down_right→Up_right→Down→Up, with scales (-1,1), (1,1),
                // (1,-1) and (-1,-1) for the new state. Up_right is therefore the state with scale
                // (1,1).
                case TerrainSelect.Diagonal_Round_Up:
                    terrainButton.transform.localScale = new Vector3(-1, 1, 1);
                    Global.btnSelected = (int)TerrainSelect.Diagonal_Round_Down_right;
                    break;
                case TerrainSelect.Diagonal_Round_Down:
                    terrainButton.transform.localScale = new Vector3(-1, -1, 1);
                    Global.btnSelected = (int)TerrainSelect.Diagonal_Round_Up;
                    break;
                case TerrainSelect.Diagonal_Round_Down_right:
                    terrainButton.transform.localScale = new Vector3(1, 1, 1);
                    Global.btnSelected = (int)TerrainSelect.Diagonal_Round_Up_right;
                    break;
                case TerrainSelect.Diagonal_Round_Up_right:
                    terrainButton.transform.localScale = new Vector3(1, -1, 1);
                    Global.btnSelected = (int)TerrainSelect.Diagonal_Round_Down;
                    break;
                // The InRound family follows the same cycle and the same scales.
                case TerrainSelect.Diagonal_Round_Up_InRound:
                    terrainButton.transform.localScale = new Vector3(-1, 1, 1);
                    Global.btnSelected = (int)TerrainSelect.Diagonal_Round_Down_right_InRound;
                    break;
                case TerrainSelect.Diagonal_Round_Down_InRound:
                    terrainButton.transform.localScale = new Vector3(-1, -1, 1);
                    Global.btnSelected = (int)TerrainSelect.Diagonal_Round_Up_InRound;
                    break;
                case TerrainSelect.Diagonal_Round_Down_right_InRound:
                    terrainButton.transform.localScale = new Vector3(1, 1, 1);
                    Global.btnSelected = (int)TerrainSelect.Diagonal_Round_Up_right_InRound;
                    break;
                case TerrainSelect.Diagonal_Round_Up_right_InRound:
                    terrainButton.transform.localScale = new Vector3(1, -1, 1);
                    Global.btnSelected = (int)TerrainSelect.Diagonal_Round_Down_InRound;
                    break;
            }
            // Saved so that ToggleBrushMode restores the rotated brush.
            currentButton = Global.btnSelected;
        }
    }
    /// <summary>
    /// Static last brush, restored by ToggleBrushMode. Start sets it to 1.
    /// </summary>
    private static int currentButton = -1;

    /// <summary>
    /// Applies the pick named in Global.btnname. It resets the preview's flip and turn, ends erase
    /// and link mode, sets btnSelected, the cursor hotspot and the preview sprite, then closes
    /// panels. In terrain mode it also re-enters brush mode.
    /// </summary>
    public void ToggleEditObject()
    {
        Object_Director.SetActive(true);
        Object_Director_Descript.text = Global.Strings[19][58];
        // With nothing selected, Ground is the fallback when the name matches no case.
        if (Global.btnSelected == -1)
        {
            Global.btnSelected = (int)TerrainSelect.Ground;
        }
        
        // The preview returns to scale (1, 1) and no turn, matching the first state each rotatable
        // brush is given below.
        terrainButton.transform.localScale = new Vector3(1, 1, 1);
        terrainButton.transform.eulerAngles = new Vector3(0, 0, 0);
        bErase = false;
        bLinkMode = false;
        HideWarpLinks();
        linkWarp.gameObject.SetActive(false);
        terrainRotateButton.GetComponent<UISprite>().alpha = 1;
        terrainRotateButton.GetComponent<UIButton>().enabled = true;
        // The rotate button is hidden in terrain mode and shown again only by the rotatable
        // brushes below.
        if (terrainMode.activeInHierarchy)
        {
            terrainRotateButton.SetActive(false);
        }
        // Names that match no case keep the previous selection, or Ground if there was none.
        switch (Global.btnname)
        {
            // With a player already in the level, a fox pick leaves the previous selection in
            // place.
            case "Obj_Fox":
                if (Global.activeLevel.PlayerExists())
                {
                }
                else
                {
                    Global.btnSelected = (int)TerrainSelect.Fox;
                    hotSpot = new Vector2(23.5f, 23.5f);
                }
                break;
            case "Ground":
                Global.btnSelected = (int)TerrainSelect.Ground;
                hotSpot = new Vector2(17f, 22.5f);
                terrainButton.spriteName = "Brick";
                break;
            case "Obj_Goal":
                Global.btnSelected = (int)TerrainSelect.Goal;
                hotSpot = new Vector2(23.5f, 23.5f);
                break;
            case "Obj_Star":
                Global.btnSelected = (int)TerrainSelect.Star;
                hotSpot = new Vector2(23.5f, 23.5f);
                break;
            case "Obj_Spike":
                Global.btnSelected = (int)TerrainSelect.Spike;
                hotSpot = new Vector2(32f, 16f);
                break;
            // Enters the angled-ground cycle at AngleGround, whose scale (1, 1) matches the reset
            // above.
            case "AngleGround":
                Global.btnSelected = (int)TerrainSelect.AngleGround;
                hotSpot = new Vector2(23.5f, 23.5f);
                terrainButton.spriteName = "diagonalBrick";
                terrainRotateButton.SetActive(true);
                break;
            // Starts at Diagonal_Round_Up_right, whose scale in the RotateBrush cycle is (1, 1),
            // matching the reset above.
            case "RoundGround":    //Diagonal_Round_Down 
                Global.btnSelected = (int)TerrainSelect.Diagonal_Round_Up_right;
                hotSpot = new Vector2(32f, 32f);
                terrainButton.spriteName = "Diagonal_Round_Down";
                terrainRotateButton.SetActive(true);
                break;
            case "InvertRound_Ground":
                Global.btnSelected = (int)TerrainSelect.Diagonal_Round_Up_right_InRound;
                hotSpot = new Vector2(32f, 32f);
                terrainButton.spriteName = "Diagonal_Round_Up";
                terrainRotateButton.SetActive(true);
                break;
            // The fixed-direction angle blocks map straight onto states of the same four-step
            // cycle but do not show the rotate button.
            case "AngleBlock_Right":
                Global.btnSelected = (int)TerrainSelect.AngleGround;
                hotSpot = new Vector2(23.5f, 23.5f);
                terrainButton.spriteName = "Cursor_AngleBlock_Right";
                break;
            case "AngleBlock_Left":
                Global.btnSelected = (int)TerrainSelect.AngleGround_Left;
                hotSpot = new Vector2(23.5f, 23.5f);
                terrainButton.spriteName = "Cursor_AngleBlock_Left";
                break;
            case "AngleBlock_DownRight":
                Global.btnSelected = (int)TerrainSelect.DownLeft;
                hotSpot = new Vector2(23.5f, 23.5f);
                terrainButton.spriteName = "Cursor_AngleBlock_DownRight";
                break;
            case "AngleBlock_DownLeft":
                Global.btnSelected = (int)TerrainSelect.DownRight;
                hotSpot = new Vector2(23.5f, 23.5f);
                terrainButton.spriteName = "Cursor_AngleBlock_DownLeft";
                break;
            case "Obj_Marimo":
                Global.btnSelected = (int)TerrainSelect.Marimo;
                hotSpot = new Vector2(64f, 63f);
                break;
            case "Obj_Warp_Orange":
                Global.btnSelected = (int)TerrainSelect.WarpOrange;
                hotSpot = new Vector2(64f, 63f);
                break;
            case "Obj_Warp_Blue":
                Global.btnSelected = (int)TerrainSelect.WarpBlue;
                hotSpot = new Vector2(64f, 63f);
                break;
            case "Obj_Airspike":
                Global.btnSelected = (int)TerrainSelect.AirSpike;
                hotSpot = new Vector2(32f, 32f);
                break;
            // Clears both link ends back to the sentinel.
            case "LinkObjects":
                Global.btnSelected = (int)TerrainSelect.Link;
                hotSpot = new Vector2(10f, 15.5f);
                link_1 = null_link;
                link_2 = null_link;
                break;
            case "Obj_Blackhole":
                Global.btnSelected = (int)TerrainSelect.MiniBlackhole;
                hotSpot = new Vector2(64f, 63f);
                break;

            case "Grass_1":
                Global.btnSelected = (int)TerrainSelect.GrassBase_1;
                hotSpot = new Vector2(32f, 32f);
                terrainButton.spriteName = "Grass_1";
                break;
            case "Grass_2":
                Global.btnSelected = (int)TerrainSelect.GrassBase_2;
                hotSpot = new Vector2(50.5f, 24.5f);
                terrainButton.spriteName = "Grass_2";
                break;
            case "Grass_3":
                Global.btnSelected = (int)TerrainSelect.GrassBase_3;
                hotSpot = new Vector2(26f, 30.5f);
                terrainButton.spriteName = "Grass_3";
                break;
            case "Bush_1":
                Global.btnSelected = (int)TerrainSelect.Bush_1;
                hotSpot = new Vector2(44.5f, 36f);
                terrainButton.spriteName = "Bush_1";
                break;
            case "Bush_2":
                Global.btnSelected = (int)TerrainSelect.Bush_2;
                hotSpot = new Vector2(95f, 22f);
                terrainButton.spriteName = "Bush_2";
                break;
            case "Flower_1":
                Global.btnSelected = (int)TerrainSelect.Flower_1;
                hotSpot = new Vector2(32f, 32f);
                terrainButton.spriteName = "Flower_1";
                break;
            case "Flower_2":
                Global.btnSelected = (int)TerrainSelect.Flower_2;
                hotSpot = new Vector2(32f, 32f);
                terrainButton.spriteName = "Flower_2";
                break;
            case "Mushroom":
                Global.btnSelected = (int)TerrainSelect.Mushroom;
                hotSpot = new Vector2(32f, 32f);
                terrainButton.spriteName = "Mushroom";
                break;
            case "Rock_1":
                Global.btnSelected = (int)TerrainSelect.Rock_1;
                hotSpot = new Vector2(32f, 32f);
                terrainButton.spriteName = "Rock_1";
                break;
            case "Rock_2":
                Global.btnSelected = (int)TerrainSelect.Rock_2;
                hotSpot = new Vector2(32f, 32f);
                terrainButton.spriteName = "Rock_2";
                break;
            case "Vine_1":
                Global.btnSelected = (int)TerrainSelect.Vine_1;
                hotSpot = new Vector2(17f, 29.5f);
                terrainButton.spriteName = "Vine_1";
                break;
            case "Vine_2":
                Global.btnSelected = (int)TerrainSelect.Vine_2;
                hotSpot = new Vector2(47.5f, 18.5f);
                terrainButton.spriteName = "Vine_2";
                break;
            case "Vine_3":
                Global.btnSelected = (int)TerrainSelect.Vine_3;
                hotSpot = new Vector2(32f, 32f);
                terrainButton.spriteName = "Vine_3";
                break;
            case "Branch_1_Left":
                Global.btnSelected = (int)TerrainSelect.Branch_1_Left;
                hotSpot = new Vector2(32f, 32f);
                terrainButton.spriteName = "Branch_1";
                break;
            case "Branch_1_Right":
                Global.btnSelected = (int)TerrainSelect.Branch_1_Right;
                hotSpot = new Vector2(32f, 32f);
                terrainButton.spriteName = "Branch_1_Right";
                break;
            case "Branch_2_Left":
                Global.btnSelected = (int)TerrainSelect.Branch_2_Left;
                hotSpot = new Vector2(32f, 32f);
                terrainButton.spriteName = "Branch_2";
                break;
            case "Branch_2_Right":
                Global.btnSelected = (int)TerrainSelect.Branch_2_Right;
                hotSpot = new Vector2(32f, 32f);
                terrainButton.spriteName = "Branch_2_Right";
                break;
            case "CliffRock":
                Global.btnSelected = (int)TerrainSelect.CliffRock;
                hotSpot = new Vector2(32f, 32f);
                terrainButton.spriteName = "CliffRock";
                break;
            
            case "Obj_StarKey":
                Global.btnSelected = (int)TerrainSelect.StarKey;
                hotSpot = new Vector2(23.5f, 23.5f);
                break;
            case "AngleGrass_1":
                Global.btnSelected = (int)TerrainSelect.AngleGrassBase_1;
                hotSpot = new Vector2(23.5f, 23.5f);
                terrainButton.spriteName = "AngleGrass_1";
                terrainRotateButton.SetActive(true);
                break;
            case "AngleGrass_2":
                Global.btnSelected = (int)TerrainSelect.AngleGrassBase_2;
                hotSpot = new Vector2(42.5f, 41.5f);
                terrainButton.spriteName = "AngleGrass_2";
                terrainRotateButton.SetActive(true);
                break;
            case "AngleGrass_3":
                Global.btnSelected = (int)TerrainSelect.AngleGrassBase_3;
                hotSpot = new Vector2(26f, 27f);
                terrainButton.spriteName = "AngleGrass_3";
                terrainRotateButton.SetActive(true);
                break;
            case "AngleFlower_1":
                Global.btnSelected = (int)TerrainSelect.AngleFlower_1;
                hotSpot = new Vector2(23.5f, 23.5f);
                terrainButton.spriteName = "AngleFlower_1";
                terrainRotateButton.SetActive(true);
                break;
            case "CliffRock_1":
                Global.btnSelected = (int)TerrainSelect.CliffRock_1;
                hotSpot = new Vector2(23.5f, 23.5f);
                terrainButton.spriteName = "CliffRock_1";
                break;
            case "CliffGrass_Left":
                Global.btnSelected = (int)TerrainSelect.CliffGrass_Left;
                hotSpot = new Vector2(22f, 31f);
                terrainButton.spriteName = "CliffGrass";
                break;
            case "CliffGrass_Right":
                Global.btnSelected = (int)TerrainSelect.CliffGrass_Right;
                hotSpot = new Vector2(22f, 31f);
                terrainButton.spriteName = "CliffGrass";
                break;
            case "Bird_1":
                Global.btnSelected = (int)TerrainSelect.Bird_2;
                hotSpot = new Vector2(23.5f, 23.5f);
                terrainButton.spriteName = "Bird_2";
                break;
            case "Bird_2":
                Global.btnSelected = (int)TerrainSelect.Bird_1;
                hotSpot = new Vector2(23.5f, 23.5f);
                terrainButton.spriteName = "Bird_1";
                break;
            case "Obj_Magnet":
                Global.btnSelected = (int)TerrainSelect.Magnet;
                hotSpot = new Vector2(32f, 32f);
                break;
            case "Obj_Shield":
                Global.btnSelected = (int)TerrainSelect.Shield;
                hotSpot = new Vector2(32f, 32f);
                break;
            case "Obj_GravityBall":
                Global.btnSelected = (int)TerrainSelect.GravityBall;
                hotSpot = new Vector2(32f, 32f);
                break;
            // Water jets start as DownWaterJet.
            case "Obj_WaterJet":
                Global.btnSelected = (int)TerrainSelect.DownWaterJet;
                hotSpot = new Vector2(32f, 32f);
                break;
            case "Obj_Orb_Blue":
                Global.btnSelected = (int)TerrainSelect.BlueOrb;
                hotSpot = new Vector2(32f, 32f);
                break;
            case "Obj_Orb_Green":
                Global.btnSelected = (int)TerrainSelect.GreenOrb;
                hotSpot = new Vector2(32f, 32f);
                break;
            case "Obj_Star_Super":
                Global.btnSelected = (int)TerrainSelect.SuperchargedStar;
                hotSpot = new Vector2(32f, 32f);
                break;
            case "Obj_Pillar_White":
                Global.btnSelected = (int)TerrainSelect.WhitePillar;
                hotSpot = new Vector2(32f, 32f);
                break;
            case "Obj_Pillar_Yellow":
                Global.btnSelected = (int)TerrainSelect.YellowPillar;
                hotSpot = new Vector2(32f, 32f);
                break;
            case "Obj_MagicStone":
                Global.btnSelected = (int)TerrainSelect.MagicStone;
                hotSpot = new Vector2(32f, 32f);
                break;
            case "Obj_BrickCracked":
                Global.btnSelected = (int)TerrainSelect.BreakableBrick;
                hotSpot = new Vector2(32f, 32f);
                break;
            case "Obj_BrickCracked2":
                Global.btnSelected = (int)TerrainSelect.BreakableBrick_2;
                hotSpot = new Vector2(32f, 32f);
                break;
            case "Obj_Orb_Light":
                Global.btnSelected = (int)TerrainSelect.LightOrb;
                hotSpot = new Vector2(32f, 32f);
                break;

            case "CeilingGrass_1":
                Global.btnSelected = (int)TerrainSelect.CeilingGrass_1;
                hotSpot = new Vector2(32f, 32f);
                terrainButton.spriteName = "CeilingGrass_1";
                break;
            case "CeilingGrass_2":
                Global.btnSelected = (int)TerrainSelect.CeilingGrass_2;
                hotSpot = new Vector2(32f, 32f);
                terrainButton.spriteName = "CeilingGrass_2";
                break;
            case "CeilingSeaWeed":
                Global.btnSelected = (int)TerrainSelect.CeilingSeaWeed;
                hotSpot = new Vector2(32f, 32f);
                terrainButton.spriteName = "CeilingSeaWeed";
                break;
            case "CliffRock_2":
                Global.btnSelected = (int)TerrainSelect.CliffRock_2;
                hotSpot = new Vector2(32f, 32f);
                terrainButton.spriteName = "CliffRock_2";
                break;
            case "Coral_1":
                Global.btnSelected = (int)TerrainSelect.Coral_1;
                hotSpot = new Vector2(32f, 32f);
                terrainButton.spriteName = "Coral_1";
                break;
            case "Coral_2":
                Global.btnSelected = (int)TerrainSelect.Coral_2;
                hotSpot = new Vector2(32f, 32f);
                terrainButton.spriteName = "Coral_2";
                break;
            case "Coral_3":
                Global.btnSelected = (int)TerrainSelect.Coral_3;
                hotSpot = new Vector2(32f, 32f);
                terrainButton.spriteName = "Coral_3";
                break;
            case "Coral_4":
                Global.btnSelected = (int)TerrainSelect.Coral_4;
                hotSpot = new Vector2(32f, 32f);
                terrainButton.spriteName = "Coral_4";
                break;
            case "Coral_5":
                Global.btnSelected = (int)TerrainSelect.Coral_5;
                hotSpot = new Vector2(32f, 32f);
                terrainButton.spriteName = "Coral_5";
                break;
            case "Coral_6":
                Global.btnSelected = (int)TerrainSelect.Coral_6;
                hotSpot = new Vector2(32f, 32f);
                terrainButton.spriteName = "Coral_6";
                break;
            case "Coral_7":
                Global.btnSelected = (int)TerrainSelect.Coral_7;
                hotSpot = new Vector2(32f, 32f);
                terrainButton.spriteName = "Coral_7";
                break;
            case "LightFlower_1":
                Global.btnSelected = (int)TerrainSelect.LightFlower_1;
                hotSpot = new Vector2(32f, 32f);
                terrainButton.spriteName = "LightFlower_1";
                break;
            case "LightFlower_2":
                Global.btnSelected = (int)TerrainSelect.LightFlower_2;
                hotSpot = new Vector2(32f, 32f);
                terrainButton.spriteName = "LightFlower_2";
                break;
            case "LightFlower_3":
                Global.btnSelected = (int)TerrainSelect.LightFlower_3;
                hotSpot = new Vector2(32f, 32f);
                terrainButton.spriteName = "LightFlower_3";
                break;
            case "Rock_3":
                Global.btnSelected = (int)TerrainSelect.Rock_3;
                hotSpot = new Vector2(32f, 32f);
                terrainButton.spriteName = "Rock_3";
                break;
            case "Rock_4":
                Global.btnSelected = (int)TerrainSelect.Rock_4;
                hotSpot = new Vector2(32f, 32f);
                terrainButton.spriteName = "Rock_4";
                break;
            case "Rock_5":
                Global.btnSelected = (int)TerrainSelect.Rock_5;
                hotSpot = new Vector2(32f, 32f);
                terrainButton.spriteName = "Rock_5";
                break;
            case "Root_1":
                Global.btnSelected = (int)TerrainSelect.Root_1;
                hotSpot = new Vector2(32f, 32f);
                terrainButton.spriteName = "Root_1";
                break;
            case "Root_2":
                Global.btnSelected = (int)TerrainSelect.Root_2;
                hotSpot = new Vector2(32f, 32f);
                terrainButton.spriteName = "Root_2";
                break;
            case "Root_Grass_1":
                Global.btnSelected = (int)TerrainSelect.Root_Grass_1;
                hotSpot = new Vector2(32f, 32f);
                terrainButton.spriteName = "Root_Grass_1";
                break;
            case "Sea_Rock_1":
                Global.btnSelected = (int)TerrainSelect.Sea_Rock_1;
                hotSpot = new Vector2(32f, 32f);
                terrainButton.spriteName = "Sea_Rock_1";
                break;
            case "Sea_Rock_2":
                Global.btnSelected = (int)TerrainSelect.Sea_Rock_2;
                hotSpot = new Vector2(32f, 32f);
                terrainButton.spriteName = "Sea_Rock_2";
                break;
            case "Sea_Rock_3":
                Global.btnSelected = (int)TerrainSelect.Sea_Rock_3;
                hotSpot = new Vector2(32f, 32f);
                terrainButton.spriteName = "Sea_Rock_3";
                break;
            case "Sea_Rock_4":
                Global.btnSelected = (int)TerrainSelect.Sea_Rock_4;
                hotSpot = new Vector2(32f, 32f);
                terrainButton.spriteName = "Sea_Rock_4";
                break;
            case "SeaWeed_1":
                Global.btnSelected = (int)TerrainSelect.SeaWeed_1;
                hotSpot = new Vector2(32f, 32f);
                terrainButton.spriteName = "SeaWeed_1";
                break;
            case "SeaWeed_2":
                Global.btnSelected = (int)TerrainSelect.SeaWeed_2;
                hotSpot = new Vector2(32f, 32f);
                terrainButton.spriteName = "SeaWeed_2";
                break;
            case "SeaWeed_3":
                Global.btnSelected = (int)TerrainSelect.SeaWeed_3;
                hotSpot = new Vector2(32f, 32f);
                terrainButton.spriteName = "SeaWeed_3";
                break;
            case "SeaWeed_4":
                Global.btnSelected = (int)TerrainSelect.SeaWeed_4;
                hotSpot = new Vector2(32f, 32f);
                terrainButton.spriteName = "SeaWeed_4";
                break;
            case "SeaWeed_5":
                Global.btnSelected = (int)TerrainSelect.SeaWeed_5;
                hotSpot = new Vector2(32f, 32f);
                terrainButton.spriteName = "SeaWeed_5";
                break;
            case "SeaWeed_6":
                Global.btnSelected = (int)TerrainSelect.SeaWeed_6;
                hotSpot = new Vector2(32f, 32f);
                terrainButton.spriteName = "SeaWeed_6";
                break;
            case "Shattered_Rock_1":
                Global.btnSelected = (int)TerrainSelect.Shattered_Rock_1;
                hotSpot = new Vector2(32f, 32f);
                terrainButton.spriteName = "Shattered_Rock_1";
                break;
            case "Shattered_Rock_2":
                Global.btnSelected = (int)TerrainSelect.Shattered_Rock_2;
                hotSpot = new Vector2(32f, 32f);
                terrainButton.spriteName = "Shattered_Rock_2";
                break;
            case "Shattered_Rock_3":
                Global.btnSelected = (int)TerrainSelect.Shattered_Rock_3;
                hotSpot = new Vector2(32f, 32f);
                terrainButton.spriteName = "Shattered_Rock_3";
                break;
            case "Shattered_Rock_4":
                Global.btnSelected = (int)TerrainSelect.Shattered_Rock_4;
                hotSpot = new Vector2(32f, 32f);
                terrainButton.spriteName = "Shattered_Rock_4";
                break;
            case "ShellFish_1":
                Global.btnSelected = (int)TerrainSelect.ShellFish_1;
                hotSpot = new Vector2(32f, 32f);
                terrainButton.spriteName = "ShellFish_1";
                break;
            case "ShellFish_2":
                Global.btnSelected = (int)TerrainSelect.ShellFish_2;
                hotSpot = new Vector2(32f, 32f);
                terrainButton.spriteName = "ShellFish_2";
                break;
            case "Star_Rock":
                Global.btnSelected = (int)TerrainSelect.Star_Rock;
                hotSpot = new Vector2(32f, 32f);
                terrainButton.spriteName = "Star_Rock";
                break;
            case "Diagonal_Round_DownLeft":
                Global.btnSelected = (int)TerrainSelect.Diagonal_Round_Up;
                hotSpot = new Vector2(32f, 32f);
                terrainButton.spriteName = "Diagonal_Round_DownLeft";
                break;
            case "Diagonal_Round_DownRight":
                Global.btnSelected = (int)TerrainSelect.Diagonal_Round_Down;
                hotSpot = new Vector2(32f, 32f);
                terrainButton.spriteName = "Diagonal_Round_DownRight";
                break;
            case "Diagonal_Round_UpLeft":
                Global.btnSelected = (int)TerrainSelect.Diagonal_Round_Down_right;
                hotSpot = new Vector2(32f, 32f);
                terrainButton.spriteName = "Diagonal_Round_UpLeft";
                break;
            case "Diagonal_Round_UpRight":
                Global.btnSelected = (int)TerrainSelect.Diagonal_Round_Up_right;
                hotSpot = new Vector2(32f, 32f);
                terrainButton.spriteName = "Diagonal_Round_UpRight";
                break;
            case "Diagonal_InRound_DownLeft":
                Global.btnSelected = (int)TerrainSelect.Diagonal_Round_Up_InRound;
                hotSpot = new Vector2(32f, 32f);
                terrainButton.spriteName = "Diagonal_InRound_DownLeft";
                break;
            case "Diagonal_InRound_DownRight":
                Global.btnSelected = (int)TerrainSelect.Diagonal_Round_Down_InRound;
                hotSpot = new Vector2(32f, 32f);
                terrainButton.spriteName = "Diagonal_InRound_DownRight";
                break;
            case "Diagonal_InRound_UpLeft":
                Global.btnSelected = (int)TerrainSelect.Diagonal_Round_Down_right_InRound;
                hotSpot = new Vector2(32f, 32f);
                terrainButton.spriteName = "Diagonal_InRound_UpLeft";
                break;
            case "Diagonal_InRound_UpRight":
                Global.btnSelected = (int)TerrainSelect.Diagonal_Round_Up_right_InRound;
                hotSpot = new Vector2(32f, 32f);
                terrainButton.spriteName = "Diagonal_InRound_UpRight";
                break;
        }

        // Resizes the preview to the new sprite's pixel size.
        terrainButton.MakePixelPerfect();
        TogglePanels(-1);
        // In terrain mode the pick is remembered and brush mode restarts. In object mode the pick
        // only sets btnSelected for the next placement.
        if (!bObjectMode)
        {
            currentButton = Global.btnSelected;
            ToggleBrushMode(GameObject.Find("btn_Brush").transform);
        }
    }
    
    /// <summary>
    /// Button handler for a brush or object pick. It plays the click sound if enabled, records the
    /// button name for ToggleEditObject and moves the selection frame onto the button in whichever
    /// pick panel is open.
    /// </summary>
    public void ToggleEditObject_temp(GameObject pressed)
    {
        if (Global.isSFX)
        {
            Global.SFX.PlayOneShot(SoundManager.audioResource[18]);
        }
        Global.btnname = pressed.gameObject.name;

        // Panel 1 holds brushes and panel 2 holds objects. With neither open, no frame moves.
        if (panels[1].activeInHierarchy)     //brush mode
        {
            SelectedPanel_1.SetParent(pressed.transform);
            SelectedPanel_1.localPosition = new Vector3(0, 0, 0);
            SelectedPanel_1.localScale = new Vector3(1, 1, 1);
        }
        else if (panels[2].activeInHierarchy)     //object mode
        {
            SelectedPanel_2.SetParent(pressed.transform);
            SelectedPanel_2.localPosition = new Vector3(0, 0, 0);
            SelectedPanel_2.localScale = new Vector3(1, 1, 1);
        }
        ToggleEditObject();
        HistoryUnselect();
    }

    /// <summary>
    /// Applies a typed value chosen by the pressed input's name.
    /// </summary>
    public void setValue_temp(GameObject pressed)
    {
        Debug.Log(pressed);
        Global.btnname = pressed.gameObject.name;
        int value;

        switch (Global.btnname)
        {
            case "CloneInput":
                // A failed parse leaves the level value unchanged.
                if (!Int32.TryParse(buttons[6].gameObject.transform.FindChild("CloneInput").GetComponent<UIInput>().value, out value)) break;
                Global.activeLevel.nCloneCount = value;
                buttons[6].gameObject.transform.FindChild("Text").gameObject.GetComponent<UILabel>().text = Global.activeLevel.nCloneCount.ToString();
                break;
            case "ToggleWhiteInput":
                if (!Int32.TryParse(buttons[0].gameObject.transform.FindChild("ToggleWhiteInput").GetComponent<UIInput>().label.text, out value)) break;
                Global.activeLevel.nInkAmount[0] = value;
                // -1 also deactivates that ink colour. Other values do not reactivate it.
                if (Global.activeLevel.nInkAmount[0] == -1)
                {
                    Global.activeLevel.bActiveInk[0] = false;
                }
                break;
            case "ToggleBlueInput":
                if (!Int32.TryParse(buttons[1].gameObject.transform.FindChild("ToggleBlueInput").GetComponent<UIInput>().label.text, out value)) break;
                Global.activeLevel.nInkAmount[1] = value;
                if (Global.activeLevel.nInkAmount[1] == -1)
                {
                    Global.activeLevel.bActiveInk[1] = false;
                }
                break;
            case "ToggleRedInput":
                if (!Int32.TryParse(buttons[2].gameObject.transform.FindChild("ToggleRedInput").GetComponent<UIInput>().label.text, out value)) break;
                Global.activeLevel.nInkAmount[2] = value;
                if (Global.activeLevel.nInkAmount[2] == -1)
                {
                    Global.activeLevel.bActiveInk[2] = false;
                }
                break;
            case "ToggleYellowInput":
                if (!Int32.TryParse(buttons[3].gameObject.transform.FindChild("ToggleYellowInput").GetComponent<UIInput>().label.text, out value)) break;
                Global.activeLevel.nInkAmount[3] = value;
                if (Global.activeLevel.nInkAmount[3] == -1)
                {
                    Global.activeLevel.bActiveInk[3] = false;
                }
                break;
            case "ToggleGreenInput":
                if (!Int32.TryParse(buttons[4].gameObject.transform.FindChild("ToggleGreenInput").GetComponent<UIInput>().label.text, out value)) break;
                Global.activeLevel.nInkAmount[4] = value;
                if (Global.activeLevel.nInkAmount[4] == -1)
                {
                    Global.activeLevel.bActiveInk[4] = false;
                }
                break;
            case "ToggleOrangeInput":
                if (!Int32.TryParse(buttons[5].gameObject.transform.FindChild("ToggleOrangeInput").GetComponent<UIInput>().label.text, out value)) break;
                Global.activeLevel.nInkAmount[5] = value;
                if (Global.activeLevel.nInkAmount[5] == -1)
                {
                    Global.activeLevel.bActiveInk[5] = false;
                }
                break;
            // Width goes through setWidth. The label, the input and the camera limit then show the
            // width read back from the level rather than the typed text.
            case "WidthInput":
                if (!Int32.TryParse(pressed.GetComponent<UIInput>().value, out value)) break;
                Global.activeLevel.setWidth(value);
                buttons[7].gameObject.transform.FindChild("Text").gameObject.GetComponent<UILabel>().text = Global.activeLevel.width.ToString();
                pressed.GetComponent<UIInput>().value = Global.activeLevel.width.ToString();
                x_bound = Global.activeLevel.width - 27f;
                break;

        }
    }

    public void UpdateInk()
    {

    }

    /// <summary>
    /// Starts a test run only when the level is playable. Otherwise it shows the notice popup,
    /// which also goes on the popup stack.
    /// </summary>
    public void TogglePlay()
    {
        // Playable means every star is placed (StarCount 0), a player exists and a goal exists.
        if (StarCount == 0 && Global.activeLevel.PlayerExists() && GameEngine.GoalTrigger != null)
        {
            // The current background is stored in the level before the game scene loads.
            Global.activeLevel.nTerrain = mapNum;
            Global.nMode = Global.Mode.MapEditor_Play;
            SceneManager.LoadScene("GameScene");
        }
        else
        {
            Popup_Notice.SetActive(true);
            Global.loadedObjects.Add(Popup_Notice);
        }
        if (bErase)
        {
            bErase = false;
        }
    }

    public void Restart_Fresh()
    {
    }
    public void Restart_Dirty()
    {
    }

    /// <summary>
    /// Destroys every scene object and clears the engine's object and trigger lists. The level data
    /// is not touched.
    /// </summary>
    private void ResetMap()
    {
        foreach (GameObject obj in GameEngine.gMapObjects)
        {
            Destroy(obj);
        }
        GameEngine.gMapObjects.Clear();
        GameEngine.triggerMap.Clear();
        Destroy(GameEngine.Fox.gameObject);
        Destroy(GameEngine.FoxFire);
        bDraw = true;
    }

    public void TogglePlayer()
    {
    }

    /// <summary>
    /// Shows the exit confirmation and pushes it on the popup stack, which blocks editing until
    /// PopupDisable.
    /// </summary>
    public void ExitPopup()
    {
        Popup_Exit.SetActive(true);
        Global.loadedObjects.Add(Popup_Exit);
    }

    /// <summary>
    /// Leaves for the main scene's stage-select state. It clears popups and erase mode and saves on
    /// the way.
    /// </summary>
    public void Exit()
    {
        if (bErase)
        {
            bErase = false;
        }
        Global.loadedObjects.Clear();
        Global.mainState = (int)Screens.StageSelect;
        // Saves before the scene changes, because the autosave coroutine ends with this scene.
        AutoSave();
        SceneManager.LoadScene("Main");
    }

    /// <summary>
    /// Makes sure a user ID exists and is stored in PlayerPrefs, then saves with the second
    /// argument true. Save below is identical except that it passes false.
    /// </summary>
    public void AutoSave()
    {
        if (Global.sUserID == string.Empty)
        {
            Global.sUserID = Data.pData.GetID();
            PlayerPrefs.SetString("UserID", Global.sUserID);
        }
        Level_IO.SaveLevel(Global.activeLevel, true);
    }

    /// <summary>
    /// Saves every 30 seconds for as long as this component lives. Unity stops the coroutine when
    /// the scene unloads.
    /// </summary>
    IEnumerator AutoSaving()
    {
        while (true)
        {
            yield return new WaitForSeconds(30);
            AutoSave();
            Debug.Log("Saving!");
        }
    }

    public void Save()
    {
        if (Global.sUserID == string.Empty)
        {
            Global.sUserID = Data.pData.GetID();
            PlayerPrefs.SetString("UserID", Global.sUserID);
        }
        Level_IO.SaveLevel(Global.activeLevel, false);
    }

    /// <summary>
    /// Opens the level list showing the player's own maps. The current build index is recorded as
    /// the previous scene.
    /// </summary>
    public void LoadLevels()
    {
        if (bErase)
        {
            bErase = false;
        }
        Global.nPreviousScene = SceneManager.GetActiveScene().buildIndex;
        Global.C_Type = Global.CustomMapLevelSelectType.MyMap;
        SceneManager.LoadScene("MapEditorLevel");
    }

    /// <summary>
    /// Opens the terrain list at a fixed position and leaves erase mode. PopupClose restores it.
    /// </summary>
    public void ToggleTerrains()
    {
        bErase = false;
        terrainList.SetActive(true);
        terrainList.transform.localPosition = new Vector3(28, 0, 0);
    }

    /// <summary>
    /// Flips grid visibility and sets every state sprite of the pressed button so its image
    /// matches.
    /// </summary>
    public void GridOnOff(UIButton button)
    {
        if (bGrid)
        {
            GridButton.SetActive(false);
            button.GetComponent<UISprite>().spriteName = "Btn_GridOff";
            button.normalSprite = "Btn_GridOff";
            button.hoverSprite = "Btn_GridOff";
            button.pressedSprite = "Btn_GridOff";
            button.disabledSprite = "Btn_GridOff";
            bGrid = false;
        }
        else
        {
            GridButton.SetActive(true);
            button.GetComponent<UISprite>().spriteName = "Btn_GridOn";
            button.normalSprite = "Btn_GridOn";
            button.hoverSprite = "Btn_GridOn";
            button.pressedSprite = "Btn_GridOn";
            button.disabledSprite = "Btn_GridOn";
            bGrid = true;
        }
    }

    /// <summary>
    /// Closes the terrain list. Erase mode comes back only when the last chosen button name was
    /// ToggleEraser. Drawing is re-enabled.
    /// </summary>
    public void PopupClose()
    {
        if (Global.btnname == "ToggleEraser")
        {
            bErase = true;
        }
        else
        {
            bErase = false;
        }
        bDraw = true;
        terrainList.SetActive(false);
    }

    /// <summary>
    /// Switches between editing and camera panning. Any other mode is left unchanged.
    /// </summary>
    public void ToggleCamera()
    {
        switch (Global.nMode)
        {
            case Global.Mode.MapEditor_Edit:
                Global.nMode = Global.Mode.MapEditor_Edit_Camera;
                break;
            case Global.Mode.MapEditor_Edit_Camera:
                Global.nMode = Global.Mode.MapEditor_Edit;
                break;
        }
    }

    /// <summary>
    /// Drag-to-pan along x with one pointer. Each frame the camera moves by half the pointer's
    /// world movement in the opposite direction and is clamped to 18 to x_bound.
    /// </summary>
    private void Update_Camera()
    {
        if (Input.touchCount <= 1)
        {
            if (Input.GetMouseButtonDown(0))
            {
                lastpos = LevelCam.ScreenToWorldPoint(Input.mousePosition);
                startmove = true;
            }
            else if (Input.GetMouseButtonUp(0))
            {
                startmove = false;
            }
            if (startmove)
            {
                Vector3 camerapos = LevelCam.ScreenToWorldPoint(Input.mousePosition);
                // For example, if the pointer's world x moves from 20 to 16, the camera moves +2.
                Campos = LevelCam.GetComponent<Transform>().position + new Vector3((lastpos.x - camerapos.x) / 2, 0);

                // The left limit is tested first. When x_bound is below 18 the camera stays at 18.
                if (Campos.x < 18f)
                {
                    Campos.x = 18f;
                }
                else if (Campos.x > x_bound)
                {
                    Campos.x = x_bound;
                }
                LevelCam.GetComponent<Transform>().position = Campos;
                // Sampled again after the move, because the pointer's world position shifts with
                // the camera.
                lastpos = LevelCam.ScreenToWorldPoint(Input.mousePosition);
            }
        }
    }

    /// <summary>
    /// When the open settings panel closes with a new width, the width is applied and the scene
    /// reloads in Edit mode, which rebuilds it from the resized level. Opening settings ends any
    /// selection. TogglePanels(0) then flips the panel either way.
    /// </summary>
    public void ToggleSettings()
    {
        if (panels[0].activeInHierarchy)
        {
            if (Global.activeLevel.width != mapsize)
            {
                if (bErase)
                {
                    bErase = false;
                }
                Global.activeLevel.setWidth(mapsize);
                // The resized level is no longer tied to a loaded file.
                Global.sCurrentFile = "None";
                Global.nMode = Global.Mode.MapEditor_Edit;
                SceneManager.LoadScene("MapEditor");
            }
        }
        else
        {
            ToggleObjectControlPanel(-1);
            HideWarpLinks();
            objectSelectPanel.SetActive(false);
        }
        
        TogglePanels(0);
    }

    /// <summary>
    /// Gravity and drag each span 25 steps of 0.1 on either side of 0, so -2.5 to 2.5. Clones run
    /// from 0 to 9.
    /// </summary>
    private static int gravityRange = 25;
    private static float fgravity_incr = 0.1f;
    private static int resistRange = 25;
    private static float fresist_incr = 0.1f;
    private static int maxClones = 9;

    /// <summary>
    /// Only the pending width and camera limit change here. ToggleSettings applies the width when
    /// the panel closes.
    /// </summary>
    public void ChangeMapSize()
    {
        mapsize = 45 + (int)(slider_mapsize.value * maxMapSize);

        // For example, slider 0.5 gives width 45 + 45 = 90 and a camera limit of 63.
        x_bound = (mapsize - 27);
        label_mapsize.text = mapsize.ToString();
    }

    /// <summary>
    /// Maps the slider back to gravity, rounding to the nearest 0.1 step.
    /// </summary>
    public void ChangeGravity()
    {
        // Adding 0.5 before truncating rounds. Slider 0.7 gives (int)35.5 = 35, so gravity is (35
        // - 25) × 0.1 = 1.0.
        int step = (int)((slider_gravity.value * (gravityRange*2)) + 0.5f);
        Global.activeLevel.fGravity = (step - gravityRange) * fgravity_incr;
        label_gravity.text = Global.activeLevel.fGravity.ToString();
    }

    /// <summary>
    /// Maps the slider back to drag. This truncates rather than rounds, unlike ChangeGravity:
    /// slider 0.519 gives (int)25.95 = 25, so drag is 0.
    /// </summary>
    public void ChangeResistance()
    {
        Global.activeLevel.fDrag = ((int)(slider_resistance.value * (resistRange * 2)) - resistRange) * fresist_incr;
        label_resistance.text = Global.activeLevel.fDrag.ToString();
    }

    /// <summary>
    /// Truncates: slider 0.35 gives (int)3.15 = 3 clones.
    /// </summary>
    public void ChangeClones()
    {
        Global.activeLevel.nCloneCount = (int)(slider_clones.value * maxClones);
        label_clones.text = Global.activeLevel.nCloneCount.ToString();
    }

    /// <summary>
    /// The ink index is the third '_'-separated part of the slider's name. The value is the slider
    /// times 9, truncated, so 0 to 9.
    /// </summary>
    public void ChangeInkCount(GameObject ink)
    {
        string[] name = ink.name.Split('_');
        int inkIndex = int.Parse(name[2]);
        Global.activeLevel.nInkAmount[inkIndex] = (int)(inksliders[inkIndex].value * 9f);
        inklabels[inkIndex].text = Global.activeLevel.nInkAmount[inkIndex].ToString();
    }

    /// <summary>
    /// Lowers one ink by one, never below 0. Only the label is updated.
    /// </summary>
    public void ChangeInkCount_Minus(GameObject ink)
    {
        string[] name = ink.name.Split('_');
        int inkIndex = int.Parse(name[2]);
        if (Global.activeLevel.nInkAmount[inkIndex] > 0)
        {
            Global.activeLevel.nInkAmount[inkIndex]--;
            inklabels[inkIndex].text = Global.activeLevel.nInkAmount[inkIndex].ToString();
        }
    }

    /// <summary>
    /// Raises one ink by one, never above 9. Only the label is updated.
    /// </summary>
    public void ChangeInkCount_Plus(GameObject ink)
    {
        string[] name = ink.name.Split('_');
        int inkIndex = int.Parse(name[2]);
        if (Global.activeLevel.nInkAmount[inkIndex] < 9)
        {
            Global.activeLevel.nInkAmount[inkIndex]++;
            inklabels[inkIndex].text = Global.activeLevel.nInkAmount[inkIndex].ToString();
        }
    }

    /// <summary>
    /// Turns move mode on or off for the selected object. It switches btnSelected between Move and
    /// ObjectSelect and swaps button 5's sprites to show the state.
    /// </summary>
    public void ToggleObjectMove()
    {
        if (bObjectMove)
        {
            bObjectMove = false;
            // Leaving move mode returns to selecting and restores the anchor buttons.
            Global.btnSelected = (int)TerrainSelect.ObjectSelect;
            moveObject = null;
            ActiveButtons();
            objectControlButtons[5].GetComponent<UISprite>().spriteName = "Btn_MoveObj";
            objectControlButtons[5].GetComponent<UIButton>().normalSprite = "Btn_MoveObj";
            objectControlButtons[5].GetComponent<UIButton>().disabledSprite = "Btn_MoveObj";
            objectControlButtons[5].GetComponent<UIButton>().hoverSprite = "Btn_MoveObj";
            objectControlButtons[5].GetComponent<UIButton>().pressedSprite = "Btn_MoveObj";
        }
        else
        {
            bObjectMove = true;
            // In move mode Update_Editor sends presses to HandleObjectMove.
            Global.btnSelected = (int)TerrainSelect.Move;
            moveObject = selectedObject;
            Object_Director.SetActive(true);
            Object_Director_Descript.text = Global.Strings[19][60];
            objectControlButtons[5].GetComponent<UISprite>().spriteName = "Btn_MoveObj_Selected";
            objectControlButtons[5].GetComponent<UIButton>().normalSprite = "Btn_MoveObj_Selected";
            objectControlButtons[5].GetComponent<UIButton>().disabledSprite = "Btn_MoveObj_Selected";
            objectControlButtons[5].GetComponent<UIButton>().hoverSprite = "Btn_MoveObj_Selected";
            objectControlButtons[5].GetComponent<UIButton>().pressedSprite = "Btn_MoveObj_Selected";
        }
    }

    /// <summary>
    /// Turns star link mode on or off for the selected object. Turning it on raises every object
    /// CheckLinkable accepts. Turning it off lowers them.
    /// </summary>
    public void SetStarType()
    {
        // Turning it off goes back to select mode and swaps button 4's sprites to the normal
        // state.
        if (bLinkMode)
        {
            Global.btnSelected = (int)TerrainSelect.ObjectSelect;
            bLinkMode = false;
            
            HideLinkableObject();
            objectControlButtons[4].GetComponent<UISprite>().spriteName = "Btn_ChangeStar";
            objectControlButtons[4].GetComponent<UIButton>().normalSprite = "Btn_ChangeStar";
            objectControlButtons[4].GetComponent<UIButton>().disabledSprite = "Btn_ChangeStar";
            objectControlButtons[4].GetComponent<UIButton>().hoverSprite = "Btn_ChangeStar";
            objectControlButtons[4].GetComponent<UIButton>().pressedSprite = "Btn_ChangeStar";
        }
        else
        {
            Object_Director.SetActive(true);
            Object_Director_Descript.text = Global.Strings[19][66];
            // Presses now go to HandleObjectLink.
            Global.btnSelected = (int)TerrainSelect.ObjectLink;
            bLinkMode = true;
            ShowLinkableObject();
            objectControlButtons[4].GetComponent<UISprite>().spriteName = "Btn_ChangeStar_Selected";
            objectControlButtons[4].GetComponent<UIButton>().normalSprite = "Btn_ChangeStar_Selected";
            objectControlButtons[4].GetComponent<UIButton>().disabledSprite = "Btn_ChangeStar_Selected";
            objectControlButtons[4].GetComponent<UIButton>().hoverSprite = "Btn_ChangeStar_Selected";
            objectControlButtons[4].GetComponent<UIButton>().pressedSprite = "Btn_ChangeStar_Selected";
        }
    }

    /// <summary>
    /// Swaps a star for a gravity star and back through replaceObject. Any other type is ignored.
    /// </summary>
    public void SwapStars(GameObject passedObj, int type)
    {
        GameObject delObj = passedObj;
        int newType = -1;
        if (type == (int)TerrainSelect.Star)
        {
            newType = (int)TerrainSelect.StarGravity;
        }
        else if (type == (int)TerrainSelect.StarGravity)
        {
            newType = (int)TerrainSelect.Star;
            // For a gravity star the object replaced is its parent when it has one.
            if (passedObj.transform.parent != null)
            {
                delObj = passedObj.transform.parent.gameObject;
            }
        }
        else
        {
            return;
        }
        // The swap keeps the cell and writes both the level data and the scene.
        replaceObject(delObj, newType);
    }

    /// <summary>
    /// Turns link mode on or off for the selected object. On: warps get WarpLink and other objects
    /// get Link, the selected object becomes the link origin, and its links are drawn. Off: select
    /// mode returns and the arrows go away.
    /// </summary>
    public void SetWarpLink()
    {
        if (bLinkMode)
        {
            Global.btnSelected = (int)TerrainSelect.ObjectSelect;
            bLinkMode = false;
            HideWarpLinks();
            objectControlButtons[2].GetComponent<UISprite>().spriteName = "Btn_ObjectLink";
            objectControlButtons[2].GetComponent<UIButton>().normalSprite = "Btn_ObjectLink";
            objectControlButtons[2].GetComponent<UIButton>().disabledSprite = "Btn_ObjectLink";
            objectControlButtons[2].GetComponent<UIButton>().hoverSprite = "Btn_ObjectLink";
            objectControlButtons[2].GetComponent<UIButton>().pressedSprite = "Btn_ObjectLink";
        }
        else
        {
            //link(혼자) or link 2(짝꿍) 
            if(selectedObjectType == (int)TerrainSelect.WarpOrange || selectedObjectType == (int)TerrainSelect.WarpBlue)
                Global.btnSelected = (int)TerrainSelect.WarpLink;
            else
                Global.btnSelected = (int)TerrainSelect.Link;
            // The selected object becomes both the link origin and the source recorded in
            // selectedWarp.
            bLinkMode = true;
            OriginLinkPortal = selectedObject;
            ShowWarpLinks_Type(selectedObject.transform.position, selectedObjectType);
            SetLinkText();
            objectControlButtons[2].GetComponent<UISprite>().spriteName = "Btn_ObjectLink_Selected";
            objectControlButtons[2].GetComponent<UIButton>().normalSprite = "Btn_ObjectLink_Selected";
            objectControlButtons[2].GetComponent<UIButton>().disabledSprite = "Btn_ObjectLink_Selected";
            objectControlButtons[2].GetComponent<UIButton>().hoverSprite = "Btn_ObjectLink_Selected";
            objectControlButtons[2].GetComponent<UIButton>().pressedSprite = "Btn_ObjectLink_Selected";
        }
    }

    /// <summary>
    /// Shows the hint and sets the text for the selected type. Other types keep the previous text.
    /// </summary>
    private void SetLinkText()
    {
        Object_Director.SetActive(true);
        switch (selectedObjectType)
        {
            case (int)TerrainSelect.WarpOrange:
            case (int)TerrainSelect.WarpBlue:
                Object_Director_Descript.text = Global.Strings[19][63];
                break;
            case (int)TerrainSelect.BlueOrb:
            case (int)TerrainSelect.GreenOrb:
                Object_Director_Descript.text = Global.Strings[19][64];
                break;
            case (int)TerrainSelect.MagicStone:
                Object_Director_Descript.text = Global.Strings[19][67];
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Raises every linkable object except the origin by 25 sorting orders. Since CheckLinkable
    /// depends on selectedObjectType, that type must stay unchanged until HideLinkableObject, or
    /// the offsets will not cancel.
    /// </summary>
    private void ShowLinkableObject()
    {
        if (!bShowLinkable)
        {
            foreach (GameObject obj in GameEngine.gMapObjects)
            {
                // Every entry needs a Destroy component.
                if (obj != OriginLinkPortal && CheckLinkable(obj.GetComponent<Destroy>().objectType))
                {
                    SpriteRenderer[] sprites = obj.GetComponentsInChildren<SpriteRenderer>();
                    foreach (SpriteRenderer sp in sprites)
                    {
                        sp.sortingOrder += 25;
                    }
                    ParticleSystemRenderer[] particles = obj.GetComponentsInChildren<ParticleSystemRenderer>();
                    foreach (ParticleSystemRenderer par in particles)
                    {
                        par.sortingOrder += 25;
                    }
                }
            }
            bShowLinkable = true;
        }
    }

    /// <summary>
    /// Lowers the same set ShowLinkableObject raised. Outside link mode it also restores the anchor
    /// buttons.
    /// </summary>
    private void HideLinkableObject()
    {
        if (bShowLinkable)
        {
            foreach (GameObject obj in GameEngine.gMapObjects)
            {
                if (obj != OriginLinkPortal && CheckLinkable(obj.GetComponent<Destroy>().objectType))
                {
                    SpriteRenderer[] sprites = obj.GetComponentsInChildren<SpriteRenderer>();
                    foreach (SpriteRenderer sp in sprites)
                    {
                        sp.sortingOrder -= 25;
                    }
                    ParticleSystemRenderer[] particles = obj.GetComponentsInChildren<ParticleSystemRenderer>();
                    foreach (ParticleSystemRenderer par in particles)
                    {
                        par.sortingOrder -= 25;
                    }
                }
            }
            bShowLinkable = false;
            if (!bLinkMode)
            {
                ActiveButtons();
            }
        }
    }

    /// <summary>
    /// Sets or clears the warp link from the source in selectedWarp to the warp at a position. The
    /// source's existing link is always removed first. A new one is added unless the target is the
    /// source itself or the target it just had, so tapping the current target again unlinks it.
    /// </summary>
    public void EndWarpLink(Vector3 position, int type)
    {
        int map_y = -(int)position.y + 2;
        int map_x = (int)(position.x + 4f);
        MapObject mapObj = Global.activeLevel.FindObject_type(map_x, map_y, type);
        MapObject mapSelected = Global.activeLevel.FindObject_id(selectedWarp[0], selectedWarp[1], selectedWarp[2]);
        
        // The return value is the id the source was linked to before.
        int previousTarget = Global.activeLevel.RemoveWarpLink(mapSelected.id);

        // For example, if source 3 was linked to 7, tapping 7 only removes that link, while
        // tapping 9 links 3 to 9.
        if (mapSelected.id != mapObj.id && mapObj.id != previousTarget)
        {
            Global.activeLevel.AddWarpLink(mapSelected.id, selectedWarp[0], selectedWarp[1], mapObj.id, map_x, map_y);
            Debug.Log("Linked Warp holes - " + mapSelected.id + "(" + type + "), " + mapObj.id + "(" + type + ")");
        }
        else
        {
            Debug.Log("Selected Self");
        }
        ShowWarpLinks_Selected();
    }

    /// <summary>
    /// Redraws the arrows for the source recorded in selectedWarp.
    /// </summary>
    public void ShowWarpLinks_Selected()
    {
        HideWarpLinks();
        MapObject mapSelected = Global.activeLevel.FindObject_id(selectedWarp[0], selectedWarp[1], selectedWarp[2]);
        ShowWarpLinks(mapSelected);
    }

    /// <summary>
    /// Records the object at a position as the link source and draws its links. An object of that
    /// type must exist at the cell.
    /// </summary>
    public void ShowWarpLinks_Type(Vector3 position, int type)
    {
        HideWarpLinks();
        int map_y = -(int)position.y + 2;
        int map_x = (int)(position.x + 4f);
        MapObject mapObj = Global.activeLevel.FindObject_type(map_x, map_y, type);
        // Stored as {map_x, map_y, id}, the form InitiateLink and EndWarpLink expect.
        selectedWarp = new int[] { map_x, map_y, mapObj.id };
        ShowWarpLinks(mapObj);
    }

    /// <summary>
    /// Draws an arrow for each link of the object, above the raised linkable objects. Warps use the
    /// level's warp-link list. Other objects use their linkedObjects, drawn from the recorded
    /// source cell.
    /// </summary>
    public void ShowWarpLinks(MapObject mo)
    {
        // Raises the possible targets first.
        ShowLinkableObject();

        if (mo.type == (int)TerrainSelect.WarpOrange || mo.type == (int)TerrainSelect.WarpBlue)
        {
            List<int[]> allLinks = Global.activeLevel.GetAllWarpLinks(mo.id);
            foreach (int[] warpLink in allLinks)
            {
                // Entries 1 and 2 of a warp link are the source cell, and entries 4 and 5 the
                // target cell. Each is converted back to world units with x - 4 and 2 - y.
                Vector3[] points = { new Vector3((float)(warpLink[1] - 4), -(float)(warpLink[2] - 2)), new Vector3((float)(warpLink[4] - 4), -(float)(warpLink[5] - 2)) };
                Transform newArrow = Instantiate(linkArrow, new Vector3(points[0].x, points[0].y), Quaternion.identity);
                LineRenderer newArrowLine = newArrow.GetComponent<LineRenderer>();
                if (linkArrows.Count > 0)
                {
                    for (int i = 0; i < linkArrows.Count; i++)
                    {
                        // If an existing arrow runs exactly the opposite way, both are pushed half
                        // a unit apart sideways so the two arrows do not overlap.
                        if (linkArrows[i].GetComponent<LineRenderer>().GetPosition(0) == points[1] &&
                            linkArrows[i].GetComponent<LineRenderer>().GetPosition(1) == points[0])
                        {
                            float deltaX = points[0].x - points[1].x;
                            float deltaY = points[0].y - points[1].y;
                            // Horizontal pair, e.g. (0,0) to (4,0): the angle is 0, so the offset
                            // is (0, 0.5). The new arrow moves down and the old one up. For a
                            // vertical pair, deltaX is 0, so float division gives ±Infinity, Atan
                            // gives ±π/2, and the offset becomes (±0.5, 0).
                            float inclination = Mathf.Atan(deltaY / deltaX);
                            float arrowOffsetX = Mathf.Sin(inclination) / 2f;
                            float arrowOffsetY = Mathf.Cos(inclination) / 2f;
                            LineRenderer alreadyLine = linkArrows[i].GetComponent<LineRenderer>();
                            points[0] = new Vector3(points[0].x + arrowOffsetX, points[0].y - arrowOffsetY);
                            points[1] = new Vector3(points[1].x + arrowOffsetX, points[1].y - arrowOffsetY);
                            alreadyLine.SetPosition(0, new Vector3(alreadyLine.GetPosition(0).x - arrowOffsetX, alreadyLine.GetPosition(0).y + arrowOffsetY));
                            alreadyLine.SetPosition(1, new Vector3(alreadyLine.GetPosition(1).x - arrowOffsetX, alreadyLine.GetPosition(1).y + arrowOffsetY));
                        }
                    }
                }
                // 50 is above the +25 used by highlights.
                newArrowLine.sortingOrder = 50;
                newArrowLine.numPositions = 2;
                newArrowLine.SetPositions(points);
                linkArrows.Add(newArrow);
            }
        }
        else
        {
            foreach (Link ln in mo.linkedObjects)
            {
                // The arrow starts at the recorded source cell and ends at each linked object's
                // cell.
                Vector3[] points = { new Vector3((float)(selectedWarp[0] - 4), -(float)(selectedWarp[1] - 2)), new Vector3((float)(ln.x - 4), -(float)(ln.y - 2)) };
                Transform newArrow = Instantiate(linkArrow, new Vector3(points[0].x, points[0].y), Quaternion.identity);
                LineRenderer newArrowLine = newArrow.GetComponent<LineRenderer>();
                if (linkArrows.Count > 0)
                {
                    for (int i = 0; i < linkArrows.Count; i++)
                    {
                        if (linkArrows[i].GetComponent<LineRenderer>().GetPosition(0) == points[1] &&
                            linkArrows[i].GetComponent<LineRenderer>().GetPosition(1) == points[0])
                        {
                            LineRenderer alreadyLine = linkArrows[i].GetComponent<LineRenderer>();
                            float deltaX = points[0].x - points[1].x;
                            float deltaY = points[0].y - points[1].y;
                            float inclination = Mathf.Atan(deltaY / deltaX);
                            float arrowOffsetX = Mathf.Sin(inclination) / 2f;
                            float arrowOffsetY = Mathf.Cos(inclination) / 2f;
                            points[0] = new Vector3(points[0].x + arrowOffsetX, points[0].y - arrowOffsetY);
                            points[1] = new Vector3(points[1].x + arrowOffsetX, points[1].y - arrowOffsetY);
                            alreadyLine.SetPosition(0, new Vector3(alreadyLine.GetPosition(0).x - arrowOffsetX, alreadyLine.GetPosition(0).y + arrowOffsetY));
                            alreadyLine.SetPosition(1, new Vector3(alreadyLine.GetPosition(1).x - arrowOffsetX, alreadyLine.GetPosition(1).y + arrowOffsetY));
                        }
                    }
                }
                newArrowLine.sortingOrder = 50;
                newArrowLine.numPositions = 2;
                newArrowLine.SetPositions(points);
                linkArrows.Add(newArrow);
            }
        }

    }

    /// <summary>
    /// Destroys every drawn arrow, drops the chooser pick's highlight and lowers the linkable
    /// objects.
    /// </summary>
    public void HideWarpLinks()
    {
        foreach (Transform arrow in linkArrows)
        {
            Destroy(arrow.gameObject);
        }
        linkArrows.Clear();
        if (EventObject != null)
            NoneHighLightObject(EventObject, EventObjectType);
        HideLinkableObject();
    }

    /// <summary>
    /// Goes straight to select mode, leaving erase mode and clearing the history mark.
    /// </summary>
    public void ToggleSelectMode()
    {
        bErase = false;
        Global.btnSelected = (int)TerrainSelect.ObjectSelect;
        HistoryUnselect();
    }

    /// <summary>
    /// Shows the overlay and raises the object's sprite and particle renderers by 25. The single
    /// bHighlighted flag means a second call, for any object, raises nothing more.
    /// </summary>
    public void HighLightObject(GameObject obj, int type)
    {
        Highlight_Black.SetActive(true);
        if (!bHighlighted)
        {
            // The fox also has a MeshRenderer, raised in the same way.
            if (type == (int)TerrainSelect.Fox)
            {
                SpriteRenderer[] sprites = obj.GetComponentsInChildren<SpriteRenderer>();
                foreach (SpriteRenderer sp in sprites)
                {
                    sp.sortingOrder += 25;
                }
                ParticleSystemRenderer[] particles = obj.GetComponentsInChildren<ParticleSystemRenderer>();
                foreach (ParticleSystemRenderer par in particles)
                {
                    par.sortingOrder += 25;
                }
                MeshRenderer mesh = obj.GetComponentInChildren<MeshRenderer>();
                mesh.sortingOrder = mesh.sortingOrder + 25;
            }
            else
            {
                SpriteRenderer[] sprites = obj.GetComponentsInChildren<SpriteRenderer>();
                foreach (SpriteRenderer sp in sprites)
                {
                    sp.sortingOrder += 25;
                }

                ParticleSystemRenderer[] particles = obj.GetComponentsInChildren<ParticleSystemRenderer>();
                foreach (ParticleSystemRenderer par in particles)
                {
                    par.sortingOrder += 25;
                }
            }
        }
        bHighlighted = true;
    }

    /// <summary>
    /// Lowers the object raised by HighLightObject. Because one flag tracks the raise, obj must be
    /// that same object. When nothing is raised, obj is not dereferenced.
    /// </summary>
    public void NoneHighLightObject(GameObject obj, int type)
    {
        // The overlay stays on when the object being lowered is the chooser's pending pick.
        if (obj != EventObject)
        {
            Highlight_Black.SetActive(false);
        }
        
        if (bHighlighted)
        {
            if (type == (int)TerrainSelect.Fox)
            {
                MeshRenderer mesh = obj.GetComponentInChildren<MeshRenderer>();
                mesh.sortingOrder = mesh.sortingOrder - 25;
            }
            SpriteRenderer[] sprites = obj.GetComponentsInChildren<SpriteRenderer>();
            foreach (SpriteRenderer sp in sprites)
            {
                sp.sortingOrder -= 25;
            }
            ParticleSystemRenderer[] particles = obj.GetComponentsInChildren<ParticleSystemRenderer>();
            foreach (ParticleSystemRenderer par in particles)
            {
                par.sortingOrder -= 25;
            }
        }
        bHighlighted = false;
        Debug.Log("Highlight Off");
    }

    /// <summary>
    /// Raises every object in LayerdObjects together and shares bHighlighted with the single
    /// highlight.
    /// </summary>
    public void HighLightLayerdObject()
    {
        Highlight_Black.SetActive(true);
        if (!bHighlighted)
        {
            for (int i = 0; i < LayerdObjects.Count; i++)
            {
                SpriteRenderer[] sprites = LayerdObjects[i].GetComponentsInChildren<SpriteRenderer>();
                foreach (SpriteRenderer sp in sprites)
                {
                    sp.sortingOrder += 25;
                }

                ParticleSystemRenderer[] particles = LayerdObjects[i].GetComponentsInChildren<ParticleSystemRenderer>();
                foreach (ParticleSystemRenderer par in particles)
                {
                    par.sortingOrder += 25;
                }
            }
        }
        bHighlighted = true;
    }

    /// <summary>
    /// Lowers the group raised above. LayerdObjects must not change between the two calls.
    /// </summary>
    public void NoneHighLightLayerdObject()
    {
        Highlight_Black.SetActive(false);
        if (bHighlighted)
        {
            for (int i = 0; i < LayerdObjects.Count; i++)
            {
                SpriteRenderer[] sprites = LayerdObjects[i].GetComponentsInChildren<SpriteRenderer>();
                foreach (SpriteRenderer sp in sprites)
                {
                    sp.sortingOrder -= 25;
                }
                ParticleSystemRenderer[] particles = LayerdObjects[i].GetComponentsInChildren<ParticleSystemRenderer>();
                foreach (ParticleSystemRenderer par in particles)
                {
                    par.sortingOrder -= 25;
                }
            }
        }
        bHighlighted = false;
    }

    /// <summary>
    /// In link or move mode, dims and disables every anchor button except the one passed in.
    /// </summary>
    public void InActiveButtons(UIButton button)
    {
        if (bLinkMode || bObjectMove)
        {
            for (int i = 0; i < AnchorButtons.Length; i++)
            {
                AnchorButtons[i].GetComponent<UISprite>().alpha = 0.5f;
                AnchorButtons[i].enabled = false;
            }
            button.GetComponent<UISprite>().alpha = 1f;
            button.enabled = true;
        }
    }

    /// <summary>
    /// Hides the hint. It re-enables the anchor buttons only when no linkables are raised and
    /// neither move nor link mode is on.
    /// </summary>
    public void ActiveButtons()
    {
        if (Object_Director.activeInHierarchy)
        {
            Object_Director.SetActive(false);
        }

        if (!bShowLinkable && !bObjectMove && !bLinkMode)
        {
            for (int i = 0; i < AnchorButtons.Length; i++)
            {
                AnchorButtons[i].GetComponent<UISprite>().alpha = 1f;
                AnchorButtons[i].enabled = true;
            }
        }
    }

    /// <summary>
    /// Records the current pick in the history. The first slot moves to the end, is cleared and
    /// rebuilt, and every slot is renamed by position. For example, slots A, B, C become B, C, A,
    /// and A is renamed HistorySlot_2.
    /// </summary>
    public void SetObjectHistory()
    {
        // Skipped outside object mode, while moving, linking or rotating, or when Global.btnname
        // is already in a slot.
        if (bObjectMode && !bObjectMove && !bLinkMode && !bRotate && CheckHistory())
        {
            History.Add(History[0]);
            History.RemoveAt(0);
            HistorySlot newHistory = History[History.Count - 1].GetComponent<HistorySlot>();
            newHistory.objName = null;
            newHistory.SettingHistory();

            for (int i = 0; i < History.Count; i++)
            {
                History[i].name = "HistorySlot_" + i;
            }
            // Re-enabling the parent grid lets it lay out the reordered slots.
            History[0].transform.parent.GetComponent<UIGrid>().enabled = true;
        }
    }

    /// <summary>
    /// Clears the static selection state and each slot's selection mark.
    /// </summary>
    public void HistoryUnselect()
    {
        HistorySlot.bSelectedHistory = false;
        for (int i = 0; i < History.Count; i++)
        {
            History[i].GetComponent<HistorySlot>().Selected.SetActive(false);
        }
    }

    /// <summary>
    /// True when no slot's objName equals Global.btnname.
    /// </summary>
    private bool CheckHistory()
    {
        for (int i = 0; i < History.Count; i++)
        {
            if (Global.btnname == History[i].GetComponent<HistorySlot>().objName)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Shows the new-map confirmation and pushes it on the popup stack.
    /// </summary>
    public void NewMapPopup()
    {
        Popup_NewMap.SetActive(true);
        Global.loadedObjects.Add(Popup_NewMap);
    }

    /// <summary>
    /// Closes the popup on top of the stack and unpauses. It must only run while an entry is open,
    /// since on an empty list the index is -1 and List throws.
    /// </summary>
    public void PopupDisable()
    {
        bPause = false;
        Global.loadedObjects[Global.loadedObjects.Count - 1].SetActive(false);
        Global.loadedObjects.RemoveAt(Global.loadedObjects.Count - 1);
    }
    
    /// <summary>
    /// Flips music, sets the button's state sprites to match, saves the flag to PlayerPrefs as the
    /// string True or False and notifies the music players. The background component notified
    /// depends on Global.bResolutionMode.
    /// </summary>
    public void BGMOnOff(UIButton button)
    {
        if (Global.isBGM)
        {
            Global.isBGM = false;
            button.GetComponent<UISprite>().spriteName = "Btn_BGM_Off";
            button.normalSprite = "Btn_BGM_Off";
            button.hoverSprite = "Btn_BGM_Off";
            button.pressedSprite = "Btn_BGM_Off";
            button.disabledSprite = "Btn_BGM_Off";
        }
        else
        {
            Global.isBGM = true;
            button.GetComponent<UISprite>().spriteName = "Btn_BGM_On";
            button.normalSprite = "Btn_BGM_On";
            button.hoverSprite = "Btn_BGM_On";
            button.pressedSprite = "Btn_BGM_On";
            button.disabledSprite = "Btn_BGM_On";
        }
        PlayerPrefs.SetString("BGM", Global.isBGM.ToString());
        BGMPlayer.BGMStatus();
        if (Global.bResolutionMode == 2)
            BackgroundLowMode.BGMStatus();
        else
            BackgroundEffects.BGMStatus();
    }

    /// <summary>
    /// Flips sound effects, sets the button's sprites and saves the flag to PlayerPrefs as True or
    /// False.
    /// </summary>
    public void SFXOnOff(UIButton button)
    {
        if (Global.isSFX)
        {
            Global.isSFX = false;
            button.GetComponent<UISprite>().spriteName = "Btn_SoundOff";
            button.normalSprite = "Btn_SoundOff";
            button.hoverSprite = "Btn_SoundOff";
            button.pressedSprite = "Btn_SoundOff";
            button.disabledSprite = "Btn_SoundOff";
        }
        else
        {
            Global.isSFX = true;
            button.GetComponent<UISprite>().spriteName = "Btn_SoundOn";
            button.normalSprite = "Btn_SoundOn";
            button.hoverSprite = "Btn_SoundOn";
            button.pressedSprite = "Btn_SoundOn";
            button.disabledSprite = "Btn_SoundOn";
        }
        PlayerPrefs.SetString("SFX", Global.isSFX.ToString());
    }

    /// <summary>
    /// Fades the tutorial in from alpha 0 to 1 over 0.2 seconds, restarting the tween each time. It
    /// also enables its close button and pushes it on the popup stack, which blocks editing until
    /// it is closed.
    /// </summary>
    public void OpenObjectTutorial()
    {
        
        ObjectTutorial.GetComponent<ObjectTutorial>().btn_Close.enabled = true;
        ObjectTutorial.GetComponent<TweenAlpha>().from = 0;
        ObjectTutorial.GetComponent<TweenAlpha>().to = 1;
        ObjectTutorial.GetComponent<TweenAlpha>().duration = 0.2f;
        ObjectTutorial.GetComponent<TweenAlpha>().ResetToBeginning();
        ObjectTutorial.GetComponent<TweenAlpha>().enabled = true;
        Global.loadedObjects.Add(ObjectTutorial);
        ObjectTutorial.SetActive(true);
    }

    /// <summary>
    /// Opens a fixed external URL through Application.OpenURL.
    /// </summary>
    public void OpenYoutubeTutorial()
    {
        Application.OpenURL("https://youtu.be/cDeqrnWcKGg");
    }
}
