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
            // The buy-in dialog prefab (Home's table chooser and the table use it): its slider
            // counts big blinds, 10 to 200.
            BuyinDialog = Resources.Load<GameObject>("prefab/buyin_dialog").AddComponent<BuyinEditor>();
            BuyinDialog.slider.wholeNumbers = true;
            BuyinDialog.slider.maxValue = 200;
            BuyinDialog.slider.minValue = 10;
        }

        static BuyinEditor BuyinDialog;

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
            // Entering a table (issue 9): the table and Sit & Go choosers start closed; their
            // sliders pick a room type (0-19) and a Sit & Go buy-in (0-7).
            home.tableEditor = Add<TableEditor>("table_editor", canvas);
            home.tableEditor.buyinEditorPrefab = BuyinDialog;
            home.sngTableEditor = Add<SNGTableEditor>("sng_table_editor", canvas);
            home.tableEditor.buyinSlide = RoomSlider(home.tableEditor.transform, 19, home.tableEditor.onSliderValueChnage);
            home.sngTableEditor.buyinSlide = RoomSlider(home.sngTableEditor.transform, 7, home.sngTableEditor.onSliderValueChnage);
            home.tableEditor.gameObject.SetActive(false);
            home.sngTableEditor.gameObject.SetActive(false);
        }

        static Slider RoomSlider(Transform parent, int max, UnityEngine.Events.UnityAction<float> changed)
        {
            var slider = Add<Slider>("slider", parent);
            slider.wholeNumbers = true;
            slider.maxValue = max;
            slider.onValueChanged.AddListener(changed);
            return slider;
        }

        static void MainGame()
        {
            SingletonRoot();
            Transform canvas = Canvas();
            var ui = Add<GamePageUIManager>("GamePageUIManager", canvas);
            ui.mCanvas = canvas.gameObject;
            // The table: nine seats, five board places, the seat prefab and the game log.
            var room = Add<Room>("Room", canvas);
            room.manager = ui;
            room.playerslots = new System.Collections.Generic.List<Transform>();
            for (int i = 0; i < 9; i++)
            {
                // Round an oval clockwise from the player's own seat at the bottom.
                Transform seat = GameObject.Placeholder("seat" + i, room.transform).transform;
                seat.localPosition = new Vector3(-450 * Mathf.Sin(i * 0.698f), -180 * Mathf.Cos(i * 0.698f), 0);
                room.playerslots.Add(seat);
            }
            room.cardPosition = new Transform[5];
            for (int i = 0; i < 5; i++) room.cardPosition[i] = GameObject.Placeholder("board" + i, room.transform).transform;
            room.playerPrefabs = Resources.Load<GameObject>("prefab/player").transform;
            room.buyinEditorPrefab = BuyinDialog;
            GameObject.Placeholder("deal_point", canvas);
            ui.gameActionWindow = room.gameActionWindow = GameObject.Placeholder("game_log", canvas);
            room.allGameActionChat = GameObject.Placeholder("content", ui.gameActionWindow.transform);
            // The player's buttons, shown on the player's turn: wait choices, actions, raise slider.
            ui.waitBtnGroup = room.waitBtnGroup = Add<WaitBtnGroup>("waiting_group", canvas);
            var actions = room.actionBtnGroup = Add<ActionBtnGroup>("action_group", canvas);
            ui.actionBtnGroup = actions.gameObject;
            var raise = actions.callPanel = Add<CallPanel>("call_panel", actions.transform);
            raise.callSlider = Add<Slider>("slider", raise.transform);
            raise.callSlider.onValueChanged.AddListener(raise.onSliderValueChanged);
            // The panels the menu opens (hand ranks too) and the Sit & Go result start closed.
            ui.menuBg = GameObject.Placeholder("menubg", canvas);
            ui.menuBgSNG = GameObject.Placeholder("menubg_sng", canvas);
            ui.sngResultDialog = GameObject.Placeholder("sngResultDialog", ui.transform);
            GameObject hands = GameObject.Placeholder("handranks_dialog", canvas);
            foreach (GameObject hidden in new[] { ui.waitBtnGroup.gameObject, actions.gameObject, raise.gameObject, ui.menuBg, ui.menuBgSNG, ui.sngResultDialog, hands })
                hidden.SetActive(false);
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
