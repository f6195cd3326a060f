/*
 * Drives the sit-and-go table setup panel: a slider index picks a buy-in from a fixed table, and
 * the panel shows that buy-in, the prizes derived from it and the player's money. OnEnable
 * refreshes every label each time the panel is shown, and Start restores the saved slider index
 * and five-player toggle from PlayerPrefs. Play sends the player to the shop when the buy-in
 * exceeds their money; otherwise it saves the settings and enters the room.
 */
using UnityEngine;
using UnityEngine.UI;
using ZBTexasPoker;

public class SNGTableEditor : MonoBehaviour
{

    public Slider buyinSlide;

    public Toggle fivePlayer;
    public GameObject secRewardRoot;
    public GameObject thirdRewardRoot;

    public Text buyin;
    public Text firstReward;
    public Text secReward;
    public Text thirdReward;

    public Text currentMoney;

    public Button playBtn;

    private Image playBtnImage;
    private Sprite buychips;
    private Sprite playsprite;

    /// <summary>
    /// The slider index is used directly as the position in this array, so slider values must stay
    /// within 0 to 7.
    /// </summary>
    private static long[] SNGBETS = { 50000, 100000, 500000, 1000000, 10000000, 50000000, 100000000, 500000000};

    void Awake()
    {
        playBtnImage = playBtn.GetComponent<Image>();
        setupSprites();
    }

    void setupSprites()
    {
        string language = Language.LanguageService.Instance.Language.Name;
        // Sprites are loaded from a per-language Resources folder, so the language service must
        // already have a language set when Awake runs.
        playsprite = Resources.Load<Sprite>("Sprites/tableedit/" + language + "/tableedit_play");
        buychips = Resources.Load<Sprite>("Sprites/tableedit/" + language + "/tableedit_buy");
    }

    public static string SNGTABLETYPE = "g_ts_sngbuyin";
    public static string SNGFIVEPLAYER = "g_ts_sngfiveplayer"; 


    void Start()
    {
        loadDefaultSettings();
    }

    void OnEnable()
    {
        currentMoney.text = "$" + ZBTexasPokeGame.getShotStrForChips(ZBTexasPokeGame.getInstance().player.getTotalMoney());
        onFivePlayerValueChange(fivePlayer.isOn);
        onSliderValueChnage(buyinSlide.value);
    }

    public void onSliderValueChnage(float value)
    {
        int idx = (int)value;

        long buyin = SNGBETS[idx];
        this.buyin.text = "$" + ZBTexasPokeGame.getShotStrForChips(buyin);

        // Prizes scale from the buy-in. For 100000 the labels read 400000 (four times), 200000
        // (twice) and 150000 (one and a half times).
        firstReward.text = "$" + ZBTexasPokeGame.getShotStrForChips(buyin*4);
        secReward.text = "$" + ZBTexasPokeGame.getShotStrForChips(buyin*2);
        thirdReward.text = "$" + ZBTexasPokeGame.getShotStrForChips((int)(buyin * 1.5f));

        // When the buy-in is out of reach, the labels turn grey and the play button shows the
        // buy-chips sprite, matching what onPlaynowBtn will do.
        if (buyin > ZBTexasPokeGame.getInstance().player.getTotalMoney())
        {
            Color buyTextColor = new Color(0.55f, 0.55f, 0.55f);
            this.buyin.color = buyTextColor;
            firstReward.color = buyTextColor;
            secReward.color = buyTextColor;
            thirdReward.color = buyTextColor;
            playBtnImage.sprite = buychips;
        }
        else
        {
            this.buyin.color = Color.white;
            firstReward.color = Color.white;
            secReward.color = Color.white;
            thirdReward.color = Color.white;
            playBtnImage.sprite = playsprite;
        }

    }

    public void onFivePlayerValueChange(bool isOn)
    {
        if (isOn)
        {
            secRewardRoot.SetActive(true);
            thirdRewardRoot.SetActive(true);
        }
        else
        {
            secRewardRoot.SetActive(false);
            thirdRewardRoot.SetActive(false);
        }
    }

    public void addSlider()
    {
        buyinSlide.value = System.Math.Min(buyinSlide.value + 1, buyinSlide.maxValue);
    }

    public void minusSlider()
    {        
        buyinSlide.value = System.Math.Max(buyinSlide.value - 1, buyinSlide.minValue);
    }

    void loadDefaultSettings()
    {
        // On first run the PlayerPrefs defaults give index 0, the smallest buy-in, with
        // five-player off.
        buyinSlide.value = PlayerPrefs.GetInt(SNGTABLETYPE, 0);
        fivePlayer.isOn = PlayerPrefs.GetInt(SNGFIVEPLAYER, 0) == 1;
    }

    void saveSettings()
    {
        PlayerPrefs.SetInt(SNGTABLETYPE, (int)buyinSlide.value);
        PlayerPrefs.SetInt(SNGFIVEPLAYER, fivePlayer.isOn ? 1 : 0);
    }

    public static long getLastSNGBet()
    {
        int roomtype = PlayerPrefs.GetInt(SNGTABLETYPE, 0);
        return SNGBETS[roomtype];
    }

    public void onPlaynowBtn()
    {
        int roomType = (int)buyinSlide.value;
        long buyin = SNGBETS[roomType];

        HomePageUIManager homepage = GameObject.FindObjectOfType<HomePageUIManager>();
        // Settings are saved only when the player can afford the buy-in, so a trip to the shop
        // leaves the previous choice stored.
        if (buyin > ZBTexasPokeGame.getInstance().player.getTotalMoney())
        {
            homepage.closeCurrentPanelAndShowShop();
            return;
        }

        saveSettings();
        homepage.closeCurrentPanel();
        homepage.enterSNGRoom(buyin, fivePlayer.isOn);
    }

    public static long[] getSNGBETS()
    {
        // Returns the static array itself, so a caller that changes an element changes the buy-ins
        // this panel uses.
        return SNGBETS;
    }
}
