/*
 * Shows a timed discount offer: setup fills the original chip amount and the old and new prices
 * from the static tier tables, and onBuy sends the discounted tier's product string. A coroutine
 * started on enable ticks once a second, showing the time left in a six-hour window counted from
 * the g_discount_lasttime preference, and hides the dialog once the window has passed. Showing,
 * buying and closing each log an event tagged with showTiming.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ZBTexasPoker;

public class DiscountDialog : MonoBehaviour {

	public Text wasText;
	public Text nowText;
	public Text chipText;
	public Text leftTimeText;

	/// <summary>
	/// Tier tables indexed by tier number minus one; tier 3 is 4.99 in price and 2750000 chips.
	/// </summary>
	public static float[] PRICES = new float[]{0.99f, 2.99f, 4.99f, 9.99f, 19.99f, 49.99f, 99.99f};
	public static long[] CHIPS = new long[]{270000, 1250000, 2750000, 16750000, 46800000, 148000000, 398000000};

	/// <summary>
	/// Offer window in seconds: 6 * 60 * 60 = 21600.
	/// </summary>
	public static long TIME_LIMIT = 6 * 60 * 60;

	private long lastDiscountTime;
	private long timespan;

	private string buyString;

	[SerializeField]
	private string showTiming;

	void Start() {
		// The stored value is DateTime ticks; missing or unparsable text becomes 0, which
		// countDown replaces with the current time.
		var lasttimestr = PlayerPrefs.GetString ("g_discount_lasttime", string.Empty);
		long time;
		var result = long.TryParse (lasttimestr, out time);
		if (!result) {
			lastDiscountTime = 0;
		} else {
			lastDiscountTime = time;
		}
	}

	void OnEnable() {
		// Started by name so OnDisable can stop it by the same name.
		StartCoroutine ("countDown");
	}

	void OnDisable() {
		StopCoroutine ("countDown");
	}

	IEnumerator countDown() {
		while (true) {
			// OnEnable runs before Start, so the first pass can count from now until Start loads
			// the stored time.
			if (lastDiscountTime == 0) {
				lastDiscountTime = System.DateTime.Now.Ticks;
			}
			// Ticks are 100 ns, so dividing by 10000000 gives whole seconds; 3725 s elapsed leaves
			// 17875, shown as 04:57:55.
			timespan = (System.DateTime.Now.Ticks - lastDiscountTime) / 10000000;
			if (timespan > DiscountDialog.TIME_LIMIT) {
				this.gameObject.SetActive (false);
				yield break;
			}

			timespan = DiscountDialog.TIME_LIMIT - timespan;
			long ho = timespan / 3600;
			long mi = timespan % 3600 / 60;
			long se = timespan % 60;

			System.Text.StringBuilder str = new System.Text.StringBuilder (string.Empty);
			str.Append (ho.ToString ("D2"));
			str.Append (":");
			str.Append (mi.ToString ("D2"));
			str.Append (":");
			str.Append (se.ToString ("D2"));

			leftTimeText.text = str.ToString();

			yield return new WaitForSeconds (1f);
		}
	}

	public void setup(DiscountResponse discount, string showTiming) {
		this.showTiming = showTiming;

		ZBTexasPokeGame.getInstance ().flurryLogEvent (string.Format ("show_{0}", showTiming));

		var oriIndex = discount.originalIndex;
		var to = discount.discountIndex;

		// Tiers are 1-based: originalIndex 3 with discountIndex 1 shows 2750000 chips, was $4.99,
		// now $0.99, and buys chips1.
		buyString = string.Format ("{0}{1}","chips",to);
		chipText.text = string.Format ("{0}{1}" ,"$",ZBTexasPokeGame.getTotalStrForChips(CHIPS [oriIndex - 1]));
		wasText.text = string.Format ("{0}{1}","$",PRICES[oriIndex - 1]);
		nowText.text = string.Format ("{0}{1}","$",PRICES [to - 1]);

	}

	public void onBuy() {
		ZBTexasPokeGame.getInstance ().getSoundManager ().playButtonHitSound ();
		ZBTexasPokeGame.getInstance ().flurryLogEvent (string.Format ("buy_{0}", showTiming));
		// The flag is set before the purchase request goes out.
		ZBTexasPokeGame.getInstance ().isDiscountBuy = true;
		ZBTexasPokeGame.getInstance ().sendBuyChips (buyString);
		gameObject.SetActive (false);
	}

	public void close() {
		ZBTexasPokeGame.getInstance ().getSoundManager ().playButtonHitSound ();
		ZBTexasPokeGame.getInstance ().flurryLogEvent (string.Format ("close_{0}", showTiming));
		gameObject.SetActive (false);
	}

}
