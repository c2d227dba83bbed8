/*
 * Checks the ad scene in two ways. AdTests starts the example program in its own process with the
 * ads argument, feeds it a command script and asserts on the returned log text, where monitor
 * requests and Java calls appear as the text Monitor builds. AdSceneTests lays the scene out
 * inside the test process and sends its HTTP traffic to one shared in-process AdServer through
 * http_proxy. It advances frames through StandIn.Host and inspects panels, sprites and recorded
 * AndroidJavaObject calls directly. Each scene test starts with NewScene, which resets the host
 * and the recorded calls before it sets the server mode and lays out the scene.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using AdvancePackage;
using StandIn;
using UnityEngine;
using Xunit;

namespace JALMEDEX.Tests
{
    /// <summary>
    /// The ad SDK's jobs, played in the example's ads scene as its user would
    /// </summary>
    public class AdTests
    {
        private const string Java = "Java u3d.u3dsupport.";
        private const string Server = "http://ad-server.example";

        /// <summary>
        /// Every script gets a short wait first and quit last. GameProcess.Run reads standard
        /// output and error to the end, so the string returned holds the run's whole log.
        /// </summary>
        private static string Ads(string commands)
        {
            return GameProcess.Run("wait 0.3\n" + commands + "quit\n", null, "ads");
        }

        private static string Monitor(string eventName, string slot)
        {
            return Java + "AdvAndroidHelper.doHttp(\"" + Server + "/monitor/" + eventName + "?slot=" + slot + "\", \"GET\"";
        }

        [Fact]
        public void OpenAdCountsDownAndClosesAfterTheConfiguredSeconds()
        {
            string log = Ads("ad open\nwait 1.5\nshow\nwait 5\nshow\n");
            Assert.DoesNotContain("Exception", log);
            Assert.Contains("ad open success: True", log);
            Assert.Contains(Monitor("imp", "slot_open"), log);
            // adv_cfg gives 5 seconds; about one has gone by at the first show, all of them at the second
            Assert.Matches("Button_OpenClose/Text: [45]s ", log);
            // The label turns up in exactly one show: by the second show the countdown has ended
            // and the button no longer appears in the log.
            Assert.Single(Regex.Matches(log, "Button_OpenClose/Text"));
        }

        [Theory]
        [InlineData("open", "Image_OpenAd")]
        [InlineData("banner", "Image_BannerAd")]
        [InlineData("insert", "Image_InsertAd")]
        [InlineData("infostream", "Image_InfostreamAd")]
        public void ImageAdIsShownAndPressingItSendsClicksAndOpensTheTarget(string type, string image)
        {
            // Each row pairs an ad type with the image its panel shows, and the press goes to that
            // image. The slot in the monitor and landing URLs is slot_ plus the type, e.g. banner
            // gives slot_banner.
            string log = Ads("ad " + type + "\nwait 1.5\npress " + image + "\n");
            Assert.DoesNotContain("Exception", log);
            // A press on a path that resolves to nothing logs "not found", so this proves the
            // image object was there to press.
            Assert.DoesNotContain("not found", log);
            Assert.Contains("ad " + type + " success: True", log);
            Assert.Contains(Monitor("imp", "slot_" + type), log);
            Assert.Contains(Monitor("click", "slot_" + type), log);
            Assert.Contains(Java + "Unity2Android.loadWebView(\"" + Server + "/landing?slot=slot_" + type + "\"", log);
        }

        [Fact]
        public void VideoAdPlaysCountsDownAndEndsOnItsEndPage()
        {
            string log = Ads("ad video\nwait 2\nshow\nwait 3.5\nshow\npress Image_EndCover\n");
            Assert.DoesNotContain("Exception", log);
            Assert.Contains("VideoPlayer plays " + Server + "/assets/ad.mp4", log);
            Assert.Contains("ad video success: True", log);
            // A single digit from 1 to 3 right before the line end; \r? accepts either newline
            // convention.
            Assert.Matches("Button_VideoCloseVer/Text: [1-3]\r?\n", log);
            foreach (string monitor in new[] { "imp", "play", "trace", "play_end" })
            {
                Assert.Contains(Monitor(monitor, "slot_video"), log);
            }
            Assert.Contains("ad video ended, auto: True", log);
            Assert.Contains("EndExtPage/Root/Text_EndTitle: Ad slot_video", log);
            Assert.Contains(Monitor("click", "slot_video"), log);
            // The video's landing page goes through loadWebViewNew, while the image ads above use
            // loadWebView.
            Assert.Contains(Java + "AdvAndroidHelper.loadWebViewNew(\"" + Server + "/landing?slot=slot_video\"", log);
        }

        [Fact]
        public void BrowserCallsLoadAndRunOnTheWebView()
        {
            string log = Ads("ad browser\nwait 0.2\nad html\nwait 0.2\nad js\nwait 0.2\n");
            Assert.DoesNotContain("Exception", log);
            // Carriage returns are dropped, so the three-line expectation matches with either
            // newline convention. The page start and finish lines must directly follow the load
            // line.
            Assert.Contains("UniWebView loads http://ad-server.example/landing\npage start ...\npage finished ...", log.Replace("\r", ""));
            Assert.Contains("UniWebView loads HTML at ", log);
            Assert.Contains("UniWebView adds JavaScript : document.title", log);
        }
    }

    /// <summary>
    /// What the log can't show (images, places, closed views) and the failed answers, with the ad
    /// server in this process; HttpClient reads the proxy setting once, so one server serves them all
    /// </summary>
    [Collection("Engine")]
    public class AdSceneTests
    {
        /// <summary>
        /// Started once by the static initializer, before any test of the class runs; tests change
        /// only its Mode.
        /// </summary>
        private static readonly AdServer sm_server = StartServer();

        private static AdServer StartServer()
        {
            AdServer server = new AdServer();
            Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:" + server.Start());
            return server;
        }

        private static FenroVioAdvSystem NewScene(AdServer.AnswerMode mode)
        {
            // Order matters. The host and the recorded Java calls are cleared first, and the mode
            // is set before the scene is laid out and its first frame runs, so no request from
            // this scene sees the previous test's mode.
            StandIn.Host.Reset();
            AndroidJavaObject.Calls.Clear();
            sm_server.Mode = mode;
            Scenes.LayOutAds();
            StandIn.Host.Frame(Scenes.FrameTime);
            return FenroVioAdvSystem.Instance;
        }

        // Runs frames until done (answers come in real time), then a few more
        private static void RunUntil(Func<bool> done)
        {
            // At most 300 frames with 10 ms sleeps, about 3 s of waiting. RunUntil does not fail
            // on a timeout itself; the caller's asserts do.
            for (int i = 0; i < 300 && !done(); i++)
            {
                StandIn.Host.Frame(Scenes.FrameTime);
                Thread.Sleep(10);
            }
            // The extra frames let late work after done, such as a second callback, show up before
            // the caller asserts.
            for (int i = 0; i < 5; i++)
            {
                StandIn.Host.Frame(Scenes.FrameTime);
            }
        }

        private static bool Play(FenroVioAdvSystem ads, AdvDef.AdvType type)
        {
            List<bool> results = new List<bool>();
            ads.startPlayAdv(type, (ok) => results.Add(ok));
            RunUntil(() => results.Count > 0);
            // Single also proves the callback did not fire twice, even after the extra frames.
            Assert.Single(results);
            return results[0];
        }

        [Fact]
        public void OpenShowsTheServedImageAndTheBannerSitsAtTheConfiguredEdge()
        {
            FenroVioAdvSystem ads = NewScene(AdServer.AnswerMode.Normal);
            Assert.True(Play(ads, AdvDef.AdvType.e_open));
            Assert.True(ads.m_openPanel.m_panelImg.gameObject.activeInHierarchy);
            Assert.Equal(AdServer.ImageWidth, ads.m_openPanel.m_panelImg.sprite.texture.width);

            Assert.True(Play(ads, AdvDef.AdvType.e_banner));
            // m_showPosType 1 is the bottom: the 200 high banner lies on the lower edge of the 1920 high panel
            Assert.Equal(AdvDef.BannerShowPosType.e_bottom, (AdvDef.BannerShowPosType)ads.getAdgCfg().m_cfg_banner.m_showPosType);
            // -860 is -1920/2 + 200/2, the banner's centre measured against the panel's centre,
            // compared to 3 decimal places.
            Assert.Equal(-860f, ads.m_bannerPanel.m_panelImg.transform.localPosition.y, 3);
            Assert.True(ads.m_bannerPanel.m_panelImg.gameObject.activeInHierarchy);
        }

        [Fact]
        public void PressingAnAdWithADeepLinkHandsTheLinkOverInsteadOfTheBrowser()
        {
            FenroVioAdvSystem ads = NewScene(AdServer.AnswerMode.Normal);
            Assert.True(Play(ads, AdvDef.AdvType.e_insert));
            // The first served ad's material is edited after the ad is shown, so the test relies
            // on the press reading these fields at the moment it happens.
            AdvDef.native_material ad = ads.m_insertPanel.att_advRes.ad_data[0].native_material;
            ad.deep_link = "shop://item/7";
            ad.deep_link_monitor_url = new List<string> { "http://ad-server.example/dl/a", "http://ad-server.example/dl/b" };
            // Cleared so that only the calls caused by the press below are examined.
            AndroidJavaObject.Calls.Clear();
            Assert.True(StandIn.Host.Press(ads.m_insertPanel.m_panelImg.gameObject));
            AndroidJavaObject.JavaCall call = Assert.Single(AndroidJavaObject.Calls, c => c.Method == "deepLinkReq");
            // The monitor URLs arrive joined by ';' and the fourth argument is empty; Take(4)
            // ignores any later arguments.
            Assert.Equal(new object[] { "shop://item/7", ad.target_url, "http://ad-server.example/dl/a;http://ad-server.example/dl/b", "" }, call.Args.Take(4));
            Assert.DoesNotContain(AndroidJavaObject.Calls, c => c.Method == "loadWebView");
            // The click monitor is still requested alongside the deep link.
            Assert.Contains(AndroidJavaObject.Calls, c => c.Method == "doHttp" && (string)c.Args[0] == ad.click_monitor_url[0]);
        }

        [Theory]
        [InlineData(AdvDef.AdvType.e_open)]
        [InlineData(AdvDef.AdvType.e_banner)]
        [InlineData(AdvDef.AdvType.e_insert)]
        [InlineData(AdvDef.AdvType.e_infostream)]
        public void PressingAnAdWithNoClickMonitorsStillOpensItsTarget(AdvDef.AdvType type)
        {
            FenroVioAdvSystem ads = NewScene(AdServer.AnswerMode.Normal);
            Assert.True(Play(ads, type));
            // (int)type - 1 indexes this array, so e_open to e_infostream must have the values 1
            // to 4, in this order.
            AdvPanelBase panel = new AdvPanelBase[] { ads.m_openPanel, ads.m_bannerPanel, ads.m_insertPanel, ads.m_infostreamPanel }[(int)type - 1];
            AdvDef.native_material ad = panel.att_advRes.ad_data[0].native_material;
            // With the click monitor list emptied, the press must still lead to exactly one
            // loadWebView call, carrying the target URL.
            ad.click_monitor_url.Clear();
            AndroidJavaObject.Calls.Clear();
            Assert.True(StandIn.Host.Press(panel.m_panelImg.gameObject));
            AndroidJavaObject.JavaCall call = Assert.Single(AndroidJavaObject.Calls, c => c.Method == "loadWebView");
            Assert.Equal(ad.target_url, call.Args[0]);
        }

        [Theory]
        [InlineData("/assets/none.png")]   // status 404
        [InlineData("/api/ip.php")]        // text, not an image
        public void AnImageThatDoesNotLoadIsReportedAsFailed(string path)
        {
            FenroVioAdvSystem ads = NewScene(AdServer.AnswerMode.Normal);
            List<bool> results = new List<bool>();
            // Calls the image loader directly with an empty second argument; the callback's first
            // argument is the success flag.
            ads.getUrlImage("http://ad-server.example" + path, "", (ok, sp, url) => results.Add(ok));
            RunUntil(() => results.Count > 0);
            // Exactly one answer, and it is false: neither a 404 nor a body that is not an image
            // may report success or call back twice.
            Assert.Equal(new[] { false }, results);
        }

        [Fact]
        public void EachBrowserCallClosesTheViewBeforeIt()
        {
            FenroVioAdvSystem ads = NewScene(AdServer.AnswerMode.Normal);
            RectTransform rect = (RectTransform)ads.transform;
            ads.openBrower("http://ad-server.example/landing", rect);
            StandIn.Host.Frame(Scenes.FrameTime);
            UniWebView first = Assert.Single(WebViews());
            ads.runJs("document.title", rect);
            StandIn.Host.Frame(Scenes.FrameTime);
            // Compared with the engine's ==, under which a destroyed object equals null, so this
            // proves runJs removed the first view.
            Assert.True(first == null);
            Assert.Single(WebViews());
            ads.destroyBrowser();
            StandIn.Host.Frame(Scenes.FrameTime);
            Assert.Empty(WebViews());
        }

        private static IEnumerable<UniWebView> WebViews()
        {
            // Scans every object the host holds for a UniWebView. ToList takes a snapshot, so
            // later frames cannot change a result already asserted on.
            return StandIn.Host.Objects.Select(go => go.GetComponent<UniWebView>()).Where(v => v != null).ToList();
        }

        /// <summary>
        /// Each failure mode is paired with a different ad type, so every one of the five types
        /// meets a failure once.
        /// </summary>
        [Theory]
        [InlineData(AdServer.AnswerMode.Broken, AdvDef.AdvType.e_banner)]       // a failed request
        [InlineData(AdServer.AnswerMode.ServerError, AdvDef.AdvType.e_insert)]  // status 500
        [InlineData(AdServer.AnswerMode.NotJson, AdvDef.AdvType.e_infostream)]
        [InlineData(AdServer.AnswerMode.NoAd, AdvDef.AdvType.e_video)]
        [InlineData(AdServer.AnswerMode.NoIp, AdvDef.AdvType.e_open)]          // the IP look-up fails
        public void AFailedAnswerReportsFalseOnceAndShowsNothing(AdServer.AnswerMode mode, AdvDef.AdvType type)
        {
            FenroVioAdvSystem ads = NewScene(mode);
            Assert.False(Play(ads, type));
            AdvPanelBase[] panels = { ads.m_openPanel, ads.m_bannerPanel, ads.m_insertPanel, ads.m_infostreamPanel, ads.m_videoPanel };
            // No panel root is left active, and no monitor request of any kind was sent.
            Assert.DoesNotContain(panels, p => p.m_uiroot.gameObject.activeSelf);
            Assert.DoesNotContain(AndroidJavaObject.Calls, c => c.Method == "doHttp");
        }
    }
}
