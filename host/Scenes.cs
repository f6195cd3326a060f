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
            HomeLobby(home, canvas);
        }

        /// <summary>Home's lobby (issue 7): player bar, daily sign-in, free gift and mega bonus, offers, settings.</summary>
        static void HomeLobby(HomePageUIManager home, Transform canvas)
        {
            home.bottomBar = Add<PlayerInfoHolder>("bottomBar", home.transform).gameObject;
            home.tableEditor = Inactive<TableEditor>("tableEditor", home.transform);
            home.sngTableEditor = Inactive<SNGTableEditor>("sngTableEditor", home.transform);
            home.loading = Inactive<RectTransform>("loading", home.transform).gameObject;
            home.loadingSlot = Inactive<RectTransform>("loadingSlot", home.transform).gameObject;
            home.mask = Inactive<RectTransform>("mask", home.transform).gameObject;
            // Prefabs with arrays: templates on an inactive shelf, so that each clone starts active.
            Transform shelf = GameObject.Placeholder("lobbyPrefabs").transform;
            shelf.gameObject.SetActive(false);
            home.signDialog = Inactive<SignDialog>("signDialog", home.transform);
            home.signDialog.signItemPrefab = Add<SignItem>("signItem", shelf);
            home.signDialog.signItemPrefab.daySprites = Sprites("day1", "day2", "day3", "day4", "day5", "day6", "day7");
            home.discountDialog = Inactive<DiscountDialog>("discountDialog", home.transform);
            var gift = Add<FreeGiftCounter>("freeGift", home.transform);
            gift.dailyBonus = Inactive<DailyBonusController>("dailyBonus", canvas);
            var mega = Add<MegeBonusCountDown>("megaBonus", home.transform);
            mega.ProcessImages = Array.ConvertAll(new int[5], i => GameObject.Placeholder("processImage", mega.transform));
            mega.bigBonusPanel = Inactive<BigBonusPanel>("bigBonusPanel", canvas).gameObject;
            mega.RewardScript = Inactive<RewardAnimationController>("reward", canvas);
            mega.RewardObject = mega.RewardScript.gameObject;
            Add<OnSaleBtnScript>("onSaleBtn", home.transform);
            Inactive<LimitedSaleController>("limitedSale", canvas);
            var settings = Inactive<SettingDialogHolder>("settingDialog", canvas);
            settings.musicToggle = Switch("musicToggle", settings.transform, settings.onMusic);
            settings.vibrateToggle = Switch("vibrateToggle", settings.transform, settings.onVibrate);
            settings.indicatorToggle = Switch("indicatorToggle", settings.transform, settings.onIndicator);
            Inactive<SettingPageManager>("settingPage", canvas);
        }

        /// <summary>A toggle in no group (a placeholder's would get a bound one) that calls CHANGED.</summary>
        static Toggle Switch(string name, Transform parent, UnityEngine.Events.UnityAction<bool> changed)
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent, false);
            Toggle toggle = go.AddComponent<Toggle>();
            toggle.onValueChanged.AddListener(changed);
            return toggle;
        }

        /// <summary>A dialog the scene holds hidden until the game opens it.</summary>
        static T Inactive<T>(string name, Transform parent) where T : Component
        {
            T part = Add<T>(name, parent);
            part.gameObject.SetActive(false);
            return part;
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
