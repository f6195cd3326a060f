/*
 * Settings dialog that stores the music, vibration, indicator and test server choices in
 * PlayerPrefs as 1 or 0. The static readers let other code query these, with the first three
 * defaulting to on and the test server to off. Start copies the stored values into the toggles and
 * labels the account from the last login type.
 */
using UnityEngine;
using UnityEngine.UI;
using ZBTexasPoker;
using DG.Tweening;

public class SettingDialogHolder : MonoBehaviour {
	public static string VIBRATE = "g_s_vibrate";
	public static string MUSIC = "g_s_music";
    public static string INDICATOR = "g_s_indicator";
	public Toggle musicToggle;
	public Toggle vibrateToggle;
    public Toggle testServerToggle;
    public Toggle indicatorToggle;
    public Text accountType;

	// Use this for initialization
	void Start () {
        int accountTypeValue= PlayerPrefs.GetInt("g_lastlogintype", -1);
        // 1 means a guest login and 2 a Facebook login; any other value, including the missing
        // default of -1, leaves the label unchanged.
        if (accountTypeValue == 1)
        {
            accountType.text = Language.LanguageService.Instance.GetStringByKey("Home.Settings.GuestAccount", "Guest Account");
        }
        else if (accountTypeValue == 2)
        {
            accountType.text = Language.LanguageService.Instance.GetStringByKey("Home.Settings.FacebookAccount", "Facebook Account");
        }

		musicToggle.isOn=isMusicOn();
        vibrateToggle.isOn=isVibrateOn();
        testServerToggle.isOn = isTestOn();
        indicatorToggle.isOn = isIndicatorOn();
	}
	
	public void logout(){
        
        ZBTexasPokeGame.getInstance().logoutByUser();
	}

    public void onVibrate(bool ison) {
        PlayerPrefs.SetInt(VIBRATE, ison ? 1 : 0);
    }

    public void onMusic(bool ison) {
        PlayerPrefs.SetInt(MUSIC, ison ? 1 : 0);
    }

    public void onIndicator(bool ison)
    {
        PlayerPrefs.SetInt(INDICATOR, ison ? 1 : 0);
    }

    public static bool isMusicOn() {
        // Any stored value other than 1 reads as off.
        return PlayerPrefs.GetInt(MUSIC,1)==1?true:false;
    }

    public static bool isIndicatorOn()
    {
        return PlayerPrefs.GetInt(INDICATOR, 1) == 1 ? true : false;
    }

    public static bool isVibrateOn() {
        return PlayerPrefs.GetInt(VIBRATE,1)==1?true:false;
    }

    public static bool isTestOn() {
        return PlayerPrefs.GetInt("testServer", 0) == 1 ? true : false;
    }

    public void switchTestServer(bool ison) {
        // This key has no constant; isTestOn reads the same literal.
        PlayerPrefs.SetInt("testServer", ison ? 1 : 0);
    }

    public void doFeedback()
    {
        ZBTexasPokeGame.getInstance().doFeedback();
    }
}
