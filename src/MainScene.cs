/*
 * Drives the title and main menu scene. Start picks the entry path from the saved
 * Global.mainState: a first launch waits on the camera intro and a tap; a return from a level
 * jumps straight to the chapter menu. A third state fast-forwards the intro. From the menu, the
 * player switches between three level types, each with its own scroll. Chapter and custom-map
 * buttons write the selection into Global and PlayerPrefs, then fade out and load the LevelSelect
 * or Loading scene. Update keeps the stamina gem row in step with Data.pData whenever
 * Global.bGetStamina is raised.
 */
using System;

using UnityEngine;
using System.Collections;

using Assets.Scripts;
using System.Text;
using UnityEngine.SceneManagement;

public class MainScene : MonoBehaviour
{
	/// <summary>
	/// Set to the running instance in Start, so it is only valid after this scene's Start has run.
	/// </summary>
	public static MainScene mainScene;

	/// <summary>
	/// One builder reused for every rating label; each use clears it first with Remove(0, Length).
	/// </summary>
	StringBuilder sb = new StringBuilder();

	AudioSource audiosource;

	UISprite fade;
	/// <summary>
	/// Replaced in Start by the PopupManager component found in the scene, which is the object all
	/// later popup calls go through.
	/// </summary>
	PopupManager popupManager = new PopupManager();

	public TweenColor ColorFilter;

	public BoxCollider2D startCollider;
	public GameObject scene_1, scene_2;
	public TweenPosition cameraAnim;
	public TweenPosition UIcameraAnim;
	public TweenPosition scrollTweenPos;
	public TweenPosition challengerScrollTweenPos;
	public Transform cloud;
	public TweenAlpha UpperUI, UnderUI;
	public GameObject button_Challenge;
	public GameObject overStamina;
	public Transform staminaGrid;
	public UILabel staminaText;
	public GameObject tapToStart;
	public Transform chapterScroll;
	public Transform challengerScroll;
	public Transform MapEditorScroll;	
	public TweenAlpha romoEffect;
	public UICenterOnChild Adventure_Scroll_Center;
	public UICenterOnChild Challenge_Scroll_Center;
	public UICenterOnChild MapEditor_Scroll_Center;

	public UILabel totalRating;
	public UIGrid DotsGrid;
	public UILabel[] chapterRating;
	public UISprite[] staminas;
	public UIButton[] chapters;
	public UIButton[] challengeChapters;
	public UIButton[] MapEditorButtons;
	public UILabel[] challengeChapterRating;
	public TweenScale[] chapterDots;
	public UILabel txt_tapToStart;
	public GameObject wasteStaminaEffect;
	public GameObject chargeStaminaEffect;

	public GameObject Adventure_TotalStar;
	public GameObject Challenge_TotalStar;
	public GameObject MapEditor_TotalStar;

	public UIButton btn_Challenge;
	public UIButton btn_Adventure;
	public UIButton btn_Mapeditor;

	public UILabel txt_Challenge;
	public UILabel txt_Adventure;
	public UILabel txt_Mapeditor;

	public UIButton[] Allbuttons;

	public GameObject btn_Leaderboard;
	public GameObject btn_YoutubeTutorial ;

	public GameObject FreeSolution_Popup;
	public GameObject EpilogueChapter;

	public UILabel txt_Freesolution;
	public UILabel txt_Freesolution_Title;
	public GameObject FreeSolution_Button;

	/// <summary>
	/// Seconds for every fade-to-black and volume fade before a scene load.
	/// </summary>
	public float fadeDuration = 0.5f;

	/// <summary>
	/// Name of the last mode button accepted by ChangeGameMode. It starts null, so the first press
	/// of any mode button always passes the guard.
	/// </summary>
	private string modeName;

	/// <summary>
	/// Raised when the application loses focus; the next Update redraws the stamina row once and
	/// clears it.
	/// </summary>
	private bool update;

	static bool bFirstOpen = true;
	static bool wasPopup = false;

	/// <summary>
	/// Found by name and hidden in Start; static so other code can reach the same object.
	/// </summary>
	public static GameObject BannerAD;

	/// <summary>
	/// Copy of Global.mainState taken in Start. TouchStart later changes only the global, so this
	/// still tells which way the scene was entered.
	/// </summary>
	int mainState;

	/// <summary>
	/// Scroll position and clip offset per level type, taken from Global.scrollState and
	/// Global.offsetState when a scroll is placed.
	/// </summary>
	Vector3 scrollState;
	Vector3 offsetState;
	Vector3 ChallengeScrollState;
	Vector3 ChallengeOffsetState;
	Vector3 MapEditorScrollState;
	Vector3 MapEditorOffsetState;

