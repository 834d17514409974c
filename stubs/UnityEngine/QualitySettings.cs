// Stand-in for Unity's QualitySettings (UnityEngine): keeps the chosen quality level.
namespace UnityEngine
{
    public static class QualitySettings
    {
        static int level;

        public static void SetQualityLevel(int index) { level = index; }
    }
}
