/*
 * Drives the cash-game table setup panel. A slider picks a room type index whose blinds and buy-in
 * range come from GameRoomData, and four toggles choose auto buy-in, maximum buy-in, fast game and
 * five-player tables. Start restores the last choices from PlayerPrefs, and the static getters
 * read the same keys for other code. Play checks the player's money against the room's buy-in. If
 * the player falls short, it sends them to the shop; otherwise it saves the settings and either
 * enters the room or opens a buy-in editor whose submit callback enters it.
 */
using UnityEngine;
using UnityEngine.UI;
using ZBTexasPoker;

public class TableEditor : MonoBehaviour
{
    public Slider buyinSlide;

    public Toggle autoBuyin;
    public Toggle buyinMax;
    public Toggle fastGame;
    public Toggle fivePlayer;


    public Text stakes;
    public Text maxBuyin;

    public Text currentMoney;

    public Button playBtn;

    private Image playBtnImage;
    private Sprite buychips;
    private Sprite playsprite;

    public BuyinEditor buyinEditorPrefab;

    public GameObject fastNormal;
    public GameObject fastNormal1;

    private static string TABLETYPE = "g_ts_tabletype";
    private static string AUTOBUYIN = "g_ts_autobuyin";
    private static string BUYINMAX = "g_ts_buyinmax";
    private static string FASTGAME = "g_ts_fastgame";
    private static string FIVEPLAYER = "g_ts_fiveplayer";

    void Awake()
    {
        playBtnImage = playBtn.GetComponent<Image>();
        setupSprites();
    }

    /// <summary>
    /// All four sprites come from a per-language Resources folder named by the language service, so
    /// a language must be set before Awake runs.
    /// </summary>
    void setupSprites()
    {
        string language = Language.LanguageService.Instance.Language.Name;
        playsprite = Resources.Load<Sprite>("Sprites/tableedit/" + language + "/tableedit_play");
        buychips = Resources.Load<Sprite>("Sprites/tableedit/" + language + "/tableedit_buy");

        Sprite fastSprite = Resources.Load<Sprite>("Sprites/tableedit/" + language + "/tableedit_fast");
        fastNormal.GetComponent<Image>().sprite = fastSprite;

        Sprite fastSprite1 = Resources.Load<Sprite>("Sprites/tableedit/" + language + "/tableedit_fast1");
        fastNormal1.GetComponent<Image>().sprite = fastSprite1;
    }

    void Start()
    {
        loadDefaultSettings();
    }

    void OnEnable()
    {
        currentMoney.text = "$" + ZBTexasPokeGame.getLongStrForChips(ZBTexasPokeGame.getInstance().player.getTotalMoney());
    }

    public void onSliderValueChnage(float value)
    {
        int idx = (int)value;
        stakes.text = "$" + ZBTexasPokeGame.getShotStrForChips(GameRoomData.getSmallBlind(idx)) + "/$" + ZBTexasPokeGame.getShotStrForChips(GameRoomData.getBigBlind(idx));
        maxBuyin.text = "$" + ZBTexasPokeGame.getShotStrForChips(GameRoomData.getMinBuyIn(idx)) + "/$" + ZBTexasPokeGame.getShotStrForChips(GameRoomData.getMaxBuyIn(idx));
        // Recolouring here keeps the affordability display in step with every slider move.
        onChipsSelectChanged();
    }

    public void onChipsSelectChanged()
    {
        int idx = (int)buyinSlide.value;
        long buyin = GameRoomData.getMinBuyIn(idx);

        // Affordability is judged against the room's minimum buy-in, the least the player could
        // sit down with.
        if (buyin > ZBTexasPokeGame.getInstance().player.getTotalMoney())
        {
            Color buyTextColor = new Color(0.55f, 0.55f, 0.55f);
            stakes.color = buyTextColor;
            maxBuyin.color = buyTextColor;
            playBtnImage.sprite = buychips;
        }
        else
        {
            stakes.color = Color.white;
            maxBuyin.color = Color.white;
            playBtnImage.sprite = playsprite;
        }

    }

    public void addSlider()
    {
        ZBTexasPokeGame.getInstance().getSoundManager().playButtonHitSound();
        // Math.Min and Math.Max keep the value within the slider's range when the player steps
        // past either end.
        buyinSlide.value = System.Math.Min(buyinSlide.value + 1, buyinSlide.maxValue);
    }

    public void minusSlider()
    {
        ZBTexasPokeGame.getInstance().getSoundManager().playButtonHitSound();
        buyinSlide.value = System.Math.Max(buyinSlide.value - 1, buyinSlide.minValue);
    }

