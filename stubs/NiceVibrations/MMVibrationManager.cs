// Stand-in for MoreMountains.NiceVibrations.MMVibrationManager (the phone's vibrator is not here).
using UnityEngine;

namespace MoreMountains.NiceVibrations
{
    public enum HapticTypes
    {
        Selection,
        Success,
        Warning,
        Failure,
        LightImpact,
        MediumImpact,
        HeavyImpact,
    }

    // Writes to the log what the vibrator was asked for.
    public static class MMVibrationManager
    {
        public static void Vibrate()
        {
            Debug.Log("Vibrate");
        }

        public static void Haptic(HapticTypes type)
        {
            Debug.Log("Haptic " + type);
        }
    }
}
