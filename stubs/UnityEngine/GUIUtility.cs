// Stand-in for Unity's GUIUtility (UnityEngine): the system copy buffer, kept in memory.
namespace UnityEngine
{
    public static class GUIUtility
    {
        public static string systemCopyBuffer { get; set; } = "";
    }
}
