/*
 * Runs the poker home screen. Start caches the animators, pauses them, and then releases them in a
 * staggered order. It records which scene the player came from. It then either starts the tutorial
 * highlight or runs the normal launch checks: ads, kick-off message, sign-in award, update and
 * discount dialogs. Playing a game takes this path: showLoading, an enter call on the
 * ZBTexasPokeGame singleton, then waitForEnterRoom, which polls until the room is entered and only
 * then switches scene. Discount timing is shared through the PlayerPrefs key
 * "g_discount_lasttime", which holds DateTime ticks, and sign-in dates are compared as MM/dd/yyyy
 * strings.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using Language;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using ZBTexasPoker;

public class HomePageUIManager : MonoBehaviour
{
	public GameObject mCanvas;

	public GameObject startBtn;

	public GameObject roomBtn;

	public GameObject sngBtn;

	public GameObject adBtn;

	/// <summary>
	/// The NoWrapper objects are the ones moved by showAdBtn and hideAdBtn, while the Animators
	/// come from the wrapper objects above.
	/// </summary>
	public GameObject startBtnNoWrapper;

	public GameObject roomBtnNoWrapper;

	public GameObject sngBtnNoWrapper;

	public GameObject adBtnNoWrapper;

	public GameObject bottomBar;

	public GameObject giftPanel;

	public GameObject friendPanel;

	public GameObject mask;

	public GameObject loading;

	public Text tips;

	public GameObject avatar;

	public GameObject shopPanel;

	public DecorationShopHolder decorationShopPrefab;

	public TableEditor tableEditor;

	public SNGTableEditor sngTableEditor;

	public PersonalPanelHolder personalPrefab;

	public SimpleAlertDialog alertDialogPrefab;

	public ShopDialog shopDialogPrefab;

	public SignDialog signDialog;

	public DiscountDialog discountDialog;

	/// <summary>
	/// Toggled together with the four bottom-bar rects below, whose x positions shift to make room
	/// for it.
	/// </summary>
	public GameObject discountBtn;

	public RectTransform friendsBtnRect;

	public RectTransform giftBtnRect;

	public RectTransform settingsBtnRect;

	public RectTransform signBtnRect;

	public GameObject slotBtn;

	/// <summary>
	/// Panel last opened through toggleDialogPanel, or null after it is toggled closed; only one
	/// panel is tracked at a time.
	/// </summary>
	private GameObject currentPanel;

	public GameObject handRanksDialog;

	public LevelBar levelBar;

	public Text discountCounterText;

	public GameObject loadingSlot;

	private Animator startBtnAnimator;

	private Animator roomBtnAnimator;

	private Animator sngBtnAnimator;

	private Animator adBtnAnimator;

	private Animator bottombarAnimator;

	private Animator avatarAnimator;

	/// <summary>
	/// Seconds until the next avatar blink, drawn from 2 to 7 on each loop.
	/// </summary>
	private float nextTime;

	/// <summary>
	/// Loop condition for showTips; hideLoading clears it and also stops the coroutine by name.
	/// </summary>
	private bool isShowTips;

	/// <summary>
	/// MainGame preload, created only when ramType is 0. It is kept across a timed-out attempt, so
	/// the next attempt reuses it instead of loading again.
	/// </summary>
	private AsyncOperation async;

	/// <summary>
	/// Set by showAdBtn and hideAdBtn. It decides whether the ad button animates and how much delay
	/// hideSceneAnimation adds. During Start it is still false when showSceneAnimation runs.
	/// </summary>
	private bool isShowAd;

	/// <summary>
	/// True when checkSignAward opened the sign dialog during this Start; checkPullConfig then
	/// skips the launch discount dialog.
	/// </summary>
	private bool showSign;

	/// <summary>
	/// These are the Y positions for start, room and sng when the ad button is hidden, and for
	/// start, room, sng and ad when it is shown: the same steps, around the same middle.
	/// </summary>
	private int[] noAdsPositionY = new int[3] { -40, -60, -80 };

	private int[] adsPositionY = new int[4] { -30, -50, -70, -90 };

	/// <summary>
	/// Name of the scene shown before Home; the value "Loading" suppresses the full-screen ad.
	/// </summary>
	private string lastSceneName;

	/// <summary>
	/// Slots scene loaded in the background with activation held; it stays null when ramType is 0,
	/// so delayStartSlot loads the scene directly.
	/// </summary>
	private AsyncOperation asyncToSLot;

	private void Start()
	{
		// These must be cached before makeSceneStandBy and showSceneAnimation, which use them.
		startBtnAnimator = startBtn.GetComponent<Animator>();
		roomBtnAnimator = roomBtn.GetComponent<Animator>();
		sngBtnAnimator = sngBtn.GetComponent<Animator>();
		adBtnAnimator = adBtn.GetComponent<Animator>();
		bottombarAnimator = bottomBar.GetComponent<Animator>();
		avatarAnimator = avatar.GetComponent<Animator>();
		// Freezing the buttons first means each one holds still until its own delay in
		// showSceneAnimation expires.
		makeSceneStandBy();
		showSceneAnimation();
		ZBTexasPokeGame.getInstance().currentCanvas = GameObject.Find("Canvas").transform;
		// When returning from the slots scene, the slot balance is copied into the bottom bar.
		if (ZBTexasPokeGame.getInstance().currentSceneName == "slots")
		{
			bottomBar.GetComponent<PlayerInfoHolder>().updateMoneyFromSlot(MonoSingletion<PlayerDataSlot>.Instance.Money);
		}
		// The previous scene name has to be read before it is overwritten with "Home".
		lastSceneName = ZBTexasPokeGame.getInstance().currentSceneName;
		ZBTexasPokeGame.getInstance().currentSceneName = "Home";
		// The normal path runs when the tutorial is off or the guide has already reached the
		// PlayNow step.
		if (!ZBTexasPokeGame.getInstance().showTutorial || MonoSingletion<TutorialManager>.Instance.getCurrentGuideProcess() >= GuideProcess.GuideProcessPlayNow)
		{
			ZBTexasPokeGame.getInstance().sendFlurryLogEvent();
			if (lastSceneName != "Loading")
			{
				ZBTexasPokeGame.getInstance().showFullAd();
			}
			checkLeftMoeny();
			checkShowAdBtn();
			// If a kick-off message is shown, the sign, config and discount dialogs are skipped
			// for this visit, though the discount countdown still starts.
			if (!tryShowMsgIfNeeded())
			{
				// showSign must be set before checkPullConfig, because it gates the launch
				// discount dialog there.
				showSign = checkSignAward();
				checkPullConfig();
				checkShowDiscountAccordingToMoneyAndWinCount();
			}
			StartCoroutine(discountCountDown());
		}
		else
		{
			hideAdBtn();
			hideDiscountBtn();
			startTutorial();
		}
		// These three coroutines run on both the tutorial and the normal path.
		StartCoroutine(delayLoadLeaderBoardList());
		StartCoroutine(avaterWink());
		StartCoroutine(preloadSlot());
	}

	private void startTutorial()
	{
		ZBTexasPokeGame.getInstance().prepareFlurryLogEvent("start_beginner_guide");
		MonoSingletion<TutorialManager>.Instance.toNewScene("Home");
		// The first argument is the hierarchy path of the play-now button under the canvas.
		MonoSingletion<TutorialManager>.Instance.setHighLight("base_layer/start_btn_wrapper/start_btn", "label_playnow", null);
	}

	public void onClickAvatar()
	{
	}

	private IEnumerator preloadSlot()
	{
		UISwitchManager.Instance.presetSlot();
		UISwitchManager.Instance.setUIElement();
		// With ramType 0 the button appears at once and no preload happens. Otherwise the slots
		// scene starts loading after 0.8 s, and the button appears 0.2 s later.
		if (ZBTexasPokeGame.getInstance().ramType == 0)
		{
			slotBtn.SetActive(true);
		}
		else
		{
			yield return new WaitForSeconds(0.8f);
			asyncToSLot = SceneManager.LoadSceneAsync("slots");
			// Holding activation keeps the loaded scene waiting until delayStartSlot sets the flag
			// to true.
			asyncToSLot.allowSceneActivation = false;
			yield return new WaitForSeconds(0.2f);
			slotBtn.SetActive(true);
		}
	}

	public void openSlotGame()
	{
		ZBTexasPokeGame.getInstance().getSoundManager().playButtonHitSound();
		ZBTexasPokeGame.getInstance().flurryLogEvent("play_slot");
		// The poker chip total is handed to the slot player data before the scene changes.
		MonoSingletion<PlayerDataSlot>.Instance.setStartUpMoney(ZBTexasPokeGame.getInstance().player.getTotalMoney());
		StartCoroutine(delayStartSlot());
	}

	private IEnumerator delayStartSlot()
	{
		yield return new WaitForEndOfFrame();
		// The loading overlay is only needed when there is no held preload to activate.
		if (asyncToSLot == null)
		{
			loadingSlot.SetActive(true);
			SceneManager.LoadSceneAsync("slots");
		}
		else
		{
			asyncToSLot.allowSceneActivation = true;
		}
	}

	private IEnumerator avaterWink()
	{
		while (true)
		{
			// The float overload of Random.Range is inclusive, so each gap is between 2 and 7
			// seconds.
			nextTime = UnityEngine.Random.Range(2f, 7f);
			yield return new WaitForSeconds(nextTime);
			// The int overload returns 0 or 1, so each blink clip plays about half the time. The
			// loop ends only when the coroutine is stopped or the object is destroyed.
			if (UnityEngine.Random.Range(0, 2) < 1)
			{
				avatarAnimator.Play("CloseEye");
			}
			else
			{
				avatarAnimator.Play("CloseEye2");
			}
		}
	}

	private void checkLeftMoeny()
	{
		ZBTexasPokeGame.getInstance().checkLeftMoney();
	}

	private void checkShowAdBtn()
	{
		if (ZBTexasPokeGame.getInstance().shouldShowAdButton())
		{
			showAdBtn();
		}
		else
		{
			hideAdBtn();
		}
	}

	public void showAdBtn()
	{
		adBtnNoWrapper.SetActive(true);
		isShowAd = true;
		// The four buttons sit 20 units apart, from -30 down to -90.
		startBtnNoWrapper.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, adsPositionY[0]);
		roomBtnNoWrapper.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, adsPositionY[1]);
		sngBtnNoWrapper.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, adsPositionY[2]);
		adBtnNoWrapper.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, adsPositionY[3]);
	}

	public void hideAdBtn()
	{
		adBtnNoWrapper.SetActive(false);
		isShowAd = false;
		startBtnNoWrapper.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, noAdsPositionY[0]);
		roomBtnNoWrapper.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, noAdsPositionY[1]);
		sngBtnNoWrapper.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, noAdsPositionY[2]);
	}

	private bool tryShowMsgIfNeeded()
	{
		return ZBTexasPokeGame.getInstance().showKickOffMsg();
	}

	private void makeSceneStandBy()
	{
		// Only the four main buttons are frozen here; the bottom bar and avatar animators keep
		// running.
		startBtnAnimator.speed = 0f;
		roomBtnAnimator.speed = 0f;
		sngBtnAnimator.speed = 0f;
		adBtnAnimator.speed = 0f;
	}

	public void showSceneAnimation()
	{
		// The buttons are released top to bottom at 0, 0.15, 0.3 and 0.45 s, and the bottom bar at
		// once. The isHidden bool is set to true here and to false in hideSceneAnimation.
		StartCoroutine(showBtnAnimation(startBtnAnimator, 0f, "isHidden", true));
		StartCoroutine(showBtnAnimation(roomBtnAnimator, 0.15f, "isHidden", true));
		StartCoroutine(showBtnAnimation(sngBtnAnimator, 0.3f, "isHidden", true));
		if (isShowAd)
		{
			StartCoroutine(showBtnAnimation(adBtnAnimator, 0.45f, "isHidden", true));
		}
		StartCoroutine(showBtnAnimation(bottombarAnimator, 0f, "isHidden", true));
	}

	private void hideSceneAnimation()
	{
		// Release runs in reverse order. With the ad button shown the delays are 0, 0.2, 0.4 and
		// 0.6 s; without it they are 0, 0.2 and 0.4 s.
		float delay = 0f;
		if (isShowAd)
		{
			delay = 0.2f;
			StartCoroutine(showBtnAnimation(adBtnAnimator, 0f, "isHidden", false));
		}
		StartCoroutine(showBtnAnimation(sngBtnAnimator, delay, "isHidden", false));
		StartCoroutine(showBtnAnimation(roomBtnAnimator, delay + 0.2f, "isHidden", false));
		StartCoroutine(showBtnAnimation(startBtnAnimator, delay + 0.4f, "isHidden", false));
		StartCoroutine(showBtnAnimation(bottombarAnimator, 0f, "isHidden", false));
	}

	private IEnumerator showBtnAnimation(Animator animator, float delay, string param, bool value)
	{
		// The bool is set immediately, but the animator is held at speed 0 for the delay, so the
		// transition visibly starts only when speed returns to 1.
		animator.SetBool("isHidden", value);
		animator.speed = 0f;
		yield return new WaitForSeconds(delay);
		animator.speed = 1f;
	}

	public void toggleDialogPanel(GameObject dialogPanel)
	{
		ZBTexasPokeGame.getInstance().getSoundManager().playButtonHitSound();
		// A null panel is ignored, apart from the click sound.
		if (dialogPanel != null)
		{
			if (dialogPanel.activeSelf)
			{
				dialogPanel.SetActive(false);
				currentPanel = null;
			}
			else
			{
				dialogPanel.SetActive(true);
				currentPanel = dialogPanel;
			}
			// The mask follows the panel's new active state, so it hides whenever the toggled
			// panel closes.
			if (mask != null)
			{
				mask.SetActive(dialogPanel.activeSelf);
			}
		}
	}

	public void closeCurrentPanel()
	{
		if (currentPanel != null)
		{
			toggleDialogPanel(currentPanel);
		}
	}

	public void closeCurrentPanelAndShowAnother(GameObject newpanel)
	{
		if (currentPanel != null)
		{
			toggleDialogPanel(currentPanel);
		}
		// If newpanel is the current panel, it is closed and then opened again.
		toggleDialogPanel(newpanel);
	}

	public void closeCurrentPanelAndShowShop()
	{
		if (currentPanel != null)
		{
			toggleDialogPanel(currentPanel);
		}
		// The shop is instantiated rather than toggled, so it is not tracked in currentPanel.
		onOpenShopDialog();
	}

	private IEnumerator delayLoadLeaderBoardList()
	{
		// The friend and world ranking lists are requested 0.6 s after the scene starts.
		yield return new WaitForSeconds(0.6f);
		ZBTexasPokeGame.getInstance().updateFriendList();
		ZBTexasPokeGame.getInstance().updateWorldRankingList();
	}

	private bool checkEnoughMoney()
	{
		long totalMoney = ZBTexasPokeGame.getInstance().player.getTotalMoney();
		// The check uses the minimum buy-in of room type 0. When it fails, a dialog is shown and
		// false is returned, so the caller does not enter a room.
		if (totalMoney < GameRoomData.getMinBuyIn(0))
		{
			ZBTexasPokeGame.getInstance().flurryLogEvent("no_money_to_play");
			GameObject alertPrefab = Resources.Load<GameObject>("prefab/simple_alert_dialog");
			string title = LanguageService.Instance.GetStringByKey("Game.NotEnoughChips", "Not enough chips");
			string message = LanguageService.Instance.GetStringByKey("NotEnoughChipsToPlay", "You do not have enough chips to enter room. Get more chips to enjoy the game?");
			SimpleAlertDialog simpleAlertDialog = SimpleAlertDialog.createAndAdd(alertPrefab.GetComponent<SimpleAlertDialog>(), mCanvas.transform, title, message);
			simpleAlertDialog.setButtons(LanguageService.Instance.GetStringByKey("NO", "NO"), LanguageService.Instance.GetStringByKey("GetChips", "Get Chips"));
			// Button 0 ("NO") tries the discount dialog, which appears only if the config allows
			// it; button 1 opens the shop.
			simpleAlertDialog.onButton = delegate(int idx)
			{
				if (idx == 0)
				{
					forceShowDiscountDialog();
				}
				else
				{
					onOpenShopDialog();
				}
			};
			return false;
		}
		return true;
	}

	public void onBtnPlayNow()
	{
		// The tutorial step advances to PlayNow even if the money check below then fails.
		if (ZBTexasPokeGame.getInstance().showTutorial && MonoSingletion<TutorialManager>.Instance.getCurrentGuideProcess() < GuideProcess.GuideProcessPlayNow)
		{
			MonoSingletion<TutorialManager>.Instance.CancelHighLight();
			MonoSingletion<TutorialManager>.Instance.setCurrentGuideProcess(GuideProcess.GuideProcessPlayNow);
		}
		ZBTexasPokeGame.getInstance().getSoundManager().playButtonHitSound();
		if (checkEnoughMoney())
		{
			ZBTexasPokeGame.getInstance().flurryLogEvent("play_now");
			showLoading();
			// Room type 2 is requested, and waitForEnterRoom then polls for the result.
			ZBTexasPokeGame.getInstance().enterRoom(2, false);
			StartCoroutine(waitForEnterRoom());
		}
	}

	private IEnumerator waitForEnterRoom()
	{
		// Only ramType 0 preloads MainGame with activation held; other types load it synchronously
		// once the room is entered.
		if (ZBTexasPokeGame.getInstance().ramType == 0)
		{
			Debug.LogError("开启async");
			if (async == null)
			{
				async = SceneManager.LoadSceneAsync("MainGame");
				async.allowSceneActivation = false;
			}
		}
		// The loop polls every 0.1 s, so 600 polls give roughly a 60-second limit, in addition to
		// the timeout flag.
		int count = 0;
		while (true)
		{
			if (ZBTexasPokeGame.getInstance().isEnterRoom())
			{
				Debug.LogError("已经进房间了啊");
				break;
			}
			count++;
			if (ZBTexasPokeGame.getInstance().enterRoomTimeOut || count > 600)
			{
				// A timeout during the tutorial's PlayNow step completes the tutorial, so the
				// guide is not left waiting.
				if (ZBTexasPokeGame.getInstance().showTutorial && MonoSingletion<TutorialManager>.Instance.getCurrentGuideProcess() == GuideProcess.GuideProcessPlayNow)
				{
					ZBTexasPokeGame.getInstance().completeTutorial();
				}
				// Clearing the flag stops the next attempt from timing out immediately.
				ZBTexasPokeGame.getInstance().enterRoomTimeOut = false;
				Debug.LogError("进房间超时");
				hideLoading();
				// Replays the entrance animation after hiding the loading overlay.
				showSceneAnimation();
				yield break;
			}
			yield return new WaitForSeconds(0.1f);
		}
		if (async != null)
		{
			Debug.LogError("使用async");
			async.allowSceneActivation = true;
		}
		else
		{
			SceneManager.LoadScene("MainGame");
		}
	}

	public void onBtnRoomSelect()
	{
		ZBTexasPokeGame.getInstance().getSoundManager().playButtonHitSound();
		toggleDialogPanel(tableEditor.gameObject);
	}

	public void onSngBtnSelect()
	{
		ZBTexasPokeGame.getInstance().getSoundManager().playButtonHitSound();
		toggleDialogPanel(sngTableEditor.gameObject);
	}

	public void enterSelectedRoomType(int roomtype, bool fast, bool autobuyin, long buyin, bool nineplayer)
	{
		ZBTexasPokeGame.getInstance().flurryLogEvent("special_room");
		showLoading();
		// The arguments are reordered here: buyin comes first, then room type, speed, auto buy-in
		// and table size, with a final false.
		ZBTexasPokeGame.getInstance().enterSpecifialRoom(buyin, roomtype, fast, autobuyin, nineplayer, false);
		StartCoroutine(waitForEnterRoom());
	}

	public void enterSNGRoom(long buyin, bool nineplayer)
	{
		ZBTexasPokeGame.getInstance().flurryLogEvent("sng_room");
		showLoading();
		ZBTexasPokeGame.getInstance().enterSNGRoom(buyin, nineplayer);
		StartCoroutine(waitForEnterRoom());
	}

	private void showLoading()
	{
		loading.SetActive(true);
		isShowTips = true;
		// The coroutine is started by name because StopCoroutine with a string only stops
		// coroutines that were started by that string.
		StartCoroutine("showTips");
	}

	private void hideLoading()
	{
		loading.SetActive(false);
		isShowTips = false;
		StopCoroutine("showTips");
	}

	private IEnumerator showTips()
	{
		while (isShowTips)
		{
			// The first tip appears at once, and a new one replaces it every 5 seconds.
			tips.text = ZBTexasPokeGame.getInstance().getRandomTips();
			yield return new WaitForSeconds(5f);
		}
	}

	public void onBtnAdVideo()
	{
		ZBTexasPokeGame.getInstance().flurryLogEvent("watch_ad_video");
		ZBTexasPokeGame.getInstance().playAdVideo("home");
	}

	public void showDecorationShopInTab(int idx)
	{
		ZBTexasPokeGame.getInstance().getSoundManager().playButtonHitSound();
		Transform canvas = GameObject.Find("Canvas").transform;
		// The tab is chosen before the shop is parented. SetParent with false keeps the prefab's
		// local layout instead of its world position.
		DecorationShopHolder decorationShopHolder = UnityEngine.Object.Instantiate(decorationShopPrefab, Vector3.zero, Quaternion.identity);
		decorationShopHolder.selectTab(idx);
		decorationShopHolder.transform.SetParent(canvas, false);
	}

	public void sendInAppPurchase(string key)
	{
		ZBTexasPokeGame.getInstance().sendBuyChips(key);
	}

	public void onOpenShopDialog()
	{
		ZBTexasPokeGame.getInstance().getSoundManager().playButtonHitSound();
		Transform canvas = GameObject.Find("Canvas").transform;
		// Each call creates a new shop instance under the canvas, tagged with "home" as its
		// source.
		ShopDialog shopDialog = UnityEngine.Object.Instantiate(shopDialogPrefab, Vector3.zero, Quaternion.identity);
		shopDialog.setFrom("home");
		shopDialog.transform.SetParent(canvas, false);
	}

	public void openLocalPlayerInfoDialog()
	{
		ZBTexasPokeGame.getInstance().getSoundManager().playButtonHitSound();
		openPersonalInfoDialog(ZBTexasPokeGame.getInstance().player);
	}

	public void openPersonalInfoDialog(PlayerData data)
	{
		PersonalPanelHolder personalPanelHolder = UnityEngine.Object.Instantiate(personalPrefab);
		personalPanelHolder.setUserPlayerData(data);
		Transform canvas = GameObject.Find("Canvas").transform;
		personalPanelHolder.transform.SetParent(canvas, false);
	}

	private void forceShowDiscountDialog()
	{
		PullConfigResponse pullConfig = ZBTexasPokeGame.getInstance().pullConfig;
		// A missing config means nothing is shown.
		if (pullConfig == null)
		{
			return;
		}
		DiscountResponse discount = pullConfig.discount;
		// The discount needs hasDiscount and both product indexes above 0.
		if (discount.hasDiscount && discount.originalIndex > 0 && discount.discountIndex > 0)
		{
			// If the discount window has expired, it restarts now, so this dialog always opens
			// with a fresh countdown.
			if (!inDiscountTime())
			{
				PlayerPrefs.SetString("g_discount_lasttime", DateTime.Now.Ticks.ToString());
			}
			showDiscountBtn();
			discountDialog.gameObject.SetActive(true);
			discountDialog.setup(discount, "discount_no_money");
		}
	}

	private void checkShowDiscountAccordingToMoneyAndWinCount()
	{
		// The win count is read and reset to zero, so each batch of wins is considered once. Zero
		// wins skips the whole check.
		int winCount = ZBTexasPokeGame.getInstance().winCount;
		ZBTexasPokeGame.getInstance().winCount = 0;
		if (winCount <= 0)
		{
			return;
		}
		long totalMoney = ZBTexasPokeGame.getInstance().player.getTotalMoney();
		// For example, 3000 chips with 1 win triggers the check, 8000 chips with 5 wins triggers
		// it, and 8000 chips with 2 wins does not.
		if (totalMoney < 5000 || winCount >= 5)
		{
			PullConfigResponse pullConfig = ZBTexasPokeGame.getInstance().pullConfig;
			if (pullConfig == null)
			{
				return;
			}
			DiscountResponse discount = pullConfig.discount;
			if (discount.hasDiscount && discount.originalIndex > 0 && discount.discountIndex > 0)
			{
				// When the window has expired, only the under-5000 case restarts it; a richer
				// player with an expired window gets no dialog.
				if (!inDiscountTime())
				{
					if (totalMoney >= 5000)
					{
						return;
					}
					PlayerPrefs.SetString("g_discount_lasttime", DateTime.Now.Ticks.ToString());
				}
				showDiscountBtn();
				discountDialog.gameObject.SetActive(true);
				string scene = ((totalMoney < 5000) ? "discount_money<5k" : "discount_play>5");
				discountDialog.setup(discount, scene);
			}
		}
	}

	private void checkPullConfig()
	{
		PullConfigResponse pullConfig = ZBTexasPokeGame.getInstance().pullConfig;
		if (pullConfig != null)
		{
			UpdateResponse update = pullConfig.update;
			DiscountResponse discount = pullConfig.discount;
			bool updateShown = checkUpdate(update);
			// The launch discount dialog is held back when an update or sign dialog is already
			// showing, so they do not stack.
			if (!updateShown && !showSign)
			{
				checkDiscount(discount);
			}
			// The button's visibility follows the discount window whether or not the dialog
			// opened.
			if (inDiscountTime())
			{
				showDiscountBtn();
			}
			else
			{
				hideDiscountBtn();
			}
		}
	}

	private bool checkUpdate(UpdateResponse update)
	{
		if (update == null)
		{
			return false;
		}
		// The update prompt is never shown on iPhone.
		if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			return false;
		}
		if (ZBTexasPokeGame.getInstance().showedUpdateThisTime)
		{
			return false;
		}
		// The flag is set before the version checks, so even a session that shows no dialog does
		// not check again.
		ZBTexasPokeGame.getInstance().showedUpdateThisTime = true;
		int versionDiff = update.lastestVersionCode - ZBTexasPokeGame.getInstance().getVersionCode();
		// versionDiff counts how many versions behind the client is. Falling below the recommend
		// threshold clears the stored refusals.
		if (versionDiff < update.maxDiffRecommendUpdate)
		{
			PlayerPrefs.SetInt("refuseUpdateTimes", 0);
		}
		// An up-to-date client clears the reward flag, so a later forced update can pay the reward
		// again.
		if (versionDiff == 0)
		{
			PlayerPrefs.SetInt("isRewardedForOverRefuseTime", 0);
		}
		int isRewardedForOverRefuseTime = PlayerPrefs.GetInt("isRewardedForOverRefuseTime", 0);
		int refuseUpdateTimes = PlayerPrefs.GetInt("refuseUpdateTimes", 0);
		bool isOverMaxRefuseTime = false;
		if (refuseUpdateTimes >= update.maxRefuseUpdateTimes)
		{
			isOverMaxRefuseTime = true;
		}
		// The forced dialog has only an Update button and does not close on a background tap. For
		// example, with maxRefuseUpdateTimes 3 and 3 stored refusals, it is forced even below
		// maxDiffForceUpdate.
		if (versionDiff >= update.maxDiffForceUpdate || isOverMaxRefuseTime)
		{
			string title = LanguageService.Instance.GetStringByKey("Home.CheckUpdateTitle", "Update new version");
			string message = LanguageService.Instance.GetStringByKey("Home.CheckUpdateContent", "Your game version is too low. Please go to the google play to download the latest version.");
			// The chip reward message is shown only while the reward has not yet been paid.
			if (isOverMaxRefuseTime && isRewardedForOverRefuseTime == 0)
			{
				message = LanguageService.Instance.GetStringByKey("Home.CheckUpdateContentChips", "Update to latest version to earn $50,000 Chips!");
			}
			SimpleAlertDialog simpleAlertDialog = SimpleAlertDialog.createAndAdd(alertDialogPrefab, mCanvas.transform, title, message);
			simpleAlertDialog.setPositive(LanguageService.Instance.GetStringByKey("Update", "Update"));
			simpleAlertDialog.setDontCloseOnClickBg();
			simpleAlertDialog.onButton = delegate(int idx)
			{
				if (idx == 0)
				{
					if (isOverMaxRefuseTime && isRewardedForOverRefuseTime == 0)
					{
						// The reward flag is stored before the 50000 chips are sent and the store
						// opens.
						isRewardedForOverRefuseTime++;
						PlayerPrefs.SetInt("isRewardedForOverRefuseTime", isRewardedForOverRefuseTime);
						ZBTexasPokeGame.getInstance().sendUpdateMoney(50000L, ZBTexasPokeGame.TYPE_REWARD);
					}
					ZBTexasPokeGame.getInstance().toGooglePlay();
				}
			};
			return true;
		}
		if (versionDiff >= update.maxDiffRecommendUpdate)
		{
			string title = LanguageService.Instance.GetStringByKey("Home.CheckUpdateTitle", "Update new version");
			string message = LanguageService.Instance.GetStringByKey("Home.CheckUpdateContent", "Your game version is too low. Please go to the google play to download the latest version.");
			SimpleAlertDialog simpleAlertDialog = SimpleAlertDialog.createAndAdd(alertDialogPrefab, mCanvas.transform, title, message);
			simpleAlertDialog.setButtons(LanguageService.Instance.GetStringByKey("NextTime", "Next Time"), LanguageService.Instance.GetStringByKey("Update", "Update"));
			simpleAlertDialog.setDontCloseOnClickBg();
			simpleAlertDialog.onButton = delegate(int idx)
			{
				// Button 0 is "Next Time", which increments the persisted refusal count that can
				// later force the update; button 1 opens the store.
				if (idx == 0)
				{
					refuseUpdateTimes++;
					PlayerPrefs.SetInt("refuseUpdateTimes", refuseUpdateTimes);
					Debug.LogError("拒绝次数 :" + refuseUpdateTimes);
				}
				else if (idx == 1)
				{
					ZBTexasPokeGame.getInstance().toGooglePlay();
				}
			};
			return true;
		}
		return false;
	}

	private void checkDiscount(DiscountResponse discount)
	{
		if (!discount.hasDiscount)
		{
			return;
		}
		if (ZBTexasPokeGame.getInstance().showedDiscountThisTime)
		{
			return;
		}
		// The once-per-session flag is set before the date and window checks, so the launch dialog
		// is tried only once per session.
		ZBTexasPokeGame.getInstance().showedDiscountThisTime = true;
		string today = DateTime.Now.ToString("d");
		// The key is the short date in the current culture followed by "hasBoughtDiscount", so it
		// changes every day.
		string key = today + "hasBoughtDiscount";
		int boughtCount = PlayerPrefs.GetInt(key, 0);
		// inDiscountTime is evaluated last, so it can only start a new window when every other
		// condition holds.
		if (boughtCount <= 0 && discount.originalIndex > 0 && discount.discountIndex > 0 && inDiscountTime())
		{
			discountDialog.gameObject.SetActive(true);
			discountDialog.setup(discount, "discount_launch");
		}
	}

	private void showDiscountBtn()
	{
		discountBtn.SetActive(true);
		// Buttons shift left while the discount button is shown: friends from -40 to -60, gift
		// from -70 to -110, settings from -110 to -165 and sign from 10 to -65. Their y positions
		// are kept.
		friendsBtnRect.anchoredPosition = new Vector2(-60f, friendsBtnRect.anchoredPosition.y);
		giftBtnRect.anchoredPosition = new Vector2(-110f, giftBtnRect.anchoredPosition.y);
		settingsBtnRect.anchoredPosition = new Vector2(-165f, settingsBtnRect.anchoredPosition.y);
		signBtnRect.anchoredPosition = new Vector2(-65f, signBtnRect.anchoredPosition.y);
	}

	private void hideDiscountBtn()
	{
		discountBtn.SetActive(false);
		friendsBtnRect.anchoredPosition = new Vector2(-40f, friendsBtnRect.anchoredPosition.y);
		giftBtnRect.anchoredPosition = new Vector2(-70f, giftBtnRect.anchoredPosition.y);
		settingsBtnRect.anchoredPosition = new Vector2(-110f, settingsBtnRect.anchoredPosition.y);
		signBtnRect.anchoredPosition = new Vector2(10f, signBtnRect.anchoredPosition.y);
	}

	private bool inDiscountTime()
	{
		long lastDiscountTime = 0L;
		// A missing or unparsable value counts as 0, which starts a window now and returns true.
		string strdate = PlayerPrefs.GetString("g_discount_lasttime", string.Empty);
		bool succ = long.TryParse(strdate, out var result);
		if (!succ)
		{
			lastDiscountTime = 0L;
		}
		else
		{
			lastDiscountTime = result;
		}
		if (lastDiscountTime == 0L)
		{
			PlayerPrefs.SetString("g_discount_lasttime", DateTime.Now.Ticks.ToString());
		}
		else
		{
			// Ticks are 100-nanosecond units, so dividing by 10,000,000 gives seconds.
			long elapsedSeconds = (DateTime.Now.Ticks - lastDiscountTime) / 10000000;
			// Between TIME_LIMIT and 172800 s (48 hours) the window is over. If the clock goes
			// backwards, the elapsed time is negative and this returns true.
			if (elapsedSeconds >= DiscountDialog.TIME_LIMIT && elapsedSeconds < 172800)
			{
				return false;
			}
			// After 48 hours the window restarts. For example, a start 50 hours ago gives 180000
			// s, which writes now and returns true.
			if (elapsedSeconds >= 172800)
			{
				PlayerPrefs.SetString("g_discount_lasttime", DateTime.Now.Ticks.ToString());
			}
		}
		return true;
	}

	private IEnumerator discountCountDown()
	{
		// inDiscountTime may rewrite the start time, so the stored value is read only after it
		// runs.
		if (!inDiscountTime())
		{
			yield break;
		}
		long lastDiscountTime = 0L;
		string strdate = PlayerPrefs.GetString("g_discount_lasttime", string.Empty);
		long result;
		bool succ = long.TryParse(strdate, out result);
		if (!succ)
		{
			lastDiscountTime = 0L;
		}
		else
		{
			lastDiscountTime = result;
		}
		while (true)
		{
			// 0 appears here only when parsing fails; the countdown then runs from now.
			if (lastDiscountTime == 0L)
			{
				lastDiscountTime = DateTime.Now.Ticks;
			}
			long timespan = (DateTime.Now.Ticks - lastDiscountTime) / 10000000;
			// Because the test is strict, the exact limit second still shows 00:00:00 before the
			// button hides.
			if (timespan > DiscountDialog.TIME_LIMIT)
			{
				Debug.LogError("超过优惠时间了");
				hideDiscountBtn();
				break;
			}
			// The remaining seconds are split into hours, minutes and seconds; for example, 3725
			// remaining becomes 01:02:05. D2 pads to two digits, and hours above 99 show more
			// digits.
			timespan = DiscountDialog.TIME_LIMIT - timespan;
			long hours = timespan / 3600;
			timespan %= 3600;
			long minutes = timespan / 60;
			timespan %= 60;
			long seconds = timespan;
			StringBuilder stringBuilder = new StringBuilder(string.Empty);
			stringBuilder.Append(hours.ToString("D2"));
			stringBuilder.Append(":");
			stringBuilder.Append(minutes.ToString("D2"));
			stringBuilder.Append(":");
			stringBuilder.Append(seconds.ToString("D2"));
			discountCounterText.text = stringBuilder.ToString();
			yield return new WaitForSeconds(1f);
		}
	}

	public void onDiscountBtn()
	{
		PullConfigResponse pullConfig = ZBTexasPokeGame.getInstance().pullConfig;
		if (pullConfig != null)
		{
			// Unlike the automatic paths, this one does not check hasDiscount or the product
			// indexes.
			DiscountResponse discount = pullConfig.discount;
			discountDialog.gameObject.SetActive(true);
			discountDialog.setup(discount, "discount_click");
		}
	}

	private int getYear(string date)
	{
		// The helpers expect MM/dd/yyyy: month is part 0, day part 1 and year part 2. int.Parse
		// throws on a non-numeric part.
		string[] parts = date.Split('/');
		return int.Parse(parts[2]);
	}

	private int getMonth(string date)
	{
		string[] parts = date.Split('/');
		return int.Parse(parts[0]);
	}

	private int getDay(string date)
	{
		string[] parts = date.Split('/');
		return int.Parse(parts[1]);
	}

	private bool leap(int year)
	{
		// For example, 2024 and 2000 count as leap years, while 1900 does not.
		return (year % 4 == 0 && year % 100 != 0) || (year % 4 == 0 && year % 400 == 0);
	}

	private bool islastDayInMonth(int year, int month, int day)
	{
		// month is 1-based and indexes this table at month - 1. In a leap year February's last day
		// is 28 + 1 = 29, so 2/28/2024 returns false.
		int[] daysInMonth = new int[12] { 31, 28, 31, 30, 31, 30, 31, 31, 30, 31, 30, 31 };
		if (month == 2)
		{
			if (leap(year))
			{
				if (day == daysInMonth[month - 1] + 1)
				{
					return true;
				}
			}
			else if (day == daysInMonth[month - 1])
			{
				return true;
			}
		}
		else if (day == daysInMonth[month - 1])
		{
			return true;
		}
		return false;
	}

	private bool checkOneDayDiff(string last, string today)
	{
		int year = getYear(last);
		int month = getMonth(last);
		int day = getDay(last);
		int year2 = getYear(today);
		int month2 = getMonth(today);
		int day2 = getDay(today);
		// There are three accepted cases: the next day in the same month, the first of the next
		// month after a month's last day, and Dec 31 to Jan 1 of the next year. For example,
		// 01/31/2024 to 02/01/2024 matches the second case.
		if (year2 == year && month2 == month && day2 == day + 1)
		{
			return true;
		}
		if (year2 == year && month2 == month + 1 && islastDayInMonth(year, month, day) && day2 == 1)
		{
			return true;
		}
		if (year2 == year + 1 && month == 12 && day == 31 && month2 == 1 && day2 == 1)
		{
			return true;
		}
		return false;
	}

	private bool checkSignAward()
	{
		string todayDate = DateTime.Now.ToString("MM/dd/yyyy");
		string lastSignDate = PlayerPrefs.GetString(SignDialog.SIGN_AWARD, string.Empty);
		// If the player has already signed today, no dialog opens and false is returned. The
		// stored date is not written here.
		if (todayDate == lastSignDate)
		{
			return false;
		}
		bool isContinuously = false;
		// An empty stored date means no previous sign-in, so the streak counts as broken.
		if (lastSignDate != string.Empty && checkOneDayDiff(lastSignDate, todayDate))
		{
			isContinuously = true;
		}
		showSignDialog(isContinuously);
		return true;
	}

	private void showSignDialog(bool isContinuously)
	{
		signDialog.setup(isContinuously, false);
		signDialog.gameObject.SetActive(true);
	}

	public void onClickShowSignDialog()
	{
		ZBTexasPokeGame.getInstance().getSoundManager().playButtonHitSound();
		bool hasRewarded = false;
		bool isContinuously = false;
		string today = DateTime.Now.ToString("MM/dd/yyyy");
		string lastSignDate = PlayerPrefs.GetString(SignDialog.SIGN_AWARD, string.Empty);
		// Reopening on the same day shows the dialog as already rewarded and continuous.
		if (today == lastSignDate)
		{
			hasRewarded = true;
			isContinuously = true;
		}
		else if (lastSignDate != string.Empty && checkOneDayDiff(lastSignDate, today))
		{
			isContinuously = true;
		}
		else
		{
			isContinuously = false;
		}
		signDialog.setup(isContinuously, hasRewarded);
		signDialog.gameObject.SetActive(true);
	}
}
