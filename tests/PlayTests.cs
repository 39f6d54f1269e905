using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace TormeRix.Tests
{
    /// <summary>The core play loop, played through the example host as a player would.</summary>
    public class PlayTests
    {
        /// <summary>Taps through tutorial steps 0 and 1 and presses the highlighted upgrade button of step 2.</summary>
        static readonly string[] PastTutorial = { "run 6", "tap 540 960", "run 4", "tap 540 960", "run 20", "tap UpgradeButton" };

        /// <summary>A save folder whose game data stands at that stage and wave.</summary>
        public static string SaveAt(int stage, int wave, int gold = 0, int jackLevel = 1)
        {
            string save = Game.NewSave();
            if (jackLevel > 1) // past the level-1 upgrade that tutorial step 2 waits for
                File.WriteAllText(Path.Combine(save, "heroesdata.json"), "{\"HeroDataList\":[{\"HeroID\":0,\"IsLeader\":true,\"Level\":" + jackLevel + "}]}");
            File.WriteAllText(Path.Combine(save, "gamedata.json"), "{\"Gold\":\"" + gold + "\",\"Gem\":\"0\",\"ModeProgress\":{\"0\":{\"-1\":{\"Level\":" + stage + ",\"Wave\":" + wave + "}},\"1\":{},\"2\":{}}}");
            return save;
        }


        public static int Number(string shown, string field)
        {
            return int.Parse(Regex.Match(shown, field + ": (-?\\d+)").Groups[1].Value);
        }

        [Fact]
        public void StartShowsLoadingThenFirstWaveAndMakesASave()
        {
            string save = Game.NewSave();
            string output = Game.Play(save, "run 0.5", "show LevelUIInfo", "event LevelUIInfo", "show LevelUIInfo.WaveCount", "run 5.5", "show GameCurrency", "show LevelUIInfo",
                "show MapInfoChange", "show HeroBasicInfo", "show EnemyNumChange", "quit");
            Assert.Equal(new[] { "null", "{IsBossWave: false, IsRandomWave: false, WaveCount: 1, MaxWave: 10, LeaveBossCallback: <callback>, FightBossCallback: <callback>}" }, Game.Shown(output, "LevelUIInfo"));
            // the HUD may ask for the level info before the loaded stage's first frame
            Assert.Equal(new[] { "1" }, Game.Shown(output, "LevelUIInfo.WaveCount"));
            Assert.Equal("{GoldValue: 0, GemValue: 0, GoldDisplayValue: 0, GemDisplayValue: 0}", Game.Shown(output, "GameCurrency")[0]);
            Assert.Contains("CurrentLevel: 1, NextLevel: 2", Game.Shown(output, "MapInfoChange")[0]);
            Assert.Contains("CurrentLeaderUISlot: 0", Game.Shown(output, "HeroBasicInfo")[0]);
            Assert.Contains("WaveRemainEnemies: 3", Game.Shown(output, "EnemyNumChange")[0]);
            Assert.Contains("\"HeroID\":0,\"IsLeader\":true", File.ReadAllText(Path.Combine(save, "heroesdata.json")));
        }

        [Fact]
        public void HeroesFightDieAndAreReborn()
        {
            string output = Game.Play(SaveAt(30, 3), Enumerable.Range(0, 16).SelectMany(i => new[] { "run 1", "show HeroInfo_0.IsDead" }).Append("quit").ToArray());
            string deaths = string.Concat(Game.Shown(output, "HeroInfo_0.IsDead").Select(d => d == "true" ? "x" : "-"));
            Assert.Matches("^-+x+-+", deaths);
        }

        [Fact]
        public void TapsMakeTheLeaderAttackAtOnce()
        {
            string[] taps = Enumerable.Range(0, 10).SelectMany(i => new[] { "tap 540 1500", "run 0.15" }).ToArray();
            string tapped = Game.Play(SaveAt(1, 1), new[] { "run 5" }.Concat(taps).Concat(new[] { "show LevelUIInfo", "quit" }).ToArray());
            string idle = Game.Play(SaveAt(1, 1), "run 6.5", "show LevelUIInfo", "quit");
            // ten taps clear the wave of three before the auto attacks alone could
            Assert.True(Number(Game.Shown(tapped, "LevelUIInfo")[0], "WaveCount") > Number(Game.Shown(idle, "LevelUIInfo")[0], "WaveCount"));
        }

        [Fact]
        public void KillsPayTheirGoldIntoTheBalance()
        {
            string output = Game.Play(Game.NewSave(), PastTutorial.Concat(new[] { "show GameCurrency", "run 10", "show GameCurrency", "show HeroInfo_0.DamageInfoText", "quit" }).ToArray());
            string[] gold = Game.Shown(output, "GameCurrency");
            Assert.True(Number(gold[1], "GoldValue") > Number(gold[0], "GoldValue"));
        }

        [Fact]
        public void BossWaveCanBeLeftFoughtAndBeatenToRaiseTheStage()
        {
            // a game saved on the boss wave comes back to repeated waves until the fight button is pressed
            string output = Game.Play(SaveAt(1, 9, 200), "run 1", "tap UpgradeButton", "call HeroInfo_0.UpgradeDelegate", "call HeroInfo_0.UpgradeDelegate",
                "run 6", "show LevelUIInfo", "call LevelUIInfo.FightBossCallback", "run 8", "show LevelUIInfo", "show BossInfoChange",
                "call LevelUIInfo.LeaveBossCallback", "run 3", "show LevelUIInfo", "call LevelUIInfo.FightBossCallback", "run 40",
                "show MapInfoChange", "show HeroBasicInfo", "show GameCurrency", "run 20", "show LevelUIInfo", "quit");
            string[] level = Game.Shown(output, "LevelUIInfo");
            Assert.Contains("IsBossWave: false, IsRandomWave: true", level[0]);
            Assert.Contains("IsBossWave: true", level[1]);
            Assert.Matches("CurrentBossTimeRatio: 0\\.[0-9]", Game.Shown(output, "BossInfoChange")[0]);
            Assert.Contains("IsBossWave: false, IsRandomWave: true", level[2]);
            Assert.Contains("CurrentLevel: 2", Game.Shown(output, "MapInfoChange")[0]);
            Assert.Contains("NextUnlockHero: 2", Game.Shown(output, "HeroBasicInfo")[0]);
            // after the hero's unlock intro the fight goes on at stage 2
            Assert.True(Number(level[3], "WaveCount") > 1);

            // leaving the boss during its intro, after a hero's intro has ended, lets the fight go on
            output = Game.Play(SaveAt(2, 9), "run 6", "call HeroInfo_1.UnlockDelegate", "run 5", "call LevelUIInfo.FightBossCallback", "run 1",
                "call LevelUIInfo.LeaveBossCallback", "run 10", "show GameCurrency.GoldValue", "quit");
            Assert.NotEqual("0", Game.Shown(output, "GameCurrency.GoldValue")[0]);
        }

        [Fact]
        public void BossTimerRunningOutLeavesTheBossAndTheHeroesFightOn()
        {
            // too weak for the boss: its timeout blow kills the hero and 3 s later the game leaves the boss
            string output = Game.Play(SaveAt(3, 9), "run 5", "call LevelUIInfo.FightBossCallback", "run 35", "show HeroInfo_0.IsDead",
                "run 8", "show LevelUIInfo", "show HeroInfo_0.IsDead", "run 12", "show GameCurrency.GoldValue", "quit");
            Assert.Equal(new[] { "true", "false" }, Game.Shown(output, "HeroInfo_0.IsDead"));
            Assert.Contains("IsBossWave: false, IsRandomWave: true", Game.Shown(output, "LevelUIInfo")[0]);
            Assert.NotEqual("0", Game.Shown(output, "GameCurrency.GoldValue")[0]);
        }

        [Fact]
        public void MirrorAndGoldWavesAppearAndTheFairyDropsATreasure()
        {
            // about a hundred waves: each may be a mirror hero (6%) and may hold the gold Mimic (10% a spawn)
            string[] poll = { "run 3", "objects Mimic(Clone)" };
            string[] heroes = Enumerable.Range(0, 5).SelectMany(i => new[] { "event HeroInfo_" + i, "show HeroInfo_" + i + ".Relic" }).ToArray();
            string waves = Game.Play(SaveAt(2, 1, 0, 5), Enumerable.Repeat(poll, 500).SelectMany(c => c).Concat(heroes).Append("quit").ToArray());
            Assert.Contains("objects Mimic(Clone) = 1", waves);
            // a beaten mirror hero pays a relic piece to a hero
            Assert.True(Enumerable.Range(0, 5).SelectMany(i => Game.Shown(waves, "HeroInfo_" + i + ".Relic")).Sum(r => r == "null" ? 0 : int.Parse(r)) > 0);

            // past stage 5 a fairy flies by every 60 s; a tap drops its treasure, which pays when it lands
            string fairy = Game.Play(SaveAt(6, 1, 0, 2), "run 68", "objects Fairy(Clone)", "tap Fairy(Clone)", "objects Treasure(Clone)", "run 3",
                "objects Treasure(Clone)", "objects Fairy(Clone)", "quit");
            Assert.Contains("objects Fairy(Clone) = 1\n", fairy);
            Assert.Contains("objects Treasure(Clone) = 1\n", fairy);
            Assert.Contains("objects Treasure(Clone) = 0\n", fairy);
            Assert.Contains("objects Fairy(Clone) = 0\n", fairy);
        }

        [Fact]
        public void QuitSavesAndASecondStartContinues()
        {
            string save = SaveAt(3, 4);
            Game.Play(save, "run 30", "show LevelUIInfo", "quit");
            string first = File.ReadAllText(Path.Combine(save, "gamedata.json"));
            string output = Game.Play(save, "run 6", "show LevelUIInfo", "show MapInfoChange", "show GameCurrency", "quit");
            Assert.Contains("CurrentLevel: 3", Game.Shown(output, "MapInfoChange")[0]);
            Assert.Contains("\"Gold\":\"" + Number(Game.Shown(output, "GameCurrency")[0], "GoldValue") + "\"", first);
        }

        [Fact]
        public void BackOpensTheExitDialogAndYesQuits()
        {
            string save = SaveAt(2, 1);
            string output = Game.Play(save, "run 3", "back", "run 0.5", "back", "run 0.5", "click Yes", "show LevelUIInfo", "back", "run 0.5", "click Yes", "show GameCurrency");
            Assert.Single(Game.Shown(output, "LevelUIInfo"));
            Assert.Empty(Game.Shown(output, "GameCurrency"));
            Assert.True(File.Exists(Path.Combine(save, "heroesdata.json")));
        }
    }
}
