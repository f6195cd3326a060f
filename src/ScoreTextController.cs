/*
 * Counts a coin amount up on a Text found through the scoreText tag, then hides it. Setting Score
 * picks a step count from fixed thresholds and runs a coroutine that adds value / step per yield
 * for that many steps. It adds the remainder last and disables the text 1.5 seconds later.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// 飄多少錢的Text組件
/// </summary>
[DisallowMultipleComponent]
[RequireComponent(typeof (Text))]
[System.Serializable]
public class ScoreTextController : MonoBehaviour
{
	public Text textDisplay;

	static ScoreTextController mIns = null;

	/// <summary>
	/// 飄多少錢的Text組件:單例模式
	/// </summary>
	public static ScoreTextController Instance {
		get {
			if (mIns == null) {
				mIns = GameObject.FindGameObjectWithTag ("scoreText").GetComponent<ScoreTextController> ();

			}
			return mIns;
		}
	}

	/// <summary>
	/// 玩家當前金幣數
	/// </summary>
	private int score;


	/// <summary>
	/// 玩家當前金幣數
	/// </summary>
	/// <value>The score.</value>
	public int Score {
		get {
			return score;
		}
		set {
			score = value;
			// The count always starts from zero, not from the previous score.
			int start = 0;
			int step = 0;
			if (value / 160 > 0) {
				step = 160;
			} else if (value / 125 > 0) {
				step = 125;
			} else if (value / 110 > 0) {
				step = 110;
			} else if (value / 60 > 0) {
				step = 60;
			} else if (value / 25 > 0) {
				step = 25;
			} else if (value / 10 > 0) {
				step = 10;
			} else {
				step = value;
			}
			// A score of zero is stored but shows nothing.
			if (step == 0) {
				return;
			}
			// For 370: step 160, delta 2, left 50, so the text climbs 2, 4, up to 320, then 370.
			int delta = value / step;
			int left = value % step;
			if(textDisplay == null){
				textDisplay = GetComponent<Text>();
			}
			textDisplay.enabled = true;

			// An earlier count-up still running would write over this one and hide it early.
			StopAllCoroutines ();
			StartCoroutine (jumpMoneyText (start, delta, left, step));
		}
	}

	void Start ()
	{
		textDisplay = GetComponent<Text>();
	}

	IEnumerator jumpMoneyText (int start, int delta, int left, int step)
	{
		int from = start;
		for (int i = 0; i < step; i++) {
			from += delta;
			textDisplay.text = from.ToString ();
			yield return 0.02;
		}
		if (left != 0) {
			yield return 0.02;
			from += left;
			textDisplay.text = from.ToString ();
		}
		yield return new WaitForSeconds(1.5f);
		textDisplay.enabled = false;
	}

}
