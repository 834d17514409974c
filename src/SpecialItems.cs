/*
 * Sets up the special-shop panel. Start registers the panel in a static field and gives every
 * label the current language's font and localized text. It then finds the three products in
 * Data.specialShop by product id and fills in their store prices. Both buy buttons pass the index
 * found for their product to PopupManager.BuySpecial, together with the open shop popup and this
 * panel. CheckItem then disables the buttons for products the player already owns. It is public,
 * so it can be run again to refresh them.
 */
using UnityEngine;

public class SpecialItems : MonoBehaviour
{
	/// <summary>
	/// Points at whichever instance most recently ran Start.
	/// </summary>
	public static SpecialItems special;
	public UILabel txt_Goods_Name;
	public UILabel txt_Goods_Name_2;
	public UILabel txt_Goods_Price;
	public UIButton Goods_BuyButton;
	public UILabel txt_PerfactPackage_Name;
	public UILabel txt_PerfactPackage_Frag_1;
	public UILabel txt_PerfactPackage_Frag_2;
	public UILabel txt_PerfactPackage_Price;
	public UIButton PerfactPackage_Button;
	public GameObject TextBox;
	public UILabel TextBox_Text;
	/// <summary>
	/// Product positions in Data.specialShop. They stay 0 if no product id matches, so a missing
	/// product falls back to entry 0.
	/// </summary>
	private int PerfactPakage;
	private int InfOndeDay;
	private int PackageOrigin;

	private void Start()
	{
		special = this;
		// Global.Language is one-based against Fonts, so language 1 uses Fonts[0].
		txt_Goods_Name.bitmapFont = Global.Fonts[Global.Language - 1];
		txt_Goods_Name_2.bitmapFont = Global.Fonts[Global.Language - 1];
		txt_Goods_Price.bitmapFont = Global.Fonts[Global.Language - 1];
		txt_PerfactPackage_Name.bitmapFont = Global.Fonts[Global.Language - 1];
		txt_PerfactPackage_Frag_1.bitmapFont = Global.Fonts[Global.Language - 1];
		txt_PerfactPackage_Frag_2.bitmapFont = Global.Fonts[Global.Language - 1];
		txt_PerfactPackage_Price.bitmapFont = Global.Fonts[Global.Language - 1];
		TextBox_Text.bitmapFont = Global.Fonts[Global.Language - 1];

		// Two-line labels join two localized entries with a newline.
		txt_Goods_Name.text = Global.Strings[13][3] + "\n" + Global.Strings[7][15];
		txt_Goods_Name_2.text = "+" + Global.Strings[13][1];
		txt_PerfactPackage_Name.text = Global.Strings[19][8];
		TextBox_Text.text = Global.Strings[19][9];
		txt_PerfactPackage_Frag_1.text = Global.Strings[13][3] + "\n" + Global.Strings[7][16];
		txt_PerfactPackage_Frag_2.text = Global.Strings[13][1];

		// Scans every entry. If an id appears twice, the last match wins.
		for (int i = 0; i < Data.specialShop.Count; i++)
		{
			if (Data.specialShop[i].pid == "stellarfox_item_infinity_energy_1day")
			{
				InfOndeDay = i;
			}
			else if (Data.specialShop[i].pid == "stellarfox_item_perfect_package_sale")
			{
				PerfactPakage = i;
			}
			else if (Data.specialShop[i].pid == "stellarfox_item_perfect_package")
			{
				PackageOrigin = i;
			}
		}

		txt_Goods_Price.text = Global.pUnityIAP.GetPriceTag(Data.specialShop[InfOndeDay].pid);
		// The package label shows the regular price on the first line and the sale price on the
		// second.
		txt_PerfactPackage_Price.text = Global.pUnityIAP.GetPriceTag(Data.specialShop[PackageOrigin].pid) + "\n" + Global.pUnityIAP.GetPriceTag(Data.specialShop[PerfactPakage].pid);

		EventDelegate.Add(Goods_BuyButton.onClick, () =>
		{
			// The popup is looked up by its clone name on each click, so an active object named
			// ShopPopup(Clone) must exist when the button is pressed.
			PopupManager.popupManager.BuySpecial(InfOndeDay, GameObject.Find("ShopPopup(Clone)").GetComponent<PopupInformation>(), this);
		});

		EventDelegate.Add(PerfactPackage_Button.onClick, () =>
		{
			PopupManager.popupManager.BuySpecial(PerfactPakage, GameObject.Find("ShopPopup(Clone)").GetComponent<PopupInformation>(), this);
		});

		CheckItem();
	}

	public void CheckItem()
	{
		// Owning either package or permanent energy disables the one-day energy button. Only
		// owning a package also disables the package button. For example, owning only permanent
		// energy disables just the energy button.
		if (Data.pData.SICheckPurchased("stellarfox_item_perfect_package") || Data.pData.SICheckPurchased("stellarfox_item_perfect_package_sale") || Data.pData.SICheckPurchased("stellarfox_item_infinity_energy_permanent"))
		{
			if (Data.pData.SICheckPurchased("stellarfox_item_perfect_package") || Data.pData.SICheckPurchased("stellarfox_item_perfect_package_sale"))
			{
				// The collider is turned off and all four sprite states are set to the disabled
				// sprite, so the button neither reacts nor changes look on hover or press.
				PerfactPackage_Button.enabled = false;
				PerfactPackage_Button.GetComponent<BoxCollider2D>().enabled = false;
				PerfactPackage_Button.GetComponent<UISprite>().spriteName = "Btn_ShopList_Disabled";
				PerfactPackage_Button.disabledSprite = "Btn_ShopList_Disabled";
				PerfactPackage_Button.hoverSprite = "Btn_ShopList_Disabled";
				PerfactPackage_Button.normalSprite = "Btn_ShopList_Disabled";
				PerfactPackage_Button.pressedSprite = "Btn_ShopList_Disabled";
				txt_PerfactPackage_Price.text = Global.Strings[7][12];
				// Found by name in the scene, and hidden once the package is owned.
				GameObject.Find("DiscountLine").SetActive(false);
			}
			Goods_BuyButton.enabled = false;
			Goods_BuyButton.GetComponent<BoxCollider2D>().enabled = false;
			Goods_BuyButton.GetComponent<UISprite>().spriteName = "Btn_ShopList_Disabled";
			Goods_BuyButton.disabledSprite = "Btn_ShopList_Disabled";
			Goods_BuyButton.hoverSprite = "Btn_ShopList_Disabled";
			Goods_BuyButton.normalSprite = "Btn_ShopList_Disabled";
			Goods_BuyButton.pressedSprite = "Btn_ShopList_Disabled";
			txt_Goods_Price.text = Global.Strings[7][18];
			TextBox.SetActive(false);
		}
		else if (Data.pData.SICheckPurchased("stellarfox_item_infinity_energy_1day"))
		{
			// With only the one-day energy owned, only its button is disabled. Its label keeps the
			// item name above the status text.
			Goods_BuyButton.enabled = false;
			Goods_BuyButton.GetComponent<BoxCollider2D>().enabled = false;
			Goods_BuyButton.GetComponent<UISprite>().spriteName = "Btn_ShopList_Disabled";
			Goods_BuyButton.disabledSprite = "Btn_ShopList_Disabled";
			Goods_BuyButton.hoverSprite = "Btn_ShopList_Disabled";
			Goods_BuyButton.normalSprite = "Btn_ShopList_Disabled";
			Goods_BuyButton.pressedSprite = "Btn_ShopList_Disabled";
			txt_Goods_Price.text = Global.Strings[13][3] + "\n" + Global.Strings[7][18];
		}
	}
}
