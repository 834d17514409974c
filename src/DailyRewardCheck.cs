/*
 * Script of the daily event check popup (DailyEventCheckPopup); Close pops it from the popup
 * stack of the active scene and destroys it.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class DailyRewardCheck : MonoBehaviour
{
	public void Close()
	{
		if (SceneManager.GetActiveScene().name == "GameScene")
		{
			GameEngine.loadedObjects.RemoveAt(GameEngine.loadedObjects.Count - 1);
		}
		else
		{
			Global.loadedObjects.RemoveAt(Global.loadedObjects.Count - 1);
		}
		UnityEngine.Object.Destroy(base.gameObject);
	}
}
