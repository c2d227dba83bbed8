using System;
using System.IO;
using System.Linq;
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
            JObject o = File.Exists(path) ? JObject.Parse(File.ReadAllText(path)) : new JObject();
            o.Merge(JObject.Parse(json));
            if (days != null)
            {
                o["LANDTIME"] = DateTime.Now.AddDays(-days.Value).ToString();
            }
            File.WriteAllText(path, o.ToString());
        }

        // Each `show` of the log, in order
        public static string[] Shows(string log)
        {
            return log.Split("camera: ").Skip(1).ToArray();
        }

        public static int Diamonds(string show)
        {
            return int.Parse(Regex.Match(show, "WndHud/Text_Diamond: (\\d+)").Groups[1].Value);
        }
    }

    public class MenuJobTests
    {
        public const string Run = "click Button_Start\nwait 3.5\ntouch down\nwait 1.7\ntouch up\nwait 0.5\ntouch down\nwait 1.6\ntouch up\n"
            + "wait 1.8\ntouch down\nwait 3.9\ntouch up\nwait 1\ntouch down\nwait 2.5\ntouch up\nwait 10\n";

        [Fact]
        public void TasksMoveOnWithTheRunPayAndSkipAndAreKept()
        {
            string dir = GameProcess.NewDataDir();
            string log = GameProcess.Run("wait 3\nclick Button_Get\nwait 2\nclick Button_Challenge\nwait 0.1\nclick Task-0/Button_Skip\nshow\n"
                + "click WndTask/Button_Close\n" + Run + "click Button_Again\nwait 1\nclick Button_Challenge\nwait 0.1\nshow\n"
                + "click Task-0/Button_Receive\nclick Task-1/Button_Skip\nshow\nclick WndTask/Button_Close\nwait 0.1\nshow\nquit\n", dir);
            Assert.DoesNotContain("Exception", log);
            Assert.DoesNotContain("not found", log);
            string[] s = Prefs.Shows(log);
            // a skip without enough diamonds changes nothing
            Assert.Equal(10, Prefs.Diamonds(s[0]));
            Assert.Contains("Task-0/Node_Anchor/Text_Step: 0/3", s[0]);
            Assert.Contains("Task-1/Text_Lock: 未解锁", s[0]);
            // the run passed 3 curves: the first task is done and the second open
            Assert.Contains("Task-0/Node_Anchor/Text_Step: 3/3", s[1]);
            Assert.Contains("Task-1/Node_Anchor/Text_Step: 0/20", s[1]);
            int d = Prefs.Diamonds(s[1]);
            Assert.Equal(d + 10 - 20, Prefs.Diamonds(s[2]));
            Assert.Contains("WndTask/Text_Diamond: " + (d - 10), s[2]);
            Assert.Contains("Task-1/Node_Anchor/Text_Step: 20/20", s[2]);
            Assert.Contains("Task-2/Node_Anchor/Text_Step: 0/200", s[2]);
            Assert.DoesNotContain("WndTask", s[3]);

            string again = Prefs.Shows(GameProcess.Run("wait 3\nclick Button_Challenge\nwait 0.1\nshow\nquit\n", dir))[0];
            Assert.Equal(d - 10, Prefs.Diamonds(again));
            Assert.Contains("Task-1/Node_Anchor/Text_Step: 20/20", again);
            Assert.Contains("Task-2/Node_Anchor/Text_Step: 0/200", again);
            Assert.Contains("Task-3/Text_Lock: 未解锁", again);
        }

        [Fact]
        public void ShopBuysAndSelectsSkinsAndKeepsThem()
        {
            string dir = Prefs.Dir("{'PLAYER_CUR_DIAMOND':40,'PLAYER_SCORE':150}", null);
            string log = GameProcess.Run("wait 3\nclick Button_Get\nwait 2\nclick Button_Shop\nwait 0.1\nshow\n"
                + "click Shop-5/Button_Buy\nclick Shop-5/Button_Select\nclick Shop-1/Button_Buy\nclick Shop-3/Button_Buy\nshow\n"
                + "click WndShop/Button_Close\nwait 0.1\nshow\nquit\n", dir);
            Assert.DoesNotContain("Exception", log);
            string[] s = Prefs.Shows(log);
            Assert.Equal(50, Prefs.Diamonds(s[0]));
            Assert.Contains("Shop-5/Button_Buy/Text_BuyConsume: 30", s[0]);
            Assert.Contains("Shop-1/Button_Buy/Text_BuyConsume: 领取", s[0]);
            Assert.Contains("Shop-2/Image_Lock/Text_LockConsume: 签到赠送", s[0]);
            Assert.Contains("Shop-3/Image_Lock/Text_LockConsume: X3", s[0]);
            Assert.Contains("Shop-4/Image_Lock/Text_LockConsume: VIP赠送", s[0]);
            // a locked skin has no buy button
            Assert.Contains("not found: Shop-3/Button_Buy", log);
            Assert.Equal(20, Prefs.Diamonds(s[1]));
            Assert.Contains("WndShop/Text_Diamond: 20", s[1]);
            Assert.DoesNotContain("Shop-5/", s[1]);
            Assert.DoesNotContain("Shop-1/", s[1]);
            Assert.DoesNotContain("WndShop", s[2]);

            log = GameProcess.Run("wait 3\nclick Button_Shop\nwait 0.1\nshow\nclick Shop-5/Button_Select\nclick Shop-1/Button_Select\nquit\n", dir);
            Assert.Equal(20, Prefs.Diamonds(Prefs.Shows(log)[0]));
            Assert.Contains("Shop-3/Image_Lock/Text_LockConsume: X3", log);
            Assert.DoesNotContain("not found: Shop-1/Button_Select", log);
            Assert.Contains("not found: Shop-5/Button_Select", log);
        }

        [Fact]
        public void SignInPaysTodayOnceAndOffersTheNextDayLater()
        {
            string dir = GameProcess.NewDataDir();
            string log = GameProcess.Run("wait 3\nshow\nclick Button_Item#1\nclick Button_Item#0\nwait 1\nshow\nquit\n", dir);
            string[] s = Prefs.Shows(log);
            Assert.Contains("WndSignIn/Day#4/Text_Item#4: 50", s[0]);
            Assert.Contains("not found: Button_Item#1", log);
            Assert.DoesNotContain("WndSignIn", s[1]);
            Assert.Equal(10, Prefs.Diamonds(s[1]));

            Assert.DoesNotContain("WndSignIn", GameProcess.Run("wait 3\nshow\nquit\n", dir));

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
            string log = GameProcess.Run("wait 3\nclick Button_Get\nwait 2\nclick Button_Set\nclick Button_SetLang\nclick Button_SetShock\n"
                + "wait 0.1\nshow\n" + Run + "quit\n", dir);
            Assert.Contains("Text_Start: Tap to start", log);
            Assert.DoesNotContain("Handheld.Vibrate", log);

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
}
