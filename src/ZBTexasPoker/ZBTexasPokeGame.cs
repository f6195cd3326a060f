/*
 * Acts as the game's single long-lived controller. It owns the network client and keeps the
 * logged-in player, friends, gifts, chat and rankings, and it routes each server action either to
 * that state or to the scene's UI. Outgoing requests are built as JSON-serialized TexasPokerAction
 * objects and handed to the client. The waitingForCommand coroutine polls the client once per
 * frame and dispatches each returned action by name. Chip changes go out as stamped update-money
 * requests, which are kept in PlayerPrefs until a reply arrives and are resent after the next
 * login. Reconnection, ads, rating prompts, analytics and purchases are also coordinated here,
 * through Android activity calls or through the components added next to this one.
 */
namespace ZBTexasPoker {
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.IO;
    using TORVONO;
    using UnityEngine;
    using UnityEngine.SceneManagement;
    /// <summary>
    /// Lives on a GameObject marked DontDestroyOnLoad when getInstance creates it, so its fields
    /// and coroutines survive scene loads such as the switch to Loading on logout.
    /// </summary>
    public class ZBTexasPokeGame : MonoBehaviour {
        private static string MONEYUPDATEFAILED = "g_m_moneyupdate";
        /// <summary>
        /// PlayerPrefs key for the update-money requests still waiting for a reply, stored as their
        /// JSON strings joined by '|'. sendUpdateMoneyNew appends to it, each reply callback
        /// removes its own entry, and sendFailedUpdateMoneyNew resends whatever is left.
        /// </summary>
        private static string UPDATEMONEYFAILEDACTION = "g_m_updatemoneyaction";
        /// <summary>
        /// Type tags written into UpdateMoneyActionRequest.type. TYPE_BUY is the only one that also
        /// attaches the stored purchase data and, on success, counts toward iapCount.
        /// </summary>
        public static string TYPE_REWARD = "reward";
        public static string TYPE_BUY = "buy";
        public static string TYPE_SNG = "sng";
        public static string TYPE_SLOTS = "slots";
        public static string TYPE_GIFT = "gift";
        /// <summary>
        /// PlayerPrefs key holding the first login timestamp string received from the server;
        /// dealLoginTimestamp compares later timestamps with it.
        /// </summary>
        public static string FIRSTLOGINTIMESTAMP = "first_login_timestamp";
        /// <summary>
        /// 15 days in milliseconds: 15 × 24 × 3600 × 1000 = 1,296,000,000. It is compared with the
        /// difference between two login timestamps.
        /// </summary>
        public static long days15ToMillisecond = 1296000000;

        /// <summary>
        /// Language keys for tips. getRandomTips cycles through all 19 of them and looks each one
        /// up in LanguageService.
        /// </summary>
        private static string[] TIPS = new string[] 
        {
            "tip1", "tip2", "tip3", "tip4", "tip5",
            "tip6", "tip7", "tip8", "tip9", "tip10",
            "tip11", "tip12", "tip13", "tip14", "tip15",
            "tip16", "tip17", "tip18", "tip19"
        };

        /// <summary>
        /// The code below passes 1 when an item is added, -1 when one is removed, and 0 when the
        /// whole list is replaced; in that last case the data argument is null.
        /// </summary>
        public delegate void OnChatListAdded(int type, ChatData chat);
        public delegate void OnPlayerDataUpdate(PlayerData data);
        public delegate void OnSpriteLoaded(Sprite sprite);
        public delegate void OnFriendsChangeDelegate(int type, PlayerData friend);
        public delegate void OnPlayerGradeUpdate(float grade, int addxp);

        public event OnChatListAdded onChatListAdded;
        public event OnPlayerDataUpdate onPlayerDataUpdateEvent;
        public event OnPlayerGradeUpdate onPlayerGradeUpdateEvent;

        /// <summary>
        /// These are plain delegate fields rather than events, so assigning with = replaces any
        /// earlier subscriber. Every invocation site in this class checks for null first.
        /// </summary>
        public OnFriendsChangeDelegate onFriendsChangeDelegate;
        public OnFriendsChangeDelegate onFriendsRequestChangeDelegate;
        public OnFriendsChangeDelegate onNewGiftChangeDelegate;
        public OnFriendsChangeDelegate onWorldRankingChangeDelegate;

        /// <summary>
        /// Cached singleton. getInstance fills it lazily, looking first for an instance already in
        /// the scene.
        /// </summary>
        private static ZBTexasPokeGame mInst;
        /// <summary>
        /// Set in OnDestroy and OnApplicationQuit so that getInstance does not build a fresh object
        /// while Unity is tearing the game down.
        /// </summary>
        private static bool exit;
        private SoundManager soundCenter;

        /// <summary>
        /// Both ranking lists are rebuilt from scratch on each GetWorldRankingList reply and stay
        /// null until the first reply arrives.
        /// </summary>
        private List<PlayerData> worldWeeklyRankingList;
        private List<PlayerData> worldWeeklyChipsRankingList;
        /// <summary>
        /// Unlike the other lists, friends is not created in initializeGame. It stays null until
        /// the first GetFriends reply, which is why several methods check it for null before use.
        /// </summary>
        private List<PlayerData> friends;
        private List<PlayerData> friendsRequest;
        /// <summary>
        /// Players this client sent a friend request to during this session; addSendedRequestFriend
        /// keeps out repeated references.
        /// </summary>
        private List<PlayerData> sendedRequestfriends;
        /// <summary>
        /// Friends who currently have a gift to collect. It is filled either by the random pick in
        /// addRandomGift or by an incoming &lt;moneygift&gt; chat marker.
        /// </summary>
        private List<PlayerData> gifts;
        /// <summary>
        /// Gift history as loaded from the file under persistentDataPath. addGiftMoney writes the
        /// file through a separate local copy, so this field can lag behind what is on disk.
        /// </summary>
        private GiftSendHistory history;

        public PlayerData player {
            get;
            set;
        }

        public List<ChatData> allchat {
            get;
            set;
        }

        public List<string> allGameActionsChat {
            get;
            set;
        }

        public Room roomHolder {
            get;
            set;
        }

        /// <summary>
        /// Keeps the latest TableState that arrived while roomHolder was still null, instead of
        /// dropping it.
        /// </summary>
        public TableEventResponse roomHolderInitTableEvent;

        /// <summary>
        /// Set on InRoom or InSNGRoom and cleared by quitRoom and by logout; isEnterRoom exposes
        /// it.
        /// </summary>
        private bool roomentered;

        /// <summary>
        /// True while the current table was entered through enterSpecifialRoom. Changing rooms
        /// keeps the flag, while a fresh enterRoom clears it.
        /// </summary>
        private bool specialRoom;

        /// <summary>
        /// SNG buy-in of the current tournament. Any value above zero is what makes isSngroom true,
        /// so every path that leaves SNG mode has to reset it to 0.
        /// </summary>
        private long sngroomBuyin;

        private bool sngNinePlayer;

        private bool notShowAdButtonInGame = true;

        /// <summary>
        /// Post-room message state. 0 means nothing is pending. 1 is set by setShowKickOffMsg and
        /// swallowed once by showKickOffMsg. 2 is set by quitRoom after three or more wins and
        /// requests the rating dialog.
        /// </summary>
        private int showKickOff;

        /// <summary>
        /// Currently open leave-game dialog. showQuitAlert uses it as a toggle, so a second Escape
        /// press destroys the dialog instead of opening another.
        /// </summary>
        private SimpleAlertDialog quitalert;

        private TexasPokerClient client;

        private LocalImageCache imageCache;

        public float cardIndicatorTips = 0.1f;
        public string country = string.Empty;

        /// <summary>
        /// -1 means no tip has been shown yet, so the first call starts at a random index.
        /// </summary>
        private int currentTipIndex = -1;

        /// <summary>
        /// Duration strings waiting to be reported over HTTP; the command loop sends at most one
        /// per frame.
        /// </summary>
        private Queue<string> sendUrlQueue;
        /// <summary>
        /// Cached GamePageUIManager, filled lazily with GameObject.Find by many methods. Unity
        /// treats a destroyed object as null, so after the game scene reloads the null checks
        /// trigger a fresh lookup.
        /// </summary>
        private GamePageUIManager uimanager;

        private int buyCoinsTimes;
        /// <summary>
        /// Incremented by checkLeftMoney each time the balance falls below 2,000 at a value not
        /// counted before. It is persisted, so the ad rules that read it survive restarts.
        /// </summary>
        private int loseAllMoneyTimes;
        /// <summary>
        /// Threshold for those ad rules: from the second recorded drop on, ads may be offered.
        /// </summary>
        private const int allowLostMoneyTimes = 2;

        private int adRewardTimes;
        /// <summary>
        /// Last sub-2,000 balance for which a drop was counted. It is kept in PlayerPrefs so the
        /// same balance is not counted twice.
        /// </summary>
        private int lastSaveMoney;
        private bool adTest = false;
        private int currentRewardIdx;
        private int timespan;
        public bool isKickedByOthers;
        public int winCount;
        private bool showedthistime;

        private const int version = 32;
        /// <summary>
        /// Version code sent with every login and register request, and returned by getVersionCode.
        /// </summary>
        private const int versionCode = 23;
        public PullConfigResponse pullConfig;
        public bool isDiscountBuy;
        public bool showedDiscountThisTime;
        public bool showedUpdateThisTime;

        public int myrank;
        public int myRankWeekWin;
        public int myRankWeekChips;
        public string facebookImage;
        public bool isBanned;
        /// <summary>
        /// Constant mixed by XOR into the stamp fields of money update requests. The receiving side
        /// needs the same value to undo the XOR.
        /// </summary>
        private const long saltNumber = 2017131415l;
        public bool loginTimeOut;
        public bool enterRoomTimeOut;

        /// <summary>
        /// Identifier of the table this client is seated at. TableState events with any other tid
        /// are ignored. It is cleared to an empty string when changing or restarting a room.
        /// </summary>
        public string tid;

        private RewardAnimationController rewardDialogPrefab;

        /// <summary>
        /// Reconnect attempts during the current disconnect; resetReconnect sets it back to 0 on a
        /// successful login.
        /// </summary>
        private int reconnectCount;
        private DateTime reconnectDateTime;
        /// <summary>
        /// dealWithShowConnectPanel stops once reconnectCount exceeds this. Together with the count
        /// == 1 checks, this means at most one ReconnectKick is sent per disconnect.
        /// </summary>
        private const int maxReconnectTimes = 1;
        /// <summary>
        /// Time window for the checkReconnect path. After 300 s and more than one attempt, the
        /// counter resets and the method reports failure.
        /// </summary>
        private const int maxReconnectSenconds = 300;
        /// <summary>
        /// Set while a reconnect is in progress and cleared by resetReconnect after login.
        /// </summary>
        public bool ignoreAlreadyLogin;
        public bool isReconnecting;
        /// <summary>
        /// Copied from isReconnecting by setForceToHomePageWhenLogin. While it is set, the next
        /// login in the MainGame scene rejoins the old seat instead of rebuilding the local player.
        /// </summary>
        public bool isForceToHomePage;
        private GameObject reconnectingPanelPrefab;
        /// <summary>
        /// Instance of reconnectingPanelPrefab while the connecting overlay is on screen;
        /// showConnectingPanel does nothing while one exists.
        /// </summary>
        private GameObject reconnectingPanel;

        public int manualKickOffCount;
        /// <summary>
        /// Seconds that waitConnectTime allows a reconnect to take before it forces a NetworkError.
        /// </summary>
        private const int maxWaitSeconds = 30;
        /// <summary>
        /// Receipt data and signature from the latest successful purchase. They are attached to
        /// TYPE_BUY money updates.
        /// </summary>
        private string mIapData;
        private string mIapSign;

        public bool showTutorial;
        public bool standUpForGuide;
        public bool sendKickOffMyself;
        public int ramType;
        /// <summary>
        /// Chip count from the login reply. setTasks hands it to TaskManager after the config reply
        /// arrives.
        /// </summary>
        private long loginMoney;
        /// <summary>
        /// Purchase count from the login reply, incremented on each confirmed buy. Any value above
        /// zero turns off both ad rules.
        /// </summary>
        private int iapCount;

        /// <summary>
        /// Interval passed to the native full-screen ad call. PullConfig sets it, and showFullAd
        /// replaces it with 30000 if it is still 0 when an ad is requested.
        /// </summary>
        public int adInterval;
        public Transform currentCanvas;
        public string currentSceneName;

        /// <summary>
        /// True when more than 15 days have passed since the first recorded login; it is one of the
        /// conditions for full-screen ads.
        /// </summary>
        public bool loginOver15Days;
        /// <summary>
        /// Analytics events buffered by prepareFlurryLogEvent until sendFlurryLogEvent flushes
        /// them.
        /// </summary>
        private List<string>  flurryEventList;

        /// <summary>
        /// Returns the live controller and creates it on first use. A new persistent object gets
        /// this component plus SoundManager, Purchaser and AdManager, and initializeGame runs once.
        /// An instance found with FindObjectOfType is returned as it is, without initializeGame
        /// being run here. When the game is not playing, or after exit is set, the method can
        /// return null.
        /// </summary>
        public static ZBTexasPokeGame getInstance() {
            if (mInst == null) {
                mInst = FindObjectOfType(typeof(ZBTexasPokeGame)) as ZBTexasPokeGame;
                if (mInst == null && Application.isPlaying && !exit) {
                    GameObject mainObject = new GameObject("_ZBTexasPokeGame");
                    // DontDestroyOnLoad keeps the object, its client and its coroutines alive
                    // across scene changes.
                    DontDestroyOnLoad(mainObject);
                    mInst = mainObject.AddComponent<ZBTexasPokeGame>();
                    mInst.soundCenter = mainObject.AddComponent<SoundManager>();
                    // Later GetComponent<Purchaser> and GetComponent<AdManager> calls in this
                    // class depend on these components sitting on the same object.
                    mainObject.AddComponent<Purchaser>();
                    mainObject.AddComponent<AdManager>();
                    mInst.initializeGame();
                }
            }
            return mInst;
        }

        /// <summary>
        /// Sets up fresh runtime state: a new client and lists, the image cache, the persisted ad
        /// counters, the loaded prefabs and the device country. It then starts the command loop.
        /// The client is created before the loop starts because the loop's first pass runs inside
        /// StartCoroutine and polls the client immediately.
        /// </summary>
        public void initializeGame() {
            // Keeps the screen from dimming during play.
            Screen.sleepTimeout = SleepTimeout.NeverSleep;
            exit = false;
            friendsRequest = new List<PlayerData>();
            gifts = new List<PlayerData>();
            sendedRequestfriends = new List<PlayerData>();
            client = new TexasPokerClient();

            roomentered = false;
            specialRoom = false;
            sngroomBuyin = 0;
            showKickOff = 0;

            imageCache = new LocalImageCache();
            imageCache.initializeCache();
            // Counters are read back from PlayerPrefs so that ad eligibility persists between
            // runs.
            buyCoinsTimes = PlayerPrefs.GetInt("buyCoinsTimesNew", 0);
            loseAllMoneyTimes = PlayerPrefs.GetInt("loseAllMoneyTimesNew", 0);
            // The default here is 201, but checkLeftMoney rereads the key with a default of 2001
            // before comparing, so this field's starting value is not what that check uses.
            lastSaveMoney = PlayerPrefs.GetInt("lastSaveMoney", 201);
            // The daily reward-ad count is stored under a key built from today's short date
            // string, so each calendar day has its own key and a new day starts at 0. The date
            // format follows the device's current culture.
            string str_date = DateTime.Now.ToString("d");
            string key = str_date + "adRewardTimes";
            adRewardTimes = PlayerPrefs.GetInt(key, 0);

            // Loaded once here; showGetChipsNew tries the load again if this one found nothing.
            if (rewardDialogPrefab == null) {
                GameObject rewardDialogObj = Resources.Load<GameObject>("prefab/获奖动画层");
                if (rewardDialogObj != null) {
                    rewardDialogPrefab = rewardDialogObj.GetComponent<RewardAnimationController>();
                }
            }
            flurryEventList = new List<string>();
            if (reconnectingPanelPrefab == null) {
                reconnectingPanelPrefab = Resources.Load<GameObject>("prefab/reconnect_panel");
            }
            sendUrlQueue = new Queue<string>();
            // On Android, country and RAM type come from the activity. On iOS the country is fixed
            // and the RAM type stays 0.
            getCountryAndRamType();
            Debug.LogError("国家 :" + country);
            StartCoroutine(waitingForCommand());
        }
        // getVersionCode
        public int getVersionCode()
        {
            return versionCode;
        }

        /// <summary>
        /// Waits half a second, then hands the login chip count to TaskManager. The coroutine is
        /// started when the PullConfig reply arrives.
        /// </summary>
        private IEnumerator setTasks()
        {
            yield return new WaitForSeconds (0.5f);
            MonoSingletion<TaskManager>.Instance.setTasks(loginMoney);
        }

