// Stand-in for Spine's Spine.Unity.SkeletonGraphic (the Spine runtime is not here).
using UnityEngine;

namespace Spine.Unity
{
    public class SkeletonGraphic : MonoBehaviour
    {
        private Spine.AnimationState m_state;

        // Made on first use, so each copy of a prefab has its own.
        public Spine.AnimationState AnimationState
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
    }
}
