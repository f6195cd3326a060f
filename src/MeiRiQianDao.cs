/*
 * Runs a daily sign-in panel. On start it reads the last open time and the streak from
 * PlayerPrefs, updates the consecutive-day count and marks the earlier days of the streak as
 * claimed. Sign grants the coins for the current streak day once per calendar date and records
 * that date. It then shrinks the reward panel and grows the sale panel. ShowResult pops a result
 * panel that hides itself after a second.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Text;
using DG.Tweening;

public class MeiRiQianDao : MonoBehaviour
{

    public Image graphic;
    public GameObject ResultPanel;
    public Text coinsText;
    public Image Result;
    public Button HideResultBtn;
    public UnityEngine.UI.Gradient[] gradients;
    public ScrollRect sr;
    public Image[] images;
    public Image[] gous;
    /// <summary>
    /// Ticks of the last open, read from the MeiRiQianDao key and rewritten on every start.
    /// </summary>
    private long lastCountTime;
    /// <summary>
    /// Consecutive-day count: it rises by one per next-day open up to 7, then wraps to 1. Day n
    /// uses index n-1 of images, gous, gradients and addCoins.
    /// </summary>
    private int ContinueSignCount;
    public Sprite CheckImage, UnCheckImage, CheckCoinImage, UnCheckCoinImage;

    /// <summary>
    /// Coins per streak day, indexed by ContinueSignCount - 1, so a seven-day streak reads index 6.
    /// </summary>
    public int[] addCoins;
    /// <summary>
    /// Set when the clock reads earlier than the stored open time; Sign then grants nothing.
    /// </summary>
    private bool fakeTime;
    public Transform dailyRewardPanel, OnsalePanel;
    private bool didSign;

    public Text countDown;
    void Start()
    {
        fakeTime = false;
        // Today's reward is claimed once: the claim's date is kept.
        didSign = PlayerPrefs.GetString("MeiRiQianDaoClaim", string.Empty) == DateTime.Now.ToString("MM/dd/yyyy");
        string lastCountTimeStr = PlayerPrefs.GetString("MeiRiQianDao", string.Empty);
        ContinueSignCount = PlayerPrefs.GetInt("LianxuDengLu", 0);
        long lastLong;
        // A missing or unparsable value leaves lastCountTime at 0, a date far in the past, so
        // setLianxuDenglu resets the streak to 1.
        bool success = long.TryParse(lastCountTimeStr, out lastLong);
        if (!success)
        {
            lastCountTime = 0;
        }
        else
        {
            lastCountTime = lastLong;
        }
        setLianxuDenglu();
        setCheck();
    }

    private void setLianxuDenglu()
    {
        // Elapsed seconds, since ticks are 100 ns units; this is negative only when the clock now
        // reads earlier than the stored time.
        long timespan = (DateTime.Now.Ticks - lastCountTime) / 10000000;
        //测试代码  防作弊代码
        if (timespan < 0) {
            fakeTime = true;
            timespan = 233333;
        }
        // Calendar days since the last recorded open: another open the same day keeps the streak,
        // the next day advances it, and a longer gap starts it again.
        long days = fakeTime ? 2 : (DateTime.Today - new DateTime(lastCountTime).Date).Days;
        // Example: a last open yesterday at 23:50 and an open now at 00:10 give days 1, although
        // only 20 minutes passed. With fakeTime, days is forced to 2, so the streak resets.
        if (days <= 1)
        {
            if (days == 1 && ContinueSignCount <= 6)
            {
                ContinueSignCount++;
            }
            else if (days == 1) {
                ContinueSignCount = 1;
            }
            // Days 5 to 7 sit at the far end of the strip, so it is scrolled fully right.
            if (ContinueSignCount > 4)
            {
                sr.horizontalNormalizedPosition = 1f;
            }
            PlayerPrefs.SetInt("LianxuDengLu", ContinueSignCount);
            PlayerPrefs.Save();
        }
        else
        {
            PlayerPrefs.SetInt("LianxuDengLu", 1);
            ContinueSignCount = 1;
            PlayerPrefs.Save();
        }
        // The stored time is refreshed on every open, not only on sign-in, so the days are
        // counted from the latest open.
        lastCountTime = DateTime.Now.Ticks;
        PlayerPrefs.SetString("MeiRiQianDao", lastCountTime.ToString());
        PlayerPrefs.Save();
    }

    private void setCheck()
    {
        // Marks only the days before the current one; the current day's slot is marked by Sign.
        // Example: a streak of 3 sets indices 0 and 1.
        for (int i = 0, count = ContinueSignCount - 1; i < count; i++)
        {
            images[i].sprite = CheckImage;
            gous[i].sprite = CheckCoinImage;
            gradients[i].enabled=true;
        }
    }

    public void Sign()
    {
        // Guards against paying twice, when the button is pressed again during the panel animation
        // or the panel is opened again the same day.
        if (didSign)
        {
            return;
        }
        didSign = true;
        // Clamped so a streak of 0 still maps to the first day's slot.
        int i = ContinueSignCount - 1;
        if (i < 0)
        {
            i = 0;
        }
        // With a rolled-back clock, no coins are added and no claim date is saved, but the panels
        // still animate.
        if (!fakeTime)
        {
            images[i].sprite = CheckImage;
            gous[i].sprite = CheckCoinImage;
            gradients[i].enabled = true;
            PlayerDataSlot.Instance.Money += addCoins[i];
            PlayerPrefs.SetString("MeiRiQianDaoClaim", DateTime.Now.ToString("MM/dd/yyyy"));
            PlayerPrefs.Save();
        }
        // The reward panel shrinks after 1.5 s and the sale panel grows in just after it finishes,
        // at about 2 s.
        dailyRewardPanel.DOScale(Vector3.zero, 0.5f).SetDelay(1.5f);
        OnsalePanel.DOScale(Vector3.one, 0.5f).SetDelay(2f + 0.01f).OnComplete(() =>
          {

          });
        ShowResult();
    }

    public void hideview()
    {
        graphic.DOFade(0f, 0.5f).OnComplete(() =>
        {
            Destroy(gameObject);
        });
    

    }

    private void ShowResult()
    {
        ResultPanel.SetActive(true);
        var controller = ResultPanel.GetComponent<RewardAnimationController>();
        // Builds "+N" from the current day's coins, e.g. "+100".
        StringBuilder info=new StringBuilder();
        info.Append("+");
        info.Append(addCoins[ContinueSignCount - 1].ToString());
        controller.NumberText.text =info.ToString();
        StartCoroutine(delayHideResult());
    }
    IEnumerator delayHideResult()
    {
        yield return new WaitForSeconds(1f);
        HideResult();
    }
    private void HideResult()
    {
        HideResultBtn.enabled = false;
        Sequence seq = DOTween.Sequence();
        seq.Append(Result.transform.DOScale(Vector3.one, 0.2f)).SetEase(Ease.InBack).OnComplete(() =>
         {
             ResultPanel.SetActive(false);
         });
        seq.Play();
    }
    public void HandlyHideResult()
    {
        HideResult();
    }

    /// <summary>
    /// Shows the time left until midnight. Example: at 18:30:15, 66615 s have passed, 19785 s
    /// remain, and the text is 05:29:45.
    /// </summary>
    IEnumerator countDownDay()
    {
        while (true)
        {
            var timespan = (DateTime.Now.Ticks - DateTime.Today.Ticks) / 10000000;
            timespan = 24 * 3600 - timespan;
            var Hour = timespan / 3600;
            var Minute = (timespan % 3600) / 60;
            var Second = timespan % 60;
            countDown.text = string.Format("{0:D2}:{1:D2}:{2:D2}", Hour, Minute, Second);
            yield return (1f);
        }
    }
}
