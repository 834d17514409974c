/*
 * The skin-obtained popup (Prefabs/Popups/GetSkin); PopupManager.BuySkin fills it. Fox holds
 * one picture per skin, index skin - 1.
 */
using UnityEngine;

public class GetSkinPopup : MonoBehaviour
{
	public UILabel txt_Title;
	public UILabel txt_Descript;
	public GameObject[] Fox;
	public UIButton btn_Yes;
}
