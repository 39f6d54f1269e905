using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Xunit.Abstractions;
using Xunit.Sdk;

[assembly: Xunit.TestFramework("TormeRix.Tests.DeleteFolders", "TormeRix.Tests")]

namespace TormeRix.Tests
{
    /// <summary>Runs the tests and then deletes the folders they made (xunit 2 has no assembly fixture).</summary>
    public class DeleteFolders : XunitTestFramework, IDisposable
    {
        public DeleteFolders(IMessageSink sink) : base(sink) { }

        public new void Dispose()
        {
            if (Directory.Exists(Game.Root))
                Directory.Delete(Game.Root, true);
            base.Dispose();
        }
    }

    /// <summary>Plays the example host (the scene, frame loop and input the game runs in) in its own process.</summary>
    public static class Game
    {
        /// <summary>One temporary folder holds the folders of this test run.</summary>
        public static readonly string Root = Directory.CreateTempSubdirectory("tormerix-").FullName;

        /// <summary>A new empty folder, for a save or any other files a test needs.</summary>
        public static string NewSave()
        {
            return Directory.CreateDirectory(Path.Combine(Root, Guid.NewGuid().ToString("N"))).FullName;
        }

        /// <summary>Every value printed by `show KEY`, in order.</summary>
        public static string[] Shown(string output, string key)
        {
            return output.Split('\n').Where(l => l.StartsWith(key + " = ")).Select(l => l.Substring(key.Length + 3).Trim()).ToArray();
        }

        /// <summary>Runs the commands on that save folder and returns everything printed.</summary>
        public static string Play(string saveDir, params string[] commands)
        {
            return Play(saveDir, new Dictionary<string, string>(), commands);
        }

        /// <summary>The same, with extra environment settings for the game process.</summary>
        public static string Play(string saveDir, Dictionary<string, string> settings, params string[] commands)
        {
            var psi = new ProcessStartInfo("dotnet") { RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true };
            psi.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "Example.dll"));
            psi.Environment["TORMERIX_SAVE_DIR"] = saveDir;
            psi.Environment["WWW_HOST_MAP"] = "cloud-save.example=127.0.0.1:1"; // no cloud server unless a test starts one
            psi.Environment["TORMERIX_SEED"] = "1"; // the same chances on every run
            foreach (var setting in settings)
                psi.Environment[setting.Key] = setting.Value;
            using (Process p = Process.Start(psi))
            {
                var error = p.StandardError.ReadToEndAsync();
                p.StandardInput.Write(string.Join("\n", commands) + "\n");
                p.StandardInput.Close();
                string output = p.StandardOutput.ReadToEnd();
                p.WaitForExit();
                return output + error.Result;
            }
        }
    }
}