        /// <summary>
        /// Returns the notShowAdButtonInGame flag, which starts as true.
        /// </summary>
        public bool dontShowAdButtonInGame() {
            return notShowAdButtonInGame;
        }

        /// <summary>
        /// Hides the ad button on the home page or the game page, depending on from. When the page
        /// manager is absent, GameObject.Find returns null and GetComponent throws; the exception
        /// is caught and ignored, so the call does nothing outside the matching scene.
        /// </summary>
        public void hideAdButton(string from) {
            if (from == "home") {
                try {
                    HomePageUIManager manager = GameObject.Find("HomePageUIManager").GetComponent<HomePageUIManager>();
                    if (manager != null) {
                        manager.hideAdBtn();
                    }
                } catch (Exception e) {

                }
            }
            else if (from == "game")
            {
                try {
                    if (uimanager == null) {
                        uimanager = GameObject.Find("GamePageUIManager").GetComponent<GamePageUIManager>();
                    }
                    if (uimanager != null) {
                        uimanager.hideAdBtn();
                    }
                } catch (Exception e) {

                }
            }
        }

        /// <summary>
        /// Offers the rewarded-ad button only to players with no purchases who either have at least
        /// two recorded balance drops or hold more than 1,000,000,000 chips. Whenever those checks
        /// pass, including through the adTest override, the result is whatever isAdAvailable
        /// returns.
        /// </summary>
        public bool shouldShowAdButton()
        {
            bool show = false;
            if (adTest)
            {
                show = true;
            }
            else
            {
                if (iapCount > 0)
                {
                    return false;
                }
                else if (loseAllMoneyTimes >= allowLostMoneyTimes || player.getTotalMoney() > 1000000000)
                {
                    show = true;
                }
                else
                {
                    return false;
                }
            }
            show = isAdAvailable();
            return show;
        }

        /// <summary>
        /// Counts confirmed chip purchases and persists the total straight away. The TYPE_BUY
        /// success callback calls it.
        /// </summary>
        public void addBuyCoinsTimes() {
            buyCoinsTimes++;
            PlayerPrefs.SetInt("buyCoinsTimesNew", buyCoinsTimes);
        }

        public void addloseAllMoneyTimes()
        {
            // Persisted immediately, so a drop is still counted if the app closes right after it.
            loseAllMoneyTimes++;
            PlayerPrefs.SetInt("loseAllMoneyTimesNew", loseAllMoneyTimes);
        }

        /// <summary>
        /// Increments the daily rewarded-ad count and stores it under today's key. If the in-memory
        /// count is not exactly one more than the value stored for today, a new day has begun and
        /// the count restarts at 1. Example: after 5 ads yesterday, today's key holds 0, and 6 is
        /// not 0 + 1, so the count becomes 1.
        /// </summary>
        public void addRewardTimes()
        {
            adRewardTimes++;
            string str_date = DateTime.Now.ToString("d");
            string key = str_date + "adRewardTimes";
            int localSaveTimes = PlayerPrefs.GetInt(key, 0);
            if (adRewardTimes != localSaveTimes + 1) {
                adRewardTimes = 1;        
            }
            PlayerPrefs.SetInt(key, adRewardTimes);
        }

        /// <summary>
        /// True from the 21st rewarded ad of the day onward.
        /// </summary>
        public bool checkRewardTimesOver20() {
            if (adRewardTimes > 20) {
                return true;            
            }
            return false;            
        }
        
        /// <summary>
        /// Records low-balance events. A balance under 2,000 counts as losing everything, but only
        /// when it differs from the last counted balance, so repeated checks at the same value
        /// count once. Example: with 2001 stored, a balance of 500 counts and stores 500; a second
        /// check at 500 does nothing; a later 300 counts again.
        /// </summary>
        public void checkLeftMoney()
        {
            long leftMoney = player.getTotalMoney();
            lastSaveMoney = PlayerPrefs.GetInt("lastSaveMoney", 2001);
            if (leftMoney < 2000) {
                // Narrowed to int because PlayerPrefs stores ints; on this branch the balance is
                // below 2,000.
                int convertToInt = (int)leftMoney;
                if (convertToInt != lastSaveMoney) {
                    addloseAllMoneyTimes();
                    PlayerPrefs.SetInt("lastSaveMoney", convertToInt);
                }
            }

            // less than 5000
            if (leftMoney < 5000) {
                int lessThan5000 = PlayerPrefs.GetInt("money_less_than_5000", 0);
                if (lessThan5000 == 0) {
                    PlayerPrefs.SetInt("money_less_than_5000", 1);
                    flurryLogEvent("money_less_than_5000");
                }
            }
        }

