using System;
using System.Diagnostics;
using System.IO;

namespace TormeRix.Tests
{
    /// <summary>Plays the example host (the scene, frame loop and input the game runs in) in its own process.</summary>
    public static class Game
    {
        public static string NewSave()
        {
            return Directory.CreateTempSubdirectory("tormerix-").FullName;
        }

        /// <summary>Runs the commands on that save folder and returns everything printed.</summary>
        public static string Play(string saveDir, params string[] commands)
        {
            var psi = new ProcessStartInfo("dotnet") { RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true };
            psi.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "Example.dll"));
            psi.Environment["TORMERIX_SAVE_DIR"] = saveDir;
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
