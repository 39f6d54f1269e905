/*
 * Plays whole sessions through Game.Play and checks money, sound settings and saving, by picking
 * fields out of the printed output and by reading the JSON files in the save folder. Some tests
 * seed gamedata.json before the first start to begin from a chosen gem count or stage. Sessions
 * end with kill or quit; the five-minute test shows a kill alone writes no gamedata.json, so data
 * found after a kill was saved during play.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace TormeRix.Tests
{
    public class EconomyTests
    {
        // one field of a shown dictionary
        static string Field(string shown, string name)
        {
            // The \b keeps a name from matching inside a longer one: in "{SmallGold: 500, Gold:
            // 7}" the name Gold gives "7", not "500". A missing field gives an empty string, which
            // Num cannot parse.
            return Regex.Match(shown, "\\b" + name + ": ([^,}]*)").Groups[1].Value;
        }

        static long Num(string shown, string name)
        {
            return long.Parse(Field(shown, name));
        }

        static string NewSave(string gamedata)
        {
            string save = Game.NewSave();
            // Written before the game starts, so the first session loads this progress instead of
            // a new game.
            File.WriteAllText(Path.Combine(save, "gamedata.json"), gamedata);
            return save;
        }

        [Fact]
        public void CasinoSpinsFreeThenForGemsPaysTheSlotTheWheelStopsOnAndSaves()
        {
            string save = NewSave("{\"Gem\":\"60\"}");
            string o = Game.Play(save, "run 2", "event Casino", "show Casino", "show GameCurrency",
                "click Spin", "show Casino", "show GameCurrency", "click Spin", "show Casino", "show GameCurrency",
                "click Spin", "show GameCurrency", "kill");
            Assert.Equal("true", Field(Game.Shown(o, "Casino")[0], "IsFreeSpin"));
            for (int spin = 1; spin <= 2; spin++)
            {
                string casino = Game.Shown(o, "Casino")[spin], before = Game.Shown(o, "GameCurrency")[spin - 1], after = Game.Shown(o, "GameCurrency")[spin];
                // SmallGold is taken as ten times the boss gold, from which the gold prizes are
                // computed.
                long bossGold = Num(casino, "SmallGold") / 10;
                // The wheel has six 60° slots and TargetAngle is expected to be zero or negative:
                // for -1500, 1500 % 360 = 60 gives slot 1; for -350, 350 / 60 ≈ 5.8 rounds to 6,
                // which % 6 folds back to slot 0.
                int slot = (int)Math.Round(-float.Parse(Field(casino, "TargetAngle")) % 360 / 60) % 6;
                // Slot 1 pays 100 × boss gold, slot 4 pays 10 ×, slots 2 and 5 pay 15 and 100
                // gems, the rest nothing; the paid second spin also costs 50 gems.
                long[] gold = { 0, 100 * bossGold, 0, 0, 10 * bossGold, 0 }, gem = { 0, 0, 15, 0, 0, 100 };
                Assert.Equal(gold[slot], Num(after, "GoldValue") - Num(before, "GoldValue"));
                Assert.Equal(gem[slot] - (spin == 1 ? 0 : 50), Num(after, "GemValue") - Num(before, "GemValue"));
                Assert.Equal("false", Field(casino, "IsFreeSpin"));
            }
            // the free spin set the next one 5 minutes ahead, and the paid spin left it there
            double ahead = (DateTime.Parse(Field(Game.Shown(o, "Casino")[1], "NextSpinTime")) - DateTime.Now).TotalMinutes;
            // The range from 4 to 5.1 minutes leaves room for the time the session took to run.
            Assert.InRange(ahead, 4, 5.1);
            Assert.Equal(Field(Game.Shown(o, "Casino")[1], "NextSpinTime"), Field(Game.Shown(o, "Casino")[2], "NextSpinTime"));
            // with fewer than 50 gems the wheel cannot be spun
            long gems = Num(Game.Shown(o, "GameCurrency")[2], "GemValue");
            // From 60 gems the paid spin leaves 10 plus any gem prize, so whether CanSpin holds
            // depends on the slot that came up.
            Assert.Equal(gems >= 50 ? "true" : "false", Field(Game.Shown(o, "Casino")[2], "CanSpin"));
            if (gems < 50)
                Assert.Equal(Game.Shown(o, "GameCurrency")[2], Game.Shown(o, "GameCurrency")[3]);
            // The session ends with kill, so the gem count in gamedata.json must have been saved
            // by the spins themselves.
            Assert.Contains("\"Gem\":\"" + Num(Game.Shown(o, "GameCurrency")[3], "GemValue") + "\"", File.ReadAllText(Path.Combine(save, "gamedata.json")));
        }

        [Fact]
        public void SettingsToggleMusicAndEffectsComeBackOnTheNextStartAndMusicFollowsTheBossWave()
        {
            string save = Game.NewSave();
            string o = Game.Play(save, "run 5", "audio", "event SettingChange", "call GameSettings.MusicDelegate",
                "call GameSettings.SFXDelegate", "show GameSettings", "audio", "quit");
            // The two delegate calls switch music and effects off, which the shown settings and
            // the second audio report confirm.
            Assert.Contains("audio SoundManager = Gameplay playing", o);
            Assert.Contains("SFXStatus: Off, MusicStatus: Off", Game.Shown(o, "GameSettings")[0]);
            Assert.Contains("audio SoundManager = Gameplay stopped", o);

            o = Game.Play(save, "run 8", "show GameSettings", "audio", "call GameSettings.MusicDelegate", "audio", "quit");
            Assert.Contains("SFXStatus: Off, MusicStatus: Off", Game.Shown(o, "GameSettings")[0]);
            // effects stay muted through the first wave's spawn and fighting; music resumes when switched on
            Assert.Contains("audio New Game Object = - stopped, 0 calls", o);
            Assert.Contains("audio SoundManager = Gameplay stopped", o);
            Assert.Contains("audio SoundManager = Gameplay playing", o);

            // settings saved with an empty hero notice list still let the heroes load
            File.WriteAllText(Path.Combine(save, "gamesetting.json"), "{\"SFX\":false,\"HeroNotices\":[]}");
            // gamesetting.json is replaced with only SFX and an empty HeroNotices list, and the
            // heroes must still load from it.
            Assert.Contains("HeroInfo_0.Level = 1", Game.Play(save, "run 6", "show HeroInfo_0.Level", "quit"));

            // The seeded progress starts at level 2, wave 9; fighting the boss switches the music
            // to Boss, and leaving returns it to Gameplay.
            o = Game.Play(NewSave("{\"ModeProgress\":{\"0\":{\"-1\":{\"Level\":2,\"Wave\":9}}}}"), "run 8",
                "call LevelUIInfo.FightBossCallback", "run 2", "audio", "call LevelUIInfo.LeaveBossCallback", "run 4", "audio", "quit");
            string[] music = o.Split('\n').Where(l => l.StartsWith("audio SoundManager")).ToArray();
            // Only lines starting with audio SoundManager are compared, one for each audio
            // command.
            Assert.Equal(new[] { "audio SoundManager = Boss playing, 3 calls", "audio SoundManager = Gameplay playing, 5 calls" }, music);
        }

        [Fact]
        public void OfflineGoldIsOfferedAfterMoreThan120SecondsAwayAndItsCoinsAreCollected()
        {
            string save = Game.NewSave(), settings = Path.Combine(save, "gamesetting.json");
            Game.Play(save, "run 2", "focus false", "kill");
            Assert.True(File.Exists(Path.Combine(save, "gamedata.json")));
            string text = File.ReadAllText(settings);
            string left = Regex.Match(text, "\"OfflineGoldDate\":\"([^\"]*)\"").Groups[1].Value;
            // Losing focus writes gamedata.json and records OfflineGoldDate in gamesetting.json
            // within a minute of now.
            Assert.InRange((DateTime.Now - DateTime.Parse(left)).TotalSeconds, 0, 60);
            // 1000 s away with one hero at level 1: 1000 * 1 / 10 = 100 gold
            File.WriteAllText(settings, text.Replace(left, DateTime.Parse(left).AddSeconds(-1000).ToString()));

            string o = Game.Play(save, "run 1", "show OfflineGold.Active", "show GameCurrency.GoldValue", "click OfflineGold", "run 3",
                "show OfflineGold.Active", "show GameCurrency.GoldValue", "focus false", "focus true", "run 1", "show OfflineGold.Active", "kill");
            Assert.Equal("true", Game.Shown(o, "OfflineGold.Active")[0]);
            // Collecting must add at least the computed 100 gold; the bound of 110 leaves slack
            // for other gold earned during the run.
            Assert.InRange(long.Parse(Game.Shown(o, "GameCurrency.GoldValue")[1]) - long.Parse(Game.Shown(o, "GameCurrency.GoldValue")[0]), 100, 110);
            Assert.Equal("false", Game.Shown(o, "OfflineGold.Active")[1]);
            // a short absence offers nothing
            Assert.Equal("false", Game.Shown(o, "OfflineGold.Active")[2]);
        }

        [Fact]
        public void GameDataSavesEveryFiveMinutesOfPlayAndOnPauseWithTheSettings()
        {
            // stage 50: a level-1 hero earns nothing there, so nothing else saves
            const string stage50 = "{\"ModeProgress\":{\"0\":{\"-1\":{\"Level\":50}}}}";
            string save = NewSave(stage50), data = Path.Combine(save, "gamedata.json");
            Game.Play(save, "run 299", "kill");
            // After 299 seconds and a kill the file is exactly the seeded text, since stage 50
            // earns nothing; past 300 seconds the periodic save adds Gold.
            Assert.Equal(stage50, File.ReadAllText(data));
            Game.Play(save, "run 301", "kill");
            Assert.Contains("\"Gold\":", File.ReadAllText(data));

            save = NewSave(stage50);
            // Pausing saves game data and settings together, so the switched-off music shows up in
            // gamesetting.json.
            Game.Play(save, "run 5", "call GameSettings.MusicDelegate", "pause true", "kill");
            Assert.Contains("\"Gold\":", File.ReadAllText(Path.Combine(save, "gamedata.json")));
            Assert.Contains("\"Music\":false", File.ReadAllText(Path.Combine(save, "gamesetting.json")));
        }
    }
}
