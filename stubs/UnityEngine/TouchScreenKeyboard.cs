// Stand-in for Unity's TouchScreenKeyboard (UnityEngine): only declared by the game, never opened.
namespace UnityEngine
{
    public class TouchScreenKeyboard
    {
    }
}
