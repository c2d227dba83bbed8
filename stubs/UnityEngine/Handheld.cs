// Stand-in for Unity's UnityEngine.Handheld (the phone's vibrator is not here).
namespace UnityEngine
{
    // Writes to the log what the vibrator was asked for.
    public class Handheld
    {
        public static void Vibrate()
        {
            Debug.Log("Handheld.Vibrate");
        }
    }
}
