/*
 * Script of the cracked brick (BrickCracked prefab). A Normal brick breaks on the first hit of
 * the fox (layer 10) or a clone (layer 8), a TwoTouchs brick on the second. A broken brick is
 * switched off; the level rebuild on restart places a new one.
 */
using UnityEngine;

public class BrickCrack : MonoBehaviour
{
	public enum Type { Normal, TwoTouchs }

	public Type type;

	int hits;

	public void setType(int t)
	{
		type = (Type)t;
		hits = (type == Type.TwoTouchs) ? 2 : 1;
	}

	void OnCollisionEnter2D(Collision2D col)
	{
		if (col.gameObject.layer == 10 || col.gameObject.layer == 8)
		{
			hits--;
			if (hits <= 0)
				gameObject.SetActive(false);
		}
	}
}
