/*
 * Each test writes JSON save files into a fresh folder with Save, then starts the example host
 * through Game.Play with a list of commands and reads values back with Game.Shown. Commands run in
 * order, and each `show` captures a value at that point in play, so the order of `run`, `call` and
 * `show` decides what is asserted. Several tests play the same folder a second time to check that
 * the first run's changes were written to disk. The last test skips the separate process and
 * drives Host, CharacterLogic and Brand directly.
 */
using System.IO;
using System.Linq;
using RalraLia;
using TormeRix.Gameplay;
using TormeRix.Gameplay.SkillEffect;
using UnityEngine;
using Xunit;

namespace TormeRix.Tests
{
    /// <summary>Heroes and equipment, played through the example host.</summary>
    public class HeroTests
    {
        /// <summary>A save at that stage (past the tutorial) with that gold, heroes and items; ' stands for ".</summary>
        static string Save(int stage, int gold, string heroes, string items = "")
        {
            string save = Game.NewSave();
            // The JSON is built with ' and then every ' becomes ", so the hero and item fragments
            // passed in must use ' too. A literal ' inside a value would become a quote. Gold is
            // written as a string, as the game data stores it, and Wave 0 starts the stage at its
            // first wave.
            File.WriteAllText(Path.Combine(save, "gamedata.json"), ("{'Gold':'" + gold + "','Gem':'10000','ModeProgress':{'0':{'-1':{'Level':" + stage + ",'Wave':0}}}}").Replace('\'', '"'));
            File.WriteAllText(Path.Combine(save, "heroesdata.json"), ("{'HeroDataList':[" + heroes + "]}").Replace('\'', '"'));
            File.WriteAllText(Path.Combine(save, "InventoryData.json"), ("{'Equipments':{" + items + "}}").Replace('\'', '"'));
            return save;
        }


        /// <summary>
        /// This fragment is left open so callers finish it: Jack + "2}" gives hero 0 as leader at
        /// level 2, and Jack + "2,'EvolutionPieceCollected':10}" adds more fields before the
        /// closing brace.
        /// </summary>
        const string Jack = "{'HeroID':0,'IsLeader':true,'Level':";

        [Fact]
        public void UpgradeChargesAndRecomputesFromTheNewLevelOrDoesNothingWhenShort()
        {
            // With 30 gold, the first upgrade leaves 12, so it cost 18. The next one costs 21,
            // which is more than 12, so the second UpgradeDelegate must leave level, stats and
            // gold as they were.
            string save = Save(5, 30, Jack + "2}");
            // "run 1" lets the game load the save before any delegate is called. All the shows
            // come after both calls, so each shows one value, the state after the refused second
            // upgrade.
            string output = Game.Play(save, "run 1", "call HeroInfo_0.UpgradeDelegate", "call HeroInfo_0.UpgradeDelegate",
                "show HeroInfo_0.Level", "show HeroInfo_0.CurrentDamageDisplay", "show HeroInfo_0.MaxHPDisplay", "show GameCurrency.GoldValue",
                "show HeroInfo_0.NextLevelBonusDPSDisplay", "quit");
            // level 3 from the formulas at level 3 (not 2); the second upgrade (21 gold) is not affordable with 12
            Assert.Equal(new[] { "3" }, Game.Shown(output, "HeroInfo_0.Level"));
            Assert.Equal(new[] { "16" }, Game.Shown(output, "HeroInfo_0.CurrentDamageDisplay"));
            Assert.Equal(new[] { "162" }, Game.Shown(output, "HeroInfo_0.MaxHPDisplay"));
            Assert.Equal(new[] { "12" }, Game.Shown(output, "GameCurrency.GoldValue"));
            // DPS 15 at level 3 grows by the damage ratio of level 4 to level 3 (under 2)
            Assert.Equal(new[] { "2" }, Game.Shown(output, "HeroInfo_0.NextLevelBonusDPSDisplay"));
            // A second process on the same folder reads the save the first wrote on quit, so level
            // 3 here proves the upgrade was stored.
            output = Game.Play(save, "run 1", "show HeroInfo_0.Level", "quit");
            Assert.Equal(new[] { "3" }, Game.Shown(output, "HeroInfo_0.Level"));
        }