    void loadDefaultSettings()
    {
        buyinSlide.value = PlayerPrefs.GetInt(TABLETYPE, 0);
        // Auto buy-in and fast game default to on; the other toggles default to off and the room
        // index to 0.
        autoBuyin.isOn = PlayerPrefs.GetInt(AUTOBUYIN, 1) == 1;
        buyinMax.isOn = PlayerPrefs.GetInt(BUYINMAX, 0) == 1;
        fastGame.isOn = PlayerPrefs.GetInt(FASTGAME, 1) == 1;
        fivePlayer.isOn = PlayerPrefs.GetInt(FIVEPLAYER, 0) == 1;
    }

    void saveSettings()
    {
        PlayerPrefs.SetInt(TABLETYPE, (int)buyinSlide.value);
        PlayerPrefs.SetInt(AUTOBUYIN, autoBuyin.isOn ? 1 : 0);
        PlayerPrefs.SetInt(BUYINMAX, buyinMax.isOn ? 1 : 0);
        PlayerPrefs.SetInt(FASTGAME, fastGame.isOn ? 1 : 0);
        PlayerPrefs.SetInt(FIVEPLAYER, fivePlayer.isOn ? 1 : 0);
    }

    public static int getLastRoomType()
    {
        return PlayerPrefs.GetInt(TABLETYPE, 0);
    }

    public static bool getLastAutoBuyin()
    {
        return PlayerPrefs.GetInt(AUTOBUYIN, 1) == 1;
    }

    public static bool getLastBuyinMax()
    {
        return PlayerPrefs.GetInt(BUYINMAX, 0) == 1;
    }

    /// <summary>
    /// Defaults to on, as loadDefaultSettings defaults the toggle.
    /// </summary>
    public static bool getLastFastGame()
    {
        return PlayerPrefs.GetInt(FASTGAME, 1) == 1;
    }

    public static bool getLastFivePlayer()
    {
        return PlayerPrefs.GetInt(FIVEPLAYER, 0) == 1;
    }

    public void onPlaynowBtn()
    {
        ZBTexasPokeGame.getInstance().getSoundManager().playButtonHitSound();
        int roomType = (int)buyinSlide.value;

        HomePageUIManager homepage = GameObject.FindObjectOfType<HomePageUIManager>();

        long buyin = GameRoomData.getMinBuyIn(roomType);
        // With maximum buy-in on, the stake is the room maximum, or all the player's money if that
        // is less. With a maximum of 20000 and 15000 in hand, the buy-in is 15000.
        if (buyinMax.isOn)
        {
            if (ZBTexasPokeGame.getInstance().player.getTotalMoney() < GameRoomData.getMaxBuyIn(roomType))
            {
                buyin = ZBTexasPokeGame.getInstance().player.getTotalMoney();
            }
            else
            {
                buyin = GameRoomData.getMaxBuyIn(roomType);
            }
        }

        // The second test catches the maximum-buy-in case where the player's money was taken as
        // the stake but is still below the room minimum.
        if (buyin > ZBTexasPokeGame.getInstance().player.getTotalMoney() || GameRoomData.getMinBuyIn(roomType) > ZBTexasPokeGame.getInstance().player.getTotalMoney())
        {
            homepage.closeCurrentPanelAndShowShop();
            return;
        }

        // Settings are stored before either path, so the editor route also remembers the choices.
        saveSettings();

        if (buyinMax.isOn)
        {
            homepage.closeCurrentPanel();
            homepage.enterSelectedRoomType(roomType, fastGame.isOn, autoBuyin.isOn, buyin, fivePlayer.isOn);
        }
        else
        {
            showBuyinEditor(roomType);
        }
    }

    void showBuyinEditor(int roomtype)
    {
        HomePageUIManager homepage = GameObject.FindObjectOfType<HomePageUIManager>();

        // The editor is parented under the object named Canvas; passing false keeps the prefab's
        // local layout instead of its world position.
        Transform canvas = GameObject.Find("Canvas").transform;
        BuyinEditor editor = GameObject.Instantiate(buyinEditorPrefab);
        // The editor's range is set from the room's big blind, and its shop button reuses the home
        // page's close-and-shop action.
        editor.setBuyinBorder(GameRoomData.getBigBlind(roomtype));
        editor.onClickSubmitBtn = onBuyinSubmit;
        editor.onClickShopBtn = homepage.closeCurrentPanelAndShowShop;
        editor.transform.SetParent(canvas, false);
    }

    void onBuyinSubmit(long chips)
    {
        // The room type is read from the slider again when the editor submits, instead of being
        // kept from when the editor opened.
        int roomType = (int)buyinSlide.value;
        HomePageUIManager homepage = GameObject.FindObjectOfType<HomePageUIManager>();
        homepage.closeCurrentPanel();
        homepage.enterSelectedRoomType(roomType, fastGame.isOn, autoBuyin.isOn, chips, fivePlayer.isOn);
    }

}
