/*
 * Sets up one puzzle level when the game scene starts. Start picks a background by mode and
 * chapter, resets physics and the per-round flags, and builds the level through loadlayout. It
 * then configures the ink and item buttons, the scripted tutorial stroke, hints, guide lines, ads
 * and the result screens for adventure or player-made maps. loadlayout walks the level grid,
 * places every object found in each cell, and then sets the goal to one of two states depending on
 * whether any blue stars were placed. Much of the state is static (engine, Fox, FoxFire,
 * GoalTrigger, nStars and the round flags), so other scripts can read it. That shared state is
 * only valid once Start has run.
 */
using System.Collections.Generic;
using System.Text;
using Assets.Scripts;
using UnityEngine;


public partial class GameEngine : MonoBehaviour
{   
    /// <summary>
    /// Static handle to the running instance; Start assigns it first, and each new GameEngine
    /// overwrites it.
    /// </summary>
    public static GameEngine    engine;

    private RequestNetwork checkNetwork;
    private ThirdParty_ADMob adMob;

    public static	AudioSource		audiosource;

	private PopupManager popupManager;
    public float fadeDuration = 0.5f;
    private BezierCurve bCurve = new BezierCurve();
    /// <summary>
    /// Catmull-Rom helper that Start feeds with the scripted tutorial points; each row of its Curve
    /// array holds x, y and two further values that are passed on to checkTouch.
    /// </summary>
    private NMath_CR cCurve = new NMath_CR();
    private StringBuilder sb = new StringBuilder();

    public GameObject BannerAD; // < --------------------- 플레이~ 프레이즈 관련

	public		Tutorial		tutorialManager;
	public TutorialPanel AnimationTuto; // < --------------------- 추가

	public		GameObject		deleteBlack;
	public TweenAlpha txt_Delete;
	public GameObject InkBar_obj;
	public UISprite InkRemain_bar;
	
    public GameObject drawPhase; // < --------------------- 플레이~ 프레이즈 관련
    public GameObject playPhase; // < --------------------- 플레이~ 프레이즈 관련
 
	public GameObject stamina; // < --------------------- 플레이~ 프레이즈 관련

	private		UISprite		fade;
	public		TweenAlpha	black;
    public static GameObject Fox_Fire; // < --------------------- 플레이~ 프레이즈 관련

	public		GameObject	selectEffect_1;
	public		GameObject	selectEffect_2;
	public		GameObject	selectEffect_3;
	public		GameObject	selectEffect_4;

	public		GameObject	rainbowButtons;
	public		UIButton 	eraser;

	public		UIButton	play;
	public		UIButton	playPhaseRetry;

	public		TweenScale	hintTextBox;
	public		TweenScale	failHintTextBox;

	public		GameObject	HomePopup;
	public		UILabel		txt_StageNum;
	public		UILabel		txt_StageName;
	public		UILabel		txt_StageName_Custom;
	public		UILabel		txt_Creator;

	public		UIButton	speedButton;
	public		UIButton	hintUseButton;
	public		UILabel	HintAD_txt;

	public		GameObject	notEnoughStroke;
	public		GameObject	replayPanel;

	public		GameObject	clearPanel;
	public		GameObject LetterboxGradient;

	public		UILabel		Fail_StageNum;
	public		UILabel		Fail_StageName_Custom;
	public		UILabel		Fail_Creator;

	/// <summary>
	/// Shared across scripts; Start replaces it with a new empty list so stars from an earlier
	/// level never carry over.
	/// </summary>
	public		static List<int> nStars;
    public		UISprite	starUI_1;
	public		UISprite	starUI_2;
	public		UISprite	starUI_3;
	public		UISprite	resultStarUI_1;
	public		UISprite	resultStarUI_2;
	public		UISprite	resultStarUI_3;
    public Animator resultStarAnim_1;
    public Animator resultStarAnim_2;
    public Animator resultStarAnim_3;
    public UISprite resultStarUI_1_MapEditor;
    public UISprite resultStarUI_2_MapEditor;
    public UISprite resultStarUI_3_MapEditor;
    public Animator resultStarAnim_1_MapEditor;
    public Animator resultStarAnim_2_MapEditor;
    public Animator resultStarAnim_3_MapEditor;
    public GameObject StageTitleNum;
	public		GameObject	ResultFail;
	public		GameObject	ResultClear;
	public		GameObject	SelectRetry;

	public		GameObject	nextButton;

	public		GameObject	likeButton;