	/// <summary>
	/// Startup order matters. The popup manager and fade sprite are looked up before the branches
	/// that use them. ChapterUI must fill the buttons before the FromLevel branch shows popups.
	/// ScrollPos and SettingMode run last so they see the final Global.LevelType.
	/// </summary>
	void Start()
	{
		// Published before anything else so other objects can reach this instance during the same
		// frame.
		mainScene = this;

		Global.GetCustomMapUserData();

		Global.bPreviewMap = false;

		Global.bViewStoryGameScene = false;

		// Only the scroll for the saved level type is switched on; the other two keep the active
		// state they were given in the scene.
		if (Global.LevelType == MAIN.ADVENTURE)
		{
			chapterScroll.gameObject.SetActive (true);
		}
		else if (Global.LevelType == MAIN.CHALLENGE)
		{
			challengerScroll.gameObject.SetActive (true);
		}
		else if (Global.LevelType == MAIN.MAPEDITOR)
		{
			MapEditorScroll.gameObject.SetActive (true);
		}

		// GameObject.Find returns only active objects, so this needs BannerAD to be active when
		// the scene opens.
		BannerAD = GameObject.Find ("BannerAD");

		BannerAD.SetActive(false);

		// Backgorund Sound
		audiosource = MainSound.BGM;

		// Once the prologue has been finished, the menu music starts only if no clip is loaded
		// yet, so music that was already playing carries on unchanged.
		if (Global.finishPrologue != 0)
		{
			if (audiosource.clip==null)
			{
				audiosource.enabled = Global.isBGM;
				audiosource.clip = SoundManager.audioResource[67];
				// Bar_Bg
				audiosource.Play();        
			}
		}

		// Covers a disabled source, for example when the prologue is unfinished or the source was
		// switched off. The source is re-enabled from Global.isBGM, given the menu clip at full
		// volume, and restarted.
		if (!audiosource.enabled)
		{
			audiosource.enabled = Global.isBGM;
			audiosource.clip = SoundManager.audioResource[67];
			// Bar_Bg
			audiosource.volume = 1f;
			audiosource.Play();
		}

		// Overwrites the instance created in the field initializer with the one placed in the
		// scene.
		popupManager = GameObject.Find("PopupManager").GetComponent<PopupManager>();

		// Before the prologue is finished and while the first Adventure level is still
		// unavailable, taps are blocked until the intro ends. StartCollider turns the collider on
		// after 11 seconds. It is started by name so StopCoroutine("StartCollider") can cancel it
		// later.
		if (Global.finishPrologue == 0)
		{
			if (!Data.pData.GetLevelAvailability(MAIN.ADVENTURE, CHAPTER.chapter1, 0))
			{
				startCollider.enabled = false;
				StartCoroutine("StartCollider");
			}
			else
			{
				StartCoroutine(StartTaptoStart());
				startCollider.enabled = true;
			}
		}
		else
		{
			StartCoroutine(StartTaptoStart());
			startCollider.enabled = true;
		}

		// Both camera intro animators play by default; the branches below turn them off when the
		// intro is skipped.
		UIcameraAnim.gameObject.GetComponent<Animator>().enabled = true;
		cameraAnim.gameObject.GetComponent<Animator>().enabled = true;

		scene_2.SetActive(false);

		mainState = Global.mainState;

		// Global.Language is 1-based, so it is reduced by one to index Global.Fonts.
		txt_tapToStart.bitmapFont = Global.Fonts[Global.Language - 1];
		txt_tapToStart.text = Global.Strings[0][34];

		fade = GameObject.Find("FadeBlack").GetComponent<UISprite>();

		// Returning from a level skips the intro. The UI tweens start after 0.5 s, the cameras are
		// set straight to the menu positions, the intro set scene_1 is destroyed at once, and the
		// chapter UI is drawn.
		if(mainState == MainState.FromLevel)
		{
			UpperUI.enabled = true;
			UpperUI.delay = 0.5f;
			UnderUI.enabled = true;
			UnderUI.delay = 0.5f;

			tapToStart.SetActive(false);
			startCollider.enabled = false;
			scene_2.SetActive(true);

			UIcameraAnim.gameObject.GetComponent<Animator>().enabled = false;
			cameraAnim.gameObject.GetComponent<Animator>().enabled = false;
			cameraAnim.transform.position = new Vector3(0, 40.39f, -15);
			UIcameraAnim.transform.localPosition = new Vector3(0, 14541, 0);

			Destroy(scene_1);
			romoEffect.enabled = true;

			// Stops the delayed collider enable so it cannot turn the start collider back on over
			// the menu.
			StopCoroutine("StartCollider");
            ChapterUI();
			if (Data.pData.isRewardAvailable())
			{   
				StartCoroutine(DailyReward());
				Data.RefreshRewardCap();
            }

			// If the player came back from the prologue, credits or a story viewed from the
			// settings popup, that popup is opened again. Only one view flag is cleared, in
			// priority order prologue, credit, story. Otherwise all three flags are cleared.
			if((Global.bViewPrologue && Global.bViewStoryPopup) || 
			   (Global.bViewCredit || (Global.bViewStory && Global.bViewStoryPopup)))
			{
				// Setting
				popupManager.Settings();

				if (Global.bViewPrologue)
				{
					Global.bViewPrologue = false;
				}
				else if (Global.bViewCredit)
				{
					Global.bViewCredit = false;
				}
				else if (Global.bViewStory)
				{
					Global.bViewStory = false;
				}
			}
			else
			{
				// No return to settings is pending, so stale view flags are dropped to keep them
				// from reopening the popup later.
				Global.bViewPrologue = false;
				Global.bViewCredit = false;
				Global.bViewStory = false;
			}

			// Runs after the daily reward coroutine starts, but that popup appears only a second
			// later. So Global.loadedObjects may still be empty here and the tutorial can open.
			StartChallengeTutorial ();

		}
		else if(mainState == 3)
		{
			// The intro runs at 100 times speed under Time.timeScale. Speed waits 10 scaled
			// seconds, about 0.1 real seconds, then restores normal speed and re-enables the Black
			// fade.
			tapToStart.SetActive(true);

			GameObject.Find("Black").GetComponent<TweenAlpha>().enabled = false;

			// WaitForSeconds in Speed counts scaled time, so this value sets how quickly it
			// finishes.
			Time.timeScale = 100f;
			StartCoroutine(Speed());
			startCollider.enabled = true;
			scene_2.SetActive(true);
            ChapterUI();
			UIcameraAnim.gameObject.GetComponent<Animator>().enabled = false;
			cameraAnim.gameObject.GetComponent<Animator>().enabled = false;
			cameraAnim.transform.position = new Vector3(0, 0, -15);
			UIcameraAnim.transform.localPosition = new Vector3(0, 0, 0);
			romoEffect.enabled = true;
		}

		// The free-solution labels are localised here on every entry path, using the same 1-based
		// language index as above.
		txt_Freesolution.bitmapFont = Global.Fonts[Global.Language - 1];
		txt_Freesolution_Title.bitmapFont = Global.Fonts[Global.Language - 1];

		txt_Freesolution.text = Global.Strings[19][7];
		txt_Freesolution_Title.text = Global.Strings[19][107];

		// Draws the stamina gems from saved stamina and records the shown count in
		// Global.currentStamina. UpdateStamina relies on that recorded count.
		StaminaIndicator();


		// ScrollPos must run before SettingMode so the chosen page is in place before the dots and
		// mode buttons are styled.
		ScrollPos ();

		SettingMode ();

		FreeSolution_Button.SetActive (true);
    }

	/// <summary>
	/// Places the active level type's scroll on its remembered page. Each page is 600 units wide.
	/// The panel moves left by the page offset while its clipOffset moves right by the same amount,
	/// so the clipped view stays on the page. Both values are also written to Global.scrollState
	/// and Global.offsetState.
	/// </summary>
	public void ScrollPos()
	{
		if (Global.LevelType == MAIN.ADVENTURE) 
		{
			// Chapter numbers are 1-based. For example, latest chapter 3 gives index 2, position x
			// -1200 and clipOffset x 1200. A value of 0 or below clamps to the first page.
			int index = Global.nLatestChapter - 1;
			if (index < 0) 
			{
				index = 0;
			}

			Global.scrollState = new Vector3 (-600 * index, -35, -1);
			Global.offsetState = new Vector2 (600 * index, -35);

			scrollState   = Global.scrollState;
			offsetState = Global.offsetState;      
			chapterScroll.localPosition = new Vector3 (scrollState.x, -35, scrollState.z);
			chapterScroll.gameObject.GetComponent<UIPanel> ().clipOffset = new Vector3 (offsetState.x, -35, offsetState.z);
		}
		else if(Global.LevelType == MAIN.CHALLENGE)
		{
			int index = Global.nLatestChallengeChapter - 1;
			if (index < 0) 
			{
				index = 0;
			}

			Global.scrollState = new Vector3 (-600 * index, -35, -1);
			Global.offsetState = new Vector2 (600 * index, -35);

			ChallengeScrollState   = Global.scrollState;
			ChallengeOffsetState = Global.offsetState;      
			challengerScroll.localPosition = new Vector3 (ChallengeScrollState.x, -35, ChallengeScrollState.z);
			challengerScroll.gameObject.GetComponent<UIPanel> ().clipOffset = new Vector3 (ChallengeOffsetState.x, -35, ChallengeOffsetState.z);
		}
		else if(Global.LevelType == MAIN.MAPEDITOR)
		{
			// Custom type 1 (the editor) maps to page 0. MyMap (2) maps to page 1, and so on
			// through Favorites (6) at page 5.
			int index = Global.nSelectedCustomType - 1;
			if (index < 0) 
			{
				index = 0;
			}

			Global.scrollState = new Vector3 (-600 * index, -35, -1);
			Global.offsetState = new Vector2 (600 * index, -35);

			MapEditorScrollState   = Global.scrollState;
			MapEditorOffsetState = Global.offsetState;      
			MapEditorScroll.localPosition = new Vector3 (MapEditorScrollState.x, -35, MapEditorScrollState.z);
			MapEditorScroll.gameObject.GetComponent<UIPanel> ().clipOffset = new Vector3 (MapEditorOffsetState.x, -35, MapEditorOffsetState.z);
		}
	}

