// The host: plays Unity's part. Builds the first scene (the splash), then runs typed commands from
// standard input, one a line, until its end; then saves PlayerPrefs and exits. GAME_SEED=N seeds
// Random, so that a run repeats.
using System;
using UnityEngine;

namespace Host
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            string seed = Environment.GetEnvironmentVariable("GAME_SEED");
            if (seed != null) UnityEngine.Random.InitState(int.Parse(seed));
            Scenes.Start();
            string line;
            while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
            {
                try { Commands.Execute(line); }
                catch (Exception e) { Console.WriteLine("host: " + e.Message); }
            }
            PlayerPrefs.Save();
            return 0;
        }
    }
}