	public		GameObject	CustomMapUI;
	public		UILabel		CustomMapName;
	public		UILabel		CustomMapCreator;

	public		UISprite	CreatorCountry_ResultClear;
	public		UISprite	CreatorCountry_Fail;
	public		UISprite	CreatorCountry_LoadInformation;
	public		UISprite	CreatorCountry_Home;

	public	UILabel noStamina_temp;
	public	UILabel Result_ADText;
	public	GameObject Result_ADButton;
	public	UIButton btn_Publish;

	//--------------------------------------------------------
	public		GameObject	drawingThings;
	public		GameObject	hintPopup;
	public		GameObject	hintBlack;
	public		GameObject	infficientHint;

	/// <summary>
	/// Sized for nine slots, but Start treats indexes 0 to 5 as the six ink types and index 6 as
	/// the clone button, which is hidden when the level allows no clones.
	/// </summary>
	public		Transform[] ink = new Transform[9];
	public		UIButton[] buttons = new UIButton[9];
	public		UIGrid inkGrid;
	public		GameObject LoadingPanel;

	public 		GameObject[] playButtons;

	/// <summary>
	/// Index 2 is the hint button whose four state sprites and child image are swapped when a hint
	/// was already bought.
	/// </summary>
	public 		GameObject[] menuButtons = new GameObject[9];

	public		GameObject overStamina;

	public		UISprite[] staminas = new UISprite[5];
	public 		Transform staminaGrid;

	public		UILabel[] itemEA = new UILabel[3];
	public 		GameObject[] buyItem = new GameObject[3];
	public		UIButton[] itemButtons = new UIButton[3];

	/// <summary>
	/// One entry per ink type, in the same order as Global.activeLevel.bActiveInk; entries for
	/// inactive inks are hidden.
	/// </summary>
	public		GameObject[] rainbowInk = new GameObject[6];

	public		UIPanel ChapterReward_Panel;
	public		Transform ChapterReward_Pos;

	public		UIPanel Custom_ChapterReward_Panel;
	public		Transform Custom_ChapterReward_Pos;

	public 		UILabel txt_ClearCheckbox;
	public 		UILabel txt_FailCheckbox;

	public		UILabel txt_ClearCheckbox_MapEditor;
	public 		UILabel txt_FailCheckbox_MapEditor;

	/// <summary>
	/// Indexed by selectedChapter - 1, so chapter 1 uses element 0 and the array needs one entry
	/// per chapter.
	/// </summary>
	public 		GameObject[] Backgrounds;

	/// <summary>
	/// Start only ever uses element 0, for map-editor and custom-map play.
	/// </summary>
	public 		GameObject[] ChallengeBackgrounds;

	public		UILabel stageNum;
	public		UILabel title;

	public		UISprite[] stars;

	public		UILabel	txt_Loading;

	public		UILabel	txt_Difficulties;
	public		UISprite	img_Difficulties;

	public		GameObject	CustomInfo;
	public		GameObject	AdventureInfo;
	public		UILabel	Load_Custom_MapName;
	public		UILabel	Load_Custom_UserName;


	public		SpriteRenderer		hintImage;
	/// <summary>
	/// Copied from whether the tutorial's fourth button is still active after all of Start's hide
	/// rules; only then is a hint image loaded.
	/// </summary>
	private 	bool	bHintAble;
	private 	bool	selectRetry = true;

	private 	int		nCurrentInk;
	public		static GameObject FoxFire;
	public		static Transform	 Fox;

	public		static Transform GoalTrigger;
	public 		static Vector3 	position;
	public		static bool	bGameStart;

	/// <summary>
	/// Set to false on screens narrower than the reference aspect, where the letterbox gradient is
	/// shown.
	/// </summary>
	private	bool	bDefaultAspect = true;

	private		bool	bResulStar;
	private		bool	bResultFade;
	private		bool	bmenuOpen;

	public      bool    bDraw;
	private		bool	bPrevDraw;
	private		bool	bSelectedRainbow;
	private		bool	bIsRecord;
	//ink관련-------------------
	private	Vector3 prevPos = new Vector3(99999,99999);	// 초기값은 절대 나올 수 없는 값으로 설정
	private	bool	bStrokeStart = true;
	private	bool	bNewStroke = true;

	private	float	time = 0.1f;
	public	bool 	startdraw;
	private	bool	rainbowOpen;
	private	bool 	bRainbowAvailable = true;

