/*
 * Runs the game inside a test through the host, and resets the engine, the game assembly's static
 * fields and the random seed so that runs in one process share no state. Each run points the game
 * at its own data folder, unless a folder is passed in, and attaches the engine's log to Log
 * before the host's scenes start. Tests then feed host commands through Do, including scripted
 * server replies, and read back texts, active objects, the scene, logged exceptions and the
 * messages recorded as sent. Restart saves PlayerPrefs and starts again on the same folder, and
 * Dispose resets the engine and deletes the folder. The statics are shared, so the assembly
 * attribute turns off parallel test runs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using pomeloUnityClient;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// One run of the game as the host starts it: its own data folder, a fixed random seed, the
    /// host's scene builders and commands, and what the game logged and sent.
    /// </summary>
    public sealed class GameRun : IDisposable
    {
        public readonly List<string> Log = new List<string>();
        public readonly string DataDir;

        public GameRun(int seed = 1, string dataDir = null)
        {
            // Each run gets a new folder from a Guid. Passing an earlier run's DataDir lets a new
            // run start on that saved data.
            DataDir = dataDir ?? Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
            Start(seed);
        }

        /// <summary>
        /// The snapshot is taken once per process, at the first ResetStatics, and every later run
        /// is put back to it.
        /// </summary>
        static List<(FieldInfo field, object value, object[] items)> initialStatics;

        /// <summary>A new process starts with the game's static fields (and the lists they hold) as they were first: put them back.</summary>
        static void ResetStatics()
        {
            // Open generic types are skipped because their static fields cannot be read, and
            // constants are skipped because they cannot be set.
            if (initialStatics == null)
                initialStatics = typeof(ZBTexasPoker.ZBTexasPokeGame).Assembly.GetTypes()
                    .Where(t => !t.ContainsGenericParameters)
                    .SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    .Where(f => !f.IsLiteral)
                    .Select(f => { object v = f.GetValue(null); return (f, v, Items(v)); })
                    .ToList();
            foreach (var (field, value, items) in initialStatics)
            {
                // Readonly fields cannot be set back, so a list or dictionary that such a field
                // holds is refilled in place with its first items. Arrays are fixed-size, so their
                // elements are left as they are.
                if (!field.IsInitOnly) field.SetValue(null, value);
                if (value is System.Collections.IList list && !list.IsFixedSize) { list.Clear(); foreach (object i in items) list.Add(i); }
                else if (value is System.Collections.IDictionary map)
                {
                    map.Clear();
                    foreach (System.Collections.DictionaryEntry e in items) map.Add(e.Key, e.Value);
                }
            }
        }

        /// <summary>
        /// Copies the current entries, so later changes to the collection leave the snapshot as it
        /// was. Any value that is not a list or dictionary gives an empty array.
        /// </summary>
        static object[] Items(object value)
        {
            var items = new List<object>();
            if (value is System.Collections.IDictionary map)
                for (var e = map.GetEnumerator(); e.MoveNext();) items.Add(e.Entry);
            else if (value is System.Collections.IList list) foreach (object i in list) items.Add(i);
            return items.ToArray();
        }

        /// <summary>
        /// The data folder variable is set before anything is reset or started. The log sink and
        /// the seed are set before the scenes start, so the start-up output goes into Log and
        /// random draws follow the seed.
        /// </summary>
        void Start(int seed)
        {
            Environment.SetEnvironmentVariable("GAME_DATA_DIR", DataDir);
            Engine.Reset();
            ResetStatics();
            Engine.LogSink = Log.Add;
            UnityEngine.Random.InitState(seed);
            Host.Scenes.Start();
        }

        /// <summary>Quits (PlayerPrefs saved, as the host does at its end) and starts the game again on the same data.</summary>
        public void Restart(int seed = 2)
        {
            PlayerPrefs.Save();
            // Clearing Log makes Log and Exceptions cover only the restarted run. Its default
            // seed, 2, differs from the constructor's 1.
            Log.Clear();
            Start(seed);
        }

        public GameRun Do(params string[] commands)
        {
            // The commands run in the order given. Returning this lets calls chain, for example
            // new GameRun().SignInAsGuest().Do("wait 1").
            foreach (string c in commands) Host.Commands.Execute(c);
            return this;
        }

        public List<(string route, string json)> Sent { get { return PomeloServer.Sent; } }
        public List<string> SentOn(string route) { return Sent.Where(s => s.route == route).Select(s => s.json).ToList(); }
        public List<string> Texts(string path = null) { return Host.Commands.Texts(path); }
        public string Text(string path) { return Host.Commands.Resolve(path).GetComponent<UnityEngine.UI.Text>().text; }
        public bool Active(string path) { return Host.Commands.Resolve(path).activeInHierarchy; }
        public string Scene { get { return UnityEngine.SceneManagement.SceneManager.GetActiveScene().name; } }
        /// <summary>
        /// Any logged line containing "Exception:" counts.
        /// </summary>
        public IEnumerable<string> Exceptions { get { return Log.Where(l => l.Contains("Exception:")); } }

        public const string Gate = "reply gate.gateHandler.queryEntry {\"host\":\"127.0.0.1\",\"port\":3010}";

        /// <summary>
        /// For example, LoginReply(100, 0) gives a reply for user u1 with 100 chips and 0 games
        /// played, with the other fields fixed.
        /// </summary>
        public static string LoginReply(long chips = 5000, int played = 3, string nickname = "Guest")
        {
            return "reply connector.entryHandler.logInGame {\"timestamp\":\"1765670400000\",\"user\":{\"username\":\"u1\",\"nickname\":\"" + nickname
                + "\",\"chips\":" + chips + ",\"grade\":1.2,\"headimg\":\"avatar5\",\"weekwin\":2,\"weekchips\":300,\"played\":" + played
                + ",\"iap\":0},\"pullconfig\":{\"update\":{\"latestVersion\":1},\"discount\":{\"hasDiscount\":false},\"taskRewards\":[1000,2000,3000],\"adInterval\":3}}";
        }

        /// <summary>Splash, sign-in scene, guest sign-in with a good reply, Home.</summary>
        public GameRun SignInAsGuest(long chips = 5000, int played = 3)
        {
            return Do("wait 1", Gate, "wait 0.5", "send LoadingPage signInAsGuest", "wait 0.5", LoginReply(chips, played), "wait 2");
        }

        public void Dispose()
        {
            // The sink is cleared first, so output from the engine reset is not added to this
            // run's Log.
            Engine.LogSink = null;
            Engine.Reset();
            // A missing folder throws DirectoryNotFoundException, which is an IOException, so it
            // is caught here like any other IOException.
            try { Directory.Delete(DataDir, true); } catch (IOException) { }
        }
    }
}
