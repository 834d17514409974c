/*
 * Marks a fox skin in a scrolling list as current while it overlaps the object named
 * CenterCollider. Entering enlarges the skin, shows it at full colour and reports its number to
 * FoxRoom. Update dims any skin that isn't current every frame, and leaving shrinks the skin back.
 */
using UnityEngine;

public class SkinData : MonoBehaviour
{
	private FoxRoom foxRoom;
	public int SkinNum;
	public bool bSelling;
	public bool bSelected;
	private bool bCurrent;
	public MeshRenderer Fox;
	
	void Start()
	{
		foxRoom = GameObject.Find("FoxRoom").GetComponent<FoxRoom>();
	}
	
	void Update()
	{
		if(!bCurrent)
		{
			Fox.material.color = new Color(0.5f, 0.5f, 0.5f);
			// Skin 2 also has a particle child, whose start colour is dimmed and restored along
			// with the material.
			if(SkinNum == 2) transform.FindChild("Fox").transform.FindChild("Particle").GetComponent<ParticleSystem>().startColor = new Color(0.5f, 0.5f, 0.5f);
		}
	}

	void OnTriggerEnter2D ( Collider2D col ) 
	{
		if(col.gameObject.name == "CenterCollider")
		{
			bCurrent = true;
			
			GetComponent<TweenScale>().from = new Vector3(1, 1, 1);
			GetComponent<TweenScale>().to = new Vector3(1.3f, 1.3f, 1.3f);
			GetComponent<TweenScale>().ResetToBeginning();
			GetComponent<TweenScale>().enabled = true;
			CheckSkinData();

			Fox.material.color = new Color(1, 1, 1);
			if(SkinNum == 2) transform.FindChild("Fox").transform.FindChild("Particle").GetComponent<ParticleSystem>().startColor = new Color(1, 1, 1);
		}
	}

	void OnTriggerExit2D ( Collider2D col ) 
	{
		if(col.gameObject.name == "CenterCollider")
		{
			bCurrent = false;
			GetComponent<TweenScale>().from = new Vector3(1.3f, 1.3f, 1.3f);
			GetComponent<TweenScale>().to = new Vector3(1, 1, 1);
			GetComponent<TweenScale>().ResetToBeginning();
			GetComponent<TweenScale>().enabled = true;
		}
	}
	
	private void CheckSkinData()
	{
		FoxRoom.CurrentSkinNum = SkinNum;
		// Skin names start at entry 1 of string table 18, so skin 0 shows entry 1 and skin 2 shows
		// entry 3.
		foxRoom.SkinName.text = Global.Strings[18][1 + SkinNum];
		foxRoom.Buttons(SkinNum, bSelling);
	}
}
