/*
 * Counts down six hours (21600 s) from the last free gift, stored as ticks under g_gift_lasttime,
 * and switches the icon to openable when time is up. A click then opens the daily bonus, whose
 * spin callback restarts the clock.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FreeGiftCounter : MonoBehaviour {
	
	public FreeGiftAnimateIcon icon;

	public Text countDown;

	public GameObject halo;

	long lastGiftTime;

	public DailyBonusController dailyBonus;

	// Use this for initialization
	void Start () {
		var lasttimestr = PlayerPrefs.GetString ("g_gift_lasttime", string.Empty);
		long time;
		var result = long.TryParse (lasttimestr, out time);
		if (!result) {
			lastGiftTime = 0;
		} else {
			lastGiftTime = time;
		}
		StartCoroutine (countDonwFreeGift ());
	}

	IEnumerator countDonwFreeGift() {
		while (true) {
			var state = icon.getState ();
			// The countdown only runs while the icon is in state 0 or 3; in any other state it
			// just waits a second.
			if (state == 0 || state == 3) {
				long timespan = (System.DateTime.Now.Ticks - lastGiftTime) / System.TimeSpan.TicksPerSecond;
				if (timespan >= 21600) {
					countDown.text = "0:00:00";
					icon.startCanOpen ();
				} else {
					timespan = 21600 - timespan;
					long ho = timespan / 3600;
					long mi = timespan % 3600 / 60;
					long se = timespan % 60;
					// Hours are not zero-padded: 59 s left shows 0:00:59.
					countDown.text = ho + ":" + mi.ToString ("D2") + ":" + se.ToString ("D2");
				}
				yield return new WaitForSeconds (1f);
			} else {
				yield return new WaitForSeconds(1f);
			}
		}
	}

	public void getFreeGift() {
		// Opens the bonus only when the icon is openable and the bonus panel is not already
		// showing.
		if (icon.getState () == 1 && !dailyBonus.gameObject.activeSelf) {
			dailyBonus.gameObject.SetActive (true);
			dailyBonus.onSpinDelegate = new DailyBonusController.OnSpinDelegate (onSpinDelegate);
		}
	}

	public void onSpinDelegate() {
		// Saves now as the new start, so the next gift is six hours away.
		lastGiftTime = System.DateTime.Now.Ticks;
		PlayerPrefs.SetString ("g_gift_lasttime", lastGiftTime.ToString ());
		icon.startOpen ();
	}

}
