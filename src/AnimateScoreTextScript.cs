/*
 * Plays the win presentation for a slot payout. Setting Score counts the number up in scoreText
 * frame by frame, shows the shadow and a tier object from springs, pulses the text for big tiers,
 * stretches the light and may launch fireworks. When the count ends, jumpMoneyText stops the
 * pulse. It then either flies 20 coins (reward levels 1 and 2) or goes straight to hideText. Each
 * coin that lands raises CoinCount, and the 19th starts hideText. hideText shrinks the display
 * away, hides its parts and calls AfterTextShowEvent once before clearing it;
 * RewardTimeController.rewardLevel and heartbeatRate are read as shared static state throughout.
 */
using UnityEngine;
using System.Collections;
using System;
using DG.Tweening;
using UnityEngine.UI;


public class AnimateScoreTextScript : MonoBehaviour {
	//与最终报纸相关

	/// <summary>
	/// 奖励显示完成之后的推送
	/// </summary>
	public event AnimateTextDisplayDelegate AfterTextShowEvent;
	public delegate void AnimateTextDisplayDelegate ();

	//供外部调用的静态实例
	private static AnimateScoreTextScript mIns = null;
	public GameObject stopButton;
	private AudioSource s;
	public AudioSource sound {
		get {
			if (s == null) {
				s = GetComponent<AudioSource> ();
			}
			return s;
		}
	}
	/// <summary>
	/// 整个Slot过程中最终报纸和金币的过程
	/// </summary>
	public SlotBigWinHugeWinAnimationController BigWinController;
	public GameObject fireworkPrefab;
	public GameObject FireWork;
	private int fireType = 0;
	private RectTransform _rect;
	private RectTransform rect {
		get {
			if (_rect == null) {
				_rect = gameObject.GetComponent<RectTransform> ();
			}
			return _rect;
		}
	}
	/// <summary>
	/// 不同档次奖励显示
	/// </summary>
	public GameObject[] springs;
	public GameObject selectedSpring;
	/// <summary>
	/// 奖励金额显示处阴影
	/// </summary>
	public GameObject shadow;
	/// <summary>
	/// 奖励信息显示处
	/// </summary>
	private long score = 0;
	/// <summary>
	/// The score text.
	/// </summary>
	public Text scoreText;
	/// <summary>
	/// The light rect.
	/// </summary>
	public RectTransform lightRect;
	/// <summary>
	/// The light image.
	/// </summary>
	public Image lightImage;
	/// <summary>
	/// The filp coin prefab.
	/// </summary>
	public GameObject filpCoinPrefab;
	/// <summary>
	/// The coin panel.
	/// </summary>
	public GameObject coinPanel;
	//背景光
	public Image light2;
	//feiliu点数
	private int coinCount = 0;

	/// <summary>
	/// Looks up the object tagged scoreText on first use and caches its component in the static
	/// field; later calls return the cached one.
	/// </summary>
	public static AnimateScoreTextScript Instance {
		get {
			if (mIns == null) {
				var target = GameObject.FindGameObjectWithTag ("scoreText");
				mIns = target.GetComponent<AnimateScoreTextScript> ();
			}
			return mIns;
		}
	}

