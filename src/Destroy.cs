/*
 * Handles clicks and removal for a placed map piece. Start reads the piece's kind and numeric type
 * from its own name and picks an audio source by mode. In map editing, a click erases the piece,
 * flags it for linking or selection, or hides warp-link visuals. In other modes with stroke
 * erasing on, a click on an ink stroke spawns a tinted erase effect, plays a sound and asks
 * GameEngine to remove the stroke. Link hands the piece to MapEditor according to the selected
 * tool.
 */
using UnityEngine;

public class Destroy : MonoBehaviour {

    public GameObject eraseEffect;

    private GameObject effect;
    private AudioSource audiosource;
    public AudioClip eraseSound;

    /// <summary>
    /// Pieces with this set cannot be erased by a click, and only they can be picked with the
    /// object select tool.
    /// </summary>
    public bool bIsObject;
    public bool bMouseDown;
    public bool bUIActive;

    public string objectname;
    /// <summary>
    /// Numeric part of the name after the underscore; keeps its serialized value for PlayerClone.
    /// </summary>
    public int objectType;

    private bool bLink;
    private int nDownCount;

    // Use this for initialization
    void Start () {
        // Preview maps skip setup, so audiosource stays null and objectname and objectType keep
        // their serialized values.
        if (Global.bPreviewMap) {
            return;
        }

        if (Global.nMode == Global.Mode.Play)
        {
            audiosource = GameObject.Find("GameEngine").GetComponent<AudioSource>();
        }
        else
        {
            audiosource = GameObject.Find("GameObject").GetComponent<AudioSource>();
        }

        if (gameObject.name != "PlayerClone")
        {
            // Names are expected as kind_type: BlueInk(Clone)_4 gives objectname BlueInk(Clone)
            // and objectType 4. A name without an underscore throws IndexOutOfRangeException, a
            // non-numeric type throws FormatException, and anything after a second underscore is
            // ignored.
            string[] nameParts = gameObject.name.Split('_');
            objectname = nameParts[0];
            objectType = int.Parse(nameParts[1]);
        }

    }

    /// <summary>
    /// Takes the piece out of the engine's object list and reports its position and type to
    /// MapEditor before destroying it, so map data and scene stay in step.
    /// </summary>
    public void Remove()
    {
        GameEngine.gMapObjects.Remove(gameObject);
        MapEditor.ObjectDestroyed(transform.position, objectType);
        Destroy(gameObject);

    }

    /// <summary>
    /// Skips the MapEditor.ObjectDestroyed report that Remove makes.
    /// </summary>
    public void Remove_GameObjectOnly()
    {
        GameEngine.gMapObjects.Remove(gameObject);
        Destroy(gameObject);
    }

