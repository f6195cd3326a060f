/*
 * Drives one seat's display at a poker table: name, chip count, avatar, two hole cards, bet flag,
 * dealer badge and turn countdown ring, all read from the PlayerData given to setPlayerData.
 * setPlayerData must run before Start, since Start and nearly every method read playerdata without
 * a null check. updatePlayerState is the main entry point: it stores the new status, starts or
 * stops the countdown, greys inactive seats and triggers the fold animation. Coroutines stagger
 * dealing by seat order, send folded cards back to deal_point, and fill a hand-strength indicator
 * from AI scores for the local user only. The isInCounting and inAnimateFold flags keep
 * overlapping calls from restarting animations.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ZBTexasPoker;
using DG.Tweening;
using Language;

/// <summary>
/// Seat view component; card1 and card2 need Animator components, because Awake fetches them and
/// later calls use them directly.
/// </summary>
public class Player : MonoBehaviour {
	/// <summary>
	/// Fraction of the ring drained per second: at 0.055 a full ring empties in about 1/0.055 ≈
	/// 18.2 s, and at the fast rate of 0.11 in about 9.1 s.
	/// </summary>
	private const float CountingVelocity = 0.055f;
	private const float CountingVelocityFast = 0.11f;
	/// <summary>
	/// Stays 0 until setSpeed is called, and a zero rate leaves the ring full.
	/// </summary>
	private float currentCountingVelocity;
	private PlayerData playerdata;
	public Text playername;
	public Text money;
	public Image head;
	public Image gray;
	public GameObject giftbtn;
	public GameObject dlabel;
	public Image dImg;
	public Card card1;
	public Card card2;
	public GameObject chipPanel;
	public PlayerRoundPot playerPot;
	public GameObject allin;
	public Image winFlag;
	public GameObject sitDown;
	public GameObject moneyPanel;
	private Canvas canvas;
	/// <summary>
	/// Loop condition of countingDown; stopCountDown clears it, and startCountDown reads it to
	/// choose between refilling and starting a new coroutine.
	/// </summary>
	public bool isInCounting = false;
	public Image countingImage;
	/// <summary>
	/// Last colour passed to changeCountingImage, so the hurry-up effects fire only when the colour
	/// actually changes.
	/// </summary>
	private Color countingColor;
	private Transform deal_point;
	private bool inAnimateDeal;
	/// <summary>
	/// Set while playFoldAnimation runs; foldCardAnimate reads it to avoid starting a second fold
	/// animation.
	/// </summary>
	private bool inAnimateFold;
	private Animator animator1;
	private Animator animator2;
	private GamePageUIManager manager;
	/// <summary>
	/// Hides the countdown, win flag and dealer badge through canvasRenderer alpha; the show
	/// methods reverse this by setting alpha back to 1.
	/// </summary>
	void Awake ()
	{
		animator1 = card1.GetComponent<Animator>();
		animator2 = card2.GetComponent<Animator>();
		string language = LanguageService.Instance.Language.Name;
		// The path is built from the current language name, so language "en" loads
		// "Sprites/game/en/winner".
		Sprite winner = Resources.Load<Sprite>("Sprites/game/" + language + "/winner");
		winFlag.sprite = winner;
		countingImage.canvasRenderer.SetAlpha(0);
		winFlag.canvasRenderer.SetAlpha(0);
		dImg.canvasRenderer.SetAlpha(0);
	}

	// Use this for initialization
	void Start ()
	{
		if (playerdata.isUser ()) {
			transform.localScale = new Vector3(1f,1f,1f);
			if (ZBTexasPokeGame.getInstance().isCardIndicatorOn()) {
				indicatorHolder.SetActive(true);
			} else {
				indicatorHolder.SetActive(false);
			}
		} else {
			transform.localScale = new Vector3(0.9f,0.9f,1f);
			indicatorHolder.SetActive(false);
		}
		// Looks up deal_point by scene name, which replaces any value given to setDealPoint before
		// Start.
		deal_point = GameObject.Find ("deal_point").GetComponent<Transform> ();
		playername.text = playerdata.getName ();
		if (playerdata.isUser ()) {
			// The user's own name label is kept invisible; updateShowPlayerName follows the same
			// rule.
			playername.canvasRenderer.SetAlpha(0);
		}
		// The avatar loads asynchronously, and onSpriteLoaded assigns it to head once it arrives.
		StartCoroutine(ZBTexasPokeGame.loadSpriteFromString(playerdata.getProfileImage(), onSpriteLoaded));
		updateMoney();
	}

	/// <summary>
	/// Paired with OnDisable so a disabled seat stops receiving player data updates.
	/// </summary>
	void OnEnable() {
		ZBTexasPokeGame.getInstance().onPlayerDataUpdateEvent += onPlayerDataUpdate;
	}

	void OnDisable() {
		// getInstance can return null here, so the unsubscribe is guarded.
		ZBTexasPokeGame game = ZBTexasPokeGame.getInstance();
		if (game != null) {
			game.onPlayerDataUpdateEvent -= onPlayerDataUpdate;
		}
	}

	/// <summary>
	/// Reloads the avatar only when both the update and this seat belong to the user; updates about
	/// other players are ignored.
	/// </summary>
	void onPlayerDataUpdate( PlayerData player )
	{
		if( player.isUser() && playerdata.isUser() )
		{
			StartCoroutine(ZBTexasPokeGame.loadSpriteFromString(player.getProfileImage(), onSpriteLoaded));
		}
	}

	/// <summary>
	/// Tints the indicator grey but leaves its fill unchanged; showIndicator restores white.
	/// </summary>
	public void hideIndicator() {
		indicator.color = Color.gray;
	}

	public void showIndicator() {
		indicator.color = Color.white;
	}

	/// <summary>
	/// Does nothing for other players' seats, before cards are dealt (card1 is negative), or when
	/// the indicator option is off.
	/// </summary>
	public void updateIndicator(int[] commonCards = null)
	{
		if (!playerdata.isUser()) return;
		if (playerdata.getCard1() < 0) return;
		if (!ZBTexasPokeGame.getInstance().isCardIndicatorOn()) return;
		showIndicator();
		StartCoroutine(doTheMath(commonCards));
	}

	/// <summary>
	/// Scores hole cards plus community cards. Preflop uses the two-card score. The flop score is
	/// also stored as AI.myPoint3Cards. On the turn, a score no better than the flop and at most
	/// 0.45 shows the flop score minus a random 0.045–0.065: flop 0.40 and turn 0.38 shows about
	/// 0.345. Otherwise the full score is averaged with the relative score, so 0.6 and 0.4 shows
	/// 0.5.
	/// </summary>
	IEnumerator doTheMath(int[] commonCards)
	{
		List<int> cardList = new List<int>();
		cardList.Add( playerdata.getCard1() );
		cardList.Add( playerdata.getCard2() );
		if (commonCards != null) {
			for (int i = 0; i < commonCards.Length; i ++) {
				cardList.Add(commonCards[i]);
			}
		}
		float realPoint = 0;
		float point = 0;
		if (commonCards == null) {
			point = AI.calculatePointTwoCards(cardList.ToArray());
		} else {
			point = AI.calculatePointWithoutCompare(cardList.ToArray());
		}
		if (commonCards == null) {
			realPoint = point;
		} else if (commonCards.Length == 3) {
			realPoint = point;
			AI.myPoint3Cards = point;
		} else if ((commonCards.Length == 4) && (point <= AI.myPoint3Cards) && (point <= .45f)) {
			realPoint = AI.myPoint3Cards - UnityEngine.Random.Range(.045f, .065f);
		}
		else {
			point = AI.calculatePoint(cardList.ToArray());
			AI.myPoint = point;
			float relPoint = AI.calculateRelativePoint(commonCards);
			realPoint = (point + relPoint) * 0.5f;
		}
		// A floor of 0.1 keeps part of the bar filled even for the weakest hands.
		if (realPoint < 0.1f) realPoint = 0.1f;
		AI.lastRealPoint = realPoint;
		float waitTime = 1.2f;
		// Preflop waits 0.1 s and later streets 1.2 s before the 0.5 s fill tween starts.
		if (commonCards == null) waitTime = 0.1f;
		yield return new WaitForSeconds(waitTime);
		indicator.DOFillAmount(realPoint, 0.5f);
	}

	/// <summary>
	/// Invoked by onSitDownClick; it stays null unless the owner assigns it.
	/// </summary>
	public delegate void OnSitDown();
	public OnSitDown onSitDown;
	public Image indicator;
	public GameObject indicatorHolder;
	public Transform rotateView;
	public Transform headAndFrame;
	private Animator headAnimator;

	/// <summary>
	/// An unchanged status returns early, except InAction: repeating InAction calls startCountDown
	/// again, which refills a running ring to 1.
	/// </summary>
	public void updatePlayerState( PlayerStatus newState)
	{
		PlayerStatus oldState = playerdata.getCurrentStatus();
		if( oldState == newState && newState != PlayerStatus.InAction ) return;
		playerdata.changeStatus( newState );

		if( playerdata.getCurrentStatus() == PlayerStatus.InAction )
		{
			StartCoroutine( startCountDownAfterRotate() );
		}
		else if(isInCounting && newState != PlayerStatus.InAction)
		{
			stopCountDown();
		}
		// Active, winning or losing seats get white text and no overlay; other seats get grey text
		// (163/255 ≈ 0.64) and the grey overlay at full alpha.
		if( playerdata.isPlayingGame () || newState == PlayerStatus.WinGame || newState == PlayerStatus.LoseGame) {
			
			playername.color = new Color(1,1,1);
			money.color = new Color(1,1,1);
			gray.canvasRenderer.SetAlpha(0);
		} else {
			playername.color = new Color (163f / 255f, 163f / 255f, 163f / 255f);
			money.color = new Color (163f / 255f, 163f / 255f, 163f / 255f);
			gray.canvasRenderer.SetAlpha(1);
		}
		// foldCardAnimate returns at once for the user's own seat, so only opponents' cards fly
		// back.
		if( newState == PlayerStatus.Fold )
		{
			foldCardAnimate();
		}
		if( newState == PlayerStatus.Fold || newState == PlayerStatus.WinGame
			|| newState == PlayerStatus.LoseGame || newState == PlayerStatus.Watching )
		{
			if (playerdata.isUser()) {
				hideIndicator();
			}
		}
		// Any status other than InAction puts the user's cards back on the poke_onescale
		// animation.
		if (newState != PlayerStatus.InAction && playerdata.isUser()) {
			StartCoroutine(playNormalAnimation());
		}
	}

	/// <summary>
	/// Empties the seat, shows the sit-down button and clears the indicator fill so the next sit
	/// starts from zero.
	/// </summary>
	public void standUp() {
		sitDown.SetActive (true);
		head.gameObject.SetActive (false);
		moneyPanel.SetActive (false);
		disableCard (card1.gameObject);
		disableCard (card2.gameObject);
		playerPot.hideAll ();
		indicatorHolder.SetActive (false);
		indicator.fillAmount = 0;
		giftbtn.SetActive (false);
	}

	/// <summary>
	/// Reverses standUp and enters Watching through updatePlayerState, so text colour and the grey
	/// overlay are applied too.
	/// </summary>
	public void sitDownSuccess() {
		sitDown.SetActive (false);
		head.gameObject.SetActive (true);
		moneyPanel.SetActive (true);
		if (ZBTexasPokeGame.getInstance ().isCardIndicatorOn ()) {
			indicatorHolder.SetActive (true);
		} else {
			indicatorHolder.SetActive (false);
		}
		indicator.fillAmount = 0;
		updatePlayerState (PlayerStatus.Watching);
		giftbtn.SetActive (true);
	}

	public void onSitDownClick() {
		ZBTexasPokeGame.getInstance().getSoundManager().playButtonHitSound();
		if (onSitDown != null)
			onSitDown();
	}

	public void rotateHead() {
		float duration = 0.1f;
		// Two loops of a 0.2 s full turn take 0.4 s, while the scale pulse to 1.1 and back takes
		// 0.2 s and runs alongside.
		headAndFrame.DORotate(new Vector3(0, 360f, 0), duration * 2, RotateMode.FastBeyond360 ).SetLoops(2).SetEase(Ease.Linear);

		Sequence sequence = DOTween.Sequence ();

		sequence.Append( headAndFrame.DOScale(new Vector3(1.1f, 1.1f, 1), duration) );
		sequence.Append( headAndFrame.DOScale(new Vector3(1, 1, 1), duration) );

		sequence.Play ();
	}

	/// <summary>
	/// The ring starts 0.3 s after the head spin begins.
	/// </summary>
	IEnumerator startCountDownAfterRotate() {
		rotateHead ();
		yield return new WaitForSeconds (0.3f);
		startCountDown ();
	}

	public void startCountDown()
	{
		// Resetting the colour to green re-arms the yellow hurry-up effect for this turn.
		changeCountingImage(Color.green);
		if(isInCounting) {
			countingImage.fillAmount= 1.0f;
		}else {
			isInCounting = true;
			countingImage.canvasRenderer.SetAlpha(1);
			rotateView.gameObject.SetActive(true);
			countingImage.fillAmount = 1f;
			// Started by name so that stopCountDown can stop it with
			// StopCoroutine("countingDown").
			StartCoroutine("countingDown");
		}
	}

	public void stopCountDown() {
		this.StopCoroutine("countingDown");
		isInCounting = false;
		countingImage.canvasRenderer.SetAlpha(0);
		rotateView.gameObject.SetActive(false);
		// Clears the z rotation left by countingDown so the next countdown starts upright.
		var eulerAngles = rotateView.localEulerAngles;
		eulerAngles.z = 0;
		rotateView.localEulerAngles = eulerAngles;
	}

	/// <summary>
	/// Each frame subtracts deltaTime times the current rate and clamps the fill at 0. The z
	/// rotation uses the fill before the subtraction, so a fill of 0.75 gives -90°. At or above 0.6
	/// the red channel grows as (1-next)*2.5, reaching 1 at 0.6. Below 0.6 the green channel is
	/// next*1.67, about 1 at 0.6 and 0 at 0. The loop runs until stopped, even after the fill
	/// reaches 0.
	/// </summary>
	IEnumerator countingDown() {
		while (isInCounting) {
			var sub_speed = Time.deltaTime * currentCountingVelocity;
			float next = countingImage.fillAmount - sub_speed;
			var eulerAngles = rotateView.localEulerAngles;
			eulerAngles.z = (countingImage.fillAmount-1 )*360;
			rotateView.localEulerAngles = eulerAngles;
			if (next < 0f) next = 0f;
			if(next >= 0.6f){
				countingImage.color = new Color((1-next)*2.5f, 1, 0);
			}else{
				countingImage.color = new Color(1, next*1.67f, 0);
			}
			// Every frame inside the 0.25–0.55 band asks for yellow, but changeCountingImage acts
			// only on the first one.
			if (next > 0.25f &&next <= 0.55f) {
				changeCountingImage(Color.yellow);
			}
			countingImage.fillAmount = next;
			yield return null;
		}
	}

	/// <summary>
	/// Only the user's seat plays the hurry-up sound, vibrates and shakes its cards.
	/// </summary>
	private void changeCountingImage( Color color) {
		if (countingColor == color)
			return;
		countingColor = color;
		if (color == Color.yellow && playerdata.isUser()) {
			ZBTexasPokeGame.getInstance().getSoundManager().playHurryUpSound();
			ZBTexasPokeGame.getInstance().callSystemVibrate();
			StartCoroutine(showShakeAnimation());
		}
	}

	private IEnumerator showShakeAnimation() {
		if (playerdata.isUser()) {
			animator1.Play("poke_shake");
			animator2.Play("poke_shake");
		}
		yield return null;
	}

	public void updateMoney()
	{
		// Active money at or below 0 while still playing shows ALL IN with the halo; otherwise the
		// halo is hidden except for a winner.
		if( playerdata.getActiveMoney() <= 0 && playerdata.isPlayingGame() )
		{
			showHalo ();
			string game_allin = LanguageService.Instance.GetStringByKey ("Game.AllIn", "ALL IN");
			money.text = "<color=#ffff00ff><b>" + game_allin + "</b></color>";
		}
		else
		{
			if (playerdata.getCurrentStatus () != PlayerStatus.WinGame) {
				hideHalo();
			}
			money.text = "$" + ZBTexasPokeGame.getLongStrForChips (playerdata.getActiveMoney ());
		}
		if (money.transform.parent != null) {
			RectTransform size = money.transform.parent.GetComponent<RectTransform> ();
			// Resizes the parent to fit the text plus 10 units of padding.
			size.sizeDelta = new Vector2 (money.preferredWidth + 10, size.sizeDelta.y);
		}
	}

	public void showHalo() {
		allin.SetActive (true);
	}

	public void hideHalo() {
		if (allin != null) {
			allin.SetActive (false);
		}
	}

	/// <summary>
	/// The win display reuses the all-in halo object.
	/// </summary>
	public void showWin() {
		showHalo();
		winFlag.canvasRenderer.SetAlpha(1);
	}

	public void hideWin() {
		hideHalo ();
		if (winFlag != null) {
			winFlag.canvasRenderer.SetAlpha(0);
		}
	}

	public void showFoldAnimation() {
		StartCoroutine(playFoldAnimation());
	}

	/// <summary>
	/// Mode 1 selects the normal rate; any other value selects the fast rate.
	/// </summary>
	public void setSpeed(int mode) {
		if (mode == 1) { // normal
			currentCountingVelocity = CountingVelocity;
		}
		else { // fast
			currentCountingVelocity = CountingVelocityFast;
		}
	}

	public void onSpriteLoaded( Sprite sprite )
	{
		head.sprite = sprite;
	}

	/// <summary>
	/// Shows cards without dealing motion; the user's seat goes through showHandCard, which also
	/// flips the cards face up.
	/// </summary>
	public void dealCardInstant()
	{
		if (playerdata.isUser()) {
			showHandCard();
		} else {
			card1.setCard(playerdata.getCard1());
			card1.gameObject.SetActive(true);
			card2.setCard(playerdata.getCard2());
			card2.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Clears the Y rotation that flip and fold animations may leave on the cards.
	/// </summary>
	private void resetCardRotationY()
	{
		Vector3 cardEulerAngles = card1.transform.localEulerAngles;
		cardEulerAngles.y = 0;
		card1.transform.localEulerAngles = cardEulerAngles;

		cardEulerAngles = card2.transform.localEulerAngles;
		cardEulerAngles.y = 0;
		card2.transform.localEulerAngles = cardEulerAngles;
	}

	/// <summary>
	/// Stores the values in playerdata first, because dealCard's fold checks and showHandCard read
	/// them back. Opponents' cards are shown at 0.7 scale.
	/// </summary>
	public void dealCardAnimate(int cardv1,int cardv2, Animator dealer) {
		resetCardRotationY();
		playerdata.dealCard (cardv1, cardv2);
		card1.setCard(cardv1);
		card2.setCard(cardv2);
		if (playerdata.isUser()) {
			card1.gameObject.SetActive(true);
			card2.gameObject.SetActive(true);
			showHandCard();
			// When the tutorial is at the instruction step, the deal ends the guide, moves it to
			// the card step, highlights the action groups, cards and indicator, and removes open
			// shop dialogs found by hierarchy path.
			if (ZBTexasPokeGame.getInstance().showTutorial && MonoSingletion<TutorialManager>.Instance.getCurrentGuideProcess() == GuideProcess.GuideProcessShowInstruction) {
				ZBTexasPokeGame.getInstance().prepareFlurryLogEvent("complete_beginner_guide");
				ZBTexasPokeGame.getInstance().completeTutorial();
				MonoSingletion<TutorialManager>.Instance.setCurrentGuideProcess(GuideProcess.GuideProcessShowCards);
				MonoSingletion<TutorialManager>.Instance.CancelHighLight();
				MonoSingletion<TutorialManager>.Instance.setHighLight("waiting_group", "label_actions", null);
				MonoSingletion<TutorialManager>.Instance.setHighLight("action_group", "label_actions", null);
				MonoSingletion<TutorialManager>.Instance.setHighLight(string.Empty, "label_hand_cards", card1.transform);
				MonoSingletion<TutorialManager>.Instance.setHighLight(string.Empty, "label_hand_cards", card2.transform);
				MonoSingletion<TutorialManager>.Instance.setHighLight(string.Empty, "label_card_power", indicatorHolder.transform);

				GameObject shopDialog = GameObject.Find("/Canvas/shop_dialog(Clone)");
				if (shopDialog != null) {
					GameObject.Destroy(shopDialog);
				}
				GameObject itemDialog = GameObject.Find("/Canvas/item_shop(Clone)");
				if (itemDialog != null) {
					GameObject.Destroy(itemDialog);
				}
				GameObject buyItemDialog = GameObject.Find("/Canvas/buy_item_dialog(Clone)");
				if (buyItemDialog != null) {
					GameObject.Destroy(buyItemDialog);
				}
				ZBTexasPokeGame.getInstance().tellGamePageCloseCurrentPanel();
				StartCoroutine(delayCancelHighLight());
			}
		} else {
			card1.transform.localScale = new Vector3(0.7f, 0.7f, 1);
			card2.transform.localScale = new Vector3(0.7f, 0.7f, 1);
			StartCoroutine(dealCard(dealer));
		}
	}

	/// <summary>
	/// Highlights become cancellable after 3 s and are removed 2 s after that.
	/// </summary>
	IEnumerator delayCancelHighLight() {
		yield return new WaitForSeconds(3.0f);
		MonoSingletion<TutorialManager>.Instance.setCanCancel();
		yield return new WaitForSeconds(2.0f);
		MonoSingletion<TutorialManager>.Instance.CancelHighLight();
	}

	/// <summary>
	/// An order below 1 shows both cards at once. Otherwise card1 waits (order-1)*DEALTIME, so seat
	/// order 3 waits 2 DEALTIME. Card2 waits another getDealCardDelay()*DEALTIME, one full round of
	/// the table.
	/// </summary>
	private IEnumerator dealCard(Animator dealer) {
		print ("player deal:"+playerdata.getName ());
		int order = ZBTexasPokeGame.getInstance ().roomHolder.getOrderForPlayer (playerdata);
		if (order < 1) {
			enableCard(card1.gameObject);
			enableCard(card2.gameObject);
			yield break;
		}
		inAnimateDeal = true;
		yield return new WaitForSeconds( (order -1)*Card.DEALTIME );
		// A negative card value means the hand was cleared while waiting, so dealing stops here.
		if(playerdata.getCard1() < 0 ) {//if folded, return;
			inAnimateDeal = false;
			yield break;
		}
		card1.setFaceDown ();
		enableCard(card1.gameObject);
		// Records the card's resting position as its destination, then places it at deal_point.
		card1.setDestination(card1.transform.position);
		card1.transform.position = deal_point.position;
		dealer.Play("deal");
		ZBTexasPokeGame.getInstance ().getSoundManager ().playDealSound ();
		int allplayers = ZBTexasPokeGame.getInstance ().roomHolder.getDealCardDelay () ;
		yield return new WaitForSeconds(allplayers * Card.DEALTIME );
		if(playerdata.getCard2 ()< 0 ) {//if folded, return;
			inAnimateDeal = false;
			yield break;
		}
		card2.setFaceDown ();
		enableCard(card2.gameObject);
		card2.setDestination(card2.transform.position);
		card2.transform.position = deal_point.position;
		dealer.Play("deal");
		ZBTexasPokeGame.getInstance ().getSoundManager ().playDealSound ();
		inAnimateDeal = false;
	}

	public void foldCardAnimate()
	{
		if( playerdata.isUser () ) return;
		// Acts only when card1 is shown and its value is negative. If a fold animation is already
		// running, the cards are reset instead of animated twice.
		if( card1.gameObject.activeSelf && playerdata.getCard1() < 0 ) {
			//hide all cards for fold player
			if (! inAnimateFold) {
				StartCoroutine(playFoldAnimation());
			} else {
				resetHandCard();
			}
		}
	}

	private IEnumerator playNormalAnimation() {
		animator1.Play("poke_onescale");
		animator2.Play("poke_onescale");
		yield return null;
	}

	/// <summary>
	/// Sends both cards face down to deal_point. After DEALTIME they jump back to their stored
	/// positions and are deactivated, so the next deal starts from the resting spot.
	/// </summary>
	private IEnumerator playFoldAnimation() {
		inAnimateFold = true;
		if (playerdata.isUser()) {
			animator1.Play("normal");
			animator2.Play("normal");
		}
		Vector3 originpos1 = card1.transform.position;
		Vector3 originpos2 = card2.transform.position;
		card1.setFaceDown ();
		card2.setFaceDown ();
		card1.setDestination(deal_point.position);
		card2.setDestination(deal_point.position);
		yield return new WaitForSeconds(Card.DEALTIME );
		card1.jumpTo(originpos1);
		card2.jumpTo(originpos2);
		card1.gameObject.SetActive(false);
		card2.gameObject.SetActive(false);
		inAnimateFold= false;
	}

	public void setPlayerData( PlayerData pd) {
		playerdata = pd;
	}

	public PlayerData getPlayerData() {
		return playerdata;
	}

	public void setDealPoint( Transform dealPoint) {
		deal_point = dealPoint;
	}

	public bool isPlayer( string id)
	{
		return playerdata.isPlayer(id);
	}

	/// <summary>
	/// Activates inactive cards with playerdata's values. The flip is skipped if card1 is already
	/// face up; otherwise it takes 1 s, with one card every 0.5 s.
	/// </summary>
	public void showHandCard()
	{
		if( !card1.gameObject.activeSelf )
		{
			int cardv = getPlayerData().getCard1();
			int cardv2 = getPlayerData().getCard2();
			card1.setCard( cardv );
			card2.setCard(cardv2);
			card1.gameObject.SetActive(true);
			card2.gameObject.SetActive(true);
		}

		if( card1.getFaceUp() ) return;
		StartCoroutine(delayShowHandCardAnimation());
	}

	private IEnumerator delayShowHandCardAnimation() {
		animator1.Play("poke_deal_right");
		yield return new WaitForSeconds(0.5f);
		animator2.Play("poke_deal_left");
		yield return new WaitForSeconds(0.5f);
		card1.setFaceUp();
		card2.setFaceUp ();
	}

	/// <summary>
	/// Index 0 selects card1 and any other index selects card2; glow and gray are always set to
	/// opposite values.
	/// </summary>
	public void setCardGlow(int idx, bool glow) {
		if (idx == 0) {
			card1.setGlow(glow);
			card1.setGray(!glow);
		} else {
			card2.setGlow(glow);
			card2.setGray(!glow);
		}
	}

	public void setAllCardGray(bool on) {
		card1.setGray(on);
		card2.setGray(on);
	}

	public void resetHandCard()
	{
		card1.setFaceDown();
		card2.setFaceDown();
		StartCoroutine(resetCardAnimState(card1.gameObject));
		StartCoroutine(resetCardAnimState(card2.gameObject));
	}

	private void disableCard(GameObject card) {
		card.SetActive (false);
	}

	private void enableCard(GameObject card) {
		card.SetActive(true);
	}

	/// <summary>
	/// Animator.Play applies on the next update, so the card waits one frame if the state is not
	/// yet normal before it is deactivated.
	/// </summary>
	private IEnumerator resetCardAnimState(GameObject card)
	{
		Animator animator = card.GetComponent<Animator>();
		animator.Play("normal");
		AnimatorStateInfo info = animator.GetCurrentAnimatorStateInfo(0);
		if(info.fullPathHash != Animator.StringToHash("Base Layer.normal")) {
			yield return null;
		}
		card.SetActive(false);
	}

	/// <summary>
	/// A folded seat with a round bet of 0 shows a bare fold flag. Call types 0–3 choose the blind,
	/// check, call or bet flag. Any other value hides the pot, and only then is the name shown.
	/// </summary>
	public void updatePot()
	{
		bool hidden = false;
		if( playerdata.isFolded() )
		{
			if (playerdata.getRoundBet() == 0) {
				playerPot.showFoldFlag();
			} else {
				playerPot.showFoldFlag("$" + ZBTexasPokeGame.getShotStrForChips(playerdata.getRoundBet()));
			}
		}
		else if( playerdata.getCallType() == 0 )
		{
			playerPot.showBlindFlag("$" + ZBTexasPokeGame.getShotStrForChips(playerdata.getRoundBet()));
		}
		else if( playerdata.getCallType() == 1 )
		{
			playerPot.showCheckFlag();
		}
		else if( playerdata.getCallType() == 2 )
		{
			playerPot.showCallFlag("$" + ZBTexasPokeGame.getShotStrForChips(playerdata.getRoundBet()));
		}
		else if( playerdata.getCallType() == 3 )
		{
			playerPot.showBetFlag("$" + ZBTexasPokeGame.getShotStrForChips(playerdata.getRoundBet()));
		}
		else
		{
			playerPot.hideAll();
			hidden = true;
		}
		updateShowPlayerName(hidden);

	}

	public void hidePot() {
		playerPot.hideAll ();
	}

	/// <summary>
	/// The parameter is true when the pot flag is hidden; the user's own name stays invisible
	/// either way.
	/// </summary>
	private void updateShowPlayerName(bool on) {
		if (playerdata.isUser()) {
			playername.canvasRenderer.SetAlpha(0);
		} else if (on) {
			playername.canvasRenderer.SetAlpha (1);
		} else {
			playername.canvasRenderer.SetAlpha (0);
		}
	}

	public void updateDealerFlag() {
		if ( playerdata.isDealer() ) {
			dImg.canvasRenderer.SetAlpha(1);
		} else {
			dImg.canvasRenderer.SetAlpha(0);
		}
	}

	public Vector3 getChipPos()
	{
		return chipPanel.transform.position;
	}

	public Vector3 getPlayerPotPos()
	{
		return playerPot.transform.position;
	}

	public void showDetailInfoPanel() {
		ZBTexasPokeGame.getInstance().getSoundManager().playButtonHitSound();
		// The UI manager is looked up by name on first use and then cached.
		if (manager == null) {
			manager = GameObject.Find("GamePageUIManager").GetComponent<GamePageUIManager>();
		}
		manager.showUserDetailInfo(playerdata);
	}

	/// <summary>
	/// Gifting is blocked while the local user is standing, or watching in an Sng room.
	/// </summary>
	public void sendGift() {
		if (ZBTexasPokeGame.getInstance().player.getStandUp()) {
			return;
		}
		if (ZBTexasPokeGame.getInstance().isSngroom() && ZBTexasPokeGame.getInstance().player.getCurrentStatus() == PlayerStatus.Watching) {
			return;
		}
		if (manager == null) {
			manager = GameObject.Find("GamePageUIManager").GetComponent<GamePageUIManager>();
		}
		manager.openDecorantionShop(playerdata);
	}

	/// <summary>
	/// Seat indexes 0–8 each have fixed anchored positions for the dealer badge and pot; any other
	/// index leaves both unchanged.
	/// </summary>
	public void setPosIndex(int idx) {
		switch (idx) {
		case 0:
			setGameObjectPos(playerPot.gameObject, 0, 102.9f);
			setGameObjectPos(dlabel, 15.1f, -16);
			break;
		case 1:
			setGameObjectPos(dlabel, 31, -9);
			setGameObjectPos(playerPot.gameObject, 32.8f, 105.8f);
			break;
		case 2:
			setGameObjectPos(dlabel, 159, -12);
			setGameObjectPos(playerPot.gameObject, 136, 62);
			break;
		case 3:
			setGameObjectPos(dlabel, 159, -12);
			setGameObjectPos(playerPot.gameObject, 128, -75);
			break;
		case 4:
			setGameObjectPos(dlabel, 10, -156);
			setGameObjectPos(playerPot.gameObject, 29.0f, -144.0f);
			break;
		case 5:
			setGameObjectPos(dlabel, 6f, -152f);
			setGameObjectPos(playerPot.gameObject, -31.3f, -143.9f);
			break;
		case 6:
			setGameObjectPos(dlabel, -40.1f, -118.3f);
			setGameObjectPos(playerPot.gameObject, -115.6f, -85.8f);
			break;
		case 7:
			setGameObjectPos(dlabel, -43.8f, -59.6f);
			setGameObjectPos(playerPot.gameObject, -114.7f, 94.4f);
			break;
		case 8:
			setGameObjectPos(dlabel, 11.2f, -24.3f);
			setGameObjectPos(playerPot.gameObject, -20, 104.7f);
			break;
		default:
			break;
		}
	}

	/// <summary>
	/// Needs a RectTransform on gobj; it sets the anchored position, not the world position.
	/// </summary>
	private void setGameObjectPos(GameObject gobj, float x, float y) {
		RectTransform rt = gobj.GetComponent<RectTransform>();
		rt.anchoredPosition = new Vector2(x, y);
	}
}
