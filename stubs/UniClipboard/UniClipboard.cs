// Stand-in for the UniClipboard plugin's IBoard and UniClipboard; the boards themselves are the game's
// src/AndroidBoard.cs (EditorBoard here, AndroidBoard only in an Android build).
public interface IBoard
{
    void SetText(string str);
    string GetText();
}

public class UniClipboard
{
    static IBoard _board;

    static IBoard board
    {
        get
        {
            if (_board == null)
            {
#if UNITY_ANDROID && !UNITY_EDITOR
                _board = new AndroidBoard();
#else
                _board = new EditorBoard();
#endif
            }
            return _board;
        }
    }

    public static void SetText(string str) { board.SetText(str); }

    public static string GetText() { return board.GetText(); }
}
