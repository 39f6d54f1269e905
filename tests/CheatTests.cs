/*
 * Checks the cheat popup end to end: each test makes a save folder with Game.NewSave, hands it and
 * a script of commands to Game.Play, and searches the returned text output. Tests that reuse one
 * folder across several Play calls check what a cheat leaves on disk for the next start. The
 * config download test also serves a copy of the bundled files through ConfigDrive.Server and
 * passes its address as the CONFIG_DRIVE_URL setting.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text.RegularExpressions;
using Xunit;

namespace TormeRix.Tests
{
    /// <summary>The cheat popup (GameDataManager.OpenCheat), each cheat pressed by its label.</summary>
    public class CheatTests
    {
        [Fact]
        public void AddGoldTimesBossAndGem()
        {
            // Add Gold takes a multiplier of the boss gold, so typing 3 and pressing OK should add
            // 3 × 50 = 150, beside the 1000 gems from Add Gem.
            string output = Game.Play(Game.NewSave(), "run 1", "send GameDataManager OpenCheat", "click Add Gem: 1000", "click Add Gold: ??xBoss", "type 3", "click OK", "show GameCurrency");
            // Stage 1's boss gold is 50.
            Assert.Contains("GameCurrency = {GoldValue: 150, GemValue: 1000,", output);
        }

        [Fact]
        public void CheatStageJumpsToThatStage()
        {
            // The jump is checked by the wave counter restarting at 1, the new map name, and hero
            // unlocks that at stage 7 include hero 3 but not hero 4.
            string output = Game.Play(Game.NewSave(), "run 5", "tap 540 960", "send GameDataManager OpenCheat", "click Cheat Stage", "type 7", "click OK", "run 2",
                "show MapInfoChange.CurrentLevel", "show LevelUIInfo.WaveCount", "show OnMapNameChange.MapName", "show HeroInfo_3.HeroUnlocked", "show HeroInfo_4.HeroUnlocked");
            Assert.Contains("MapInfoChange.CurrentLevel = 7", output);
            Assert.Contains("LevelUIInfo.WaveCount = 1", output);
            Assert.Contains("OnMapNameChange.MapName = DESERT", output);
            Assert.Contains("HeroInfo_3.HeroUnlocked = true", output);
            Assert.Contains("HeroInfo_4.HeroUnlocked = false", output);
        }

        [Fact]
        public void ItemAndRelicsForEachHero()
        {
            string output = Game.Play(Game.NewSave(), "run 1", "send GameDataManager OpenCheat", "click +1 item for heroes", "click +5 relic for heroes", "show HeroInfo_0.Relic");
            // Assert.Single makes sure +1 item gives hero 0 exactly one piece of equipment, not
            // one per click or per hero.
            Assert.Single(Regex.Matches(output, "Get equipment - .* HeroId 0"));
            Assert.Contains("HeroInfo_0.Relic = 5", output);
        }

        [Fact]
        public void ShowFpsTogglesOneDisplay()
        {
            string output = Game.Play(Game.NewSave(), "run 1", "send GameDataManager OpenCheat", "click Show FPS", "run 0.1", "gui", "click Hide FPS", "run 0.1", "gui",
                "click Show FPS", "click Hide FPS", "click Show FPS", "run 0.1", "gui", "objects FPS Obj");
            // The button label alternates between Show FPS and Hide FPS; of the three gui outputs
            // only the two taken while shown should print a timing line, and the three quick
            // clicks must still leave a single FPS Obj.
            Assert.Equal(2, Regex.Matches(output, @"gui [\d.]+ ms \(").Count);
            // A gui echo followed directly by the next command echo shows that after Hide FPS the
            // gui command printed nothing.
            Assert.Matches(@"> gui\s+> click Show FPS", output);
            Assert.Contains("objects FPS Obj = 1", output);
        }

        [Fact]
        public void ResetSaveStartsANewGame()
        {
            string save = Game.NewSave();
            Game.Play(save, "run 1", "send GameDataManager OpenCheat", "click Add Gem: 1000", "quit");
            Game.Play(save, "run 1", "send GameDataManager OpenCheat", "click Reset Save");
            // The first run ends with quit after adding gems; Reset Save must remove every JSON
            // file, so a fresh start no longer has those 1000 gems.
            Assert.Empty(Directory.GetFiles(save, "*.json"));
            Assert.Contains("GameCurrency.GemValue = 0", Game.Play(save, "run 1", "show GameCurrency.GemValue"));
        }

        [Fact]
        public void DownloadConfigLoadsTablesNowAndAtNextStart()
        {
            string files = Game.NewSave();
            foreach (string file in Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "files")))
                File.Copy(file, Path.Combine(files, Path.GetFileName(file)));
            var settings = new Dictionary<string, string> { ["CONFIG_DRIVE_URL"] = ConfigDrive.Server.Start(files) };
            string save = Game.NewSave();
            string[] upgrade = { "send GameDataManager OpenCheat", "click Download Config", "click Add Gold: ??xBoss", "type 10", "click OK", "call HeroInfo_0.UpgradeDelegate", "show HeroInfo_0.CurrentDamageDisplay" };

            // Jack's level 2 deals 16 in the downloaded table (13 by formula).
            Assert.Contains("CurrentDamageDisplay = 16", Game.Play(save, settings, new[] { "run 1" }.Concat(upgrade).ToArray()));
            Assert.Equal(6, Directory.GetFiles(Path.Combine(save, "OnlineConfig")).Length);

            // Next start: stage 1 waves have 2 enemies (3 by formula); a second download replaces the loaded tables.
            string jack = Path.Combine(files, "YOUR_DRIVE_FILE_ID_4.json");
            // Only the served copy is edited; the tables already stored in OnlineConfig keep the
            // old row, so 16 comes from the stored tables loaded at start and 99 only from the
            // second download.
            File.WriteAllText(jack, File.ReadAllText(jack).Replace("\"DMG\":\"21\"", "\"DMG\":\"99\""));
            string output = Game.Play(save, settings, new[] { "run 5.5", "show EnemyNumChange.WaveRemainEnemies", "show HeroInfo_0.CurrentDamageDisplay", "tap 540 960" }.Concat(upgrade).ToArray());
            Assert.Contains("WaveRemainEnemies = 2", output);
            Assert.Contains("CurrentDamageDisplay = 16", output);
            Assert.Contains("CurrentDamageDisplay = 99", output);

            // the download's certificate check refuses a chain that no trusted root signs
            using (var key = RSA.Create(2048))
            using (var cert = new CertificateRequest("CN=drive.example", key, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1).CreateSelfSigned(DateTimeOffset.Now.AddDays(-1), DateTimeOffset.Now.AddDays(1)))
            using (var chain = new X509Chain())
            {
                // The certificate is valid from a day ago to a day ahead, so expiry plays no part
                // and only the untrusted self-signed root can make the callback refuse it.
                chain.Build(cert);
                var popup = new UnityEngine.GameObject().AddComponent<TormeRix.UI.PopupCheat>();
                Assert.False(popup.MyRemoteCertificateValidationCallback(null, cert, chain, SslPolicyErrors.RemoteCertificateChainErrors));
            }
        }
    }
}