	/// <summary>
	/// Styles the menu for the current level type. The active mode's label is black and its button
	/// opaque; the others are white at half alpha. The matching total-star panel is shown. The page
	/// dots are shown or hidden, and the leaderboard and tutorial buttons appear only for the map
	/// editor.
	/// </summary>
	public void SettingMode()
	{
		if (Global.LevelType == MAIN.ADVENTURE) 
		{
			btn_Leaderboard.SetActive (false);
			btn_YoutubeTutorial.SetActive (false);

			Adventure_TotalStar.SetActive (true);
			Challenge_TotalStar.SetActive (false);
			MapEditor_TotalStar.SetActive (false);

			DotsGrid.enabled = true;

			txt_Adventure.color = new Color (0, 0, 0, 1);
			btn_Adventure.defaultColor = new Color (1, 1, 1, 1);      

			txt_Challenge.color = new Color (1, 1, 1, 0.5f);
			btn_Challenge.defaultColor = new Color (1, 1, 1, 0.5f);

			txt_Mapeditor.color = new Color (1, 1, 1, 0.5f);
			btn_Mapeditor.defaultColor = new Color (1, 1, 1, 0.5f);

			// In Adventure every dot is shown first. The last dot and the epilogue chapter are
			// then hidden until chapter 4 is fully cleared.
			for (int i = 0; i < chapterDots.Length; i++) 
			{
				chapterDots [i].gameObject.SetActive (true);
			}

			if (!Data.pData.isChapterAllClear(CHAPTER.chapter4, MAIN.ADVENTURE)) 
			{
				EpilogueChapter.SetActive (false);
				chapterDots [chapterDots.Length - 1].gameObject.SetActive (false);
				DotsGrid.enabled = true;
			}
		} 
		else if (Global.LevelType == MAIN.CHALLENGE) 
		{
			btn_Leaderboard.SetActive (false);
			btn_YoutubeTutorial.SetActive (false);

			Adventure_TotalStar.SetActive (false);
			Challenge_TotalStar.SetActive (true);
			MapEditor_TotalStar.SetActive (false);

			// Challenge never shows the last dot. The loop below also hides dots whose index is
			// above the number of challenge chapters.
			chapterDots [chapterDots.Length - 1].gameObject.SetActive (false);
			DotsGrid.enabled = true;

			txt_Adventure.color = new Color (1, 1, 1, 0.5f);
			btn_Adventure.defaultColor = new Color (1, 1, 1, 0.5f);      

			txt_Challenge.color = new Color (0, 0, 0, 1);
			btn_Challenge.defaultColor = new Color (1, 1, 1, 1);

			txt_Mapeditor.color = new Color (1, 1, 1, 0.5f);
			btn_Mapeditor.defaultColor = new Color (1, 1, 1, 0.5f);

			for (int i = 0; i < chapterDots.Length; i++) 
			{
				if (i > challengeChapters.Length)
					chapterDots [i].gameObject.SetActive (false);
			}
		}
		else if(Global.LevelType == MAIN.MAPEDITOR)
		{
			// Dots with index below the number of editor buttons are turned on and those above it
			// are turned off. A dot whose index equals the count keeps its current state.
			for (int i = 0; i < chapterDots.Length; i++) 
			{
				if (i > MapEditorButtons.Length) 
				{
					chapterDots [i].gameObject.SetActive (false);
				}

				if (i < MapEditorButtons.Length) 
				{
					chapterDots [i].gameObject.SetActive (true);
				}
			}

			btn_Leaderboard.SetActive (true);
			btn_YoutubeTutorial.SetActive (true);

			Adventure_TotalStar.SetActive (false);
			Challenge_TotalStar.SetActive (false);
			MapEditor_TotalStar.SetActive (true);

			DotsGrid.enabled = true;

			txt_Adventure.color = new Color (1, 1, 1, 0.5f);
			btn_Adventure.defaultColor = new Color (1, 1, 1, 0.5f);	

			txt_Challenge.color = new Color (1, 1, 1, 0.5f);
			btn_Challenge.defaultColor = new Color (1, 1, 1, 0.5f);

			txt_Mapeditor.color = new Color (0, 0, 0, 1);
			btn_Mapeditor.defaultColor = new Color (1, 1, 1, 1);

			if (Global.mainState == MainState.FromLevel) 
			{
				ColorFilter.GetComponent<SpriteRenderer>().color = new Color(30f/255f,150/255f,1f,40f/255f);
			}
			else
			{
				ColorFilter.GetComponent<SpriteRenderer>().color = new Color(30f/255f,150/255f,1f,40f/255f);
			}

			if(Global.LevelType==MAIN.CHALLENGE)
			{
				ColorFilter.to = new Color(30/255F, 150/255F, 1F, 40/255F);
				ColorFilter.from = new Color(1F, 0/255F, 200/255F, 40/255F);
				ColorFilter.ResetToBeginning();
				ColorFilter.enabled = true;
			}
		}
	}

    /// <summary>
    /// Undoes the fast-forward set up in Start's third entry path.
    /// </summary>
    IEnumerator Speed()
    {
        yield return new WaitForSeconds(10f);
        Time.timeScale = 1f;
		GameObject.Find("Black").GetComponent<TweenAlpha>().enabled = true;
    }

    /// <summary>
    /// Fades in the "tap to start" text after 11 seconds; the collider has already been enabled by
    /// the caller.
    /// </summary>
    IEnumerator StartTaptoStart()
    {
        yield return new WaitForSeconds(11.0f);
        tapToStart.GetComponent<TweenAlpha>().enabled = true;
    }

    /// <summary>
    /// Delayed form of StartTaptoStart that also turns on the start collider. Start launches it by
    /// name so TouchStart can stop it with StopCoroutine("StartCollider").
    /// </summary>
    IEnumerator StartCollider()
    {
        yield return new WaitForSeconds(11.0f);
        tapToStart.GetComponent<TweenAlpha>().enabled = true;
        startCollider.enabled = true;
    }

    /// <summary>
    /// Runs every frame. It scrolls the cloud, applies pending stamina gains, and redraws the
    /// stamina row once after a focus loss.
    /// </summary>
    void Update()
    {
        // Moves the cloud left at 0.5 units per second; when its local x reaches -41.6 it jumps
        // back to x 0.
        cloud.transform.Translate(-0.5f * Time.deltaTime, 0, 0);
        if (cloud.transform.localPosition.x <= -41.6f)
        {
            cloud.transform.localPosition = new Vector3(0, -6.95f, -2);
        }

		// Global.bGetStamina is raised elsewhere when stamina is gained; UpdateStamina clears it
		// after animating the change.
		if(Global.bGetStamina==true)
        {
            UpdateStamina();
        }

		if (update)
		{
			StaminaIndicator();
			update = false;
		}
    }

