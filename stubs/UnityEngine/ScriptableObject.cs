// Stand-in for Unity's ScriptableObject (UnityEngine): a data asset, here only the base of Spine's SkeletonDataAsset.
namespace UnityEngine
{
    public class ScriptableObject : Object
    {
    }
}
