/*
 * Named values for the game's int state: the Main tabs (Global.LevelType), chapter indexes,
 * Global.mainState on entering Main, and the map difficulty.
 */

// Global.LevelType
public static class MAIN
{
    public const int ADVENTURE = 0;
    public const int CHALLENGE = 1;
    public const int MAPEDITOR = 2;
}

public static class CHAPTER
{
    public const int FIRST = 0;     // array index
    public const int chapter1 = 1;  // 1-based, as Global.selectedChapter
    public const int chapter4 = 4;
}

// Global.mainState: how Main opens
public static class MainState
{
    public const int FromLevel = 1;
    public const int FoxRoom = 4;
    public const int Editor = 5;
}

public enum Screens
{
    StageSelect = 1
}

public static class eMainState
{
    public const int MAIN_LOGO = 0;
}

// Global.nMapEditorDifficulty
public enum GameDifficulty
{
    Easy,
    Normal,
    Hard
}
