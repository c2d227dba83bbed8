// Stand-in for Spine's Spine.AnimationState (the Spine runtime is not here).
namespace Spine
{
    // Nothing is animated or drawn, so the tracks are not kept.
    public class AnimationState
    {
        public void SetAnimation(int trackIndex, string animationName, bool loop)
        {
        }

        public void ClearTracks()
        {
        }
    }
}
