/*
 * Toggles an exit popup with the back key (Escape), rate-limited by a static cooldown timer that
 * Start resets.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class TempManager : MonoBehaviour
{ 
	public GameObject ExitPopup;

	public static float intervalTimer;
	public static float backbuttonInterval = 0.5f;
	public static bool isPopup;

	void Start()
	{
		isPopup = false;
		intervalTimer = backbuttonInterval;
	}

    void Update() // back button
	{
		// Unscaled time keeps the cooldown running even while Time.timeScale is 0.
		intervalTimer -= Time.unscaledDeltaTime;
        if (intervalTimer <= 0f)
		{
            if (Input.GetKey(KeyCode.Escape))
			{
				if (!isPopup)
				{
					exitPopup();
					// While Escape is held, the popup toggles every 0.5 s, because the timer is
					// reset after each toggle.
					intervalTimer = backbuttonInterval;
				}
				else if (isPopup && intervalTimer <= 0)
				{
					closePopup();
					intervalTimer = backbuttonInterval;
				}
				return;
			}
		}        
	}


    public void exitPopup()
	{
		ExitPopup.SetActive(true);
		ExitPopup.transform.localPosition = new Vector3(0, 0, 0);
		isPopup = true;
	}

	public void closePopup()
	{
		ExitPopup.SetActive(false);
		ExitPopup.transform.localPosition = new Vector3(0, 0, 0);
		isPopup = false;
	}

	public void ExitGame()
	{
		Application.Quit();
	}
}
