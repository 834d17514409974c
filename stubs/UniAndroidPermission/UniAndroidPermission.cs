// Stand-in for the UniAndroidPermission plugin: every permission is granted.
using System;
using UnityEngine;

public enum AndroidPermission
{
    WRITE_EXTERNAL_STORAGE
}

public class UniAndroidPermission : MonoBehaviour
{
    public static bool IsPermitted(AndroidPermission permission) { return true; }

    /// <summary>
    /// Calls onAllow at once; no request dialog appears.
    /// </summary>
    public static void RequestPremission(AndroidPermission permission, Action onAllow = null, Action onDeny = null, Action onDenyAndNeverAskAgain = null)
    {
        onAllow?.Invoke();
    }
}