	private	bool	bLineDraw;
	public  GameObject retryModeCheck_Clear;
	public  GameObject retryModeCheck_Fail;
	public  GameObject retryModeCheck_Menu;
	public  GameObject retryModeCheck_Retry;

	public  GameObject retryModeCheck_Clear_MapEditor;
	public  GameObject retryModeCheck_Fail_MapEditor;
	public  GameObject retryModeCheck_Menu_MapEditor;

	public  UILabel retryModeCheck_Clear_MapEditor_text;
	public  UILabel retryModeCheck_Fail_MapEditor_text;
	public  UILabel retryModeCheck_Menu_MapEditor_text;

	public GameObject wasteStaminaEffect;
	public GameObject wasteStaminaEffect_2;
	public GameObject chargeStaminaEffect;
	
	//------------
	private int nPrevInk;
	public static int nCloneMax;
	/// <summary>
	/// Copied into remaining_ink just before the scripted tutorial stroke is drawn.
	/// </summary>
	private int allowed_ink = 400;
	private int totalInk;
	public static bool playerDeath;
	public static bool stageClear;
	private bool bAnimationTutorial;
	private	Sprite	img;
	private Sprite GuideImg;
	public SpriteRenderer GuideImage;
	private bool guideStage = false;

	/// <summary>
	/// Only allocated for the scripted first stroke of stage 1-2; stays null on every other level.
	/// </summary>
	private Vector3[] tutorialInkPos;

	private Vector3 drawPos;

	public Camera	LevelCam;
	public Camera	BackCam;
	public Camera	UICam;

	private float fX_Reset;
	public GameObject Stars;

	// MapEditor
	//----------------------------------------------
	public GameObject HomePopup_MapEditor;
	public GameObject Fail_MapEditor;
	public GameObject Clear_MapEditor;
	public GameObject Publish_MapEditor;
	public GameObject Share_MapEditor;
	public GameObject SetMapName_MapEditor;
	public GameObject SetUserName_MapEditor;

	public UILabel Share_MapEditor_Title;
	public UILabel Share_MapEditor_Description;
	public UILabel Rating_CustomMap_Title;
	public UILabel Rating_CustomMap_Description;
	public UILabel SetUserName_Title;
	public UILabel SetUserName_Description;
	public UILabel SetUserName_Maximum;

	public UILabel SetMapName_Title;
	public UILabel SetMapName_Description;
	public UILabel SetMapName_Maximum;

	public UILabel Publish_Title;
	public UILabel Publish_Description;
	public UILabel Publish_Home;
	public UILabel Publish_Share;
	public UILabel Publish_Editor;
	public UILabel Publish_NewMap;

	public UILabel HomePopup_MapEditor_Title;
	public UILabel HomePopup_MapEditor_PlayTest;
	public UILabel HomePopup_MapEditor_CheckRetry;
	public UILabel ResultClear_MapEditor_Clear;
	public UILabel ResultFail_MapEditor_Clear;

	public GameObject flagSetting;

	public UISprite userCountry;
	//----------------------------------------------
	public UIInput UserName;
	public GameObject UI_Root;

	public GameObject ObjectTutorial;

    public static MapData CurrentCustomMapData;

    /// <summary>
    /// Scratch cell reused by the static loadlayout while it scans the grid.
    /// </summary>
    static Cell currentCell;

	private bool warning;

	private int remaining_ink;

	private int drawCount;

	public	bool	bRetrying;
	private bool	bFlashHint;
	private bool	bCloneAdded;
	private bool	bPause;
	private	bool	bReviewPoint = false;
	private string starName;
	private bool isPopup = false;

	private float x_bound;
	private int currentStamina;
	private bool bFinishStaminaEffect;

	public bool bBackPressed = false;
	public bool bDoneLoading = false;
	public static bool bTutorial = false;

	private bool startmove = false;

	private Vector3 lastpos = new Vector3();

	private Vector3 Campos;

	private float perspectiveZoomSpeed = 0.5f;
	private float orthoZoomSpeed = 0.1f;
	private float camSpeed = 0.3f;

	private bool bRestartFresh = false;
	private bool bRestartDirty = false;

	private bool startCam = false;

	private bool bSpeed = false;

	//hint
	private int hintPrice = 1;

	public	UIInput nameSpace;
	public	UILabel customMapName;

	public GameObject WaitingPanel;

	private bool bHintOn = false;

	private bool bCheckedRetry = false;
	public bool bHintRetry = false;
	public bool bViewHintAD = false;

