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
            language.gameObject.AddComponent<LodingPageUIManager>();
        }

        static void Home()
        {
            SingletonRoot();
            Transform canvas = Canvas();
            var home = Add<HomePageUIManager>("HomePageUIManager", canvas);
            home.mCanvas = canvas.gameObject;
            var language = home.gameObject.AddComponent<HomePageLanguageManager>();
            language.english = Sprites("free_coins", "play_now", "holdem", "sit_n_go", "free_chips", "store", "table_play_now", "sng_play_now", "gift_title");
        }

        static void MainGame()
        {
            SingletonRoot();
            Transform canvas = Canvas();
            Add<GamePageUIManager>("GamePageUIManager", canvas);
        }

        static void Slots()
        {
            SingletonRoot();
            Transform canvas = Canvas();
            Add<Setting>("GameSetting");
            var slot = Add<slotMachine>("slotMachine", canvas);
            var bet = Add<BetController>("betManager", canvas);
            var player = Add<GameHandler>("Player", canvas);
            var spin = Add<SpinManager>("SpinManager", canvas);
            var paylines = Add<PaylineControl>("PaylineController", canvas);
            var score = Add<AnimateScoreTextScript>("scoreText", canvas);
            // The level-up popup (a prefab): RouletteSwitchController shows it on PlayerDataSlot.OnLevelUp.
            GameObject levelUp = Resources.Load<GameObject>("levelupPanel");
            Add<UISwitchController>("GamePageUIController", canvas).levelupPanel = levelUp;
            Add<RouletteSwitchController>("LevelUp", canvas).levelupPanel = levelUp;
            Add<PlayerDataController>("PlayerData", canvas);
            Add<CountDown>("FreeCoins", canvas).getFreeCoins = Hidden("getFreeCoins", canvas);
            var canvasScript = canvas.gameObject.AddComponent<CanvasScript>();
            canvasScript.RewardAnimateLayer = Hidden("RewardAnimateLayer", canvas);
            canvasScript.RewardScript = Add<RewardAnimationController>("Reward", canvasScript.RewardAnimateLayer.transform);
            // The reels, and what the machine's parts hold of each other in the scene.
            slot.panels = new GameObject[5];
            for (int i = 0; i < 5; i++) slot.panels[i] = Add<Line>("reel" + (i + 1), slot.transform).gameObject;
            slot.gameHandler = bet.gameHandler = spin.gameHandler = player;
            slot._betControler = bet;
            slot.PayLineController = paylines;
            paylines.Slot = slot;
            paylines.allLines = new Sprite[20];
            for (int i = 0; i < 20; i++) paylines.allLines[i] = Resources.Load<Sprite>("payline" + (i + 1));
            slot.animateScore = score;
            score.gameObject.tag = "scoreText";
            score.springs = new GameObject[5];
            for (int i = 0; i < 5; i++) score.springs[i] = Hidden("spring" + i, score.transform);
            slot.buttonMaterialImage = Add<Image>("spinButton", canvas);
            slot.ButtonNeedChangeColor = new[] { slot.buttonMaterialImage, Add<Image>("betButton", canvas), Add<Image>("lineButton", canvas) };
            foreach (Image image in slot.ButtonNeedChangeColor) image.material = new Material();
            bet.SelImg = new Sprite[1];
            bet.LINE_PLAYED = 20;
            slot.bigWin = Hidden("bigWin", slot.transform);
            slot.hugeWin = Hidden("hugeWin", slot.transform);
            slot.fiveOfAKind = Hidden("fiveOfAKind", slot.transform);
            player.bonusText = Hidden("bonusText", canvas);
            spin.OutOfMoneyPanel = Hidden("OutOfMoneyPanel", canvas);
        }

        /// <summary>An inactive placeholder, as a popup or effect waits in its scene.</summary>
        static GameObject Hidden(string name, Transform parent)
        {
            GameObject go = GameObject.Placeholder(name, parent);
            go.SetActive(false);
            return go;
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
