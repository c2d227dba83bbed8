/*
 * Drives the game as a separate process through GameProcess.Run, with newline-separated scripts of
 * waits, clicks, slides, show, java answers and quit, and then checks the log it returns. Every
 * test goes through Run, which fails on any "Exception" or "not found" in the log. Tests then look
 * for fragments in a fixed order with InOrder, count them with Count, or check that they are
 * present or absent. The java lines feed the game the callbacks a phone SDK would send, and the
 * Java-prefixed constants are the calls the game is expected to log for each ad kind.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace JALMEDEX.Tests
{
    /// <summary>
    /// The game's calls to the phone (ads, exit, contact, vibration) answered through the example's
    /// java command as the phone's SDK would, and the colour test scripts of the game scene.
    /// </summary>
    public class PhoneTests
    {
        /// <summary>
        /// Prefix of every call the game logs to the Java side. The four ad constants below append
        /// an entry point, a JSON-like argument and a callback name, and they differ only in AdId,
        /// Ad_Type and callback.
        /// </summary>
        const string Java = "Java com.u3d.slingskiing.unityAndroid.Views.Unity1Android.";
        /// <summary>
        /// The java answers in the tests pass the matching Ad_Type as their first argument:
        /// FullAdvEventIsSuccess 2 for this open ad, DlgAdvEventEnd 4 for the video,
        /// CpAdvEventIsSuccess 1 for the insert ad and BannerAdvEventIsSuccess 3 for the banner.
        /// </summary>
        const string OpenAd = Java + "init(\"{\"AdId\":\"OPEN_AD_ID\", \"Ad_Type\":002, \"Ad_Location\":1}\", ImgCallBack)";
        /// <summary>
        /// The video ad is requested once the skier dies and again from the shop's video button, so
        /// it appears in every test built on Die.
        /// </summary>
        const string VideoAd = Java + "startPlayAdv(\"{\"AdId\":\"VIDEO_AD_ID\", \"Ad_Type\":004, \"Ad_Location\":1}\", VideoCallBack)";
        const string InsertAd = Java + "init(\"{\"AdId\":\"YOUR_AD_ID\", \"Ad_Type\":001, \"Ad_Location\":1}\", ImgCallBack)";
        const string BannerAd = Java + "init(\"{\"AdId\":\"BANNER_AD_ID\", \"Ad_Type\":003, \"Ad_Location\":1}\", ImgCallBack)";
        /// <summary>
        /// Log prefix of the revive button's text inside the settlement panel. Its presence in a
        /// show's output means the button is visible.
        /// </summary>
        const string Revive = "WndHud/Settlement/Button_JsAds/Text_Revive: ";
        // a run left to itself: the skier goes off the first curve and dies
        const string Die = "wait 3\nclick Button_Start\nwait 9\n";
        /// <summary>
        /// Leaves the settlement through Again, opens the shop and shows it, so the shop items'
        /// lock or buy texts reach the log before quit.
        /// </summary>
        const string Shop = "click Button_Again\nwait 1\nclick Button_Shop\nwait 0.5\nshow\nquit\n";

        /// <summary>
        /// Runs a script, optionally against a data directory so PlayerPrefs carry over between
        /// launches. The two asserts make a mistyped button or path fail the test instead of
        /// passing silently.
        /// </summary>
        static string Run(string commands, string dataDir = null)
        {
            string log = GameProcess.Run(commands, dataDir);
            Assert.DoesNotContain("Exception", log);
            Assert.DoesNotContain("not found", log);
            return log;
        }

        /// <summary>
        /// Each search starts just past the end of the previous match, so a fragment listed twice
        /// must occur twice. For example, the two OpenAd entries in the start test need two
        /// separate calls with the video preload in between.
        /// </summary>
        static void InOrder(string log, params string[] parts)
        {
            int at = 0;
            foreach (string part in parts)
            {
                int found = log.IndexOf(part, at, StringComparison.Ordinal);
                Assert.True(found >= 0, "missing in order: " + part);
                at = found + part.Length;
            }
        }

        static int Count(string log, string part)
        {
            // Escaping makes the dots and parentheses in a fragment match literally.
            return Regex.Matches(log, Regex.Escape(part)).Count;
        }

        [Fact]
        public void AtStartTheGameInitsTheSdksShowsPrivacyAndOpenAdsAndAnswersTheirCallbacks()
        {
            // Three seconds lets the start-up calls happen before the privacy and full-screen
            // answers are fed in.
            string log = Run("wait 3\njava iKnow\njava FullAdvEventIsSuccess 2 true\nquit\n");
            InOrder(log,
                Java + "initPer()",
                "Java com.example.vivo.UnityAndroid.initSdk()",
                Java + "Privacy_Dialog(PrivacyCallBack)",
                OpenAd,
                Java + "VideoPreLoad(\"{\"AdId\":\"VIDEO_AD_ID\", \"Ad_Type\":004, \"Ad_Location\":1}\")",
                OpenAd,
                "隐私声明我知道了回调",
                "全屏回调 callback onSuccess----------: 2");
        }

        [Fact]
        public void OnDeathTheVideoEndedWithSuccessKeepsTheReviveButtonAndReviving()
        {
            // Shows the settlement, answers the video as watched to the end, shows again, clicks
            // revive and shows a third time.
            string log = Run(Die + "show\njava DlgAdvEventEnd 4 true\nshow\nclick Button_JsAds\nwait 0.5\nshow\nquit\n");
            // Revive listed twice means the button is still there in the show after the success
            // callback.
            InOrder(log, VideoAd, Revive, "ENTER callback onSuccess---------: 4True", Revive);
            // watched from a death, the video pays nothing; revived, the settlement is gone
            string[] diamonds = Regex.Matches(log, "WndHud/Text_Diamond: .*").Select(m => m.Value).ToArray();
            // The first two HUD diamond texts come from the shows before and after the video's
            // callback. Being equal, they show that no diamonds were added.
            Assert.Equal(diamonds[0], diamonds[1]);
            // The last "camera:" starts the output of the show taken after the revive click.
            Assert.DoesNotContain(Revive, log.Substring(log.LastIndexOf("camera:")));
        }

        [Fact]
        public void OnDeathAVideoThatFailsToStartShowsTheInsertAdAndHidesTheReviveButton()
        {
            // A second argument of 0 is the failed start. The insert ad is then answered with its
            // own success callback.
            string log = Run(Die + "java DlgAdvEventIsSuccess 4 0\nshow\njava CpAdvEventIsSuccess 1 true\nquit\n");
            // The insert ad is logged before the show's "camera:" line, so it follows the failed
            // start directly.
            InOrder(log, VideoAd, "Dev--视频数据获取回调", InsertAd, "camera:", "插屏回调 callback onSuccess---------: 1True");
            Assert.DoesNotContain(Revive, log);
        }

        [Theory]
        [InlineData("java DlgAdvEventIsSuccess 4 1\n")]   // started: nothing to do
        [InlineData("java DlgAdvEventEnd 4 false\n")]     // not watched to the end: no reward
        public void OnDeathAVideoThatStartsOrIsNotWatchedLeavesTheSettlementAsItIs(string answer)
        {
            string log = Run(Die + answer + "show\nquit\n");
            Assert.DoesNotContain(InsertAd, log);
            Assert.Contains(Revive, log);
            // Neither answer may produce a successful end-of-video callback.
            Assert.DoesNotContain("onSuccess---------: 4True", log);
        }

        [Fact]
        public void AVideoEndedWithSuccessAfterAFailedStartShowsTheReviveButtonAgain()
        {
            // The failed start hides the button and the later successful end brings it back before
            // the show.
            string log = Run(Die + "java DlgAdvEventIsSuccess 4 0\njava DlgAdvEventEnd 4 true\nshow\nquit\n");
            Assert.Contains(Revive, log);
        }

        [Fact]
        public void TheShopsVideoPays100DiamondsOnceAndOnlyWhenWatched()
        {
            // Clicks the shop's own video button, then answers it as not finished, finished, and
            // finished again, with a show after each.
            string log = Run("wait 3\nclick Button_Shop\nwait 0.5\nclick WndShop/Button_JsAds\njava DlgAdvEventEnd 4 false\nshow\n"
                + "java DlgAdvEventEnd 4 true\nshow\njava DlgAdvEventEnd 4 true\nshow\nquit\n");
            // 0 after the unfinished video, 100 after the first finished one, and still 100 after
            // the repeat, so a second end callback pays nothing more.
            InOrder(log, VideoAd, "WndShop/Text_Diamond: 0", "WndShop/Text_Diamond: 100", "WndShop/Text_Diamond: 100");
            // The HUD's diamond text reflects the same total as the shop's.
            Assert.Contains("WndHud/Text_Diamond: 100", log);
        }

        [Fact]
        public void ThreeWatchedVideosUnlockTheShopItemPaidInAdsAndItStaysUnlockedOnTheNextLaunch()
        {
            // Both launches share this fresh directory, so the watch count saved by the first is
            // read by the second.
            string dir = GameProcess.NewDataDir();
            string watch = "java DlgAdvEventEnd 4 true\n";
            // Two watched videos after a death still leave the third shop item behind its lock,
            // whose text reads X3.
            string log = Run(Die + watch + watch + Shop, dir);
            Assert.Contains("Shop-3/Image_Lock/Text_LockConsume: X3", log);
            // A single further watch on the second launch unlocks it, which only happens if the
            // first two were kept.
            log = Run(Die + watch + Shop, dir);
            Assert.Contains("Shop-3/Button_Buy/Text_BuyConsume: ", log);
            Assert.DoesNotContain("Shop-3/Image_Lock", log);
        }

        [Fact]
        public void AgainAfterDeathShowsTheBannerAd()
        {
            // Again is clicked from the settlement and the banner's success is answered
            // afterwards.
            string log = Run(Die + "click Button_Again\njava BannerAdvEventIsSuccess 3 true\nquit\n");
            InOrder(log, VideoAd, "again", BannerAd, "横幅回调 callback onSuccess---------: 3True");
        }

        [Fact]
        public void ExitGoesThroughTheVivoSdkAndItsAnswerEndsTheGame()
        {
            // Show after the exit answer would log "camera:" if the game were still running.
            string log = Run("wait 3\nclick Button_Exit\njava ExtGame\nshow\nquit\n");
            InOrder(log, "Java com.example.vivo.UnityAndroid.Exit(ExtGameCallBack)", "退出  onSuccess");
            Assert.DoesNotContain("camera:", log);
        }

        [Fact]
        public void ContactCallsTheSdk()
        {
            // Button_Kefu is the contact button.
            string log = Run("wait 3\nclick Button_Kefu\nquit\n");
            Assert.Contains(Java + "ContactUs()", log);
        }

        [Fact]
        public void TheTestButtonsAskTheVibratorForEachKind()
        {
            // Builds "click Button_1" through "click Button_9", one per line, matching the nine
            // vibration kinds expected below in the same order.
            string buttons = string.Concat(Enumerable.Range(1, 9).Select(i => "click Button_" + i + "\n"));
            string log = Run("wait 3\n" + buttons + "quit\n");
            InOrder(log, "Vibrate", "Haptic Selection", "Haptic Success", "Haptic Warning", "Haptic Failure",
                "Haptic LightImpact", "Haptic MediumImpact", "Haptic HeavyImpact", "Handheld.Vibrate");
        }

        [Fact]
        public void TheRunShakesThePhoneUnlessShockIsSwitchedOff()
        {
            // An untouched run that dies logs at least one vibration.
            Assert.True(Count(Run(Die + "quit\n"), "Handheld.Vibrate") > 0);
            // Switching shock off before starting leaves no vibration anywhere in the log,
            // including the click itself.
            Assert.Equal(0, Count(Run("wait 3\nclick Button_SetShock\n" + Die + "quit\n"), "Handheld.Vibrate"));
        }

        [Fact]
        public void TheColourButtonsStepTheSurfaceColoursRoundAndTheCameraFollows()
        {
            // Shows at start, partway through the step back (0.3 s), after it has settled, and
            // after each of two steps forward.
            string log = Run("wait 3\nshow\nclick Button_PreColor\nwait 0.3\nshow\nwait 0.5\nshow\n"
                + "click Button_NextColor\nwait 1\nshow\nclick Button_NextColor\nwait 1\nshow\nquit\n");
            // "background" is the camera's background colour as printed by show. The last fragment
            // is the colour that follows colour 0.
            InOrder(log,
                "background (0.55, 0.8, 0.95)",   // colour 0 at start
                "background (0.64, 0.71, 0.95)",  // half way to colour 4
                "background (0.75, 0.6, 0.95)",   // before 0 comes 4
                "background (0.55, 0.8, 0.95)",   // after 4 comes 0
                "background (0.6, 0.9, 0.6)");
        }

        [Fact]
        public void TheFeverSliderBlendsTheLandscapeAndItsEndsSwapTheSkiersTexture()
        {
            // Sets the fever slider to 1, then 0.5, then 0, showing after each.
            string log = Run("wait 3\nslide Slider_Fever 1\nshow\nslide Slider_Fever 0.5\nshow\nslide Slider_Fever 0\nshow\nquit\n");
            // At 0.5 the land colour is halfway between the ends: (0.52 + 1) / 2 = 0.76. The
            // texture stays Fever1 until the slider reaches 0.
            InOrder(log,
                "Land: colour (0.52, 0.52, 0.52)", "Spine: texture Fever1",
                "Land: colour (0.76, 0.76, 0.76)", "Spine: texture Fever1",
                "Land: colour (1, 1, 1)", "Spine: texture Skin1");
        }
    }
}
