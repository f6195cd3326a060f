/*
 * Runs a pick bonus from one of three reward tables chosen at random, with stopTarget set to 3
 * before initButtons and the win and loss labels wired to the count events. At the end, the win
 * count, or 40 when nothing was won, is added to the balance as coins, not scaled by the bet.
 */
using UnityEngine;
using UnityEngine.UI;

public class Bonus3UIScript : BonusUIScript {
	private int[][] allPossable = new int[][] {
		new int[] {0,0,0,0,0,0,20,40,50,60,80,100,120,150,300},
		new int[] {0,0,0,0,0,0,0,20,40,80,100,120,140,160,600},
		new int[] {0,0,0,0,0,0,0,10,20,40,50,60,70,80,300},
	};

	// Use this for initialization
	void Start () {
		stopTarget = 3;
		int randomPossableIndex = UnityEngine.Random.Range(0, allPossable.Length);
		int[] targerPossable = allPossable[randomPossableIndex];
		rewards = this.RandomArray (targerPossable);
		OnWinCountChange += wintextChange;
		OnLostCountChange += losttextChange;
		OnUIDismiss += bonusEnd;
		initButtons ();
	}
	void wintextChange() {
		if (winText != null) {
			winText.text = this.WinCount.ToString ();
		}
	}
	void losttextChange() {
		if (lostText != null) {
			lostText.text = this.LostCount.ToString ();
		}
	}
	void bonusEnd() {
		int winMoneyCount = WinCount != 0 ? WinCount : 40;
		resultText.text = "恭喜你获得了" + winMoneyCount + "个金币";
		resultImage.SetActive (true);
		MonoSingletion<PlayerDataSlot>.Instance.Money += winMoneyCount;
	}
	void OnDestroy() {
		OnWinCountChange -= wintextChange;
		OnLostCountChange -= losttextChange;
		OnUIDismiss -= bonusEnd;
	}

}
