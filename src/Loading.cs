/*
 * Fills the loading screen with details of the selected stage from Global state, then loads the
 * next scene asynchronously while showing its progress. Start calls LoadInformation once to set
 * the fonts, difficulty indicator, title, stars and background for the current mode. It then
 * starts the Load coroutine, which waits half a second and picks GameScene for story and
 * custom-map play, or MapEditor otherwise. Load updates the fill bar and percentage label every
 * frame until the load finishes. Both methods share one StringBuilder, which is cleared before
 * each use.
 */
using System.Collections;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Loading : MonoBehaviour
{
	/// <summary>
	/// Set in Load and polled each frame for progress and completion.
	/// </summary>
	private AsyncOperation async;
	public UILabel stageNum;
	public UILabel title;
	public UI2DSprite LoadingProgress;
	public UISprite[] stars;
	public UILabel progressLabel;
	public GameObject[] Backgrounds;
	public GameObject[] ChallengeBackgrounds;
	public UILabel txt_Difficulties;
	public UISprite img_Difficulties;
	public GameObject AdventureInfo;
	public GameObject CustomInfo;
	public UILabel Custom_UserName;
	public UILabel Custom_MapName;
	public UISprite Custom_Country;
	
	/// <summary>
	/// Reused text buffer for the stage number and percentage label, so it must be emptied before
	/// each append.
	/// </summary>
	private StringBuilder sb = new StringBuilder();

	private void Start()
	{
		Global.bPreviewMap = false;
		
		// High priority gives the background load more time per frame while this screen is shown.
		Application.backgroundLoadingPriority = ThreadPriority.High;
		// Runs before the coroutine, so every label and background is in place during the 0.5
		// second wait.
		LoadInformation();
		StartCoroutine(Load());
	}

	private void LoadInformation()
	{
		// Global.Language is 1-based; language 1 uses Global.Fonts[0].
		this.stageNum.bitmapFont = Global.Fonts[Global.Language - 1];
		this.title.bitmapFont = Global.Fonts[Global.Language - 1];
		this.txt_Difficulties.bitmapFont = Global.Fonts[Global.Language - 1];
		if (Global.nMode == Global.Mode.Story)
		{
			if (Global.LevelType == 0)
			{
				// The difficulty table is indexed by zero-based chapter and level, while the
				// selected values are 1-based. Values 1 to 3 mean easy, medium and hard. Any other
				// value leaves the sprite and text as the scene set them.
				switch (Global.levelDifficulties[Global.selectedChapter - 1][Global.selectedLevel - 1])
				{
				case 1:
					this.img_Difficulties.spriteName = "Img_Diff_Indicator_Easy";
					this.txt_Difficulties.text = Global.Strings[0][73];
					break;
				case 2:
					this.img_Difficulties.spriteName = "Img_Diff_Indicator_Medium";
					this.txt_Difficulties.text = Global.Strings[0][74];
					break;
				case 3:
					this.img_Difficulties.spriteName = "Img_Diff_Indicator_Hard";
					this.txt_Difficulties.text = Global.Strings[0][75];
					break;
				}
				this.img_Difficulties.MakePixelPerfect();
				// Each chapter takes 18 entries in string table 1, so chapter 3 level 2 reads
				// entry 38. Chapters outside 1 to 5 leave the title unchanged.
				switch (Global.selectedChapter)
				{
				case 1:
					this.title.text = Global.Strings[1][Global.selectedLevel];
					break;
				case 2:
					this.title.text = Global.Strings[1][18 + Global.selectedLevel];
					break;
				case 3:
					this.title.text = Global.Strings[1][36 + Global.selectedLevel];
					break;
				case 4:
					this.title.text = Global.Strings[1][54 + Global.selectedLevel];
					break;
				case 5:
					this.title.text = Global.Strings[1][72 + Global.selectedLevel];
					break;
				}
				// SetParent keeps the world position by default, so the local position and scale
				// are reset afterwards to sit the clone exactly on StageInformation.
				GameObject clone = Instantiate<GameObject>(this.Backgrounds[Global.selectedChapter - 1]);
				clone.transform.SetParent(GameObject.Find("StageInformation").transform);
				clone.transform.localPosition = new Vector3(0f, 0f, 0f);
				clone.transform.localScale = new Vector3(1f, 1f, 1f);
				// A rating of N lights stars 0 to N-1, so it must not exceed stars.Length. The
				// rating is fetched again on every loop check. Stars past the rating keep their
				// scene sprite; only a zero rating grays them all.
				if (Data.pData.GetLevelRating(Global.selectedChapter - 1, Global.selectedLevel - 1, Global.LevelType) > 0)
				{
					for (int i = 0; i < Data.pData.GetLevelRating(Global.selectedChapter - 1, Global.selectedLevel - 1, Global.LevelType); i++)
					{
						this.stars[i].spriteName = "Img_Star";
						this.stars[i].transform.FindChild("Glow").gameObject.SetActive(true);
					}
				}
				else
				{
					for (int i = 0; i < this.stars.Length; i++)
					{
						this.stars[i].spriteName = "Img_Star_Gray";
						this.stars[i].transform.FindChild("Glow").gameObject.SetActive(false);
					}
				}
				// Chapter 2 level 5 gives "2 - 5".
				this.sb.Remove(0, this.sb.Length);
				this.stageNum.text = this.sb.AppendFormat("{0} - {1}", Global.selectedChapter.ToString(), Global.selectedLevel.ToString()).ToString();
			}
			else if (Global.LevelType == 1)
			{
				// Challenge levels reuse the story layout but read the challenge difficulty table,
				// string table 14 and challenge star sprites. They instantiate the same chapter
				// background prefabs.
				GameObject clone = Instantiate<GameObject>(Backgrounds[Global.selectedChapter - 1]);
				clone.transform.SetParent(GameObject.Find("StageInformation").transform);
				clone.transform.localPosition = new Vector3(0f, 0f, 0f);
				clone.transform.localScale = new Vector3(1f, 1f, 1f);
				switch (Global.levelDifficulties_Challenge[Global.selectedChapter - 1][Global.selectedLevel - 1])
				{
				case 1:
					this.img_Difficulties.spriteName = "Img_Diff_Indicator_Easy";
					this.txt_Difficulties.text = Global.Strings[0][73];
					break;
				case 2:
					this.img_Difficulties.spriteName = "Img_Diff_Indicator_Medium";
					this.txt_Difficulties.text = Global.Strings[0][74];
					break;
				case 3:
					this.img_Difficulties.spriteName = "Img_Diff_Indicator_Hard";
					this.txt_Difficulties.text = Global.Strings[0][75];
					break;
				}
				this.img_Difficulties.MakePixelPerfect();
				switch (Global.selectedChapter)
				{
				case 1:
					this.title.text = Global.Strings[14][Global.selectedLevel];
					break;
				case 2:
					this.title.text = Global.Strings[14][18 + Global.selectedLevel];
					break;
				case 3:
					this.title.text = Global.Strings[14][36 + Global.selectedLevel];
					break;
				case 4:
					this.title.text = Global.Strings[14][54 + Global.selectedLevel];
					break;
				case 5:
					this.title.text = Global.Strings[14][72 + Global.selectedLevel];
					break;
				}
				if (Data.pData.GetLevelRating(Global.selectedChapter - 1, Global.selectedLevel - 1, Global.LevelType) > 0)
				{
					for (int i = 0; i < Data.pData.GetLevelRating(Global.selectedChapter - 1, Global.selectedLevel - 1, Global.LevelType); i++)
					{
						this.stars[i].spriteName = "Img_Star_Challenge";
						this.stars[i].transform.FindChild("Glow").gameObject.SetActive(true);
						// The glow child is also switched to the challenge glow sprite.
						this.stars[i].transform.FindChild("Glow").GetComponent<UISprite>().spriteName = "Img_StarGlow_Challenge";
					}
				}
				else
				{
					for (int i = 0; i < this.stars.Length; i++)
					{
						this.stars[i].spriteName = "Img_Star_Gray";
						this.stars[i].transform.FindChild("Glow").gameObject.SetActive(false);
					}
				}
				this.sb.Remove(0, this.sb.Length);
				this.stageNum.text = this.sb.AppendFormat("{0} - {1}", Global.selectedChapter.ToString(), Global.selectedLevel.ToString()).ToString();
			}
		}
		else if (Global.nMode == Global.Mode.MapEditor_New)
		{
			// The new map editor hides the difficulty and stars, uses the first challenge
			// background, centres the stage label with a fixed string and blanks the title.
			this.img_Difficulties.gameObject.SetActive(false);
			this.txt_Difficulties.gameObject.SetActive(false);
			for (int i = 0; i < this.stars.Length; i++)
				this.stars[i].gameObject.SetActive(false);
			GameObject clone = Instantiate(this.ChallengeBackgrounds[0]);
			clone.transform.SetParent(GameObject.Find("StageInformation").transform);
			clone.transform.localPosition = new Vector3(0f, 0f, 0f);
			clone.transform.localScale = new Vector3(1f, 1f, 1f);
			this.stageNum.text = Global.Strings[19][1];
			this.stageNum.transform.localPosition = Vector3.zero;
			this.title.text = string.Empty;
		}
		else if (Global.nMode == Global.Mode.MapEditor_Play)
		{
			this.img_Difficulties.gameObject.SetActive(false);
			this.txt_Difficulties.gameObject.SetActive(false);
			for (int i = 0; i < this.stars.Length; i++)
				this.stars[i].gameObject.SetActive(false);
			GameObject clone = Instantiate(this.ChallengeBackgrounds[0]);
			clone.transform.SetParent(GameObject.Find("StageInformation").transform);
			clone.transform.localPosition = new Vector3(0f, 0f, 0f);
			clone.transform.localScale = new Vector3(1f, 1f, 1f);
			// Differs from MapEditor_New only in the string entry shown.
			this.stageNum.text = Global.Strings[19][70];
			this.stageNum.transform.localPosition = Vector3.zero;
			this.title.text = string.Empty;
		}
		else if (Global.nMode == Global.Mode.CustomMap_Play)
		{
			// The custom panel replaces the adventure panel, which holds the stage title and
			// number.
			CustomInfo.SetActive(true);
			AdventureInfo.SetActive(false);
			// Unlike the story tables, this value is zero-based: 0 is easy, 1 medium, 2 hard. No
			// MakePixelPerfect call follows here.
			switch (Global.nMapEditorDifficulty)
			{
				case 0:
					this.img_Difficulties.spriteName = "Img_Diff_Indicator_Easy";
					this.txt_Difficulties.text = Global.Strings[0][73];
					break;
				case 1:
					this.img_Difficulties.spriteName = "Img_Diff_Indicator_Medium";
					this.txt_Difficulties.text = Global.Strings[0][74];
					break;
				case 2:
					this.img_Difficulties.spriteName = "Img_Diff_Indicator_Hard";
					this.txt_Difficulties.text = Global.Strings[0][75];
					break;
			}
			// Only daily maps show earned stars, looked up by map id. Other custom maps hide every
			// star.
			if (Global.C_Type == Global.CustomMapLevelSelectType.DailyMap)
			{
				if (Data.pData.GetDailyStar(GameEngine.CurrentCustomMapData.mapid) > 0)
				{
					for (int i = 0; i < Data.pData.GetDailyStar(GameEngine.CurrentCustomMapData.mapid); i++)
					{
						this.stars[i].spriteName = "Img_Star_CustomLevel";
						this.stars[i].transform.FindChild("Glow").gameObject.SetActive(true);
						this.stars[i].transform.FindChild("Glow").GetComponent<UISprite>().spriteName = "Img_StarGlow_CustomLevel";
					}
				}
				else
				{
					for (int i = 0; i < this.stars.Length; i++)
					{
						this.stars[i].spriteName = "Img_Star_Gray";
						this.stars[i].transform.FindChild("Glow").gameObject.SetActive(false);
					}
				}
			}
			else
			{
				for (int i = 0; i < this.stars.Length; i++)
					this.stars[i].gameObject.SetActive(false);
			}
			var clone = Instantiate(this.ChallengeBackgrounds[0]);
			clone.transform.SetParent(GameObject.Find("StageInformation").transform);
			clone.transform.localPosition = new Vector3(0f, 0f, 0f);
			clone.transform.localScale = new Vector3(1f, 1f, 1f);
			this.Custom_MapName.bitmapFont = Global.Fonts[Global.Language - 1];
			this.Custom_UserName.bitmapFont = Global.Fonts[Global.Language - 1];
			this.Custom_MapName.text = GameEngine.CurrentCustomMapData.mapname;
			this.Custom_UserName.text = GameEngine.CurrentCustomMapData.username;
			// The country value is used directly as a sprite name.
			this.Custom_Country.spriteName = GameEngine.CurrentCustomMapData.country;
		}
	}

	private IEnumerator Load()
	{
		// The screen shows 0% for half a second before the load begins.
		progressLabel.text = "0%";
		LoadingProgress.fillAmount = 0f;
		
		yield return new WaitForSeconds(0.5f);
		
		// Story and CustomMap_Play go to GameScene, and every other mode goes to MapEditor.
		if (Global.nMode == Global.Mode.Story || Global.nMode == Global.Mode.CustomMap_Play)
		{
			this.async = SceneManager.LoadSceneAsync("GameScene");
			this.async.priority = 0;
		}
		else
		{
			this.async = SceneManager.LoadSceneAsync("MapEditor");
			this.async.priority = 0;
		}
		// allowSceneActivation keeps its default, so the new scene replaces this one once the load
		// is done.
		while (!this.async.isDone)
		{
			// progress runs from 0 to 1, so 0.456 becomes 45.6, shown as 46%.
			float progress = async.progress * 100f;
			int pRounded = Mathf.RoundToInt(progress);

			this.sb.Remove(0, this.sb.Length);
			LoadingProgress.fillAmount = this.async.progress;
			this.progressLabel.text = this.sb.Append(pRounded + "%").ToString();

			// At full progress the label moves down and shows string entry 34 in place of the
			// percentage.
			if (progress >= 100f)
			{
				this.progressLabel.transform.localPosition = new Vector3(0f, -260f, 0f);
				this.progressLabel.text = Global.Strings[0][34];
			}
			// Any non-null yield value resumes the coroutine on the next frame.
			yield return true;
		}
	}
}