	public long Score {
		get {
			return score;
		}
		set {
			score = value;
			long start = 0;
			long step = 0;
			// The count-up runs in step frames of delta each, plus a final remainder. Example:
			// value 1050 with heartbeatRate 100 gives step 100, delta 10, left 50, so 100 frames
			// reach 1000 and one more adds 50; value 30 gives step 30, delta 1, left 0.
			if (value > RewardTimeController.heartbeatRate) {
				step = RewardTimeController.heartbeatRate;
			} else {
				step = value;
			}
			// A zero value leaves Score stored but starts no display at all.
			if (step == 0) {
				return;
			}
			long delta = value / step;
			//left是剩余的余额
			long left = value % step;
			if (scoreText == null) {
				scoreText = gameObject.GetComponent<Text> ();
			}
			//显示出滑出的金额
			scoreText.enabled = true;
			//与stopButton相关
			stopButton.SetActive (true);
			//归一化奖励数字后面的特效
			rect.localScale = Vector3.one;
			//声音与coin相关
			CoinCount = 0;
			//关于滑出物体包括声音逻辑
			if (RewardTimeController.rewardLevel > 0) {
				shadow.SetActive (true);
			} else {
				// Levels of 0 or below are the only case that plays the coin-drop sound and uses
				// springs[0].
				ZBTexasPoker.ZBTexasPokeGame.getInstance ().getSoundManager ().playCoinDropping ();
				shadow.SetActive (true);
				selectedSpring = springs [0];
				selectedSpring.SetActive (true);
			}
			if (RewardTimeController.rewardLevel > 2) {
				// The level itself is the index, so springs needs an entry for every level above 2
				// that can occur.
				selectedSpring = springs [RewardTimeController.rewardLevel];
				selectedSpring.SetActive (true);
				ScaleText ();
				BigWinController.ScaleTextImage ();
			}
			//决定在中奖时候选择哪一个烟花
			if (RewardTimeController.rewardLevel > 0 && RewardTimeController.rewardLevel < 3) {
				// Random.Range with int bounds excludes the upper one, so fireType is 0 or 1.
				fireType = UnityEngine.Random.Range (0, 2);
				StartCoroutine (setFireWork (0.1f));
			}
			StartCoroutine (jumpMoneyText (start, delta, left, step));
			animateLight ();
			if (MonoSingletion<PlayerDataSlot>.Instance.SoundOn) {
				sound.enabled = true;
			}
		}
	}

	public int CoinCount {
		get {
			return coinCount;
		}
		set {
			coinCount = value;
			// Twenty coins are spawned per win; hideText starts when the 19th has been removed.
			if (coinCount == 19) {
				StartCoroutine (hideText ());
			}
		}
	}

	/// <summary>
	/// Generates the filp coin.
	/// </summary>
	private void GenerateFilpCoin () {
		//GenerateFilpCoin是控制20个Coin
		//[-50,180]
		//[-120,40]
		//[270,530]
		for (int i = 0; i < 20; i++) {
			// Each coin starts below the panel at a random x, rises to a random point in the
			// ranges noted above in 0.2s, then flies to a fixed anchor in 0.3s.
			var coin = Instantiate (filpCoinPrefab);
			coin.transform.SetParent (coinPanel.transform, false);
			coin.transform.localScale = Vector3.one;
			//结尾变量
			var endPointX = UnityEngine.Random.Range (-50f, 180f);
			var endPointY = UnityEngine.Random.Range (-120f, 40f);
			var randX = UnityEngine.Random.Range (270f, 530f);
			var randY = -800f;
			coin.GetComponent<RectTransform> ().anchoredPosition = new Vector2 (randX, randY);
			var seq = DOTween.Sequence ();
			//忽略TimeScale
			seq.SetUpdate (true);
			seq.Append (coin.transform.DOLocalMove (new Vector3 (endPointX, endPointY, 0), 0.2f));
			// OnComplete is attached to the whole sequence, so the coin is removed and counted
			// only after both moves.
			seq.Append (coin.GetComponent<RectTransform> ().DOAnchorPos (new Vector2 (-68.6f, -36f), 0.3f)).OnComplete (() => {
				StartCoroutine (distroy (coin));
			});
			// Prepending the delay staggers the launches: coin 0 waits 0.05s, coin 19 waits 1.0s.
			seq.PrependInterval (0.05f + i * 0.05f);
		}
	}

	private void animateLight () {
		lightRect.localScale = Vector3.one;
		// Resets the light before stretching it to 4 by 1.5 over one second, so every win starts
		// from the same size.
		lightRect.DOScale (new Vector3 (4.0f, 1.5f, 1f), 1.0f);
	}

	IEnumerator distroy (GameObject coin) {
		yield return 0.1f;
		Destroy (coin);
		CoinCount++;
	}

	IEnumerator showCoin () {
		yield return new WaitForSeconds (0.8f);
		GenerateFilpCoin ();
	}

