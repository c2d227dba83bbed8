/*
 * Plays runs of the game and checks them in two ways. RunTests starts the game as a separate
 * process with GameProcess.Run and parses each show block of the log through Shows, reading camera
 * axes with Cam, numeric texts with Num and saved values with Prefs. RunRuleTests feeds the same
 * command lines to Commands.Run inside this process after resetting Host and laying out the
 * launcher, so it can read the level, the role's attributes and scene objects directly. Its
 * STANDIN_DATA variable points at a fresh data directory per launch and is restored on Dispose.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using StandIn;
using UnityEngine;
using Xunit;

namespace JALMEDEX.Tests
{
    /// <summary>
    /// A run played from the example program: what it shows, and what it keeps in PlayerPrefs.
    /// </summary>
    public class RunTests
    {
        // From launch: the HUD, then Button_Start (the run begins when "Main-" ends).
        public const string Start = "wait 3\nclick Button_Start\n";
        // The first curve: finger down before it, let go once the skier has swung round (a perfect).
        public const string Curve1 = "wait 3.5\ntouch down\nwait 1.7\ntouch up\n";

        // Each "show": the camera position and the texts by their own name.
        private static List<Dictionary<string, string>> Shows(string log)
        {
            List<Dictionary<string, string>> shows = new List<Dictionary<string, string>>();
            // Trimming '\r' keeps Windows line ends out of the parsed values.
            foreach (string line in log.Split('\n').Select(l => l.TrimEnd('\r')))
            {
                if (line.StartsWith("camera: ("))
                {
                    // "camera: (" is nine characters, so for "camera: (0, -2, -12)" this keeps "0,
                    // -2, -12". Each camera line opens a new show, and lines before the first one
                    // are ignored.
                    shows.Add(new Dictionary<string, string> { { "camera", line.Substring(9, line.IndexOf(")") - 9).Trim('(') } });
                }
                else if (shows.Count > 0 && line.Contains(": "))
                {
                    // For "WndHud/Settlement/Button_JsAds/Text_Revive: x" the key is "Text_Revive"
                    // and the value "x". Two texts with the same last name overwrite each other
                    // within one show.
                    string path = line.Substring(0, line.IndexOf(": "));
                    shows[shows.Count - 1][path.Substring(path.LastIndexOf('/') + 1)] = line.Substring(path.Length + 2);
                }
            }
            return shows;
        }

        private static float Cam(Dictionary<string, string> show, int axis)
        {
            // Axis 0 is x, 1 is y and 2 is z. The invariant culture parses the "." whatever the
            // machine's locale.
            return float.Parse(show["camera"].Split(", ")[axis], CultureInfo.InvariantCulture);
        }

        private static int Num(Dictionary<string, string> show, string text)
        {
            // Throws if the text was not in that show or is not a whole number, which fails the
            // test.
            return int.Parse(show[text]);
        }

        private static JObject Prefs(string dir)
        {
            // The file the game writes its PlayerPrefs to inside the data directory.
            return JObject.Parse(File.ReadAllText(Path.Combine(dir, "PlayerPrefs.json")));
        }

        [Fact]
        public void StartSetsTheSkierRunningAndTheScoreGrows()
        {
            // Three shows: before Start, two seconds into the run, and one second later.
            var s = Shows(GameProcess.Run("wait 3\nshow\n" + Start + "wait 2\nshow\nwait 1\nshow\nquit\n"));
            Assert.False(s[0].ContainsKey("Text_Score"));
            Assert.True(Num(s[1], "Text_Score") > 0);
            Assert.True(Num(s[2], "Text_Score") > Num(s[1], "Text_Score"));
            // The camera's y falls by more than 4 in that second and is already below -4, so the
            // run heads along -y.
            Assert.True(Cam(s[2], 1) < Cam(s[1], 1) - 4 && Cam(s[1], 1) < -4);
        }

        [Fact]
        public void AFingerOnTheCurveSwingsTheSkierOntoTheNextStraight()
        {
            var s = Shows(GameProcess.Run(Start + Curve1 + "wait 0.5\nshow\nwait 0.5\nshow\nquit\n"));
            // The curve counter reads 1 once the first curve is passed.
            Assert.Equal("1", s[0]["Text_Curve"]);
            // the road turned from -y to -x: the skier runs along it
            Assert.True(Cam(s[1], 0) < Cam(s[0], 0) - 2.5);
            // y stays within 0.3 while x falls by more than 2.5.
            Assert.True(Math.Abs(Cam(s[1], 1) - Cam(s[0], 1)) < 0.3);
            // No end-of-run score is shown, so the run goes on.
            Assert.False(s[1].ContainsKey("Text_CurScore"));
        }

        [Theory]
        [InlineData(false, 3)]
        [InlineData(true, 6)]
        public void EachDiamondAddsOneAndTwoForVip(bool vip, int shown)
        {
            string dir = GameProcess.NewDataDir();
            // Seeds the prefs file before launch so the game starts with the VIP flag at 1 or 0.
            File.WriteAllText(Path.Combine(dir, "PlayerPrefs.json"), "{\"PLAYER_ISVIP\": " + (vip ? 1 : 0) + "}");
            var s = Shows(GameProcess.Run(Start + "wait 1\nshow\nwait 2.5\nshow\nquit\n", dir));
            Assert.Equal("0", s[0]["Text_Diamond"]);
            // Three diamonds by this point count 3 normally, or 3 × 2 = 6 for VIP.
            Assert.Equal(shown.ToString(), s[1]["Text_Diamond"]);
        }

        [Fact]
        public void NoFingerAtACurveEndsTheRunWithItsScoreAndTheTotalsKept()
        {
            string dir = GameProcess.NewDataDir();
            // No finger at the first curve, so the run has ended within these 8 seconds.
            var s = Shows(GameProcess.Run(Start + "wait 8\nshow\nquit\n", dir));
            int score = Num(s[0], "Text_Score");
            Assert.True(score > 0);
            Assert.Equal(score, Num(s[0], "Text_CurScore"));
            // On a fresh data directory the best score is this run's.
            Assert.Equal(score, Num(s[0], "Text_maxScore"));
            Assert.True(s[0].ContainsKey("Text_Revive"));
            JObject prefs = Prefs(dir);
            Assert.Equal(score, (int)prefs["PLAYER_SCORE"]);
            Assert.Equal(4, (int)prefs["PLAYER_DIAMOND"]);
            // a second launch reads the totals back
            Assert.Equal("4", Shows(GameProcess.Run("wait 3\nshow\nquit\n", dir))[0]["Text_Diamond"]);
        }

        [Fact]
        public void JsAdsRevivesTheSkierOnTheRoadAfterTheCountOnceARun()
        {
            // Revives from the first death, shows 1.5 s and 2.5 s later, then lets the run end
            // again and shows after 8 more seconds.
            var s = Shows(GameProcess.Run(Start + "wait 8\nshow\nclick Button_JsAds\nwait 1.5\nshow\nwait 1\nshow\nwait 8\nshow\nquit\n"));
            int died = Num(s[0], "Text_Score");
            // on the straight after the curve, still through the count
            Assert.False(s[1].ContainsKey("Text_CurScore"));
            Assert.Equal(died, Num(s[1], "Text_Score"));
            // The skier is placed on the straight after the first curve.
            Assert.Equal("-7, -25, -12", s[1]["camera"]);
            // Once the count is over, the score grows from where it stopped.
            Assert.True(Num(s[2], "Text_Score") > died);
            Assert.True(s[3].ContainsKey("Text_CurScore"));
            // The second settlement has no revive button: one revive per run.
            Assert.False(s[3].ContainsKey("Text_Revive"));
        }

        [Fact]
        public void AgainBuildsTheLevelAnewWithTheBestKept()
        {
            // Survives the first curve, dies later, presses Again, shows, then starts a second run
            // that dies at the first curve.
            var s = Shows(GameProcess.Run(Start + Curve1 + "wait 8\nshow\nclick Button_Again\nwait 0.5\nshow\n" + "click Button_Start\nwait 8\nshow\nquit\n"));
            int best = Num(s[0], "Text_CurScore");
            // The camera is back at its starting position, with the start prompt shown and no
            // score.
            Assert.Equal("0, -2, -12", s[1]["camera"]);
            Assert.True(s[1].ContainsKey("Text_Start"));
            Assert.False(s[1].ContainsKey("Text_Score"));
            Assert.True(Num(s[2], "Text_CurScore") < best);
            Assert.Equal("0", s[2]["Text_Curve"]);
            // The best score stays the first run's, although the second run scored less.
            Assert.Equal(best, Num(s[2], "Text_maxScore"));
        }
    }

    /// <summary>
    /// The same run in this process, to look at what the example does not print: perfects, fever,
    /// the level, the pieces and the flyover's bridge, and the rules under them.
    /// </summary>
    [Collection("Engine")]
    public class RunRuleTests : IDisposable
    {
        /// <summary>
        /// Saved on construction and put back by Dispose, since Launch changes this process-wide
        /// variable. The Engine collection keeps its tests from running in parallel with each other
        /// on the shared Host.
        /// </summary>
        private readonly string m_oldData = Environment.GetEnvironmentVariable("STANDIN_DATA");

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("STANDIN_DATA", m_oldData);
        }

        private static void Launch()
        {
            // Each launch starts from a reset host, a fresh data directory and one frame of the
            // launcher before pressing Start.
            Host.Reset();
            Environment.SetEnvironmentVariable("STANDIN_DATA", GameProcess.NewDataDir());
            Scenes.LayOutLauncher();
            Host.Frame(Scenes.FrameTime);
            Play(RunTests.Start);
        }

        private static void Play(string commands)
        {
            // Lines go to Commands.Run one at a time, including the empty string left after a
            // trailing newline.
            foreach (string line in commands.Split('\n'))
            {
                Commands.Run(line);
            }
        }

        // Finger down after a gap (seconds since the last let-go), up after a hold; waits are whole frames.
        private static string Leg(double gap, double hold)
        {
            // Leg(3.5, 1.7) yields exactly RunTests.Curve1. The invariant culture writes 1.7
            // rather than 1,7.
            return string.Format(CultureInfo.InvariantCulture, "wait {0}\ntouch down\nwait {1}\ntouch up\n", gap, hold);
        }

        // The first three curves let go in time (a perfect each): the curve, its second curve, the flyover's loop.
        private static readonly string Perfects = Leg(3.5, 1.7) + Leg(0.5, 1.3) + Leg(1.8, 3.4);

        private static RoleAttribute Attr { get { return LevelManager.Instance.att_role.att_attribute; } }

        private static string RoleTexture { get { return LevelManager.Instance.att_role.att_meshRanderer.material.mainTexture.name; } }

        [Theory]
        [InlineData(1.4, 0)]
        [InlineData(1.7, 1)]
        [InlineData(1.85, 0)]
        public void APerfectIsALetGoWithinTheWindowAroundTheSwingTime(double hold, int perfects)
        {
            // A 1.7 s hold on the first curve lets go in time. 1.4 s is too early and 1.85 s too
            // late.
            Launch();
            Play(Leg(3.5, hold) + "wait 0.1");
            Assert.Equal(perfects, Attr.att_perfact_num);
            // The Perfect popup exists only when a perfect was counted.
            Assert.Equal(perfects == 1, Host.Find("WndHud/Perfect") != null);
        }

        [Fact]
        public void ScoreIsTheDistanceByItsRatioPlusABonusGrowingWithPerfectsInARow()
        {
            Launch();
            string[] legs = { Leg(3.5, 1.7), Leg(0.4, 1.3), Leg(1.7, 3.4), Leg(0.9, 1.25) };
            // Bonus after one to four perfects in a row: each rise is 10 larger than the one
            // before (20, 30, 40).
            int[] bonus = { 10, 30, 60, 100 };
            for (int i = 0; i < legs.Length; i++)
            {
                Play(legs[i] + "wait 0.1");
                Assert.Equal(i + 1, Attr.att_perfact_num);
                Assert.Equal(Attr.att_dis / 10 + bonus[i], Attr.att_score);
            }
        }

        [Theory]
        [InlineData(1.25, "Fever1")]
        [InlineData(1.6, "Skin1")]
        public void FeverComesWithTheThirdPerfectInARowAndGoesWithAMiss(double lastHold, string lastTexture)
        {
            Launch();
            // Two perfects are not enough for fever, and the skier keeps its normal texture.
            Play(Leg(3.5, 1.7) + Leg(0.5, 1.3) + "wait 0.6");
            Assert.Equal(0, Attr.att_fever_num);
            Assert.Equal("Skin1", RoleTexture);
            Play(Leg(1.2, 3.4) + "wait 0.6");
            // The third perfect in a row (gap 1.2) starts the first fever and switches the texture
            // to Fever1.
            Assert.Equal(1, Attr.att_fever_num);
            Assert.Equal("Fever1", RoleTexture);
            Play(Leg(0.4, lastHold) + "wait 0.6");
            // A fourth let-go at 1.25 s keeps Fever1, while 1.6 s misses and brings back Skin1.
            Assert.Equal(lastTexture, RoleTexture);
            // The fever count stays 1 either way, so a miss does not lower it.
            Assert.Equal(1, Attr.att_fever_num);
        }

        [Fact]
        public void TheFlyoverChangesItsBridgeWhenPassedUnderAndOver()
        {
            Launch();
            // Holds on the flyover's loop. Two seconds into the hold, the bridge is still Q1.
            Play(Leg(3.5, 1.7) + Leg(0.5, 1.3) + "wait 1.8\ntouch down\nwait 2");
            Assert.NotNull(Host.Find("FlyoverA/Q1"));
            Assert.Null(Host.Find("FlyoverA/Q2"));
            // Letting go after 3.4 s in all has the skier pass the flyover, and the bridge becomes
            // Q2.
            Play("wait 1.4\ntouch up\nwait 0.1");
            Assert.Null(Host.Find("FlyoverA/Q1"));
            Assert.NotNull(Host.Find("FlyoverA/Q2"));
        }

        [Theory]
        [InlineData(1, true)]
        [InlineData(-1, false)]
        public void TheFlyoverStartsByItsDirectionAndEachChangeTurnsItsBridge(int dir, bool upward)
        {
            Host.Reset();
            UnityEngine.Object.Instantiate(Resources.Load("Article/Flyover") as GameObject);
            // Builds a flyover straight from its prefab, outside a run. Direction 1 starts with Q1
            // and Q4 present; -1 starts with Q2 and Q3.
            Flyover fo = new Flyover(Host.Find("FlyoverA"), dir);
            for (int i = 0; i < 3; i++)
            {
                // Checked before any change and after the first and second changes. Each change
                // swaps which pair is present.
                Assert.Equal(new[] { upward, !upward, !upward, upward }, new[] { "Q1", "Q2", "Q3", "Q4" }.Select(q => Host.Find(q) != null));
                fo.changeState();
                upward = !upward;
            }
        }

        [Fact]
        public void ADiamondEatenAndTakenByANewerPieceStaysWhenTheOldPieceGoes()
        {
            Launch();
            ArticleProperty straight = PropertyManager.Instance.GetArticlePro(1);
            // Two units are built from the same straight piece; its diamond is eaten on the older
            // one before the newer one is made.
            ArticleUnit older = new ArticleUnit(straight, EnumLinkPointTy.e_Point_1, EnumLinkPointTy.e_Point_2, false);
            GameObject eaten = DiamondsOf(older)[0];
            Diamonds.Instance.eatUpDiamond(eaten);
            ArticleUnit newer = new ArticleUnit(straight, EnumLinkPointTy.e_Point_1, EnumLinkPointTy.e_Point_2, false);
            // The newer piece takes over the eaten diamond's object.
            Assert.Contains(eaten, DiamondsOf(newer));
            older.Destroy();
            // Destroying the older piece leaves that object active.
            Assert.True(eaten.activeSelf);
        }

        private static List<GameObject> DiamondsOf(ArticleUnit unit)
        {
            // Passing true includes inactive children, so diamonds that are hidden are counted
            // too.
            return unit.ArtObj.GetComponentsInChildren<Transform>(true).Select(t => t.gameObject).Where(go => go.name.StartsWith("Diamond")).ToList();
        }

        [Fact]
        public void LoadMapAddsTheNextPieceAndDropsTheOldest()
        {
            Launch();
            ArticleUnit first = LevelManager.Instance.CurArticleUnit;
            Play(Perfects + "wait 0.1");
            // After the three perfects the current piece is the flyover, and the first piece still
            // exists.
            Assert.Equal("Flyover", LevelManager.Instance.CurArticleUnit.ArticlePro.Prefab);
            Assert.NotNull(first.ArtObj);
            Play(Leg(0.9, 1.25) + "wait 1.2");
            // One more leg later the first piece is gone, the current piece is a sprint and there
            // is no settlement, so the run goes on.
            Assert.Null(first.ArtObj);
            Assert.Equal("Sprint", LevelManager.Instance.CurArticleUnit.ArticlePro.Prefab);
            Assert.Null(Host.Find("Settlement"));
        }

        [Theory]
        [InlineData(false, 1)]
        [InlineData(true, 2)]
        public void ASprintLevelsUpToTheCapAndMovesTheSurfaceColourOn(bool atCap, int lv)
        {
            Launch();
            // Reaching the sprint leaves the level at 0 until the level-up happens.
            Play(Perfects + Leg(1, 1.25) + "wait 1.2");
            Assert.Equal(0, Global.CurRoleLv);
            if (atCap)
            {
                // Set to the cap, the level stays at GetMaxLv, which the data expects to be 2.
                Global.CurRoleLv = NumericalManager.Instance.GetMaxLv();
            }
            Assert.Null(Host.Find("WndHud/LvUp"));
            Play("wait 1.2");
            // The level-up popup appears 1.2 s later, and the level is raised 0.7 s after that.
            Assert.NotNull(Host.Find("WndHud/LvUp"));
            Play("wait 0.7");
            Assert.Equal(lv, Global.CurRoleLv);
            // In both cases the background moves to surface colour 1.
            Assert.Equal(GameColorSys.Instance.m_surfaceColorArray[1], GameColorSys.Instance.m_cam.backgroundColor);
        }

        [Theory]
        [InlineData(1, 1)]
        [InlineData(9, 2)]
        public void EachNewPieceIsDrawnByTheLinkProbabilitiesOfItsLevel(int lv, int table)
        {
            Launch();
            Global.CurRoleLv = lv;
            Dictionary<int, Dictionary<int, int>> drawn = new Dictionary<int, Dictionary<int, int>>();
            // Two pieces are added first, so the counted draws start from a level already built.
            LevelManager.Instance.AddArticleUnit();
            LevelManager.Instance.AddArticleUnit();
            // 6000 draws, each counted as a move from the current piece's ID to the next one's.
            for (int i = 0; i < 6000; i++)
            {
                int from = LevelManager.Instance.CurArticleUnit.ArticlePro.ID;
                LevelManager.Instance.AddArticleUnit();
                int to = LevelManager.Instance.CurArticleUnit.ArticlePro.ID;
                if (!drawn.ContainsKey(from))
                {
                    drawn[from] = new Dictionary<int, int>();
                }
                drawn[from][to] = drawn[from].GetValueOrDefault(to) + 1;
            }
            foreach (var kv in drawn)
            {
                // Level 1 reads link table 1 and level 9 reads table 2.
                var links = PropertyManager.Instance.GetArticlePro(kv.Key).ArticlLinkPointSecondMap[table];
                float n = kv.Value.Values.Sum();
                // Every piece drawn from must lead to exactly the IDs in its table.
                Assert.Equal(links.Select(l => l.ID).OrderBy(x => x), kv.Value.Keys.OrderBy(x => x));
                // At least 400 draws per piece keeps the shares below meaningful.
                Assert.True(n >= 400);
                foreach (ArticleLinkProperty l in links)
                {
                    // Probability is a percentage, so a link at 30 must be drawn between 20% and
                    // 40% of the time.
                    Assert.InRange(kv.Value[l.ID] / n, l.Probability / 100 - 0.1, l.Probability / 100 + 0.1);
                }
            }
        }
    }
}