	/// <summary>
	/// Used when a tap arrives before the prologue is finished and the first level is still
	/// unavailable. It sets up Adventure chapter 1, level 1 and loads that level instead of opening
	/// the menu.
	/// </summary>
	void StartTutorial()
    {
        Global.LevelType = MAIN.ADVENTURE;
        Global.selectedChapter = CHAPTER.chapter1;
        Global.selectedLevel = 1;
        
		// Loads the level data first, because the next line writes its terrain. Terrain is the
		// 0-based chapter: chapter 1 gives 0.
		Global.activeLevel = Assets.Scripts.Level_IO.LoadLevel_Game ("1_1");
        Global.activeLevel.nTerrain = Global.selectedChapter - 1;
        
		Global.sCurrentFile = "1_1";
		Global.fSaveCamScale = Global.fCamScale;
        StartCoroutine(StartLoadLevel_Game());
    }

	/// <summary>
	/// Shows the challenge tutorial once. Conditions: the first Adventure chapter is fully cleared,
	/// the tutorial has not been seen, and no other popup is in Global.loadedObjects. A pending
	/// login change consumes the flag and skips the check this time only.
	/// </summary>
	public void StartChallengeTutorial() {

		if (PopupManager.bLoginChange) {
			PopupManager.bLoginChange = false; 
			return;
		}

		if(Data.pData.isChapterAllClear(CHAPTER.FIRST, MAIN.ADVENTURE) && !Data.bViewChallengeTutorial && Global.loadedObjects.Count == 0)
		{
			GameObject popup = Instantiate(Resources.Load("Prefabs/Popups/ChallengeTutorial")) as GameObject;

			// Parented under UI_Camera with zero local position and unit scale so it renders
			// centred in the UI. It is then added to Global.loadedObjects, the list of open
			// popups.
			popup.transform.SetParent(GameObject.Find("UI_Camera").transform);
			popup.transform.localPosition = new Vector3(0,0,0);
			popup.transform.localScale = new Vector3(1,1,1);

			Global.loadedObjects.Add(popup);
		}
	}

	/// <summary>
	/// Fades out the prologue music and fades the screen to black over fadeDuration, then loads the
	/// Loading scene.
	/// </summary>
	IEnumerator StartLoadLevel_Game()
    {
		TweenVolume.Begin(PrologueSound.BGM.gameObject,fadeDuration,0);
		TweenAlpha.Begin(fade.gameObject,fadeDuration,1);
		yield return new WaitForSeconds(fadeDuration);
        SceneManager.LoadScene("Loading");
    }

    /// <summary>
    /// Handles the tap on the title screen. It marks the state as FromLevel so a later return skips
    /// the intro, or starts the tutorial level first when the game requires it. Otherwise it plays
    /// the camera move into the menu and draws the chapter UI.
    /// </summary>
    public void TouchStart()
    {
		Global.mainState = MainState.FromLevel;

		// Only before the prologue is finished can a tap divert into the tutorial; in that case
		// none of the menu set-up below runs.
		if (Global.finishPrologue == 0)
		{
			if (!Data.pData.GetLevelAvailability(MAIN.ADVENTURE, CHAPTER.chapter1, 0))
			{
				StartTutorial(); 
				return;
			}
		}

		// The UI fades in after 1.2 s, which is longer than on a return from a level, leaving time
		// for the camera move.
		UpperUI.enabled = true;
		UpperUI.delay = 1.2f;
		UnderUI.enabled = true;
		UnderUI.delay = 1.2f;

		tapToStart.SetActive(false);
		startCollider.enabled = false;

		// back animation
		UIcameraAnim.gameObject.GetComponent<Animator>().enabled = false;
		cameraAnim.gameObject.GetComponent<Animator>().enabled = false;

		// scene_2 is made active before ChapterUI so the chapter buttons it updates are active.
		scene_2.SetActive(true);

		ChapterUI();

		// In Challenge the filter tweens from the blue tint to the magenta tint.
		if(Global.LevelType==MAIN.CHALLENGE)
		{
			ColorFilter.from = new Color(30/255F, 150/255F, 1F, 40/255F);
			ColorFilter.to = new Color(1F, 0/255F, 200/255F, 40/255F);
			ColorFilter.ResetToBeginning();
			ColorFilter.enabled = true;
		}

		// If the prologue music is still enabled, its volume tween is started.
		if (PrologueSound.BGM.enabled)
		{
			PrologueSound.BGM.GetComponent<TweenVolume>().enabled = true;
		}

		cameraAnim.enabled = true;
		UIcameraAnim.enabled = true;
		romoEffect.enabled = true;

		// Prevents the delayed collider enable from firing after the menu has opened.
		StopCoroutine("StartCollider");

		// Uses mainState as captured in Start, because Global.mainState was already changed at the
		// top of this method. The notice and daily reward appear only when the scene was entered
		// from the logo.
		if(!Global.bDoNotAsk && mainState == eMainState.MAIN_LOGO)
		{
			popupManager.UpdateNoticePopup();
		}

		if (Data.pData.isRewardAvailable() && mainState == eMainState.MAIN_LOGO)
		{
			StartCoroutine(DailyReward());
			Data.RefreshRewardCap();
		}

        // The intro set is destroyed after 3 seconds, leaving the camera move time to finish
        // first.
        Destroy(scene_1, 3f);
    }

    /// <summary>
    /// Opens the daily reward popup under UI_Camera and records it in Global.loadedObjects, the
    /// same list StartChallengeTutorial checks.
    /// </summary>
    IEnumerator DailyReward()
    {
        // 1초 뒤 실행
        yield return new WaitForSeconds(1);

        GameObject popup = Instantiate(Resources.Load("Prefabs/Popups/DailyRewardPopup")) as GameObject;

        // set position
        popup.transform.SetParent(GameObject.Find("UI_Camera").transform);
        popup.transform.localPosition = new Vector3(0,0,0);
        popup.transform.localScale = new Vector3(1,1,1);

        Global.loadedObjects.Add(popup);      
    }

    /// <summary>
    /// Chapter buttons call this for both Adventure and Challenge. Global.LevelType, set by
    /// ChangeGameMode, decides which mode the chosen chapter belongs to.
    /// </summary>
    public void OnClickChapter(ChapterInformation pressed)
    {
        Vector3 btnPos;
        Vector2 screenCorner;
        // The button's transform position is converted as if it were a screen point, and the
        // screen's top-right corner is converted the same way for comparison.
        btnPos = Camera.main.ScreenToWorldPoint(pressed.transform.position);
        screenCorner = Camera.main.ScreenToWorldPoint(new Vector2(Screen.width, Screen.height));

        Global.nMode = Global.Mode.Game;

        // The press is handled only when the converted x lies within 0.1 of the negated corner x.
        // Any other press leaves everything unchanged except Global.nMode.
        if (btnPos.x > -(screenCorner.x + 0.1f) && btnPos.x < -(screenCorner.x - 0.1f))
        {
			Global.mainState = MainState.FromLevel;

			Global.fSaveCamScale = Global.fCamScale;
			
			// Chapter 0 is handled inline and never checks isLock. Every other chapter goes
			// through ChapterPressed, which honours the lock.
			switch (pressed.ChapterNum)
			{
                case 0:
				if (Global.isSFX)
				{
				Global.SFX.PlayOneShot(SoundManager.audioResource[27]);
				} 
				// The first chapter resets the saved scroll to page 0 so LevelSelect and a later
				// return both open there.
				Global.selectedChapter = CHAPTER.chapter1;
				PlayerPrefs.SetInt("LatestChapter", Global.selectedChapter);
				Global.scrollState = new Vector3( 0 ,-35, -1);
				Global.offsetState = new Vector2( 0 ,-35);
				Global.C_Type = Global.CustomMapLevelSelectType.Default;


				StartCoroutine(LevelSelect()); 
                break;
                default:
                ChapterPressed(pressed);
                break;
			}
		}
    }

