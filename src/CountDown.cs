/*
 * Offers 200 free coins every 15 minutes. Start reads the time of the last claim from PlayerPrefs
 * and starts a loop that runs once per second: it shows the remaining mm:ss, or, once 900 seconds
 * have passed, reveals the claim button once. getCoins starts the claim, which after a short
 * animation records the new claim time, credits the coins locally and on the server, and shows the
 * shared reward layer. It then resets the flags so the loop can offer coins again.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using DG.Tweening;

public class CountDown : MonoBehaviour
{
    public Image TapTipsLight;
    public Text nogoruJiGan;
    public GameObject getFreeCoins;
    public int countTime;
    private long lastCountTime;

    public RectTransform FreeCoins;

    public GameObject lightAROUND;

    private bool didFinishCountdown;

    private bool didClcikCoin;

    public Animator anima;
    public GameObject getcoinImage;

    private long timespan;

    /// <summary>
    /// Start this instance.
    /// The game object will setactive(true) if the user hasn't got the free coins and 15 minutes is passed.
    /// </summary>
    void Start()
    {
        string savedLastCountTime = PlayerPrefs.GetString("fifteen_minutes_count", string.Empty);
        long output;
        bool canConvert = long.TryParse(savedLastCountTime, out output);
        // Without a saved claim time, the last claim counts as tick 0, so the coins are offered on
        // the first pass of the loop.
        if (!canConvert)
        {
            lastCountTime = 0;
        }
        else
        {
            lastCountTime = output;
        }
        TapTipsLight.enabled = false;
        StartCoroutine(countDownForFifteen());
    }

    /// <summary>
    /// Countdowns for fifteen.
    /// </summary>
    /// <returns>The down for fifteen.</returns>
    IEnumerator countDownForFifteen()
    {
        while (true)
        {
            // Dividing the tick difference by the ticks per second gives the whole seconds since
            // the last claim.
            timespan = (System.DateTime.Now.Ticks - lastCountTime) / System.TimeSpan.TicksPerSecond;
            if (timespan >= 900)
            {
                // didFinishCountdown stops the reveal from running again every second while coins
                // wait to be claimed; delaySetActive clears it.
                if (!didFinishCountdown)
                {
                    didFinishCountdown = true;
                    anima.enabled = true;
                    getFreeCoins.SetActive(true);
                    FreeCoins.DOAnchorPosY(FreeCoins.anchoredPosition.y - 20, 0.5f);
                    nogoruJiGan.gameObject.SetActive(false);
                    TapTipsLight.enabled = true;
                }
            }
            else
            {
                // Converts the remaining seconds to mm:ss. For example, 300 s elapsed leaves 600,
                // shown as 10:00.
                timespan = 900 - timespan;
                long m = (timespan % 3600) / 60;
                long s = timespan % 60;
                nogoruJiGan.text = string.Format("{0:D2}:{1:D2}", m, s);

            }
            yield return new WaitForSeconds(1f);
        }
    }

    /// <summary>
    /// 领取金币
    /// </summary>
    public void getCoins()
    {
        // didClcikCoin blocks repeat taps during the two seconds until delaySetActive finishes.
        if (!didClcikCoin)
        {
            didClcikCoin = true;
            FreeCoins.DOAnchorPosY(FreeCoins.anchoredPosition.y + 20, 0.5f);
            StartCoroutine(delaySetActive());
        }
    }


    /// <summary>
    /// 领取金币后执行的动作
    /// </summary>
    /// <returns>The set active.</returns>
    IEnumerator delaySetActive()
    {
        yield return new WaitForSeconds(0.5f);
        lightAROUND.SetActive(false);
        anima.enabled = false;
        nogoruJiGan.gameObject.SetActive(true);
        // Saving the claim time restarts the 15-minute wait, and the saved value keeps it running
        // across app restarts.
        lastCountTime = System.DateTime.Now.Ticks;
        PlayerPrefs.SetString("fifteen_minutes_count", lastCountTime.ToString());
        MonoSingletion<PlayerDataSlot>.Instance.Money += 200;
        ZBTexasPoker.ZBTexasPokeGame.getInstance().sendUpdateMoneyForSlot(0, 200);
        GameObject canvas = GameObject.Find("Canvas");
        CanvasScript CS = canvas.GetComponent<CanvasScript>();
        CS.RewardAnimateLayer.SetActive(true);
        CS.RewardScript.GetNumber = 200;
        // The flags reset only after the reward display has shown for 1.5 s.
        yield return new WaitForSeconds(1.5f);
        didFinishCountdown = false;
        getFreeCoins.SetActive(false);
        didClcikCoin = false;
        TapTipsLight.enabled = false;


    }
}
