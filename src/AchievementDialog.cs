/*
 * Shows three tabs of achievement badges for money held, hands played and hands won, each a ladder
 * of ten ascending thresholds. setAchievement fills three counters from a text record, and
 * switching a toggle on clears the content panel and builds the chosen ladder, with currentShow
 * preventing a rebuild of the tab already on screen. Each badge is lit or grayed by comparing its
 * threshold with the matching counter, and a click on it opens a tooltip placed below it. A
 * background click closes an open tooltip first and the whole dialog only on the next click.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class AchievementDialog : MonoBehaviour
{
	public static long[] ACHIEVEMENT_PLAYED_AWARD = new long[]{1000L,5000L,50000L,100000L,200000L,300000L,500000L,800000L,1000000L,2000000L};
    public static long[] ACHIEVEMENT_CHIPS_AWARD = new long[]{1000L,10000L,100000L,200000L,500000L,1000000L,2000000L,5000000L,10000000L,50000000L};
    public static long[] ACHIEVEMENT_WON_AWARD = new long[]{1000L,5000L,10000L,50000L,100000L,200000L,500000L,1000000L,2000000L,10000000L};


    public enum AchievementType{
        Wealthy,
        Hands,
        Win
    }

    /// <summary>
    /// Wealthy thresholds in ascending order; badge i is earned when money &gt;= wealthyItems[i],
    /// so a higher index is never earned without every lower one.
    /// </summary>
    private static long[] wealthyItems = {
        500000L,
        1000000L,
        10000000L,
        100000000L,
        1000000000L,
        10000000000L,
        100000000000L,
        1000000000000L,
        10000000000000L,
        100000000000000L,
    };

    /// <summary>
    /// Hands thresholds, compared with handsPlayed the same way.
    /// </summary>
    private static long[] handsItems = {
        3L,
        10L,
        100L,
        1000L,
        5000L,
        10000L,
        50000L,
        100000L,
        500000L,
        1000000L,
    };

    /// <summary>
    /// Win thresholds, compared with win; a player with zero wins earns none, since the first step
    /// is 1.
    /// </summary>
    private static long[] winItems = {
        1L,
        10L,
        50L,
        100L,
        500L,
        1000L,
        5000L,
        10000L,
        100000L,
        500000L,
    };

    public Toggle wealthyToggle;
    public Toggle handsToggle;
    public Toggle winToggle;

    public GameObject content;
    public GameObject msgAlert;
    public Text msgText;

    public AchievementItem itemCuPrefab;
    public AchievementItem itemAgPrefab;
    public AchievementItem itemAuPrefab;
    public AchievementItem itemPtPrefab;

    public Sprite grayCu;
    public Sprite grayAg;
    public Sprite grayAu;
    public Sprite grayPt;

    /// <summary>
    /// Zero until the first build, then 1, 2 or 3 for the wealthy, hands or win tab that
    /// createContentView last built.
    /// </summary>
    int currentShow;
    private long money;
    private long handsPlayed;
    private long win;

    // Use this for initialization
    void Start ()
    {
        setupWealthyItems();
    }

    /// <summary>
    /// Fields are split on '_' in the order hands played, money, wins, so "120_50000_8" gives
    /// handsPlayed 120, money 50000 and win 8. An empty string zeroes all three, fewer than three
    /// fields throws at the index, and a field that fails to parse becomes 0. Badges already on
    /// screen are not re-evaluated here.
    /// </summary>
    public void setAchievement(string achiveString){
        if (achiveString == string.Empty) {
            money = 0;
            handsPlayed = 0;
            win = 0;
            return;
        }

        string[] content = achiveString.Split('_');
        string playString = content[0];
        string moneyString = content[1];
        string winString = content[2];

        long.TryParse(playString, out handsPlayed);
        long.TryParse(winString, out win);
        long.TryParse(moneyString, out money);

        Debug.LogError("achievement :" + achiveString);
    }

    /// <summary>
    /// Any open tooltip is hidden on every toggle change, but only the call with isOn true
    /// rebuilds, so the toggle being switched off does no work.
    /// </summary>
    public void onToggleClick(bool isOn){
        if (msgAlert.activeSelf) {
            msgAlert.SetActive(false);
        }

        if (!isOn) {
            return;
        }

        createContentView();
    }

    private void createContentView(){
        // The toggles are tested in a fixed order, and the currentShow check turns a second click
        // on the tab already shown into a no-op.
        if (wealthyToggle.isOn && currentShow != 1) {
            cleanContent();
            setupWealthyItems();

        }else if (handsToggle.isOn && currentShow != 2) {
            cleanContent();
            setupHandsItems();

        }else if (winToggle.isOn && currentShow != 3) {
            cleanContent();
            setupWinItems();
        }
    }

    /// <summary>
    /// Destroy takes effect at the end of the frame, so the old badges are still children while the
    /// new ladder is being added.
    /// </summary>
    private void cleanContent(){
        AchievementItem[] items = content.GetComponentsInChildren<AchievementItem>();
        for (int i = 0; i < items.Length; i++) {
            Destroy(items[i].gameObject);
        }
    }

    /// <summary>
    /// The index picks the tier: 0 to 2 use the Cu prefab, 3 to 5 Ag, 6 to 8 Au and 9 Pt, with the
    /// matching gray sprite. With money 2,000,000, badges 0 and 1 are lit and badge 2 (10,000,000)
    /// onwards stays gray.
    /// </summary>
    private void setupWealthyItems(){
        AchievementItem item = null;
        Sprite sp = grayCu;
        for (int i = 0; i < wealthyItems.Length; i++) {
            if (i < 3) {
                item = Instantiate(itemCuPrefab);
                sp = grayCu;
            }else if (i < 6) {
                item = Instantiate(itemAgPrefab);
                sp = grayAg;
            }else if (i < 9) {
                item = Instantiate(itemAuPrefab);
                sp = grayAu;
            }else if (i >= 9) {
                item = Instantiate(itemPtPrefab);
                sp = grayPt;
            }

            item.setup(AchievementType.Wealthy, wealthyItems[i], i);

            bool isGet = money >= wealthyItems[i];
            item.checkIsGet(isGet);

            // Earned badges keep the sprite from their prefab; only unearned ones get their tier's
            // gray sprite.
            if (!isGet) {
                item.image.sprite = sp;
            }

            // worldPositionStays false keeps the prefab's local layout under the content panel.
            item.transform.SetParent(content.transform, false);
            item.onBtnClick = onBtnClick;
        }
        currentShow = 1;
    }

    /// <summary>
    /// Same tier layout as the wealthy ladder; handsPlayed 12 lights the thresholds 3 and 10 only.
    /// </summary>
    private void setupHandsItems(){
        AchievementItem item = null;
        Sprite sp = grayCu;
        for (int i = 0; i < handsItems.Length; i++) {
            if (i < 3) {
                item = Instantiate(itemCuPrefab);
                sp = grayCu;
            }else if (i < 6) {
                item = Instantiate(itemAgPrefab);
                sp = grayAg;
            }else if (i < 9) {
                item = Instantiate(itemAuPrefab);
                sp = grayAu;
            }else if (i >= 9) {
                item = Instantiate(itemPtPrefab);
                sp = grayPt;
            }

            item.setup(AchievementType.Hands, handsItems[i], i);

            bool isGet = handsPlayed >= handsItems[i];
            item.checkIsGet(isGet);

            if (!isGet) {
                item.image.sprite = sp;
            }

            item.transform.SetParent(content.transform, false);
            item.onBtnClick = onBtnClick;
        }
        currentShow = 2;
    }

    /// <summary>
    /// Same tier layout again, compared against win.
    /// </summary>
    private void setupWinItems(){
        AchievementItem item = null;
        Sprite sp = grayCu;
        for (int i = 0; i < winItems.Length; i++) {
            if (i < 3) {
                item = Instantiate(itemCuPrefab);
                sp = grayCu;
            }else if (i < 6) {
                item = Instantiate(itemAgPrefab);
                sp = grayAg;
            }else if (i < 9) {
                item = Instantiate(itemAuPrefab);
                sp = grayAu;
            }else if (i >= 9) {
                item = Instantiate(itemPtPrefab);
                sp = grayPt;
            }

            item.setup(AchievementType.Win, winItems[i], i);

            bool isGet = win >= winItems[i];
            item.checkIsGet(isGet);

            if (!isGet) {
                item.image.sprite = sp;
            }

            item.transform.SetParent(content.transform, false);
            item.onBtnClick = onBtnClick;
        }
        currentShow = 3;
    }

    /// <summary>
    /// The tooltip reads as the tab's localized label, the localized "more than" and the badge's
    /// displayed threshold text. It is placed at the badge's x and lowered by 1.5 times the badge
    /// height, so a 100-unit badge puts it 150 units below.
    /// </summary>
    void onBtnClick(AchievementItem item){
        string str = string.Empty;
        switch (item.type) {
            case AchievementType.Wealthy:
                str = Language.LanguageService.Instance.GetStringByKey("Game.SNGResult.Chips","Chips");
                break;
            case AchievementType.Hands:
                str = Language.LanguageService.Instance.GetStringByKey("Home.PersonalInfo.HandsPlayed", "Hands Played");
                break;
            case AchievementType.Win:
                str = Language.LanguageService.Instance.GetStringByKey("Home.PersonalInfo.HandsWin", "Hands Win");
                break;
            default:
                break;
        }
        str = str + " " + Language.LanguageService.Instance.GetStringByKey("MoreThan", "more than") + " " + item.text.text;
        msgText.text = str;
        msgAlert.transform.localPosition = new Vector3(item.gameObject.transform.localPosition.x, item.gameObject.transform.localPosition.y - 1.5f * item.GetComponent<RectTransform>().sizeDelta.y, item.gameObject.transform.localPosition.z);
        msgAlert.SetActive(true);
    }

    public void onClickBg(){
        if (msgAlert.activeSelf) {
            msgAlert.SetActive(false);
        }else{
            onClose();
        }
    }

    public void onClose(){
        Destroy(gameObject);
    }
}
