/*
 * Each cloud test starts a CloudSaveServer on port 0, so the system picks a free port. It then
 * points the game's cloud host at that port with Cloud and plays fresh save folders. Results are
 * read from the game's "[OnlineManager]" log lines, from files in the save folder and from the
 * server's JSON store. The conflict tests play two folders, one after another, against the same
 * server and account. The last tests use the default settings, where the cloud host maps to an
 * unused local port, and check remote config and the Facebook example output.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.RegularExpressions;
using CloudSave;
using Xunit;

namespace TormeRix.Tests
{
    public class OnlineTests
    {
        /// <summary>
        /// Two screen taps with waits between them, then 6 s of play. That is 14.5 s in all, which
        /// the timing tests below build on.
        /// </summary>
        static readonly string[] PastTutorial = { "run 5", "tap 540 960", "run 3.5", "tap 540 960", "run 6" };

        static Dictionary<string, string> Cloud(int port)
        {
            return new Dictionary<string, string> { { "WWW_HOST_MAP", "cloud-save.example=127.0.0.1:" + port } };
        }

        /// <summary>
        /// Copies first into a new list, so the shared PastTutorial array is never changed by a
        /// test that adds commands.
        /// </summary>
        static string[] Then(string[] first, params string[] more)
        {
            var all = new List<string>(first);
            all.AddRange(more);
            return all.ToArray();
        }

        [Fact]
        public void CloudCopyIsTakenOnConflictAndUsedAfterRestart()
        {
            string file = Path.Combine(Game.NewSave(), "cloud.json");
            using (var server = CloudSaveServer.Start(0, file))
            {
                string a = Game.NewSave();
                string outA = Game.Play(a, Cloud(server.Port), Then(PastTutorial, "show GameCurrency", "send SettingManager TriggerSaveToCloud", "run 1"));
                Assert.Contains("[OnlineManager] Idle", outA);
                // Captures the digits of the gold just before the upload, to compare with what
                // folder b loads later.
                string gold = Regex.Match(outA, @"GameCurrency = \{GoldValue: (\d+)").Groups[1].Value;
                Assert.NotEqual("0", gold);
                Assert.True(File.Exists(Path.Combine(a, "cloud.hash")));

                // a new save folder on this machine is the same account
                string b = Game.NewSave();
                // GameCurrency is shown before ResolveConflict, so it still holds b's own empty
                // balance. The cloud gold only appears in the next start.
                string outB = Game.Play(b, Cloud(server.Port), "run 2", "show GameCurrency", "send OnlineManager ResolveConflict True", "run 1");
                Assert.Contains("[OnlineManager] CloudConflict", outB);
                // The store's Passwords holds a single entry, which shows that folder b joined the
                // same account as folder a.
                Assert.Single(JsonSerializer.Deserialize<CloudSaveServer.Store>(File.ReadAllText(file)).Passwords);
                Assert.Contains("GameCurrency = {GoldValue: 0,", outB);

                string again = Game.Play(b, Cloud(server.Port), "run 2", "show GameCurrency");
                Assert.Contains("GameCurrency = {GoldValue: " + gold + ",", again);
                Assert.Contains("[OnlineManager] Idle", again);
                Assert.DoesNotContain("CloudConflict", again);
            }
        }

        [Fact]
        public void KeepingLocalDataReplacesTheCloudCopySoTheOtherSaveSeesAConflict()
        {
            using (var server = CloudSaveServer.Start(0, Path.Combine(Game.NewSave(), "cloud.json")))
            {
                string a = Game.NewSave();
                // The first start of a uploads. The second start of a must then see no conflict.
                Game.Play(a, Cloud(server.Port), "run 2", "send SettingManager TriggerSaveToCloud", "run 1");
                Assert.DoesNotContain("CloudConflict", Game.Play(a, Cloud(server.Port), "run 2"));

                string b = Game.NewSave();
                // Folder b plays past the tutorial and keeps its local data with ResolveConflict
                // False. That replaces the cloud copy, so a's next start is expected to report a
                // conflict.
                string outB = Game.Play(b, Cloud(server.Port), Then(PastTutorial, "send OnlineManager ResolveConflict False", "run 1"));
                Assert.Matches(@"\[OnlineManager\] CloudConflict[\s\S]*ResolveConflict False[\s\S]*\[OnlineManager\] Idle", outB);
                Assert.DoesNotContain("CloudConflict", Game.Play(b, Cloud(server.Port), "run 2"));
                Assert.Contains("[OnlineManager] CloudConflict", Game.Play(a, Cloud(server.Port), "run 2"));
            }
        }

        [Fact]
        public void ANewGameSavesToTheCloudByItselfAfterHalfAnHourOfPlay()
        {
            string file = Path.Combine(Game.NewSave(), "cloud.json");
            using (var server = CloudSaveServer.Start(0, file))
            {
                // Play time is 14.5 + 10 + 1750 = 1774.5 s before the last "run 60", which crosses
                // 1800 s. Splitting at its echo puts exactly one Idle before it and one more
                // inside that last minute.
                string[] runs = Regex.Split(Game.Play(Game.NewSave(), Cloud(server.Port), Then(PastTutorial, "run 10", "tap UpgradeButton", "run 1750", "run 60")), "> run 60");
                Assert.Single(Regex.Matches(runs[0], @"\[OnlineManager\] Idle"));
                Assert.Single(Regex.Matches(runs[1], @"\[OnlineManager\] Idle"));
                // Only one profile is stored, and its GameData holds the gold, so the timed upload
                // sent the game data.
                Assert.Contains("\"Gold\"", JsonSerializer.Deserialize<CloudSaveServer.Store>(File.ReadAllText(file)).Profiles.Values.Single()["GameData"]);
            }
        }

        [Fact]
        public void WithNoServerTheGameKeepsPlayingAndRetriesEveryTenSeconds()
        {
            int port;
            // The server is started only to get a free port and is closed at once, so nothing
            // listens on that port during play.
            using (var server = CloudSaveServer.Start(0, Path.Combine(Game.NewSave(), "cloud.json")))
                port = server.Port;
            string output = Game.Play(Game.NewSave(), Cloud(port), Then(PastTutorial, "show GameCurrency"));
            // The 14.5 s of play leaves room for the first attempt and one retry 10 s later, so
            // two failures are expected. Nonzero gold shows play went on regardless.
            Assert.Equal(2, Regex.Matches(output, @"\[OnlineManager\] Auth failed").Count);
            Assert.DoesNotContain("GameCurrency = {GoldValue: 0,", output);
        }

        [Fact]
        public void RemoteConfigSetsDefaultsThenFetchesAndReadsTheActiveValue()
        {
            // The default settings point the cloud host at an unused local port. This test relies
            // only on the remote config lines printed during the first second.
            string output = Game.Play(Game.NewSave(), "run 1");
            Assert.Matches(@"Fetch completed successfully!\s+Remote data loaded and ready.\s+Warning: 1\s", output);
        }

        [Fact]
        public void AnalyticsInitialisesFacebookAndActivatesTheApp()
        {
            Assert.Matches(@"\[FB\] Init\s+\[FB\] ActivateApp\s", Game.Play(Game.NewSave(), "run 1"));
        }

        [Fact]
        public void FacebookExampleMenusCallTheSdkAndShowTheResult()
        {
            string output = Game.Play(Game.NewSave(), "menu AccessTokenMenu", "click Refresh Access Token",
                "menu AppLinks", "click Get App Link", "menu AppEvents", "click Log FB App Event");
            // Each SDK call's result is printed as JSON with a numeric callback_id and the
            // method's name, after the status line.
            Assert.Matches(@"\[FB\] RefreshCurrentAccessToken\s+Status: Success - Check log\s+\{""callback_id"":""\d+"",""method"":""RefreshCurrentAccessToken""\}", output);
            Assert.Matches(@"\[FB\] GetAppLink\s+Status: Success - Check log\s+\{""callback_id"":""\d+"",""method"":""GetAppLink""\}", output);
            Assert.Matches(@"Status: Logged FB.AppEvent\s+\[FB\] LogAppEvent fb_mobile_achievement_unlocked  \{fb_description=Clicked 'Log AppEvent' button\}\s+You may see results", output);
        }
    }
}
