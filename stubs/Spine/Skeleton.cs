// Stand-in for Spine's Spine.Skeleton (the Spine runtime is not here).
namespace Spine
{
    // Holds no bones or slots, so it is always in its setup pose.
    public class Skeleton
    {
        public void SetToSetupPose()
        {
        }
    }
}
