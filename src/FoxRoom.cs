/*
 * The skins scene. The skin in the middle of the carousel (SkinData) sets CurrentSkinNum and the
 * name label and asks Buttons to offer Select (owned or free skins) or Buy (skins for sale).
 * Exit returns to the scene FoxRoom was opened from.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class FoxRoom : MonoBehaviour
{
	public static int CurrentSkinNum;

	public UILabel SkinName;

	public UIButton btn_Select;
	public UIButton btn_Buy;
	public UIButton btn_Exit;

	// Data.SaveAll registers the skins for sale at 300 gems
	const int SkinPrice = 300;

	bool bCurrentSelling;

	void Start()
	{
		SkinName.bitmapFont = Global.Fonts[Global.Language - 1];

		EventDelegate.Add(btn_Select.onClick, delegate
		{
			Select();
		});
		EventDelegate.Add(btn_Buy.onClick, delegate
		{
			Buy();
		});
		EventDelegate.Add(btn_Exit.onClick, delegate
		{
			Exit();
		});
	}

	public void Buttons(int skinNum, bool bSelling)
	{
		bCurrentSelling = bSelling;
		bool bOwned = !bSelling || Data.pData.isSkinPurchased(skinNum);

		btn_Buy.gameObject.SetActive(!bOwned);
		btn_Select.gameObject.SetActive(bOwned);
		// the skin in use cannot be selected again
		btn_Select.isEnabled = skinNum != Global.nSelectedSkin;
	}

	public void Select()
	{
		// a skin for sale must be bought first
		if (bCurrentSelling && !Data.pData.isSkinPurchased(CurrentSkinNum))
			return;

		Global.nSelectedSkin = CurrentSkinNum;
		Data.SelectSkin();
		Buttons(CurrentSkinNum, bCurrentSelling);
	}

	public void Buy()
	{
		// only a skin for sale that is not owned yet
		if (!bCurrentSelling || Data.pData.isSkinPurchased(CurrentSkinNum))
			return;

		if (Data.pData.GetCash() >= SkinPrice)
		{
			Data.pData.UseCash(SkinPrice);
			Data.BuySkin(CurrentSkinNum);
			PopupManager.popupManager.BuySkin(CurrentSkinNum);
			Buttons(CurrentSkinNum, bCurrentSelling);
		}
		else
		{
			PopupManager.popupManager.GemInfficientPopup();
		}
	}

	public void Exit()
	{
		Global.mainState = MainState.FromLevel;
		SceneManager.LoadScene(Global.nPreviousScene);
	}
}
