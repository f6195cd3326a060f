/*
 * Runs the mega bonus: a free gift every two hours, and a bonus wheel after five gifts. Start
 * loads the gift count and the last gift time from PlayerPrefs and starts a loop that runs once
 * per second. While the two hours run, the loop shows h:mm:ss. Once they pass, it enables the
 * claim button, or, when five gifts are counted, opens the wheel panel and resets the count and
 * the timer. getFreeGift advances the count, lights the progress marks and, below five, restarts
 * the timer and pays the small bonus.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

public class MegeBonusCountDown : MonoBehaviour
{
    public GameObject RewardObject;
    public RewardAnimationController RewardScript;
    public GameObject rotateCoin;
    public MageBonusCoins magebonusCoin;
    public Text countDown;
    public GameObject bigBonusPanel;
    public GameObject getMoneyButton;
    public GameObject getMoneyButtonBackground;
    private long timespan;
    private long lastGiftTime;
    public int countToGetBigBonus;
    public GameObject[] ProcessImages;
    public Sprite lightImage;
    private const string ProcessFinishCkeck = "home/megaBonus/magebonus_gou_1";
    private const string ProcessUnfinishCheck = "home/megaBonus/magebonus_gou_2";

    private const string LastUnfinishImage = "home/megaBonus/magebonus_5";
    private const string LastfinishImage = "home/megaBonus/magebonus_finished_5";

    private bool nowCanGetSmallBonus;
    public GameObject filpCoinPrefab;
    public GameObject MainUI;

    void Start()
    {
        getMoneyButtonBackground.SetActive(false);
        // The key is written when absent, so the count starts at 0 on the first run.
        if (!PlayerPrefs.HasKey("CountTimeForMegaBouns"))
        {
            PlayerPrefs.SetInt("CountTimeForMegaBouns", 0);
        }
        countToGetBigBonus = PlayerPrefs.GetInt("CountTimeForMegaBouns", 0);

        setProcessImages(countToGetBigBonus);
        string savedLastCountTime = PlayerPrefs.GetString("g_gift_lasttime", string.Empty);
        long output;
        bool canConvert = long.TryParse(savedLastCountTime, out output);
        // A missing time counts as tick 0, so the first gift is available at once.
        if (!canConvert)
        {
            lastGiftTime = 0;
        }
        else
        {
            lastGiftTime = output;
        }
        StartCoroutine(countDonwFreeGift());
    }

    IEnumerator countDonwFreeGift()
    {
        while (true)
        {
            timespan = (System.DateTime.Now.Ticks - lastGiftTime) / System.TimeSpan.TicksPerSecond;

            if (timespan >= 2 * 3600)
            {
                //              展示一个红色的，能点击的按钮
                countDown.text = "0:00:00";
                countDown.gameObject.SetActive(false);
                // Five gifts turn the next expired timer into the wheel. showMegaBonusZhuanpan
                // resets the timer, so this branch runs once per cycle.
                if (countToGetBigBonus == 5)
                {
                    showMegaBonusZhuanpan();
                    nowCanGetSmallBonus = false;
                }
                else
                {
                    // nowCanGetSmallBonus stops the button from being enabled again every second,
                    // and it is also the flag that getFreeGift checks.
                    if (!nowCanGetSmallBonus)
                    {
                        getMoneyButtonBackground.SetActive(true);
                        nowCanGetSmallBonus = true;
                    }
                }
            }
            else
            {
                // Converts the remaining seconds to h:mm:ss. For example, 7000 s elapsed leaves
                // 200, shown as 00:03:20.
                timespan = 2 * 3600 - timespan;

                long h = timespan / 3600;
                long m = (timespan % 3600) / 60;
                long s = timespan % 60;
                countDown.text = string.Format("{0:D2}:{1:D2}:{2:D2}", h, m, s);
                if (!countDown.gameObject.activeSelf)
                {
                    countDown.gameObject.SetActive(true);
                }
                // Clearing the flag here blocks claims while the timer is running.
                nowCanGetSmallBonus = false;
 
            }


            yield return new WaitForSeconds(1f);
        }
    }



    /// <summary>
    /// 获取一个免费的magebonus礼物
    /// </summary>
	public void getFreeGift()
	{
        // Claims are accepted only after the loop has set the flag, so taps before the timer
        // expires do nothing.
        if (nowCanGetSmallBonus)
        {
            countToGetBigBonus++;
            setProcessImages(countToGetBigBonus);
            getMoneyButtonBackground.SetActive(false);
            PlayerPrefs.SetInt("CountTimeForMegaBouns", countToGetBigBonus);
            // On the fifth gift the timer is not restarted and nothing is paid. Because the timer
            // is still expired, the next pass of the loop opens the wheel.
            if (countToGetBigBonus != 5)
            {
                lastGiftTime = System.DateTime.Now.Ticks;
                PlayerPrefs.SetString("g_gift_lasttime", lastGiftTime.ToString());
                getSmallBonus();
            }
        }

	}
    
    private void getSmallBonus()
    {
      
        // The flag is still true at this point, because only the loop clears it.
        if (nowCanGetSmallBonus)
        {
            long money = MonoSingletion<PlayerDataSlot>.Instance.Money;

            money += MonoSingletion<PlayerDataSlot>.Instance.MegaBonus();
            MonoSingletion<PlayerDataSlot>.Instance.Money = money;
            ZBTexasPoker.ZBTexasPokeGame.getInstance().sendUpdateMoneyForSlot(0, MonoSingletion<PlayerDataSlot>.Instance.MegaBonus());

            // MegaBonus() is called three times, so the amounts sent and shown match the amount added
            // only if it returns the same value each time.
            RewardScript.GetNumber = MonoSingletion<PlayerDataSlot>.Instance.MegaBonus();
            RewardObject.SetActive(true);
        }
    }
 


    /// <summary>
    /// Resetting the count and the time here starts the next two-hour cycle with no marks lit.
    /// </summary>
    public void showMegaBonusZhuanpan()
    {
        countToGetBigBonus = 0;
        lastGiftTime = System.DateTime.Now.Ticks;
        PlayerPrefs.SetString("g_gift_lasttime", lastGiftTime.ToString());
        PlayerPrefs.SetInt("CountTimeForMegaBouns", countToGetBigBonus);
        setProcessImages(0);
        bigBonusPanel.SetActive(true);

    }

    /// <summary>
    /// Marks 0 to process-1 are shown and the rest, up to index 4, are hidden. process must be
    /// between 0 and 5, and ProcessImages needs at least five entries.
    /// </summary>
    private void setProcessImages(int process)
    {
        for (int i = 0; i < process; i++)
        {
            GameObject checkUI = ProcessImages[i];
            checkUI.SetActive(true);
        }
        for (int i = process; i < 5; i++)
        {
            GameObject checkUI = ProcessImages[i];
            checkUI.SetActive(false);
        }
    }

    /// <summary>
    /// Runs callback after dTime seconds of scaled time.
    /// </summary>
    IEnumerator DelayAction(float dTime, System.Action callback)
    {
        yield return new WaitForSeconds(dTime);
        callback();
    }

    private void GenerateFilpCoinAtOnce()
    {
        float randomOffset = 120;
        float threshold = 10;
        for (int i = 0; i < 17; i++)
        {
            GameObject coin = GameObject.Instantiate<GameObject>(filpCoinPrefab);
            coin.transform.SetParent(MainUI.transform, false);
            coin.transform.localScale = Vector3.zero;
            float offsetX = UnityEngine.Random.Range(-424 - randomOffset, -424 + randomOffset);
            // Redraws the offset until it lies at least 10 units from the centre, within the ±120
            // range, so each coin visibly moves away from its start point.
            while (offsetX > -424 - threshold && offsetX < -424 + threshold)
            {
                offsetX = UnityEngine.Random.Range(-424 - randomOffset, -424 + randomOffset);
            }
            float offsetY = UnityEngine.Random.Range(-120 - randomOffset, -120 + randomOffset);
            while (offsetY > -120 - threshold && offsetY < -120 + threshold)
            {
                offsetY = UnityEngine.Random.Range(-120 - randomOffset, -120 + randomOffset);
            }
            coin.transform.localPosition = new Vector3(-424, -120, 0);
            coin.transform.DOScale(new Vector3(0.8f, 0.8f, 0), 0.75f);
            var sequence = DOTween.Sequence();
            sequence.Append(coin.transform.DOLocalMove(new Vector3(offsetX, offsetY, 00), 0.5f));
            // The second move pushes each coin 10% further out from the centre. For example, an
            // offset of -500 goes to -424 + (-76 × 1.1) = -507.6.
            sequence.Append(coin.transform.DOLocalMove(new Vector3(-424 + (offsetX + 424) * 1.1f, -120 + (offsetY + 120) * 1.1f, 0), 0.5f));
            sequence.Append(coin.GetComponent<RectTransform>().DOAnchorPos(new Vector3(173.9f, -45, 0), 0.6f));
            // The 1.62 s lifetime covers the 0.5 + 0.5 + 0.6 s of moves.
            GameObject.Destroy(coin, 1.62f);
        }
    }

    private void GenerateFilpCoin()
    {
        for (int i = 0; i < 11; i++)
        {
            // Start delays from 0.1 to 1.1 s stagger the 11 coins.
            var seconds = 0.1f + i * 0.1f;

            GameObject coin = GameObject.Instantiate<GameObject>(filpCoinPrefab);
            coin.transform.SetParent(MainUI.transform, false);
            coin.transform.localScale = Vector3.one;
            coin.GetComponent<RectTransform>().anchoredPosition = new Vector2(275, -490);
            var sequence = DOTween.Sequence();
            // Unscaled time lets the coins fly even when timeScale is 0, and each coin is
            // destroyed when its move completes.
            sequence.SetUpdate(true);
            sequence.PrependInterval(seconds);
            sequence.Append(coin.GetComponent<RectTransform>().DOAnchorPos(new Vector2(173.9f, -45), 0.6f))
                  .OnComplete(
                                  () =>
                                  {
                                      GameObject.Destroy(coin);
                                  }
                              );
        }
    }


    IEnumerator stopInvoke()
    {
        // After 2.5 s, this cancels every Invoke that is pending on this component.
        yield return new WaitForSeconds(0.001f * 2500);
        this.CancelInvoke();
    }
}
