/*
 * Applies the clicked flag, using this object's name as both sprite name and country code, to the
 * open settings popup or else to the engine's flag screen, then saves it to the user record under
 * the player's UUID.
 */
using static Data;
using UnityEngine;
using UnityEngine.UI;

public class SelectCountry : MonoBehaviour
{
	void OnClick()
	{
		if(GameObject.Find("SettingPopup(Clone)") != null)
		{
			GameObject.Find("SettingPopup(Clone)").GetComponent<PopupInformation>().CountryFlag.GetComponent<UISprite>().spriteName = gameObject.name;
			PopupManager.popupManager.CountryClose(GameObject.Find("SettingPopup(Clone)").GetComponent<PopupInformation>());
		}
		else
		{
			GameEngine.engine.userCountry.spriteName = gameObject.name;
			GameEngine.engine.Back(GameEngine.engine.flagSetting);
		}

		Global.userData.country = gameObject.name;
		Singleton<DBHelper>.Instance.UpdateUser(Global.userData, pData.GetUUID().ToString());
	}
}
