/*
 * Runs a pick bonus with stopTarget 2, taking its reward table from the row matching
 * BonusManager.BonusLevl, which must be 0, 1 or 2. When GuessButton raises SpecialTouch, every
 * button gets a new mask image and doubleReward is called on it. The payout is the win count times
 * the bet per line.
 */
using UnityEngine;
using UnityEngine.UI;

public class Bonus6UIScript : BonusUIScript {
	public Sprite[] doubleImage;
	private int[][] allPossable = new int[][] {
		new int[] {0,0,20,20,20,45,50,80,100},
		new int[] {0,0,20,20,40,50,80,100,150},
		new int[] {0,0,20,40,40,60,80,150,200}
	};
	// Use this for initialization
	void Start () {
		stopTarget = 2;
		int[] possables = allPossable[BonusManager.BonusLevl];

		rewards = this.RandomArray (possables);
		OnWinCountChange += wintextChange;
		OnLostCountChange += losttextChange;
		OnUIDismiss += bonusEnd;
		initButtons ();
		// SpecialTouch is static, so OnDestroy must remove this handler again.
		GuessButton.SpecialTouch += touchStar;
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
		GameObject target = GameObject.Find ("Player");
		GameHandler handler = target.GetComponent<GameHandler> ();
		int bet = handler.BetHandler.BET_PER_LINE;
		// With no win, 20 times the bet per line is paid.
		int winMoneyCount = WinCount != 0 ? WinCount : 20;
		// Example: WinCount 45 with a bet of 100 per line pays 4500.
		int totalCount = winMoneyCount*bet;
		resultText.text = "恭喜你获得了" + totalCount + "个金币";
		resultImage.SetActive (true);
		MonoSingletion<PlayerDataSlot>.Instance.Money += totalCount;
	}
	void OnDestroy () {
		OnWinCountChange -= wintextChange;
		OnLostCountChange -= losttextChange;
		OnUIDismiss -= bonusEnd;
		GuessButton.SpecialTouch -= touchStar;
	}
	void touchStar() {
		int length = allButtons.Length;
		for (int i = 0; i < length; i++) {
			GameObject go = allButtons [i];
			GuessButton guessbutton = go.GetComponent<GuessButton> ();
			// LostCount picks the image, so it must be at least 1 and within the length of
			// doubleImage.
			guessbutton.MaskImage.sprite = doubleImage [LostCount-1];
			guessbutton.doubleReward ();
		}
	}

}
