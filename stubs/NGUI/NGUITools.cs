// Stand-in for NGUI's NGUITools and NGUIText: the helpers and the label alignment the game uses.
using System.Collections.Generic;
using UnityEngine;

public static class NGUITools
{
    // Detaches the children at once and destroys them (at the end of the frame).
    public static void DestroyChildren(Transform t)
    {
        List<Transform> children = new List<Transform>();
        foreach (Transform child in t) children.Add(child);
        foreach (Transform child in children)
        {
            child.parent = null;
            Object.Destroy(child.gameObject);
        }
    }
}

public static class NGUIText
{
    public enum Alignment { Automatic, Left, Center, Right, Justified }
}