	IEnumerator jumpMoneyText (long start, long delta, long left, long step) {
		var from = start;
		//分step次逼近真实的value，每次增加delta
		for (int i = 0; i < step; i++) {
			from += delta;
			scoreText.text = ZBTexasPoker.ZBTexasPokeGame.getTotalStrForChips (from);
			yield return null;
		}
		//最后补上余额
		if (left != 0) {
			yield return null;
			from += left;
			scoreText.text = ZBTexasPoker.ZBTexasPokeGame.getTotalStrForChips (from);
		}
		yield return new WaitForSeconds (0.1f);
		// Stops the pulsing loops of this win display only; other tweens in the game go on.
		rect.DOKill ();
		if (BigWinController != null) {
			BigWinController.textImage.DOKill ();
		}
		// Snaps the text back to normal size over one frame's duration after its pulse was cut
		// mid-scale.
		rect.DOScale (Vector3.one, Time.deltaTime);
		yield return new WaitForSeconds (0.1f);

		// Levels 1 and 2 hand the hide off to the coins through CoinCount; every other level hides
		// directly.
		if (RewardTimeController.rewardLevel > 0 && RewardTimeController.rewardLevel < 3) {
			GenerateFilpCoin ();
		} else {
			StartCoroutine (hideText ());
		}
	}
	/// <summary>
	/// Scales the text while showing.
	/// </summary>
	void ScaleText () {
		//这部分是整个文字每个冒出来的过程
		var bigScale = new Vector3 (1.15f, 1.15f, 1.15f);
		var smallScale = new Vector3 (0.85f, 0.85f, 0.85f);
		Sequence seq = DOTween.Sequence ();
		seq.Append (rect.DOScale (bigScale, 0.2f));
		seq.Append (rect.DOScale (smallScale, 0.2f));
		// Loops of two 0.2s steps, 100 times, about 40 seconds, unless the end of the count-up
		// stops them first.
		seq.SetLoops (100).SetTarget (rect);
	}

	public void StopImmediately () {
	}
	/// <summary>
	/// Hides the text.
	/// </summary>
	IEnumerator hideText () {
		yield return new WaitForSeconds (1.5f);
		// Silences the win sound before the 0.5s shrink-out begins.
		sound.enabled = false;
		rect.DOScale (Vector3.zero, 0.5f).SetEase (Ease.InBack).OnComplete (() => {
			scoreText.enabled = false;
			stopButton.SetActive (false);
			shadow.SetActive (false);
			if (selectedSpring != null) {
				selectedSpring.SetActive (false);
			}
			if (AfterTextShowEvent != null) {
				// Subscribers run once: the event is cleared after firing, so each win needs fresh
				// subscriptions.
				AfterTextShowEvent ();
				AfterTextShowEvent = null;
			}
			if (fireType == 0) {
				// Only the shared FireWork object is turned off here; prefab fireworks from
				// setFireWork stay as children of this transform.
				FireWork.SetActive (false);
			}
		});
	}


	/// <summary>
	/// 采用特殊的烟火
	/// </summary>
	/// <returns>The fire work.</returns>
	/// <param name="delayTime">Delay time.</param>
	IEnumerator setFireWork (float delayTime) {
		yield return new WaitForSeconds (delayTime);
		// fireType 0 reuses the scene's FireWork object; 1 spawns ten prefab copies half a second
		// apart at random spots near the bottom, the last about 4.5s after the first.
		if (fireType == 0) {
			FireWork.SetActive (true);
		} else {
			for (int i = 0; i < 10; i++) {
				var firework = GameObject.Instantiate (fireworkPrefab);
				firework.transform.localScale = new Vector3 (1f, 1f, -1000f);
				firework.transform.SetParent (this.transform, false);
				var randX = UnityEngine.Random.Range (-500f, 500f);
				var randY = UnityEngine.Random.Range (-540f, -400f);
				firework.GetComponent<RectTransform> ().anchoredPosition = new Vector2 (randX, randY);
				yield return new WaitForSeconds (0.5f);
			}
		}
	}
}
