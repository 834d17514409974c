/*
 * Copies the player's gems, item 0 count and stamina into shop labels every frame; any label left
 * unassigned is skipped.
 */
using static Data;
using UnityEngine;
using UnityEngine.UI;

public class ShopInformationUpdate : MonoBehaviour
{
	public UILabel gem;
	public UILabel solution;
	public UILabel stamina;
	public GameObject Infinity;
	
	void Start()
	{
		if(gem != null) gem.bitmapFont = Global.Fonts[Global.Language - 1];
		if(solution != null) solution.bitmapFont = Global.Fonts[Global.Language - 1];
		if(stamina != null) stamina.bitmapFont = Global.Fonts[Global.Language - 1];
	}
	
	void Update()
	{
		if(gem != null) gem.text = pData.GetCash().ToString();
		if(solution != null) solution.text = (pData.GetItemCount(0)).ToString();
		if(stamina != null)
		{
			// Either kind of infinite stamina swaps the number for the Infinity object, which is
			// only touched when the stamina label is assigned.
			if(pData.IsPermInfStamina() || pData.IsInfStamina())
			{
				Infinity.SetActive(true);
				stamina.gameObject.SetActive(false);
			}
			else
			{
				Infinity.SetActive(false);
				stamina.gameObject.SetActive(true);
				stamina.text = pData.GetStamina().ToString();
			}
		}
	}
}