	/// <summary>
	/// A locked chapter plays the error sound and opens the lock popup for this level type. An open
	/// chapter is saved as the latest chapter, gets its scroll page stored, and LevelSelect is
	/// loaded.
	/// </summary>
	void ChapterPressed(ChapterInformation chapterinfo)
    {
        // Button numbers are 0-based and chapters 1-based. For example, ChapterNum 2 gives chapter
        // 3, scroll x -1200 and clipOffset x 1200.
        int chapter = chapterinfo.ChapterNum + 1;

		if (chapterinfo.isLock)
		{
			if (Global.isSFX)
			{
				Global.SFX.PlayOneShot(SoundManager.audioResource[45]);
			}
			popupManager.ChapterLock(chapterinfo.ChapterNum, Global.LevelType);
		}
		else
		{
			if (Global.isSFX)
			{
				Global.SFX.PlayOneShot(SoundManager.audioResource[27]);
			}
			Global.selectedChapter = chapter;
			PlayerPrefs.SetInt("LatestChapter", Global.selectedChapter);
			Global.scrollState = new Vector3( (-600)*(chapter-1) ,-35, -1);
			Global.offsetState = new Vector2( 600*(chapter-1) ,-35);
			Global.C_Type = Global.CustomMapLevelSelectType.Default;


			StartCoroutine(LevelSelect()); 
        }

    }

    /// <summary>
    /// Shared fade-out used by chapter and custom-map selection before loading LevelSelect.
    /// </summary>
    IEnumerator LevelSelect()
    {
		TweenAlpha.Begin(fade.gameObject,fadeDuration,1);
		yield return new WaitForSeconds(fadeDuration);
        SceneManager.LoadScene("LevelSelect");
    }

	/// <summary>
	/// Opens a custom-map list, but only when the network check succeeds; otherwise it plays the
	/// error sound and shows the disconnect popup. The pressed object's name picks the list type
	/// and the number ScrollPos later uses as its page.
	/// </summary>
	public void CustomMapLevelSelect(GameObject pressed)
	{
		// CheckNetwork is expected to update Global.bConnectNetwork before it is read on the next
		// line.
		Global.rNetwork.CheckNetwork();

		if(Global.bConnectNetwork)
		{
			Global.nMode = Global.Mode.CustomMap_Play;

			if (Global.isSFX)
			{
				Global.SFX.PlayOneShot(SoundManager.audioResource[27]);
			}

			// A name not listed here leaves Global.C_Type and Global.nSelectedCustomType as they
			// were, and the scene still loads with those values.
			switch (pressed.name) {
			case "MyMap":
				Global.C_Type = Global.CustomMapLevelSelectType.MyMap;
				Global.nSelectedCustomType = 2;
				break;
			case "DailyMap":
				Global.C_Type = Global.CustomMapLevelSelectType.DailyMap;
				Global.nSelectedCustomType = 3;
				break;
			case "GloryHall":
				Global.C_Type = Global.CustomMapLevelSelectType.Ranking;
				Global.nSelectedCustomType = 4;
				break;
			case "RandomLevel":
				Global.C_Type = Global.CustomMapLevelSelectType.Random;
				Global.nSelectedCustomType = 5;
				break;
			case "Favorites":
				Global.C_Type = Global.CustomMapLevelSelectType.Favorites;
				Global.nSelectedCustomType = 6;
				break;
			}

			// Saved so the map editor scroll reopens on this page.
			PlayerPrefs.SetInt("LatestCustomType", Global.nSelectedCustomType);

			StartCoroutine(LevelSelect());
		}
		else
		{
			if (Global.isSFX)
			{
				Global.SFX.PlayOneShot(SoundManager.audioResource[45]);
			}
			PopupManager.popupManager.DisconnectNetwork ();
		}

	}


    IEnumerator StartLoadEditor()
    {
		TweenVolume.Begin(audiosource.gameObject,fadeDuration,0);
		TweenAlpha.Begin(fade.gameObject,fadeDuration,1);
		yield return new WaitForSeconds(fadeDuration);
		SceneManager.LoadScene("Loading");
	}

	/// <summary>
	/// Starts a new, empty map in the editor. It resets Global.activeLevel and names the file
	/// "None", then fades out the menu music and screen before loading the Loading scene.
	/// </summary>
	public void LoadEditor()
	{
			// Type 1 puts the editor on page 0 of the map editor scroll.
			Global.nSelectedCustomType = 1;
			PlayerPrefs.SetInt("LatestCustomType", Global.nSelectedCustomType);

			Global.nMode = Global.Mode.MapEditor_New;
			Global.mainState = MainState.Editor;
			Global.activeLevel = new Level_EX();
			Global.activeLevel.Init();
			Global.sCurrentFile = "None";

			if (Global.isSFX)
			{
				Global.SFX.PlayOneShot(SoundManager.audioResource[27]);
			}

			StartCoroutine(StartLoadEditor());
	}

	/// <summary>
	/// Animates stamina gained since the last draw. Global.currentStamina holds the count last
	/// shown. Nothing happens while either infinite-stamina state is active, and the gain flag
	/// stays raised in that case.
	/// </summary>
	public void UpdateStamina()
    {
        if (!Data.pData.IsInfStamina() && !Data.pData.IsPermInfStamina())
        {
            if (Data.pData.GetStamina() <= Data.staminaMax)
            {
                overStamina.SetActive(false);
                staminaGrid.localPosition = new Vector3(0, 0, 0);

                // Only gems between the old and new empty counts are lit. For example, with a
                // maximum of 5, shown 2 and now 4: emptyShown 3 and emptyNow 1 light gems 2 and 1,
                // each with a particle effect. If the shown count was above the maximum,
                // emptyShown is negative and no gem is lit.
                int emptyShown = Data.staminaMax - Global.currentStamina; // 현재 Stamina 개수 빼기
				int emptyNow = Data.staminaMax - Data.pData.GetStamina();
                for (int i = emptyShown - 1; i >= emptyNow; i--)
                {
                    staminas[i].color = new Color(1.0F, 1.0F, 1.0F, 1f);
                    staminas[i].transform.FindChild("Glow").gameObject.SetActive(true); // 보석 이펙트 ON
					GameObject effect = Instantiate<GameObject>(chargeStaminaEffect); // 파티클 이펙트
                    effect.transform.SetParent(staminas[i].transform);
                    effect.transform.localPosition = new Vector3(-5.5f, -8.5f, 0.0f);
                    effect.transform.localScale = new Vector3(1, 1, 1);
                }
            }
            else if (Data.pData.GetStamina() > Data.staminaMax)
            {
                // Above the maximum every gem is lit. The grid shifts left by 43 to make room for
                // the "+N" label; for example, 7 stamina with a maximum of 5 shows "+2".
                overStamina.SetActive(true);
                staminaGrid.localPosition = new Vector3(-43, 0, 0);
                staminaText.text = "+" + (Data.pData.GetStamina() - Data.staminaMax);
                for (int j = 0; j < staminas.Length; j++)
                {
                    staminas[j].color = new Color(1.0F, 1.0F, 1.0F, 1f);
                    staminas[j].transform.FindChild("Glow").gameObject.SetActive(true); // 보석 이펙트 ON
                }
            }
            // Records the new shown count and clears the gain flag, so the next gain is measured
            // from here.
            Global.currentStamina = Data.pData.GetStamina();
            Global.bGetStamina = false;
            Global.tempRefreshStamina = true;
        }
    }

