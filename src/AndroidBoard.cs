/*
 * Two IBoard clipboard implementations: EditorBoard reads and writes Unity's system copy buffer,
 * while AndroidBoard passes the same calls to static setText and getText methods of a Java
 * clipboard class.
 */
using System;
using UnityEngine;

class EditorBoard : IBoard
{

    public void SetText(String str)
    {
        GUIUtility.systemCopyBuffer = str;
    }

    public String GetText()
    {
        return GUIUtility.systemCopyBuffer;
    }
}

class AndroidBoard : IBoard
{
    AndroidJavaClass cb = new AndroidJavaClass("jp.ne.donuts.uniclipboard.Clipboard");

    public void SetText(String str)
    {
		Debug.Log ("Set Text At AndroidBoard: " + str);
        cb.CallStatic("setText", str);
    }

    public String GetText()
    {
        return cb.CallStatic<String>("getText");
    }
}
