/*
 * Runs the daily sign-in dialog. setup builds seven day items once, checks off the days already
 * signed from the stored streak, lights the current day and scrolls the row toward it. The sign
 * button records today's date and the new streak in PlayerPrefs and pays the reward for the lit
 * day. setup must run first because it sets currentDay, which the reward lookup reads.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using ZBTexasPoker;

/**
 * Sign dialog for Daily Bonus.
 */

public class SignDialog : MonoBehaviour
{

    public GameObject content;
    public SignItem signItemPrefab;

    public Text signText;
    public Image signImg;
    public Material grayMat;
    public Material normalMat;

    /// <summary>
    /// Holds one reward per day index 0 to 6; SignItem reads the same array for its labels.
    /// </summary>
    public static long[] signAwardArray = new long[] { 1000, 3000, 5000, 7000, 9000, 10000, 15000 };

    public static string SIGN_AWARD = "SignAward";
    public static string SIGN_DAYS = "SignDays";

    [HideInInspector]
    public bool isContinuously;
    [HideInInspector]
    public bool isSameDay;

    private int currentDay;

    private bool isSignItemsInit = false;

    private SignItem[] signItems = new SignItem[7];

    void Start()
    {

    }

    void initSignItems()
    {
        // The flag keeps repeated setup calls from instantiating a second set of items.
        if (isSignItemsInit)
            return;
        isSignItemsInit = true;

        for (int i = 0; i < 7; i++)
        {
            SignItem item = GameObject.Instantiate(signItemPrefab);
            item.setup(i);
            item.transform.SetParent(content.transform, false);
            signItems[i] = item;
        }
    }

    public void setup(bool isContinuously, bool isSameDay = false)
    {
        this.isContinuously = isContinuously;
        this.isSameDay = isSameDay;

        initSignItems();

        int signDays = PlayerPrefs.GetInt(SIGN_DAYS, 0);
        Debug.LogError("signdays: " + signDays);

        // A broken streak shows nothing checked, so the first item becomes the current day.
        if (!isContinuously)
        {
            signDays = 0;
        }

        for (int i = 0; i < signItems.Length; i++)
        {
            SignItem item = signItems[i];

            if (isContinuously && i < signDays)
            {
                item.setCheck(true);
            }
            else
            {
                item.setCheck(false);
            }

            // The item after the last signed day is lit, or the last signed day itself when
            // already signed today; past seven signed days, day seven stays lit.
            if ((i == signDays && !isSameDay)
                || ((i == (signDays -1)) && isSameDay)
                || ((signDays >= 7) && i == 6))
            {
                currentDay = i;
                item.setLight(true);
            }
            else
            {
                item.setLight(false);
            }
        }

        // The scroll offset stops at two items. For currentDay 3, start is 2, so the row moves to
        // x -400 over 0.8 seconds; day 0 leaves the row where it is.
        int start = currentDay > 2 ? 2 : currentDay;
        var targetX = -200 * (float)start;

        content.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
        content.GetComponent<RectTransform>().DOAnchorPosX(targetX, 0.4f * start);
    }


    public void onSignButtonClick()
    {
        ZBTexasPokeGame.getInstance().getSoundManager().playButtonHitSound();
        // If the player already signed today, the button only closes the dialog, so no second
        // reward is paid.
        if (isSameDay)
        {
            this.gameObject.SetActive(false);
            return;
        }

        var date = DateTime.Now.ToString("MM/dd/yyyy");
        PlayerPrefs.SetString(SIGN_AWARD, date);

        int signDays = PlayerPrefs.GetInt(SIGN_DAYS, 0);

        if (isContinuously)
        {
            signDays++;
        }
        else
        {
            signDays = 1;
        }

        PlayerPrefs.SetInt(SIGN_DAYS, signDays);
        PlayerPrefs.Save();

        // Clamping to 6 keeps the index inside the seven rewards; currentDay 3 pays 7000.
        currentDay = currentDay > 6 ? 6 : currentDay;
        ZBTexasPokeGame.getInstance().sendUpdateMoney(signAwardArray[currentDay], ZBTexasPokeGame.TYPE_REWARD);

        this.gameObject.SetActive(false);
        ZBTexasPokeGame.getInstance().flurryLogEvent("sign");
    }

    public void closeDialog()
    {
        ZBTexasPokeGame.getInstance().getSoundManager().playButtonHitSound();
        this.gameObject.SetActive(false);
    }
}
