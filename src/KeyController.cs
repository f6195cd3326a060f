/*
 * Collects string keys in one static class so that every caller uses the same spelling for each
 * key.
 */
using UnityEngine;

/// <summary>
/// The fields are public static and neither readonly nor const, so assigning any of them changes
/// that key for every caller from then on.
/// </summary>
public class KeyController
{
	//用来存已经玩了多少把slot
	public static string CurrentSlotFrequenceKey = "currentFrequence";
	public static string TOTALPLAYEDSLOTKEY = "TOTALPLAYSLOT";
    public static string CountTimeForMegaBouns = "CountTimeForMegaBouns";
    public static string MEGA_BONUS_GIFT_TIME = "g_gift_lasttime";
    public static string FIFTEEN_MINUTES_COUNT = "fifteen_minutes_count";
    public static string LastLaunchTime = "lastLaunchTime";

    //游戏内优惠券
    public static string YouHuiLiDuKey = "YouHuiLiDu";
    public static string OnSaleKey = "onsale";
    public static string OnSaleBtnDisplayTimeKey = "OnSaleBtnDisplayTime";
    public static string ShowOnSaleBtnTimeInterval = "ShowOnSaleBtnTimeInterval";

    public static string DailySignInKey = "MeiRiQianDao";

    //连续登陆天数和本地存储的时间
    public static string LianxuDengLu = "LianxuDengLu";
    public static string AppLaunchCount = "AppLaunchCcount";

    public static string FinishedTaskCount = "finishTaskCount";
    public static string FinishAllRewardKey = "FinishAllReward";
	public static string LevelKey = "level";
    public static string EXP_KEY = "experience";
    public static string MONEY_KEY = "money";
    public static string SOUND_MODE_KEY = "sound";
}
