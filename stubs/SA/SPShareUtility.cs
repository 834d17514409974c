// Stand-in for Stan's Assets sharing (SPShareUtility, SPInstagram; namespaces SA.Common.Pattern and
// SA.IOSNative.Social, imported but unused): each share is logged and kept in SPShareUtility.shared.
using System.Collections.Generic;
using UnityEngine;

namespace SA.Common.Pattern { }

namespace SA.IOSNative.Social { }

public static class SPShareUtility
{
    public static List<string> shared = new List<string>();

    internal static void Record(string entry)
    {
        shared.Add(entry);
        Debug.Log("Share: " + entry);
    }

    public static void FacebookShare(string message, Texture2D image = null) { Record("facebook: " + message); }

    public static void TwitterShare(string status, Texture2D texture = null) { Record("twitter: " + status); }

    public static void ShareMedia(string caption, string message, Texture2D texture = null) { Record("media: " + caption + ": " + message); }
}

// Reached as Singleton<SPInstagram>.Instance (the game's own Singleton<T>).
public class SPInstagram : Singleton<SPInstagram>
{
    public void Share(Texture2D image, string message) { SPShareUtility.Record("instagram: " + message); }
}