    void OnMouseDown () {
                // Editor clicks are handled first; stroke erasing is only checked in any other
                // mode.
                if (Global.nMode == Global.Mode.MapEditor_Edit)
                {
                    // An eraser click on a piece with bIsObject set, or while paused, falls
                    // through to the tool checks below.
                    if (MapEditor.bErase && !bIsObject && !MapEditor.mapEditor.bPause)
                    {
                        MapEditor.mapEditor.Object_Director.SetActive(false);
                        Remove();
                    }
                    else if(Global.btnSelected == (int)TerrainSelect.Link)
                    {
                        // Link, Warp link and Object link clicks only set bLink here; the matching
                        // MapEditor calls are made in Link.
                        bLink = true;
                    }
                    else if(Global.btnSelected == (int)TerrainSelect.WarpLink)
                    {
                        bLink = true;
                    }
                    else if (Global.btnSelected == (int)TerrainSelect.ObjectLink)
                    {
                        bLink = true;

                    }
                    else if (Global.btnSelected == (int)TerrainSelect.ObjectSelect && MapEditor.bObjectMode && bIsObject)
                    {
                        bMouseDown = true;
                    }
                    else
                    {
                        // Any other tool click clears the warp-link visuals.
                        GameObject.Find("EditorEngine").GetComponent<MapEditor>().HideWarpLinks();
                        GameObject.Find("EditorEngine").GetComponent<MapEditor>().linkWarp.gameObject.SetActive(false);
                    }
                }
                else if(GameEngine.bStrokeErase)
                {
                        // Only x and y of the cursor's world position are used; the effect is
                        // placed at z -10.
                        Vector3 mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);

                        // Clicks at or below world y -20.5 neither spawn an effect nor remove the
                        // stroke.
                        if (mousePos.y > -20.5f)
                        {
                            // Each ink case tints the particle start colour and the Ring_Effect_2
                            // sprite, with orange using different tints for the two. A name
                            // matching no case still reaches RemoveStroke, just without effect or
                            // sound.
                            switch (objectname)
                            {
                                case "BlackInk(Clone)":
                                    effect = Instantiate(eraseEffect, new Vector3(mousePos.x, mousePos.y, -10), Quaternion.identity);
                                    effect.GetComponent<ParticleSystem>().startColor = new Color(1.0f, 1.0f, 1.0f);
                                    effect.transform.FindChild("Ring_Effect_2").GetComponent<SpriteRenderer>().color = new Color(1.0f, 1.0f, 1.0f);
                                    if (Global.isSFX)
                                    {
                                        Global.SFX.PlayOneShot(SoundManager.audioResource[25]);
                                    }

                                    // Only black ink advances the tutorial, and only when the 1-2
                                    // tutorial panel exists, tutorial mode is on and it is in
                                    // phase 2.
                                    if (GameObject.Find("Tutorial_1-2(Clone)") != null && GameEngine.bTutorial == true && TutorialPanel.TutorialPhase == 2)
                                        {
                                            GameObject.Find("Tutorial_1-2(Clone)").GetComponent<TutorialPanel>().NextTutorial();
                                        }

                                break;
                                case "BlueInk(Clone)":
                                    effect = Instantiate(eraseEffect, new Vector3(mousePos.x, mousePos.y, -10), Quaternion.identity);
                                    effect.GetComponent<ParticleSystem>().startColor = new Color(0.0f, 1.0f, 1f, 1);
                                    effect.transform.FindChild("Ring_Effect_2").GetComponent<SpriteRenderer>().color = new Color(0.0f, 0.5f, 1.0f);
                                    if (Global.isSFX)
                                    {
                                        Global.SFX.PlayOneShot(SoundManager.audioResource[25]);
                                    }
                                    break;
                                case "RedInk(Clone)":
                                    effect = Instantiate(eraseEffect, new Vector3(mousePos.x, mousePos.y, -10), Quaternion.identity);
                                    effect.GetComponent<ParticleSystem>().startColor = new Color(1.0f, 0.0f, 0.0f);
                                    effect.transform.FindChild("Ring_Effect_2").GetComponent<SpriteRenderer>().color = new Color(1.0f, 0.0f, 0.0f);
                                    if (Global.isSFX)
                                    {
                                        Global.SFX.PlayOneShot(SoundManager.audioResource[25]);
                                    }
                                    break;
                                case "YellowInk(Clone)":
                                    effect = Instantiate(eraseEffect, new Vector3(mousePos.x, mousePos.y, -10f), Quaternion.identity);
                                    effect.GetComponent<ParticleSystem>().startColor = new Color(1.0f, 1.0f, 0.0f);
                                    effect.transform.FindChild("Ring_Effect_2").GetComponent<SpriteRenderer>().color = new Color(1.0f, 1.0f, 0.0f);
                                    if (Global.isSFX)
                                    {
                                        Global.SFX.PlayOneShot(SoundManager.audioResource[25]);
                                    }
                                    break;
                                case "GreenInk(Clone)":
                                    effect = Instantiate(eraseEffect, new Vector3(mousePos.x, mousePos.y, -10), Quaternion.identity);
                                    effect.GetComponent<ParticleSystem>().startColor = new Color(0.0f, 1.0f, 0.0f);
                                    effect.transform.FindChild("Ring_Effect_2").GetComponent<SpriteRenderer>().color = new Color(0.0f, 1.0f, 0.0f);
                                    if (Global.isSFX)
                                    {
                                        Global.SFX.PlayOneShot(SoundManager.audioResource[25]);
                                    }
                                    break;
                                case "OrangeInk(Clone)":
                                    effect = Instantiate(eraseEffect, new Vector3(mousePos.x, mousePos.y, -10), Quaternion.identity);
                                    effect.GetComponent<ParticleSystem>().startColor = new Color(1.0f, 0.68f, 0.22f);
                                    effect.transform.FindChild("Ring_Effect_2").GetComponent<SpriteRenderer>().color = new Color(1.0f, 0.5f, 0.0f);
                                    if (Global.isSFX)
                                    {
                                        Global.SFX.PlayOneShot(SoundManager.audioResource[25]);
                                    }
                                    break;
                            }
                            // The stroke is removed through GameEngine by name and type; this
                            // object is not destroyed here.
                            GameEngine.RemoveStroke(objectname, objectType);
                        }

                }
    }

    /// <summary>
    /// Dispatches to MapEditor by the selected tool; with any other tool it does nothing.
    /// </summary>
    public void Link()
    {
        if (Global.btnSelected == (int)TerrainSelect.Link)
        {
            GameObject.Find("EditorEngine").GetComponent<MapEditor>().InitiateLink(gameObject.transform.position, objectType);
        }
        else if (Global.btnSelected == (int)TerrainSelect.WarpLink)
        {
            // Warp links end only on orange or blue warps. The single | evaluates both comparisons
            // but gives the same result as ||.
            if (objectType == (int)TerrainSelect.WarpOrange | objectType == (int)TerrainSelect.WarpBlue)
            {
                GameObject.Find("EditorEngine").GetComponent<MapEditor>().EndWarpLink(gameObject.transform.position, objectType);
            }

        }
        else if( Global.btnSelected == (int)TerrainSelect.ObjectLink)
        {
            // Passes the object itself rather than its position, unlike the other two link calls.
            GameObject.Find("EditorEngine").GetComponent<MapEditor>().SwapStars(gameObject, objectType);

        }
    }

}
