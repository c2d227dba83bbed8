// Stand-in for Spine's Spine.Unity.SkeletonAnimation (the Spine runtime is not here).
using UnityEngine;

namespace Spine.Unity
{
    public class SkeletonAnimation : MonoBehaviour
    {
        public readonly Spine.AnimationState state = new Spine.AnimationState();
        public readonly Skeleton skeleton = new Skeleton();
    }
}
