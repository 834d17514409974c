// Stand-in for spine-unity (namespace Spine.Unity): SkeletonAnimation with its skeleton and animation state,
// advanced each frame by game time; the skeleton data asset is a blank asset.
using UnityEngine;

namespace Spine.Unity
{
    public interface ISkeletonAnimation
    {
    }

    public interface IAnimationStateComponent
    {
        AnimationState AnimationState { get; }
    }

    public class SkeletonDataAsset : ScriptableObject
    {
        public void Clear() { }
    }

    public class SkeletonRenderer : MonoBehaviour
    {
        public SkeletonDataAsset skeletonDataAsset;
        public Skeleton skeleton;

        protected void Awake() { Initialize(true); }

        // Builds the skeleton (again when overwrite).
        public virtual void Initialize(bool overwrite)
        {
            if (skeleton != null && !overwrite) return;
            skeleton = new Skeleton();
        }
    }

    public class SkeletonAnimation : SkeletonRenderer, ISkeletonAnimation, IAnimationStateComponent
    {
        public AnimationState state;

        public AnimationState AnimationState { get { return state; } }

        // The animation playing on track 0.
        public string AnimationName { get { return state != null ? state.Current(0) : null; } }

        public override void Initialize(bool overwrite)
        {
            if (skeleton != null && !overwrite) return;
            base.Initialize(overwrite);
            state = new AnimationState();
        }

        void Update()
        {
            if (state != null) state.Update(Time.deltaTime);
        }
    }
}