	/// <summary>
	/// Draws the stamina row from saved stamina with no effects. Used at Start and after a focus
	/// loss.
	/// </summary>
	void StaminaIndicator()
	{
		// Below the maximum, only the first (maximum minus stamina) gems are dimmed, for example
		// gems 0 and 1 for 3 of 5. The remaining gems keep whatever state they already had.
		if (Data.pData.GetStamina() < Data.staminaMax)
		{
			overStamina.SetActive(false);
			staminaGrid.localPosition = new Vector3(0, 0, 0);
			for (int i = 0; i < Data.staminaMax - Data.pData.GetStamina(); i++)
			{
				staminas[i].color = new Color(1.0F, 1.0F, 1.0F, 0.5f);
				staminas[i].transform.FindChild("Glow").gameObject.SetActive(false); // 보석 이펙트 OFF 
			}
		}
		else if (Data.pData.GetStamina() == Data.staminaMax)
		{
			// At exactly the maximum all gems are lit and the "+" counter is hidden.
			overStamina.SetActive(false);
			staminaGrid.localPosition = new Vector3(0, 0, 0);
			for (int j = 0; j<staminas.Length; j++)
			{
				staminas[j].color = new Color(1.0F, 1.0F, 1.0F, 1f);
				staminas[j].transform.FindChild("Glow").gameObject.SetActive(true); // 보석 이펙트 ON
			}
		}
		else if (Data.pData.GetStamina() > Data.staminaMax)
		{
			// Same over-maximum layout as in UpdateStamina.
			overStamina.SetActive(true);
			staminaGrid.localPosition = new Vector3(-43, 0, 0);
			staminaText.text = "+" + (Data.pData.GetStamina() - Data.staminaMax);
			for (int j = 0; j<staminas.Length; j++)
			{
				staminas[j].color = new Color(1.0F, 1.0F, 1.0F, 1f);
				staminas[j].transform.FindChild("Glow").gameObject.SetActive(true); // 보석 이펙트 ON
			}
		}
		Global.currentStamina = Data.pData.GetStamina();
	}