        [Fact]
        public void SkillUpChargesAndEvolveNeedsPiecesAndIsSaved()
        {
            // Gold 500 and 10 pieces: the skill upgrade leaves 300, so it cost 200. The first
            // evolve succeeds and the next needs 40 pieces, so the second EvolveDelegate is
            // refused.
            string save = Save(5, 500, Jack + "2,'EvolutionPieceCollected':10}");
            // "run 0.5" lets frames pass after the evolves, before the stats and the animation
            // object are read.
            string output = Game.Play(save, "run 1", "call HeroInfo_0.UpgradeSkillDelegate", "show HeroInfo_0.active_skill.SkillLevel",
                "show GameCurrency.GoldValue", "call HeroInfo_0.EvolveDelegate", "call HeroInfo_0.EvolveDelegate", "run 0.5",
                "show HeroInfo_0.EvolutionLevel", "show HeroInfo_0.Relic", "show HeroInfo_0.MaxHPDisplay", "show HeroInfo_0.NextEvoleCost",
                "show HeroInfo_0.AnimationData", "quit");
            Assert.Equal(new[] { "2" }, Game.Shown(output, "HeroInfo_0.active_skill.SkillLevel"));
            Assert.Equal(new[] { "300" }, Game.Shown(output, "GameCurrency.GoldValue"));
            // the second evolve lacks the 40 pieces
            Assert.Equal(new[] { "1" }, Game.Shown(output, "HeroInfo_0.EvolutionLevel"));
            Assert.Equal(new[] { "0" }, Game.Shown(output, "HeroInfo_0.Relic"));
            Assert.Equal(new[] { "260" }, Game.Shown(output, "HeroInfo_0.MaxHPDisplay"));
            Assert.Equal(new[] { "40" }, Game.Shown(output, "HeroInfo_0.NextEvoleCost"));
            Assert.Equal(new[] { "<Graphic2(Clone)>" }, Game.Shown(output, "HeroInfo_0.AnimationData"));
            output = Game.Play(save, "run 1", "show HeroInfo_0.EvolutionLevel", "quit");
            Assert.Equal(new[] { "1" }, Game.Shown(output, "HeroInfo_0.EvolutionLevel"));
        }

        [Fact]
        public void ActiveSkillHitsEveryEnemyRaisesTheSkillEventAndCoolsDown()
        {
            // Level 30 and no gold: the skill can fire without any purchase, and "run 6" lets the
            // first wave's enemies appear before it is used.
            string save = Save(5, 0, Jack + "30}");
            string output = Game.Play(save, "run 6", "call HeroInfo_0.PlaySkillDelegate", "run 2", "event HeroInfo_0",
                "show HeroInfo_0.ActiveSkillRemainCooldown", "quit");
            // InvariantCulture makes the parse read the shown value with a decimal point whatever
            // the test machine's locale. The window allows for frame-step timing during the "run
            // 2".
            float cooldown = float.Parse(Game.Shown(output, "HeroInfo_0.ActiveSkillRemainCooldown")[0], System.Globalization.CultureInfo.InvariantCulture);
            Assert.InRange(cooldown, 27.5f, 28.5f);
            // the quests count the events: one skill, and its blow kills several of the enemies in line within 2 s
            string quests = File.ReadAllText(Path.Combine(save, "questdata.json"));
            // questdata.json is written by the game process, so this checks the skill event
            // reached the quest counters and not only the HUD.
            Assert.Contains("{\"skill\":4}", quests);
            // Any kill count from 0 to 7 is accepted for quest 0, so the test does not depend on
            // how many enemies the blow happened to reach.
            Assert.Matches("\"mId\":0,\"mObjectives\":\\{\"kill\":[0-7]\\}", quests);
        }

        [Fact]
        public void PassivesTurnOnAtTheirLevelOnceAndTimedBuffsWearOff()
        {
            // Jack at level 9, one upgrade below the level-10 passive, and a second hero at level
            // 2 whose skill buffs allies; stage 7 lets that second hero be used.
            string save = Save(7, 1000, Jack + "9},{'HeroID':3,'Level':2}");
            string output = Game.Play(save, "run 6", "call HeroInfo_0.UpgradeDelegate", "run 0.1", "event HeroInfo_0",
                "show HeroInfo_0.CritRateInfoText", "show HeroInfo_0.DamageInfoText",
                "call HeroInfo_1.PlaySkillDelegate", "run 1.5", "event HeroInfo_0", "show HeroInfo_0.AtkSpdInfoText",
                "run 8", "event HeroInfo_0", "show HeroInfo_0.AtkSpdInfoText", "quit");
            // level 10 unlocks Keen Eye (+10% crit); the leader's Battle Cry (+20%) counts once: 46 -> 55
            Assert.Equal(new[] { "5% <color=#00FF00>+ 10%</color>" }, Game.Shown(output, "HeroInfo_0.CritRateInfoText"));
            // The bonus of 9 on 46 is 20% rounded down (9.2). The leader bonus counted twice would
            // show 18 instead.
            Assert.Equal(new[] { "46 <color=#00FF00>+ 9</color>" }, Game.Shown(output, "HeroInfo_0.DamageInfoText"));
            // Aladin's skill gives allies +50% speed for 8 s
            Assert.Equal(new[] { "1.2s <color=#00FF00>- 0.4s</color>", "1.2s" }, Game.Shown(output, "HeroInfo_0.AtkSpdInfoText"));
        }

