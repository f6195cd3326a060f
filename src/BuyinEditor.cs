/*
 * A buy-in picker whose slider value counts big blinds, with the labels showing 10 and 200 big
 * blinds as the limits. setBuyinBorder has to run first: it stores the big blind and starts the
 * slider at the player's balance in big blinds, clamped to that range. Moving the slider past the
 * balance grays the texts and swaps the play button to the buy sprite, and onPlayNow then calls
 * the shop callback instead of submitting chips. Each action button destroys the editor after
 * calling its callback.
 */
using UnityEngine;
using UnityEngine.UI;
using ZBTexasPoker;

public class BuyinEditor : MonoBehaviour
{
    public delegate void OnClickSubmitBtn(long chips);
    public OnClickSubmitBtn onClickSubmitBtn;
    public delegate void OnClickShopBtn();
    public OnClickShopBtn onClickShopBtn;
    public delegate void OnCloseBtn();
    public OnCloseBtn onCloseBtn;


    public Slider slider;
    public Text minText;
    public Text maxText;
    public Text current;
    public Sprite buychips;
    public Sprite playsprite;
    public Text currentBalance;

    /// <summary>
    /// Zero until setBuyinBorder runs; the chip amount is always the whole slider value times this.
    /// </summary>
    long bigbliend;
    public Button playnow;

    Image playBtnImage;

    void Awake()
    {
        // The two sprites are loaded from a folder named after the current language and replace
        // any assigned in the Inspector.
        playBtnImage = playnow.GetComponent<Image>();
        string language = Language.LanguageService.Instance.Language.Name;
        playsprite = Resources.Load<Sprite>("Sprites/tableedit/"+language+"/tableedit_play");
        buychips = Resources.Load<Sprite>("Sprites/tableedit/" + language + "/tableedit_buy");
    }
    // Use this for initialization
    void Start()
    {
        currentBalance.text = ZBTexasPokeGame.getLongStrForChips(ZBTexasPokeGame.getInstance().player.getTotalMoney());
    }

    public void setBuyinBorder(long bigbliend)
    {
        minText.text = ZBTexasPokeGame.getShotStrForChips(bigbliend * 10L);
        maxText.text = ZBTexasPokeGame.getShotStrForChips(bigbliend * 200L);
        this.bigbliend = bigbliend;

        // Balance 5,000 with big blind 100 gives 50 and shows 5,000; balance 500 gives 5, is
        // raised to 10 and shows 1,000 even though that exceeds the balance. A zero big blind
        // makes this division throw.
        long defaultChips = ZBTexasPokeGame.getInstance().player.getTotalMoney() / bigbliend;
        defaultChips = System.Math.Max(10L, System.Math.Min(200L, defaultChips));
        slider.value = defaultChips;

        long chips = defaultChips * bigbliend;
        current.text = ZBTexasPokeGame.getLongStrForChips(chips);
    }

    public void onSliderValueChanged(float value)
    {
        // The cast drops the fraction, so a slider value of 12.7 counts as 12 big blinds.
        long chips = (int)value * bigbliend;
        current.text = ZBTexasPokeGame.getLongStrForChips(chips);
        if (chips > ZBTexasPokeGame.getInstance().player.getTotalMoney())
        {
			Color buyTextColor = new Color(0.55f,0.55f,0.55f);
            current.color = buyTextColor;
            minText.color = buyTextColor;
            maxText.color = buyTextColor;
            playBtnImage.sprite = buychips;
        }else
        {
            current.color = Color.white;
            minText.color = Color.white;
            maxText.color = Color.white;

            playBtnImage.sprite = playsprite;
        }
    }

    public void addSlider()
    {
        ZBTexasPokeGame.getInstance().getSoundManager().playButtonHitSound();
        // Steps by one big blind, kept inside the slider's own range.
        slider.value = System.Math.Min(slider.value + 1, slider.maxValue);
    }

    public void minusSlider()
    {
        ZBTexasPokeGame.getInstance().getSoundManager().playButtonHitSound();
        slider.value = System.Math.Max(slider.value - 1, slider.minValue);
    }

    public void onPlayNow()
    {
        ZBTexasPokeGame.getInstance().getSoundManager().playButtonHitSound();
        // Same calculation as onSliderValueChanged, so the branch taken matches the sprite the
        // button shows.
        long chips = (int)slider.value * bigbliend;
        if (chips > ZBTexasPokeGame.getInstance().player.getTotalMoney())
        {
            if (onClickShopBtn != null)
                onClickShopBtn();
        }
        else
        {

            if (onClickSubmitBtn != null)
            {
                onClickSubmitBtn(chips);
            }
        }
        // Destroyed in both branches, whether or not a callback was set.
        Destroy(gameObject);
    }

    public void onClose()
    {
        ZBTexasPokeGame.getInstance().getSoundManager().playButtonHitSound();
        if (onCloseBtn != null)
        {
            onCloseBtn();
        }

		print ("Do I enter this");
        Destroy(gameObject);
    }

    public void onClickShop()
    {
        ZBTexasPokeGame.getInstance().getSoundManager().playButtonHitSound();
        if (onClickShopBtn != null)
            onClickShopBtn();
        Destroy(gameObject);
    }
}