    /// <summary>
    /// Fills the total rating and each chapter button for the current level type. Chapters are
    /// unlocked in Data.pData when the required earlier chapter is cleared, then each button is
    /// drawn open or locked from the saved availability.
    /// </summary>
    public void ChapterUI()
    {
		// Select Mode
		if (Global.LevelType == MAIN.ADVENTURE) 
		{
			if (Global.mainState == MainState.FromLevel) 
			{
				ColorFilter.GetComponent<SpriteRenderer>().color = new Color(30f/255f,150/255f,1f,40f/255f);
			}
			else
			{
				ColorFilter.GetComponent<SpriteRenderer>().color = new Color(30f/255f,150/255f,1f,40f/255f);
			}

			// Adventure Mode text
			sb.Remove(0, sb.Length);
			// Font is set before the text so the label renders the number in the current
			// language's font.
			totalRating.bitmapFont = Global.Fonts[Global.Language - 1];
			totalRating.text = sb.Append(Data.pData.GetTotalRating(Global.LevelType)).ToString();
        
			// Chapter 1 is always enabled and never shows a lock.
			chapters[CHAPTER.FIRST].isEnabled = true;
			chapters[CHAPTER.FIRST].gameObject.transform.FindChild("img_Lock").gameObject.SetActive(false);
			chapters[CHAPTER.FIRST].gameObject.transform.FindChild("txt_Chapter").gameObject.SetActive(true); 

			sb.Remove(0, sb.Length);
			chapterRating[CHAPTER.FIRST].bitmapFont = Global.Fonts[Global.Language - 1];
			// Each rating reads "earned/maximum", where the maximum is three stars per level. For
			// example, a chapter of 10 levels shows "x/30".
			chapterRating[CHAPTER.FIRST].text = sb.AppendFormat("{0}/{1}", Data.pData.GetChapterRating(CHAPTER.FIRST,Global.LevelType), (Global.chapterLevelCount[CHAPTER.FIRST][0] * 3)).ToString();
        
			// Starts at 1 because chapter 1 was drawn above. Chapter i unlocks once chapter i-1 is
			// fully cleared in Adventure.
			for (int i = 1; i < chapters.Length; i++)
			{
				// Unlock
				if (Data.pData.isChapterAllClear(i-1,MAIN.ADVENTURE))
				{
					// Unlocking is written into the save data, so once a chapter is unlocked it
					// stays open even if the button is redrawn later.
					Data.pData.UnlockChapter(i,Global.LevelType);
				}

				chapterRating[i].bitmapFont = Global.Fonts[Global.Language - 1];

				if (Data.pData.GetChapterAvailability(i,Global.LevelType)) 
				{
					chapters[i].GetComponent<ChapterInformation>().isLock = false;

					chapters[i].gameObject.transform.FindChild("img_Lock").gameObject.SetActive(false);
					chapters[i].gameObject.transform.FindChild("txt_Chapter").gameObject.SetActive(true); 
					// Sprite names are 1-based: index 2 uses "Btn_Area3", or "Btn_Area3_Locked"
					// when locked.
					chapters[i].GetComponent<UISprite>().spriteName = "Btn_Area" + (i+1);

					chapters[i].normalSprite = "Btn_Area" + (i+1);
					chapters[i].hoverSprite  = "Btn_Area" + (i+1);
					chapters[i].pressedSprite = "Btn_Area" + (i+1);

					sb.Remove(0, sb.Length);          
					chapterRating[i].text = sb.AppendFormat("{0}/{1}", Data.pData.GetChapterRating(i,MAIN.ADVENTURE), (Global.chapterLevelCount[i][0] * 3)).ToString();
                

				}
				else 
				{
					// Lock
					chapters[i].GetComponent<ChapterInformation>().isLock = true;

					chapters[i].GetComponent<UISprite>().spriteName = "Btn_Area" + (i+1) + "_Locked";
					chapters[i].normalSprite = "Btn_Area" + (i+1) + "_Locked";
					chapters[i].hoverSprite  = "Btn_Area" + (i+1) + "_Locked";
					chapters[i].pressedSprite = "Btn_Area" + (i+1) + "_Locked";
					chapters[i].gameObject.transform.FindChild("img_Lock").gameObject.SetActive(true);
					chapters[i].gameObject.transform.FindChild("txt_Chapter").gameObject.SetActive(false); 

					sb.Remove(0, sb.Length);
					// A locked chapter hides the whole rating holder instead of clearing its text.
					chapterRating[i].transform.parent.gameObject.SetActive(false);
                
				}
			}
		}

		//Challenge

		else if (Global.LevelType == MAIN.CHALLENGE) 
		{
			if (Global.mainState == MainState.FromLevel) 
			{
				ColorFilter.GetComponent<SpriteRenderer>().color = new Color(1f,0f,200/255f,40/255f);
			}
			else
			{
				ColorFilter.GetComponent<SpriteRenderer>().color = new Color(30f/255f,150/255f,1f,40f/255f);
			}

			sb.Remove(0, sb.Length);
			totalRating.bitmapFont = Global.Fonts[Global.Language - 1];
			totalRating.text = sb.Append(Data.pData.GetTotalRating(Global.LevelType)).ToString();

			challengeChapters[CHAPTER.FIRST].isEnabled = true;
			challengeChapters [CHAPTER.FIRST].gameObject.transform.FindChild("img_Lock").gameObject.SetActive (false);
			challengeChapters [CHAPTER.FIRST].gameObject.transform.FindChild("txt_Chapter").gameObject.SetActive (true);

			sb.Remove (0, sb.Length);
			challengeChapterRating [CHAPTER.FIRST].bitmapFont = Global.Fonts [Global.Language - 1];
			// The loop below starts at 0, so this first chapter's rating is written again there.
			challengeChapterRating [CHAPTER.FIRST].text = sb.AppendFormat ("{0}/{1}", Data.pData.GetChapterRating (CHAPTER.FIRST, Global.LevelType), (Global.chapterLevelCount [CHAPTER.FIRST] [0] * 3)).ToString ();

			// A challenge chapter unlocks when the Adventure chapter with the same index is fully
			// cleared. So challenge chapter 1 needs Adventure chapter 1 cleared.
			for (int i = 0; i < challengeChapters.Length; i++) 
			{
				// Unlock
				if (Data.pData.isChapterAllClear (i, MAIN.ADVENTURE)) 
				{
					Data.pData.UnlockChapter (i, Global.LevelType);
				}

				challengeChapterRating [i].bitmapFont = Global.Fonts [Global.Language - 1];
				if (Data.pData.GetChapterAvailability (i, Global.LevelType)) 
				{
					challengeChapters [i].GetComponent<ChapterInformation> ().isLock = false;

					challengeChapters [i].gameObject.transform.FindChild ("img_Lock").gameObject.SetActive (false);
					challengeChapters [i].gameObject.transform.FindChild ("txt_Chapter").gameObject.SetActive (true);
					challengeChapters [i].GetComponent<UISprite> ().spriteName = "Btn_Area" + (i + 1);

					challengeChapters [i].normalSprite = "Btn_Area" + (i + 1);
					challengeChapters [i].hoverSprite = "Btn_Area" + (i + 1);
					challengeChapters [i].pressedSprite = "Btn_Area" + (i + 1);

					sb.Remove (0, sb.Length);
					// Unlike Adventure, an open challenge chapter turns its rating holder back on,
					// undoing an earlier locked draw.
					challengeChapterRating [i].transform.parent.gameObject.SetActive (true);
					challengeChapterRating [i].text = sb.AppendFormat ("{0}/{1}", Data.pData.GetChapterRating (i, Global.LevelType), (Global.chapterLevelCount [i] [0] * 3)).ToString ();
				} 
				else 
				{
					// Lock
					challengeChapters [i].GetComponent<ChapterInformation> ().isLock = true;

					challengeChapters [i].GetComponent<UISprite> ().spriteName = "Btn_Area" + (i + 1) + "_Locked";
					challengeChapters [i].normalSprite = "Btn_Area" + (i + 1) + "_Locked";
					challengeChapters [i].hoverSprite = "Btn_Area" + (i + 1) + "_Locked";
					challengeChapters [i].pressedSprite = "Btn_Area" + (i + 1) + "_Locked";
					challengeChapters [i].gameObject.transform.FindChild ("img_Lock").gameObject.SetActive (true);
					challengeChapters [i].gameObject.transform.FindChild ("txt_Chapter").gameObject.SetActive (false);

					sb.Remove (0, sb.Length);
					challengeChapterRating [i].transform.parent.gameObject.SetActive (false);

				}
			}
		}

		// The map editor shows the user's star count from Global.userData instead of a chapter
		// rating.
		if (Global.LevelType == MAIN.MAPEDITOR) 
		{
			if (Global.mainState == MainState.FromLevel) 
			{
				ColorFilter.GetComponent<SpriteRenderer>().color = new Color(30f/255f,150/255f,1f,40f/255f);
			}
			else
			{
				ColorFilter.GetComponent<SpriteRenderer>().color = new Color(30f/255f,150/255f,1f,40f/255f);
			}

			totalRating.bitmapFont = Global.Fonts[Global.Language - 1];
			totalRating.text = Global.userData.star.ToString ();
		}
    }

    /// <summary>
    /// Closes the application through Application.Quit.
    /// </summary>
    public void ExitGame()
    {
		Application.Quit();
    }

