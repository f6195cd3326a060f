/*
 * Runs a free-spin bonus where the player picks 10, 7 or 5 spins, each paired with three
 * multipliers that rise as the spin count falls. SelectRates starts a SpinBehaviour, and after
 * each wild check setBetMultiple sets the handler's money multiple from the wilds found. The
 * object destroys itself when the bonus finishes, and OnDestroy unhooks both events and resets the
 * multiple to 1.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Bonus2UIScript : MonoBehaviour {

	public GameObject[] buttons;
	public GameObject titleText;
	public int repeatTimes;
	public int[] rates;
	public BonusActionBehaviour actionBehaviour;
	public Text[] ratesTexts;
	public GameObject rateTextPanel;
	public GameObject Panel;
	public GameObject[] nanguatou;
	private Dictionary<int, int[]> rateDic = new Dictionary<int, int[]>();

	public void SelectRates(int times) {
		this.repeatTimes = times;
		// times must be 10, 7 or 5, the keys Start fills, or the lookup throws.
		rates = rateDic[times];
		for (int i = 0; i < 3; i++) {
			ratesTexts[i].text = rates[i].ToString()+"X"; 
		}
		rateTextPanel.SetActive(true);
		Panel.SetActive(false);
		titleText.SetActive(false);
		actionBehaviour = new SpinBehaviour(times, false);
		actionBehaviour.OnFinishBonus += destroySelf;
		SpinBehaviour b = (SpinBehaviour)actionBehaviour;

		b.Slot.OnWildCheckDone += setBetMultiple;
		actionBehaviour.StartBonus ();

	}
	// Use this for initialization
	void Start () {
		rateDic[10] = new int[] {2,3,4};
		rateDic[7] = new int[] {3,4,6};
		rateDic[5] = new int[] {4,6,10};
	}
	void OnDestroy() {
		if (actionBehaviour != null) {			
			actionBehaviour.OnFinishBonus -= destroySelf;
			SpinBehaviour b = (SpinBehaviour)actionBehaviour;
			b.Slot.OnWildCheckDone -= setBetMultiple;
			b.Handler.MoneyMultiple = 1;
		}

	}
	void destroySelf() {
		Destroy (this.gameObject);
	}
	void setBetMultiple() {
		SpinBehaviour b = (SpinBehaviour)actionBehaviour;
		int[] wildInfo = b.Slot.wildInfo;
		int count = 0;
		foreach (int i in wildInfo) {
			count += i;
		}
		int multiplePointerIndex = 0;
		if (count >= 1) {
			// With any wild the rate is index 1 or 2 at random, otherwise index 0. For 7 spins,
			// {3,4,6}: no wild pays 3X, a wild 4X or 6X. One wild turns on the first two
			// nanguatou, more turn on four.
			multiplePointerIndex = UnityEngine.Random.Range (1, 3);
			if (count == 1) {
				for (int i = 0; i < 2; i++) {
					nanguatou [i].SetActive (true);
				}
			} else {
				for (int i = 0; i < 4; i++) {
					nanguatou [i].SetActive (true);
				}
			}
		} else {
			for (int i = 0; i < 4; i++) {
				nanguatou[i].SetActive(false);
			}
		}
		foreach (Text t in ratesTexts) {
			t.color = new Color (255, 255, 255, 255);
		}
		Text target = ratesTexts [multiplePointerIndex];
		target.color = new Color (255, 0, 0, 255);
		int selectedRate =rates[multiplePointerIndex];

		b.Handler.MoneyMultiple = selectedRate;
	}

}
