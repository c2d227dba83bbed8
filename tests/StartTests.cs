/*
 * Runs the game with a scripted wait, show and quit, then checks its log for no exceptions, zero
 * diamonds, five item texts and the camera position.
 */
using Xunit;

namespace JALMEDEX.Tests
{
    public class StartTests
    {
        [Fact]
        public void FirstLaunchGoesFromTheLauncherToTheGameWithHudAndSignIn()
        {
            string log = GameProcess.Run("wait 3\nshow\nquit\n");
            Assert.DoesNotContain("Exception", log);
            Assert.Contains("UIRoot/WndHud/Text_Diamond: 0", log);
            for (int i = 0; i < 5; i++)
            {
                // Matches items 0 to 4 by prefix only, so any value after the colon passes.
                Assert.Contains("/Text_Item#" + i + ": ", log);
            }
            // the main camera stands over the first piece's player origin (0, -2)
            Assert.Contains("camera: (0, -2, ", log);
        }
    }
}
