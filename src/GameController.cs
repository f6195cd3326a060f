/*
 * Runs one round of betting on 38 outcomes. Chips (MoveTrigger objects) are registered by
 * AddTrigger into the parallel lists AllTriggers and AllBetList. spin charges the player and
 * starts the wheel, and setting Result pays out through calculateMoney and flashes the winning
 * cell. Restart then credits the winnings and sends the chips away with DOTween animations.
 * AllBetList outlives a round because calculateMoney empties only AllTriggers, so repeat can
 * rebuild the bets; cleanNow keeps its own copy in AllBetListCopy. The static canTouchUI flag
 * gates input and is toggled here and by UISwitchManager page events.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;
using DG.Tweening;

public class GameController : MonoBehaviour
{
    public static GameController Instance
    {
        get
        {
            // Looked up by object name on first read and cached afterwards; if no object named
            // GameController carries this component, GetComponent is called on null and throws.
            if (mIns == null)
            {
                mIns = GameObject.Find("GameController").GetComponent<GameController>();
            }

            return mIns;
        }
    }
    private static GameController mIns;

    public MaskController maskController;
    public Camera mainCamera;
    public RectTransform MoveTriggerRect;
    public RectTransform canvasRect;
    public GameObject trigglePrefab;
    public GameObject zhuanpan;
    /// <summary>
    /// Shared input gate: spin and the message panels turn it off, dismissGameObject and Restart
    /// turn it on, and page events save and restore it.
    /// </summary>
    public static bool canTouchUI = true;
    public static bool AlreadySelectOne = false;

    public GameObject NotBetMessagePanel;
    public GameObject OutOfMoneyMessagePanel;

    /// <summary>
    /// Setting this property also relabels the clean button. CanClean, CleanOrRepeat and the round
    /// code write canRepeat directly, which changes the flag without touching the label.
    /// </summary>
    public bool CanRepeat
    {
        get
        {
            return canRepeat;
        }
        set
        {
            canRepeat = value;
            if (canRepeat)
            {
                cleanButtonTitle.text = Language.LanguageService.Instance.GetStringByKey("REPEAT", "REPEAT");
            }
            else
            {
                cleanButtonTitle.text = Language.LanguageService.Instance.GetStringByKey("CLEAN", "CLEAN");
            }
        }
    }
    private bool canRepeat = false;
    /// <summary>
    /// Mirror of CanRepeat: true shows the CLEAN label and false shows REPEAT, so the button text
    /// follows whichever property was set last.
    /// </summary>
    public bool CanClean
    {
        get
        {
            return canClean;
        }
        set
        {
            canClean = value;
            if (canClean)
            {
                cleanButtonTitle.text = Language.LanguageService.Instance.GetStringByKey("CLEAN", "CLEAN");
            }
            else
            {
                cleanButtonTitle.text = Language.LanguageService.Instance.GetStringByKey("REPEAT", "REPEAT");
            }
        }
    }
    private bool canClean = false;

    public GameObject winMoneyDisplayPrefab;
    public GameObject ResultAnimatePanel;
    public GameObject animatePrefab;

    public Text cleanButtonTitle;

    public RectTransform normalNumberWinLight;
    public Image[] allWinLight;
    public Image selectImage;

    /// <summary>
    /// Anchored positions where losing chips fly (FailPoint) and where new, rejected or cleared
    /// chips start from or return to (WinPoint).
    /// </summary>
    public Vector2 FailPoint = new Vector2(360, 500);
    public Vector2 WinPoint = new Vector2(0, -485);

    private int result = 0;
    public int Result
    {
        get
        {
            return result;
        }
        set
        {
            result = value;
            // calculateMoney reads the result field, so the field must be assigned before this
            // call.
            calculateMoney();
            OldNumberController.Instance.AddResultNumber(value);
            if (result <= 35)
            {
                // Cells 0 to 35 form a grid of three rows: the column is result / 3 and the row is
                // result % 3. For result 7 that gives column 2, row 1, so the light moves to (-340
                // + 115.38, -370 + 72.4) = (-224.62, -297.6).
                normalNumberWinLight.anchoredPosition = new Vector2(-340 + 57.69f * (result / 3), -370 + 72.4f * (result % 3));
                selectImage = allWinLight[0];
            }
            else
            {
                // Results above 35 use their own lights: 36 takes allWinLight[1] and 37 takes
                // allWinLight[2]. Index 0 is the movable light used for the grid.
                selectImage = allWinLight[result - 35];
            }
            Sequence seq = DOTween.Sequence();
            seq.Append(selectImage.DOFade(1, 0.5f));
            seq.Append(selectImage.DOFade(0, 0.5f));
            seq.Append(selectImage.DOFade(1, 0.5f));
            seq.Append(selectImage.DOFade(0, 0.5f));
            seq.Append(selectImage.DOFade(1, 0.5f));
            seq.Append(selectImage.DOFade(0, 0.5f));
            // The interval is prepended, so the flashing starts after a 5 second wait and then
            // blinks three times, one second per blink.
            seq.PrependInterval(5);
        }
    }
    public int MaxBet;

    public Text totalBetText;
    public long totalBet = 0;

    public Text totalWinText;
    public long totalWin = 0;

    public List<GameObject> animatePrefabsList = new List<GameObject>();
    public List<GameObject> lostTriggers = new List<GameObject>();
    public List<GameObject> winTriggers = new List<GameObject>();
    public List<long> winMoneyDisplayList = new List<long>();

    public List<GameObject> AllTriggersToBeRemove = new List<GameObject>();
    public List<BetInfo> AllBetListCopy = new List<BetInfo>();
    public List<BetInfo> AllBetList = new List<BetInfo>();
    public List<GameObject> AllTriggers = new List<GameObject>();

    void Start()
    {
        // originAbility starts true, so a page closing before any page has opened still re-enables
        // touch.
        originAbility = true;
        canTouchUI = true;
        UISwitchManager.Instance.OnPageAppear += DisableTouch;
        UISwitchManager.Instance.OnPageDisAppear += EnableUI;

        cleanButtonTitle.text = Language.LanguageService.Instance.GetStringByKey("REPEAT", "REPEAT");
    }

    void OnDestroy()
    {
        UISwitchManager.Instance.OnPageAppear -= DisableTouch;
        UISwitchManager.Instance.OnPageDisAppear -= EnableUI;
    }

    public long TotalBet
    {
        get
        {
            return totalBet;
        }
        set
        {
            totalBet = value;

            // Any negative value is stored as zero.
            if (value <= 0)
            {
                totalBet = 0;
            }

            if (totalBetText != null)
            {
                float moneyText = 0;
                string moneyUnit = string.Empty;

                // Integer division picks the unit: 2500 / 1000 is 2, so 2500 shows as 2.5k.
                // Likewise 1500000 shows as 1.5m and 999 shows as 999.
                if (totalBet / 1000000 > 0)
                {
                    moneyText = totalBet / 1000000.0f;
                    moneyUnit = "m";
                }
                else if (totalBet / 1000 > 0)
                {
                    moneyText = totalBet / 1000.0f;
                    moneyUnit = "k";
                }
                else
                {
                    moneyText = totalBet;
                    moneyUnit = string.Empty;
                }

                totalBetText.text = moneyText.ToString() + moneyUnit;
            }

        }
    }
    public long TotalWin
    {
        get
        {
            return totalWin;
        }
        set
        {
            totalWin = value;

            float moneyText = 0;
            string moneyUnit = string.Empty;
            // Same formatting as TotalBet, but without the null check on the label and without
            // clamping negatives.
            if (value / 1000000 > 0)
            {
                moneyText = value / 1000000.0f;
                moneyUnit = "m";
            }
            else if (value / 1000 > 0)
            {
                moneyText = value / 1000.0f;
                moneyUnit = "k";
            }
            else
            {
                moneyText = value;
                moneyUnit = string.Empty;
            }

            totalWinText.text = moneyText.ToString() + moneyUnit;
        }
    }

    public void AddTrigger(GameObject go, MoveTrigger mt)
    {
        //开始新一轮玩之钱 
        if (AllTriggers.Count == 0 && AllBetList.Count != 0)
        {
            // Empty AllTriggers with a non-empty AllBetList means calculateMoney has settled the
            // last round. The first chip placed afterwards therefore drops the old bets and zeroes
            // both totals.
            AllBetList.Clear();
            if (mt.TouchByUser)
            {
                CanClean = true;
                canRepeat = false;
            }

            TotalBet = 0;
            if (TotalWin != 0)
                TotalWin = 0;
        }

        // A chip already counted is within the limits as it stands; only a new one is checked.
        if (mt.DidAddIntoGame || TotalBet + mt.ThisBet <= MaxBet && TotalBet + mt.ThisBet <= PlayerDataSlot.Instance.Money)
        {
            // A chip worth zero is never counted; it slides back to WinPoint and is destroyed when
            // the 1 second tween completes.
            if (mt.ThisBet == 0)
            {
                mt.enabled = false;
                //传回原位
                go.GetComponent<RectTransform>().DOAnchorPos(WinPoint, 1.0f).OnComplete(() =>
                {
                    Destroy(go);
                });

                return;
            }
            // A chip already in play skips this block, so each chip is counted at most once until
            // RemoveTrigger clears its flag.
            if (!mt.DidAddIntoGame)
            {
                // AllTriggers and AllBetList are appended together, so index i in one matches
                // index i in the other; cleanNow and calculateMoney rely on that pairing.
                AllTriggers.Add(go);
                TotalBet += mt.ThisBet;
                //add bet to list;
                AllBetList.Add(mt.betInfo);

                mt.DidAddIntoGame = true;

                if (mt.TouchByUser)
                {
                    CanClean = true;
                    canRepeat = false;
                }
            }
        }
        else
        {
            // A new chip that would push the total past MaxBet or past the player's Money is
            // disabled, sent back to WinPoint, and then destroyed.
            mt.enabled = false;
            //传回原位
            go.GetComponent<RectTransform>().DOAnchorPos(WinPoint, 1.0f).OnComplete(() =>
            {
                Destroy(go);
            });
        }
    }

    public void RemoveTrigger(GameObject go, MoveTrigger mt)
    {
        // Undoes AddTrigger's bookkeeping and clears DidAddIntoGame, so a later AddTrigger counts
        // the chip again.
        AllTriggers.Remove(go);
        TotalBet -= mt.ThisBet;
        AllBetList.Remove(mt.betInfo);

        mt.DidAddIntoGame = false;
    }

    //马上开始转马上开始转
    public void spin()
    {
        // Every path leaves canTouchUI false. A missing bet or too little Money shows a panel
        // whose dismiss button restores it, and a real spin waits for Restart.
        if (AllTriggers.Count > 0)
        {
            if (PlayerDataSlot.Instance.Money < TotalBet)
            {
                OutOfMoneyMessagePanel.SetActive(true);
                canTouchUI = false;
                return;
            }
            zhuanpan.SetActive(true);
            TotalWin = 0;//抚平之前的赢钱

            // The stake is taken at spin time; winnings come back only in Restart, after Result
            // has been set.
            PlayerDataSlot.Instance.Money -= TotalBet;
            maskController.DisMissAllGreen();
        }
        else
        {
            NotBetMessagePanel.SetActive(true);
            canTouchUI = false; return;
        }

        canTouchUI = false;
    }

    //恢复上一轮下注
    public void repeat()
    {
        // Rebuilds the last bets as new chips. AllBetList is used when it still holds the settled
        // round; otherwise AllBetListCopy, which cleanNow filled, is used. After a round with 3
        // bets, for example, 3 chips are spawned.
        TotalBet = 0;
        int mun = 0;
        if (AllBetList.Count == 0)
        {
            mun = AllBetListCopy.Count;
        }
        else
        {
            mun = AllBetList.Count;
        }

        BetInfo[] AllBet = new BetInfo[mun];
        if (AllBetList.Count == 0)
        {
            AllBetListCopy.CopyTo(AllBet);
            // The chosen list is emptied once it has been copied, so both the list and TotalBet
            // start from zero before the chips arrive.
            AllBetListCopy.Clear();
        }
        else
        {
            AllBetList.CopyTo(AllBet);
            AllBetList.Clear();
        }

        //add trigger to game//
        foreach (var bet in AllBet)
        {
            //add tigger
            GameObject go = Instantiate(trigglePrefab);
            go.transform.SetParent(MoveTriggerRect.gameObject.transform);
            MoveTrigger mt = go.GetComponent<MoveTrigger>();
            mt.ThisBet = bet.betMoney;
            mt.betInfo = bet;
            mt.beenTouch = false;
            mt.didOutAera = true;
            mt.TouchByUser = false;
            mt.betImage = bet.betImage;
            // The collider and script stay off while the chip flies from WinPoint to its saved
            // lastPosition, and are turned back on only when the 0.5 second move completes.
            mt.cc2d.enabled = false;
            mt.enabled = false;

            go.GetComponent<RectTransform>().anchoredPosition = WinPoint;
            go.GetComponent<RectTransform>().localScale = Vector3.one;
            go.GetComponent<RectTransform>().DOLocalMove(bet.lastPosition, 0.5f).OnComplete(() =>
            {

                mt.enabled = true;
                mt.cc2d.enabled = true;
                mt.showGraphic();
            });

        }

        // afterRepeat flips the button to CLEAN after 0.7 s, just after the 0.5 s flights end.
        StartCoroutine(afterRepeat());
    }

    //清除所有下注
    public void cleanNow()
    {
        // Saves the current bets to AllBetListCopy so repeat can restore them. This relies on
        // AllBetList and AllTriggers having matching lengths and order.
        AllBetListCopy.Clear();
        int mun = AllTriggers.Count;
        for (int i = 0; i < mun; i++)
        {
            AllBetListCopy.Add(AllBetList[i]);
            AllTriggersToBeRemove.Add(AllTriggers[i]);
            MoveTrigger mt = AllTriggers[i].GetComponent<MoveTrigger>();
            mt.cc2d.enabled = false;
            // Chips glide to WinPoint in 0.5 s; afterClean waits 0.7 s so they are destroyed only
            // after arriving.
            AllTriggers[i].GetComponent<RectTransform>().DOAnchorPos(WinPoint, 0.5f);
        }

        //step2
        StartCoroutine(afterClean());
    }

    IEnumerator afterClean()
    {
        yield return new WaitForSeconds(0.7f);

        //clean objs
        int mun = AllTriggersToBeRemove.Count;
        for (int i = 0; i < mun; i++)
        {
            Destroy(AllTriggersToBeRemove[i]);
        }
        AllTriggersToBeRemove.Clear();
        AllBetList.Clear();
        AllTriggers.Clear();

        TotalBet = 0;
        MaskUI.Instance.dismissAllGreenMask();

        //resetButtonState
        CanClean = false;
        // CanClean = false already shows REPEAT; canRepeat is set directly so the next
        // CleanOrRepeat takes the repeat branch.
        canRepeat = true;
    }

    IEnumerator afterRepeat()
    {
        yield return new WaitForSeconds(0.7f);
        CanClean = true;
        canRepeat = false;
    }

    //清理betBoard内容
    public void cleanBet()
    {
        // Empties only AllBetList; the chips in AllTriggers and TotalBet are left as they are.
        AllBetList.Clear();
    }

    //如果能清楚点击清除
    public void CleanOrRepeat()
    {
        // The flags are written directly here, so the label does not change until afterClean or
        // afterRepeat sets the matching property.
        if (canClean)
        {
            canClean = false;
            cleanNow();
            if (TotalWin != 0)
                TotalWin = 0;
        }
        else if (canRepeat)
        {
            canRepeat = false;
            repeat();
            if (TotalWin != 0)
                TotalWin = 0;
        }
    }


    private void calculateMoney()
    {
        // Each bet is paid against result through MoneyCanGetFromNumber, and index i of AllBetList
        // is paired with AllTriggers[i]; a zero payout marks that chip lost. For bets paying 0,
        // 700 and 0, money is 700, two chips go to lostTriggers, and one goes to winTriggers with
        // 700 in winMoneyDisplayList.
        long money = 0;
        lostTriggers.Clear();
        winTriggers.Clear();
        winMoneyDisplayList.Clear();

        for (int i = 0; i < AllBetList.Count; i++)
        {
            long moneyCanget = AllBetList[i].MoneyCanGetFromNumber(result);
            money += moneyCanget;
            if (moneyCanget == 0)
            {
                lostTriggers.Add(AllTriggers[i]);
            }
            else
            {
                winTriggers.Add(AllTriggers[i]);
                winMoneyDisplayList.Add(moneyCanget);
            }
        }

        // Only AllTriggers is emptied, so AllBetList still describes this round for repeat, and
        // AddTrigger then sees the round as finished.
        AllTriggers.Clear();
        TotalWin = money;
    }

    //公布完胜负之后清除所有人的下注内容
    public void Restart()
    {
        // Credits the win computed by calculateMoney, so Restart must follow setting Result or it
        // pays whatever TotalWin last held.
        PlayerDataSlot.Instance.Money += TotalWin;

        CanClean = false;
        canRepeat = true;
        canTouchUI = true;
        // Experience is granted from the round's stake, read from the totalBet field.
        PlayerDataSlot.Instance.AddEXForCasino(totalBet);
        AnimateLostTrigger();
        if (TotalWin > 0)
        {
            AnimateWinTrigger();
        }
    }

    void AnimateLostTrigger()
    {
        // Each lost chip waits 1.5 s, glides to FailPoint over 2 s, and is destroyed when its
        // sequence completes.
        for (int i = 0; i < lostTriggers.Count; i++)
        {
            GameObject go = lostTriggers[i];
            MoveTrigger mt = go.GetComponent<MoveTrigger>();
            mt.cc2d.enabled = false;
            RectTransform rt = go.GetComponent<RectTransform>();
            Sequence seq = DOTween.Sequence();
            seq.Append(rt.DOAnchorPos(FailPoint, 2.0f)).OnComplete(() =>
            {
                Destroy(go);
            });
            seq.PrependInterval(1.5f);
        }

        lostTriggers.Clear();
    }

    void AnimateWinTrigger()
    {
        // Winning chip i is destroyed at 1.55 + 0.05 * i seconds. Meanwhile 15 pieces drop from y
        // 665 into a stack at originY + 0, 3, ..., 42, each starting 0.05 s after the one before.
        for (int i = 0; i < winTriggers.Count; i++)
        {
            GameObject go = winTriggers[i];
            MoveTrigger mt = go.GetComponent<MoveTrigger>();
            mt.cc2d.enabled = false;
            RectTransform rt = go.GetComponent<RectTransform>();
            float originX = rt.anchoredPosition.x;
            float originY = rt.anchoredPosition.y;
            Destroy(go, 1.55f + 0.05f * i);

            for (int n = 0; n < 15; n++)
            {
                GameObject anmate = Instantiate(animatePrefab);
                anmate.transform.SetParent(ResultAnimatePanel.transform, false);
                anmate.transform.localScale = Vector3.one;
                anmate.GetComponent<RectTransform>().anchoredPosition = new Vector2(originX, 665);
                Sequence seq2 = DOTween.Sequence();
                seq2.Append(anmate.GetComponent<RectTransform>().DOAnchorPos(new Vector2(originX, originY + n * 3), 0.5f));
                seq2.PrependInterval(1.55f + 0.05f * n);
                animatePrefabsList.Add(anmate);

                // After the last piece, a board showing this chip's payout from
                // winMoneyDisplayList[i] drops to originY + 75, and one removal pass is scheduled
                // per winning chip.
                if (n == 14)
                {
                    GameObject moneyBoard = Instantiate(winMoneyDisplayPrefab);
                    moneyBoard.transform.SetParent(ResultAnimatePanel.transform, false);
                    moneyBoard.transform.localScale = Vector3.one;
                    moneyBoard.GetComponent<RectTransform>().anchoredPosition = new Vector2(originX, 665);
                    moneyBoard.GetComponent<WinMoneyBoard>().rewardDisplay.text = winMoneyDisplayList[i].ToString();
                    animatePrefabsList.Add(moneyBoard);

                    Sequence seq3 = DOTween.Sequence();
                    seq3.Append(moneyBoard.GetComponent<RectTransform>().DOAnchorPos(new Vector2(originX, originY + 75), 0.5f));
                    seq3.PrependInterval(1.55f + 0.05f * n);

                    StartCoroutine(removeResultAnimate());
                }
            }
        }

        winTriggers.Clear();
    }

    public void AnimateWinResult()
    {
        StartCoroutine(showResultAnimate());
    }

    IEnumerator showResultAnimate()
    {
        yield return new WaitForSeconds(0.5f);
        float originX = 0, originY = 0;
        // Grid cells use the same column and row split as Result, but on a different layout.
        // Result 7 gives x = 28.5 + 2 * 57.7 = 143.9 and y = 39.5 + 1 * 73.5 = 113. Results 36 and
        // 37 have fixed spots, and any other value leaves both coordinates at zero.
        if (result <= 35)
        {
            originX = 28.5f + (result / 3) * 57.7f;
            originY = 39.5f + (result % 3) * 73.5f;
        }
        else if (result == 36)
        {
            originX = -28.2f;
            originY = 57.7f;
        }
        else if (result == 37)
        {
            originX = -28.2f;
            originY = 161.3f;
        }
        for (int n = 0; n < 15; n++) 
        {              
            GameObject anmate = Instantiate(animatePrefab);
            anmate.transform.SetParent(ResultAnimatePanel.transform, false);
            anmate.transform.localScale = Vector3.one;
            anmate.GetComponent<RectTransform>().anchoredPosition = new Vector3(originX, 665, 0);
            Sequence seq2 = DOTween.Sequence();
            seq2.Append(anmate.GetComponent<RectTransform>().DOAnchorPos(new Vector2(originX, originY + n * 3), 0.5f));
            seq2.PrependInterval(0.1f + 0.05f * n);
            animatePrefabsList.Add(anmate);

            if (n == 14)
            {
                // Started when the last piece is queued, so 3.5 s later it sweeps every piece in
                // animatePrefabsList, including boards from AnimateWinTrigger.
                StartCoroutine(removeResultAnimate());
            }
        }
    }

    IEnumerator removeResultAnimate()
    {
        yield return new WaitForSeconds(3.5f);
        // The count is taken after the wait. Each piece then moves to (-183, -240) over 0.8 s
        // after a 0.1 s pause and is destroyed after 1 s. The list is cleared at the last index,
        // so an empty list is left untouched.
        int mun = animatePrefabsList.Count;
        for (int i = 0; i < mun; i++)
        {
            GameObject go = animatePrefabsList[i];           
            Sequence seq2 = DOTween.Sequence();
            seq2.Append(go.GetComponent<RectTransform>().DOAnchorPos(new Vector2(-183.0f, -240.0f), 0.8f));
            seq2.PrependInterval(0.1f);
            Destroy(go, 1);
            if (i == animatePrefabsList.Count - 1)
            {
                animatePrefabsList.Clear();
            }
        }
    }

    //close object button
    public void dismissGameObject(GameObject go)
    {
        // Closing the out-of-money or no-bet panel is what reopens input after spin turned it off.
        canTouchUI = true;
        go.SetActive(false);
    }

    //goto store
    public void openStore(GameObject go)
    {
        go.SetActive(false);
    }

    public void watchVideo(GameObject go)
    {
        go.SetActive(false);
    }

    /// <summary>
    /// Input state saved when a page appears and read back by EnableUI.
    /// </summary>
    bool originAbility;
    public void DisableTouch()
    {
        originAbility = canTouchUI;
        canTouchUI = false;
    }
    /// <summary>
    /// Touch comes back only if it was on when the page appeared, so a spinning wheel stays closed
    /// to bets.
    /// </summary>
    public void EnableUI()
    {
        if (originAbility)
        {
            canTouchUI = true;
        }
    }
}
