// Starts the game headless: builds the scene, then plays the commands read from a script file or standard input.
using System;
using System.IO;
using UnityEngine;

namespace Example
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            TextReader input = args.Length > 0 ? new StreamReader(args[0]) : Console.In;
            string seed = Environment.GetEnvironmentVariable("TORMERIX_SEED");
            if (seed != null)
                UnityEngine.Random.InitState(int.Parse(seed));
            GameScene.Build();
            Host.Frame(GameScene.FrameTime);
            Host.SendFocus(true);
            string line;
            while ((line = input.ReadLine()) != null)
            {
                Console.WriteLine("> " + line);
                if (!GameScene.Command(line, Console.WriteLine))
                    break;
            }
            if (!Host.QuitRequested)
                Application.Quit();
            Host.Frame(GameScene.FrameTime);
            return 0;
        }
    }
}
