// Stand-in for Spine's Spine.Unity.SkeletonAnimation (the Spine runtime is not here).
using UnityEngine;

namespace Spine.Unity
{
    public class SkeletonAnimation : MonoBehaviour
    {
        private Spine.AnimationState m_state;
        private Skeleton m_skeleton;

        // Made on first use, so each copy of a prefab has its own.
        public Spine.AnimationState state
        {
            get
            {
                if (m_state == null)
                {
                    m_state = new Spine.AnimationState();
                }
                return m_state;
            }
        }

        public Skeleton skeleton
        {
            get
            {
                if (m_skeleton == null)
                {
                    m_skeleton = new Skeleton();
                }
                return m_skeleton;
            }
        }
    }
}
