/*
 * Tests the menu's tasks, shop, sign-in and settings. Prefs writes a PlayerPrefs.json into a fresh
 * data folder before a launch and splits a process log into its shows. MenuJobTests run the
 * example program as separate processes, often twice on one folder, to check that what one launch
 * does is kept for the next. MenuRuleTests launch the launcher scene inside the test process, with
 * STANDIN_DATA pointing at a prepared folder, click through StandIn.Host and read texts, icons and
 * PlayerPrefs directly. Dispose clears the variable and the host after each test. Being in the
 * Engine collection, these tests never run in parallel with AdSceneTests, which use the same
 * in-process host.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;
using StandIn;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace JALMEDEX.Tests
{
    public static class Prefs
    {
        // The PlayerPrefs file a previous launch left, with LANDTIME `days` ago (null: no LANDTIME)
        public static string Dir(string json, int? days = 0)
        {
            string dir = GameProcess.NewDataDir();
            Write(dir, json, days);
            return dir;
        }

        public static void Write(string dir, string json, int? days)
        {
            string path = Path.Combine(dir, "PlayerPrefs.json");
            // Merges into a file that already exists, so a later Write overrides only the keys it
            // names and keeps the rest.
            JObject o = File.Exists(path) ? JObject.Parse(File.ReadAllText(path)) : new JObject();
            o.Merge(JObject.Parse(json));
            if (days != null)
            {
                // With days 1, the last launch falls at this time yesterday; the date is written
                // with DateTime.ToString, in the current culture's format.
                o["LANDTIME"] = DateTime.Now.AddDays(-days.Value).ToString();
                // A SIGNINDEX given in json is left as it is, along with its SIGN_ entries.
                if (o["SIGNINDEX"] == null)
                {
                    // a first launch took the first day
                    o["SIGNINDEX"] = 2;
                    o["SIGN_1"] = "e_Ess_Geted";
                }
            }
            File.WriteAllText(path, o.ToString());
        }

        // Each `show` of the log, in order
        public static string[] Shows(string log)
        {
            // Splits on "camera: " and drops the text before the first one, e.g. "a camera: x
            // camera: y" gives ["x ", "y"]. Each show therefore runs up to the next one, and the
            // last runs to the end of the log.
            return log.Split("camera: ")[1..];
        }

        public static int Diamonds(string show)
        {
            // Reads the first HUD diamond count in the show; if the show has none, the empty group
            // makes int.Parse throw.
            return int.Parse(Regex.Match(show, "WndHud/Text_Diamond: (\\d+)").Groups[1].Value);
        }
    }

    public class MenuJobTests
    {
        private const string Step = "/Node_Anchor/Text_Step: ";
        /// <summary>
        /// One scripted game run, reused by several tests: a start click, four presses of set
        /// length and a final wait. The task test expects it to pass three curves.
        /// </summary>
        public const string Run = "click Button_Start\nwait 3.5\ntouch down\nwait 1.7\ntouch up\nwait 0.5\ntouch down\nwait 1.6\ntouch up\n"
            + "wait 1.8\ntouch down\nwait 3.9\ntouch up\nwait 1\ntouch down\nwait 2.5\ntouch up\nwait 10\n";

        [Fact]
        public void TasksMoveOnWithTheRunPayAndSkipAndAreKept()
        {
            string dir = GameProcess.NewDataDir();
            // The same folder is used again for a second launch below, which checks what this
            // launch kept.
            string log = GameProcess.Run("wait 3\nclick Button_Get\nwait 2\nclick Button_Challenge\nwait 0.1\nclick Task-0/Button_Skip\nshow\n"
                + "click WndTask/Button_Close\n" + Run + "click Button_Again\nwait 1\nclick Button_Challenge\nwait 0.1\nshow\n"
                + "click Task-0/Button_Receive\nclick Task-1/Button_Skip\nshow\nclick WndTask/Button_Close\nwait 0.1\nshow\nquit\n", dir);
            Assert.DoesNotContain("not found", log);
            string[] s = Prefs.Shows(log);
            // a skip without enough diamonds changes nothing
            Assert.Equal(10, Prefs.Diamonds(s[0]));
            Assert.Contains("Task-0" + Step + "0/3", s[0]);
            Assert.Contains("Task-1/Text_Lock: 未解锁", s[0]);
            // the run passed 3 curves: the first task is done and the second open
            Assert.Contains("Task-0" + Step + "3/3", s[1]);
            Assert.Contains("Task-1" + Step + "0/20", s[1]);
            // Worked: receiving the first task pays 10 and skipping the second costs 20. With d =
            // 25 after the run, both the HUD and the task window show 15.
            int d = Prefs.Diamonds(s[1]);
            Assert.Equal(d + 10 - 20, Prefs.Diamonds(s[2]));
            Assert.Contains("WndTask/Text_Diamond: " + (d - 10), s[2]);
            Assert.Contains("Task-1" + Step + "20/20", s[2]);
            Assert.Contains("Task-2" + Step + "0/200", s[2]);
            Assert.DoesNotContain("WndTask", s[3]);

            // A new process on the same folder must read back the diamonds and task progress as
            // they were left.
            string again = Prefs.Shows(GameProcess.Run("wait 3\nclick Button_Challenge\nwait 0.1\nshow\nquit\n", dir))[0];
            Assert.Equal(d - 10, Prefs.Diamonds(again));
            Assert.Contains("Task-1" + Step + "20/20", again);
            Assert.Contains("Task-2" + Step + "0/200", again);
        }

        [Fact]
        public void ShopBuysAndSelectsSkinsAndKeepsThem()
        {
            string dir = Prefs.Dir("{'PLAYER_CUR_DIAMOND':40,'PLAYER_SCORE':150}", null);
            string log = GameProcess.Run("wait 3\nclick Button_Get\nwait 2\nclick Button_Shop\nwait 0.1\nshow\n"
                + "click Shop-5/Button_Buy\nclick Shop-5/Button_Select\nclick Shop-1/Button_Buy\nclick Shop-3/Button_Buy\nshow\n"
                + "click WndShop/Button_Close\nwait 0.1\nshow\nclick Button_Start\nwait 1\nshow\nquit\n", dir);
            string[] s = Prefs.Shows(log);
            // The 40 kept diamonds read 50 after Button_Get. Buying Shop-5 for 30 leaves 20, and
            // Shop-1 shows no price, so buying it leaves the 20 unchanged.
            Assert.Equal(50, Prefs.Diamonds(s[0]));
            Assert.Contains("Shop-5/Button_Buy/Text_BuyConsume: 30", s[0]);
            Assert.Contains("Shop-1/Button_Buy/Text_BuyConsume: 领取", s[0]);
            Assert.Contains("Shop-3/Image_Lock/Text_LockConsume: X3", s[0]);
            // a locked skin has no buy button
            Assert.Contains("not found: Shop-3/Button_Buy", log);
            Assert.Equal(20, Prefs.Diamonds(s[1]));
            Assert.Contains("WndShop/Text_Diamond: 20", s[1]);
            Assert.DoesNotContain("Shop-5/", s[1]);
            Assert.DoesNotContain("Shop-1/", s[1]);
            Assert.DoesNotContain("WndShop", s[2]);
            // the selected skin is worn at once, and through the next run
            Assert.Contains("Spine: texture Skin6", s[1]);
            Assert.Contains("Spine: texture Skin6", s[3]);

            // Shop paths count from 0 and skins from 1, so Shop-5 wears Skin6 and Shop-0 wears
            // Skin1. Shop-5 has no select button, since it has been selected since the first
            // launch.
            log = GameProcess.Run("wait 3\nclick Button_Shop\nwait 0.1\nshow\nclick Shop-5/Button_Select\nclick Shop-1/Button_Select\nclick Shop-0/Button_Select\nshow\nquit\n", dir);
            Assert.Equal(20, Prefs.Diamonds(Prefs.Shows(log)[0]));
            Assert.DoesNotContain("not found: Shop-1/Button_Select", log);
            Assert.Contains("not found: Shop-5/Button_Select", log);
            Assert.Contains("Spine: texture Skin1", Prefs.Shows(log)[1]);
        }

        [Fact]
        public void SignInPaysTodayOnceAndOffersTheNextDayLater()
        {
            string dir = GameProcess.NewDataDir();
            // Only today's item has a button, so the click on Button_Item#1 finds nothing, and
            // Button_Item#0 pays 10.
            string log = GameProcess.Run("wait 3\nshow\nclick Button_Item#1\nclick Button_Item#0\nwait 1\nshow\nquit\n", dir);
            string[] s = Prefs.Shows(log);
            Assert.Contains("WndSignIn/Day#4/Text_Item#4: 50", s[0]);
            Assert.Contains("not found: Button_Item#1", log);
            Assert.DoesNotContain("WndSignIn", s[1]);
            Assert.Equal(10, Prefs.Diamonds(s[1]));

            // A second launch on the same day offers nothing.
            Assert.DoesNotContain("WndSignIn", GameProcess.Run("wait 3\nshow\nquit\n", dir));

            // Moves LANDTIME back one day while the kept SIGNINDEX and the taken day stay, so the
            // second day is offered and pays 20, for 30 in all.
            Prefs.Write(dir, "{}", 1);
            log = GameProcess.Run("wait 3\nshow\nclick Button_Item#0\nclick Button_Item#1\nwait 1\nshow\nquit\n", dir);
            s = Prefs.Shows(log);
            Assert.Contains("WndSignIn/Day#1/Text_Item#1: 20", s[0]);
            Assert.Contains("not found: Button_Item#0", log);
            Assert.DoesNotContain("WndSignIn", s[1]);
            Assert.Equal(30, Prefs.Diamonds(s[1]));
        }

        [Fact]
        public void LanguageAndVibrationSwitchAndAreKept()
        {
            string dir = GameProcess.NewDataDir();
            // Language and vibration are each toggled once before the run; with vibration switched
            // off, nothing logs Handheld.Vibrate.
            string log = GameProcess.Run("wait 3\nclick Button_Get\nwait 2\nclick Button_Set\nclick Button_SetLang\nclick Button_SetShock\n"
                + "wait 0.1\nshow\n" + Run + "quit\n", dir);
            Assert.Contains("Text_Start: Tap to start", log);
            Assert.DoesNotContain("Handheld.Vibrate", log);

            // The second launch first shows the kept English texts, then toggles both back, giving
            // the Chinese start text and vibration during the run.
            log = GameProcess.Run("wait 3\nclick Button_Challenge\nwait 0.1\nshow\nclick WndTask/Button_Close\nclick Button_Set\n"
                + "click Button_SetLang\nclick Button_SetShock\nwait 0.1\nshow\n" + Run + "quit\n", dir);
            string[] s = Prefs.Shows(log);
            Assert.Contains("Text_Start: Tap to start", s[0]);
            Assert.Contains("Task-0/Node_Anchor/Text_Des: Pass 3 curves in one game", s[0]);
            Assert.Contains("Task-1/Text_Lock: Locked", s[0]);
            Assert.Contains("Text_Start: 点击开始", s[1]);
            Assert.Contains("Handheld.Vibrate", log);
        }
    }

    [Collection("Engine")]
    public class MenuRuleTests : IDisposable
    {
        // A launch in this process on the prefs folder, up to the menu
        private static void Launch(string dir)
        {
            // The variable is set before the host is reset and the scene laid out, so the launch
            // reads the prepared PlayerPrefs. The 3 s wait matches the scripts' wait 3 before they
            // reach the menu.
            Environment.SetEnvironmentVariable("STANDIN_DATA", dir);
            Host.Reset();
            Scenes.LayOutLauncher();
            Commands.Wait(3);
        }

        private static bool Active(string path)
        {
            // True only when Host.Find resolves the path.
            return Host.Find(path) != null;
        }

        private static string Text(string path)
        {
            // This and Icon assume the path resolves; if it doesn't, the call on null throws.
            return Host.Find(path).GetComponent<Text>().text;
        }

        private static string Icon(string path)
        {
            return Host.Find(path).GetComponent<Image>().overrideSprite.name;
        }

        /// <summary>
        /// xUnit disposes each test's instance after that test, so the next test in this process
        /// starts with no data folder set and a reset host.
        /// </summary>
        public void Dispose()
        {
            Environment.SetEnvironmentVariable("STANDIN_DATA", null);
            Host.Reset();
        }

        [Theory]
        [InlineData(0, "2/3")]
        [InlineData(1, "7/20")]
        [InlineData(2, "150/200")]
        [InlineData(3, "1/3")]
        [InlineData(4, "6/20")]
        [InlineData(5, "4/5")]
        [InlineData(6, "1/1")]
        [InlineData(7, "3/5")]
        [InlineData(8, "6/10")]
        [InlineData(9, "56/100")]
        public void EachTaskTypeCountsItsOwnNumber(int index, string step)
        {
            // totals before the run: 5 curves, 5 perfects, 2 fevers, 50 diamonds
            Launch(Prefs.Dir("{'TASKINDEX':" + index + ",'TASK_" + (index + 1) + "':'e_Task_UnFinished#0','PLAYER_CURVENUM':5,"
                + "'PLAYER_PERFACTNUM':5,'PLAYER_FEVERNUM':2,'PLAYER_DIAMOND':50}"));
            RoleAttribute run = new RoleAttribute();
            run.att_curve_num = 2;
            run.att_score = 150;
            run.att_perfact_num = 1;
            run.att_comb_num = 4;
            run.att_fever_num = 1;
            run.att_diamond = 6;
            // The run's numbers go straight to SettlementOneGame, with no game played. Worked:
            // index 1 expects 7/20, the 5 kept curves plus the run's 2. Index 9 expects 56/100,
            // the 50 kept diamonds plus 6. Index 0 expects 2/3, the run's curves alone.
            PlayerDataManager.Instance.SettlementOneGame(run);
            Host.Click("Button_Challenge");
            Commands.Wait(0.1f);
            Assert.Equal(step, Text("Task-" + index + "/Text_Step"));
            // Only index 6 reaches its goal, 1 of 1, so only there does TASKINDEX move on, to 7.
            if (index == 6)
            {
                // done: the next task opens, its fever total counted afresh
                Assert.Equal("0/5", Text("Task-7/Text_Step"));
                Assert.Equal(0, PlayerPrefs.GetInt("PLAYER_FEVERNUM"));
            }
            Assert.Equal(index == 6 ? 7 : index, PlayerPrefs.GetInt("TASKINDEX"));
        }

        [Fact]
        public void TheHintShowsWhileATaskRewardWaits()
        {
            Launch(Prefs.Dir("{'TASKINDEX':1,'TASK_1':'e_Task_Finished#3','TASK_2':'e_Task_UnFinished#0','PLAYER_CUR_DIAMOND':30}"));
            // TASK_1 is finished with its reward waiting, so the hint shows. Receiving pays 10 (30
            // to 40), and skipping the second task costs 20 (40 to 20) and brings the hint back.
            Assert.True(Active("Image_TiShi"));
            Host.Click("Button_Challenge");
            Host.Click("Task-0/Button_Receive");
            Assert.False(Active("Image_TiShi"));
            Assert.Equal("40", Text("WndHud/Text_Diamond"));
            Host.Click("Task-1/Button_Skip");
            Assert.True(Active("Image_TiShi"));
            Assert.Equal("20", Text("WndTask/Text_Diamond"));
        }

        [Theory]
        [InlineData(5, "PLAYER_CUR_DIAMOND", 30, "0")]
        [InlineData(1, "PLAYER_SCORE", 100, "30")]
        [InlineData(2, "FIRST_FIVE", 1, "30")]
        [InlineData(3, "PLAYER_ADSNUM", 3, "30")]
        [InlineData(4, "PLAYER_ISVIP", 1, "30")]
        public void EachShopTypeUnlocksByItsOwnRule(int index, string key, int needed, string left)
        {
            string item = "Shop-" + index + "/";
            // Two launches for each row, one just below the rule (needed - 1) and one at it. For
            // PLAYER_ADSNUM, 2 keeps the lock and Button_Buy can't be clicked, while 3 lets the
            // skin be bought.
            for (int value = needed - 1; value <= needed; ++value)
            {
                JObject prefs = new JObject();
                prefs["PLAYER_CUR_DIAMOND"] = 30;
                prefs[key] = value;
                Launch(Prefs.Dir(prefs.ToString()));
                Host.Click("Button_Shop");
                Assert.Equal(value < needed, Active(item + "Image_Lock"));
                Assert.Equal(value == needed, Host.Click(item + "Button_Buy"));
            }
            // These check the second launch: Shop-5 costs all 30 diamonds, leaving 0, while the
            // other rows' items cost nothing, leaving 30.
            Assert.True(Active(item + "Button_Select"));
            Assert.Equal(left, Text("WndShop/Text_Diamond"));
        }

        [Fact]
        public void SelectingASkinChangesTheSkierAndItsFeverTextures()
        {
            // SHOP_6 is Shop-5's key: the skin is owned but not selected.
            Launch(Prefs.Dir("{'SHOP_6':'e_Ss_NoSelected'}"));
            Host.Click("Button_Shop");
            Host.Click("Shop-5/Button_Select");
            Assert.False(Active("Shop-5/Button_Select"));
            Role role = LevelManager.Instance.att_role;
            Slider fever = Host.Find("Slider_Fever").GetComponent<Slider>();
            Assert.Equal("6", role.att_pro_data.att_id);
            // A full fever slider swaps the skier to the fever texture, and an empty one swaps it
            // back to the skin.
            fever.value = 1;
            Assert.Equal("Fever6", role.att_meshRanderer.material.mainTexture.name);
            fever.value = 0;
            Assert.Equal("Skin6", role.att_meshRanderer.material.mainTexture.name);
        }

        // day reached, days already taken, days since the last launch, VIP; the day offered (-1: none) and its pay
        [Theory]
        [InlineData(2, 1, 0, 0, -1, 0)]
        [InlineData(2, 1, 1, 0, 1, 20)]
        [InlineData(5, 4, 3, 1, 4, 100)]
        [InlineData(6, 5, 1, 0, 0, 10)]
        public void TheSignInDayRollsOverByDate(int day, int taken, int days, int vip, int offered, int paid)
        {
            // Worked: row 5, 4, 3, 1 has four days taken and offers the fifth (index 4) to a VIP
            // for 100. Row 6, 5, 1, 0 has all five taken and starts over at index 0 for 10. Row 2,
            // 1, 0, 0 is the same day and offers nothing.
            JObject prefs = new JObject();
            prefs["SIGNINDEX"] = day;
            prefs["PLAYER_ISVIP"] = vip;
            prefs["PLAYER_DIAMOND"] = 50;
            for (int i = 1; i <= taken; ++i)
            {
                prefs["SIGN_" + i] = "e_Ess_Geted";
            }
            string dir = Prefs.Dir(prefs.ToString(), days);
            Launch(dir);
            Assert.Equal(offered >= 0, Active("WndSignIn"));
            // The offered day holds the only button, and only the days after it keep their
            // background image.
            for (int i = 0; i < 5 && offered >= 0; ++i)
            {
                Assert.Equal(i == offered, Active("Button_Item#" + i));
                Assert.Equal(i > offered, Active("Image_Bg#" + i));
            }
            // Clicked even when nothing is offered; in that case 0 is expected as the pay.
            Host.Click("Button_Get");
            Commands.Wait(1);
            Assert.False(Active("WndSignIn"));
            Assert.Equal(paid.ToString(), Text("WndHud/Text_Diamond"));
            // the pay adds to the lifetime total, kept and in memory alike
            Assert.Equal(50 + paid, PlayerPrefs.GetInt("PLAYER_DIAMOND"));
            Assert.Equal(50 + paid, PlayerDataManager.Instance.att_player_diamond);
            // the fifth day's pay unlocks the sign-in skin
            Host.Click("Button_Shop");
            Assert.Equal(offered == 4, Active("Shop-2/Button_Buy"));
        }

        [Fact]
        public void AClosedWindowOpensAgainAndOpenedShownFillsItsDiamonds()
        {
            Launch(Prefs.Dir("{'PLAYER_CUR_DIAMOND':30}"));
            // The window instance is reopened after being closed and must show the kept 30
            // diamonds again.
            WndShop shop = Window<WndShop>.Instance;
            shop.Close();
            Commands.Wait(0.1f);
            shop.Open(true);
            Assert.Equal("30", Text("WndShop/Text_Diamond"));
        }

        [Fact]
        public void ALabelGoneWithItsWindowHearsNoMoreLanguageChanges()
        {
            Launch(Prefs.Dir("{}"));
            // The label is held on to while its window closes.
            Text start = Host.Find("Text_Start").GetComponent<Text>();
            string before = start.text;
            Window<WndHud>.Instance.Close();
            Commands.Wait(0.1f);
            // After the HUD has closed, a language change must leave the old label's text as it
            // was.
            PlayerDataManager.Instance.setLanguage();
            Commands.Wait(0.1f);
            Assert.Equal(before, start.text);
        }

        [Fact]
        public void SettingsSwitchSoundVibrationAndLanguageIconsAndAreKept()
        {
            string dir = Prefs.Dir("{}");
            Launch(dir);
            // A new folder starts in Chinese, with the sound and vibration icons open.
            Assert.True(Active("Image_LogoCn"));
            Host.Click("Button_SetSound");
            Host.Click("Button_SetShock");
            Host.Click("Button_SetLang");
            Assert.True(AudioManager.Instance.MuteOfMusic && AudioManager.Instance.MuteOfAudioEffect);
            Assert.True(Active("Image_LogoEn") && !Active("Image_LogoCn"));
            // The loop checks the toggled state twice, in this launch and after relaunching on the
            // same folder; its last Launch is a third, on which sound is switched back on.
            for (int launch = 0; launch < 2; ++launch)
            {
                Assert.Equal("IconSetSoundClose", Icon("Button_SetSound"));
                Assert.Equal("IconSetShockClose", Icon("Button_SetShock"));
                Assert.Equal("IconSetEn", Icon("Button_SetLang"));
                Assert.True(Host.Find("AudioManager").GetComponent<AudioSource>().mute);
                Launch(dir);
            }
            Host.Click("Button_SetSound");
            // Switching sound on again clears both the manager's mute and the AudioSource's.
            Assert.False(AudioManager.Instance.MuteOfMusic || Host.Find("AudioManager").GetComponent<AudioSource>().mute);
            Assert.Equal("IconSetSoundOpen", Icon("Button_SetSound"));
        }
    }
}
