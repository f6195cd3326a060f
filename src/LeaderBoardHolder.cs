/*
 * Runs a slide-out leaderboard panel. An Animator shows or hides the full board, while a small
 * board of avatar tiles slides aside with DOTween. Start sets up the panel, leaves it shown, and
 * after 1.2 seconds fills the friend lists from the game's friend list plus the local player; it
 * also asks the two world scroll views to build their rankings. Friend rows live in three parallel
 * lists: chip rows, small avatar tiles and weekly-win rows. Each list is kept in descending order
 * at insertion and repositioned by relayoutContent. Game events subscribed in OnEnable add, remove
 * or rebuild rows, and the toggles choose which of four scroll views sits at x 0.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using ZBTexasPoker;

public class LeaderBoardHolder : MonoBehaviour {
	/// <summary>
	/// The cached RectTransforms are read by StandBy, showLeaderBoard and checkShowFriendOrWorld,
	/// so they must be fetched before those calls below.
	/// </summary>
	void Start() {
		animator = GetComponent<Animator>();

		items = new List<LeaderBoardItemHolder>();
		itemDict = new Dictionary<string, LeaderBoardItemHolder>();

		smallItems = new List<LeaderBoardItemSmallHolder>();

		friendWeeklyItems = new List<LeaderBoardItemHolder>();

		smallBoardTrans = smallBoard.GetComponent<RectTransform>();

		friendTrans = friendScrollView.GetComponent<RectTransform>();
		worldTrans = worldScrollView.GetComponent<RectTransform>();

		friendWeeklyTrans = friendWeeklyScrollView.GetComponent<RectTransform>();
		worldWeeklyTrans = worldWeeklyScrollView.GetComponent<RectTransform>();

		// StandBy freezes the animator and clears show; showLeaderBoard then restarts it with
		// isHidden false, so the board starts visible.
		StandBy();

		// Friend and world rows are built only after the coroutine's 1.2 second wait, so the lists
		// stay empty until then.
		StartCoroutine(delayCreateLeaderBoardList());

		showLeaderBoard();

		checkShowFriendOrWorld();
	}

	/// <summary>
	/// When getInstance returns null, no handlers are attached; OnDisable removes the same three,
	/// so re-enabling does not subscribe them twice.
	/// </summary>
	void OnEnable() {
		ZBTexasPokeGame game = ZBTexasPokeGame.getInstance();

		if (game != null) {
			game.onFriendsChangeDelegate += onFriendChange;
			game.onPlayerDataUpdateEvent += onPlayerDateUpdate;
			game.onWorldRankingChangeDelegate += onWorldRankingChange;
		}
	}
	
	void OnDisable() {
		ZBTexasPokeGame game = ZBTexasPokeGame.getInstance();
		
		if (game != null) {
			game.onFriendsChangeDelegate -= onFriendChange;
			game.onPlayerDataUpdateEvent -= onPlayerDateUpdate;
			game.onWorldRankingChangeDelegate -= onWorldRankingChange;
		}
	}

	/// <summary>
	/// Speed 0 pauses the Animator where it is without touching isHidden; the toggle button is
	/// turned 180 degrees.
	/// </summary>
	private void StandBy() {
		showToggleBtnInRight();
		animator.speed = 0;

		show = false;
	}

	IEnumerator delayCreateLeaderBoardList() {
		yield return new WaitForSeconds(1.2f);
		createLeaderBoardList();
		createWorldRankingList();
	}

	/// <summary>
	/// Only the x position changes (-5 here, 0 in the rotated pose); the current y is kept.
	/// </summary>
	void showToggleBtnNormal() {
		toggleBtn.transform.rotation = Quaternion.Euler(0, 0, 0);
		Vector3 toggleBtnPos = toggleBtn.anchoredPosition;
		toggleBtn.anchoredPosition = new Vector2(-5, toggleBtnPos.y);
	}

	void showToggleBtnInRight() {
		toggleBtn.transform.rotation = Quaternion.Euler(0, 0, 180);
		Vector3 toggleBtnPos = toggleBtn.anchoredPosition;
		toggleBtn.anchoredPosition = new Vector2(0, toggleBtnPos.y);
	}

	public void showLeaderBoard() {
		showToggleBtnNormal();
		animator.speed = 1f;
		animator.SetBool("isHidden", false);
		show = true;
	}

	/// <summary>
	/// The toggle button pose is not changed here; only the animator state and, after the delay,
	/// the small board move.
	/// </summary>
	public void hideLeaderBoard() {
		animator.speed = 1f;
		animator.SetBool("isHidden", true);
		show = false;

		StartCoroutine(delayShowToggleBtn());
	}

	IEnumerator delayShowToggleBtn() {
		// Waits 0.67 seconds after the hide starts, then tweens the small board to x 100 over 0.5
		// seconds.
		yield return new WaitForSeconds(0.67f);
		smallBoardTrans.DOAnchorPosX(100, 0.5f);
	}

	IEnumerator DelayChangeFlag()
	{
		yield return new WaitForSeconds(1f);
		// Ends the one-second tap lock set in toggleLeaderBoard.
		TouchFlag = false;
	}

	public void toggleLeaderBoard() {
		// A second tap within one second returns here, before the sound plays.
		if (TouchFlag)
			return;

		TouchFlag = true;
		StartCoroutine(DelayChangeFlag());

		ZBTexasPokeGame.getInstance().getSoundManager().playButtonHitSound();
		if (show) {
			hideLeaderBoard();
		} else {
			// When hidden, the small board first slides to x -200; showLeaderBoard and the show
			// flag change only when that 0.5 second tween completes.
			smallBoardTrans.DOAnchorPosX(-200, 0.5f).OnComplete(showLeaderBoard);
		}
	}
		
	public void onSwitchWeeklyChips(bool ison) {
		ZBTexasPokeGame.getInstance().getSoundManager().playButtonHitSound();
		// Called with the toggle's new state; the call for a toggle turning off still plays the
		// sound but returns here, so the view changes only when ison is true.
		if (!ison) {
			return;
		}

		// The weekly choice shows the friend or world weekly view according to friendToggle.
		if (weeklyToggle.isOn) {
			showWeeklyWin();
		} else if (chipsToggle.isOn) {
			showChips();
		}

		updateToggleText();
	}

	public void onSwitch(bool ison) {
		ZBTexasPokeGame.getInstance().getSoundManager().playButtonHitSound();
		if (!ison) {
			return;
		}
		
		// Friend and world selections both route to the weekly views.
		if (friendToggle.isOn) {
			showFriend();
		} else if (worldToggle.isOn) {
			showWorld();
		}

		updateToggleText();
	}

	void showWeeklyWin() {
		if (friendToggle.isOn) {
			showFriendWeekly();
		} else {
			showWorldWeekly();
		}
	}

	void showChips() {
	}

	void showFriend() {
		showFriendWeekly();
	}

	void showWorld() {
		showWorldWeekly();
	}

	/// <summary>
	/// currentShow codes are 1 friend chips, 2 world chips, 3 friend weekly and 4 world weekly, and
	/// it starts at 0, so the first call always applies. Repeating the current mode returns without
	/// moving anything.
	/// </summary>
	void showFriendWeekly() {
		if (currentShow == 3) {
			return;
		}
		
		currentShow = 3;

		// Hidden views are parked at x -600 and the chosen one is placed at x 0; each keeps its
		// own y.
		friendTrans.anchoredPosition = new Vector2(-600, friendTrans.anchoredPosition.y);
		worldTrans.anchoredPosition = new Vector2(-600, worldTrans.anchoredPosition.y);
		friendWeeklyTrans.anchoredPosition = new Vector2(0, friendWeeklyTrans.anchoredPosition.y);
		worldWeeklyTrans.anchoredPosition = new Vector2(-600, worldWeeklyTrans.anchoredPosition.y);

		// 1 means friend and 2 means world; checkShowFriendOrWorld reads this key back.
		PlayerPrefs.SetInt("ShowFriendOrWorld", 1);
	}

	void showFriendChips() {
		if (currentShow == 1) {
			return;
		}
		
		currentShow = 1;
		
		friendTrans.anchoredPosition = new Vector2(0, friendTrans.anchoredPosition.y);
		worldTrans.anchoredPosition = new Vector2(-600, worldTrans.anchoredPosition.y);
		friendWeeklyTrans.anchoredPosition = new Vector2(-600, friendWeeklyTrans.anchoredPosition.y);
		worldWeeklyTrans.anchoredPosition = new Vector2(-600, worldWeeklyTrans.anchoredPosition.y);

		PlayerPrefs.SetInt("ShowFriendOrWorld", 1);
	}

	void showWorldWeekly() {
		if (currentShow == 4) {
			return;
		}
		
		currentShow = 4;
		
		friendTrans.anchoredPosition = new Vector2(-600, friendTrans.anchoredPosition.y);
		worldTrans.anchoredPosition = new Vector2(-600, worldTrans.anchoredPosition.y);
		friendWeeklyTrans.anchoredPosition = new Vector2(-600, friendWeeklyTrans.anchoredPosition.y);
		worldWeeklyTrans.anchoredPosition = new Vector2(0, worldWeeklyTrans.anchoredPosition.y);

		PlayerPrefs.SetInt("ShowFriendOrWorld", 2);
	}

	void showWorldChips() {
		if (currentShow == 2) {
			return;
		}
		
		currentShow = 2;
		
		friendTrans.anchoredPosition = new Vector2(-600, friendTrans.anchoredPosition.y);
		worldTrans.anchoredPosition = new Vector2(0, worldTrans.anchoredPosition.y);
		friendWeeklyTrans.anchoredPosition = new Vector2(-600, friendWeeklyTrans.anchoredPosition.y);
		worldWeeklyTrans.anchoredPosition = new Vector2(-600, worldWeeklyTrans.anchoredPosition.y);

		PlayerPrefs.SetInt("ShowFriendOrWorld", 2);
	}

	void updateToggleText() {
		// Each tab has a normal and a selected label object, and exactly one of each pair is
		// active, matching the toggle's isOn.
		worldNormalText.SetActive(!worldToggle.isOn);
		worldSelectedText.SetActive(worldToggle.isOn);

		friendNormalText.SetActive(!friendToggle.isOn);
		friendSelectedText.SetActive(friendToggle.isOn);

		weeklyNormalText.SetActive(!weeklyToggle.isOn);
		weeklySelectedText.SetActive(weeklyToggle.isOn);

		chipsNormalText.SetActive(!chipsToggle.isOn);
		chipsSelectedText.SetActive(chipsToggle.isOn);
	}

	public void checkShowFriendOrWorld() {
		// A missing key gives 2, which selects world; any other stored value selects friend.
		int isShowFriend = PlayerPrefs.GetInt("ShowFriendOrWorld", 2);

		// isShowWeekly is fixed at 2, so the weekly toggle is the one switched on here.
		int isShowWeekly = 2;

		if (isShowWeekly == 2) {
			weeklyToggle.isOn = true;
			chipsToggle.isOn = false;
		} else {
			weeklyToggle.isOn = false;
			chipsToggle.isOn = true;
		}

		if (isShowFriend == 2) {
			worldToggle.isOn = true;
			friendToggle.isOn = false;
			showWorld();
		} else {
			worldToggle.isOn = false;
			friendToggle.isOn = true;
			showFriend();
		}
	}

	/**
	 * 是否添加了新的
	 * */
	bool addAFriendItem(PlayerData data) {
		// Returns false for a player id already in itemDict, so repeated rebuilds do not duplicate
		// rows. Otherwise each list gets the player inserted before the first entry with a smaller
		// value, keeping descending order with ties placed after equals. For example, totals [500,
		// 300, 100] plus a new 300 give first smaller index 2 and [500, 300, 300, 100].
		if (itemDict.ContainsKey(data.getId())) {
			return false;
		}
		// The gift state is looked up once and shared by the chip row and the weekly row.
		bool cansend = ZBTexasPokeGame.getInstance().canSendGift(data);
		bool hasAdd = false;

		bool hasAddWeek = false;

		for (int i = 0; i < items.Count; i++) {
			if (items[i].getPlayer().getTotalMoney() < data.getTotalMoney()) {
				LeaderBoardItemHolder newItem = Instantiate<LeaderBoardItemHolder>(itemPrefab);
				newItem.setPlayer(data, cansend, true, RankingType.RankingTypeWorldWeeklyChips);
				newItem.transform.SetParent(content, false);
				items.Insert(i, newItem);
				itemDict[data.getId()] = newItem;

				hasAdd = true;
				break;
			}
		}

		// Small tiles keep the same descending total-money order in their own list.
		for (int j = 0; j < smallItems.Count; j++) {
			if (smallItems[j].getPlayer().getTotalMoney() < data.getTotalMoney()) {
				LeaderBoardItemSmallHolder newSmallItem = Instantiate<LeaderBoardItemSmallHolder>(smallItemPrefab);
				newSmallItem.setPlayer(data);
				newSmallItem.transform.SetParent(smallContent, false);
				smallItems.Insert(j, newSmallItem);
				break;
			}
		}

		// The weekly list is ordered by getWeekWin and has its own hasAddWeek flag.
		for (int j = 0; j < friendWeeklyItems.Count; j++) {
			if (friendWeeklyItems[j].getPlayer().getWeekWin() < data.getWeekWin()) {
				LeaderBoardItemHolder newItem = Instantiate<LeaderBoardItemHolder>(itemPrefab);
				newItem.setPlayer(data, cansend, true, RankingType.RankingTypeWorldWeekly);
				newItem.transform.SetParent(friendWeeklyContent, false);
				friendWeeklyItems.Insert(j, newItem);

				hasAddWeek = true;
				break;
			}
		}

		// When no smaller entry was found, including when the list is empty, the chip row and its
		// small tile are appended at the end.
		if (!hasAdd) {
			LeaderBoardItemHolder newItem = Instantiate<LeaderBoardItemHolder>(itemPrefab);
			newItem.setPlayer(data, cansend, true, RankingType.RankingTypeWorldWeeklyChips);
			newItem.transform.SetParent(content, false);
			itemDict[data.getId()] = newItem;
			items.Add(newItem);

			LeaderBoardItemSmallHolder newSmallItem = Instantiate<LeaderBoardItemSmallHolder>(smallItemPrefab);
			newSmallItem.setPlayer(data);
			newSmallItem.transform.SetParent(smallContent, false);
			smallItems.Add(newSmallItem);
		}

		if (!hasAddWeek) {
			LeaderBoardItemHolder newItem = Instantiate<LeaderBoardItemHolder>(itemPrefab);
			newItem.setPlayer(data, cansend, true, RankingType.RankingTypeWorldWeekly);
			newItem.transform.SetParent(friendWeeklyContent, false);
			friendWeeklyItems.Add(newItem);
		}

		return true;
	}

	public void onWorldRankingChange(int type, PlayerData player) {
		// Only type 0 rebuilds the world scroll views; other types are ignored.
		if (type == 0) {
			createWorldRankingList();
		}  
	}

	public void onFriendChange(int type, PlayerData player) {
		// A positive type adds, a negative type removes and zero rebuilds. Removal matches by id
		// and drops only the first match in each list. It also deletes the itemDict entry, so the
		// player can be added again later.
		if (type > 0) {
			addAFriendItem(player);
			relayoutContent();
		} else if (type < 0) {
			for (int i = 0; i < items.Count; i++) {
				if (items[i].getPlayer().getId() == player.getId()) {
					Destroy(items[i].gameObject);
					items.RemoveAt(i);
					itemDict.Remove(player.getId());
					break;
				}
			}

			for (int i = 0; i < smallItems.Count; i++) {
				if (smallItems[i].getPlayer().getId() == player.getId()) {
					Destroy(smallItems[i].gameObject);
					smallItems.RemoveAt(i);
					break;
				}
			}
				
			for (int i = 0; i < friendWeeklyItems.Count; i++) {
				if (friendWeeklyItems[i].getPlayer().getId() == player.getId()) {
					Destroy(friendWeeklyItems[i].gameObject);
					friendWeeklyItems.RemoveAt(i);
					break;
				}
			}

			relayoutContent();
		} else if (type == 0) {
			// The rebuild only adds players not yet in itemDict; existing rows are kept.
			createLeaderBoardList();
		}
	}

	void relayoutContent() {
		// Rows are stacked downward in 90-unit steps, so index 2 sits at y -180 and four rows make
		// the content 360 tall. setPos also passes each row its 0-based rank.
		for (int i = 0; i < items.Count; i++) {
			RectTransform trans = items[i].GetComponent<RectTransform>();
			trans.anchoredPosition = new Vector2(0, -itemHeight * i);
			items[i].setPos(i);
		}
		
		content.sizeDelta = new Vector2(0, itemHeight * items.Count);
		
		for (int i = 0; i < smallItems.Count; i++) {
			RectTransform trans = smallItems[i].GetComponent<RectTransform>();
			// Small tiles step by 140 units instead of 90.
			trans.anchoredPosition = new Vector2(0, -smallItemHeight * i);
		}
		
		smallContent.sizeDelta = new Vector2(0, (smallItemHeight) * items.Count);

		for (int i = 0; i < friendWeeklyItems.Count; i++) {
			RectTransform trans = friendWeeklyItems[i].GetComponent<RectTransform>();
			trans.anchoredPosition = new Vector2(0, -itemHeight * i);
			friendWeeklyItems[i].setPos(i);
		}
		
		friendWeeklyContent.sizeDelta = new Vector2(0, itemHeight * friendWeeklyItems.Count);
	}

	public void createLeaderBoardList() {
		// Every friend and then the local player are offered to addAFriendItem. A null friend list
		// skips straight to the player, and relayout runs only if at least one row was new.
		bool hasItem = false;
		List<PlayerData> friends = ZBTexasPokeGame.getInstance().getFriendList();
		if (friends != null) {
			for (int i = 0; i < friends.Count; i++) {
				bool ret = addAFriendItem(friends[i]);
				if (ret && !hasItem) {
					hasItem = true;
				}
			}
		}

		//提供自己物品数据
		PlayerData playerData = ZBTexasPokeGame.getInstance().player;
		bool retItem = addAFriendItem(playerData);
		if (retItem && !hasItem) {
			hasItem = true;
		}

		if (hasItem) {
			relayoutContent();
		}
	}

	void onPlayerDateUpdate(PlayerData pdata) {
		// Friend rows are matched by PlayerData reference, while the world scroll view's own rows
		// are matched by id. Only the first matching friend row is refreshed.
		for (int i = 0; i < items.Count; i++) {
			if (items[i].getPlayer() == pdata) {
				items[i].updateUserdata();
				break;
			}
		}

		if (worldScrollView.meItem != null && worldScrollView.meItem.getPlayer().getId() == pdata.getId()) {
			worldScrollView.meItem.updateUserdata();
		}

		if (worldScrollView.meItemInList != null && worldScrollView.meItemInList.getPlayer().getId() == pdata.getId()) {
			worldScrollView.meItemInList.updateUserdata();
		}
	}

	void createWorldRankingList() {
		// The chips-ranking view and the weekly-win view are each rebuilt with their own ranking
		// type.
		worldScrollView.createRankingList(RankingType.RankingTypeWorldWeeklyChips);
		worldWeeklyScrollView.createRankingList(RankingType.RankingTypeWorldWeekly);
	}

	public static int topNumber = 100;

	public RectTransform toggleBtn;
	public RectTransform content;
	public LeaderBoardItemHolder itemPrefab;
	public LeaderBoardItemSmallHolder smallItemPrefab;

	public RectTransform worldContent;

	public GameObject friendScrollView;
	public LeaderBoardScrollView worldScrollView;

	public GameObject friendWeeklyScrollView;
	public LeaderBoardScrollView worldWeeklyScrollView;

	public Toggle friendToggle;
	public Toggle worldToggle;

	public Toggle weeklyToggle;
	public Toggle chipsToggle;

	public GameObject smallBoard;

	public RectTransform smallContent;

	public RectTransform friendWeeklyContent;

	/// <summary>
	/// Current view mode, 1 to 4 as set in the show methods, or 0 before the first one runs.
	/// </summary>
	int currentShow;
	RectTransform friendTrans;
	RectTransform worldTrans;

	RectTransform friendWeeklyTrans;
	RectTransform worldWeeklyTrans;

	RectTransform smallBoardTrans;

	public GameObject friendNormalText;
	public GameObject friendSelectedText;
	public GameObject worldNormalText;
	public GameObject worldSelectedText;

	public GameObject weeklyNormalText;
	public GameObject weeklySelectedText;
	public GameObject chipsNormalText;
	public GameObject chipsSelectedText;

	Animator animator;
	/// <summary>
	/// True while the full board is shown; toggleLeaderBoard uses it to choose hide or show.
	/// </summary>
	bool show;

	/// <summary>
	/// Friend chip rows in descending getTotalMoney order; itemDict indexes the same rows by player
	/// id.
	/// </summary>
	List<LeaderBoardItemHolder> items;
	Dictionary<string, LeaderBoardItemHolder> itemDict;

	List<LeaderBoardItemSmallHolder> smallItems;

	/// <summary>
	/// Friend weekly-win rows in descending getWeekWin order, positioned with the same 90-unit
	/// step.
	/// </summary>
	List<LeaderBoardItemHolder> friendWeeklyItems;

	const int itemHeight = 90;
	const int smallItemHeight = 140;

	bool isWorldRankingLoaded;
	float lastY;

	/// <summary>
	/// Set for one second after each accepted tap on the toggle, so further taps in that time are
	/// ignored.
	/// </summary>
	bool TouchFlag;
}