    //Challenge , AdVenture
    public void ChangeGameMode(GameObject pressed)
    {
        // The Challenge button works only after the first Adventure chapter is fully cleared;
        // before that it opens a notice popup.
        if (pressed.name == "btn_Challenge")
        {
            if (!Data.pData.isChapterAllClear(CHAPTER.FIRST, MAIN.ADVENTURE))
            {
                popupManager.NoticePopup(pressed);
            }
            else
            {
                // The fade-in and scroll swap run only when a different mode button is pressed.
                // The refresh calls at the end of this method run on every press.
                if (modeName != pressed.name)
                {
                    modeName = pressed.name;

                    // The new scroll fades in from transparent; ResetToBeginning restarts the
                    // tween so it replays each time.
                    challengerScroll.GetComponent<TweenAlpha>().from = 0f;
                    challengerScroll.GetComponent<TweenAlpha>().to   = 1f;
                    challengerScroll.GetComponent<TweenAlpha>().ResetToBeginning();


                    challengerScroll.GetComponent<TweenAlpha>().enabled = true;
                    challengerScroll.gameObject.SetActive(true);
                    chapterScroll.gameObject.SetActive(false);
					MapEditorScroll.gameObject.SetActive(false);

                    // Turning the centring component off and on makes it centre on a child again.
                    Challenge_Scroll_Center.enabled = false;
                    Challenge_Scroll_Center.enabled = true;

					MapEditor_Scroll_Center.enabled = false;

                    // Challenge and Adventure choices are saved to PlayerPrefs under "LevelType".
                    Global.LevelType = MAIN.CHALLENGE;

                    PlayerPrefs.SetInt("LevelType", Global.LevelType);

                  	// Opens the challenge scroll on the latest challenge chapter's page, 600 units
                  	// per chapter. The same values are set again by ScrollPos below.
                  	Global.scrollState = new Vector3( (-600)*(Global.nLatestChallengeChapter - 1) ,-35, -1);
                    Global.offsetState = new Vector2( 600*(Global.nLatestChallengeChapter - 1) ,-35);
                    ChallengeScrollState = Global.scrollState;
                    ChallengeOffsetState = Global.offsetState;
                    challengerScroll.localPosition = new Vector3(ChallengeScrollState.x, -35, ChallengeScrollState.z);
                    challengerScroll.gameObject.GetComponent<UIPanel>().clipOffset = new Vector3(ChallengeOffsetState.x, -35, ChallengeOffsetState.z);

                }
            }
        }
        else if (pressed.name == "btn_Adventure")
        {
            if (modeName != pressed.name)
            {
                modeName = pressed.name;

                chapterScroll.GetComponent<TweenAlpha>().from = 0f;
                chapterScroll.GetComponent<TweenAlpha>().to   = 1f;
                chapterScroll.GetComponent<TweenAlpha>().ResetToBeginning();

                chapterScroll.GetComponent<TweenAlpha>().enabled = true;
                chapterScroll.gameObject.SetActive(true);
                challengerScroll.gameObject.SetActive(false);
				MapEditorScroll.gameObject.SetActive(false);

                Adventure_Scroll_Center.enabled = false;
                Adventure_Scroll_Center.enabled = true;


				MapEditor_Scroll_Center.enabled = false;

                Global.LevelType = MAIN.ADVENTURE;

                PlayerPrefs.SetInt("LevelType", Global.LevelType);

				Global.scrollState = new Vector3( (-600)*(Global.nLatestChapter - 1) ,-35, -1);
				Global.offsetState = new Vector2( 600*(Global.nLatestChapter - 1) ,-35);
                scrollState   = Global.scrollState;
                offsetState = Global.offsetState;

                chapterScroll.localPosition = new Vector3(scrollState.x, -35, scrollState.z);
                chapterScroll.gameObject.GetComponent<UIPanel>().clipOffset = new Vector3(offsetState.x, -35, offsetState.z);

            }
        }
        else if (pressed.name == "btn_MapEditor")
        {
            if (modeName != pressed.name)
            {
                modeName = pressed.name;

                MapEditorScroll.GetComponent<TweenAlpha>().from = 0f;
                MapEditorScroll.GetComponent<TweenAlpha>().to   = 1f;
                MapEditorScroll.GetComponent<TweenAlpha>().ResetToBeginning();

                MapEditorScroll.GetComponent<TweenAlpha>().enabled = true;
                MapEditorScroll.gameObject.SetActive(true);
                challengerScroll.gameObject.SetActive(false);
				chapterScroll.gameObject.SetActive(false);

				Adventure_Scroll_Center.enabled = false;
				Adventure_Scroll_Center.enabled = false;


				MapEditor_Scroll_Center.enabled = false;
				MapEditor_Scroll_Center.enabled = true;


                // The map editor choice only sets Global.LevelType here; it is not written to
                // PlayerPrefs in this method.
                Global.LevelType = MAIN.MAPEDITOR;
            }
        }

		// These run for every press, including a locked Challenge press, so the page, mode
		// styling, chapter buttons and filter colour are redrawn for the current type.
		ScrollPos ();

		SettingMode ();

        ChapterUI();

        ChangeColor();

		// If the challenge tutorial popup is open, the mode change moves it to its next step.
		if (GameObject.Find ("ChallengeTutorial(Clone)") != null) {
			GameObject.Find ("ChallengeTutorial(Clone)").GetComponent<ChallengeTutorial> ().Next ();
		}
	}
   
    /*
     * Call by Event Trigger in the editor
     */
    public void ChangeColor()
    {
        // Tweens the filter from its current colour to the blue tint in Adventure or the magenta
        // tint in Challenge. The map editor leaves the filter as it is.
        if(Global.LevelType == MAIN.ADVENTURE)
        {
            ColorFilter.to = new Color( 30f/255f,150/255f,1f,40f/255f);
            ColorFilter.from = ColorFilter.GetComponent<SpriteRenderer>().color;
            ColorFilter.ResetToBeginning();
            ColorFilter.enabled = true;
        }
        else if(Global.LevelType == MAIN.CHALLENGE)
        {
            ColorFilter.from = ColorFilter.GetComponent<SpriteRenderer>().color;
            ColorFilter.to = new Color(1f,0/255f,200/255f,40/255f);
            ColorFilter.ResetToBeginning();
            ColorFilter.enabled = true;
        }
    }

    /*
     * Call by Event Trigger in the editor
     */
    public void ChildOnCenter()
    {
        // Re-centres the active scroll on its nearest child; only Adventure and Challenge are
        // handled.
        if (Global.LevelType == MAIN.ADVENTURE)
        {
            Adventure_Scroll_Center.enabled = false;
            Adventure_Scroll_Center.enabled = true;
        }
        else if (Global.LevelType == MAIN.CHALLENGE)
        {
            
            Challenge_Scroll_Center.enabled = false;
            Challenge_Scroll_Center.enabled = true;

        }

    }

	/// <summary>
	/// Hides the given object after half a second, leaving time for a fade.
	/// </summary>
	IEnumerator HideUI(GameObject scroll)
    {
        yield return new WaitForSeconds(0.5f);

        scroll.SetActive(false);
    }

	/// <summary>
	/// Losing focus marks the stamina row for a redraw, since stamina may change while the game is
	/// away.
	/// </summary>
	private void OnApplicationFocus(bool bFocus)
	{
		if (!bFocus)
			update = true;
	}

	/// <summary>
	/// Fades to black and loads the FoxRoom scene.
	/// </summary>
	public void FoxRoom()
	{
		StartCoroutine (LoadFoxRoom ());
    }

	private IEnumerator LoadFoxRoom()
	{
		TweenAlpha.Begin(fade.gameObject,fadeDuration,1);
		yield return new WaitForSeconds(fadeDuration);

		// The current scene index is saved before leaving so FoxRoom can return here.
		Global.nPreviousScene = SceneManager.GetActiveScene().buildIndex;
		Global.mainState = MainState.FoxRoom;
		
		SceneManager.LoadScene("FoxRoom");
	}

	/// <summary>
	/// Toggles the free-solution popup. Opening adds it to Global.loadedObjects and replays its
	/// fade-in. Closing removes the last entry of that list, which is expected to be this popup.
	/// </summary>
	public void FreeSolution(){

		bool bActive = !FreeSolution_Popup.activeInHierarchy;

		if (bActive) {
			Global.loadedObjects.Add(FreeSolution_Popup);
			FreeSolution_Popup.GetComponent <TweenAlpha> ().ResetToBeginning ();
			FreeSolution_Popup.GetComponent <TweenAlpha> ().enabled = true;

		} else {
			Global.loadedObjects.RemoveAt(Global.loadedObjects.Count-1);
		}

		FreeSolution_Popup.SetActive(bActive);

		if (Global.isSFX) {
			if (bActive)
				Global.SFX.PlayOneShot (SoundManager.audioResource [18]);
			else
				Global.SFX.PlayOneShot (SoundManager.audioResource [46]);
		}
	}

	/// <summary>
	/// Forwards the request to Global.pTP_GPS.
	/// </summary>
	public void OpenLeaderBoard() {
		Global.pTP_GPS.ShowLeaderBoard ();
	}

	/// <summary>
	/// Opens a fixed tutorial video address with Application.OpenURL.
	/// </summary>
	public void OpenYoutubeTutorial() {
		
		Application.OpenURL ("https://youtu.be/cDeqrnWcKGg");
	}
}
