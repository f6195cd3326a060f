// The host's scene builders: what each scene that the game loads holds, as far as its scripts
// look it up (by name, path or tag) or a job needs a reference or number set. Binding fills the
// rest with blank placeholders (README.md, "Start").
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
            BuyinDialog = Resources.Load<GameObject>("prefab/buyin_dialog").GetComponent<BuyinEditor>();
            BuyinDialog.slider.wholeNumbers = true;
            BuyinDialog.slider.maxValue = 200;
            BuyinDialog.slider.minValue = 10;
            BuyinDialog.slider.onValueChanged.AddListener(BuyinDialog.onSliderValueChanged);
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
            root.AddComponent<ApplicationController>().MessageView = MessageView();
            root.AddComponent<TaskManager>();
        }

        /// <summary>The prompt prefab the Android back key opens: title, message, and YES and NO buttons that call its handler.</summary>
        static GameObject MessageView()
        {
            GameObject view = Resources.Load<GameObject>("MessageView");
            var handler = view.AddComponent<MesViewHandler>();
            handler.title = Add<Text>("title", view.transform);
            handler.detail = Add<Text>("detail", view.transform);
            Button yes = Add<Button>("yesButton", view.transform);
            yes.onClick.AddListener(handler.OKPress);
            handler.OkbuttonTitle = Add<Text>("label", yes.transform);
            Button no = Add<Button>("noButton", view.transform);
            no.onClick.AddListener(handler.CancelPress);
            handler.CancelbuttonTitle = Add<Text>("label", no.transform);
            return view;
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
            language.english = Sprites("free_coins", "play_now", "holdem", "sit_n_go", "free_chips", "store", "table_play_now", "sng_play_now", "gift_title");
            // The lobby's roulette button (issue 12).
            Add<Button>("RouletteButton", canvas).onClick.AddListener(() => UISwitchManager.Instance.loadRoulette());
            HomeLobby(home, canvas);
            HomeSocial(home, canvas);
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

        /// <summary>Home's social dialogs (issue 8): friends and chat, gifts, leaderboard, profile.</summary>
        static void HomeSocial(HomePageUIManager home, Transform canvas)
        {
            var friends = Add<FriendDialogManager>("friendPanel", home.transform);
            friends.friendTab = Add<FriendsInfoHolder>("friendTab", friends.transform).gameObject;
            friends.messageTab = Add<FriendsRequestHolder>("messageTab", friends.transform).gameObject;
            friends.messageTab.SetActive(false);
            friends.chatTab = Add<ChatInfoHolder>("chatTab", friends.transform);
            friends.chatTab.gameObject.SetActive(false);
            home.friendPanel = friends.gameObject;
            home.friendPanel.SetActive(false);
            home.giftPanel = Add<GiftDialogHolder>("giftPanel", home.transform).gameObject;
            home.giftPanel.SetActive(false);
            Add<LeaderBoardHolder>("leaderBoard", canvas);
            // A prefab with an array: a template on an inactive shelf, so that each clone starts active.
            Transform shelf = GameObject.Placeholder("prefabs").transform;
            shelf.gameObject.SetActive(false);
            home.personalPrefab = Add<PersonalPanelHolder>("personalPanel", shelf);
            home.personalPrefab.userName = Add<Text>("userName", home.personalPrefab.transform);
            Add<Button>("editName", home.personalPrefab.userName.transform);
            home.personalPrefab.bestHand = Array.ConvertAll(new int[5], i => Add<Image>("card", home.personalPrefab.transform));
        }

        /// <summary>Home's lobby (issue 7): player bar, daily sign-in, free gift and mega bonus, offers, settings.</summary>
        static void HomeLobby(HomePageUIManager home, Transform canvas)
        {
            home.bottomBar = Add<PlayerInfoHolder>("bottomBar", home.transform).gameObject;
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

        /// <summary>A toggle that calls CHANGED, as the scene's persistent call would.</summary>
        static Toggle Switch(string name, Transform parent, UnityEngine.Events.UnityAction<bool> changed)
        {
            Toggle toggle = Add<Toggle>(name, parent);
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
            Add<CountDown>("FreeCoins", canvas).getFreeCoins = Inactive("getFreeCoins", canvas);
            var canvasScript = canvas.gameObject.AddComponent<CanvasScript>();
            canvasScript.RewardAnimateLayer = Inactive("RewardAnimateLayer", canvas);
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
            for (int i = 0; i < 5; i++) score.springs[i] = Inactive("spring" + i, score.transform);
            slot.buttonMaterialImage = Add<Image>("spinButton", canvas);
            slot.ButtonNeedChangeColor = new[] { slot.buttonMaterialImage, Add<Image>("betButton", canvas), Add<Image>("lineButton", canvas) };
            foreach (Image image in slot.ButtonNeedChangeColor) image.material = new Material();
            bet.SelImg = new Sprite[1];
            bet.LINE_PLAYED = 20;
            slot.bigWin = Inactive("bigWin", slot.transform);
            slot.hugeWin = Inactive("hugeWin", slot.transform);
            slot.fiveOfAKind = Inactive("fiveOfAKind", slot.transform);
            player.bonusText = Inactive("bonusText", canvas);
            spin.OutOfMoneyPanel = Inactive("OutOfMoneyPanel", canvas);
        }

        static void Roulette()
        {
            SingletonRoot();
            Transform canvas = Canvas();
            // The camera's view is the screen's pixels and the chip panel sits at the origin: a screen
            // point is the same point in the panel, where the number grid's cells start at (0, 0).
            Camera camera = Add<Camera>("Main Camera");
            camera.gameObject.tag = "MainCamera";
            camera.orthographicSize = Screen.height / 2f;
            camera.transform.position = new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
            var panel = Add<RectTransform>("MoveTriggerPanel", canvas);
            panel.gameObject.tag = "MoveTriggerPanel";
            // The chip a chip button makes: 40 units across, its value label and its image.
            GameObject chip = Resources.Load<GameObject>("trigglePrefab");
            chip.GetComponent<RectTransform>().sizeDelta = new Vector2(40, 40);
            var trigger = chip.AddComponent<MoveTrigger>();
            trigger.graphic = chip.AddComponent<Image>();
            trigger.choumaText = Add<Text>("choumaText", chip.transform);
            var game = Add<GameController>("GameController", canvas);
            game.mainCamera = camera;
            game.MoveTriggerRect = panel;
            game.canvasRect = canvas.GetComponent<RectTransform>();
            game.trigglePrefab = chip;
            game.MaxBet = 1000;
            game.NotBetMessagePanel = Inactive("NotBetMessagePanel", canvas);
            game.OutOfMoneyMessagePanel = Inactive("OutOfMoneyMessagePanel", canvas);
            game.allWinLight = new[] { Add<Image>("WinLight", canvas), Add<Image>("WinLight0", canvas), Add<Image>("WinLight00", canvas) };
            var history = Add<OldNumberController>("OldNumberPanel", canvas);
            history.GetComponent<RectTransform>().sizeDelta = new Vector2(421, 40);
            var masks = Add<MaskUI>("GreenMask", canvas);
            masks.AllMasks = new GameObject[38];
            for (int i = 0; i < 38; i++) masks.AllMasks[i] = GameObject.Placeholder("Mask" + i, masks.transform);
            game.maskController = masks.gameObject.AddComponent<MaskController>();
            // The wheel shows while it spins; its result label sits on a panel of its own.
            game.zhuanpan = Inactive("zhuanpan", canvas);
            game.zhuanpan.tag = "zhuanpan";
            var wheel = game.zhuanpan.AddComponent<SpinController>();
            wheel.spinView = game.zhuanpan;
            wheel.resuleText = Add<Text>("resultText", GameObject.Placeholder("ResultPanel", wheel.transform).transform);
            Add<BallPanelScript>("BallPanel", wheel.transform);
            // Bet areas: the number grid, 0 and 00, and the areas named by their numbers.
            Transform table = GameObject.Placeholder("Table", canvas).transform;
            Area(table, "Numbers", "AllNumber");
            Area(table, "Zero", "0");
            Area(table, "DoubleZero", "00");
            Area(table, "BothZeros", "000");
            Area(table, "Red", "red");
            Area(table, "Black", "black");
            Area(table, "Odd", "odd");
            Area(table, "Even", "even");
            Area(table, "Low", "continue", 0, 17);
            Area(table, "High", "continue", 18, 35);
            for (int i = 0; i < 3; i++)
            {
                Area(table, "Dozen" + (i + 1), "continue", 12 * i, 12 * i + 11);
                Area(table, "Column" + (i + 1), "dengcha", i);
            }
            Transform chips = GameObject.Placeholder("ChipPanel", canvas).transform;
            foreach (int bet in new[] { 10, 50, 100, 500 }) Add<BetButton>("Chip" + bet, chips).Bets = bet;
            Add<BetButton>("AllIn", chips).isAllInButton = true;
            var switcher = Add<RouletteSwitchController>("RouletteSwitchController", canvas);
            switcher.levelupPanel = Resources.Load<GameObject>("levelupPanel");
            Add<Text>("title", switcher.levelupPanel.transform).text = "LEVEL UP";
        }

        /// <summary>An inactive placeholder, as a popup or effect waits in its scene.</summary>
        static GameObject Inactive(string name, Transform parent)
        {
            GameObject go = GameObject.Placeholder(name, parent);
            go.SetActive(false);
            return go;
        }

        static void Area(Transform table, string name, string range, int min = 0, int max = 0)
        {
            var area = Add<BetAreaCollider>(name, table);
            area.numberRange = range;
            area.min = min;
            area.max = max;
            area.gameObject.AddComponent<BoxCollider2D>();
        }
    }
}
