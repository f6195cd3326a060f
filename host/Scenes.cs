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
            HomeSocial(home, canvas);
        }

        /// <summary>Home's social dialogs (issue 8): friends and chat, gifts, leaderboard, profile.</summary>
        static void HomeSocial(HomePageUIManager home, Transform canvas)
        {
            home.bottomBar = Add<PlayerInfoHolder>("bottomBar", home.transform).gameObject; // issue 7's HomeLobby makes it too: keep one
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
            // Stopgap until issue 7's HomeLobby (which holds the same sign dialog) is merged: without the day sprites Home's Start stops.
            home.signDialog = Add<SignDialog>("signDialog", home.transform);
            home.signDialog.gameObject.SetActive(false);
            home.signDialog.signItemPrefab = Add<SignItem>("signItem", shelf);
            home.signDialog.signItemPrefab.daySprites = Sprites("day1", "day2", "day3", "day4", "day5", "day6", "day7");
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
