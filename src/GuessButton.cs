/*
 * One card in a bonus guessing game. Setting Reward fills in what the card hides: 0 marks a losing
 * card with an image, 1024 marks a doubler shown as "Double", and any other value is a coin
 * amount. clickBtn reveals the card once, changes the parent's LostCount or WinCount, and raises
 * one of two static events that every button shares.
 */
using UnityEngine;
using UnityEngine.UI;


public class GuessButton : MonoBehaviour
{

    // 获取隐藏的猜球判断是否被选中
    public GameObject buttonEffect;
    public BonusUIScript parentUI;
    //判断这个按钮是否是一个倍数翻倍器
    public bool isSpecial;

    private int reward;

    public GameObject HiddenImage;
    public GameObject HiddenText;

    public Image MaskImage;

    void Start()
    {
        HiddenImage.SetActive(false);
        HiddenText.SetActive(false);
        if (buttonEffect != null)
        {
            buttonEffect.SetActive(false);
        }
    }

    public delegate void GuessButtonDelegate();

    public static event GuessButtonDelegate SpecialTouch;

    public static event GuessButtonDelegate NormalTouch;

    public int Reward
    {
        set
        {
            reward = value;
            // Zero serves as the losing marker, so a card cannot carry a real reward of 0.
            isSpecial = value == 0;
            // Without an inspector mask, the button's own Image becomes the mask and takes the
            // parent's cover sprite.
            if (MaskImage == null)
            {
                MaskImage = this.gameObject.GetComponent<Image>();
                MaskImage.sprite = parentUI.MaskImageSprite;
            }
            if (isSpecial)
            {
                HiddenImage.GetComponent<Image>().sprite = parentUI.HiddenImageSprite;
            }
            else
            {
                string showText;
                if (value == 1024)
                {
                    showText = "Double";
                }
                else
                {
                    showText = value.ToString();
                }
                HiddenText.GetComponent<Text>().text = showText;
            }
        }
        get
        {
            return reward;
        }
    }


    public void clickBtn()
    {
        // A disabled mask means the card is already revealed, so a second click does nothing.
        // clickBtn needs MaskImage to be set, either in the inspector or by the Reward setter.
        if (!MaskImage.enabled)
        {
            return;
        }
        MaskImage.enabled = !MaskImage.enabled;
        if (isSpecial)
        {
            HiddenImage.SetActive(true);
            parentUI.LostCount++;
            if (SpecialTouch != null)
            {
                SpecialTouch();
            }
        }
        else
        {
            if (buttonEffect != null)
            {
                buttonEffect.SetActive(true);
                CaiQiuAnimation CA = buttonEffect.GetComponent<CaiQiuAnimation>();
                if (CA != null)
                {
                    CA.enabled = true;
                }


            }
            HiddenText.SetActive(true);
            if (reward == 1024)//如果本次翻牌是翻倍类
            {
                // A doubler adds a flat 50 before any loss and doubles the total after one. For
                // example, a WinCount of 120 after a loss becomes 240.
                if (parentUI.LostCount == 0)//此次猜没有猜错
                {
                    parentUI.WinCount += 50;
                }
                else//已经猜错了
                {
                    parentUI.WinCount *= 2;
                }
            }
            else//翻出的牌是中奖牌
            {
                parentUI.WinCount += reward;
            }

            if (NormalTouch != null)
            {
                NormalTouch();
            }
        }

    }

    /// <summary>
    /// Doubles the stored amount and its text, and a later click then adds the new value.
    /// </summary>
    public void doubleReward()
    {
        reward *= 2;
        HiddenText.GetComponent<Text>().text = reward.ToString();

    }
}
