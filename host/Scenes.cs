// The host's scene builders: what each scene that the game loads holds, as far as its scripts
// look it up (by name, path or tag) or a job needs a reference or number set. Binding fills the
// rest with blank placeholders (DESIGN.md).
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    public static class Scenes
    {
        public const string First = "Splash";

        /// <summary>Registers every scene and loads the first one, as the player does at start.</summary>
        public static void Start()
        {
            Register();
            Engine.LoadFirst(First);
        }

        public static void Register()
        {
            Engine.RegisterScene(First, Splash);
            Engine.RegisterScene("Loading", Loading);
            Engine.RegisterScene("Home", Home);
            Engine.RegisterScene("MainGame", MainGame);
            Engine.RegisterScene("slots", Slots);
            Engine.RegisterScene("roulette", Roulette);
        }

        /// <summary>A placeholder object named NAME under PARENT carrying T.</summary>
        public static T Add<T>(string name, Transform parent = null) where T : Component
        {
            return GameObject.Placeholder(name, parent).AddComponent<T>();
        }

        static Transform Canvas()
        {
            return Add<Canvas>("Canvas").transform;
        }

        /// <summary>The object the game's singletons live on; it is kept across scenes once made.</summary>
        static void SingletonRoot()
        {
            if (GameObject.Find("MonoSingletionRoot") != null) return;
            GameObject root = GameObject.Placeholder("MonoSingletionRoot");
            root.AddComponent<MonoSingle>();
            root.AddComponent<ApplicationController>();
            root.AddComponent<TaskManager>();
        }

        static Sprite[] Sprites(params string[] names)
        {
            return Array.ConvertAll(names, n => Resources.Load<Sprite>(n));
        }

        static void Splash()
        {
            Add<GameLoadingScript>("Splash", Canvas());
        }

        static void Loading()
        {
            SingletonRoot();
            Transform canvas = Canvas();
            var language = Add<LoadingPageLanguageManager>("LoadingPage", canvas);
            language.english = Sprites("login_guest", "login_facebook", "loading_text", "loading");
            var page = language.gameObject.AddComponent<LodingPageUIManager>();
            page.failAlert = Alert("failAlert", language.transform, "Sign-in failed, please try again.");
            page.failAlertBanned = Alert("failAlertBanned", language.transform, "Your account is banned.");
        }

        /// <summary>An alert the scene holds hidden until the game shows it, with its words.</summary>
        static GameObject Alert(string name, Transform parent, string words)
        {
            GameObject alert = GameObject.Placeholder(name, parent);
            Add<Text>("msg", alert.transform).text = words;
            alert.SetActive(false);
            return alert;
        }

        static void Home()
        {
            SingletonRoot();
            Transform canvas = Canvas();
            var home = Add<HomePageUIManager>("HomePageUIManager", canvas);
            home.mCanvas = canvas.gameObject;
            var language = home.gameObject.AddComponent<HomePageLanguageManager>();
            Add<SettingDialogHolder>("settingDialog", canvas).gameObject.SetActive(false);
            language.english = Sprites("free_coins", "play_now", "holdem", "sit_n_go", "free_chips", "store", "table_play_now", "sng_play_now", "gift_title");
        }

        static void MainGame()
        {
            SingletonRoot();
            Transform canvas = Canvas();
            var ui = Add<GamePageUIManager>("GamePageUIManager", canvas);
            TaskPanel(ui);
        }

        /// <summary>The table's daily task panel: its buttons' persistent calls (collect a task, the chest).</summary>
        static void TaskPanel(GamePageUIManager ui)
        {
            DailyPanel daily = ui.dailyPanel = Add<DailyPanel>("dailyPanel", ui.transform);
            var items = new TaskItemPanel[4];
            for (int i = 0; i < 4; i++)
            {
                int n = i + 1;
                items[i] = Add<TaskItemPanel>("taskItem" + n, daily.transform);
                items[i].rewardBtn = Add<Button>("rewardBtn", items[i].transform);
                items[i].rewardBtn.onClick.AddListener(() => daily.getReward(n));
            }
            daily.taskItem1 = items[0]; daily.taskItem2 = items[1]; daily.taskItem3 = items[2]; daily.taskItem4 = items[3];
            daily.countingBtn = Add<Button>("countingBtn", daily.transform);
            daily.countingBtn.onClick.AddListener(daily.getCountDownReward);
        }

        static void Slots()
        {
            SingletonRoot();
            Transform canvas = Canvas();
            Add<Setting>("GameSetting");
            Add<slotMachine>("slotMachine", canvas);
            Add<BetController>("betManager", canvas);
            Add<GameHandler>("Player", canvas);
            Add<UISwitchController>("GamePageUIController", canvas);
        }

        static void Roulette()
        {
            SingletonRoot();
            Transform canvas = Canvas();
            Add<Camera>("Main Camera").gameObject.tag = "MainCamera";
            Add<GameController>("GameController", canvas);
            Add<OldNumberController>("OldNumberPanel", canvas);
            Add<SpinController>("zhuanpan", canvas).gameObject.tag = "zhuanpan";
            Add<RectTransform>("MoveTriggerPanel", canvas).gameObject.tag = "MoveTriggerPanel";
            Add<RouletteSwitchController>("RouletteSwitchController", canvas);
        }
    }
}
