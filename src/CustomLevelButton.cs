/*
 * One row of the custom map list (the customLevelbutton prefab). LevelManager fills it from the
 * map record and reads it back as the selected map (mapid, Favorite, URL).
 */
using UnityEngine;

public class CustomLevelButton : MonoBehaviour
{
	public GameObject CustomUI;
	public GameObject DailyUI;

	// daily map stars
	public UISprite[] Stars;
	// gold, silver, bronze, other
	public GameObject[] Ranking;

	public UILabel MapName;
	public UILabel Creator;
	public UILabel PlayTime;
	public UILabel Rating;
	public UILabel Like;
	public UILabel DisLike;
	public UISprite Country;

	public string mapid;
	public bool Favorite;
	// share link
	public string URL;
}
