/*
 * On click, stores this object's name in Global.btnname and then calls ToggleEditObject on
 * MapEditor.mapEditor, so the name is already set when that call runs.
 */
using UnityEngine;

public class MapeditorObjectSelect : MonoBehaviour {
	void OnClick()
	{
		Global.btnname = gameObject.name;
		MapEditor.mapEditor.ToggleEditObject();
	}
}
