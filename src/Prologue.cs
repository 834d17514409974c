/*
 * Plays a series of prologue scenes with a fading caption box and background music, then loads the
 * next game scene. Start shows scene 0. CurrentScene activates only the scene at prologueProgress,
 * fades the caption in, and has PrologueText set the caption string and hold time. NextScene runs
 * the ChangeScene coroutine, which waits that hold time, fades the caption out and plays a
 * transition. It then either advances prologueProgress and loops back to CurrentScene, or loads
 * the exit scene. Skip, which Backbutton calls from the Escape key, cancels any running transition
 * and fades to black before taking the same exit.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Prologue : MonoBehaviour
{
	private AudioSource audiosource = new AudioSource();					//AudioSource Object
	public AudioClip prologuBGM;
	public GameObject[] Scenes;
	public GameObject[] ChangeScenes;
	public UILabel prologueText;
	public TweenAlpha textBox;
	public TweenAlpha next;
	public UIPanel skip;
	public UISprite fade;
	public float sceneFadeDuration = 1.5f;
	public float fadeDuration = 1.5f;
	public bool bBackPressed;

	private int prologueProgress;
	private bool skipped;
	private float time;
	
	void Start()
	{
		// Global.Language is used as a 1-based index, so language 1 picks Fonts[0].
		prologueText.bitmapFont = Global.Fonts[Global.Language - 1];
		prologueProgress = 0;
		CurrentScene();
		if(Global.isBGM)
		{
			// PrologueSound.BGM is the persistent music source that PrologueSound keeps across
			// scenes; it starts only when music is enabled.
			PrologueSound.BGM.clip = SoundManager.audioResource[0];
			PrologueSound.BGM.enabled = false;
			PrologueSound.BGM.volume = 1;
			PrologueSound.BGM.enabled = true;
			PrologueSound.BGM.Play();
		}
		Global.loadedObjects.Clear();
	}

	void Update()
	{
		Backbutton();
	}

	void CurrentScene()
	{
		for(int i = 0 ; i < Scenes.Length ; i ++)
		{
			Scenes[i].SetActive(false);
		}

		Scenes[prologueProgress].SetActive(true);
		if(prologueProgress == 0)
		{
			// The first scene waits 6 seconds before the caption fades in; later scenes fade it in
			// at once.
			textBox.delay = 6f;
			textBox.from = 0;
			textBox.to = 1;
			textBox.ResetToBeginning();
			textBox.enabled = true;
		}
		else
		{
			textBox.delay = 0f;
			textBox.from = 0;
			textBox.to = 1;
			textBox.ResetToBeginning();
			textBox.enabled = true;
		}
		PrologueText();
	}

	public void NextScene()
	{
		next.gameObject.SetActive(false);
		StartCoroutine(ChangeScene());
	}

	public void Skip()
	{
		if(!skipped)
		{
			skipped = true;
			skip.gameObject.SetActive(false);
			next.gameObject.SetActive(false);
			// Stopping all coroutines cancels a pending ChangeScene, so it cannot advance or load
			// a scene while the skip fade runs.
			StopAllCoroutines();
			StartCoroutine(SkipFadeOut());
		}
	}

	IEnumerator SkipFadeOut()
	{
		if(Global.finishPrologue != 0)
		{
			// The music fades only when Global.finishPrologue is non-zero; otherwise its volume is
			// left as it is here.
			TweenVolume.Begin(PrologueSound.BGM.gameObject, fadeDuration, 0);
		}
		TweenAlpha.Begin(fade.gameObject, fadeDuration, 1);
		yield return new WaitForSeconds(fadeDuration);
		// Without bViewPrologue the game goes on to Main; with it, music is stopped and the stored
		// previous scene is reloaded in FromLevel state.
		if(!Global.bViewPrologue)
		{
			SceneManager.LoadScene("Main");
		}
		else
		{
			PrologueSound.BGM.enabled = false;
			Global.mainState = MainState.FromLevel;
			SceneManager.LoadScene(Global.nPreviousScene);
		}
	}

	IEnumerator ChangeScene()
	{
		yield return new WaitForSeconds(time);
		textBox.delay = 0f;
		textBox.from = 1;
		textBox.to = 0;
		textBox.ResetToBeginning();
		textBox.enabled = true;
		// Index 5 is hard-coded as the closing scene: it fires its Animator trigger instead of a
		// ChangeScenes transition, so ChangeScenes needs entries only for the other indices
		// reached.
		if(prologueProgress == 5)
		{
			Scenes[prologueProgress].GetComponent<Animator>().SetTrigger("Next");
			if(Global.finishPrologue != 0)
			{
				TweenVolume.Begin(PrologueSound.BGM.gameObject, 2f, 0);
			}
		}
		else
		{
			ChangeScenes[prologueProgress].SetActive(true);
			yield return new WaitForSeconds(sceneFadeDuration);
		}
		// With six scenes, progress 5 fails this test and the prologue ends after a further
		// 2-second pause.
		if(prologueProgress < Scenes.Length - 1)
		{
			prologueProgress++;
			CurrentScene();
		}
		else
		{
			yield return new WaitForSeconds(2f);
			if(!Global.bViewPrologue)
			{
				SceneManager.LoadScene("Main");
			}
			else
			{
				PrologueSound.BGM.enabled = false;
				Global.mainState = MainState.FromLevel;
				SceneManager.LoadScene(Global.nPreviousScene);
			}
		}
	}

	void PrologueText()
	{
		// Captions are offset by one in string table 2, so progress 0 shows entry 1 and progress 5
		// shows entry 6. Progress above 5 keeps the previous time and text.
		switch(prologueProgress)
		{
			case 0:
			{
				// time is the number of seconds ChangeScene waits before fading this caption out.
				time = 12f;
				prologueText.text = Global.Strings[2][prologueProgress + 1];
				break;
			}
			case 1:
			{
				time = 7f;
				prologueText.text = Global.Strings[2][prologueProgress + 1];
				break;
			}
			case 2:
			{
				time = 2;
				prologueText.text = Global.Strings[2][prologueProgress + 1];
				break;
			}
			case 3:
			{
				time = 2;
				prologueText.text = Global.Strings[2][prologueProgress + 1];
				break;
			}
			case 4:
			{
				time = 2;
				prologueText.text = Global.Strings[2][prologueProgress + 1];
				break;
			}
			case 5:
			{
				time = 2.5f;
				prologueText.text = Global.Strings[2][prologueProgress + 1];
				break;
			}
		}
	}

	public void Backbutton()
	{
		if(Input.GetKey(KeyCode.Escape))
		{
			// Holding Escape calls Skip at most once, because skipped stays true afterwards.
			if(!bBackPressed && !skipped)
			{
				Skip();
			}
		}
		else
		{
			bBackPressed = false;
		}
	}
}
