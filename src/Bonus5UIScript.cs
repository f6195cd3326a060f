/*
 * Runs a pick bonus with stopTarget 1 over a fixed fifteen-slot table, paying the win count, or 10
 * with no win, times the bet per line from the Player object's GameHandler.
 */
using UnityEngine;
using UnityEngine.UI;

public class Bonus5UIScript : BonusUIScript {
	// Use this for initialization
	void Start () {
		stopTarget = 1;
		int[] targerPossable = new int[] {
			0,0,0,0,0,0,20,20,40,50,60,80,100,120,150
		};
		for (int i = 0; i < BonusManager.BonusLevl+1; i++) {
			// The first BonusLevl+1 slots become 1024 before the table goes to RandomArray, so
			// level 2 makes three of them; BonusLevl must stay below 15.
			targerPossable [i] = 1024;
		}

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
		GameObject target = GameObject.Find ("Player");
		GameHandler handler = target.GetComponent<GameHandler> ();
		int bet = handler.BetHandler.BET_PER_LINE;
		int winMoneyCount = WinCount != 0 ? WinCount : 10;
		// Example: no win with a bet of 50 per line pays 500.
		int totalCount = winMoneyCount*bet;
		resultText.text = "恭喜你获得了" + totalCount + "个金币";
		resultImage.SetActive (true);
		MonoSingletion<PlayerDataSlot>.Instance.Money += totalCount;
	}
	void OnDestroy () {
		OnWinCountChange -= wintextChange;
		OnLostCountChange -= losttextChange;
		OnUIDismiss -= bonusEnd;
	}
}
