using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace TormeRix.Tests
{
    /// <summary>The BattleHUD and the tutorial, played through the example with the HUD's own buttons.</summary>
    public class HudTests
    {
        const string Item = "{\"TemplateId\":0,\"Effects\":[{\"Name\":\"DamageBuff\",\"Percentage\":10,\"Amount\":1}],\"CharacterRequirement\":[0]}";

        /// <summary>A save at stage 3 wave 2 (past the tutorial, no free spin due) with that much gold and gems, the heroes and items of hero 0.</summary>
        static string Seed(string gold, int items = 0, string heroes = "{\"HeroID\":0,\"IsLeader\":true,\"Level\":5,\"EvolutionPieceCollected\":10}")
        {
            string save = Game.NewSave();
            File.WriteAllText(Path.Combine(save, "gamedata.json"), "{\"Gold\":\"" + gold + "\",\"Gem\":\"" + gold + "\",\"Level\":3,\"ModeProgress\":{\"0\":{\"-1\":{\"Level\":3,\"Wave\":2}},\"1\":{},\"2\":{}}}");
            File.WriteAllText(Path.Combine(save, "heroesdata.json"), "{\"HeroDataList\":[" + heroes + "]}");
            File.WriteAllText(Path.Combine(save, "casinodata.json"), "{\"NextFreeSpinRealtime\":\"2999-01-01\"}");
            File.WriteAllText(Path.Combine(save, "InventoryData.json"), "{\"Equipments\":{" + string.Join(",", Enumerable.Range(0, items).Select(i => "\"" + i + "\":" + Item)) + "}}");
            return save;
        }


        [Fact]
        public void TutorialStepsRunAndAFinishedTutorialDoesNotReopen()
        {
            string save = Game.NewSave();
            // step 0 freezes combat until its area (top above bottom, as viewport y runs up) is touched, step 1 follows
            // 3 s later, step 2 highlights the upgrade button once the first upgrade is affordable and the touch presses it
            string first = Game.Play(save, "run 5", "show GameCurrency.GoldValue", "run 3", "show GameCurrency.GoldValue", "tap TutorialMask",
                "run 4", "tap TutorialMask", "run 20", "tap TutorialMask", "show HeroInfo_0.Level", "run 5", "show GameCurrency.GoldValue");
            Assert.DoesNotContain("no active object", first);
            Assert.Equal(new[] { "0", "0" }, Game.Shown(first, "GameCurrency.GoldValue").Take(2));
            Assert.Equal("2", Game.Shown(first, "HeroInfo_0.Level")[0]);
            Assert.NotEqual("0", Game.Shown(first, "GameCurrency.GoldValue")[2]);

            string second = Game.Play(save, "run 8", "tap TutorialMask");
            Assert.Contains("no active object TutorialMask", second);
        }

        [Fact]
        public void HudTextsShowTheCurrentValuesAndFollowAnUpgrade()
        {
            string output = Game.Play(Seed("100000"), "run 12", "show LevelUIInfo.WaveCount", "ui Gold", "ui Stage", "ui Wave", "ui Owned0",
                "click Upgrade0", "ui Gold", "ui Owned0");
            Assert.Contains("Wave/Text: \"Wave " + Game.Shown(output, "LevelUIInfo.WaveCount")[0] + "/10\"", output);
            Assert.Contains("Stage/Text: \"Stage 3\"", output);
            Assert.Matches("Gold/Text: \"100K\"[\\s\\S]*Info0: \"Jack Lv 5 DMG 23\"[\\s\\S]*Price0: \"31\"[\\s\\S]*click Upgrade0"
                + "[\\s\\S]*Gold/Text: \"99.9K\"[\\s\\S]*Info0: \"Jack Lv 6 DMG 27\"[\\s\\S]*Price0: \"37\"", output);
        }

        [Fact]
        public void DisabledHudButtonsDoNothing()
        {
            string poor = Game.Play(Seed("10"), "run 2", "click Upgrade0", "click SkillUp0", "show HeroInfo_0.Level", "show HeroInfo_0.active_skill.SkillLevel",
                "click Unlock1", "show HeroBasicInfo.NextUnlockHero", "click OfflineGold", "click Spin", "show GameCurrency.GoldValue", "show Casino.TargetAngle",
                "click Skill0", "run 3", "click Skill0", "ui Owned0");
            Assert.Contains("HeroInfo_0.Level = 5", poor);
            Assert.Contains("SkillLevel = 1", poor);
            Assert.Contains("NextUnlockHero = 1", poor);
            Assert.Contains("GoldValue = 10\n", poor);
            Assert.Equal("0", Game.Shown(poor, "Casino.TargetAngle")[0]);
            // the skill button stays off while its cooldown runs: the second press did not restart it
            Assert.Contains("Owned0/Skill0: <SkillJack> [off]\n  Owned0/Skill0/Text: \"27\"", poor);
        }

        [Fact]
        public void EquipmentListPagesAndCountsOnlyRealItems()
        {
            // 7 items, 6 a page: page 2 holds item 6; once it is discarded, 6 items make one page again
            string output = Game.Play(Seed("10", items: 7), "run 2", "click NextPage", "click Equip", "show HeroInfo_0.HeroEquipments.CurrentEquip.0.ItemId",
                "click Discard", "click NextPage", "click Equip", "show HeroInfo_0.HeroEquipments.CurrentEquip.0.ItemId");
            Assert.Contains("CurrentEquip.0.ItemId = 6", output);
            Assert.Contains("CurrentEquip.0.ItemId = 0", output);
        }

        [Fact]
        public void CasinoFollowsGemChangesAndShowsItsPriceAndGold()
        {
            string output = Game.Play(Seed("10"), "run 2", "ui Casino", "click Cheat", "run 1", "click Add Gem: 1000", "run 0.5", "ui Casino",
                "click Spin", "show Casino.TargetAngle");
            Assert.Matches(@"Casino/Spin: \[off\][\s\S]*Casino/Text: ""Spin 50 gems: \d+ / [\d.]+K gold""\s+Casino/Spin: \[on\]", output);
            Assert.NotEqual("0", Game.Shown(output, "Casino.TargetAngle")[0]);
        }

        [Fact]
        public void AHeroNoticeShowsInItsSlotAndClearsWhenViewed()
        {
            // the unlock button reads the stage from MapInfoChange, published before the HUD's slot listens
            string output = Game.Play(Seed("10", heroes: "{\"HeroID\":0,\"IsLeader\":true,\"Level\":5}"), "run 2", "event MapInfoChange", "click Unlock1",
                "show NewHeroNotice.HeroNotice", "ui Hero1", "click NewNotice1", "show NewHeroNotice.HeroNotice", "ui Hero1");
            Assert.Equal(new[] { "true", "false" }, Game.Shown(output, "NewHeroNotice.HeroNotice"));
            Assert.Single(Regex.Matches(output, "Hero1/NewNotice1: \\[on\\]"));
        }

        [Fact]
        public void AnItemWithANegativeIdCanBeDiscarded()
        {
            string save = Seed("10");
            File.WriteAllText(Path.Combine(save, "InventoryData.json"), "{\"Equipments\":{\"-5\":" + Item + "}}");
            string output = Game.Play(save, "run 2", "click Discard", "show HeroInfo_0.HeroEquipments.AllEquiments");
            Assert.Contains("AllEquiments = {-1: {ItemId: -1,", output);
        }

        [Fact]
        public void MenuButtonsOpenTheQuestAchievementAndCheatPopups()
        {
            string output = Game.Play(Seed("10"), "run 2", "click DailyQuest", "run 1", "ui PopUpDailyQuest(Clone)", "back", "run 1",
                "click Achievement", "run 1", "ui PopUpAchievement(Clone)", "back", "run 1", "click Cheat", "run 1", "ui PopUpCheat(Clone)");
            // `ui` prints an object's UI only while it is active
            foreach (string popup in new[] { "PopUpDailyQuest(Clone)", "PopUpAchievement(Clone)", "PopUpCheat(Clone)" })
                Assert.Contains("> ui " + popup + "\n  " + popup + "/", output);
        }
    }
}
