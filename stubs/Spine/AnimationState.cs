// Stand-in for Spine's Spine.AnimationState (the Spine runtime is not here).
using System.Collections.Generic;

namespace Spine
{
    // Keeps the animation set on each track (nothing is drawn).
    public class AnimationState
    {
        private readonly Dictionary<int, string> m_tracks = new Dictionary<int, string>();

        public void SetAnimation(int trackIndex, string animationName, bool loop)
        {
            m_tracks[trackIndex] = animationName;
        }

        public void ClearTracks()
        {
            m_tracks.Clear();
        }
    }
}
