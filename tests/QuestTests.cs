/*
 * Tests the quest system from end to end. Each test sets up a save, with Game.NewSave alone or
 * with quest state written by SaveWithQuests. It then scripts a session through Game.Play and
 * asserts on the text that session prints. A save can be played more than once, so a second Play
 * sees whatever state the first one stored.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using Xunit;

namespace TormeRix.Tests
{
    public class QuestTests
    {
        /// <summary>A new save holding only this quest data; the daily-quest clock started `ago` ms before now.</summary>
        static string SaveWithQuests(long ago, string daily, string achievements, string claimed)
        {
            // The three fragments are pasted raw inside object braces, so each must be a valid
            // JSON member list, and an empty string yields an empty object. With ago = 61000, the
            // daily clock reads 61 s before now.
            string save = Game.NewSave();
            long time = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() - ago;
            File.WriteAllText(Path.Combine(save, "questdata.json"), "{\"mDailyQuestTime\":" + time + ",\"mDailyQuests\":{" + daily +
                "},\"mAchievementQuests\":{" + achievements + "},\"mClaimedQuests\":{" + claimed + "}}");
            return save;
        }

        [Fact]
        public void DailyQuestsAreAddedProgressByKillsPayOnceAndAreRemovedForGood()
        {
            // two kill quests one kill from done (gold x1, 10 gems); the minute for a new quest is up
            string save = SaveWithQuests(61000, "\"13\":{\"mId\":13,\"mObjectives\":{\"kill\":1}},\"15\":{\"mId\":15,\"mObjectives\":{\"kill\":1}}", "", "");
            // Jack upgraded once already, so the upgrade tutorial does not hold the UI when the reward pays for it
            File.WriteAllText(Path.Combine(save, "heroesdata.json"), "{\"HeroDataList\":[{\"HeroID\":0,\"IsLeader\":true,\"Level\":2}]}");
            // Claim is clicked once more than there are finished quests, so the extra click checks
            // that a reward is not paid twice. GameCurrency is printed before and after the claims
            // so that the totals can be compared.
            string output = Game.Play(save, "run 6", "tap 540 960", "run 3.5", "tap 540 960", "run 12", "send QuestManager ShowDailyQuest", "run 1", "ui PopUpDailyQuest",
                "show GameCurrency", "click Claim", "click Claim", "click Claim", "show GameCurrency", "quit");
            // Three quests are listed: the two seeded ones and one more added because the clock is
            // already past its interval.
            Assert.Contains("Status: \"Quest: 3/3\"", output);
            Assert.Contains("Quest0/Progress: \"30/30\"", output);
            Assert.Contains("Quest1/Progress: \"200/200\"", output);
            // Exactly two finish messages after three Claim clicks means each completed quest paid
            // only once.
            Assert.Equal(2, Regex.Matches(output, "A quest is finished").Count);
            MatchCollection currency = Regex.Matches(output, @"GoldValue: (\d+), GemValue: (\d+)");
            // currency[0] is the reading before claiming and currency[1] the reading after; gold
            // must rise by exactly 50 and gems must read 10.
            Assert.Equal(50, int.Parse(currency[1].Groups[1].Value) - int.Parse(currency[0].Groups[1].Value));
            Assert.Equal("10", currency[1].Groups[2].Value);

            // This replays the same save, so the claimed quests must not come back after a reload.
            string after = Game.Play(save, "run 1", "send QuestManager ShowDailyQuest", "run 1", "ui PopUpDailyQuest", "quit");
            // The pattern 5\d matches a countdown of 50 to 59 seconds.
            Assert.Matches("Status: \"Quest: 1/3 - New quest in 5\\ds\"", after);
            Assert.DoesNotContain("\"Defeat ", after);
        }

        [Fact]
        public void AchievementStepPaysAndMovesTheChainOnWithAStar()
        {
            // The script of kills, one skill cast and two upgrades brings the first achievement to
            // 10/10 before the popup opens.
            string output = Game.Play(Game.NewSave(), "run 6", "tap 540 960", "run 3.5", "tap 540 960", "run 1", "call HeroInfo_0.PlaySkillDelegate",
                "run 20", "tap UpgradeButton", "run 10", "tap UpgradeButton", "run 25", "send QuestManager ShowAchievement", "run 1", "ui PopUpAchievement", "click Claim", "run 1", "ui PopUpAchievement", "show GameCurrency", "quit");
            Assert.Contains("Achievement0/Description: \"Defeat 10 enemies\"", output);
            Assert.Contains("Achievement0/Progress: \"10/10\"", output);
            Assert.Contains("Achievement0/Claim: [on]", output);
            // The second chain has one of five steps done, so its Claim stays disabled.
            Assert.Contains("Achievement1/Progress: \"1/5\"", output);
            Assert.Contains("Achievement1/Claim: [off]", output);
            Assert.Contains("A quest is finished", output);
            // After the claim, the first row moves to the chain's next step, and its first star is
            // lit.
            Assert.Contains("Achievement0/Description: \"Defeat 100 enemies\"", output);
            Assert.Contains("Achievement0/Star0: <Star>", output);
            Assert.Contains("GemValue: 5,", output);
        }

        [Fact]
        public void DailyQuestPopupShowsRowsAndStatusAndClosesOnBack()
        {
            // Claim is clicked while the only quest has no progress. Back must then close the
            // popup, so the second ui lookup finds no active object.
            string output = Game.Play(Game.NewSave(), "run 2", "send QuestManager ShowDailyQuest", "run 1", "ui PopUpDailyQuest",
                "click Claim", "back", "run 1", "ui PopUpDailyQuest", "quit");
            Assert.Matches("Status: \"Quest: 1/3 - New quest in \\d+s\"", output);
            Assert.Matches("Quest0/Description: \"[^\"%]* \\d+ [^\"%]*\"", output);
            Assert.Matches("Quest0/Progress: \"0/\\d+\"", output);
            Assert.Matches("Quest0/Icon: <\\w+>", output);
            Assert.Matches("Quest0/Reward: \"\\d+\"", output);
            Assert.Contains("Quest0/Claim: [off]", output);
            Assert.DoesNotContain("Quest1/", output);
            // A disabled Claim must not finish anything.
            Assert.DoesNotContain("A quest is finished", output);
            Assert.Contains("no active object PopUpDailyQuest", output);
        }

        [Fact]
        public void LoadedQuestsKeepProgressDropUnknownObjectivesAndLightStarsPerChain()
        {
            // a saved count above the quest's total, an objective the quest no longer has, achievement progress
            // part way, and claimed steps in both chains
            string save = SaveWithQuests(0, "\"13\":{\"mId\":13,\"mObjectives\":{\"kill\":999,\"upgrade\":4}},\"10\":{\"mId\":10,\"mObjectives\":{\"gone\":1}}",
                "\"1\":{\"mId\":1,\"mObjectives\":{\"kill\":50}}", "\"0\":1,\"5\":1,\"6\":1");
            // Claimed ids 0, 5 and 6 put one claimed step in the first chain and two in the
            // second, which sets how many stars each row shows.
            string output = Game.Play(save, "run 1", "send QuestManager ShowDailyQuest", "run 1", "ui PopUpDailyQuest", "back", "run 1",
                "send QuestManager ShowAchievement", "run 1", "ui PopUpAchievement", "quit");
            // One daily row, left with no progress after the unknown objective is dropped, reads
            // 0/30 and cannot be claimed.
            Assert.Contains("Quest0/Progress: \"0/30\"", output);
            Assert.Contains("Quest0/Claim: [off]", output);
            // The other row, whose saved count is above its total, can be claimed.
            Assert.Contains("Quest1/Claim: [on]", output);
            Assert.Contains("Achievement0/Progress: \"50/100\"", output);
            Assert.Contains("Achievement1/Description: \"Cast 100 active skills\"", output);
            Assert.Contains("Achievement1/Star1: <Star>", output);
            // Stars follow each chain's own claimed steps: Star0 only for the first chain, Star0
            // and Star1 for the second.
            Assert.DoesNotContain("Achievement0/Star1", output);
            Assert.DoesNotContain("Achievement1/Star2", output);
        }
    }
}
