/*
 * Checks core pieces directly, without Game.Play: how UIDataManager delivers an event while
 * receivers join or leave, ExpressionParser arithmetic with live constants and functions,
 * BigInteger's truncating arithmetic and display, and ConfigLoader's indexing of a JSON table by
 * id and by quest type.
 */
using System;
using System.Collections.Generic;
using RalraLia;
using TELVOZO.ExpressionParserBigInteger;
using TormeRix.Config;
using Xunit;

namespace TormeRix.Tests
{
    public class CoreTests
    {
        /// <summary>Counts its updates; the first one makes Spawn join the same event, as a node built by a command would.</summary>
        class Receiver : IUIDataReceiver
        {
            public int Updates;
            public Receiver Spawn;
            public IEnumerable<string> GetUIDataEventNames() { yield return "CoreTests.Data"; }
            public void OnUpdateUIData()
            {
                // Updates++ == 0 reads the count before incrementing, so Spawn registers during
                // the first update only.
                if (Updates++ == 0 && Spawn != null)
                    UIDataManager.instance.RegisterAsReceiver(Spawn);
            }
        }

        [Fact]
        public void AReceiverCanJoinAnEventWhileItIsRaised()
        {
            Receiver spawned = new Receiver(), first = new Receiver { Spawn = spawned }, second = new Receiver(), leaving = new Receiver();
            foreach (Receiver r in new[] { first, second, leaving })
                UIDataManager.instance.RegisterAsReceiver(r);
            UIDataManager.instance.UnRegisterReceiver(leaving, "CoreTests.Data");
            UIDataManager.instance.OnDataUpdated("CoreTests.Data");
            UIDataManager.instance.OnDataUpdated("CoreTests.Data");
            // Both raises reach first and second, while spawned, which joins from inside first's
            // handler during the first raise, is expected to be reached once.
            Assert.Equal(new[] { 2, 2, 1, 1 }, new[] { first.Updates, second.Updates, leaving.Updates, spawned.Updates });
        }

        [Fact]
        public void FormulaParserEvaluatesWithLiveConstantsAndFunctions()
        {
            var parser = new ExpressionParser();
            int level = 10;
            parser.AddConst("Base_DMG", () => 100);
            parser.AddConst("Current_Level", () => level);
            // 100 × 1.07^10 ≈ 196.7, which the int cast truncates to 196; the second expression is
            // -3 × 3 / 3 = -3, so the unary minus applies to the whole bracket.
            Assert.Equal(196, (int)parser.EvaluateExpression("Base_DMG*1.07^Current_Level").Value.ToFloat());
            Assert.Equal(-3, (int)parser.EvaluateExpression("-(1+2)*3/3").Value.ToFloat());

            // constants are read at evaluation time, and re-adding a name replaces it
            level = 0;
            Assert.Equal(100, (int)parser.EvaluateExpression("Base_DMG*1.07^Current_Level").Value.ToFloat());
            parser.AddConst("Current_Level", () => 2);
            float[] data = { 5, 7, 9 };
            parser.AddFunc("FormularArrayGold", p => data[(int)p[0].ToFloat()]);
            // Current_Level is now 2, so the function reads data[2] = 9 and the result is 18; an
            // unclosed bracket must throw.
            Assert.Equal(18, (int)parser.EvaluateExpression("FormularArrayGold(Current_Level)*2").Value.ToFloat());
            Assert.ThrowsAny<Exception>(() => parser.EvaluateExpression("Base_DMG*(2").Value.ToFloat());
        }

        [Fact]
        public void BigIntegerTruncatesDivisionButKeepsFloatFactors()
        {
            BigInteger hundred = 100;
            // 300 / 200 = 1.5 is truncated to 1, while multiplying by 1.5f keeps the fraction and
            // gives 150; converting 1.9f also truncates to 1.
            Assert.Equal(1, (hundred * 3 / 200).ToFloat());
            Assert.Equal(150, (hundred * 1.5f).ToFloat());
            Assert.Equal(1, ((BigInteger)1.9f).ToFloat());
            BigInteger parsed = "2500";
            Assert.True(parsed > hundred && hundred < 101 && BigInteger.Abs(hundred - parsed) == 2400);
            Assert.Equal("100", hundred.ToDisplayString());
            // 2500 is shown as 2.5K while 100 keeps its plain digits.
            Assert.Equal("2.5K", parsed.ToDisplayString());
        }

        [Fact]
        public void ConfigTableIndexesRowsByField()
        {
            ConfigQuest table = null;
            ConfigLoader.LoadDataConfigFromString(ref table,
                "[{\"id\":0,\"type\":\"ACHIEVEMENT\",\"difficulty\":0,\"text\":\"a\"}," +
                "{\"id\":3,\"type\":\"DAILY_QUEST_KILL_TYPE\",\"difficulty\":1,\"text\":\"b\"}," +
                "{\"id\":4,\"type\":\"DAILY_QUEST_KILL_TYPE\",\"difficulty\":2,\"text\":\"c\"}]");
            // By id the lookup finds the row with id 3 and gives null for an unknown id; by
            // QuestType it gives every matching row, and an empty collection rather than null when
            // none match.
            Assert.Equal("b", table.GetConfig(3).text);
            Assert.Null(table.GetConfig(9));
            Assert.Equal(2, table.GetConfig(QuestType.DAILY_QUEST_KILL_TYPE).Count);
            Assert.Empty(table.GetConfig(QuestType.DAILY_QUEST_SKILL_TYPE));
        }
    }
}