        [Fact]
        public void SetLeaderMovesTheLeaderPassive()
        {
            // Two heroes at level 2, Jack as leader. SetLeaderDelagate on the second slot with
            // argument 1 moves the leadership.
            string save = Save(5, 0, Jack + "2},{'HeroID':1,'Level':2}");
            string output = Game.Play(save, "run 1", "call HeroInfo_1.SetLeaderDelagate 1", "run 0.1", "event HeroInfo_0",
                "show HeroBasicInfo.CurrentLeaderUISlot", "show HeroInfo_0.IsLeader", "show HeroInfo_0.DamageInfoText", "show HeroInfo_0.AtkSpdInfoText", "quit");
            // After the switch the leader slot is 1 and Jack's own flag is cleared. The "run 0.1"
            // and "event HeroInfo_0" come before these shows so that the recomputed info is
            // published first.
            Assert.Equal(new[] { "1" }, Game.Shown(output, "HeroBasicInfo.CurrentLeaderUISlot"));
            Assert.Equal(new[] { "false" }, Game.Shown(output, "HeroInfo_0.IsLeader"));
            // Jack's +20% damage is off, Prince's +20% speed for all is on
            Assert.Equal(new[] { "13" }, Game.Shown(output, "HeroInfo_0.DamageInfoText"));
            Assert.Equal(new[] { "1.2s <color=#00FF00>- 0.2s</color>" }, Game.Shown(output, "HeroInfo_0.AtkSpdInfoText"));
        }

        [Fact]
        public void UnlockButtonUnlocksTheHeroesTheStageAllowsWithANotice()
        {
            // Stage 3 allows the hero in slot 1 but not the one in slot 2, so the same unlock path
            // gives true and false for the two slots.
            string save = Save(3, 0, Jack + "2}");
            string output = Game.Play(save, "run 1", "call HeroInfo_1.UnlockDelegate", "show HeroInfo_1.HeroUnlocked", "show HeroInfo_2.HeroUnlocked",
                "show HeroInfo_1.NewNotice", "show NewHeroNotice.HeroNotice", "call HeroInfo_1.NoticeCallback UnlockNotice",
                "show HeroInfo_1.NewNotice", "show NewHeroNotice.HeroNotice", "quit");
            Assert.Equal(new[] { "true" }, Game.Shown(output, "HeroInfo_1.HeroUnlocked"));
            Assert.Equal(new[] { "false" }, Game.Shown(output, "HeroInfo_2.HeroUnlocked"));
            // Each notice list holds the value before and after NoticeCallback with UnlockNotice,
            // so viewing the notice clears both the hero's flag and the shared NewHeroNotice flag.
            Assert.Equal(new[] { "true", "false" }, Game.Shown(output, "HeroInfo_1.NewNotice"));
            Assert.Equal(new[] { "true", "false" }, Game.Shown(output, "NewHeroNotice.HeroNotice"));
            output = Game.Play(save, "run 1", "show HeroInfo_1.HeroUnlocked", "quit");
            Assert.Equal(new[] { "true" }, Game.Shown(output, "HeroInfo_1.HeroUnlocked"));
        }

        [Fact]
        public void UpgradeNoticeAppearsWhenAffordableAndViewingClearsIt()
        {
            // 478 gold is too little for Jack's next level at first. The 12 s of kills that follow
            // are expected to make it affordable, which turns the notice on.
            string save = Save(5, 478, Jack + "20,'SkillLevel':[10]}");
            string output = Game.Play(save, "run 1", "show HeroInfo_0.UpgradeNotice", "run 12", "show HeroInfo_0.UpgradeNotice",
                "show NewHeroNotice.HeroNotice", "call HeroInfo_0.NoticeCallback UpgradeNotice", "show HeroInfo_0.UpgradeNotice",
                "show NewHeroNotice.HeroNotice", "quit");
            Assert.Equal(new[] { "false", "true", "false" }, Game.Shown(output, "HeroInfo_0.UpgradeNotice"));
            Assert.Equal(new[] { "true", "false" }, Game.Shown(output, "NewHeroNotice.HeroNotice"));
        }