        /// <summary>
        /// Asks the platform whether a rewarded ad is ready: the Android activity through a native
        /// call, or AdManager on iOS. Every other platform, the editor included, gets false.
        /// </summary>
        public bool isAdAvailable()
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                // UnityPlayer.currentActivity is Unity's standard handle to the running Android
                // Activity. The native method names called on it have to exist in that activity.
                AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
                if (jo == null) {
                    Debug.LogError("Can't find Java class");
                    return false;
                }
                return jo.Call<bool>("isAdAvailable");
            }
            if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                return GetComponent<AdManager>().isRewardAdReady();
            }
            return false;
        }

        /// <summary>
        /// Starts a rewarded ad. On Android the button is hidden only when the native call reports
        /// that the ad started. On iOS, AdManager shows the ad and the button is left as it is.
        /// </summary>
        public void playAdVideo(string from)
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
                if (jo == null)
                {
                    Debug.LogError("Can't find Java class");
                    return;
                }
                bool result = jo.Call<bool>("playAd");
                if (result)
                {
                    hideAdButton(from);
                }
            }
            else if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                GetComponent<AdManager>().showRewardAd();
            }
        }

        /// <summary>
        /// Grants a fixed 50,000-chip reward through the persisted update-money path; fromAd does
        /// not affect the amount.
        /// </summary>
        private void rewardAfterWatchingVideo(string fromAd)
        {
            sendUpdateMoney(50000, TYPE_REWARD);
        }

        /// <summary>
        /// Stores the first login timestamp on the first call; on later calls it sets
        /// loginOver15Days from the gap. Both values are parsed as long milliseconds, so a
        /// non-numeric string throws. Example: a stored 1,000,000,000,000 and a new
        /// 1,001,296,000,001 differ by 1,296,000,001, which exceeds the 15-day constant.
        /// </summary>
        public void dealLoginTimestamp(string timestamp) {
            if (!PlayerPrefs.HasKey(FIRSTLOGINTIMESTAMP)) {
                PlayerPrefs.SetString(FIRSTLOGINTIMESTAMP, timestamp);
                loginOver15Days = false;
            }
            else
            {
                string oldTimestamp = PlayerPrefs.GetString(FIRSTLOGINTIMESTAMP, timestamp);
                long oldTimestampLong = long.Parse(oldTimestamp);
                long newTimestampLong = long.Parse(timestamp);
                long timeDiv = newTimestampLong - oldTimestampLong;
                if (timeDiv > days15ToMillisecond)
                {
                    loginOver15Days = true;
                }
                else
                {
                    loginOver15Days = false;
                }
            }
        }

        /// <summary>
        /// Full-screen ads go only to players with no purchases who meet at least one condition:
        /// more than 15 days since first login, two or more recorded balance drops, or over
        /// 1,000,000,000 chips.
        /// </summary>
        public bool shouldShowFullAd()
        {
            Debug.LogError(string.Format("iapCount : {0},login15Days: {1},loseAllMoneyTimes: {2}", iapCount, loginOver15Days, loseAllMoneyTimes));
            if (iapCount > 0)
            {
                return false;
            }
            
            if (loginOver15Days || loseAllMoneyTimes >= allowLostMoneyTimes
                || player.getTotalMoney() > 1000000000)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Shows a full-screen ad when shouldShowFullAd allows it. On Android it goes through the
        /// activity with adInterval; on iOS it goes through AdManager.
        /// </summary>
        public void showFullAd()
        {
            if (!shouldShowFullAd())
            {
                return;
            }
            Debug.LogError("unity showFullAd");
            if (Application.platform == RuntimePlatform.Android)
            {
                AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
                if (jo == null)
                {
                    Debug.LogError("Can't find Java class");
                    return;
                }
                // A zero interval, as before any PullConfig reply, becomes 30000 so the native
                // side never receives 0.
                if (adInterval == 0) {
                    adInterval = 30000;            
                }
                jo.Call("tryShowFullAd", adInterval);
            }
            else if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                GetComponent<AdManager>().showInterstitialAd();
            }
        }

        /// <summary>
        /// Logs in with a fixed id and then yields once.
        /// </summary>
        private IEnumerator skipLoadingPage()
        {
            login("my");
            yield return null;
        }

        /// <summary>
        /// Logs in with the same fixed id, waits one second, then enters room type 1 as a normal
        /// table.
        /// </summary>
        private IEnumerator skipHomePage()
        {
            login("my");
            yield return new WaitForSeconds(1);
            enterRoom(1, false);
        }

        public SoundManager getSoundManager()
        {
            return soundCenter;
        }

        /// <summary>
        /// Checks hardware keys every frame. Escape, which Unity also raises for the Android back
        /// button, toggles the leave dialog; C saves a screenshot.
        /// </summary>
        void Update()
        {
            // also android back button
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                showQuitAlert();
            }
            else if (Input.GetKeyDown(KeyCode.C))
            {
                ScreenCapture.CaptureScreenshot("Screenshot.png");
            }
            if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
            {
                // On mobile platforms, a Home key press quits the application.
                if (Input.GetKeyDown(KeyCode.Home))
                {
                    // 在安卓手机上，按home键退出应用.
                    Application.Quit();
                }
            }
        }

        /// <summary>
        /// Marks the tutorial as done both in memory and in PlayerPrefs, so createLocalPlayer will
        /// not start it again on this install.
        /// </summary>
        public void completeTutorial() {
            showTutorial = false;
            PlayerPrefs.SetInt("show_tutorial", 1);
            PlayerPrefs.Save();
            return;
        }

        /// <summary>
        /// Builds the local PlayerData from the login reply and resets both chat lists. The
        /// tutorial starts only for an account with no played hands, on a device where it has not
        /// been completed.
        /// </summary>
        private void createLocalPlayer(BasicPlayerInfoResponse data)
        {
            Debug.LogError("重新创建了本地player");
            if (data.played == 0 && PlayerPrefs.GetInt("show_tutorial", 0) != 1)
            {
                showTutorial = true;
            }
            else
            {
                showTutorial = false;
            }

            player = new PlayerData(true);
            player.setBasicInfo(data.username, data.nickname, data.grade, data.headimg, data.chips, data.weekwin, data.weekchips, false);
            allchat = new List<ChatData>();
            allGameActionsChat = new List<string>();
        }

        /// <summary>
        /// Main dispatch loop. Each frame it takes at most one action from the client and applies
        /// it to local state or forwards it to roomHolder or the UI. It then sends at most one
        /// queued duration report and yields. The loop runs for the object's lifetime, so a handler
        /// that throws ends the coroutine and all further dispatching stops.
        /// </summary>
        private IEnumerator waitingForCommand()
        {
            while (true)
            {
                TexasPokerAction action = client.getAction();
                if (action != null)
                {
                    // Connection lost: the tutorial is closed and the local player is dropped.
                    // Outside the Loading scene, a full logout with type -1 reloads Loading; on
                    // the Loading scene, only loginTimeOut is raised.
                    if (action.actionName == "NetworkError")
                    {
                        if (showTutorial)
                        {
                            completeTutorial();
                        }
                        if (player != null)
                        {
                            player = null;
                        }
                        if (SceneManager.GetActiveScene().name != "Loading")
                        {
                            _logout(-1);
                        }
                        else
                        {
                            loginTimeOut = true;
                        }
                        // Queued for a later flush by sendFlurryLogEvent rather than sent now.
                        getInstance().prepareFlurryLogEvent("new_lose_connection");
                    }
                    else if (action.actionName == "LogedInTimestamp")
                    {
                        dealLoginTimestamp(action.actionData);
                    }
                    else if (action.actionName == "LogedIn")
                    {
                        if (isReconnecting)
                        {
                            getInstance().prepareFlurryLogEvent("new_reconnect_success");
                        }
                        // waitConnectTime was started by its string name, so only a stop by that
                        // same name ends it.
                        StopCoroutine("waitConnectTime");

                        // Checked before resetReconnect clears isReconnecting. When it returns
                        // true, the old seat is being rejoined and the existing player object is
                        // kept.
                        bool forceToHomePage = checkForceToHomePageWhenLogin();
                        resetReconnect();
                        hideConnectingPanel();
                        Debug.LogError(action.actionData);
                        // A reconnect that leaves player non-null also skips this block, so the
                        // local state from before the drop survives.
                        if (!forceToHomePage && player == null)
                        {
                            BasicPlayerInfoResponse data = JsonUtility.FromJson<BasicPlayerInfoResponse>(action.actionData);
                            iapCount = data.iap;
                            loginMoney = data.chips;
                            createLocalPlayer(data);
                        }
                        // Resends any money updates persisted before the disconnect or the last
                        // shutdown, now that a session exists.
                        sendFailedUpdateMoney();
                    }
                    else if (action.actionName == "ReLogedIn")
                    {
                        getInstance().prepareFlurryLogEvent("new_reconnect_success");
                        StopCoroutine("waitConnectTime");
                        hideConnectingPanel();
                    }
                    else if (action.actionName == "GetFriends")
                    {
                        GetFriendsActionResponse data = JsonUtility.FromJson<GetFriendsActionResponse>(action.actionData);
                        createFriendList(data);
                    }
                    else if (action.actionName == "DelFriend")
                    {
                        AcceptFriendsPairRequest data = JsonUtility.FromJson<AcceptFriendsPairRequest>(action.actionData);
                        removeFriend(data.pair2);
                    }
                    else if (action.actionName == "FriendRequestEvent")
                    {
                        FriendsRequestEvent data = JsonUtility.FromJson<FriendsRequestEvent>(action.actionData);
                        addFrendsRequest(data.username, data.target);
                    }
                    else if (action.actionName == "BeAcceptedFriendEvent")
                    {
                        BeAcceptedFriendEvent data = JsonUtility.FromJson<BeAcceptedFriendEvent>(action.actionData);
                        showAreFriendsMsg(data.nickname, data.headimg);
                    }
                    else if (action.actionName == "AcceptFriend")
                    {
                        AcceptFriendsPairRequest data = JsonUtility.FromJson<AcceptFriendsPairRequest>(action.actionData);
                        AddAFriend(data.pair2);
                    }
                    else if (action.actionName == "InRoom")
                    {
                        // Entering a room moves the buy-in amount from the player's total to the
                        // table stack through player.buyin.
                        roomentered = true;
                        Debug.LogError ("切换房间-1 OnDealWithRoomChange");
                        EnterRoomActionRequest data = JsonUtility.FromJson<EnterRoomActionRequest>(action.actionData);
                        player.buyin(data.chips);
                    }
                    else if (action.actionName == "InSNGRoom")
                    {
                        roomentered = true;

                    }
                    else if (action.actionName == "TableState")
                    {

                        // Table states for any table other than tid are dropped. continue skips
                        // the yield, so the next action is read within the same frame.
                        TableEventResponse table = JsonUtility.FromJson<TableEventResponse>(action.actionData);
                        if (table.tid != tid)
                        {
                            Debug.Log("state tid : " + table.tid + "\ntid:" + tid);
                            continue;
                        }
                        print(action.actionData);
                        print("isdealing:" + table.isDealing + ", isgameover:" + table.gameOver + ", isallinend:" + table.allinend +", timestamp:" + table.timestamp);
                        // With no room holder yet, the state is parked in
                        // roomHolderInitTableEvent; a later state overwrites an earlier parked
                        // one.
                        if (roomHolder != null) {
                            roomHolder.OnDealWithTableEvent(table);
                        } else {
                            roomHolderInitTableEvent = table;
                        }
                    }
                    else if (action.actionName == "RemovePlayer")
                    {
                        string id = action.actionData;
                        if (roomHolder != null) {
                            roomHolder.OnDealWithRemovePlayerEvent(id);
                        }
                    }
                    else if (action.actionName == "QuitRoom")
                    {
                        print("room exited");
                        // After leaving a room, the player's own profile is requested again, so
                        // the GetUserInfo reply refreshes the local totals.
                        getInstance().getPlayerDetailInfo(player);
                    }
                    else if (action.actionName == "StandUp")
                    {
                        // Every StandUp sets standUpForGuide. With no room holder,
                        // dealWithStandUpForGuide applies it to the player only during the PlayNow
                        // tutorial step.
                        standUpForGuide = true;
                        StandUpEventResponse standUpData = JsonUtility.FromJson<StandUpEventResponse>(action.actionData);
                        if (roomHolder != null) {
                            roomHolder.OnDealWithStandUpEvent(standUpData);
                        } else {
                            dealWithStandUpForGuide();
                        }
                    }
                    else if (action.actionName == "TournamentOut")
                    {
                        // The chips field of the server result is replaced with the local SNG
                        // buy-in before the room shows it.
                        SNGResult result = JsonUtility.FromJson<SNGResult>(action.actionData);
                        result.chips = sngroomBuyin;
                        roomHolder.OnDealWithSNGEnd(result);
                    }
                    else if (action.actionName == "GetSNGReward")
                    {
                        // SNG rewards are applied from the reply's chips through
                        // player.updateMoney, and listeners are told.
                        UpdateMoneyActionRequest data = JsonUtility.FromJson<UpdateMoneyActionRequest>(action.actionData);
                        player.updateMoney(data.chips);
                        if (onPlayerDataUpdateEvent != null)
                        {
                            onPlayerDataUpdateEvent(player);
                        }
                    }
                    else if (action.actionName == "BuyIn")
                    {
                        BuyinActionRequest data = JsonUtility.FromJson<BuyinActionRequest>(action.actionData);
                        if (roomHolder != null) {
                            roomHolder.OnDealWithBuyIn(data);
                        }
                    }
                    else if (action.actionName == "BuyInFailed")
                    {
                        showBuyInFailedDialog();
                    }
                    else if (action.actionName == "ReconnectFailed")
                    {
                        reconnetJoinGameFailed();
                    }
                    else if (action.actionName == "AutoRebuyEvent")
                    {
                        AutoBuyinResponse data = JsonUtility.FromJson<AutoBuyinResponse>(action.actionData);
                        if (roomHolder != null)
                        {
                            roomHolder.OnDealWithAutoBuyIn(data.rebuychips);
                        }
                    }
                    else if (action.actionName == "SendChat")
                    {
                        ChatActionRequest data = JsonUtility.FromJson<ChatActionRequest>(action.actionData);
                        // Own messages enter the chat list here, under the local player's id, when
                        // the SendChat reply is dispatched.
                        addNewChatData(player.getId(), data.target, data.content);
                    }
                    else if (action.actionName == "Chat")
                    {
                        ChatEventResponse data = JsonUtility.FromJson<ChatEventResponse>(action.actionData);
                        // The sender's own Chat echo is skipped because the SendChat branch has
                        // already added that message.
                        if (data.username != player.getId())
                        {
                            addNewChatData(data.username, data.target, data.msg);
                        }
                    }
                    else if (action.actionName == "UserChat")
                    {
                        ChatEventResponse data = JsonUtility.FromJson<ChatEventResponse>(action.actionData);
                        addNewChatData(data.username, data.target, data.msg);
                    }
                    else if (action.actionName == "GetUserInfo")
                    {
                        GetUserInfoResponse data = JsonUtility.FromJson<GetUserInfoResponse>(action.actionData);
                        // Only a PlayerData that is already known locally gets updated; info about
                        // unknown users is discarded.
                        PlayerData update = findPlayerById(data.username);
                        if (update != null)
                        {
                            updatePlayerData(update, data);
                        }
                    }
                    else if (action.actionName == "ChangeProfileImage")
                    {
                        ChangeProfileRequest data = JsonUtility.FromJson<ChangeProfileRequest>(action.actionData);
                        player.basicInfo.image = data.headimg;
                        if (onPlayerDataUpdateEvent != null)
                        {
                            onPlayerDataUpdateEvent(player);
                        }
                    }
                    else if (action.actionName == "ChangeProfileName")
                    {
                        ChangeProfileRequest data = JsonUtility.FromJson<ChangeProfileRequest>(action.actionData);
                        player.basicInfo.name = data.nickname;
                        if (onPlayerDataUpdateEvent != null)
                        {
                            onPlayerDataUpdateEvent(player);
                        }
                    }
                    else if (action.actionName == "UpdateMoney")
                    {
                        // Order matters here: the balance is updated first, then the request's own
                        // callback runs, then listeners hear about the new player data.
                        UpdateMoneyActionRequest data = JsonUtility.FromJson<UpdateMoneyActionRequest>(action.actionData);
                        player.updateMoney(data.chips);
                        Debug.LogError ("玩家UpdateMoney之后总金币: " + player.getTotalMoney ());
                        if (action.onRequstResultCallBack != null)
                        {
                            action.onRequstResultCallBack(true, action.actionData);
                        }
                        if (onPlayerDataUpdateEvent != null)
                        {
                            onPlayerDataUpdateEvent(player);
                        }
                    }
                    else if (action.actionName == "UpdateMoneyFailed")
                    {
                        // On failure the balance is left alone, but the callback still runs and
                        // listeners are still notified.
                        if (action.onRequstResultCallBack != null)
                        {
                            action.onRequstResultCallBack(false, action.actionData);
                        }
                        if (onPlayerDataUpdateEvent != null)
                        {
                            onPlayerDataUpdateEvent(player);
                        }
                    }
                    else if (action.actionName == "ResponseError")
                    {
                        // Generic error replies reach only the request's own callback, if it has
                        // one.
                        if (action.onRequstResultCallBack != null)
                        {
                            action.onRequstResultCallBack(false, action.actionData);
                        }
                    }
                    else if (action.actionName == "GiftEvent")
                    {
                        GiftResponse data = JsonUtility.FromJson<GiftResponse>(action.actionData);
                        if (roomHolder != null)
                        {
                            roomHolder.OnDealWithGiftEvent(data);
                        }
                    }
                    else if (action.actionName == "KickOffEvent")
                    {
                        isKickedOff();
                    }
                    else if (action.actionName == "PullConfig")
                    {
                        Debug.LogError(action.actionData);
                        // The config reply sets the ad interval and, half a second later,
                        // initializes daily tasks with the login chip count.
                        pullConfig = JsonUtility.FromJson<PullConfigResponse>(action.actionData);
                        adInterval = pullConfig.adInterval;
                        StartCoroutine(setTasks());
                    }
                    else if (action.actionName == "AchievementEvent")
                    {
                        AchievementResponse data = JsonUtility.FromJson<AchievementResponse>(action.actionData);
                        showAchievementMessage(data);
                    }
                    else if (action.actionName == "DaShangEvent")
                    {
                        DaShangResponse data = JsonUtility.FromJson<DaShangResponse>(action.actionData);
                        if (roomHolder != null)
                        {
                            roomHolder.OnDealWithDaShangEvent(data);
                        }
                    }
                    else if (action.actionName == "GetWorldRankingList")
                    {
                        Debug.LogError(action.actionData);
                        GetTopNUsersActionResponse data = JsonUtility.FromJson<GetTopNUsersActionResponse>(action.actionData);
                        createWorldRankingList(data);
                    } else if (action.actionName == "showConnect") {
                        // Reconnect handling runs as a coroutine so it can wait. The code in
                        // actionData is parsed as an int, so a non-numeric value throws inside
                        // this loop.
                        StartCoroutine(dealWithShowConnectPanel(int.Parse(action.actionData)));
                    }
                }
                // Duration reports are spread out at one request per frame.
                if (sendUrlQueue != null && sendUrlQueue.Count > 0) {
                    string url = sendUrlQueue.Dequeue();
                    StartCoroutine(sendUrl(url));
                }
                yield return null;
            }
        }

        /// <summary>
        /// Sends a Login carrying only the user id and version code. The reply comes back later
        /// through the command loop as LogedIn.
        /// </summary>
        public void login(string userid) {
            TexasPokerAction action = new TexasPokerAction("Login");
            LoginRequest data = new LoginRequest();

            data.username = userid;
            data.version = versionCode;
            action.actionData = JsonUtility.ToJson(data);
            client.sendAction(action);
        }

        /// <summary>
        /// Uses the same Login action as login but adds profile fields. Account type 1 also
        /// requests a starting balance of 80,000 chips.
        /// </summary>
        public void register(int type, string userid, string name, int male, string img) {
            TexasPokerAction action = new TexasPokerAction("Login");
            LoginRequest data = new LoginRequest();
            data.username = userid;
            data.nickname = name;
            data.sex = male;
            data.headimg = img;
            data.type = type;
            data.version = versionCode;
            if (type == 1) {
                data.chips = 80000;
            }
            action.actionData = JsonUtility.ToJson(data);
            client.sendAction(action);
        }

        /// <summary>
        /// Being logged in means the local player object exists. It is created on LogedIn and
        /// cleared on logout or on a network error.
        /// </summary>
        public bool isLogin() {
            return !(player == null);
        }

        // put your setting reset here
        private void _logout(int type)
        {
            player = null;
            sngroomBuyin = 0;
            roomentered = false;
            specialRoom = false;
            showKickOff = 0;
            loginTimeOut = false;
            sendKickOffMyself = false;
            if (friends != null)
            {
                friends.Clear();
            }
            PlayerPrefs.SetInt("g_lastlogintype", type);
            client.disConnect();
            SceneManager.LoadScene("Loading");
        }

        public void logout()
        {
            _logout(-2);
        }

        /// <summary>
        /// Also signs out of the Facebook SDK when its session is active.
        /// </summary>
        public void logoutByUser()
        {
            if (Facebook.Unity.FB.IsLoggedIn)
            {
                Facebook.Unity.FB.LogOut();
            }
            logout();
        }

        /// <summary>
        /// Sets isKickedByOthers before logging out; the flag stays set afterwards.
        /// </summary>
        public void isKickedOff()
        {
            isKickedByOthers = true;
            logout();
        }

        /// <summary>
        /// Opens the store page through the Android activity. In the editor, on platforms other
        /// than iOS, it only logs.
        /// </summary>
        public void toGooglePlay()
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
                if (jo == null) {
                    Debug.LogError("Can't find Java class");
                    return;
                }
                jo.Call("toGP");
            }
            else if (Application.platform != RuntimePlatform.IPhonePlayer && Application.isEditor)
            {
                Debug.LogError("toGooglePlay");
            }
        }

        /// <summary>
        /// Requests the friend list; createFriendList rebuilds friends from the reply.
        /// </summary>
        public void updateFriendList()
        {
            TexasPokerAction action = new TexasPokerAction("GetFriends");
            GetFriendsRequest data = new GetFriendsRequest();
            data.id = player.getId();
            action.actionData = JsonUtility.ToJson(data);
            client.sendAction(action);
        }

        /// <summary>
        /// Both ranking requests ask for LeaderBoardHolder.topNumber entries. The command loop
        /// handles replies named GetWorldRankingList.
        /// </summary>
        public void updateWorldRankingList() {
            TexasPokerAction action = new TexasPokerAction("GetWorldRankingList");
            GetTopNUsersRequest data = new GetTopNUsersRequest();
            data.topn = LeaderBoardHolder.topNumber;
            action.actionData = JsonUtility.ToJson(data);
            client.sendAction(action);
        }

        public void updateWorldWeeklyRankingList() {
            TexasPokerAction action = new TexasPokerAction("GetWorldWeeklyRankingList");
            GetTopNUsersRequest data = new GetTopNUsersRequest();
            data.topn = LeaderBoardHolder.topNumber;
            action.actionData = JsonUtility.ToJson(data);
            client.sendAction(action);
        }

        /// <summary>
        /// These getters return the live lists, not copies, so callers see later changes and can
        /// modify the contents.
        /// </summary>
        public List<PlayerData> getWorldWeeklyRankingList() {
            return worldWeeklyRankingList;
        }

        public List<PlayerData> getWorldWeeklyChipsRankingList() {
            return worldWeeklyChipsRankingList;
        }

        public List<PlayerData> getFriendList() {
            return friends;
        }

        public List<PlayerData> getFriendRequestList() {
            return friendsRequest;
        }

        public List<PlayerData> getSendedRequestFriendList() {
            return sendedRequestfriends;
        }

        /// <summary>
        /// Stores each previous rank in PlayerPrefs next to the new one. The saved value is the old
        /// rank if one was known, or the new rank on the first reply. Example: with myrank 12 and a
        /// reply of 8, LastRank becomes 12 and myrank becomes 8; with myrank still 0, LastRank
        /// becomes 8.
        /// </summary>
        private void createWorldRankingList(GetTopNUsersActionResponse data) {
            if (myrank == 0) {
                PlayerPrefs.SetInt("LastRank", data.myrank);
            } else {
                PlayerPrefs.SetInt("LastRank", myrank);
            }
            myrank = data.myrank;

            if (myRankWeekWin == 0) {
                PlayerPrefs.SetInt("LastRankWeekWin", data.myrankweekwin);    
            } else {
                PlayerPrefs.SetInt("LastRankWeekWin", myRankWeekWin);
            }
            myRankWeekWin = data.myrankweekwin;

            if (myRankWeekChips == 0) {
                PlayerPrefs.SetInt("LastRankWeekChips", data.myrankweekchips);    
            } else {
                PlayerPrefs.SetInt("LastRankWeekChips", myRankWeekChips);
            }
            myRankWeekChips = data.myrankweekchips;

            // Both lists are replaced rather than cleared, so a reference fetched earlier through
            // the getters keeps the old entries.
            worldWeeklyRankingList = new List<PlayerData>();
            worldWeeklyChipsRankingList = new List<PlayerData>();

            for (int i = 0; i < data.topnweekwin.Length; i++) {
                WeekWinTopUserInfo userInfo = data.topnweekwin[i];
                PlayerData friend = new PlayerData(false);
                friend.setBasicInfo(userInfo.id, userInfo.nickname, 0, userInfo.headimg,0, userInfo.weekwin, 0, false);
                worldWeeklyRankingList.Add(friend);
            }

            for (int i = 0; i < data.topnweekchips.Length; i++) {
                WeekChipsTopUserInfo userInfo = data.topnweekchips[i];
                PlayerData friend = new PlayerData(false);
                friend.setBasicInfo(userInfo.id, userInfo.nickname, 0, userInfo.headimg, 0, 0, userInfo.weekchips, false);
                worldWeeklyChipsRankingList.Add(friend);
            }

            // Code 0 tells the listener that the whole list changed.
            if (onWorldRankingChangeDelegate != null)
            {
                onWorldRankingChangeDelegate(0, null);
            }
        }

        /// <summary>
        /// Rebuilds friends from the reply and skips the local player. When a PlayerData with the
        /// same id already exists, it is reused and updated in place, so one object is shared with
        /// the room and ranking lists. The gift history is then reloaded from disk.
        /// </summary>
        private void createFriendList(GetFriendsActionResponse data)
        {
            friends = new List<PlayerData>();
            for (int i = 0; i < data.friends.Length; i++)
            {
                if (data.friends[i].username == player.getId())
                {
                    continue;
                }
                GetUserInfoResponse entry = data.friends[i];
                // friends was just replaced with an empty list, so this lookup can reuse only the
                // local player, table entries, ranking entries, or friends already added earlier
                // in this loop.
                PlayerData friend = findPlayerById(entry.username);
                if (friend == null)
                {
                    friend = new PlayerData(false);
                }
                updatePlayerData(friend, entry);
                friends.Add(friend);
            }
            history = LoadGiftHistory();
            if (history == null)
            {
                history = new GiftSendHistory();
            }
            if (onFriendsChangeDelegate != null)
            {
                onFriendsChangeDelegate(0, null);
            }
        }

        /// <summary>
        /// Completes a friendship for an id in the pending request list: the entry moves from
        /// friendsRequest to friends and both listeners are told. An id that is not among the
        /// requests changes nothing.
        /// </summary>
        public void AddAFriend(string friendsid)
        {
            for (int i = 0; i < friendsRequest.Count; i++)
            {
                if (friendsRequest[i].getId() == friendsid)
                {
                    PlayerData friend = friendsRequest[i];
                    friendsRequest.RemoveAt(i);
                    if (onFriendsRequestChangeDelegate != null)
                    {
                        onFriendsRequestChangeDelegate(-1, friend);
                    }
                    // If the friend list was never loaded, the request is still removed, but the
                    // friend is not added anywhere.
                    if (friends != null)
                    {
                        friends.Add(friend);
                    }
                    if (onFriendsChangeDelegate != null)
                    {
                        onFriendsChangeDelegate(1, friend);
                    }
                    return;
                }
            }
        }

        /// <summary>
        /// Removes a pending request locally without telling the server.
        /// </summary>
        public void deleteFriendRequest(string requestId)
        {
            for (int i = 0; i < friendsRequest.Count; i++)
            {
                if (friendsRequest[i].getId() == requestId)
                {
                    PlayerData friend = friendsRequest[i];
                    friendsRequest.RemoveAt(i);
                    if (onFriendsRequestChangeDelegate != null)
                    {
                        onFriendsRequestChangeDelegate(-1, friend);
                    }
                    return;
                }
            }
        }

        /// <summary>
        /// Only sends the request. The local removal happens when the DelFriend reply reaches
        /// removeFriend.
        /// </summary>
        public void deleteFriend(PlayerData friend)
        {
            TexasPokerAction action = new TexasPokerAction("DelFriend");
            AcceptFriendsPairRequest data = new AcceptFriendsPairRequest();
            data.pair1 = player.getId();
            data.pair2 = friend.getId();
            action.actionData = JsonUtility.ToJson(data);
            client.sendAction(action);
        }

        /// <summary>
        /// Removes the first entry with this id. friends has to be non-null when this runs.
        /// </summary>
        public void removeFriend(string id)
        {
            for (int i = 0; i < friends.Count; i++)
            {
                if (friends[i].getId() == id)
                {
                    PlayerData friend = friends[i];
                    friends.RemoveAt(i);
                    if (onFriendsChangeDelegate != null)
                    {
                        onFriendsChangeDelegate(-1, friend);
                    }
                    break;
                }
            }
        }

        /// <summary>
        /// Records the target locally before sending, so it is in the sent list even if the request
        /// fails.
        /// </summary>
        public void sendFriendRequest(PlayerData target)
        {
            addSendedRequestFriend(target);
            TexasPokerAction action = new TexasPokerAction("AddFriend");
            AddFriendsRequest data = new AddFriendsRequest();
            data.target = target.getId();
            action.actionData = JsonUtility.ToJson(data);
            client.sendAction(action);
        }

        public void addSendedRequestFriend(PlayerData pdata) {
            if (pdata != null && !sendedRequestfriends.Contains(pdata)) {
                sendedRequestfriends.Add(pdata);
            }
        }

        /// <summary>
        /// Accepts an incoming request only when all of these hold: it targets this player, the
        /// sender is not already a friend, the request is not already pending, and findPlayerById
        /// knows the sender. Requests from players not known locally are ignored.
        /// </summary>
        public void addFrendsRequest(string playerid, string targetid)
        {
            if (targetid != player.getId())
            {
                return;
            }
            // check if it is already a friend
            for (int i = 0; friends != null && i < friends.Count; i++)
            {
                if (friends[i].getId() == playerid)
                {
                    // already a friend
                    return;
                }
            }
            PlayerData friend = findPlayerById(playerid);
            if (friend != null)
            {
                for (int i = 0; i < friendsRequest.Count; i++)
                {
                    if (friend.getId() == friendsRequest[i].getId())
                    {
                        return;
                    }
                }
                friendsRequest.Add(friend);
                if (onFriendsRequestChangeDelegate != null)
                {
                    onFriendsRequestChangeDelegate(1, friend);
                }
                showTopFriendRequestMsg(friend);
            }
        }

        public void sendAcceptFriendsRequest(PlayerData pdata)
        {
            TexasPokerAction action = new TexasPokerAction("AcceptFriend");
            AcceptFriendsPairRequest data = new AcceptFriendsPairRequest();
            data.pair1 = player.getId();
            data.pair2 = pdata.getId();
            action.actionData = JsonUtility.ToJson(data);
            client.sendAction(action);
        }

        /// <summary>
        /// Shows the top-of-screen request notice only when the requester sits at the current
        /// table.
        /// </summary>
        public void showTopFriendRequestMsg(PlayerData pdata) {
            if (roomHolder != null && roomHolder.getPlayDate(pdata.getId()) != null) {
                if (uimanager == null) {
                    uimanager = GameObject.Find("GamePageUIManager").GetComponent<GamePageUIManager>();
                }
                if (uimanager == null) {
                    return;
                }
                if (pdata != null) {
                    uimanager.showTopFriendRequestMsg(pdata);
                }
            }
        }

        public void showAreFriendsMsg(string nickname, string headImage) {
            if (uimanager == null) {
                // ?. returns null instead of throwing when the game page is not loaded, so the
                // message is skipped outside that scene.
                uimanager = GameObject.Find("GamePageUIManager")?.GetComponent<GamePageUIManager>();
            }
            if (uimanager == null) {
                return;
            }
            uimanager.showAreFriendsMsg(nickname, headImage);
        }

        /// <summary>
        /// A friend can receive a gift again once 24 hours have passed since the last send recorded
        /// on disk. Ticks are 100 ns, so dividing by TicksPerSecond gives seconds. Example: a send
        /// 23 hours ago is 82,800 s, below 86,400, so the method returns false. With no history,
        /// any gift may be sent.
        /// </summary>
        public bool canSendGift(PlayerData data) {
            print("check send");
            if (history == null || history.sendHistorys == null)
            {
                return true;
            }
            print("check send2");
            long currDate = DateTime.Now.Ticks;
            for (int i = 0; i < history.sendHistorys.Length; i++)
            {
                // 间隔
                if (history.sendHistorys[i].id == data.getId() && (currDate - history.sendHistorys[i].date) / TimeSpan.TicksPerSecond < 60 * 60 * 24)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Records the send time for this friend in sendHistorys and writes the file. An online
        /// friend (lastOnline -1) is also sent the &lt;moneygift&gt; chat marker, which the
        /// receiving addNewChatData turns into a gift entry.
        /// </summary>
        public void sendGift(PlayerData data)
        {
            if (data.basicInfo.lastOnline < 0)
            {
                sendChat(data.getId(), "<moneygift>");
            }
            history = LoadGiftHistory();
            if (history == null)
            {
                history = new GiftSendHistory();
            }
            print("try send");
            List<GiftSendHistoryItem> list = new List<GiftSendHistoryItem>();
            if (history.sendHistorys != null)
            {
                list.AddRange(history.sendHistorys);
            }
            bool found = false;
            for (int i = 0; i < list.Count; i++)
            {
                if (list[i].id == data.getId())
                {
                    // An existing entry has its time refreshed instead of being duplicated.
                    list[i].date = DateTime.Now.Ticks;
                    found = true;
                    break;
                }
            }
            if (!found)
            {
                GiftSendHistoryItem item = new GiftSendHistoryItem();
                item.date = DateTime.Now.Ticks;
                item.id = data.getId();
                list.Add(item);
            }
            history.sendHistorys = list.ToArray();
            SaveGiftHistory(history);
        }

        /// <summary>
        /// Picks each friend with a one-in-three chance, since Range(0, 3) returns 0, 1 or 2. It
        /// then drops anyone whose gift was collected within the last 24 hours according to
        /// getHistorys, and appends the rest to gifts.
        /// </summary>
        public void addRandomGift()
        {
            if (friends == null)
            {
                return;
            }
            List<PlayerData> fullList = new List<PlayerData>();
            for (int i = 0; i < friends.Count; i++)
            {
                int isadd = UnityEngine.Random.Range(0, 3);
                if (isadd == 0)
                {
                    fullList.Add(friends[i]);
                }
                else
                {
                    print(isadd);
                }
            }
            history = LoadGiftHistory();
            if (history != null && history.getHistorys != null)
            {
                long currDate = DateTime.Now.Ticks;
                for (int i = 0; i < fullList.Count; i++)
                {
                    for (int j = 0; j < history.getHistorys.Length; j++)
                    {
                        // 间隔
                        if (fullList[i].getId() == history.getHistorys[j].id && (currDate - history.getHistorys[j].date) / TimeSpan.TicksPerSecond < 60 * 60 * 24)
                        {
                            // i-- makes up for the removal, so the element that shifted into slot
                            // i is checked next.
                            fullList.RemoveAt(i);
                            i--;
                            break;
                        }
                    }
                }
            }
            gifts.AddRange(fullList);
        }

        /// <summary>
        /// The random pick runs only when the list is empty, so collected gifts have to be removed
        /// before a new draw can happen.
        /// </summary>
        public List<PlayerData> getGiftList()
        {
            if (gifts.Count == 0)
            {
                addRandomGift();
            }
            return gifts;
        }

        public void removeGift(PlayerData pdata)
        {
            gifts.Remove(pdata);
        }

        /// <summary>
        /// Collects a gift: grants a random 0 to 9,999 chips and records the collection time in
        /// getHistorys, the receive history that addRandomGift filters by. It shares the file with
        /// sendGift but uses a separate array.
        /// </summary>
        public void addGiftMoney(PlayerData pdata)
        {
            long money = UnityEngine.Random.Range(0, 10000);
            sendUpdateMoney(money, TYPE_REWARD);
            GiftSendHistory localhistory = LoadGiftHistory();
            if (localhistory == null)
            {
                localhistory = new GiftSendHistory();
            }
            List<GiftSendHistoryItem> list = new List<GiftSendHistoryItem>();
            if (localhistory.getHistorys != null)
            {
                list.AddRange(localhistory.getHistorys);
            }
            bool found = false;
            for (int i = 0; i < list.Count; i++)
            {
                if (list[i].id == pdata.getId())
                {
                    list[i].date = DateTime.Now.Ticks;
                    found = true;
                    break;
                }
            }
            if (!found)
            {
                GiftSendHistoryItem item = new GiftSendHistoryItem();
                item.date = DateTime.Now.Ticks;
                item.id = pdata.getId();
                list.Add(item);
            }
            localhistory.getHistorys = list.ToArray();
            SaveGiftHistory(localhistory);
        }

        /// <summary>
        /// Grants and returns a random amount from 30,000 to 149,999; the int form of Random.Range
        /// excludes the upper bound.
        /// </summary>
        public long aquireFreeMoneyGift()
        {
            long money = UnityEngine.Random.Range(30000, 150000);
            sendUpdateMoney(money, TYPE_REWARD);
            return money;
        }

        /// <summary>
        /// Resends every persisted update-money request after login. The stored string is split on
        /// '|', and empty pieces left behind by earlier removals are skipped. Each resent request
        /// removes its own JSON from the store whenever its reply callback runs, on success or
        /// failure. If no non-empty piece was found, the key is cleared.
        /// </summary>
        private void sendFailedUpdateMoneyNew() {
            string oldActionStr = PlayerPrefs.GetString(UPDATEMONEYFAILEDACTION, string.Empty);
            if (oldActionStr == string.Empty)
            {
                return;
            }
            Debug.LogError("old :" + oldActionStr);
            string[] sArray = oldActionStr.Split('|');
            bool isAllEmpty = true;
            foreach (string str in sArray)
            {
                if (str == string.Empty || str == null)
                {
                    Debug.LogError("是空的 " + str);
                    continue;
                }
                isAllEmpty = false;
                TexasPokerAction action = new TexasPokerAction("UpdateMoney");
                action.actionData = str;
                action.onRequstResultCallBack = (bool succ, string result) =>
                {
                    string oldActionStrTemp = PlayerPrefs.GetString(UPDATEMONEYFAILEDACTION, string.Empty);
                    // Replace removes this JSON text but leaves its '|' separator, which is why
                    // empty pieces show up on the next split. Identical JSON entries would all be
                    // removed at once.
                    string saveOldActionStr = oldActionStrTemp.Replace(action.actionData, string.Empty);
                    PlayerPrefs.SetString(UPDATEMONEYFAILEDACTION, saveOldActionStr);
                    Debug.LogError("删除后的oldActionStr :" + saveOldActionStr);
                };
                client.sendAction(action);
            }
            if (isAllEmpty)
            {
                PlayerPrefs.SetString(UPDATEMONEYFAILEDACTION, string.Empty);
            }
        }

        private void sendFailedUpdateMoney()
        {
            sendFailedUpdateMoneyNew();
        }

        #region new UpdateMoney
        /// <summary>
        /// Sends a chip change and keeps a copy until the server answers. stamp2 is stamp1 XOR the
        /// constant XOR money, so XORing stamp2 with the same constant and stamp1 gives money back.
        /// The JSON is appended to the pending store before sending, so a request lost to a
        /// disconnect or crash is resent by sendFailedUpdateMoneyNew after the next login.
        /// </summary>
        public void sendUpdateMoneyNew(long money, string type)
        {
            TexasPokerAction action = new TexasPokerAction("UpdateMoney");
            UpdateMoneyActionRequest data = new UpdateMoneyActionRequest();
            data.chips = money;
            long stamp1 = getTimestamp();

            long stamp2 = stamp1 ^ saltNumber ^ money;

            data.stamp1 = stamp1;
            data.stamp2 = stamp2;

            data.type = type;
            // Only purchases carry the receipt data and signature from the last successful
            // purchase.
            if (type == TYPE_BUY)
            {
                data.iapdata = mIapData;
                data.iapsign = mIapSign;
            }
            action.actionData = JsonUtility.ToJson(data);
            Debug.LogError("新sendUpdateMoneyNew :" + action.actionData);
            string oldActionStr = PlayerPrefs.GetString(UPDATEMONEYFAILEDACTION, string.Empty);
            if (oldActionStr == string.Empty)
            {
                oldActionStr = action.actionData;
            }
            else
            {
                oldActionStr = string.Format("{0}|{1}", oldActionStr, action.actionData);
            }
            PlayerPrefs.SetString(UPDATEMONEYFAILEDACTION, oldActionStr);
            Debug.LogError("保存的oldActionStr :" + oldActionStr);
            // Runs when a reply carrying this callback is dispatched. The request is removed from
            // the store either way; only on success does the chip dialog appear and a purchase get
            // counted.
            action.onRequstResultCallBack = (bool succ, string result) =>
            {
                string oldActionStrTemp = PlayerPrefs.GetString(UPDATEMONEYFAILEDACTION, string.Empty);
                string saveOldActionStr = oldActionStrTemp.Replace(action.actionData, string.Empty);
                PlayerPrefs.SetString(UPDATEMONEYFAILEDACTION, saveOldActionStr);
                Debug.LogError("删除后的oldActionStr :" + saveOldActionStr);
                if (succ)
                {
                    showGetChipsNew(getTotalStrForChips (money));
                    // The reply JSON is parsed to read its type. For a buy, the purchase counter
                    // goes up, which turns off ads from then on.
                    UpdateMoneyActionRequest data1 = JsonUtility.FromJson<UpdateMoneyActionRequest>(result);
                    if (data1 != null && data1.type == TYPE_BUY) {
                        prepareFlurryLogEvent(string.Format("buy_success_{0}", money));
                        addBuyCoinsTimes();
                        iapCount++;
                    }
                }
            };
            client.sendAction(action);
        }
        #endregion

        /// <summary>
        /// Wrapper through which persisted, retried chip grants are sent.
        /// </summary>
        public void sendUpdateMoney(long money, string type)
        {
            sendUpdateMoneyNew(money, type);
        }

        /// <summary>
        /// Shows the chip alert dialog under the scene object named Canvas. It does nothing if
        /// neither the prefab nor the canvas can be found.
        /// </summary>
        public void showGetChips(string chips)
        {
            GameObject prefab = Resources.Load<GameObject>("prefab/get_chips_alert_dialog");
            if (prefab == null)
            {
                return;
            }
            GameObject canvasobj = GameObject.Find("Canvas");
            if (canvasobj == null)
            {
                return;
            }
            GetChipsAlertDialog.createAndShow(prefab.GetComponent<GetChipsAlertDialog>(), canvasobj.transform, chips);
        }

        /// <summary>
        /// Instantiates the reward animation under Canvas with the formatted chip text. The prefab
        /// is loaded again if initializeGame could not load it.
        /// </summary>
        public void showGetChipsNew(string chips)
        {
            if (rewardDialogPrefab == null)
            {
                Debug.LogError("rewardDialogPrefab == null");
                GameObject rewardDialogObj = Resources.Load<GameObject>("prefab/获奖动画层");
                if (rewardDialogObj == null)
                {
                    return;
                }
                else
                {
                    rewardDialogPrefab = rewardDialogObj.GetComponent<RewardAnimationController>();
                }
            }
            if (rewardDialogPrefab == null)
            {
                return;
            }
            GameObject canvasobj = GameObject.Find("Canvas");
            if (canvasobj == null)
            {
                return;
            }
            RewardAnimationController controller = Instantiate(rewardDialogPrefab, Vector3.zero, Quaternion.identity);
            controller.GetChipsNumber = chips;
            controller.transform.SetParent(canvasobj.transform, false);
        }

        public void showSimpleAlert(string title, string msg)
        {
            GameObject prefab = Resources.Load<GameObject>("prefab/simple_alert_dialog");
            if (prefab == null)
            {
                return;
            }
            GameObject canvasobj = GameObject.Find("Canvas");
            if (canvasobj == null)
            {
                return;
            }
            SimpleAlertDialog.createAndAdd(prefab.GetComponent<SimpleAlertDialog>(), canvasobj.transform, title, msg);
        }

        /// <summary>
        /// Toggles the leave-game dialog. If one is open, it is destroyed. Otherwise the current
        /// panel on the home or game page is closed, an open personal info panel is removed, and a
        /// Yes/No dialog is shown. A dialog destroyed elsewhere compares equal to null in Unity, so
        /// the next press opens a new one.
        /// </summary>
        private void showQuitAlert()
        {
            if (quitalert != null)
            {
                Destroy(quitalert.gameObject);
                quitalert = null;
            }
            else
            {
                if (SceneManager.GetActiveScene().name == "Home")
                {
                    HomePageUIManager manager = GameObject.Find("HomePageUIManager").GetComponent<HomePageUIManager>();
                    if (manager != null)
                    {
                        manager.closeCurrentPanel();
                    }
                }
                else if (SceneManager.GetActiveScene().name == "MainGame")
                {
                    if (uimanager == null)
                    {
                        uimanager = GameObject.Find("GamePageUIManager").GetComponent<GamePageUIManager>();
                    }
                    uimanager.closeCurrentPanel();
                }

                GameObject personalInfoObj = GameObject.Find("/Canvas/personal_panel(Clone)");
                if (personalInfoObj != null)
                {
                   Destroy(personalInfoObj);
                }

                GameObject prefab = Resources.Load<GameObject>("prefab/simple_alert_dialog");
                if (prefab == null)
                {
                    return;
                }
                GameObject canvasobj = GameObject.Find("Canvas");
                if (canvasobj == null)
                {
                    return;
                }
            
                SimpleAlertDialog dialog = SimpleAlertDialog.createAndAdd(prefab.GetComponent<SimpleAlertDialog>(), canvasobj.transform,
                    Language.LanguageService.Instance.GetStringByKey("Leave","Leave"), Language.LanguageService.Instance.GetStringByKey("AreYouSureLeaveGame", "Are you sure you want to leave the game."));
                dialog.setButtons(Language.LanguageService.Instance.GetStringByKey("YES", "YES"), Language.LanguageService.Instance.GetStringByKey("NO", "NO"));
                // Button 0 is Yes. In slots it returns to Home. Without a game page, it syncs
                // chips if logged in and quits the app; with one, it leaves the room through the
                // game page. Only No clears quitalert.
                dialog.onButton = (int idx) =>
                {
                    if (idx == 0)
                    {
                        print("texas poker exit");
                        if (currentSceneName=="slots")
                        {
                            GameObject go = GameObject.Find("GamePageUIController");
                            if (go != null)
                            {
                                var sw = go.GetComponent<UISwitchController>();
                                sw.switchToScene("Home");
                            }
                        }
                        else
                        {
                            var pageManager = GameObject.Find("GamePageUIManager");
                            if ( pageManager == null) {
                                if (isLogin())
                                {
									// Chips are synced before quitting so that the table stack is
									// counted in the saved balance.
									sendSyncChipsRequest();
                                }
                                Application.Quit();
                            }
                            else
                            {
                                if (uimanager == null)
                                {
                                    uimanager = pageManager.GetComponent<GamePageUIManager>();
                                }
                                if (uimanager != null)
                                {
                                    uimanager.quitRoom();
                                }
                                else
                                {
                                    if (isLogin())
                                    {
										sendSyncChipsRequest();
                                    }
                                    Application.Quit();
                                }
                            }
                        }
                    }
                    else
                    {
                        quitalert = null;
                    }
                };
                quitalert = dialog;
            }
        }

        /// <summary>
        /// Rating prompt with three buttons: 0 rates through doRT, showing the reward text when
        /// isReward is set; 1 opens feedback; 2 only closes the dialog.
        /// </summary>
        private void showRTDialog(bool isReward)
        {
            GameObject prefab = Resources.Load<GameObject>("prefab/simple_alert_dialog");
            if (prefab == null)
            {
                return;
            }
            GameObject canvasobj = GameObject.Find("Canvas");
            if (canvasobj == null)
            {
                return;
            }
            string content = Language.LanguageService.Instance.GetStringByKey("RateContent","Do you like our game! Could you please take a moment to rate it. Thanks for your support!");
            if (isReward)
            {
                content = Language.LanguageService.Instance.GetStringByKey("RateContentReward", "Do you like our game! Rate us FIVE stars to get 150000 chips");
            }
            SimpleAlertDialog dialog = SimpleAlertDialog.createAndAdd(prefab.GetComponent<SimpleAlertDialog>(), canvasobj.transform,
                Language.LanguageService.Instance.GetStringByKey("RateTheGame","Rate The Game"), content);
            dialog.setButtons(Language.LanguageService.Instance.GetStringByKey("RateNow","Rate Now"), Language.LanguageService.Instance.GetStringByKey("Feedback","Feedback"), Language.LanguageService.Instance.GetStringByKey("NextTime","Next Time"));
            dialog.onButton = (int idx) =>
            {
                if (idx == 0)
                {
                    doRT(isReward);
                }
                else if (idx == 1)
                {
                    doFeedback();
                }
            };
        }

        private void showBuyInFailedDialog()
        {
            // buyin fail
            // retry
            // return to home
            GameObject prefab = Resources.Load<GameObject>("prefab/simple_alert_dialog");
            if (prefab == null)
            {
                return;
            }
            GameObject canvasobj = GameObject.Find("Canvas");
            if (canvasobj == null)
            {
                return;
            }
            SimpleAlertDialog dialog = SimpleAlertDialog.createAndAdd(prefab.GetComponent<SimpleAlertDialog>(), canvasobj.transform,
                Language.LanguageService.Instance.GetStringByKey("BuyInFailed","Buy in failed"), Language.LanguageService.Instance.GetStringByKey("BuyInFailedContent","An error has occurred."));
            dialog.setButtons(Language.LanguageService.Instance.GetStringByKey("Game.ToLobby","To Lobby"), Language.LanguageService.Instance.GetStringByKey("Retry", "Retry"));
            // Button 0 returns to the lobby through the game page; button 1 reopens the room's
            // buy-in dialog.
            dialog.onButton = (int idx) =>
            {
                if (idx == 0)
                {
                    if (uimanager == null)
                    {
                        uimanager = GameObject.Find("GamePageUIManager").GetComponent<GamePageUIManager>();
                    }
                    uimanager.quitRoom();
                }
                else if (idx == 1)
                {
                    roomHolder.showBuyinDialog();
                }
            };
        }

        /// <summary>
        /// Opens the shop on whichever page manager exists, preferring the game page.
        /// </summary>
        public void showShopDialog()
        {
            GameObject gamePageUiObj = GameObject.Find("GamePageUIManager");
            if (gamePageUiObj != null)
            {
                if (uimanager == null)
                {
                    uimanager = gamePageUiObj.GetComponent<GamePageUIManager>();
                }
                if (uimanager != null)
                {
                    uimanager.onOpenShopDialog();
                }
            }
            else
            {
                GameObject homePageUiObj = GameObject.Find("HomePageUIManager");
                if (homePageUiObj != null)
                {
                    HomePageUIManager manager = homePageUiObj.GetComponent<HomePageUIManager>();
                    if (manager != null)
                    {
                        manager.onOpenShopDialog();
                    }
                }
            }
        }

        /// <summary>
        /// Requests a user's profile. The GetUserInfo branch applies the reply only if that user is
        /// known locally.
        /// </summary>
        public void getPlayerDetailInfo(PlayerData player)
        {
            TexasPokerAction action = new TexasPokerAction("GetUserInfo");
            GetUserInfoRequest data = new GetUserInfoRequest();
            data.username = player.getId();
            action.actionData = JsonUtility.ToJson(data);
            client.sendAction(action);
        }

        /// <summary>
        /// Copies a user info reply into an existing PlayerData. Users of type 2 are marked as bots
        /// and their chip count is replaced: at a table by the room's own value, otherwise by a
        /// random 200,000 to 199,999,999. Online users get lastOnline -1 and others get 0, which
        /// sendGift uses to decide whether to send the chat marker.
        /// </summary>
        private void updatePlayerData(PlayerData update, GetUserInfoResponse data)
        {
            bool isBot = false;
            if (data.type == 2)
            {
                isBot = true;
                if (roomHolder != null) {
                    data.chips = roomHolder.getRobotChips(data.username);
                } else {
                    data.chips = UnityEngine.Random.Range(200000, 200000000);
                }
            }
            update.setBasicInfo(data.username, data.nickname, data.grade, data.headimg, data.chips, data.weekwin, data.weekchips, isBot);
            update.basicInfo.lastOnline = data.online ? -1 : 0;

            DetailPlayerInfo info = new DetailPlayerInfo(data.played, data.wins, 0, data.maxwin, data.besthandtype, data.besthand, data.achievement);
            update.detailInfo = info;

            if (onPlayerDataUpdateEvent != null)
            {
                onPlayerDataUpdateEvent(update);
            }
        }

        /// <summary>
        /// Looks the id up in a fixed order: the local player, the current table, friends, the
        /// weekly-win ranking, then the weekly-chips ranking. It returns the first match, or null.
        /// The local player has to be set, since its id is read first.
        /// </summary>
        private PlayerData findPlayerById(string playerid)
        {
            if (player.getId() == playerid)
            {
                return player;
            }
            if (roomHolder != null && roomHolder.getPlayDate(playerid) != null)
            {
                return roomHolder.getPlayDate(playerid);
            }
            if (friends != null)
            {
                for (int i = 0; i < friends.Count; i++)
                {
                    if (friends[i].getId() == playerid)
                    {
                        return friends[i];
                    }
                }
            }
            if (worldWeeklyRankingList != null)
            {
                for (int i = 0; i < worldWeeklyRankingList.Count; i++)
                {
                    if (worldWeeklyRankingList[i].getId() == playerid)
                    {
                        return worldWeeklyRankingList[i];
                    }
                }
            }
            if (worldWeeklyChipsRankingList != null)
            {
                for (int i = 0; i < worldWeeklyChipsRankingList.Count; i++)
                {
                    if (worldWeeklyChipsRankingList[i].getId() == playerid)
                    {
                        return worldWeeklyChipsRankingList[i];
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Sender name for chat entries; null when the sender is not known locally.
        /// </summary>
        private string getPlayerName(string playerid)
        {
            PlayerData pdata = findPlayerById(playerid);
            if (pdata != null)
            {
                return pdata.getName();
            }
            return null;
        }


        /// <summary>
        /// Joins a normal table, or asks for another one when ischange is set. The requested stack
        /// is a third of the total, or the whole total when that third is below getMinBuyIn(0).
        /// Example: with 90,000 chips the request is 30,000; if getMinBuyIn(0) were 40,000, it
        /// would be all 90,000.
        /// </summary>
        public void enterRoom(int roomtype, bool ischange)
        {
            TexasPokerAction action = new TexasPokerAction("EnterRoom");
            if (ischange)
            {
                action.actionName = "ChangeRoom";
            } else {
                // Only a fresh entry resets specialRoom; a room change keeps the current mode.
                specialRoom = false;
            }
            EnterRoomActionRequest data = new EnterRoomActionRequest();
            data.roomType = roomtype;
            long minNeed = GameRoomData.getMinBuyIn(0);
            long bestNeed = player.getTotalMoney() / 3;
            if (bestNeed < minNeed) {
                bestNeed = player.getTotalMoney();
            }
            data.chips = bestNeed;
            data.version = 14;
            action.actionData = JsonUtility.ToJson(data);
            client.sendAction(action);
        }

        /// <summary>
        /// Joins a custom table. The blinds and buy-in limits come from GameRoomData for the room
        /// type, along with auto-rebuy, fast or normal pace, and 9 or 5 seats.
        /// </summary>
        public void enterSpecifialRoom(long buyin, int roomtype, bool fast, bool autobuyin, bool nineplayer, bool ischange)
        {
            TexasPokerAction action = new TexasPokerAction("EnterSpecialRoom");
            if (ischange)
            {
                action.actionName = "ChangeSpecialRoom";
            }
            else
            {
                specialRoom = true;
            }
            EnterSpecialRoomActionRequest data = new EnterSpecialRoomActionRequest();
            data.chips = buyin;
            data.smallBlind = GameRoomData.getSmallBlind(roomtype);
            data.bigBlind = GameRoomData.getBigBlind(roomtype);
            data.minBuyIn = GameRoomData.getMinBuyIn(roomtype);
            data.maxBuyIn = GameRoomData.getMaxBuyIn(roomtype);
            data.autorebuy = autobuyin ? 1 : 0;
			data.gameMode = fast?"fast":"normal";
            data.persons = nineplayer ? 9 : 5;
            action.actionData = JsonUtility.ToJson(data);
            client.sendAction(action);
        }

        public void resetSngbuyin()
        {
            sngroomBuyin = 0;
        }

        public long getSngbuyin()
        {
            return sngroomBuyin;
        }

        /// <summary>
        /// Re-enters an SNG with the same buy-in and seat count if the player can still afford it.
        /// Clearing tid makes the loop ignore table states until a new tid is set.
        /// </summary>
        public bool restartSngRoom()
        {
            Debug.LogError("sngroomBuyin :" + sngroomBuyin);
            if (player.getTotalMoney() < sngroomBuyin)
            {
                return false;
            }
            enterSNGRoom(sngroomBuyin, sngNinePlayer);
            if (roomHolder != null)
            {
                tid = string.Empty;
                roomHolder.OnDealWithRoomChange();
            }
            return true;
        }

        public void enterSNGRoom(long buyin, bool nineplayer)
        {
            TexasPokerAction action = new TexasPokerAction("EnterSNGRoom");
            // The buy-in and seat choice are stored first. That switches isSngroom on and lets
            // restartSngRoom repeat the same tournament.
            sngroomBuyin = buyin;
            sngNinePlayer = nineplayer;
            EnterSNGRoomActionRequest data = new EnterSNGRoomActionRequest();
            data.chips = buyin;
            data.persons = nineplayer ? 9 : 5;
            action.actionData = JsonUtility.ToJson(data);
            client.sendAction(action);
        }

        public bool isEnterRoom()
        {
            return roomentered;
        }

        /// <summary>
        /// SNG mode is inferred from a non-zero buy-in rather than from a separate flag.
        /// </summary>
        public bool isSngroom()
        {
            return sngroomBuyin > 0;
        }

        public bool isSpecialRoom()
        {
            return specialRoom;
        }

        /// <summary>
        /// A play-now table is any table that is neither SNG nor special.
        /// </summary>
        public bool isPlayNowRoom() {
            return !isSngroom() && !isSpecialRoom();
        }

        public void tryResetUserNoActionCount()
        {
            if (roomHolder != null)
            {
                roomHolder.resetNoActionCount();
            }
        }

        /// <summary>
        /// Takes a seat with the given stack; the room receives the server's BuyIn reply.
        /// </summary>
        public void sendBuyIn(long buyin, int position)
        {
            BuyinActionRequest data = new BuyinActionRequest();
            data.buyIn = buyin;
            data.position = position;
            data.myseat = true;
            TexasPokerAction action = new TexasPokerAction("BuyIn");
            action.actionData = JsonUtility.ToJson(data);
            client.sendAction(action);
        }

        /// <summary>
        /// A zero amount is sent as a check and anything else as a call, each with its matching
        /// sound.
        /// </summary>
        public void sendCheck(long bet, TexasPokerAction.OnRequstResultCallBack callback)
        {
            if (bet == 0)
            {
                sendCheckAction(bet, "check", callback);
                getSoundManager().playCheckSound();
            } else {
                sendCheckAction(bet, "call", callback);
                getSoundManager().playCallSound();
            }
            tryResetUserNoActionCount();
        }

        /// <summary>
        /// Raises to the given total. The all-in sound plays when the amount equals everything the
        /// player has in this round, round bet plus stack. The amount sent is the raise above the
        /// current minimum bet: raising to 800 when getCurrMinBet returns 200 sends 600.
        /// </summary>
        public void sendRaise(long call, TexasPokerAction.OnRequstResultCallBack callback)
        {
            if (call == player.getRoundBet() + player.getActiveMoney()) {
                getSoundManager().playAllinSound();
            } else {
                getSoundManager().playCallSound();
            }
            call -= roomHolder.getCurrMinBet();
            sendCheckAction(call, "bet", callback);
            tryResetUserNoActionCount();
        }

        public void sendAllin(TexasPokerAction.OnRequstResultCallBack callback)
        {
            sendCheckAction(0, "allin", callback);
            getSoundManager().playAllinSound();
            tryResetUserNoActionCount();
        }

        /// <summary>
        /// All betting moves share the Check action. type picks check, call, bet, allin or fold,
        /// and amt carries the amount, which is 0 for allin and fold.
        /// </summary>
        private void sendCheckAction(long call, string type, TexasPokerAction.OnRequstResultCallBack callback)
        {
            CheckActionRequest data = new CheckActionRequest();
            data.action = type;
            data.amt = call;
            print("Send " + data.action + " " + call);
            TexasPokerAction action = new TexasPokerAction("Check");
            action.actionData = JsonUtility.ToJson(data);
            action.onRequstResultCallBack = callback;
            client.sendAction(action);
        }

        public void sendFold(TexasPokerAction.OnRequstResultCallBack callback)
        {
            sendCheckAction(0, "fold", callback);
            getSoundManager().playFoldSound();
            tryResetUserNoActionCount();
        }

        /// <summary>
        /// Leaving an SNG in progress while seated counts as finishing. The result shows a rank
        /// equal to the number of players still at the table, and the room is left. Otherwise the
        /// method returns false.
        /// </summary>
        public bool shouldShowSngResult()
        {
            if (isSngroom() && player.getCurrentStatus() != PlayerStatus.Watching && roomHolder != null && roomHolder.isGameStarted() && roomHolder.isPlayerInRoom())
            {
                SNGResult result = new SNGResult();
                result.rank = roomHolder.getPlayerCount();
                result.chips = sngroomBuyin;
                roomHolder.showSNGResult(result, true);
                quitRoom();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Deducts the SNG buy-in without a dialog and counts it toward both the SNG and the bet
        /// daily goals.
        /// </summary>
        public void buySNGTicketAfterGameStarted()
        {
            sendUpdateMoneyWithNoAlert(sngroomBuyin * -1, TYPE_SNG);
            checkDailyGoals("Daily sng", (int)sngroomBuyin);
            checkDailyGoals("Daily bet", (int)sngroomBuyin);
        }

        /// <summary>
        /// Sends QuitRoom, then records the table's win count. A first exit with three or more wins
        /// sets showKickOff to 2, so the rating dialog may follow. An SNG exit clears the buy-in
        /// and stack; a regular exit returns the stack through player.leaveRoom. roomHolder has to
        /// be set when this runs.
        /// </summary>
        public void quitRoom()
        {
            QuitRoomActionRequest quit = new QuitRoomActionRequest();
            quit.id = player.getId();
            TexasPokerAction action = new TexasPokerAction("QuitRoom");
            action.actionData = JsonUtility.ToJson(quit);
            client.sendAction(action);
            roomentered = false;
            winCount = roomHolder.wincount;
            if (showKickOff == 0)
            {
                if (roomHolder.wincount >= 3)
                {
                    showKickOff = 2;
                    winCount = roomHolder.wincount;
                }
            }

            if (isSngroom())
            {
                Debug.LogError("leaveSNGRoom");
                leaveSNGRoom();
            }
            else
            {
                Debug.LogError("leaveRoom");
                player.leaveRoom();
            }
        }

        public void setShowKickOffMsg()
        {
            showKickOff = 1;
        }

        /// <summary>
        /// Consumes the pending post-room message. State 1 resets and shows nothing. State 2 shows
        /// the rating dialog unless the player has already rated, it was already shown this
        /// session, or the request is past the third; the counter rises before that check, so the
        /// fourth request stores 4 and returns false. In those skipped cases showKickOff stays at
        /// 2.
        /// </summary>
        public bool showKickOffMsg()
        {
            print("haha1");
            if (showKickOff == 1)
            {
                showKickOff = 0;
                return false;
            }
            else
            {
                if (showKickOff == 2)
                {
                    int doVersion = PlayerPrefs.GetInt("doRT", 0);
                    if (doVersion > 0)
                    {
                        return false;
                    }
                    if (showedthistime)
                    {
                        return false;
                    }
                    showedthistime = true;
                    int winsContinuousTotal = PlayerPrefs.GetInt("showRtTimes", 0);
                    winsContinuousTotal++;
                    PlayerPrefs.SetInt("showRtTimes", winsContinuousTotal);
                    if (winsContinuousTotal > 3)
                    {
                        return false;
                    }
                    print("haha");
                    showKickOff = 0;
                    string winCountStr = winCount.ToString();
                    // decideRT asks the platform whether this prompt offers the chip reward.
                    bool isRewordType = decideRT(winCountStr);
                    showRTDialog(isRewordType);
                    return true;
                }
            }
            return false;
        }

        public void showMsgAfterThreeMiss()
        {
            
        }
        
        /// <summary>
        /// Moves to another table of the same kind. Normal tables reuse the current room type.
        /// Special tables rebuild the last saved TableEditor settings and buy in at that room
        /// type's maximum or minimum. The room view is then reset and tid cleared, so old table
        /// states are ignored.
        /// </summary>
        public void changeRoom()
        {
            if (!specialRoom)
            {
                enterRoom(roomHolder.getCurrRoomType(), true);
            }
            else
            {
                int roomType = TableEditor.getLastRoomType();
                bool lastAutoBuyin = TableEditor.getLastAutoBuyin();
                bool lastBuyinMax = TableEditor.getLastBuyinMax();
				bool lastFastGame = TableEditor.getLastFastGame();
                bool lastFivePlayer = TableEditor.getLastFivePlayer();
                long lastbuyin = lastBuyinMax ? GameRoomData.getMaxBuyIn(roomType) : GameRoomData.getMinBuyIn(roomType);
                enterSpecifialRoom(lastbuyin, roomType, lastFastGame, lastAutoBuyin, lastFivePlayer, true);
            }

            if (roomHolder != null)
            {
                tid = string.Empty;
                roomHolder.OnDealWithRoomChange();
            }
        }

        public void sitDownWithStandUpMoney()
        {
            if (roomHolder != null)
            {
                roomHolder.sitDownWithStandUpMoney();
            }
        }

        /// <summary>
        /// Only during the PlayNow tutorial step: the stack is kept as stand-up money, returned
        /// through leaveRoom, and the player is marked as standing.
        /// </summary>
        public void dealWithStandUpForGuide()
        {
            if (showTutorial && MonoSingletion<TutorialManager>.Instance.getCurrentGuideProcess() == GuideProcess.GuideProcessPlayNow)
            {
                player.setStandUpMoney(true);
                player.leaveRoom();
                player.setStandUp(true);
                Debug.LogError("dealWithStandUpForGuide");
            }
        }

        /// <summary>
        /// StandUp and StandUpReally send the same payload; only the action name differs.
        /// </summary>
        public void standUp()
        {
            StandupActionRequest data = new StandupActionRequest();
            data.id = player.getId();
            TexasPokerAction action = new TexasPokerAction("StandUp");
            action.actionData = JsonUtility.ToJson(data);
            client.sendAction(action);
        }

        public void standUpReally()
        {
            StandupActionRequest data = new StandupActionRequest();
            data.id = player.getId();
            TexasPokerAction action = new TexasPokerAction("StandUpReally");
            action.actionData = JsonUtility.ToJson(data);
            client.sendAction(action);
        }

        /// <summary>
        /// Claims an SNG payout. The table stack is zeroed right away, and the new balance arrives
        /// in the GetSNGReward reply.
        /// </summary>
        public void sendGetSNGReward(long chips, string type)
        {
            TexasPokerAction action = new TexasPokerAction("GetSNGReward");
            UpdateMoneyActionRequest data = new UpdateMoneyActionRequest();
            data.chips = chips;
            data.type = type;
            action.actionData = JsonUtility.ToJson(data);
            client.sendAction(action);
            player.setActiveMoney(0);
            player.activeInfo.reset();
        }

        /// <summary>
        /// Clearing the buy-in is what ends SNG mode. The NotResetBuyin variant keeps it, so the
        /// same tournament can be restarted.
        /// </summary>
        public void leaveSNGRoom()
        {
            player.setActiveMoney(0);
            player.activeInfo.reset();
            sngroomBuyin = 0;
        }
        public void leaveSNGRoomNotResetBuyin()
        {
            player.setActiveMoney(0);
            player.activeInfo.reset();
        }
        /// <summary>
        /// Maps a gift id to a shop item: ids 100-199 index the luxuries list and 300-399 the food
        /// list from the shop/item JSON, so 305 gives food[5]. Ids outside those ranges, or past a
        /// list's end, return null. The JSON is loaded and parsed on every call.
        /// </summary>
        public SellableItemData createItemData(int idx)
        {
            TextAsset t = Resources.Load<TextAsset>("shop/item");
            ShopConfigration shopInfo = JsonUtility.FromJson<ShopConfigration>(t.text);
            if (idx >= 100 && idx < 200)
            {
                if (idx - 100 < shopInfo.luxuries.Length)
                {
                    return shopInfo.luxuries[idx - 100];
                }
            }
            else if (idx >= 300 && idx < 400)
            {
                if (idx - 300 < shopInfo.food.Length)
                {
                    return shopInfo.food[idx - 300];
                }
            }
            return null;
        }

        public bool isPlayerInRoom()
        {
            return roomHolder.isPlayerInRoom();
        }

        public int getPlayerCount()
        {
            return roomHolder.getPlayerCount();
        }

        public void getOwnedGift(string filename)
        {
            if (roomHolder != null)
            {
                roomHolder.getOwnedGift(filename);
            }
        }

        /// <summary>
        /// Charges the item price, multiplied by the table's player count when sending to all. If
        /// the total exceeds the balance, an alert is shown and nothing is sent. Gifts to ids
        /// starting with bot are played locally and paid with a direct money update; all others go
        /// to the server as SendGift. The daily goal is counted before the send.
        /// </summary>
        public void sendGiftAction(string target, int gifttype, int giftdays)
        {
            SellableItemData data = createItemData(gifttype);
            long price = data.price;
            if (target == "all")
            {
                price = data.price * getPlayerCount();
            }
            if (player.getTotalMoney() < price)
            {
                showSimpleAlert(Language.LanguageService.Instance.GetStringByKey("Game.SendGiftFailed", "Send gift failed"), Language.LanguageService.Instance.GetStringByKey("Game.NotEnoughChips", "Not enough chips"));
                return;
            }
            checkDailyGoals("Sent gifts", 1);
            if (target.StartsWith("bot"))
            {
                if (roomHolder != null)
                {
                    Sprite icon = loadSpriteFromPrefab(data.filename);
                    roomHolder.playGiftAnimation(player.getId(), target, icon);
                    sendUpdateMoneyWithNoAlert(data.price * -1, TYPE_GIFT);
                }
            }
            else
            {
                TexasPokerAction action = new TexasPokerAction("SendGift");
                SendGiftActionRequest gift = new SendGiftActionRequest();
                gift.target = target;
                gift.gifttype = gifttype;
                gift.giftdays = giftdays;
                action.actionData = JsonUtility.ToJson(gift);
                client.sendAction(action);
            }
        }

        public void sendGiftRecordAction(int gifttype, int giftdays)
        {
            TexasPokerAction action = new TexasPokerAction("SendGiftRecord");
            SendGiftRecordActionRequest gift = new SendGiftRecordActionRequest();
            gift.gifttype = gifttype;
            gift.giftdays = giftdays;
            action.actionData = JsonUtility.ToJson(gift);
            client.sendAction(action);
        }

        /// <summary>
        /// Sends the same stamped payload as sendUpdateMoneyNew, but nothing is persisted, no
        /// callback is set and no dialog is shown, so a request lost in transit is not retried.
        /// </summary>
        public void sendUpdateMoneyWithNoAlert(long money, string type)
        {
            TexasPokerAction action = new TexasPokerAction("UpdateMoney");
            UpdateMoneyActionRequest data = new UpdateMoneyActionRequest();
            data.chips = money;
            long stamp1 = getTimestamp();
            long stamp2 = stamp1 ^ saltNumber ^ money;
            data.stamp1 = stamp1;
            data.stamp2 = stamp2;
            data.type = type;
            action.actionData = JsonUtility.ToJson(data);
            client.sendAction(action);
        }

        /// <summary>
        /// Reports a slot spin. chips is the net bet + win, while stamp2 and stamptime carry bet
        /// and win separately, each XORed with stamp1 and the constant. The test value undoes that
        /// XOR and therefore equals bet.
        /// </summary>
        public void sendUpdateMoneyForSlot(long bet, long win)
        {
            TexasPokerAction action = new TexasPokerAction("UpdateMoney");
            UpdateMoneyActionRequest data = new UpdateMoneyActionRequest();
            long stamp1 = getTimestamp();
            long stamp2 = stamp1 ^ saltNumber ^ bet;
            long stamptime = stamp1 ^ saltNumber ^ win;
            data.chips = bet + win;
            data.stamp1 = stamp1;
            data.stamp2 = stamp2;
            data.stamptime = stamptime;
            data.type = TYPE_SLOTS;
            action.actionData = JsonUtility.ToJson(data);
            action.onRequstResultCallBack = (bool succ, string result) =>
            {
                Debug.LogError("sendUpdateMoneyForSlot callback " + succ + result);
            };
            long test = stamp2 ^ saltNumber ^ stamp1;
            Debug.LogError("test : " + test);
            client.sendAction(action);
            Debug.LogError("bet : " + bet + " win :" + win + "\n actiondata :" + action.actionData);
        }

        public void tipTheDealer()
        {
            if (roomHolder != null)
            {
                roomHolder.tipTheDealer();
            }
        }

        public void sendTipDealerAction(long chips)
        {
            TexasPokerAction action = new TexasPokerAction("TipDealer");
            TipDealerActionRequest data = new TipDealerActionRequest();
            data.chips = chips;
            action.actionData = JsonUtility.ToJson(data);
            client.sendAction(action);
        }

        public bool isCardIndicatorOn()
        {
            return SettingDialogHolder.isIndicatorOn();
        }

        /// <summary>
        /// Routes incoming chat. The &lt;moneygift&gt; marker is not a message: coming from someone
        /// else, it adds the sender to the gift list if the sender is known locally, and it is
        /// never stored as chat. Messages addressed to * are filed under table, and the sender name
        /// is null for senders not known locally.
        /// </summary>
        public void addNewChatData(string fromid, string toid, string msg)
        {
            print("user chat");
            if (msg == "<moneygift>")
            {
                if (fromid != player.getId()) {
                    PlayerData friend = findPlayerById(fromid);
                    print("add a gift");
                    if (friend != null)
                    {
                        gifts.Add(friend);
                        if (onNewGiftChangeDelegate != null)
                        {
                            onNewGiftChangeDelegate(1, friend);
                        }
                    }
                }
                return;
            }
            string name = getPlayerName(fromid);
            if (toid == "*")
            {
                toid = "table";
            }
            ChatData chat = new ChatData(toid, toid, name, fromid, msg);
            allchat.Add(chat);

            if (onChatListAdded != null)
            {
                onChatListAdded(1, chat);
            }
        }

        /// <summary>
        /// Returns -1 for a null or empty message, and 0 once the request is handed to the client.
        /// The message joins the chat list when the SendChat reply is dispatched.
        /// </summary>
        public int sendChat(string target, string str)
        {
            if (str == string.Empty || str == null)
            {
                return -1;
            }
            print("Send to +" + target + " msg " + str);
            ChatActionRequest data = new ChatActionRequest();
            data.target = target;
            data.content = str;
            TexasPokerAction action = new TexasPokerAction("SendChat");
            action.actionData = JsonUtility.ToJson(data);
            client.sendAction(action);
            return 0;
        }

        /// <summary>
        /// Joins all table messages with newlines and drops the trailing one, so two messages
        /// become two lines with no final newline.
        /// </summary>
        public string getAllChatToPlayer()
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder(string.Empty);
            if (allchat == null)
            {
                return sb.ToString();
            }
            for (int i = 0; i < allchat.Count; i++)
            {
                if (allchat[i].to == "table")
                {
                    sb.Append(allchat[i].toString() + "\n");
                }
            }
            string s = sb.ToString();
            if (s.EndsWith("\n"))
            {
                s = s.Remove (s.Length - 1);
            }
            return s;
        }

        /// <summary>
        /// Private conversation in both directions between the local player and pdata, in arrival
        /// order.
        /// </summary>
        public List<ChatData> getChatWith(PlayerData pdata)
        {
            List<ChatData> list = new List<ChatData>();
            for (int i = 0; i < allchat.Count; i++)
            {
                if ((allchat[i].playerid == pdata.getId() && allchat[i].to == player.getId()) || (allchat[i].playerid == player.getId() && allchat[i].to == pdata.getId()))
                {
                    list.Add(allchat[i]);
                }
            }
            return list;
        }

        public void addNewGameActionChat(string gameActionChat)
        {
            allGameActionsChat.Add(gameActionChat);
        }

        public void sendNewProfileImage(string imagename)
        {
            print ("setimage:" + imagename);
            TexasPokerAction action = new TexasPokerAction("ChangeProfileImage");
            ChangeProfileRequest data = new ChangeProfileRequest();
            data.headimg = imagename;
            action.actionData = JsonUtility.ToJson(data);
            client.sendAction(action);
        }

        public void sendNewProfileName(string name)
        {
            TexasPokerAction action = new TexasPokerAction("ChangeProfileName");
            ChangeProfileRequest data = new ChangeProfileRequest();
            data.nickname = name;
            action.actionData = JsonUtility.ToJson(data);
            client.sendAction(action);
        }

        /// <summary>
        /// Loads an avatar from a name or URL and hands it to the callback. URLs come from the
        /// image cache or are downloaded. A fresh download is scaled to 256×256, cut by the head
        /// mask, saved to the cache and used; cached images are used as they are, and a failed load
        /// falls back to avatar1. Non-URL names load from SpritePrefab after one frame, so the
        /// callback never fires synchronously.
        /// </summary>
        public static IEnumerator loadSpriteFromString(string texturename, OnSpriteLoaded onSpriteLoaded)
        {
            if (texturename.StartsWith("http"))
            {
                bool download = false;
                WWW www = getInstance ().imageCache.getImage(texturename);
                if (www == null)
                {
                    www = new WWW(texturename);
                    download = true;
                }
                yield return www;
                Sprite sprite;
                if (download && www.texture != null)
                {
                    Texture2D profilehead = TextureScaler.scaled(www.texture, 256, 256, FilterMode.Trilinear);
                    Texture2D mask = Resources.Load<Texture2D>("headmask256");
                    chipTextureByMask(profilehead, mask);
                    getInstance().imageCache.saveImage(texturename, profilehead);
                    // new Vector2() puts the sprite pivot at the bottom-left corner.
                    sprite = Sprite.Create(profilehead, new Rect(0, 0, profilehead.width, profilehead.height), new Vector2());
                }
                else if (www.texture != null)
                {
                    sprite = Sprite.Create(www.texture, new Rect(0, 0, www.texture.width, www.texture.height), new Vector2());
                }
                else
                {
                    sprite = loadSpriteFromPrefab("avatar1");
                }
                onSpriteLoaded(sprite);
            }
            else
            {
                yield return null;
                onSpriteLoaded(loadSpriteFromPrefab(texturename));
            }
        }

        /// <summary>
        /// Copies the mask's alpha into the source pixel by pixel. Pixels are paired by index, so
        /// the mask needs at least as many pixels as the source, and both need the same width for
        /// the shape to line up.
        /// </summary>
        private static void chipTextureByMask(Texture2D src, Texture2D mask)
        {
            Color[] srcPix = src.GetPixels(0, 0, src.width, src.height);
            Color[] maskPix = mask.GetPixels(0, 0, mask.width, mask.height);
            for (int i = 0; i < srcPix.Length; i++)
            {
                srcPix[i].a = maskPix[i].a;
            }
            src.SetPixels(srcPix);
            src.Apply();
        }

        /// <summary>
        /// Sprites are stored as SpriteRenderer prefabs under Resources/SpritePrefab. If no prefab
        /// is found, the method returns null.
        /// </summary>
        public static Sprite loadSpriteFromPrefab(string spriteName)
        {
            GameObject go = Resources.Load<GameObject>("SpritePrefab/" + spriteName);
            if (go != null)
            {
                return go.GetComponent<SpriteRenderer>().sprite;
            }
            return null;
        }

        /// <summary>
        /// Converts a two-character card such as TH into a 0-51 index. The suit offset is 13 for H,
        /// 26 for C, 39 for D, and 0 for any other letter. The rank adds A 0, 2-9 as value - 1, T
        /// 9, J 10, Q 11 and K 12. Example: TH is 13 + 9 = 22 and 5D is 39 + 4 = 43. A wrong length
        /// or an unrecognized rank returns 0.
        /// </summary>
        public static int covertCardStrToInt(string card)
        {
            if (card.Length != 2)
            {
                return 0;
            }
            int suitOffset = 0;
            char typechar = card[card.Length - 1];
            if (typechar == 'H')
            {
                suitOffset = 13;
            }
            else if (typechar == 'C')
            {
                suitOffset = 26;
            }
            else if (typechar == 'D')
            {
                suitOffset = 39;
            }
            int intValue;
            string intChar = card.Substring(0, 1);
            if (intChar == "T")
            {
                return suitOffset + 9;
            }
            else if (intChar == "A")
            {
                return suitOffset;
            }
            else if (intChar == "J")
            {
                return suitOffset + 10;
            }
            else if (intChar == "Q")
            {
                return suitOffset + 11;
            }
            else if (intChar == "K")
            {
                return suitOffset + 12;
            }
            else if (int.TryParse(intChar, out intValue))
            {
                suitOffset += intValue - 1;
                return suitOffset;
            }
            return 0;
        }

        /// <summary>
        /// Abbreviates with at most one decimal: 1,500,000 gives 1.5M and 2,000 gives 2K, while
        /// values under 1,000 stay plain. The division is done in float, so very large amounts lose
        /// precision before formatting.
        /// </summary>
        public static string getShotStrForSlot(long chips)
        {
            if (chips >= 1000000000000)
            {
                return (chips / 1000000000000.0f).ToString("0.#") + "T";
            }
            else if (chips >= 1000000000)
            {
                return (chips / 1000000000.0f).ToString("0.#") + "B";
            }
            else if (chips >= 1000000)
            {
                return (chips / 1000000.0f).ToString("0.#") + "M";
            }
            else if (chips >= 1000)
            {
                return (chips / 1000.0f).ToString("0.#") + "K";
            }
            return chips.ToString();
        }

        /// <summary>
        /// Uses the same thresholds and format as getShotStrForSlot.
        /// </summary>
        public static string getShotStrForChips(long chips)
        {
            if (chips >= 1000000000000)
            {
                return (chips / 1000000000000.0f).ToString("0.#") + "T";
            }
            else if (chips >= 1000000000)
            {
                return (chips / 1000000000.0f).ToString("0.#") + "B";
            }
            else if (chips >= 1000000)
            {
                return (chips / 1000000.0f).ToString("0.#") + "M";
            }
            else if (chips >= 1000)
            {
                return (chips / 1000.0f).ToString("0.#") + "K";
            }
            return chips.ToString();
        }

        public static string getLongStrForChips(long chips)
        {
            return getShotStrForChips(chips);
        }

        /// <summary>
        /// Full number with the current culture's group separators, for example 1,250,000 under
        /// en-US.
        /// </summary>
        public static string getTotalStrForChips(long chips)
        {
            return chips.ToString("N0");
        }

        /// <summary>
        /// Gift history is stored as JSON in playerInfo.dat under persistentDataPath; each save
        /// overwrites the whole file.
        /// </summary>
        public void SaveGiftHistory(GiftSendHistory history)
        {
            File.WriteAllText(Application.persistentDataPath + "/playerInfo.dat", JsonUtility.ToJson(history));
        }

        /// <summary>
        /// Returns null when the file does not exist or cannot be read and parsed; callers then
        /// start an empty history.
        /// </summary>
        public GiftSendHistory LoadGiftHistory()
        {
            if (!File.Exists(Application.persistentDataPath + "/playerInfo.dat"))
            {
                return null;
            }
            else
            {
                GiftSendHistory history = null;
                try
                {
                    string json = File.ReadAllText(Application.persistentDataPath + "/playerInfo.dat");
                    history = JsonUtility.FromJson<GiftSendHistory>(json);
                }
                catch (Exception e)
                {
                    print("format error");
                }
                return history;
            }
        }

        /// <summary>
        /// Purchases are started through the Purchaser component on this object.
        /// </summary>
        public void sendBuyChips(string buyid)
        {
            GetComponent<Purchaser>().BuyConsumable(buyid);
        }

        private void sendBuyToAndroid(string buykey)
        {
            AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
            if (jo == null) {
                Debug.LogError("Can't find Java class");
                return;
            }
            jo.Call("onBuyItem", buykey);
        }

        /// <summary>
        /// Handles a purchase result. "0" is a failure. "1" is a success: the receipt is saved for
        /// the coming buy update, the pack is granted and the daily goal is counted. The discount
        /// flag is cleared afterwards in every case.
        /// </summary>
        public void onInAppResultNew(InAppPurchaseResultNew purchase) {
            if (purchase.success == "0") {
                isDiscountBuy = false;
            } else if (purchase.success == "1") {
                string item = purchase.item;
                mIapData = purchase.iapdata;
                Debug.LogError("购买成功: " + mIapData);
                mIapSign = purchase.iapsign;
                tryAddMoney(item);
                checkDailyGoals("Buy", 1);
            }
            isDiscountBuy = false;
        }

        public void onInAppResult(string result) {
            InAppPurchaseResultNew purchase = JsonUtility.FromJson<InAppPurchaseResultNew>(result);
            onInAppResultNew(purchase);
            print("message from android " + result);
        }

        /// <summary>
        /// Maps a purchased item to chips. A discount purchase, when a config exists, takes
        /// priority over the item name: its chip count is DiscountDialog.CHIPS at originalIndex -
        /// 1, and today's discount counter goes up. Unrecognized items grant nothing.
        /// </summary>
        private void tryAddMoney(string item)
        {
            if (isDiscountBuy && pullConfig != null)
            {
                string str_date = DateTime.Now.ToString("d");
                string key = str_date + "hasBoughtDiscount";
                int localSaveTimes = PlayerPrefs.GetInt(key, 0);
                localSaveTimes++;
                PlayerPrefs.SetInt(key, localSaveTimes);
                sendUpdateMoney(DiscountDialog.CHIPS[pullConfig.discount.originalIndex - 1], ZBTexasPokeGame.TYPE_BUY);
            } else if (item == "chips1") {
                sendUpdateMoney(270000, ZBTexasPokeGame.TYPE_BUY);
            } else if (item == "chips2") {
                sendUpdateMoney(1250000, ZBTexasPokeGame.TYPE_BUY);
            } else if (item == "chips3") {
                sendUpdateMoney(2750000, ZBTexasPokeGame.TYPE_BUY);
            } else if (item == "chips4") {
                sendUpdateMoney(16750000, ZBTexasPokeGame.TYPE_BUY);
            } else if (item == "chips5") {
                sendUpdateMoney(46800000, ZBTexasPokeGame.TYPE_BUY);
            } else if (item == "chips6") {
                sendUpdateMoney(148000000, ZBTexasPokeGame.TYPE_BUY);
            } else if (item == "chips7") {
                sendUpdateMoney(398000000, ZBTexasPokeGame.TYPE_BUY);
            }
            isDiscountBuy = false;
        }

        public void callSystemVibrate()
        {
            if (!SettingDialogHolder.isVibrateOn())
            {
                return;
            }
            if (Application.platform == RuntimePlatform.Android)
            {
                AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
                if (jo == null) {
                    Debug.LogError("Can't find Java class");
                    return;
                }
                jo.Call("callSystemVibrate");
            }
        }

        /// <summary>
        /// Decides whether the rating prompt offers the reward. On Android the activity decides
        /// from the win count; iOS never offers it; the editor always does.
        /// </summary>
        public bool decideRT(string winCountStr) {
            if (Application.platform == RuntimePlatform.Android)
            {
                AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
                if (jo == null) {
                    Debug.LogError("Can't find Java class");
                    return false;
                }
                return jo.Call<bool>("decideRT", winCountStr);
            }
            if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                return false;
            }
            if (Application.isEditor)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Rating: with isReward, 150,000 chips are granted first. doRT=1 is saved on every
        /// platform, which stops showKickOffMsg from prompting again. Only Android opens the native
        /// rating flow.
        /// </summary>
        public void doRT(bool isReward)
        {
            print("do rt");
            if (isReward)
            {
                sendUpdateMoney(150000, TYPE_REWARD);
                prepareFlurryLogEvent("do_rt_reward");
            }
            prepareFlurryLogEvent("do_rt");
            PlayerPrefs.SetInt("doRT", 1);
            if (Application.platform == RuntimePlatform.Android)
            {
                AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
                if (jo == null) {
                    Debug.LogError("Can't find Java class");
                    return;
                }
                jo.Call("doRT");
            }
        }

        /// <summary>
        /// Sends feedback with the current user id, or with the last stored login id when logged
        /// out.
        /// </summary>
        public void doFeedback()
        {
            print("do feedback");
            if (Application.platform == RuntimePlatform.Android)
            {
                AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
                if (jo == null) {
                    Debug.LogError("Can't find Java class");
                    return;
                }
                string userid = string.Empty;
                if ( player != null ) {
                    userid = player.getId();
                } else {
                    userid = PlayerPrefs.GetString("g_loginid");
                }
                jo.Call("doFeedback", userid);
            }
        }

        public void startNotification()
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
                if (jo == null) {
                    Debug.LogError("Can't find Java class");
                    return;
                }
                jo.Call("startNotification");
            }
        }

        public void closeNativeSplash() {
            if (Application.platform == RuntimePlatform.Android)
            {
                AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
                if (jo == null) {
                    Debug.LogError("Can't find Java class");
                    return;
                }
                jo.Call("hideSplash");
            }
        }

        /// <summary>
        /// On Android both values come from native calls. On iOS the country is set to cn.
        /// Elsewhere they stay empty and 0.
        /// </summary>
        private void getCountryAndRamType()
        {
            country = string.Empty;
            ramType = 0;
            if (Application.platform == RuntimePlatform.Android)
            {
                AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
                if (jo == null) {
                    Debug.LogError("Can't find Java class");
                    return;
                }
                country = jo.Call<string>("getCountry");
                ramType = jo.Call<int>("getRamType");
            }
            else if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                country = "cn";
            }
        }

        /// <summary>
        /// Milliseconds since the Unix epoch in UTC, used as stamp1 in money updates.
        /// </summary>
        public long getTimestamp() {
            TimeSpan timeTicks = DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, 0);
            long ms = Convert.ToInt64(timeTicks.TotalMilliseconds);
            return ms;
        }

        /// <summary>
        /// Queues a non-negative duration for reporting; the command loop sends one per frame.
        /// </summary>
        public void sendTimestampUrl(long diff)
        {
            if (diff < 0)
            {
                return;
            }
            string d = diff.ToString();
            if (sendUrlQueue == null)
            {
                sendUrlQueue = new Queue<string>();
            }
            sendUrlQueue.Enqueue(d);
        }

        /// <summary>
        /// Reports the value, with the current language string, as query parameters to a fixed HTTP
        /// endpoint; the response is ignored.
        /// </summary>
        private IEnumerator sendUrl(string diff) {
            string area = Language.LanguageService.Instance.LanguageString;
            string url = "http://203.0.113.10/cgi-bin/ttl.py?area=" + area + "&ms="+diff;
            WWW www = new WWW(url);
            yield return www;
        }

        public void hideBtnGroup()
        {
            if (uimanager == null)
            {
                uimanager = GameObject.Find("GamePageUIManager").GetComponent<GamePageUIManager>();
            }
            uimanager.hideBtnGroup();
        }

        public void updatePlayerGrade(float grade, int addxp) {
            if (onPlayerGradeUpdateEvent != null) {
                onPlayerGradeUpdateEvent(grade, addxp);
            }
        }

        /// <summary>
        /// Shows the level-up banner and grants level × 1000 chips, so level 12 gives 12,000.
        /// </summary>
        public void showLevelUpMessage(int level) {
            if (uimanager == null)
            {
                uimanager = GameObject.Find("GamePageUIManager").GetComponent<GamePageUIManager>();
            }
            uimanager.showLevelUpMessage(level);
            sendUpdateMoneyWithNoAlert(level * 1000, TYPE_REWARD);
        }

        /// <summary>
        /// Builds the message from the achievement kind (0 hands played, 1 wealth, 2 hands won),
        /// its target and its award. The award is granted before the game page is looked up, so the
        /// chips arrive even when the banner cannot be shown.
        /// </summary>
        public void showAchievementMessage(AchievementResponse data) {
            System.Text.StringBuilder sb = new System.Text.StringBuilder(Language.LanguageService.Instance.GetStringByKey("Achievement","Achievement") + " ");
            if (data.type == 0) {
                sb.Append(Language.LanguageService.Instance.GetStringByKey("Home.PersonalInfo.HandsPlayed","Hands Played"));
            } else if (data.type == 1) {
                sb.Append(Language.LanguageService.Instance.GetStringByKey("Wealthy","Wealth"));
            } else if (data.type == 2) {
                sb.Append(Language.LanguageService.Instance.GetStringByKey("Home.PersonalInfo.HandsWin","Hands Win"));
            }
            sb.Append(" " + getShotStrForChips(data.target) + ", +" +getShotStrForChips(data.award)  + " " + Language.LanguageService.Instance.GetStringByKey("Game.SNGResult.Chips","Chips"));
            sendUpdateMoneyWithNoAlert(data.award, TYPE_REWARD);
            if (uimanager == null)
            {
                uimanager = GameObject.Find("GamePageUIManager")?.GetComponent<GamePageUIManager>();
            }
            if (uimanager == null)
            {
                return;
            }
            uimanager.showAchievementMessage(sb.ToString());
        }

        /// <summary>
        /// Sends a progress event with conditionId and amount to MesManager.
        /// </summary>
        public void checkDailyGoals(string conditionId, int amount = 1)
        {
            TaskEventArgs args = new TaskEventArgs();
            args.id = conditionId;
            args.amount = amount;
            MonoSingletion<MesManager>.Instance.Check(args);
        }

        public void saveCurrentRewardIdxAndTime(int currIdx, int timespan) {
            currentRewardIdx = currIdx;
            this.timespan = timespan;
        }

        public int getCurrentRewardIdx() {
            return currentRewardIdx;
        }

        public int getTimespan() {
            return timespan;
        }

        /// <summary>
        /// Hint for the current decision. Nothing to call allows check or bet; a call smaller than
        /// the stack allows raise or call; anything else leaves all in or fold. Example: a stack of
        /// 5,000 and a call of 2,000 gives Raise or Call $2K.
        /// </summary>
        public string getInActionMessage()
        {
            long money = player.getActiveMoney();
            long callneed = roomHolder.getCurrCallNeed();
            if (callneed == 0)
            {
                return "Check or Bet";
            }
            else if (callneed < money)
            {
                return "Raise or Call $" + getShotStrForChips(callneed);
            }
            else
            {
                return "All in or Fold";
            }
        }

        /// <summary>
        /// Returns the table stack to the total first, so the synced value covers everything. A
        /// negative total is not sent.
        /// </summary>
        public void sendSyncChipsRequest()
        {
            TexasPokerAction action = new TexasPokerAction("SyncChips");
            SyncChipsRequest data = new SyncChipsRequest();
            player.returnActiveMoney();
            data.chips = player.getTotalMoney();
            if (data.chips < 0)
            {
                return;
            }
            action.actionData = JsonUtility.ToJson(data);
            Debug.LogError("sync request : " + action.actionData);
            client.sendAction(action);
        }

        /// <summary>
        /// Starts loading the Facebook picture only to fill the image cache; the callback ignores
        /// the sprite.
        /// </summary>
        public void setFacebookImage(string image)
        {
            facebookImage = image;
            StartCoroutine(loadSpriteFromString(facebookImage, justCacheFacebookImage));
        }

        private void justCacheFacebookImage(Sprite sprite)
        {
            
        }

        /// <summary>
        /// Shares a screenshot in four steps: capture it, upload it to me/photos, fetch the photo's
        /// source, then open a share link with that URL. It runs only with an active Facebook
        /// session.
        /// </summary>
        public void shareFB()
        {
            if (Facebook.Unity.FB.IsLoggedIn)
            {
                StartCoroutine(TakeScreenshot());
            }
        }

        IEnumerator TakeScreenshot()
        {
            // ReadPixels reads the back buffer, which is only complete at the end of the frame.
            yield return new WaitForEndOfFrame();

            // Create a texture the size of the screen, RGB24 format
            int width = Screen.width;
            int height = Screen.height;
            Texture2D tex = new Texture2D(width, height, TextureFormat.RGB24, false);

            // Read screen contents into the texture
            tex.ReadPixels(new Rect(0, 0, width, height), 0, 0);
            tex.Apply();
            // Encode texture into PNG
            var screenshot = tex.EncodeToPNG();
            // The texture is destroyed once encoded, since only the PNG bytes are uploaded.
            Destroy(tex);

            WWWForm wwwForm = new WWWForm();
            wwwForm.AddBinaryData("image", screenshot, "Screenshot.png");
            Facebook.Unity.FB.API("me/photos", Facebook.Unity.HttpMethod.POST, postPhotoCallBack, wwwForm);
            Debug.LogError("fb.api me/photos");
        }

        /// <summary>
        /// Null, error, cancelled and empty replies end the chain; only a non-empty raw result
        /// moves on to getPhotoLink.
        /// </summary>
        private void postPhotoCallBack(Facebook.Unity.IResult result)
        {
            if (result == null)
            {
                Debug.Log("Null Response");
                return;
            }

            // Some platforms return the empty string instead of null.
            if (!string.IsNullOrEmpty(result.Error))
            {
                Debug.Log("Error Response:" + result.Error);
            }
            else if (result.Cancelled)
            {
                Debug.Log("Cancelled Response:\n" + result.RawResult);
            }
            else if (!string.IsNullOrEmpty(result.RawResult))
            {
                Debug.Log("Success Response:" + result.RawResult);

                getPhotoLink(result.RawResult);
            }
            else
            {
                Debug.Log("Empty Response");
            }

            Debug.Log(result.ToString());
        }



        private void getPhotoLink(string photoID)
        {
            Debug.LogError("fb.api getPhotoLink");
            Facebook.Unity.FB.API(string.Format("/{0}?fields=source", photoID), Facebook.Unity.HttpMethod.GET, getPhotoLinkCallBack);
        }

        /// <summary>
        /// Reads the image URL from data.url in the Graph reply and passes it to shareImage.
        /// </summary>
        private void getPhotoLinkCallBack(Facebook.Unity.IGraphResult result)
        {
            Debug.LogError("getPhotoLinkCallBack " + result);
            if (result.Error != null)
            {
                Debug.LogError("getPhotoLinkCallBack Error Response:" + result.Error);
            }
            else
            {
                var dictJson = result.ResultDictionary["data"] as IDictionary;
                string imgURL = dictJson["url"] as string;
                Debug.LogError("getPhotoLinkCallBack imgurl " + imgURL);
                shareImage(imgURL);
            }
        }

        private void shareImage(string imgUrl)
        {
            Debug.LogError("shareImage imgurl " + imgUrl);
            Facebook.Unity.FB.ShareLink(null, "Texas Poker", "Nice Game", new System.Uri(imgUrl), shareImageCallBack);
        }

        private void shareImageCallBack(Facebook.Unity.IShareResult result)
        {
            Debug.LogError("shareImageCallBack " + result);
        }

        /// <summary>
        /// Buffers an analytics event. Connection-loss and reconnect events get the language string
        /// appended, and the country too when it is known. Example: with language X and country us,
        /// new_lose_connection becomes new_lose_connection_X_us.
        /// </summary>
        public void prepareFlurryLogEvent(string msg) {
            if (msg == "new_lose_connection" || msg == "new_reconnect_success")
            {
                System.Text.StringBuilder sb = new System.Text.StringBuilder();
                sb.Append(msg);
                sb.Append("_");
                sb.Append(Language.LanguageService.Instance.LanguageString);
                if (country != null && country != string.Empty)
                {
                    sb.Append("_");
                    sb.Append(country);
                }
                flurryEventList.Add(sb.ToString());
            }
            else
            {
                flurryEventList.Add(msg);
            }
        }

        /// <summary>
        /// Flushes the buffer, through the Android activity or through FlurryAnalytics elsewhere,
        /// and then clears it. On Android, if the activity cannot be found, the buffer is kept for
        /// a later flush.
        /// </summary>
        public void sendFlurryLogEvent() {
            if (flurryEventList == null || flurryEventList.Count == 0)
            {
                return;
            }
            if (UnityEngine.Application.platform == RuntimePlatform.Android) {    
                Debug.LogError("准备获取m_unityPlayer");
                AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                Debug.LogError("准备获取m_curActivity");
                AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
                if (jo == null) {
                    Debug.LogError("Can't find Java class");
                    return;
                }
                Debug.LogError("准备调用Android");
                for (int i = 0; i < flurryEventList.Count; i++)
                {
                    Debug.LogError ("flurry :" + flurryEventList[i]);
                    jo.Call("flurryLogEvent", flurryEventList[i]);
                }
                flurryEventList.Clear();
            }
            else
            {
                for (int i = 0; i < flurryEventList.Count; i++)
                {
                    Debug.LogError ("flurry :" + flurryEventList[i]);
                    SingletonCrossSceneAutoCreate<FlurryAnalytics>.Instance.LogEvent(flurryEventList[i]);
                }
                flurryEventList.Clear();
            }
        }

        /// <summary>
        /// Sends one event immediately, on Android only; other platforms drop it.
        /// </summary>
        public void flurryLogEvent(string msg) {
            if (UnityEngine.Application.platform == RuntimePlatform.Android) {    
                Debug.LogError("准备获取m_unityPlayer");
                AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                Debug.LogError("准备获取m_curActivity");
                AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
                if (jo == null) {
                    Debug.LogError("Can't find Java class");
                    return;
                }
                Debug.LogError("准备调用Android");
                jo.Call("flurryLogEvent", msg);
            }
        }

        /// <summary>
        /// The first call picks a random tip; later calls step to the next one and wrap around, so
        /// after index 18 comes 19 % 19 = 0.
        /// </summary>
        public string getRandomTips()
        {
            if (currentTipIndex == -1)
            {
                currentTipIndex = UnityEngine.Random.Range(0, TIPS.Length);
            }
            else
            {
                currentTipIndex++;
                currentTipIndex = currentTipIndex % TIPS.Length;
            }
            return Language.LanguageService.Instance.GetStringByKey(TIPS[currentTipIndex], string.Empty);
        }

        /// <summary>
        /// Looks up the game page only in the MainGame scene, so elsewhere nothing is closed unless
        /// a cached page is still alive.
        /// </summary>
        public void tellGamePageCloseCurrentPanel()
        {
            if (uimanager == null)
            {
                if (SceneManager.GetActiveScene().name == "MainGame")
                {
                    uimanager = GameObject.Find("GamePageUIManager").GetComponent<GamePageUIManager>();
                }
            }
            if (uimanager != null)
            {
                uimanager.closeCurrentPanel();
            }
        }

        /// <summary>
        /// Works like _logout but keeps the current scene and leaves g_lastlogintype and
        /// sendKickOffMyself untouched.
        /// </summary>
        private void testLogout()
        {
            player = null;
            sngroomBuyin = 0;
            roomentered = false;
            specialRoom = false;
            showKickOff = 0;
            loginTimeOut = false;
            if (friends != null)
            {
                friends.Clear();
            }
            client.disConnect();
        }

        public void setForceToHomePageWhenLogin()
        {
            isForceToHomePage = isReconnecting;
            Debug.LogError("是不是重连: " + isReconnecting);
        }

        public void testSendErrorMessageToClient()
        {
            
        }

        /// <summary>
        /// The server could not restore the seat: the tutorial is closed and the game page leaves
        /// the room at once.
        /// </summary>
        public void reconnetJoinGameFailed()
        {
            if (uimanager == null)
            {
                uimanager = GameObject.Find("GamePageUIManager").GetComponent<GamePageUIManager>();
            }
            if (uimanager != null)
            {
                completeTutorial();
                uimanager.quitRoomInstant();
            }
        }


        /// <summary>
        /// Asks to rejoin table tid at the same seat with the same stack.
        /// </summary>
        public void sendReconnectJoinGameAction(long buyin, int position)
        {
            BuyinActionRequest data = new BuyinActionRequest();
            data.buyIn = buyin;
            data.position = position;
            data.myseat = true;
            data.tid = tid;
            TexasPokerAction action = new TexasPokerAction("ReconnectJoinGame");
            action.actionData = JsonUtility.ToJson(data);
            client.sendAction(action);
        }

        /// <summary>
        /// On a reconnect login while still in MainGame, it sends a rejoin with the player's last
        /// stack and seat and returns true. The flag is cleared, so this happens only once. In any
        /// other scene the flag stays set.
        /// </summary>
        public bool checkForceToHomePageWhenLogin()
        {
            if (isForceToHomePage)
            {
                if (SceneManager.GetActiveScene().name == "MainGame")
                {
                    Debug.LogError("checkForceToHomePageWhenLogin");

                    isForceToHomePage = false;
                    long money = player.getActiveMoney();
                    int position = player.activeInfo.position;

                    sendReconnectJoinGameAction(money, position);
                    Debug.LogError ("money : " + money + " pos :" + position);
                    return true;
                }
            }
            return false;
        }

        public void resetReconnect()
        {
            Debug.LogError("重置重连resetReconnect");
            reconnectCount = 0;
            ignoreAlreadyLogin = false;
            isReconnecting = false;
        }

        /// <summary>
        /// The code travels as text and is parsed back to an int by the command loop's showConnect
        /// branch.
        /// </summary>
        public void sendShowConnectingPanelAction(int code) {
            TexasPokerAction action = new TexasPokerAction("showConnect");
            action.actionData = code.ToString();
            client.sendAction(action);
        }

        /// <summary>
        /// Shows a single connecting overlay under currentCanvas. It does nothing when the prefab
        /// or the canvas is absent, or when an overlay is already shown.
        /// </summary>
        public void showConnectingPanel()
        {
            if (reconnectingPanel != null)
            {
                return;
            }
            if (reconnectingPanelPrefab == null)
            {
                return;
            }
            if (currentCanvas == null)
            {
                return;
            }
            reconnectingPanel = Instantiate(reconnectingPanelPrefab, Vector3.zero, Quaternion.identity);
            reconnectingPanel.transform.SetParent(currentCanvas, false);
        }

        /// <summary>
        /// After Destroy, the field points at a destroyed object, which Unity compares equal to
        /// null, so showConnectingPanel can create a new overlay next time.
        /// </summary>
        public void hideConnectingPanel()
        {
            if (reconnectingPanel != null)
            {
                Destroy(reconnectingPanel);
            }
        }

        public void sendReconnectKickAction(string userid)
        {
            TexasPokerAction action = new TexasPokerAction("ReconnectKick");
            LoginRequest data = new LoginRequest();
            data.username = userid;
            action.actionData = JsonUtility.ToJson(data);
            client.sendAction(action);
        }

        public void sendNetWorkErrorAction()
        {
            TexasPokerAction action = new TexasPokerAction("NetworkError");
            client.sendAction(action);
        }

        /// <summary>
        /// Watchdog started on the first reconnect attempt. If isReconnecting is still set after 30
        /// seconds, the session is ended through a NetworkError action. A successful login stops it
        /// by name.
        /// </summary>
        private IEnumerator waitConnectTime()
        {
            Debug.LogError("开始等待30s");
            yield return new WaitForSeconds(maxWaitSeconds);
            Debug.LogError("等待超过30s");
            if (isReconnecting)
            {
                Debug.LogError("等待超过30s之后还在重连,那么就掉线吧");
                sendNetWorkErrorAction();
            }
        }

        /// <summary>
        /// Runs one reconnect step, and does nothing once past the attempt limit. Otherwise it
        /// folds the player at the table, shows the overlay and waits two seconds; code -1 then
        /// ends the session. Any other code counts an attempt, and only the first attempt starts
        /// the watchdog and sends a ReconnectKick for the current user.
        /// </summary>
        private IEnumerator dealWithShowConnectPanel(int code) {
            if (reconnectCount > maxReconnectTimes)
            {
                yield break;
            }

            if (roomHolder != null)
            {
                hideBtnGroup();
                roomHolder.foldPlayerWhenLoseConnection();
            }

            showConnectingPanel();
            yield return new WaitForSeconds(2);
            if (code == -1)
            {
                sendNetWorkErrorAction();
                yield break;
            }
            reconnectCount++;
            if (reconnectCount == 1)
            {
                StartCoroutine("waitConnectTime");
            }
            Debug.LogError(string.Format("重连次数: {0} ", reconnectCount));
            ignoreAlreadyLogin = true;
            isReconnecting = true;
            string userid = player.getId();
            if (reconnectCount == 1)
            {
                sendReconnectKickAction(userid);
            }
        }

        /// <summary>
        /// Outside Loading, routes the code through the command loop to dealWithShowConnectPanel
        /// and returns true.
        /// </summary>
        public bool checkReconnectNew(int code) {
            if (currentSceneName == "Loading") {
                return false;
            }
            sendShowConnectingPanelAction(code);
            return true;
        }

        /// <summary>
        /// Reconnect path that counts attempts within a 300-second window starting at the first
        /// attempt. Code -1 only shows the panel and returns false. On a later attempt past 300 s,
        /// the counter resets and the method returns false; otherwise a ReconnectKick is sent and
        /// it returns true.
        /// </summary>
        public bool checkReconnect(int code)
        {
            if (currentSceneName == "Loading")
            {
                return false;
            }
            sendShowConnectingPanelAction(code);
            if (code == -1)
            {
                return false;
            }

            reconnectCount++;
            if (reconnectCount == 1)
            {
                reconnectDateTime = DateTime.Now;
            }
            TimeSpan span = DateTime.Now - reconnectDateTime;
            int seconds = (int)span.TotalSeconds;
            Debug.LogError(string.Format("重连次数: {0} 时间: {1} code : {2}", reconnectCount, seconds, code));
            if (seconds > maxReconnectSenconds && reconnectCount > 1)
            {
                reconnectCount = 0;
                return false;
            }
            ignoreAlreadyLogin = true;
            isReconnecting = true;
            string userid = player.getId();
            sendReconnectKickAction(userid);
            return true;
        }

        /// <summary>
        /// On destruction, a running tutorial is marked done, the connection is closed, and exit is
        /// set so getInstance does not recreate the object.
        /// </summary>
        public void OnDestroy()
        {
            print("destory");
            if (showTutorial)
            {
                completeTutorial();
            }
            if (client != null)
            {
                client.disConnect();
            }
            exit = true;
        }

        /// <summary>
        /// Unity calls this before OnDestroy at shutdown; both methods close the client and set
        /// exit.
        /// </summary>
        private void OnApplicationQuit()
        {
            print("quit");
            if (client != null)
            {
                client.disConnect();
            }
            exit = true;
        }

    }
}
