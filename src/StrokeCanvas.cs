/*
 * Bakes ink strokes into this object's sprite. DrawStroke spawns stroke sprites and records them
 * in GameEngine.gStrokes at the last index of GameEngine.bCloneCount. Starting FinishRender sets
 * bStroke at the end of the frame. OnPreRender then arms bRender, and OnPostRender copies the
 * RenderTexture into a sprite, swaps it in, hides that list's stroke sprites and disables the
 * camera.
 */
using UnityEngine;
using System.Collections;

public class StrokeCanvas : MonoBehaviour {

    SpriteRenderer rend;
    Camera renderCam;
    Material mat;

    public Transform[] ink;

    private Transform InkSprite;

    private Texture2D texture;
    public RenderTexture rt;
    public Sprite sprite;

    private bool bStroke;
    private bool bRender;

    void Start() {

        bStroke = false;
        bRender = false;

        // 1280x720 with a 16-bit depth buffer. Start assigns it to the child camera as its target.
        rt = new RenderTexture(1280, 720, 16, RenderTextureFormat.ARGB32);

        rt.Create();

        renderCam = GetComponentInChildren<Camera>();
        renderCam.targetTexture = rt;
        mat = new Material(Shader.Find("Particles/Alpha Blended Premultiply"));
        rend = GetComponent<SpriteRenderer>();
        rend.material = mat;
    }

    void Update() {

    }

    public void DrawStroke(Vector3 pos, int type)
    {
        InkSprite = Instantiate(ink[type], pos, Quaternion.identity);
        // The suffix is the same clone index used to choose the stroke list.
        InkSprite.name += "_" + (GameEngine.bCloneCount.Count-1);
        GameEngine.gStrokes[GameEngine.bCloneCount.Count-1].Add(InkSprite.gameObject);

        // Types 0 to 2 go on layer 10, and every other type goes on layer 8.
        if(type < 3)
        {
            InkSprite.gameObject.layer = 10;
        } // if
        else
        {
            InkSprite.gameObject.layer = 8;
        } // else
    } // DrawStroke(Vector 3 pos)

    public IEnumerator FinishRender()
    {
        yield return new WaitForEndOfFrame();

        Debug.Log("render start");

        bStroke = true;

    } // FinishRender()

    void OnPreRender()
    {
        if (bStroke)
        {
            if (texture == null)
            {
                // Created once at the current sprite's texture size, then reused for later
                // captures.
                texture = new Texture2D(rend.sprite.texture.width, rend.sprite.texture.height);
                sprite = Sprite.Create(texture, rend.sprite.rect, new Vector2(0.5f, 0.5f));
            } // if

            bRender = true;
            bStroke = false;
        } // if
    } // OnPreRender()

    void OnPostRender()
    {
        if (bRender)
        {
            RenderTexture.active = rt;
            // ReadPixels reads from RenderTexture.active, so rt must be made active first.
            sprite.texture.ReadPixels(rend.sprite.rect, 0, 0);
            sprite.texture.Apply();
            rend.sprite = sprite;

            foreach (GameObject go in GameEngine.gStrokes[GameEngine.bCloneCount.Count - 1])
            {
                go.GetComponent<SpriteRenderer>().enabled = false;
            }

            bRender = false;
            // With the camera off, no further capture happens until something enables it again.
            renderCam.enabled = false;
        } // if

	} // OnPostRender()

} // StrokeCanvas
