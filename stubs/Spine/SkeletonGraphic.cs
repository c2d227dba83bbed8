// Stand-in for Spine's Spine.Unity.SkeletonGraphic (the Spine runtime is not here).
using UnityEngine;

namespace Spine.Unity
{
    public class SkeletonGraphic : MonoBehaviour
    {
        public readonly Spine.AnimationState AnimationState = new Spine.AnimationState();
    }
}