	private int nFailStack = 0;

	//Database
	private string key;

	/// <summary>
	/// Created lazily for custom-map play and keyed by Global.currentMapid.
	/// </summary>
	private	MapUser mapUser = null;

	/// <summary>
	/// Tracks whether the current custom map is in the user's favourites; it decides which
	/// like-button sprite is shown.
	/// </summary>
	private bool favorite;

	public GameObject Popup_Rating;

	void  Start ()
	{
		// Assigned before anything else so static access through engine works during the rest of
		// setup.
		engine = this;

        if (Global.bViewStoryGameScene)
        {
            Global.bViewStoryGameScene = false;
        }

		audiosource = GetComponent<AudioSource>();
		// GetComponent on the result of GameObject.Find throws a NullReferenceException if no
		// object named "GameObject" is in the scene.
		checkNetwork		= GameObject.Find ("GameObject").GetComponent<RequestNetwork>();

		// 2000/1125f divides an int by a float, giving about 1.778; a 4:3 screen (1.333) takes
		// this branch, while a 19.5:9 screen (about 2.17) keeps the default layout.
		if (Camera.main.aspect < 2000/1125f)
		{
			LetterboxGradient.SetActive(true);
			bDefaultAspect = false;
			Stars.GetComponent<UIAnchor>().enabled = true;
		}

		// Non-purchasers get the full-screen ad requested up front and the banner hidden for play.
		if (!Data.pData.PurchasedGame()) {
			Global.pTP_ADMOB.RequestFrontAD();
			Global.bInGameBanner = false;
			Global.pTP_ADMOB.HideBanner();
		}

		// Restores normal speed, so physics and tweens run even if timeScale was left at another
		// value.
		Time.timeScale = 1;
		// ----------
		bTutorial = false;

		// 배경
		if (Global.nMode == Global.Mode.ADVENTURE && Global.LevelType == 0) {
			GameObject newImg = Instantiate(Backgrounds[(Global.selectedChapter-1)]);
			newImg.transform.SetParent(GameObject.Find("StageInformation").transform);
			newImg.transform.localPosition = new Vector3(0,0,0);
			newImg.transform.localScale = new Vector3(1,1,1);
			newImg.AddComponent<TweenAlpha>();
			newImg.GetComponent<TweenAlpha>().from = 1;
			newImg.GetComponent<TweenAlpha>().to = (200f/255f);
			newImg.GetComponent<TweenAlpha>().delay = 1;
			newImg.GetComponent<TweenAlpha>().duration = 5.0f;
			newImg.GetComponent<TweenAlpha>().ignoreTimeScale = false;
			newImg.GetComponent<TweenAlpha>().enabled = true;
		}
		else if (Global.nMode == Global.Mode.ADVENTURE && Global.LevelType == 1){
			GameObject newImg = Instantiate(Backgrounds[(Global.selectedChapter-1)]);
			newImg.transform.SetParent(GameObject.Find("StageInformation").transform);
			newImg.transform.localPosition = new Vector3(0,0,0);
			newImg.transform.localScale = new Vector3(1,1,1);
			newImg.AddComponent<TweenAlpha>();
			newImg.GetComponent<TweenAlpha>().from = 1;
			newImg.GetComponent<TweenAlpha>().to = (200f/255f);
			newImg.GetComponent<TweenAlpha>().delay = 1;
			newImg.GetComponent<TweenAlpha>().duration = 5.0f;
			newImg.GetComponent<TweenAlpha>().ignoreTimeScale = false;
			newImg.GetComponent<TweenAlpha>().enabled = true;
		}
		else if (Global.nMode == Global.Mode.MapEditor_Play || Global.nMode == Global.Mode.CustomMap_Play) {
			GameObject newImg = Instantiate(ChallengeBackgrounds[0]);
			newImg.transform.SetParent(GameObject.Find("StageInformation").transform);
			newImg.transform.localPosition = new Vector3(0,0,0);
			newImg.transform.localScale = new Vector3(1,1,1);
			newImg.AddComponent<TweenAlpha>();
			newImg.GetComponent<TweenAlpha>().from = 1;
			newImg.GetComponent<TweenAlpha>().to = (200f/255f);
			newImg.GetComponent<TweenAlpha>().delay = 1;
			newImg.GetComponent<TweenAlpha>().duration = 5.0f;
			newImg.GetComponent<TweenAlpha>().ignoreTimeScale = false;
			newImg.GetComponent<TweenAlpha>().enabled = true;
		}

		CreateBackground();
		// -----
		Physics2D.gravity = new Vector2(0, -9.81f);
		// con stroke와 Player 분리------
		Physics2D.IgnoreLayerCollision(10, 8);
		//-----------
		Input.multiTouchEnabled = false;
		// Builds the level before the fox fire prefab is instantiated and before ink counts are
		// read below.
		loadlayout (Global.activeLevel);
		adMob				= GameObject.Find ("GameObject").GetComponent<ThirdParty_ADMob>();
		popupManager		= GameObject.Find ("PopupManager").GetComponent<PopupManager>();
		Fox_Fire = GameObject.Instantiate(Resources.Load("Prefabs/Fox_Fire")) as GameObject;
		// Chapter 1 of the normal adventure levels starts without the fox fire.
		if (Global.nMode == Global.Mode.ADVENTURE && Global.selectedChapter == 1 && Global.LevelType == 0)
		{
			Fox_Fire.SetActive (false);
		}
		nCloneMax = Global.activeLevel.nCloneCount;
		ClearStrokes ();
		nCurrentInk = 0;
		nPrevInk = 0;

		nStars = new List<int>();
		nStars.Clear();

		bGameStart = false;
		stageClear = false;
		playerDeath = false;
		bRainbow = false;
		bMagnet = false;
		bShield = false;
		bSelectedRainbow = false;
		// Copied before the ink loop, because the animation tutorial suppresses the automatic
		// ToggleInk call.
		bAnimationTutorial = tutorialManager.bAnimationTuto;
		playPhase.SetActive(bGameStart);
		selectEffect_1.SetActive(false);
		selectEffect_2.SetActive(false);
		selectEffect_3.SetActive(false);
		selectEffect_4.SetActive(false);
		fade  = GameObject.Find ("FadeBlack").GetComponent<UISprite>();

		LoadInformation ();

		ResultClear.SetActive(false);
		ResultFail.SetActive(false);

		Clear_MapEditor.SetActive(false);
		Fail_MapEditor.SetActive(false);

		// && binds tighter than ||, so this matches stage 1-5 or stage 1-6 of the normal levels.
		if (Global.selectedChapter == 1 && Global.selectedLevel == 5 && Global.LevelType == 0 
			|| Global.selectedChapter == 1 && Global.selectedLevel == 6 && Global.LevelType == 0) {
			guideStage = true;
		}

		// With no clones allowed, the drawing controls and stars shift left to close the gap left
		// by the hidden clone button.
		if (nCloneMax <= 0)
		{
			drawingThings.transform.localPosition = new Vector3(-90, 0, 0);
			buttons[6].gameObject.SetActive(false);
			Stars.transform.localPosition = new Vector3(-535, 0, 0);
		}


		// Hides each ink button whose count is below 1 and preselects the first ink that has
		// stock, using its Global.Ink enum name. Example: ink_cnt {0,3,2,0,0,0} hides buttons 0,
		// 3, 4 and 5 and sets btnname to ((Global.Ink)1).ToString(). Re-enabling inkGrid lets it
		// lay out the remaining buttons again.
		bool first = false;
		for (int i = 0; i < 6; i++)
		{
			if (ink_cnt[i] < 1)
			{
				buttons[i].gameObject.SetActive(false);
			}
			else if (!first)
			{
				Global.btnname = ((Global.Ink)i).ToString();
				if (!bAnimationTutorial) ToggleInk();
				bDraw = false;
				first = true;
			}
			inkGrid.enabled = true;
		}
		// Sums only the positive counts; for {0,3,2,0,0,0} totalInk is 5.
		totalInk = 0;
		for (int i = 0; i < 6; i++)
		{
			if (ink_cnt[i] > 0)
			{
				totalInk += ink_cnt[i];
			}
		}

		if (bTutorial && Global.nMode == Global.Mode.ADVENTURE) {
			if (Global.selectedChapter == 1 && Global.selectedLevel < 7) {
				tutorialManager.buttons[3].gameObject.SetActive (false);
			} else {
				tutorialManager.buttons[3].gameObject.SetActive (true);
			}
			tutorialManager.menuButtonsGrid.enabled = true;
		}

		// In map-editor and custom-map play, the tutorial's fourth button is hidden, which also
		// leaves bHintAble false further down.
		if (Global.nMode == Global.Mode.MapEditor_Play || Global.nMode == Global.Mode.CustomMap_Play) {
			tutorialManager.buttons[3].gameObject.SetActive (false);
			tutorialManager.menuButtonsGrid.enabled = true;
		}

		// A level with no ink at all hides the drawing controls, the fox fire and that same
		// button.
		if (totalInk <= 0)
		{
			Fox_Fire.SetActive(false);
			drawingThings.SetActive(false);
			tutorialManager.buttons[3].gameObject.SetActive (false);
		}

		// Stage 1-2 opens with one stroke already drawn. AddStroke opens it and remaining_ink is
		// filled before RemoveInk. Each point is then pushed through cCurve, typed 0 for the first
		// point, 1 for the last (with prev set) and 2 otherwise. Whenever Stack_DrawDots returns
		// true, every curve row is sent to checkTouch as a drawn position.
		if (Global.LevelType == 0 && Global.selectedChapter == 1 && Global.selectedLevel == 2)
		{ // 1-2 스테이지에만 최초의 한 획만!!
			tutorialInkPos = new Vector3[3];

			tutorialInkPos[0] = new Vector3(9.15f, -15.42f, 0);
			tutorialInkPos[1] = new Vector3(16.4f, -8.755f, 0);
			tutorialInkPos[2] = new Vector3(23.65f, -2.09f, 0);
			AddStroke();
			remaining_ink = allowed_ink;
			RemoveInk();

			for (int i = 0; i < tutorialInkPos.Length; i++)
			{
				int type = -1;
				bool prev = false;

				if (i == 0)
				{
					type = 0;
				}
				else if (i == tutorialInkPos.Length - 1)
				{
					type = 1;
					prev = true;
				}
				else
				{
					type = 2;
				}

				if (cCurve.Stack_DrawDots(tutorialInkPos[i], type))
				{
					for (int j = 0; j < cCurve.Curve.GetLength(0); j++)
					{
						Vector3 pos = new Vector3(cCurve.Curve[j, 0], cCurve.Curve[j, 1], 0);
						checkTouch(pos, cCurve.Curve[j, 2], cCurve.Curve[j, 3], prev);
					}

					
				}
			}
			// After the scripted stroke, the particle is turned off and the newest stroke's sprite
			// in the current slot is made visible.
			FoxFire.GetComponent<FoxfireParticle>().ToggleParticle(false);
			gStrokes[currentSlot][gStrokes[currentSlot].Count - 1].GetComponent<SpriteRenderer>().enabled = true;
        }


        //--------힌트영역
        if (Global.nMode == Global.Mode.ADVENTURE
            || Global.nMode == Global.Mode.Game_Camera
            )
        {
            // The purchase check takes zero-based chapter and level, so chapter 3 level 7 is
            // checked as (2, 6, LevelType). All four button states and the child image get the
            // same sprite, so the look does not change on hover or press.
            if (Data.pData.CheckHintPurchace((Global.selectedChapter - 1), Global.selectedLevel - 1, Global.LevelType))
            {
                menuButtons[2].GetComponent<UIButton>().normalSprite = "Btn_LVS_Off";
                menuButtons[2].GetComponent<UIButton>().disabledSprite = "Btn_LVS_Off";
                menuButtons[2].GetComponent<UIButton>().hoverSprite = "Btn_LVS_Off";
                menuButtons[2].GetComponent<UIButton>().pressedSprite = "Btn_LVS_Off";
                menuButtons[2].transform.FindChild("Img_Hint").GetComponent<UISprite>().spriteName = "Btn_LVS_Off";
            }
        }
        //-------------------------

		for (int i = 0; i < 6; i++)
		{
			// Hides rainbow entries for inks the level does not enable; the grid is re-enabled so
			// the remaining entries are laid out again.
			if (Global.activeLevel.bActiveInk[i] == false)
			{
				rainbowInk[i].SetActive(false);
				rainbowButtons.transform.FindChild("Grid").GetComponent<UIGrid>().enabled = true;
			}
		}
		nRainbowID = -1;

		retryModeCheck_Clear.transform.parent.gameObject.SetActive(false);
		retryModeCheck_Fail.transform.parent.gameObject.SetActive(false);
		retryModeCheck_Menu.transform.parent.gameObject.SetActive(false);

		retryModeCheck_Clear_MapEditor.transform.parent.gameObject.SetActive(false);
		retryModeCheck_Fail_MapEditor.transform.parent.gameObject.SetActive(false);
		retryModeCheck_Menu_MapEditor.transform.parent.gameObject.SetActive(false);

		// Read after every rule above that may hide the button, so it reflects the final state.
		bHintAble = tutorialManager.buttons[3].gameObject.activeInHierarchy;
		if (bHintAble)
		{
			// Chapter 2 level 5 loads "HintImages/2-5", or "ChallengeHintImages/2-5" for LevelType
			// 1. Resources.Load returns null when no asset exists at that path, which leaves
			// hintImage without a sprite.
			if (Global.LevelType == 0)
			{
				img = Resources.Load("HintImages/" + Global.selectedChapter + "-" + Global.selectedLevel, typeof(Sprite)) as Sprite;
			}
			else if (Global.LevelType == 1)
			{
				img = Resources.Load("ChallengeHintImages/" + Global.selectedChapter + "-" + Global.selectedLevel, typeof(Sprite)) as Sprite;
			}
			hintImage.sprite = img;
		}

		StartCamera();

		Global.loadedObjects.Clear();
		loadedObjects.Clear();

		// The review point is only flagged on level 18 of chapters 1 to 3 of the normal levels,
		// and only while that chapter (zero-based index) is not fully cleared and the review has
		// not been finished.
		if (!Global.bFinishReview && Global.LevelType == 0) {
			if (Global.selectedChapter ==1 || Global.selectedChapter == 2 || Global.selectedChapter == 3) {
				if (Global.selectedLevel == 18 && !Data.pData.isChapterAllClear(Global.selectedChapter - 1, Global.LevelType)) {
					bReviewPoint = true;
				}
			}			
		}

		// On stage 5-18, the next button uses the same sprite in every state.
		if (Global.selectedChapter == 5 && Global.LevelType == 0 && Global.selectedLevel == 18) {
			nextButton.GetComponent<UISprite>().spriteName = "Btn_Movie_Yellow";
			nextButton.GetComponent<UIButton>().disabledSprite = "Btn_Movie_Yellow";
			nextButton.GetComponent<UIButton>().hoverSprite = "Btn_Movie_Yellow";
			nextButton.GetComponent<UIButton>().normalSprite = "Btn_Movie_Yellow";
			nextButton.GetComponent<UIButton>().pressedSprite = "Btn_Movie_Yellow";
		}

		// Reuses img to load the guide line for stage 1-5 or 1-6 and places it at a fixed world
		// position for each of the two levels.
		if (guideStage) {
			img = Resources.Load ("GuideLine/GuideLine_" + Global.selectedChapter + "-" + Global.selectedLevel, typeof(Sprite)) as Sprite;
			GuideImage.sprite = img;
			if (Global.selectedLevel == 5) {
				GuideImage.transform.position = new Vector3(16.74f, -8.83f, 0f);
			} else if (Global.selectedLevel == 6) {
				GuideImage.transform.position = new Vector3(13.5f, -10.7f, 0);
			}
			
		}

		CheckReawrdAD();

		// Custom-map play reads name, creator and country from CurrentCustomMapData, which must be
		// set before this scene starts; a null value throws here. The like button shows the active
		// sprite when the user's favourites already contain this mapid.
		if (Global.nMode == Global.Mode.CustomMap_Play) {
			Global.GetCustomMapUserData();

			if (mapUser == null) {
				mapUser = new MapUser();
				mapUser.mapid = Global.currentMapid;
			}

			if (Global.userData.favorites.Exists(i => i.mapid == mapUser.mapid)) {
				favorite = true;
				likeButton.GetComponent<UIButton>().normalSprite = "LevelLikeIconBtn_Active";
				likeButton.GetComponent<UISprite>().spriteName = "LevelLikeIconBtn_Active";
			} else {
				favorite = false;
				likeButton.GetComponent<UIButton>().normalSprite = "LevelLikeIconBtn_False";
				likeButton.GetComponent<UISprite>().spriteName = "LevelLikeIconBtn_False";
			}

			StageTitleNum.SetActive(false);		// 숫자
			nextButton.SetActive(false);

			CustomMapUI.SetActive(true);
			likeButton.SetActive(true);

			txt_StageName.gameObject.SetActive(false);
			txt_StageNum.gameObject.SetActive(false);

			txt_StageName_Custom.gameObject.SetActive(true);
			txt_Creator.gameObject.SetActive(true);

			Fail_StageNum.gameObject.SetActive(false);
			Fail_Creator.gameObject.SetActive(true);
			Fail_StageName_Custom.gameObject.SetActive(true);

			txt_StageName_Custom.text = CurrentCustomMapData.mapname;
			txt_Creator.text = CurrentCustomMapData.username;

			Fail_StageName_Custom.text = CurrentCustomMapData.mapname;
			Fail_Creator.text = CurrentCustomMapData.username;

			CustomMapName.text = CurrentCustomMapData.mapname;
			CustomMapCreator.text = CurrentCustomMapData.username;

			CreatorCountry_ResultClear.gameObject.SetActive(true);
			CreatorCountry_Fail.gameObject.SetActive(true);
			CreatorCountry_LoadInformation.gameObject.SetActive(true);
			CreatorCountry_Home.gameObject.SetActive(true);

			CreatorCountry_ResultClear.spriteName = CurrentCustomMapData.country;
			CreatorCountry_Fail.spriteName = CurrentCustomMapData.country;
			CreatorCountry_LoadInformation.spriteName = CurrentCustomMapData.country;
			CreatorCountry_Home.spriteName = CurrentCustomMapData.country;
		} else if (Global.nMode == Global.Mode.ADVENTURE){
			txt_StageName.gameObject.SetActive(true);
			txt_StageNum.gameObject.SetActive(true);

			txt_StageName_Custom.gameObject.SetActive(false);
			txt_Creator.gameObject.SetActive(false);

			Fail_StageNum.gameObject.SetActive(true);
			Fail_Creator.gameObject.SetActive(false);
			Fail_StageName_Custom.gameObject.SetActive(false);

			txt_StageNum.text = stageNum.text;
			txt_StageName.text = title.text;
			Fail_StageNum.text = stageNum.text;

			StageTitleNum.SetActive(true);		// 숫자
			nextButton.SetActive(true);

			CustomMapUI.SetActive(false);
			likeButton.SetActive(false);
		}

		// && binds tighter than ||, so this runs for map-editor play, or for custom-map play
		// opened from the user's own maps. The lookup by device UUID completes in a callback, and
		// LevelManager.MyMaps is only replaced when a list comes back, so a failed lookup keeps
		// the old list.
		if (Global.nMode == Global.Mode.MapEditor_Play || Global.nMode == Global.Mode.CustomMap_Play && Global.C_Type == Global.CustomMapLevelSelectType.MyMap) {
			Singleton<DBHelper>.Instance.SearchMap(Data.pData.GetUUID().ToString(),
				(List<MapData> maps) =>
				{
					if(maps != null)
					{
						LevelManager.MyMaps = maps;
					}

				});
		}
	}