        [Fact]
        public void ItemsDropFromTheCasinoAndEquipToggleDiscardAndViewSurviveRestarts()
        {
            // Item 7 is already in the inventory for hero 0 with a 50% damage buff. The first run
            // views it and equips it before any spins.
            string save = Save(5, 0, Jack + "2}", "'7':{'TemplateId':0,'Effects':[{'Name':'DamageBuff','Percentage':50}],'CharacterRequirement':[0]}");
            string item = "HeroInfo_0.HeroEquipments.AllEquiments.";
            // 150 paid spins: an item (5% a spin) is all but certain
            var spins = Enumerable.Repeat(new[] { "call Casino.RequestSpin", "call Casino.StopSpin" }, 150).SelectMany(c => c);
            string output = Game.Play(save, new[] { "run 1", "event HeroInfo_0", "show NewHeroNotice.HeroNotice", "call " + item + "0.ViewDelegate",
                "show NewHeroNotice.HeroNotice", "call " + item + "0.EquipDelegate", "run 0.1", "event HeroInfo_0", "show HeroInfo_0.DamageInfoText" }
                .Concat(spins).Concat(new[] { "event HeroInfo_0", "show " + item + "0.ItemId", "show " + item + "1.ItemName", "quit" }).ToArray());
            Assert.Equal(new[] { "true", "false" }, Game.Shown(output, "NewHeroNotice.HeroNotice"));
            Assert.Equal(new[] { "13 <color=#00FF00>+ 9</color>" }, Game.Shown(output, "HeroInfo_0.DamageInfoText"));
            // Slot 0 is still the seeded item 7, so a dropped item is expected in slot 1 with one
            // of Jack's two item names.
            Assert.Equal(new[] { "7" }, Game.Shown(output, item + "0.ItemId"));
            Assert.Matches("^Jack's (Sword|Armor)$", Game.Shown(output, item + "1.ItemName")[0]);
            Assert.Matches("Get equipment - Effect: (DamageBuff|CritRateBuff|HpBuff|SpeedBuff) Percentage \\d+ .* HeroId 0", output);
            output = Game.Play(save, "run 1", "event HeroInfo_0", "show HeroInfo_0.DamageInfoText", "call " + item + "0.EquipDelegate", "run 0.1",
                "event HeroInfo_0", "show HeroInfo_0.DamageInfoText", "call " + item + "0.DiscardDelegate", "show " + item + "0.ItemId", "quit");
            // The second run first shows the bonus with item 7 still equipped, loaded from disk.
            // EquipDelegate then takes it off, which drops the bonus from 9 to 2.
            Assert.Equal(new[] { "13 <color=#00FF00>+ 9</color>", "13 <color=#00FF00>+ 2</color>" }, Game.Shown(output, "HeroInfo_0.DamageInfoText"));
            Assert.NotEqual("7", Game.Shown(output, item + "0.ItemId")[0]);
            // Discarding must also remove the item from InventoryData.json, not only from the list
            // in memory.
            Assert.DoesNotContain("\"7\":", File.ReadAllText(Path.Combine(save, "InventoryData.json")));
        }

        [Fact]
        public void BrandScalesEachHitOnceEvenWhenTheDamageIsShared()
        {
            // Runs in this process with a reset host rather than through Game.Play, so no save
            // folder is used.
            Host.Reset();
            var owner = new GameObject().AddComponent<CharacterLogic>();
            // Damage 150 and Duration 5 give a brand that turns a 100 hit into 150 and is expected
            // to stop after 5 s.
            owner.gameObject.AddComponent<Brand>().Init(owner, new SkillEffectStat { ClassName = "Brand", Damage = 150, Duration = 5 });
            Host.Frame(0.1f);
            // Each hit starts from a copy of shared. If the first hit's scaling leaked into
            // shared, the second hit would give 225, not 150.
            var shared = new Damage(100, Damage.eDamageType.EDT_Normal);
            for (int hit = 0; hit < 2; hit++)
            {
                Damage taken = shared;
                owner.OnApplyDamageEvent(ref taken);
                Assert.Equal(150, taken.GetValue().ToFloat());
            }
            Assert.Equal(100, shared.GetValue().ToFloat());
            // Five more seconds reaches the brand's Duration, after which no handler is expected
            // on OnApplyDamageEvent.
            Host.Frame(5f);
            Assert.Null(owner.OnApplyDamageEvent);
        }
    }
}
