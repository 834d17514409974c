/*
 * Holds the references of a popup prefab (one script for every popup; each prefab fills the
 * fields it has). PopupManager and the scenes read them to fill texts and wire buttons.
 */
using UnityEngine;

/// <summary>
/// Each popup prefab carries this one component and fills in only the fields of its own popup in
/// the Inspector; every other reference stays unassigned, so code that reads a field belonging to a
/// different popup finds it empty.
/// </summary>
public class PopupInformation : MonoBehaviour
{
	// Common
	public UIButton btn_Yes;
	public UIButton btn_No;

	// ExitPopup
	public GameObject Exit_Ads;

	// Chapter notice
	public UILabel txt_ViewStory;
	public UILabel txt_StoryDescription;
	public GameObject Story;
	public UIButton btn_ViewStory;

	// LackStamina
	public UILabel LackStamina_Title;
	public UILabel LackStamina_Description_1;
	public UILabel LackStamina_Description_2;
	public UILabel LackStamina_Timer;
	public UILabel LackStamina_Text_Share;
	public UILabel LackStamina_Text_Like;
	public UILabel LackStamina_Text_Shop;
	public UILabel LackStamina_Text_AD;
	public UIButton LackStamina_btn_ShopInfinity;
	public UIButton LackStamina_btn_Share;
	public UIButton LackStamina_btn_Like;
	public UIButton LackStamina_btn_Shop;
	public UIButton LackStamina_btn_AD;
	/// <summary>
	/// A UIGrid arranges its children only when it repositions, so after LackStamina buttons are
	/// shown or hidden the grid must be repositioned for the remaining ones to close up.
	/// </summary>
	public UIGrid Lackstamina_Grid;

	// LinkAccountPopup
	public UILabel LinkAccount_txt_Description_1;
	public UILabel LinkAccount_txt_Description_2;
	public UILabel LinkAccount_txt_Yes;
	public UILabel LinkAccount_txt_No;
	public UIButton LinkAccount_btn_Yes;
	public UIButton LinkAccount_btn_No;

	// GetPopup: Items are gem, hint, stamina, ad-free, 1-day and permanent infinite stamina
	public UILabel txt_Item_Descript;
	public UILabel txt_Desript;
	public GameObject Item;
	public GameObject[] Items;
	/// <summary>
	/// The same holds for ItemGrid whenever entries of Items are switched on or off.
	/// </summary>
	public UIGrid ItemGrid;

	// SettingPopup
	public GameObject LikeFacebook;
	public GameObject ShareReward;
	public GameObject RestoreButton;
	public GameObject Restored;
	public GameObject[] SettingMenu;
	public UILabel[] SettingStrings;
	/// <summary>
	/// The 18 only sizes the array on a newly added component; Unity then loads the array saved on
	/// the prefab, so its length and entries come from the Inspector, and indexing past what the
	/// prefab holds goes out of range.
	/// </summary>
	public UILabel[] SettingStrings_2 = new UILabel[18];
	public UILabel Setting_txt_Title;
	public UILabel Setting_txt_ProfileID;
	public UILabel Setting_txt_UserInformation;
	public UILabel Setting_txt_Version;
	public UILabel Setting_txt_Language;
	public UILabel totalRetry;
	public UILabel totalGetStars;
	public UILabel totalPlayTime;
	public UILabel totalClearStage;
	public UILabel totalCreateMaps;
	public UILabel totalCustomMapStars;
	public UISprite CountryFlag;
	public UISprite LanguageCountryFlag;
	/// <summary>
	/// UserName is an input field, so the typed name is read from its value rather than from a
	/// label.
	/// </summary>
	public UIInput UserName;
	public UIButton[] Setting_btn_Languages;
	public UIButton ChangeCountry;
	public UIButton BGMButton;
	public UIButton SFXButton;
	public UIButton RecordingButton;
	public UIButton Setting_btn_Profile;
	public UIButton Setting_btn_Setting;
	public UIButton Setting_btn_Contact;
	public UIButton Setting_btn_Facebook;
	public UIButton Setting_btn_EveryPlay;
	public UIButton Setting_btn_Share;
	public UIButton Setting_btn_GooglePlay;
	public UIButton Setting_btn_Exit;
	public UIButton Setting_btn_LoginFacebook;
	public UIButton Setting_btn_ProfileBack;
	public UIButton Setting_btn_BGM;
	public UIButton Setting_btn_SFX;
	public UIButton Setting_btn_Record;
	public UIButton Setting_btn_Push;
	public UIButton Setting_btn_Language;
	public UIButton Setting_btn_LanguageClose;
	public UIButton Setting_btn_CountryClose;
	public UIButton Setting_btn_StoryClose;
	public UIButton Setting_btn_Quality_High;
	public UIButton Setting_btn_Quality_Medium;
	public UIButton Setting_btn_Quality_Low;
	public UIButton Setting_btn_SetUserName;
	public UIButton Setting_btn_Restore;
	public UIButton Setting_btn_Google;
	public UIButton Setting_btn_Credit;
	public UIButton Setting_btn_Prologue;
	public UIButton Setting_btn_OptionBack;
	public UIButton Setting_btn_ShareBack;
	public UIButton Setting_btn_ShareFacebook;
	public UIButton Setting_btn_ShareTwitter;
	public UIButton Setting_btn_ShareInstagram;
	public UIButton Setting_btn_ShareEtc;

	// ShopPopup
	public UIButton[] ShopTab;
	/// <summary>
	/// ShopTab and ShopMenu are separate arrays, and nothing here keeps their lengths or order
	/// matched, so code that uses one index for both relies on the prefab listing each tab at the
	/// same position as its menu.
	/// </summary>
	public GameObject[] ShopMenu;
	public UIButton Shop_btn_Exit;
	public UILabel Shop_txt_Title;
	public UILabel GemEA;
	public UILabel HintEA;
	public UILabel StaminaEA;
	/// <summary>
	/// Like the other label arrays, ShopStrings has no named slots; which text each index shows is
	/// set only by the order in which the prefab lists them.
	/// </summary>
	public UILabel[] ShopStrings;
	public GameObject[] ShopGemGoods;
	public GameObject GoodsPanel;
	public UIGrid ShopSolutionGrid;
	public UIGrid ShopStaminaGrid;
	public UIGrid ShopGemGrid;

	// StaminaPopup
	public UILabel[] StaminaStrings;
	public UIButton Stamina_btn_Refill;
	public UIButton Stamina_btn_WatchAd;
	public UIButton Stamina_btn_BuyInfinity;
	public UIButton Stamina_btn_Exit;

	// AreaLockPopup
	public UILabel[] AreaLockStrings;
	public UIButton Area_btn_Exit;
	public UIButton Area_btn_Confirm;

	// ShowADPopup
	public UILabel ShowAD_Title;
	public UILabel ShowAD_Description;
	public UILabel ShowAD_GetGem;
	public UILabel ShowAD_GetStamina;
	public UILabel ShowAD_ButtonText_Stamina;
	/// <summary>
	/// ShowAD_StaminaAD_Icon is a GameObject, so it is shown or hidden through SetActive rather
	/// than through a label or button.
	/// </summary>
	public GameObject ShowAD_StaminaAD_Icon;
	public UIButton ShowAD_StaminaADButton;
	public UIButton ShowAD_Help;
	public UIButton ShowAD_GemADButton;
	public UIButton ShowAD_ExitButton;

	// HintADPopup
	public UILabel HintAD_Title;
	public UILabel HintAD_Descript;
	public UIButton HintAD_btn_WatchAd;
}
