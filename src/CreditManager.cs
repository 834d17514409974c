/*
 * Runs the credits screen. It starts the BGM when enabled and fills each credit label from string
 * table 9. Each frame it drifts a cloud strip left and scrolls the credits up until the end marker
 * reaches local y 0. Escape or the close button fades to black and loads Global.nPreviousScene
 * half a second later.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class CreditManager : MonoBehaviour
{
	public GameObject closeButton;

	public Transform Cloud;

	public GameObject scroll;

	public Transform end;

	public UILabel[] Credits;

	public bool bBackPressed;

	private void Start()
	{
		if (Global.isBGM)
		{
			PrologueSound.BGM.clip = SoundManager.audioResource[0];
			PrologueSound.BGM.enabled = false;
			PrologueSound.BGM.volume = 1f;
			PrologueSound.BGM.enabled = true;
			PrologueSound.BGM.Play();
		}
		for (int i = 0; i < this.Credits.Length; i++)
		{
			this.Credits[i].bitmapFont = Global.Fonts[Global.Language - 1];
			// Label i takes entry i + 1 of the table.
			this.Credits[i].text = Global.Strings[9][i + 1];
		}
	}

	private void Update()
	{
		this.Backbutton();
		this.Cloud.transform.Translate(-0.5f * Time.deltaTime, 0f, 0f);
		// The cloud jumps back to x 0 after travelling to -41.6, repeating the drift as a loop.
		if (this.Cloud.transform.localPosition.x <= -41.6f)
		{
			this.Cloud.transform.localPosition = new Vector3(0f, -6.95f, -2f);
		}
		this.Scrolling();
	}

	public void Exit(GameObject pressed)
	{
		pressed.GetComponent<UIButton>().enabled = false;
		TweenAlpha.Begin(GameObject.Find("FadeBlack"), 0.5f, 1f);
		TweenVolume.Begin(PrologueSound.BGM.gameObject, 0.4f, 0f);
		base.StartCoroutine(this.CreditClose());
	}

	private IEnumerator CreditClose()
	{
		yield return new WaitForSeconds(0.5f);
		// The half-second wait matches the fade and volume tweens started in Exit.
		SceneManager.LoadScene(Global.nPreviousScene);
		yield break;
	}

	public void Backbutton()
	{
		if (Input.GetKey(KeyCode.Escape))
		{
			// Escape must be released before it fires again, and the enabled check blocks a repeat
			// because Exit disables the button.
			if (!this.bBackPressed && this.closeButton.GetComponent<UIButton>().enabled)
			{
				this.bBackPressed = true;
				this.Exit(this.closeButton);
			}
		}
		else
		{
			this.bBackPressed = false;
		}
	}

	private void Scrolling()
	{
		// Both objects move up 1.2 units per second together and stop once the end marker's local
		// y reaches 0.
		if (this.end.transform.localPosition.y >= 0f)
		{
			this.scroll.transform.Translate(0f, 0f, 0f);
			this.end.transform.Translate(0f, 0f, 0f);
		}
		else
		{
			this.scroll.transform.Translate(0f, Time.deltaTime * 1.2f, 0f);
			this.end.transform.Translate(0f, Time.deltaTime * 1.2f, 0f);
		}
	}
}
