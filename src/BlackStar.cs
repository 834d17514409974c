/*
 * Script of the black star (DeathStar prefab). GameEngine.PlaceObject sets its type; the fox is
 * killed by the child named "BlackStar" (Player).
 */
using UnityEngine;

public class BlackStar : MonoBehaviour
{
	public enum Type { Single }

	public Type type;

	public void setType(int t)
	{
		type = (Type)t;
	}
}
