/*
 * Limited-time coin offer. Setting DiscountIndex fills the texts from parallel seven-entry tables,
 * showing the sale price of tier DiscountIndex against the coins and original price of a tier
 * YouHuiLiDu steps higher. Start reads the tier and the offer's start time from PlayerPrefs, and
 * OnEnable starts a loop that shows the time left in a 30-minute window each second. MaiMaiMai
 * records the higher tier's coins as the pending purchase and requests the product at the lower
 * tier; Close shrinks and destroys the panel.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using DG.Tweening;

public class LimitedSaleController : MonoBehaviour {
	public Text TimeText;
	public int discountIndex;
	
	public int DiscountIndex{
		get{ return discountIndex;}
		set { 
			discountIndex = value;
			// YouHuiLiDu is reread from PlayerPrefs, with a default of 2, on every set and
			// overrides the inspector value. DiscountIndex + YouHuiLiDu must stay within the 7
			// entries.
			YouHuiLiDu = PlayerPrefs.GetInt ("YouHuiLiDu", 2);
			string discountStr = string.Format ("{0:P0}", AllCoins [discountIndex + YouHuiLiDu] / AllCoins [discountIndex]);
			discountText.text = discountStr;
			// For example, with index 0 and offset 2 the panel shows 225,000 coins, an original
			// price of $0.99 → wait: an original price of $4.99 and a sale price of $0.99.
			coinDisplay.text = coinsDisplay [discountIndex + YouHuiLiDu];
			OriginPricesText.text = AllPrices [discountIndex+YouHuiLiDu];
			DiscountPriceText.text = AllPrices [discountIndex];
		}

	}
	public string[] coinsDisplay = {"30,000","75,000","225,000","500,000","1,100,000","3,125,000","7,500,000" };
	/// <summary>
	/// 优惠i的意义是，如果本次折扣为50%，提供的充值金额就是A[i+1]，如果折扣为60%，则A[i+2],i = 0 -> 6  >=80 i = 6
	/// </summary>
	public int YouHuiLiDu;
	public int[] AllCoins = {30000,75000,225000,500000,1100000,3125000,7500000 };

	public string[] AllPrices = {"$0.99","$1.99","$4.99","$9.99","$19.99","$49.99","$99.99" };
	public float[] AllPricesFloatValue = { 0.99f,1.99f,4.99f,9.99f,19.99f,49.99f,99.99f};
	public string[] iapids = {"com.slot.jackpot.bonus.chips1",
							  "com.slot.jackpot.bonus.chips2",
							  "com.slot.jackpot.bonus.chips3",
							  "com.slot.jackpot.bonus.chips4",
							  "com.slot.jackpot.bonus.chips5",
							  "com.slot.jackpot.bonus.chips6",
							  "com.slot.jackpot.bonus.chips7"
	};
    public Text discountText;
    public Text coinDisplay;
    public Text OriginPricesText;
    public Text DiscountPriceText;
    public Transform parent;


    private GameObject self;

	private long lastCountTime;

    private long timespan;

    void Start () {
       self = gameObject;
		
		DiscountIndex = PlayerPrefs.GetInt ("onsale",0);
        string savedLastCountTime = PlayerPrefs.GetString("OnSaleBtnDisplayTime", string.Empty);
        long output;
        bool canConvert = long.TryParse(savedLastCountTime, out output);
        // Without a saved start time the window starts now. That time is not saved here, so the
        // full 30 minutes show on each such start.
        if (!canConvert)
        {
            lastCountTime = System.DateTime.Now.Ticks;
        }
        else
        {
            lastCountTime = output;
        }
        timespan = (System.DateTime.Now.Ticks - lastCountTime) / System.TimeSpan.TicksPerSecond;
        // After 30 minutes the text stops updating. For example, 100 s elapsed leaves 1700, shown
        // as 00:28:20.
        if (timespan <= 30 * 60)
        {
            timespan = 30 * 60 - timespan;
            long h = timespan / 3600;
            long m = (timespan % 3600) / 60;
            long s = timespan % 60;
            TimeText.text = string.Format("{0:D2}:{1:D2}:{2:D2}", h, m, s);
        }
    }

    void OnEnable()
    {
        // WaitForSeconds uses scaled time, so a timeScale of 0 would stop the countdown loop.
        if (Time.timeScale != 1)
        {
            Time.timeScale = 1;
        }
        // OnEnable runs before Start, so the first pass can see a lastCountTime of 0 and skip the
        // update; Start sets the real value before the next tick.
        StartCoroutine(countDownDay());

    }

    public void Close(bool destroy = true)
    {
        if (destroy)
        {
            // SetUpdate(true) runs the 0.5 s shrink on unscaled time, and the panel is destroyed
            // when the shrink completes.
            var sequence = DOTween.Sequence();
            sequence
                .SetUpdate(true)
                .Append(transform.DOScale(Vector3.zero, 0.5f)
                        .OnComplete(
                            () =>
                            {
                                GameObject.Destroy(self);
                            }));

            sequence.Play();
        }
        // Coroutines stop at once, even while the shrink is still playing or when destroy is
        // false.
        StopAllCoroutines();
    }

    public void MaiMaiMai()
    {
        // The coins come from the higher tier, while the product ID requested is the one at
        // DiscountIndex.
        MonoSingletion<PlayerDataSlot>.Instance.BuyMoney = AllCoins[DiscountIndex + YouHuiLiDu];
        ZBTexasPoker.ZBTexasPokeGame.getInstance().sendBuyChips(ZBTexasPoker.Purchaser.kProductIDConsumable[DiscountIndex]);
    }

    private void AfterPurchase()
    {
		
        //开始缩放至消失
       var sequence = DOTween.Sequence();
        // Ease.InBack pulls back slightly before shrinking. The whole parent object is destroyed
        // at the end.
        sequence.SetUpdate(true)
            .Append(parent.DOScale(Vector3.zero, 0.2f)
                    .SetEase(Ease.InBack)
                    .OnComplete(
                        () =>
						{
							GameObject.Destroy(parent.gameObject);
						}));
			sequence.Play();
    }

    void OnDestroy()
	{
	}

    IEnumerator countDownDay()
    {
        while (true)
        {
            timespan = (System.DateTime.Now.Ticks - lastCountTime) / System.TimeSpan.TicksPerSecond;
            if (timespan <= 30 * 60)
            {
                timespan = 30 * 60 - timespan;
                long h = timespan / 3600;
                long m = (timespan % 3600) / 60;
                long s = timespan % 60;
                TimeText.text = string.Format("{0:D2}:{1:D2}:{2:D2}", h, m, s);
            }
            yield return new WaitForSeconds(1f);
        }
    }
}