	/// <summary>
	/// Static, so a level can be rebuilt without an instance. It clears the fox references, item
	/// flags, blue stars and trigger map before placing objects, so nothing from a previous layout
	/// survives. The grid is then scanned row by row, and every object in a non-empty cell is
	/// placed at that cell's world position.
	/// </summary>
	public static void loadlayout(Level_EX level)
	{
		Fox = null;
		FoxFire = null;

		bShield = false;
		bRainbow = false;
		bMagnet = false;

		bBlueStar.Clear();
		triggerMap.Clear();
		
		for (int y = 0; y < level.height; y++)
		{
			for (int x = 0; x < level.width; x++)
			{
			currentCell = level.GetCell (x, y);
				if ( currentCell != null && currentCell.nObjectCount > 0)
				{
					int i;
					// Grid rows grow downward while world y grows upward, so cell (0,0) maps to
					// (-4, 2) and cell (6,5) maps to (2, -3).
					int worldX = x - 4;
					int worldY = -(y - 2);

					for (i = 0; i < currentCell.nObjectCount;i++)
					{
						PlaceObject(currentCell.Objects[i].type, worldX, worldY);
					}
				}
			}
		}

		if (Global.nMode == Global.Mode.ADVENTURE || Global.nMode == Global.Mode.MapEditor_Play || Global.nMode == Global.Mode.CustomMap_Play)
		{
			try
			{
				// Any placed blue star disables the goal's collider and plays "BlackHole";
				// otherwise the goal idles with its collider on.
				if (bBlueStar.Count > 0)
				{
					GoalTrigger.GetComponent<CircleCollider2D>().enabled = false;
					GoalTrigger.GetComponent<Animator>().SetTrigger("BlackHole");
				} else
				{
					GoalTrigger.GetComponent<Animator>().SetTrigger("Idle");
					GoalTrigger.GetComponent<CircleCollider2D>().enabled = true;
				}
			}
			catch
			{

			}
		}
	}
}
