/*
 * Drives the poker table view. Server callbacks are queued as RoomActions, and coroutines started
 * in Start drain them one at a time, so the animations for one table event finish before the next
 * event is applied. Table events update a GameRoomData model (players, blinds, pot, common cards,
 * winners), and the Player views, card objects, chip animations and the text log of game actions
 * are then brought in line with that model. Gifts and dealer tips use a second queue, which is
 * drained every 0.3 seconds apart from the main one. Flying chips, gift images, animated chips and
 * chat bubbles come from small pools and are hidden rather than destroyed while pooled. A room
 * change clears the model, the views and both queues, so the next table event is treated as
 * entering the room.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ZBTexasPoker;
using UnityEngine.UI;
using Language;
using System.Text;
using DG.Tweening;

/// <summary>
/// Component holding the table's scene references. None of its public object fields are assigned in
/// this code, so they must be set on the component before Start runs.
/// </summary>
public class Room : MonoBehaviour {
	public GameObject mCanvas;
	public GameObject mask;
	public Transform cardPrefab;
	/// <summary>
	/// Indexed by common card position 0 to 4 in dealWithCommonCard, so it needs one entry per
	/// board card.
	/// </summary>
	public Transform[] cardPosition;
	public Transform dealPoint;

	public GameObject winningCardType;
	private Text cardTypeText;

	public Transform playersRoot;
	/// <summary>
	/// Its count sizes playerPos. updatePlayerPos indexes it by seat offset, and in five-player
	/// rooms offsets spread out to index 7, so slots up to that index must exist.
	/// </summary>
	public List<Transform> playerslots;
	public Transform playerPrefabs;

	public FlyChips chipsPrefab;
	public Transform pot;
	public Text potText;
	public Image potImage;

	public Animator dealer;

	public BuyinEditor buyinEditorPrefab;
	public ShopDialog shopDialogPrefab;
	public ChatBubble chatBubblePrefab;
	public Transform chatLayer;



	public GamePageUIManager manager;
	/// <summary>
	/// Main queue, handled strictly in arrival order by dealWithActionQuene and emptied on room
	/// change.
	/// </summary>
	private Queue<RoomAction> actionQueue;

	/// <summary>
	/// Null until the first table event arrives and again after onRoomChange; while it is null, the
	/// next table event is handled as entering the room.
	/// </summary>
	private GameRoomData currentRoom;
	/// <summary>
	/// Card views in board order: entry i shows board card i and sits under cardPosition[i]. Hand
	/// indexes 2 to 6 from the server map onto entries 0 to 4.
	/// </summary>
	private List<Card> commonCards;
	private List<Player> players;
	/// <summary>
	/// Seated Player view for each player id. The players list holds the same views, and most
	/// lookups index this dictionary directly, so they need the id to be present.
	/// </summary>
	private Dictionary<string,Player> playerDict;

	/// <summary>
	/// For each slot, the id of the player placed there; null or empty means the slot is free.
	/// </summary>
	private string[] playerPos;

	/// <summary>
	/// Length of the actions array in the last table event handled. Only a change in this length
	/// makes the newest action replay.
	/// </summary>
	private int lastActionListCount;
	/// <summary>
	/// A later event that repeats this non-zero timestamp is dropped as a duplicate.
	/// </summary>
	private long lastTimestamp;

	/// <summary>
	/// Incremented once per showWinningAnim run.
	/// </summary>
	public int wincount;

	public GameObject giftLayer;
	public GameObject dealerImg;
	public AnimateChips animateChipPrefab;
	public PropItem testPropPrefab;
	public GameObject giftParticlePredab;
	public GameObject movingChipsLayer;

	public WaitBtnGroup waitBtnGroup;
	public ActionBtnGroup actionBtnGroup;

	//判断是否做了好球的提示
	public GameObject judgementObj;
	public Text judgementMsg;
	public Image judgementImg;
	public Sprite goodFold;
	public Sprite wellPlayed;
	public Sprite goodBet;

	//dealer说话的Bubble
	public ChatBubble dealerChatBubble;
	/// <summary>
	/// Each entry is passed to LanguageService as the key and also as the fallback text.
	/// </summary>
	private string[] dealerThanksMsgArray = new string[]{"Thanks","All the Best","Much appreciate","Good luck"};
	/// <summary>
	/// Number of pending hide timers for the dealer bubble. The bubble hides only when the last
	/// timer ends, so overlapping thanks keep it visible.
	/// </summary>
	private int bubbleCount = 0;
	private Queue<RoomAction> giftActionQueue;
	public GameObject gameActionWindow;
	public GameObject allGameActionChat;
	private Text allGameActionChatContent;
	/// <summary>
	/// Last 30 lines of the action log, joined into allGameActionChatContent on every add.
	/// </summary>
	private List<string> allGameActionTextList;

	/// <summary>
	/// Tag deciding which handler gets RoomAction.data and which runtime type that data is cast to.
	/// </summary>
	private enum RoomActionType{
		TableEvent,
		RemovePlayer,
		StandUp,
		Buyin,
		AutoBuyin,
		SNGEnd,
		RoomChange,
		StandUpReally,
		Gift,
		DaShang
	}

	/// <summary>
	/// Queue entry pairing an action type with its payload. data is cast back in the queue switch,
	/// so the pushed object must match the type the handler expects.
	/// </summary>
	private class RoomAction{
		public RoomActionType actionType;
		public object data;
		public RoomAction(RoomActionType actionType,object data){
			this.actionType = actionType;
			this.data = data;
		}
	}

	/// <summary>
	/// Reuse pools: an object counts as free while its GameObject is inactive, and objects created
	/// once a pool is full are destroyed instead of hidden.
	/// </summary>
	private List<FlyChips> flyChipsPool;
	private List<GameObject> giftObjectPool;
	private List<AnimateChips> animateChipsPool;
	private List<ChatBubble> chatBubblePool;

	/// <summary>
	/// roundName of the previous handled event. While the round name stays the same, players
	/// already InAction keep their status and countdown.
	/// </summary>
	private string lastRoundName = string.Empty;

	/// <summary>
	/// Becomes true on the first hole-card deal, and buySNGTicketAfterGameStarted runs only on that
	/// transition. cleanRoom resets it.
	/// </summary>
	private bool sngReallyStart = false;

	/// <summary>
	/// Random chip amount per robot id, kept stable until cleanRoom clears it.
	/// </summary>
	private Dictionary<string, long> robotChipsDict;


	/// <summary>
	/// Creates every collection and starts both queue coroutines. The OnDealWith methods enqueue
	/// into these collections, so they rely on Start having run.
	/// </summary>
	void Start () {
		actionQueue = new Queue<RoomAction>();
		giftActionQueue = new Queue<RoomAction>();
		commonCards = new List<Card>();
		players = new List<Player>();
		playerPos = new string[playerslots.Count];
		playerDict = new Dictionary<string, Player> ();
		robotChipsDict = new Dictionary<string, long> ();
		cardTypeText = winningCardType.GetComponentInChildren<Text> ();

		flyChipsPool = new List<FlyChips> ();
		giftObjectPool = new List<GameObject> ();
		animateChipsPool = new List<AnimateChips> ();
		chatBubblePool = new List<ChatBubble> ();
		allGameActionTextList = new List<string> ();

		// The pot label and image stay invisible until updateRoomInfo sees a non-zero pot.
		potText.canvasRenderer.SetAlpha (0);
		potImage.canvasRenderer.SetAlpha (0);
		// Registers as the game's roomHolder and subscribes to chat. OnDestroy undoes both when
		// the game instance still exists.
		ZBTexasPokeGame.getInstance ().roomHolder = this;
		ZBTexasPokeGame.getInstance ().onChatListAdded += onNewChatComming;
		if (allGameActionChat != null) {
			allGameActionChatContent = allGameActionChat.GetComponent<Text> ();
		}

		// The local player's seat (slot 0) sits 20 units higher when the card indicator is on: y
		// is -160 instead of -180.
		if (ZBTexasPokeGame.getInstance ().isCardIndicatorOn()) {
			playerslots [0].GetComponent<RectTransform> ().anchoredPosition = new Vector2 (0, -160f);
		} else {
			playerslots [0].GetComponent<RectTransform> ().anchoredPosition = new Vector2 (0, -180f);
		}

		// A table event that arrived before this room existed is taken over and cleared on the
		// game object, so it is queued exactly once and handled first.
		if(ZBTexasPokeGame.getInstance().roomHolderInitTableEvent != null){
			TableEventResponse initTableEvent = ZBTexasPokeGame.getInstance().roomHolderInitTableEvent;
			ZBTexasPokeGame.getInstance().roomHolderInitTableEvent = null;
			pushAction(RoomActionType.TableEvent,initTableEvent);
		}
		StartCoroutine (dealWithActionQuene ());
		StartCoroutine (dealWithGiftActionQueue ());
	}

	void OnDestroy(){
		ZBTexasPokeGame instance = ZBTexasPokeGame.getInstance ();
		if (instance != null) {
			ZBTexasPokeGame.getInstance ().roomHolder = null;
			ZBTexasPokeGame.getInstance ().onChatListAdded -= onNewChatComming;
		}
		StopCoroutine (dealWithActionQuene ());
		StopCoroutine (dealWithGiftActionQueue ());
	}

	/// <summary>
	/// Enqueues only; the action runs later on the dealWithActionQuene coroutine.
	/// </summary>
	void pushAction(RoomActionType actionType,object data){
		RoomAction action = new RoomAction (actionType,data);
		actionQueue.Enqueue (action);
	}

	void pushGiftAction(RoomActionType actionType,object data){
		RoomAction action = new RoomAction (actionType,data);
		giftActionQueue.Enqueue (action);
	}

	/// <summary>
	/// Each OnDealWith method below only queues its payload, so server callbacks are applied in
	/// arrival order and never in the middle of a running table animation.
	/// </summary>
	public void OnDealWithTableEvent(TableEventResponse state){
		pushAction (RoomActionType.TableEvent,state);
	}

	public void OnDealWithRemovePlayerEvent(string id){
		pushAction (RoomActionType.RemovePlayer, id);
	}

	public void OnDealWithStandUpEvent(StandUpEventResponse data){
		pushAction (RoomActionType.StandUp, data);
	}
	public void OnDealWithBuyIn(BuyinActionRequest buyin){
		pushAction (RoomActionType.Buyin, buyin);
	}

	public void OnDealWithSNGEnd(SNGResult result){
		pushAction (RoomActionType.SNGEnd, result);
	}

	public void OnDealWithRoomChange(){
		pushAction (RoomActionType.RoomChange,null);
	}
	public void OnDealWithAutoBuyIn(long buyin){
		pushAction (RoomActionType.AutoBuyin,buyin);
	}

	public void OnDealWithStandUpReallyEvent(StandUpEventResponse data){
		pushAction (RoomActionType.StandUpReally,data);
	}

	/// <summary>
	/// Gifts and tips use their own queue, so they are not held back behind table-event animations.
	/// </summary>
	public void OnDealWithGiftEvent(GiftResponse data){
		pushGiftAction(RoomActionType.Gift,data);
	}
	public void OnDealWithDaShangEvent(DaShangResponse data){
		pushGiftAction(RoomActionType.DaShang,data);
	}



	/// <summary>
	/// Polls every 0.3 s while empty and waits 0.3 s after each item, so at most about three gift
	/// or tip actions start per second. Their handlers start their own coroutines, which are not
	/// awaited.
	/// </summary>
	IEnumerator dealWithGiftActionQueue(){
		while (true) {
			if (giftActionQueue.Count == 0) {
				yield return new WaitForSeconds (0.3f);
				continue;
			}
			RoomAction action = giftActionQueue.Dequeue ();
			switch (action.actionType) {

			case RoomActionType.Gift:
				dealWithGiftEvent ((GiftResponse)action.data);
				break;
			case RoomActionType.DaShang:
				dealWithDaShangEvent ((DaShangResponse)action.data);
				break;
			}
			yield return new WaitForSeconds (0.3f);
		}
	}

	/// <summary>
	/// Checks once per frame. Only a TableEvent is awaited, through a nested coroutine, so the next
	/// action waits until that event's animations end; every other action completes within the same
	/// frame.
	/// </summary>
	IEnumerator dealWithActionQuene(){
		while (true) {
			if (actionQueue.Count == 0) {
				yield return null;
				continue;
			}
			RoomAction action = actionQueue.Dequeue ();
			switch (action.actionType) {
			case RoomActionType.TableEvent:
				yield return StartCoroutine (dealWithTableEvent ((TableEventResponse)action.data));
				break;

			case RoomActionType.RemovePlayer:
				dealWithRemovePlayerEvent ((string)action.data);
				break;
			case RoomActionType.StandUp:
				dealWithStandUp ((StandUpEventResponse)action.data);
				break;
			case RoomActionType.Buyin:
				// Buyin carries the request object and AutoBuyin carries the amount itself; both
				// end up in dealWithBuyIn.
				dealWithBuyIn (((BuyinActionRequest)action.data).buyIn);
				break;
			case RoomActionType.SNGEnd:
				showSNGResult ((SNGResult)action.data);
				break;
			case RoomActionType.RoomChange:
				onRoomChange ();
				break;

			case RoomActionType.AutoBuyin:
				dealWithBuyIn ((long)action.data);
				break;

			case RoomActionType.StandUpReally:
				dealWithStandUpReally ((StandUpEventResponse)action.data);
				break;



			case RoomActionType.Gift:
				dealWithGiftEvent ((GiftResponse)action.data);
				break;
			case RoomActionType.DaShang:
				dealWithDaShangEvent ((DaShangResponse)action.data);
				break;
			}
		}
	}

	/// <summary>
	/// Applies one table snapshot. On the first event it builds the room, restores a hand in
	/// progress and exits. On later events it drops all-in-only, duplicate and one kind of dealing
	/// event, then for IN_PROGRESS it syncs players, replays the last action, moves round bets to
	/// the pot, and either runs the game-over sequence or deals cards. A JOIN event only seats
	/// newcomers as folded. Chips and positions are synced from the server at the end.
	/// </summary>
	IEnumerator dealWithTableEvent (TableEventResponse state){
		Dictionary<string,PlayerStatus> status;
		Debug.Log ("调用dealWithTableEvent\n" + JsonUtility.ToJson (state));
		if (currentRoom == null) {
			/// 进入房间
			print (state.gameMode);
			// The room model is built from the snapshot's small blind, game mode and seat count.
			currentRoom = new GameRoomData(state.smallBlind,state.gameMode,state.maxPlayers);
			updateRoomInfo ();
			Debug.LogError ("第一次进房间" + JsonUtility.ToJson (state));
			print ("dump table state");

			// updateRoomPlayer also creates views for unseen players, so it has to run before
			// statuses are applied to views.
			status = updateRoomPlayer(state);
			changePlayerStatus (status, state.game.roundName);
			tryUpdateActionButtons (ZBTexasPokeGame.getInstance ().player.getCurrentStatus ());

			// Restoration happens only for a hand in mid-play: not over, no all-in finish, round
			// not GameEnd and state IN_PROGRESS. Otherwise the player simply joins the table.
			if(!state.gameOver && !state.allinend && state.game.roundName != "GameEnd" && state.state == "IN_PROGRESS"){
				currentRoom.startTheGame ();
				currentRoom.currentPot = state.game.pot;
				updateRoomInfo ();
				tryUpdateDealer (state);
				
				// Every listed player already in the room who has at least two cards gets them in
				// the model. When the converted first card is non-negative, the view shows the
				// cards at once without the deal animation.
				for (int i = 0 , count= state.players.Length; i < count; i++) {
					PlayerActiveInfo info = state.players [i];
					if (currentRoom.containsPlayer (info.id)) {
						PlayerData p = currentRoom.getPlayer (info.id);
						if (info.cards != null && info.cards.Length >= 2) {
							print (info.cards [0] + "," + info.cards [1] + ":"+ZBTexasPokeGame.covertCardStrToInt(info.cards [0])+ ","+ ZBTexasPokeGame.covertCardStrToInt (info.cards [1]));
							p.dealCard (ZBTexasPokeGame.covertCardStrToInt (info.cards [0]), ZBTexasPokeGame.covertCardStrToInt (info.cards [1]));
							Player pview = playerDict [info.id];
							if (pview.getPlayerData ().getCard1 () >= 0) {
								pview.dealCardInstant ();
								pview.updateIndicator (null);
							}
						}
					}
				}

				// With a board present, all its cards are added together and shown without the
				// per-street steps. With no board, the hand is preflop, so the blinds are posted
				// again.
				List<int> cards = new List<int> ();
				if (state.game.board != null && state.game.board.Length > 0) {
					for (int i = 0; i < state.game.board.Length; i++) {
						cards.Add(ZBTexasPokeGame.covertCardStrToInt(state.game.board[i]));
					}
					currentRoom.addCommonCard (cards.ToArray ());
					dealWithCommonCard ();
					print ("create comon card");
				} else {
					dealBlindBet(state);
				}

				updateGiftImage (state.players);
				updateGiftImage (state.playersToAdd);
				print ("updateGiftImage");
			}



			yield break;
		}
		print ("deal table event, over;" + state.gameOver + " allin:" + state.allinend);

		// An all-in finish is handled only by the event that also carries gameOver; an all-in
		// event without gameOver is dropped.
		if(!state.gameOver && state.allinend){
			yield break;
		}

		// Drops a repeated event. A timestamp of 0 is never treated as a repeat.
		if (state.timestamp == lastTimestamp && state.timestamp != 0) {
			print ("table Event dump Error");
			yield break;
		}
		lastTimestamp = state.timestamp;

		// A dealing event with an empty board, arriving while the model has a started game, is
		// dropped if any bet in it is positive.
		if (state.state == "IN_PROGRESS" && state.isDealing && currentRoom.isGameStarted() && state.game.board.Length == 0) {
			for (int i = 0;i < state.game.bets.Length;i++) {
				if(state.game.bets[i] > 0){
					Debug.LogError ("满足了我们的条件 : "+JsonUtility.ToJson (state));
					yield break;
				}
			}
		}

		if (state.state == "IN_PROGRESS") {
			// Cleans the previous hand's cards and masks first, and only when the model reports
			// the table needs cleaning.
			tryCleanTableIfNeeded();

			// A changed small blind switches the room type. In SNG rooms the blind rise is also
			// announced.
			if(state.smallBlind != currentRoom.smallBet){
				print("update room to " + state.smallBlind);
				currentRoom.changeRoomType(state.smallBlind);
				if (ZBTexasPokeGame.getInstance ().isSngroom ()) {
					manager.showSmallBlindChangeMessage (state.smallBlind);
				}
			}

			// Does nothing once the model already has a dealer.
			tryUpdateDealer(state);

			status = updateRoomPlayer(state);
			// lastActionUser is the state.players index recorded from the previous event's
			// currentPlayer. If the turn has not moved and nothing is being dealt or ended, the
			// event ends after new players are seated.
			int lastActionUser = currentRoom.getLastActionUser();
			if (lastActionUser == state.currentPlayer && !state.isDealing && !state.gameOver) {
				yield break;
			}

			// Stops countdowns except for players who stay InAction within the same round.
			stopPlayersDownCounting (status,state);

			// If the previous turn belonged to the local player, the no-action counter goes down;
			// minusNoActionCount stands the player up once it reaches zero outside SNG rooms.
			if (lastActionUser >= 0 && lastActionUser < state.players.Length) {
				if (state.players [lastActionUser].id == ZBTexasPokeGame.getInstance ().player.getId ()) {
					minusNoActionCount ();
				}
			}
			currentRoom.setLastActionUser (state.currentPlayer);
			yield return tryDealWithLastAction (state);
			//如果下注了的话
			if (state.isDealing || state.gameOver) {
				currentRoom.currentPot = state.game.pot;
				yield return StartCoroutine (showAddToPotAnim(state.gameOver));
				currentRoom.resetRoundCount ();
			}
			string localPlayerId = ZBTexasPokeGame.getInstance ().player.getId ();
			// The local player's buttons change only when that player has a status in this
			// snapshot.
			if (status.ContainsKey (localPlayerId)) {
				tryUpdateActionButtons (status [localPlayerId]);
			}

			if (state.allinend || state.gameOver) {
				checkIfWin (state.gameWinners);
				checkPlayHands (state);
			}

			// All-in finish: grade and xp come from the local player's entry, falling back to the
			// current level and 0 xp. playAnimateGameOver then reveals the remaining board one
			// street per second before the winners are shown.
			if (state.allinend) {
				Debug.LogError ("allinend: \n"+ JsonUtility.ToJson(state));

				float grade = ZBTexasPokeGame.getInstance().player.getLevel();
				int addxp = 0;
				for(int i = 0;i < state.players.Length;i++){
					if(state.players[i].id == localPlayerId){
						grade = state.players[i].grade;
						addxp = state.players[i].addxp;
						break;
					}
				}
				ZBTexasPokeGame.getInstance().updatePlayerGrade(grade,addxp);

				yield return StartCoroutine(playAnimateGameOver(state,status));
			}else{
				changePlayerStatus (status,state.game.roundName);
				// A dealing event before the game has started, with an empty board, begins a new
				// hand: hole cards are dealt and blinds posted. Any other dealing event adds the
				// next street.
				if (state.isDealing) {
					if(!currentRoom.isGameStarted() && state.game.board.Length == 0){
						dealPlayerCards (state.players);
						dealBlindBet (state);
						/// 开局发牌
					}else{
						tryDealCommonCard (state.game.board);
					}
				}

				// Ordinary game over: grade is updated as in the all-in case, hands are revealed,
				// halos closed, and the winners set on the model before the winning animation
				// runs.
				if (state.gameOver) {
					float grade = ZBTexasPokeGame.getInstance().player.getLevel();
					int addxp = 0;
					for(int i = 0;i < state.players.Length;i++){
						if(state.players[i].id == localPlayerId){
							grade = state.players[i].grade;
							addxp = state.players[i].addxp;
							break;
						}
					}
					ZBTexasPokeGame.getInstance().updatePlayerGrade(grade,addxp);


					Debug.Log ("游戏结束: \n"+ JsonUtility.ToJson(state));

					/// 最后结果
					showHandCardForGameOver (state);

					closeHaloEffect ();
					currentRoom.setGameWinner(state.gameWinners);

					yield return StartCoroutine (showWinningAnim());
				}
			}

			// Server chip counts override the model for every listed player, mismatches are
			// logged, and a differing seat position is corrected to the server's value.
			for (int i = 0; i < state.players.Length; i++) {
				PlayerData pdata = currentRoom.getPlayer (state.players [i].id);
				if (pdata != null) {
					if (pdata.getActiveMoney () != state.players [i].chips) {
						Debug.Log ("money un sync");
					}
					pdata.setActiveMoney (state.players [i].chips);
					if (playerDict.ContainsKey (pdata.getId ())) {
						playerDict [pdata.getId ()].updateMoney ();
					}
					if (pdata.activeInfo.position != state.players [i].position) {
						Debug.LogError ("pos problem happen");
						pdata.activeInfo.position = state.players [i].position;
					}
				}
			}
			// Players waiting to join get their chip counts too.
			for (int i = 0; i < state.playersToAdd.Length; i++) {
				PlayerData pdata = currentRoom.getPlayer (state.playersToAdd [i].id);
				if (pdata != null) {
					pdata.setActiveMoney (state.playersToAdd [i].chips);
				}
				if (playerDict.ContainsKey (pdata.getId ())) {
					playerDict [pdata.getId ()].updateMoney ();
				}
			}
		}else if(state.state == "JOIN"){
			Dictionary<string,PlayerStatus> newstatus = new Dictionary<string, PlayerStatus>();
			List<PlayerData>  newplayers = new List<PlayerData>();

			List<string> allActivePlayers = new List<string> ();
			
			for (int i = 0; i < state.playersToAdd.Length; i++) {
				PlayerActiveInfo info =  state.playersToAdd [i];
				if (info.leave) {
					continue;
				}
				if (!currentRoom.containsPlayer (info.id)) {
					PlayerData p = createPlayerFromActionData (info);
					if (!allActivePlayers.Contains (info.id)) {
						allActivePlayers.Add(info.id);
						newstatus [p.getId ()] = PlayerStatus.Fold;
						newplayers.Add (p);
					} else {
						Debug.LogError ("dumplate players *****8");
					}
				}
			}
			currentRoom.insertPlayer (newplayers);
			onPlayerListChanged (1, newplayers.ToArray ());

			changePlayerStatus (newstatus,state.game.roundName);
			tryUpdateActionButtons (ZBTexasPokeGame.getInstance ().player.getCurrentStatus ());

			updateGiftImage (state.players);
			updateGiftImage (state.playersToAdd);
		}
		// Stored after IN_PROGRESS and JOIN handling only, since the first-entry branch and the
		// early exits return before this line.
		lastRoundName = state.game.roundName;
	}

	/// <summary>
	/// Does nothing without a room or for an unknown id. The model entry is removed first, then the
	/// view and its slot.
	/// </summary>
	void dealWithRemovePlayerEvent(string id){
		if (currentRoom == null) {
			return;
		}
		PlayerData p = currentRoom.getPlayer (id);
		if(p == null){
			return;
		}
		currentRoom.removePlayer (p);
		onPlayerListChanged (-1,new PlayerData[] {p});
	}

	/// <summary>
	/// The local player gets the full stand-up handling; anyone else is just removed from the
	/// table.
	/// </summary>
	void dealWithStandUp(StandUpEventResponse data){
		if(data.who == ZBTexasPokeGame.getInstance().player.getId()){
			dealWithStandUpReally (data);
		}else{
			dealWithRemovePlayerEvent (data.who);
		}
	}

	//测试 是否可以用 站起来的钱 直接坐下
	public void sitDownWithStandUpMoney(){
		if(ZBTexasPokeGame.getInstance().player.getStandUpMoney() > 0){
			Debug.LogError("测试坐下");
			makeBuyIn(ZBTexasPokeGame.getInstance().player.getStandUpMoney());
		}else{
		}
	}

	/// <summary>
	/// Marks the local player as standing with money kept, hides the action buttons and leaves the
	/// room model. The seat view turns into a sit-down control that reopens the buy-in dialog. With
	/// selfflag 0 the dialog opens at once, and showFullAd is called afterwards in every case.
	/// </summary>
	void dealWithStandUpReally(StandUpEventResponse data){
		string localeplayerid = ZBTexasPokeGame.getInstance().player.getId();

		ZBTexasPokeGame.getInstance().player.setStandUpMoney(true);

		ZBTexasPokeGame.getInstance().hideBtnGroup();

		ZBTexasPokeGame.getInstance().player.leaveRoom();
		ZBTexasPokeGame.getInstance().player.setStandUp(true);

		if (playerDict.ContainsKey (localeplayerid)) {
			Player pview = playerDict [localeplayerid];
			pview.standUp ();
			pview.onSitDown = showBuyinDialog;
			Debug.LogError("pview.standUp");
		}

		if(data.selfflag == 0){
			showBuyinDialog();
		}

		Debug.LogError("pview.standUp showFullAd");
		ZBTexasPokeGame.getInstance().showFullAd();
	}

	/// <summary>
	/// Counts only winners with the local id and a positive realwin. Full House, Four Of A Kind and
	/// Straight Flush count toward both hand goals, and Flush only toward the flush goal; a Flush
	/// win adds 1 to Win and to Win with Flush or higher.
	/// </summary>
	public void checkIfWin(WinnerInfo[] winners){
		for(int i = 0;i < winners.Length;i++){
			WinnerInfo winner = winners[i];
			if(winner.id == ZBTexasPokeGame.getInstance().player.getId() && winner.realwin > 0){
				ZBTexasPokeGame.getInstance().checkDailyGoals("Win",1);
				if(winner.winhandtype == "Full House" || winner.winhandtype == "Four Of A Kind" || winner.winhandtype == "Straight Flush"){
					ZBTexasPokeGame.getInstance().checkDailyGoals("Win with full house or higher",1);
				}
				if(winner.winhandtype == "Flush" || winner.winhandtype == "Full House" || winner.winhandtype == "Four Of A Kind" || winner.winhandtype == "Straight Flush"){
					ZBTexasPokeGame.getInstance().checkDailyGoals("Win with Flush or higher",1);
				}
			}
		}
	}

	/// <summary>
	/// Counts only when the local player is among the snapshot's players. Special rooms count only
	/// at small blinds of exactly 1000 or 2000.
	/// </summary>
	public void checkPlayHands(TableEventResponse state){
		long sb = state.smallBlind;
		bool amin = false;
		for(int i = 0;i < state.players.Length;i++){
			if(state.players[i].id == ZBTexasPokeGame.getInstance().player.getId()){
				amin = true;
				break;
			}
		}
		if(!amin){
			return;
		}

		if(ZBTexasPokeGame.getInstance().isPlayNowRoom()){
			ZBTexasPokeGame.getInstance().checkDailyGoals("play now",1);
		}else if(ZBTexasPokeGame.getInstance().isSpecialRoom()){
			if(sb == 1000){
				ZBTexasPokeGame.getInstance().checkDailyGoals("1/2K table",1);
			}
			else if(sb == 2000){
				ZBTexasPokeGame.getInstance().checkDailyGoals("2/4K table",1);
			}
		}
	}

	/// <summary>
	/// Counts seated views, not model players.
	/// </summary>
	public int getPlayerCount(){
		return playerDict.Count;
	}

	public bool isPlayerInRoom(){
		string id = ZBTexasPokeGame.getInstance ().player.getId ();
		return playerDict.ContainsKey (id);
	}

	/// <summary>
	/// The server's gift string is used only while the local copy is empty. The last
	/// underscore-separated item is what gets shown, so a stored 12_5 shows gift type 5.
	/// </summary>
	private void updateGiftImage(PlayerActiveInfo[] players){
		for (int i = 0; i < players.Length; i++) {
			PlayerActiveInfo info = players [i];
			if(currentRoom.containsPlayer(info.id)){
				PlayerData p = currentRoom.getPlayer (info.id);
				if (p.getGifts () == null || p.getGifts () == string.Empty) {
					p.setGifts (info.gifts);
				}
				string giftstring = p.getGifts ();
				if (giftstring != null && giftstring != string.Empty) {
					string[] giftsarray = giftstring.Split ('_');
					string giftitem = giftsarray [giftsarray.Length - 1];
					changeGiftImageWithGiftString (info.id, giftitem);
				}
			}
		}
	}

	/// <summary>
	/// Unknown gift types are ignored. A gift to oneself changes the icon directly, one sent to all
	/// animates to every seat, and any other goes to one target. A local sender is charged the
	/// price, multiplied by the number of seated views for all, sender included: price 100 with 6
	/// seats charges 600. A local receiver, or all, records the gift with its days.
	/// </summary>
	void dealWithGiftEvent(GiftResponse data){
		Debug.Log ("room 礼物回调 : " + JsonUtility.ToJson (data));
		SellableItemData dItem = ZBTexasPokeGame.getInstance ().createItemData (data.gifttype);
		if (dItem == null) {
			return;
		}
		Sprite giftsprite = ZBTexasPokeGame.loadSpriteFromPrefab (dItem.filename);
		if (data.whosend == data.sendwho) {
			Player p = playerDict [data.sendwho];
			p.giftbtn.GetComponent<Image> ().sprite = giftsprite;

		} else if (data.sendwho == "all") {
			playSendAllGiftAnimation (data.whosend, giftsprite);
		} else {
			playGiftAnimation (data.whosend, data.sendwho, giftsprite);
		}

		if (data.whosend == ZBTexasPokeGame.getInstance ().player.getId ()) {
			if (data.sendwho == "all") {
				ZBTexasPokeGame.getInstance ().sendUpdateMoneyWithNoAlert (dItem.price * -1 * playerDict.Count,ZBTexasPokeGame.TYPE_GIFT);
			} else {
				ZBTexasPokeGame.getInstance ().sendUpdateMoneyWithNoAlert (dItem.price * -1,ZBTexasPokeGame.TYPE_GIFT);
			}
		}
		if (data.sendwho == ZBTexasPokeGame.getInstance ().player.getId () || data.sendwho == "all") {
			ZBTexasPokeGame.getInstance ().sendGiftRecordAction (data.gifttype, data.giftdays);
		}
		updateLocalGiftString (data.sendwho, data.gifttype);
	}

	/// <summary>
	/// Needs the local player seated, since the dictionary indexer throws for a missing id.
	/// </summary>
	public void getOwnedGift(string filename){
		Player p = playerDict [ZBTexasPokeGame.getInstance ().player.getId ()];
		p.giftbtn.GetComponent<Image> ().sprite=ZBTexasPokeGame.loadSpriteFromPrefab (filename);
	}

	/// <summary>
	/// The sender's own icon changes at once. A local player who is standing up is skipped and gets
	/// no animation.
	/// </summary>
	public void playSendAllGiftAnimation(string from,Sprite giftSprite){
		List<string> ids = new List<string> (playerDict.Keys);
		for (int i = 0; i < ids.Count; i++) {
			string giftPurposeId = ids [i];
			if (from == giftPurposeId) {
				Player playSelf = playerDict [giftPurposeId];
				playSelf.giftbtn.GetComponent<Image> ().sprite = giftSprite;
			} else {
				if (giftPurposeId == ZBTexasPokeGame.getInstance ().player.getId () && ZBTexasPokeGame.getInstance ().player.getStandUp ()) {
					continue;
				}
				playGiftAnimation (from, giftPurposeId, giftSprite);
			}
		}
	}

	/// <summary>
	/// all appends the gift type to every seated player's string; otherwise only the target's
	/// string changes.
	/// </summary>
	private void updateLocalGiftString(string sendwho,int gifttype){
		if (sendwho == "all") {
			List<string> ids = new List<string> (playerDict.Keys);
			for (int i = 0; i < ids.Count; i++) {
				updateOnePlayerGiftString (ids [i], gifttype);
			}
		} else {
			updateOnePlayerGiftString (sendwho, gifttype);
		}
	}
	/// <summary>
	/// Appends _ and the type. An empty string becomes _5, whose last item is still 5 for
	/// updateGiftImage.
	/// </summary>
	private void updateOnePlayerGiftString(string id,int gifttype){
		if(currentRoom.containsPlayer(id)){
			PlayerData p = currentRoom.getPlayer (id);
			string giftstrings = p.getGifts ();
			giftstrings = giftstrings + "_" + gifttype;
			p.setGifts (giftstrings);
		}
	}

	/// <summary>
	/// The gift image takes the target icon's size, the target icon hides during flight, and the
	/// image moves 50 units in front on z over 1.5 s. changeGiftImage runs at 1.7 s, so the image
	/// is returned and the icon reappears 0.2 s after arrival.
	/// </summary>
	public void playGiftAnimation(string from, string target,Sprite giftSprite){
		if(giftSprite == null){
			Debug.LogError(" item data 是空的");
			return;
		}
		Player fromplayer= playerDict[from];
		Player dest = playerDict[target];




		GameObject go = getGiftObject (giftSprite);
		Image giftImage = go.GetComponent<Image> ();
		((RectTransform)(giftImage.transform)).GetComponent<RectTransform>().sizeDelta = ((RectTransform)(dest.giftbtn.transform)).GetComponent<RectTransform>().sizeDelta;
		dest.giftbtn.SetActive(false);
		Vector3 start = fromplayer.giftbtn.transform.position;
		Vector3 targetPos = dest.giftbtn.transform.position;
		go.transform.position = new Vector3(start.x,start.y,targetPos.z - 50) ;

		go.transform.DOMove (new Vector3 (targetPos.x, targetPos.y, targetPos.z - 50), 1.5f);

		StartCoroutine (changeGiftImage (go, dest, giftSprite,1.7f));
	}

	IEnumerator changeGiftImage(GameObject go,Player player,Sprite giftSprite,float waitTime){
		yield return new WaitForSeconds (waitTime);
		hideGiftObject (go);
		player.giftbtn.SetActive(true);
		player.giftbtn.GetComponent<Image> ().sprite = giftSprite;
	}

	/// <summary>
	/// Strings that are not numbers, or gift types with no item data, leave the icon unchanged.
	/// </summary>
	void changeGiftImageWithGiftString(string id,string giftString){
		int giftType;
		bool success = int.TryParse (giftString, out giftType);
		if (!success) {
			return;
		}
		SellableItemData dItem = ZBTexasPokeGame.getInstance ().createItemData (giftType);
		if (dItem == null) {
			return;
		}
		if (playerDict.ContainsKey (id)) {
			Player p = playerDict [id];
			p.giftbtn.GetComponent<Image> ().sprite = ZBTexasPokeGame.loadSpriteFromPrefab(dItem.filename);
		}
	}

	/// <summary>
	/// Creates a new PropItem on every call, outside any pool, and parents it to mCanvas.
	/// </summary>
	public void playPropGiftAnimation(string from,string target){
		//根据道具 播放让一个玩家脸抖动动画
		Player fromplayer= playerDict[from];
		Player dest = playerDict[target];

		PropItem pItem = Instantiate (testPropPrefab);
		pItem.transform.SetParent (mCanvas.transform,false);

		pItem.show(fromplayer.transform.position,dest.transform.position);
	}

	/// <summary>
	/// The tip is the small blind with a floor of 100: a blind of 50 tips 100, a blind of 500 tips
	/// 500. Nothing happens if total money is below that. The animation starts locally at once, and
	/// the money is deducted when it ends.
	/// </summary>
	public void tipTheDealer(){
		long chips = ZBTexasPokeGame.getInstance ().player.getTotalMoney ();
		long tipAmount = currentRoom.smallBet < 100 ? 100 : currentRoom.smallBet;
		if (chips < tipAmount) {
			return;
		}
		playTipAnimationSelf (tipAmount);
		ZBTexasPokeGame.getInstance ().sendTipDealerAction (tipAmount);
	}

	/// <summary>
	/// Tips from unseated players are ignored, and so are the local player's own, which
	/// playTipAnimationSelf already animated.
	/// </summary>
	void dealWithDaShangEvent(DaShangResponse data){
		if (!playerDict.ContainsKey (data.who)) {
			return;
		}
		if (data.who == ZBTexasPokeGame.getInstance ().player.getId ()) {
			return;
		}
		StartCoroutine (playTipAnimation (data));
	}

	private void playTipAnimationSelf(long tipAmount){
		DaShangResponse data = new DaShangResponse ();
		data.who = ZBTexasPokeGame.getInstance ().player.getId();
		data.chips = tipAmount;
		StartCoroutine (playTipAnimation (data));
	}

	/// <summary>
	/// Chips fly from the tipper's pot position to the dealer image and are returned to the pool
	/// after 1 s. Only a local tipper is charged, as a negative reward update.
	/// </summary>
	IEnumerator playTipAnimation(DaShangResponse data){
		dealerSayThanks (data.who);
		Player player = playerDict[data.who];
		FlyChips chips = getFlyChips ();
		chips.setChips (data.chips);
		chips.transform.SetParent (playersRoot, false);
		chips.setStartAndDestinationAndDelayAndSpeed (player.getPlayerPotPos (), dealerImg.transform.position, 0, 1);
		yield return new WaitForSeconds (1f);
		hideFlyChips (chips);

		if (data.who == ZBTexasPokeGame.getInstance ().player.getId ()) {
			ZBTexasPokeGame.getInstance ().sendUpdateMoneyWithNoAlert (data.chips * -1,ZBTexasPokeGame.TYPE_REWARD);
		}
	}

	/// <summary>
	/// Picks a random thanks phrase, translates it and adds the tipper's name. The bubble's centre
	/// is placed half its height below the dealer's anchor, so with a height of 55 it is 27.5 units
	/// lower.
	/// </summary>
	void dealerSayThanks(string id){
		if (!playerDict.ContainsKey (id)) {
			return;
		}
		bubbleCount++;
		dealerChatBubble.gameObject.SetActive (true);
		int randomInt = Random.Range(0,dealerThanksMsgArray.Length);
		string text = dealerThanksMsgArray[randomInt];
		text = LanguageService.Instance.GetStringByKey(text,text);
		dealerChatBubble.GetComponent<RectTransform> ().sizeDelta = new Vector2 (300, 55);
		dealerChatBubble.setTextMsg (text + ", " + currentRoom.getPlayer (id).getName ());
		RectTransform dealerRect = dealerImg.GetComponent<RectTransform> ();
		RectTransform chatbRext = dealerChatBubble.GetComponent<RectTransform> ();


		float x = dealerRect.anchoredPosition.x;
		float y = dealerRect.anchoredPosition.y - chatbRext.sizeDelta.y / 2;
		chatbRext.anchoredPosition = new Vector2 (x, y);
		StartCoroutine (delayHideDealerChatBubble ());
	}

	IEnumerator delayHideDealerChatBubble(){

		yield return new WaitForSeconds (2f);
		bubbleCount--;
		if (bubbleCount <= 0) {
			dealerChatBubble.gameObject.SetActive (false);
		}
	}

	/// <summary>
	/// The buy-in floor is twice the small blind. Submitting sends makeBuyIn, and the shop button
	/// opens a shop dialog that reopens this dialog when closed.
	/// </summary>
	public void showBuyinDialog(){
		Transform canvansTransform = GameObject.Find ("Canvas").transform;
		BuyinEditor buyinDialog = Instantiate (buyinEditorPrefab, Vector3.zero, Quaternion.identity);
		buyinDialog.setBuyinBorder (currentRoom.smallBet * 2);
		buyinDialog.onClickSubmitBtn = makeBuyIn;
		buyinDialog.onClickShopBtn = showShopDialog;
		buyinDialog.transform.SetParent (canvansTransform, false);
	}
	/// <summary>
	/// Clears both standing flags before applying the buy-in, then refreshes the seat view if one
	/// exists.
	/// </summary>
	void dealWithBuyIn(long buyin){
		PlayerData localePlayer = ZBTexasPokeGame.getInstance ().player;
		localePlayer.setStandUp (false);
		localePlayer.setStandUpMoney (false);
		localePlayer.buyin(buyin);
		Debug.LogError ("dealWithBuyIn 成功");
		if (playerDict.ContainsKey (localePlayer.getId ())) {
			Player pview = playerDict[localePlayer.getId()];
			pview.updateMoney ();
			pview.sitDownSuccess ();
			Debug.LogError ("dealWithBuyIn 坐下成功");
		}
		Debug.LogError ("dealWithBuyIn 完成");
	}

	/// <summary>
	/// Returns whether a clean happened: the model, board cards, mask and each seat's hand cards
	/// are reset.
	/// </summary>
	bool tryCleanTableIfNeeded(){
		if (currentRoom.needCleanTable ()) {
			currentRoom.cleanTable ();
			cleanCards ();
			mask.SetActive (false);
			List<string> ids = new List<string> (playerDict.Keys);

			for (int i = 0; i < ids.Count; i++) {
				Player p = playerDict [ids [i]];
				if (p) {
					p.resetHandCard ();
				}
			}
			return true;
		}
		return false;
	}

	void tryUpdateActionButtons(PlayerStatus status){
		manager.updateActionButtons (status);
	}

	/// <summary>
	/// Within the same round, a player who was InAction and still is keeps the countdown; on a
	/// round change every countdown stops. Every seated id must have an entry in status.
	/// </summary>
	void stopPlayersDownCounting(Dictionary<string,PlayerStatus> status,TableEventResponse state){
		List<string> ids = new List<string> (playerDict.Keys);

		string roundName = state.game.roundName;

		for (int i = 0; i < ids.Count; i++) {
			Player p = playerDict [ids [i]];
			if (roundName == lastRoundName) {
				PlayerData pdata = currentRoom.getPlayer (ids [i]);
				if (pdata.getCurrentStatus () == PlayerStatus.InAction
				   && status [ids [i]] == PlayerStatus.InAction) {
					continue;
				}
			}
			p.stopCountDown ();
		}
	}

	/// <summary>
	/// Players who are leaving get no status. During play the player at index currentPlayer is
	/// InAction, folded players Fold and the rest WaitForAction. At game end, or in a GameEnd
	/// round, folded players get Fold and everyone else LoseGame, and updateRoomPlayer later raises
	/// winners to WinGame. Players waiting to join get Fold only when new to the room.
	/// </summary>
	private void getPlayerStatus(TableEventResponse state,Dictionary<string,PlayerStatus> status,List<PlayerData> newplayers){
		string s = "get new player -> ";
		for(int i = 0;i < state.players.Length;i++){
			PlayerActiveInfo info =  state.players[i];
			if (info.leave) {
				continue;
			}
			if (!currentRoom.containsPlayer (info.id)) {
				PlayerData p = createPlayerFromActionData (info);
				newplayers.Add (p);
				s += "p:" + p.getId ();
			} 
			if(!state.gameOver && state.game.roundName == "GameEnd"){
				Debug.Log("GameEnd but not Gameover");
			}
			if(!state.gameOver && state.game.roundName != "GameEnd"){
				if (state.currentPlayer == i) {
					status [info.id] = PlayerStatus.InAction;
				} else if (info.folded) {
					status [info.id] = PlayerStatus.Fold;
				} else {
					status [info.id] = PlayerStatus.WaitForAction;
				}
			}else{
				if(info.folded){
					status [info.id] = PlayerStatus.Fold;
				}else{
					status [info.id] = PlayerStatus.LoseGame;
				}
			}
		}

		List<string> allActivePlayers = new List<string> ();
	
		for(int i = 0;i < state.playersToAdd.Length;i++){
			PlayerActiveInfo info =  state.playersToAdd[i];
			if (!currentRoom.containsPlayer (info.id)) {
				if (!allActivePlayers.Contains (info.id)) {
					allActivePlayers.Add (info.id);
					PlayerData p = createPlayerFromActionData (info);
					status [info.id] = PlayerStatus.Fold;
					newplayers.Add (p);
					s += "p:" + p.getId ();
				} else {
					Debug.LogError ("dumplate players *****88888");
				}
			}
		}
		if (newplayers.Count > 0) {
			print (s);
		}
	}

	/// <summary>
	/// Seats newly seen players in the model and as views before returning the statuses. Winners
	/// override whatever status was computed, including Fold.
	/// </summary>
	public Dictionary<string,PlayerStatus> updateRoomPlayer(TableEventResponse state){
		Dictionary<string,PlayerStatus> status = new Dictionary<string, PlayerStatus>();
		List<PlayerData> newplayers = new List<PlayerData>();

		getPlayerStatus (state, status, newplayers);

		if (newplayers.Count > 0) {
			currentRoom.insertPlayer (newplayers);
			onPlayerListChanged (1, newplayers.ToArray ());
		}

		for (int i = 0; i < state.gameWinners.Length; i++) {
			status [state.gameWinners [i].id] = PlayerStatus.WinGame;
		}
		return status;
	}

	/// <summary>
	/// Ids without a view are skipped. A player who stays InAction in the same round is not updated
	/// again.
	/// </summary>
	void changePlayerStatus(Dictionary<string,PlayerStatus> status,string roundName){
		List<string> ids = new List<string> (status.Keys);

		for (int i = 0; i < ids.Count; i++) {
			if (playerDict.ContainsKey (ids [i])) {
				Player p = playerDict [ids [i]];
				if (roundName == lastRoundName) {
					PlayerData pdata = currentRoom.getPlayer (ids [i]);
					if (pdata.getCurrentStatus () == PlayerStatus.InAction
						&& status [ids [i]] == PlayerStatus.InAction) {
						continue;
					}
				}
				p.updatePlayerState (status [ids [i]]);
			}
		}
	}

	/// <summary>
	/// The first deal after a clean room calls buySNGTicketAfterGameStarted once, then marks the
	/// model as started. Only players who have not folded, have cards and have a view get the
	/// animated deal.
	/// </summary>
	void dealPlayerCards(PlayerActiveInfo[] players){
		if (!sngReallyStart) {
			ZBTexasPokeGame.getInstance ().buySNGTicketAfterGameStarted ();
		}
		sngReallyStart = true;
		currentRoom.startTheGame ();
		for (int i = 0; i < players.Length; i++) {
			PlayerActiveInfo info = players [i];
			if (!info.folded && info.cards.Length > 0 && playerDict.ContainsKey (info.id)) {
				Player p = playerDict [info.id];
				p.dealCardAnimate (ZBTexasPokeGame.covertCardStrToInt(info.cards[0]), ZBTexasPokeGame.covertCardStrToInt(info.cards[1]),dealer);
				p.updateIndicator (null);
			}
		}
	}

	/// <summary>
	/// The dealer is the player just before the small blind in state.players order, wrapping
	/// around: with 6 players, blinds[0] of 0 gives index 5, and blinds[0] of 3 gives index 2.
	/// </summary>
	void tryUpdateDealer(TableEventResponse state){
		if (currentRoom.getDealer () != null) {
			return;
		}
		int[] blinds = state.game.blinds;

		PlayerActiveInfo[] infos = state.players;
		int idx = blinds [0] - 1;
		if (idx < 0) {
			idx = infos.Length - 1;
		}
		currentRoom.setDealer (infos [idx].id);
		List<string> ids = new List<string> (playerDict.Keys);

		for (int i = 0; i < ids.Count; i++) {
			Player p = playerDict [ids [i]];
			p.updateDealerFlag ();
		}
	}

	/// <summary>
	/// blinds[0] posts the small blind and blinds[1] twice that, so a blind of 50 posts 50 and 100.
	/// Call type 0 marks them as blinds for showAddToPotAnim, and the chips move without animation.
	/// </summary>
	void dealBlindBet(TableEventResponse state){
		int[] blinds = state.game.blinds;
		PlayerActiveInfo[] infos = state.players;

		currentRoom.call (infos [blinds[0]].id,state.smallBlind,0);
		PlayerData p = currentRoom.getPlayer (infos [blinds[0]].id);
		StartCoroutine(onAddChipsToPot(p,state.smallBlind,false));
		onGameActionComingBlind (p.getId (), p.getName (), state.smallBlind,true);

		currentRoom.call (infos [blinds[1]].id,state.smallBlind * 2,0);
		p = currentRoom.getPlayer (infos [blinds[1]].id);
		StartCoroutine(onAddChipsToPot(p,state.smallBlind * 2,false));
		onGameActionComingBlind(p.getId(),p.getName(),state.smallBlind * 2,false);

		waitBtnGroup.updateBtnText ();
	}

	/// <summary>
	/// Adds at most one street per call: round 0 takes the flop once at least 3 board cards exist,
	/// round 1 the turn with at least 4, and round 2 the river only with exactly 5. With a 5-card
	/// board at round 0, three calls return true and the fourth false, which ends the loop in
	/// playAnimateGameOver.
	/// </summary>
	bool tryDealCommonCard(string[] board){
		bool success = false;
		if(currentRoom.getDealCardRound() == 0 && board.Length >= 3){
			int[] firstround = new int[3];
			firstround[0] = ZBTexasPokeGame.covertCardStrToInt(board[0]);
			firstround[1] = ZBTexasPokeGame.covertCardStrToInt(board[1]);
			firstround[2] = ZBTexasPokeGame.covertCardStrToInt(board[2]);
			currentRoom.addCommonCard(firstround);
			success = true;
		}else if(currentRoom.getDealCardRound() == 1 && board.Length >= 4){
			int[] secondround = new int[1];
			secondround[0] = ZBTexasPokeGame.covertCardStrToInt(board[3]);
			currentRoom.addCommonCard(secondround);
			success = true;
		}else if(currentRoom.getDealCardRound() == 2 && board.Length == 5){
			int[] lastround = new int[1];
			lastround[0] = ZBTexasPokeGame.covertCardStrToInt(board[4]);
			currentRoom.addCommonCard(lastround);
			success = true;
		}
		if (success) {
			dealWithCommonCard ();
		}
		return success;
	}

	/// <summary>
	/// Runs only when the action count has changed, and replays only the newest action. Model
	/// betting is updated, sounds play for other players, the log line is written, and the chips
	/// move before the coroutine ends.
	/// </summary>
	IEnumerator tryDealWithLastAction(TableEventResponse state){
		int actionlistcount = state.actions.Length;
		if (lastActionListCount != actionlistcount) {

			if (actionlistcount != 0) {
				/// 这部分不是重复操作的时候执行

				GameActionInfo gameaction = state.actions [state.actions.Length - 1];
				if (gameaction.action == "bet" || gameaction.action == "allin" || gameaction.action == "call" || gameaction.action == "check") {
					long lastbet = gameaction.thistime;
					// Call types: check 1, call 2, bet 3; an all-in counts as bet (3) or call (2)
					// depending on the minimum bet.
					int callType = 1;
					if (gameaction.action == "bet") {
						callType = 3;
					} else if (gameaction.action == "call") {
						callType = 2;
					}else if(gameaction.action == "allin"){
						// With a minimum bet of 200, an all-in of 500 counts as 3 and one of 150
						// as 2.
						if(lastbet > currentRoom.currentMinBet){
							callType = 3;
						}else{
							callType = 2;
						}
					}
					lastbet = lastbet < 0 ? 0 : lastbet;
					currentRoom.call (gameaction.playerName, lastbet, callType);
				} else if (gameaction.action == "fold") {
					currentRoom.makePlayerFold (gameaction.playerName);
				}
				PlayerData pdata = currentRoom.getPlayer (gameaction.playerName);
				if (pdata != ZBTexasPokeGame.getInstance ().player) {
					if (gameaction.action == "bet" || gameaction.action == "call") {
						ZBTexasPokeGame.getInstance ().getSoundManager ().playCallSound ();
					} else if (gameaction.action == "check") {
						ZBTexasPokeGame.getInstance ().getSoundManager ().playCheckSound ();
					} else if (gameaction.action == "allin") {
						ZBTexasPokeGame.getInstance ().getSoundManager ().playAllinSound ();
					} else if (gameaction.action == "fold") {
						ZBTexasPokeGame.getInstance ().getSoundManager ().playFoldSound ();
					}
				}
				onGameActionComing (pdata.getId (), pdata.getName (), gameaction);
				waitBtnGroup.updateBtnText ();
				if (pdata == ZBTexasPokeGame.getInstance ().player) {
					feedBackAfterGameAction (gameaction);
				}
				yield return StartCoroutine(onAddChipsToPot (pdata, gameaction.thistime,true));
			}


			// Stored even when the list is empty, so the next non-empty list replays its last
			// action.
			lastActionListCount = actionlistcount; 
		}
	}

	/// <summary>
	/// Players still holding cards (neither folded nor waiting for a deal) and not leaving may show
	/// their hands. Hands are revealed only when more than one remains; otherwise the hand is
	/// marked as a fold end, and the winner display then skips card highlighting and hand names.
	/// </summary>
	void showHandCardForGameOver(TableEventResponse state){
		List<Player> mayshow = new List<Player>();
		for(int i = 0;i < currentRoom.otherplayers.Count;i++){
			Player player = playerDict [currentRoom.otherplayers[i].getId ()];
			if(currentRoom.otherplayers[i].getCurrentStatus() != PlayerStatus.Fold && currentRoom.otherplayers[i].getCurrentStatus() != PlayerStatus.WaitForDeal){
				mayshow.Add(player);
			}
		}

		for(int i = 0;i < state.players.Length;i++){
			PlayerActiveInfo info = state.players[i];
			if (currentRoom.containsPlayer (info.id)) {
				if (info.leave) {
					Player p = playerDict [info.id];
					if(mayshow.Contains(p)){
						mayshow.Remove(p);
					}
				}
			}
		}

		if (mayshow.Count > 1) {
			for (int i = 0; i < mayshow.Count; i++) {
				mayshow [i].showHandCard ();
			}
		} else {
			currentRoom.setFoldEnd ();
		}
	}

	/// <summary>
	/// Used for all-in finishes: hands are revealed before any missing streets are dealt, one
	/// second apart, and only then are winners set and animated.
	/// </summary>
	IEnumerator playAnimateGameOver(TableEventResponse state,Dictionary<string,PlayerStatus> status){
		/// deal with all the cards
		showHandCardForGameOver(state);

		closeHaloEffect ();
		changePlayerStatus (status,state.game.roundName);

		while (tryDealCommonCard (state.game.board)) {
			/// show animation
			yield return new WaitForSeconds(1);
		}
		currentRoom.setGameWinner(state.gameWinners);

		yield return StartCoroutine(showWinningAnim());
	}

	/// <summary>
	/// The local id reuses the game's own PlayerData, so its state is shared with the rest of the
	/// game; other players get a fresh record with zeroed extra fields. Chips and seat come from
	/// the server entry in both cases.
	/// </summary>
	PlayerData createPlayerFromActionData(PlayerActiveInfo data){
		PlayerData p = null;
		if (data.id == ZBTexasPokeGame.getInstance ().player.getId ()) {
			p = ZBTexasPokeGame.getInstance ().player;
		} else {
			p = new PlayerData (false);
			p.setBasicInfo (data.id, data.playerName, data.grade, data.headimg, 0, 0, 0);
		}
		p.setActiveMoney (data.chips);
		p.activeInfo.position = data.position;
		return p;
	}

	/// <summary>
	/// Draws an amount from 200000 up to, but not including, 200000000 on the first request for an
	/// id, and returns the same value until cleanRoom.
	/// </summary>
	public long getRobotChips(string id){
		if (!robotChipsDict.ContainsKey (id)) {
			long newRobotChips = Random.Range(200000,200000000);
			robotChipsDict.Add (id, newRobotChips);
		}
		return robotChipsDict [id];
	}

	public long getCurrMinBet(){
		return currentRoom.currentMinBet;
	}

	/// <summary>
	/// Returns 0 when no room exists yet.
	/// </summary>
	public long getCurrCallNeed(){
		if (currentRoom == null) {
			return 0;
		}
		return currentRoom.getCurrCallNeed ();
	}

	public long getMinRaise(){
		return currentRoom.getMinRaise ();
	}

	public long getSmallBlindBet(){
		return currentRoom.smallBet;
	}
	public long calculateCurrPot(){
		return currentRoom.calculateCurrPot ();
	}
	public long calculateCurrHalfPot(){
		return currentRoom.calculateCurrHalfPot ();
	}
	public int getOrderForPlayer(PlayerData player){
		return currentRoom.getOrderForPlayer (player);
	}
	public int getDealCardDelay(){
		return currentRoom.getDealCardDelay ();
	}
	public int getCurrRoomType(){
		return currentRoom.getRoomType ();
	}

	public PlayerData getPlayDate(string id){
		if (currentRoom == null) {
			return null;
		}
		return currentRoom.getPlayer (id);
	}
	/// Player
	private void createPlayForPlayerData(PlayerData data){
		int pos = 0;
		if (pos != -1) {
			instantiatePlayer (data, pos);
		} else {
			print ("no enough slots");
		}
	}

	/// <summary>
	/// Registers the view in both playerDict and players; an existing dictionary entry for the same
	/// id is replaced.
	/// </summary>
	private void instantiatePlayer(PlayerData data,int pos){
		Transform playerTransform = Instantiate (playerPrefabs);
		Player p = playerTransform.GetComponent<Player> ();
		p.setDealPoint (dealPoint);
		p.setPlayerData (data);
		p.setSpeed (currentRoom.mode);
		playerTransform.transform.SetParent (playersRoot, false);
		playerDict[data.getId()] = p;
		players.Add(p);
	}

	/// <summary>
	/// add -1 removes views, destroys them and frees their slot; 1 creates views; 0 only logs. The
	/// layout is recomputed once at the end of every batch.
	/// </summary>
	private void onPlayerListChanged(int add, PlayerData[] playerdatas){
		for (int i = 0; i < playerdatas.Length; i++) {
			if (add == -1) {
				if (playerDict.ContainsKey (playerdatas [i].getId ())) {
					Player playerview = playerDict [playerdatas [i].getId ()];
					players.Remove (playerview);
					playerDict.Remove (playerview.getPlayerData ().getId ());
					Destroy (playerview.gameObject);

					for (int j = 0; j < playerPos.Length; j++) {
						if (playerPos [j] == playerdatas [i].getId ()) {
							playerPos [j] = null;
							break;
						}
					}
				}
			} else if (add == 0) {
				print ("need implement change player position");
			} else if (add == 1) {
				createPlayForPlayerData (playerdatas [i]);
			}
		}
		updatePlayerPos ();
	}

	/// <summary>
	/// Each seat offset is taken relative to the local player: (position - local position + max) %
	/// max. With 6 seats, a local position of 4 and another player at 1 give (1 - 4 + 6) % 6 = 3.
	/// Five-seat rooms spread offsets 0, 1, 2, 3, 4 over slots 0, 2, 4, 5, 7. A view moves only
	/// when its slot holds a different id.
	/// </summary>
	private void updatePlayerPos(){
		string log = string.Empty;
		string moveLog = string.Empty;
		List<PlayerData> otherplayers = currentRoom.otherplayers;
		for (int i = 0; i < otherplayers.Count; i++) {
			PlayerData p = otherplayers [i];
			Player pv = playerDict [p.getId ()];

			int pos = (p.activeInfo.position - ZBTexasPokeGame.getInstance ().player.activeInfo.position + currentRoom.getMaxPlayers ()) % currentRoom.getMaxPlayers ();

			if (currentRoom.getMaxPlayers () == 5) {
				if (pos >= 3) {
					pos = pos * 2 - 1;
				} else {
					pos *= 2;
				}
			}


			if (playerPos [pos] != p.getId ()) {
				pv.transform.position = playerslots[pos].position;
				pv.setPosIndex (pos);
				playerPos [pos] = p.getId ();
				moveLog += "(move:" + pos + " " + p.getId () + ")";
			}
			log += "(i:" + i + " p:" + otherplayers [i].getId () + " pos:" + otherplayers [i].activeInfo.position + "),";
		}
		print (log + moveLog);
		dumppos ();
	}

	/// <summary>
	/// Counts occupied slots and logs as an error when that count differs from the view list or the
	/// dictionary.
	/// </summary>
	public void dumppos(){
		string log = string.Empty;
		int contain = 0;
		for (int i = 0; i < playerPos.Length; i++) {
			if (playerPos[i] != null && playerPos[i] != string.Empty) {
				log += "(" + i + ":" + playerPos [i] + ")";
				contain++;
			}
		}
		log += "players:" + players.Count +">";
		log += "PlayerDict:" + playerDict.Keys.Count +">";
		if (contain != players.Count || contain != playerDict.Keys.Count) {
			Debug.LogError (log);
		} else {
			print (log);
		}
	}

	private void cleanCards(){
		/// 清空common card
		for (int i = 0; i < commonCards.Count; i++) {
			Destroy (commonCards [i].gameObject);
		}
		commonCards.Clear ();
	}

	/// <summary>
	/// Slots are emptied with an empty string, which dumppos treats like null.
	/// </summary>
	private void cleanPlayer(){
		for (int i = 0; i < players.Count; i++) {
			playerDict.Remove (players [i].getPlayerData().getId());
			Destroy (players [i].gameObject);
		}
		Debug.LogError("playerDictionary count ;" + playerDict.Count);
		players.Clear ();
		for (int i = 0; i < playerPos.Length; i++) {
			playerPos[i] = string.Empty;
		}
	}

	private void cleanGameAction(){
		allGameActionTextList.Clear ();
		allGameActionChatContent.text = string.Empty;
	}

	/// <summary>
	/// Resets the SNG start flag and robot chips, then removes board cards, seat views and the
	/// action log.
	/// </summary>
	private void cleanRoom(){
		Debug.LogError("sngReallyStart = false;");
		sngReallyStart = false;
		robotChipsDict.Clear ();
		cleanCards ();
		cleanPlayer ();
		cleanGameAction ();
	}

	/// <summary>
	/// Resets the local player, clears the table and drops currentRoom, so the next table event is
	/// handled as a fresh entry. Both queues are emptied, so actions queued for the old room are
	/// discarded.
	/// </summary>
	public void onRoomChange(){
		Debug.LogError("切换房间-2 OnDealWithRoomChange");
		ZBTexasPokeGame.getInstance ().player.setStandUp (false);
		ZBTexasPokeGame.getInstance ().player.resetForNewGame();
		ZBTexasPokeGame.getInstance ().hideBtnGroup ();

		cleanRoom ();

		currentRoom = null;

		actionQueue.Clear ();
		giftActionQueue.Clear ();
	}

	/// <summary>
	/// A pot of 0 hides the label and image; any other value shows the short chip text.
	/// </summary>
	void updateRoomInfo(){
		if (currentRoom.currentPot == 0) {
			potText.canvasRenderer.SetAlpha (0);
			potImage.canvasRenderer.SetAlpha (0);
		} else {
			potText.canvasRenderer.SetAlpha (1);
			potImage.canvasRenderer.SetAlpha (1);
			potText.text = ZBTexasPokeGame.getShotStrForChips (currentRoom.currentPot);
		}
	}

	/// <summary>
	/// Creates views for board indexes not yet shown and changes existing ones whose card differs,
	/// then passes the whole board to the local player's indicator. The local player must have a
	/// view here.
	/// </summary>
	void dealWithCommonCard(){
		int commoncount = currentRoom.getCommonCardCount ();
		if (commoncount == 0) {
			cleanCards ();
		} else {
			int[] cards = new int[commoncount];
			for (int i = 0; i < commoncount; i++) {
				if (commonCards.Count <= i) {
					createCardGameObject (currentRoom.getCommonCard (i), cardPosition [i]);
				} else if (commonCards [i].getCard () != currentRoom.getCommonCard (i)) {
					commonCards [i].setCard (currentRoom.getCommonCard (i));
				}
				cards[i] = currentRoom.getCommonCard (i);
			}
			Player playSelf = playerDict [ZBTexasPokeGame.getInstance ().player.getId ()];
			playSelf.updateIndicator (cards);
		}
	}

	/// <summary>
	/// The card flips 0.5 s after it is created, with the flip sound.
	/// </summary>
	private void createCardGameObject(int card,Transform transform){
		Transform cardTransform = Instantiate (cardPrefab, Vector3.zero, Quaternion.identity);
		Card c = cardTransform.GetComponent<Card> ();

		commonCards.Add (c);
		cardTransform.SetParent (transform,false);
		c.setCard (card);
		StartCoroutine (delayShowCardFlip(cardTransform));
	}

	IEnumerator delayShowCardFlip(Transform card ){
		yield return new WaitForSeconds (0.5f);
		Animator animator = card.GetComponent<Animator> ();
		animator.Play ("flip");
		ZBTexasPokeGame.getInstance ().getSoundManager ().playerCardFlipSound ();
	}

	private void closeHaloEffect(){
		for (int i = 0; i < currentRoom.otherplayers.Count; i++) {
			Player player = playerDict [currentRoom.otherplayers[i].getId ()];
			player.hideHalo () ;
		}
	}

	/// <summary>
	/// Refunds (negative realwin) fly back from the pot first and reduce it. Winners are then
	/// bubble-sorted, skipping unseated or refunded entries. Each winner then gets 3 s: a log line,
	/// the win badge, highlighted winning cards and the hand name unless it was a fold end, and
	/// chips flying from the pot. The log separator and the table clean come last.
	/// </summary>
	IEnumerator showWinningAnim(){
		wincount++;
		ZBTexasPokeGame.getInstance ().prepareFlurryLogEvent ("total_play_times");
		ZBTexasPokeGame.getInstance ().getSoundManager ().playWinBigSound ();
		WinnerInfo[] winners = currentRoom.getWinningPlayers ();
		for (int i = 0; i < winners.Length; i ++) {
			if (!playerDict.ContainsKey (winners [i].id)) {
				continue;
			}
			if (winners [i].realwin < 0) {
				Player p = playerDict [winners [i].id];
				StartCoroutine (showChipsReturnAnimate (p, winners [i].amount));
			}
		}
		yield return new WaitForSeconds(FlyChips.SPEED);

		for (int i = 0; i < winners.Length - 1; i ++) {
			for (int j = 0; j < winners.Length - 1 - i; j ++) {
				WinnerInfo next = winners[j];
				WinnerInfo after = winners[j + 1];
				if (!playerDict.ContainsKey (next.id) || next.realwin < 0) {
					continue;
				}
				if (!playerDict.ContainsKey (after.id) || after.realwin < 0) {
					continue;
				}
				// A swap moves the local player one step forward per pass and otherwise puts
				// higher winhandrank first, so the local winner is shown first and the rest in
				// descending rank.
				if ((next.winhandrank < after.winhandrank && next.id != ZBTexasPokeGame.getInstance ().player.getId ())
				    || after.id == ZBTexasPokeGame.getInstance ().player.getId ()) {
					winners [j] = after;
					winners [j + 1] = next;
				}
			}
		}

		string log = string.Empty;
		for (int i = 0; i < winners.Length; i ++) {
			log += i + ": " + winners [i].winhandrank;
		}
		Debug.Log ("log :" + log);

		for (int i = 0; i < winners.Length; i ++) {
			if (!playerDict.ContainsKey (winners [i].id) || winners [i].realwin < 0) {
				continue;
			}
			onGameActionComingWin (winners [i]);

			Player p = playerDict [winners [i].id];
			p.showWin ();
			if (!currentRoom.isFoldEnd ()) {
				p.setAllCardGray (true);
				setGlow (p, winners [i].winhandidxs, true);
				winningCardType.SetActive (true);
				cardTypeText.text = LanguageService.Instance.GetStringByKey(winners [i].winhandtype,winners[i].winhandtype);
			}
			if (winners [i].id == ZBTexasPokeGame.getInstance ().player.getId ()) {
				if (ZBTexasPokeGame.getInstance ().isCardIndicatorOn ()) {
					PlayerData pdata = ZBTexasPokeGame.getInstance ().player;
					// With the card indicator on, the local winner pays realwin times
					// cardIndicatorTips: 1000 at a rate of 0.05 removes 50 from active money.
					long commission = (long)(winners [i].realwin * ZBTexasPokeGame.getInstance ().cardIndicatorTips);
					pdata.activeInfo.setActiveMoney (pdata.getActiveMoney () - commission,false);
				}
			}
			StartCoroutine (showChipsGetAnimate (p, winners [i].amount));
			yield return new WaitForSeconds (3f);
			p.setAllCardGray (false);
			if (!currentRoom.isFoldEnd ()) {
				p.setAllCardGray (false);
				setGlow (p, winners [i].winhandidxs, false);
				winningCardType.SetActive (false);
			}
			if (p != null) {
				p.hideWin ();
			}
		}
		onGameActionComingString("------------\n");
		tryCleanTableIfNeeded(); 
	}

	/// <summary>
	/// Indexes 0 and 1 are the hole cards, and 2 to 6 are board cards 0 to 4. Glowing board cards
	/// get sorting order 8 so they draw above the gray cards, and go back to 2 afterwards.
	/// </summary>
	void setGlow(Player p,int[] cards,bool glow){
		for (int i = 0; i < cards.Length; i++) {
			int idx = cards [i];
			if (idx >= 2 && idx <= 6) {
				if (idx - 2 < commonCards.Count) {
					commonCards [idx - 2].setGlow (glow);
					if (glow) {
						Canvas c = commonCards [idx - 2].GetComponent<Canvas> ();
						c.sortingOrder = 8;
					} else {
						Canvas c = commonCards [idx - 2].GetComponent<Canvas> ();
						c.sortingOrder = 2;
					}
				}
			} else if (idx == 0 || idx == 1) {
				if (p != null) {
					p.setCardGlow (idx, glow);
				}
			}
		}
	}

	/// <summary>
	/// The bet leaves active money immediately. A zero bet, or a move without animation, updates
	/// the pot label and still waits FlyChips.SPEED, so blinds and bets take the same time.
	/// </summary>
	IEnumerator onAddChipsToPot(PlayerData playerdata , long bet,bool animation){
		if (!playerDict.ContainsKey (playerdata.getId ())) {
			print ("ERROR:bet before add" + playerdata.getName ());
		}
		Player p = playerDict [playerdata.getId ()];
		playerdata.activeInfo.setActiveMoney (playerdata.activeInfo.getActiveMoney () - bet,false);
		p.updateMoney ();

		if (bet == 0 || !animation) {
			p.updatePot ();
			yield return new WaitForSeconds (FlyChips.SPEED);
		} else {
			yield return StartCoroutine (showPotAddAnimate (p, bet));
		}
	}

	/// <summary>
	/// By call type: fold (-1) with a positive round bet, blind (0), call (2) and bet (3) send the
	/// round bet to the pot; check (1) and all-in (4) send nothing. Round counters reset for every
	/// seated player, and the pot label changes only after the chips arrive, or at once when
	/// nothing moved.
	/// </summary>
	IEnumerator showAddToPotAnim(bool gameover){
		List<FlyChips> chips = new List<FlyChips> ();
		for (int i = 0; i < currentRoom.otherplayers.Count; i ++) {
			PlayerData data = currentRoom.otherplayers [i];
			if (playerDict.ContainsKey (data.getId ())) {
				Player p = playerDict [data.getId ()];
				switch (data.getCallType()){
				case -1:
				//弃牌
					if (data.getRoundBet () > 0) {
						chips.Add (createChipsAndMoveTo (data.getRoundBet (), p.getPlayerPotPos (), pot.position));
					}
					break;

				case 1:
				//check
					break;
					
				case 0://blind
				case 2: //call
				case 3: //bet
					chips.Add (createChipsAndMoveTo (data.getRoundBet (), p.getPlayerPotPos (), pot.position));
					break;

				case 4://allin
					break;
				}

				data.resetRoundCount (!gameover);
				p.updatePot ();
			}
		}

		if (chips.Count == 0) {
			updateRoomInfo ();
			yield break;
		}

		yield return new WaitForSeconds(FlyChips.SPEED);
		updateRoomInfo ();
		for (int i = 0; i < chips.Count; i ++) {
			hideFlyChips (chips [i]);
		}
	}

	IEnumerator showPotAddAnimate(Player player , long bet){
		print ("moving animation");
		Vector3 startpos = player.getChipPos ();
		Vector3 endpos = player.getPlayerPotPos ();
		FlyChips chips = createChipsAndMoveTo (bet, startpos, endpos);
		yield return new WaitForSeconds (FlyChips.SPEED);
		hideFlyChips (chips);
		player.updatePot ();
	}

	/// <summary>
	/// The pot drops by the refund at the start, and the chips return to the pool after 1.5 s.
	/// </summary>
	IEnumerator showChipsReturnAnimate(Player player , long bet){
		Vector3 startpos = pot.position;
		Vector3 endpos = player.getChipPos ();
		FlyChips chips = getFlyChips ();
		chips.setChips (bet);
		chips.transform.SetParent (playersRoot, false);
		chips.setStartAndDestinationAndDelayAndSpeed (startpos, endpos,0,1.5f);
		currentRoom.currentPot -= bet;
		updateRoomInfo ();
		yield return new WaitForSeconds(1.5f);
		hideFlyChips (chips);
	}

	/// <summary>
	/// The pot is zeroed and the winner's money raised before the chips animate.
	/// </summary>
	IEnumerator showChipsGetAnimate(Player player , long bet){
		Vector3 startpos = pot.position;
		Vector3 endpos = player.getChipPos ();
		currentRoom.currentPot = 0;
		updateRoomInfo ();
		PlayerData pdata = player.getPlayerData ();
		pdata.activeInfo.setActiveMoney (pdata.getActiveMoney () + bet,false);
		player.updateMoney ();
		yield return StartCoroutine (showAnimateChips (startpos, endpos));
	}

	/// <summary>
	/// Sends 12 chips at a speed of distance / 8, spaced 0.01 / speed apart, so longer trips give
	/// tighter spacing; a distance of 400 gives speed 50. Each chip returns itself to the pool
	/// through the callback.
	/// </summary>
	IEnumerator showAnimateChips(Vector3 start,Vector3 destination){
		int count = 12;
		float distance = Vector3.Distance (start, destination);
		float speed = distance / 8.0f;
		float wait = 0.01f / speed;
		for (int i = 0; i < count; i++) {
			AnimateChips ac = getAnimateChips ();
			ac.setStartAndDestinationAndSpeed (start, destination, speed,delegate(AnimateChips chips) {
				hideAnimateChips(chips);
			});
			yield return new WaitForSeconds (wait);
		}

		yield return null;
	}

	FlyChips createChipsAndMoveTo(long bet , Vector3 startpos , Vector3 endpos , float delay = 0){
		FlyChips chips = getFlyChips ();
		chips.setChips (bet);
		chips.transform.SetParent (playersRoot, false);
		chips.setStartAndDestinationAndDelay (startpos , endpos ,delay);
		return chips;
	}

	/// <summary>
	/// Reuses the first inactive pooled chips. New ones join the pool only while it holds fewer
	/// than 10; extra ones are destroyed by hideFlyChips. The other pools follow the same rule,
	/// with limits of 10, 15 and 5.
	/// </summary>
	FlyChips getFlyChips(){
		for (int i = 0; i < flyChipsPool.Count; i++) {
			FlyChips fc = flyChipsPool[i];
			if (!fc.gameObject.activeSelf) {
				fc.gameObject.SetActive (true);
				return fc;
			}
		}
		FlyChips newFC = Instantiate (chipsPrefab);
		if (flyChipsPool.Count < 10) {
			flyChipsPool.Add (newFC);
		} else {
			Debug.LogError ("getFlyChips 超过10个了还在创建");
		}
		return newFC;
	}

	/// <summary>
	/// A new gift object is a bare Image with a particle effect child, placed under giftLayer.
	/// </summary>
	GameObject getGiftObject(Sprite giftSprite){
		for (int i = 0; i < giftObjectPool.Count; i++) {
			GameObject fc = giftObjectPool[i];
			if (!fc.activeSelf) {
				fc.SetActive (true);
				fc.GetComponent<Image>().sprite = giftSprite;
				return fc;
			}
		}
		GameObject newGO = new GameObject();
		newGO.AddComponent<Image> ();
		newGO.GetComponent<Image> ().sprite = giftSprite;
		GameObject newGiftEffect = Instantiate(giftParticlePredab);
		newGiftEffect.transform.SetParent (newGO.transform, false);
		newGO.transform.SetParent (giftLayer.transform, false);
		if (giftObjectPool.Count < 10) {
			giftObjectPool.Add (newGO);
		} else {
			Debug.LogError ("getGiftObject 超过10个了还在创建");
		}
		return newGO;
	}

	AnimateChips getAnimateChips(){
		for (int i = 0; i < animateChipsPool.Count; i++) {
			AnimateChips ac = animateChipsPool[i];
			if (!ac.gameObject.activeSelf) {
				ac.gameObject.SetActive (true);
				return ac;
			}
		}
		AnimateChips ace = Instantiate (animateChipPrefab);
		ace.transform.SetParent (movingChipsLayer.transform, false);
		if (animateChipsPool.Count < 15) {
			animateChipsPool.Add (ace);
		} else {
			Debug.LogError ("animateChipsPool 超过15个了还在创建");
		}
		return ace;
	}

	ChatBubble getChatBubble(){
		for (int i = 0; i < chatBubblePool.Count; i++) {
			ChatBubble cb = chatBubblePool[i];
			if (!cb.gameObject.activeSelf) {
				cb.GetComponent<RectTransform> ().sizeDelta = new Vector2 (300, 55);
				cb.gameObject.SetActive (true);
				return cb;
			}
		}
		ChatBubble chatBubble = Instantiate (chatBubblePrefab);
		chatBubble.transform.SetParent (chatLayer, false);
		if (chatBubblePool.Count < 5) {
			chatBubblePool.Add (chatBubble);
		} else {
			Debug.Log ("chatBubblePool 超过5个了还在创建");
		}
		return chatBubble;
	}

	void hideFlyChips(FlyChips fc){
		if (flyChipsPool.Contains (fc)) {
			fc.gameObject.SetActive (false);
		} else {
			Destroy (fc.gameObject);
		}
	}

	void hideGiftObject(GameObject go){
		if (giftObjectPool.Contains(go)) {
			go.SetActive (false);
		} else {
			Destroy (go);
		}
	}

	void hideAnimateChips(AnimateChips fc){
		if (animateChipsPool.Contains (fc)) {
			fc.gameObject.SetActive (false);
		} else {
			Destroy (fc.gameObject);
		}
	}

	/// <summary>
	/// Chat bubbles stay for 3 seconds.
	/// </summary>
	IEnumerator hideChatBubble(ChatBubble fc){
		yield return new WaitForSeconds (3);
		if (chatBubblePool.Contains (fc)) {
			fc.gameObject.SetActive (false);
		} else {
			Destroy (fc.gameObject);
		}
	}

	/// <summary>
	/// Tables with more than 5 seats pay 4x, 2x and 1.5x the result chips for ranks 1 to 3; smaller
	/// tables pay 4x for rank 1 only. Rank 2 with 1000 chips at a 9-seat table pays 2000. A
	/// non-zero reward is sent and counted toward goals, capped at int.MaxValue; otherwise the SNG
	/// room is left without resetting the buy-in.
	/// </summary>
	public void showSNGResult(SNGResult result,bool selfFlag = false){
		manager.showSNGResult (result.rank,(currentRoom.getMaxPlayers() > 5) , result.chips, selfFlag);

		long chips = 0;
		if (currentRoom.getMaxPlayers () > 5) {
			if (result.rank == 1) {
				chips = (int)(result.chips * 4.0f);
			}else if(result.rank == 2){
				chips = (int)(result.chips * 2.0f);
			}else if(result.rank == 3){
				chips = (int)(result.chips * 1.5f);
			}
		}else{
			if (result.rank == 1) {
				chips = (int)(result.chips * 4.0f);
			}
		}
		if (chips != 0) {
			ZBTexasPokeGame.getInstance().sendGetSNGReward (chips, ZBTexasPokeGame.TYPE_SNG);
			int num = 0;
			if(chips > int.MaxValue){
				num = int.MaxValue;
			}else{
				num = (int)chips;
			}
			ZBTexasPokeGame.getInstance().checkDailyGoals("Daily win",num);
			ZBTexasPokeGame.getInstance().checkDailyGoals("Weekly win",num);
		} else {
			ZBTexasPokeGame.getInstance ().leaveSNGRoomNotResetBuyin ();
		}
	}

	/// <summary>
	/// Sits at the local player's current seat position.
	/// </summary>
	void makeBuyIn(long chips){
		ZBTexasPokeGame.getInstance ().sendBuyIn (chips,ZBTexasPokeGame.getInstance().player.activeInfo.position);
	}

	void showShopDialog(){
		Transform canvansTransform = GameObject.Find ("Canvas").transform;
		ShopDialog shopDialog = Instantiate (shopDialogPrefab, Vector3.zero, Quaternion.identity);

		shopDialog.onCloseBtn = showBuyinDialog;
		shopDialog.transform.SetParent (canvansTransform, false);
	}

	void quitRoom(){
		manager.quitRoom ();
	}

	/// <summary>
	/// Only type 1 chat is shown, and only for seated players. A speaker on the left half (x &lt;
	/// 0) gets a bubble reaching right, one on the right a bubble reaching left. Below centre (y
	/// &lt; 0) the bubble sits above, otherwise below, with 60 units of gap. A player at (-300,
	/// -200) with a 300 by 55 bubble gives x -150 and y -112.5; the direction index 1 to 4 orients
	/// the tail.
	/// </summary>
	void onNewChatComming(int type,ChatData chat){
		if (type == 1) {
			string localeId = chat.playerid;
			if (!playerDict.ContainsKey (localeId)) {
				return;
			}
			Player player = playerDict [localeId];
			ChatBubble bubble = getChatBubble ();
			bubble.setTextMsg (chat.said);
			RectTransform playerRect = player.GetComponent<RectTransform> ();
			RectTransform bubbleRect = bubble.GetComponent<RectTransform> ();
			if (playerRect.anchoredPosition.x < 0) {  //左边
				float x = playerRect.anchoredPosition.x + bubbleRect.sizeDelta.x / 2;
				if (playerRect.anchoredPosition.y < 0) { //左边的下面
					bubble.setIdxDirection (2);
					float y = playerRect.anchoredPosition.y + bubbleRect.sizeDelta.y / 2 + 60;
					bubbleRect.anchoredPosition = new Vector2 (x, y);
				} else {
					bubble.setIdxDirection (1);
					float y = playerRect.anchoredPosition.y - bubbleRect.sizeDelta.y / 2 - 60;
					bubbleRect.anchoredPosition = new Vector2 (x, y);
				}
			} else {
				float x = playerRect.anchoredPosition.x - bubbleRect.sizeDelta.x / 2;
				if (playerRect.anchoredPosition.y < 0) { //右边的下面
					bubble.setIdxDirection (4);
					float y = playerRect.anchoredPosition.y + bubbleRect.sizeDelta.y / 2 + 60;
					bubbleRect.anchoredPosition = new Vector2 (x, y);
				} else {
					bubble.setIdxDirection (3);
					float y = playerRect.anchoredPosition.y - bubbleRect.sizeDelta.y / 2 - 60;
					bubbleRect.anchoredPosition = new Vector2 (x, y);
				}
			}
			StartCoroutine (hideChatBubble (bubble));
		}
	}

	/// <summary>
	/// Wraps the text in UI rich-text tags so it shows bold and colored in the log.
	/// </summary>
	string changeTextYellowColor(string text){
		StringBuilder sb = new StringBuilder(string.Empty);
		sb.Append ("<color=#ffff00ff><b>");
		sb.Append (text);
		sb.Append ("</b></color>");
		return sb.ToString ();
	}

	string changeTextGreenColor(string text){
		StringBuilder sb = new StringBuilder(string.Empty);
		sb.Append ("<color=#00ff00ff><b>");
		sb.Append (text);
		sb.Append ("</b></color>");
		return sb.ToString ();
	}

	/// <summary>
	/// Valid for card values 0 to 51: card / 13 + 1 picks the suit symbol and card % 13 + 1 the
	/// rank, with 1, 11, 12 and 13 shown as A, J, Q and K. Card 14 gives the second suit and rank
	/// 2.
	/// </summary>
	public string changeCardNumberToString(int card){

		int suit = card / 13 + 1;
		string huase = string.Empty;
		if (suit == 1) {
			huase = "♠️";
		} else if (suit == 2) {
			huase = "♥️️";
		} else if (suit == 3) {
			huase = "️♣️";
		} else if (suit == 4) {
			huase = "♦️";
		}

		int rank = card % 13 + 1;
		string huanhao = rank + "";
		if (rank == 1) {
			huanhao = "A";
		} else if (rank == 11) {
			huanhao = "J";
		} else if (rank == 12) {
			huanhao = "Q";
		} else if (rank == 13) {
			huanhao = "K";
		}

		StringBuilder sb = new StringBuilder (string.Empty);
		sb.Append (huase);
		sb.Append (huanhao);
		return sb.ToString ();
	}

	/// <summary>
	/// Keeps the last 30 lines and sizes the text to its preferred height. While the window is
	/// closed, the text scrolls so its last 644 units show: a height of 1000 gives y 356, and
	/// anything shorter gives 0.
	/// </summary>
	public void addGameActionString(string text){
		allGameActionTextList.Add (text);
		if (allGameActionTextList.Count > 30) {
			allGameActionTextList.RemoveAt (0);
		}
		StringBuilder sb = new StringBuilder (string.Empty);

		for (int i = 0; i < allGameActionTextList.Count; i ++) {
			sb.Append (allGameActionTextList [i]);

		}
		allGameActionChatContent.text = sb.ToString ();

		allGameActionChatContent.rectTransform.sizeDelta = new Vector2 (0, allGameActionChatContent.preferredHeight);


		if (!gameActionWindow.activeSelf) {
			float newY = allGameActionChatContent.preferredHeight - 644;
			newY = newY < 0 ? 0 : newY;
			allGameActionChatContent.rectTransform.anchoredPosition = new Vector2 (0, newY);
		}
	}

	//盲注
	public void onGameActionComingBlind(string playerId,string playerName,long blind,bool small){
		if (playerId == ZBTexasPokeGame.getInstance ().player.getId ()) {
			int num = 0;
			if(blind > int.MaxValue){
				num = int.MaxValue;
			}else{
				num = (int)blind;
			}
			ZBTexasPokeGame.getInstance ().checkDailyGoals("Daily bet", num);

		}

		StringBuilder sb = new StringBuilder (string.Empty);
		//<player> Posted $30 big blind.
		sb.Append (changeTextYellowColor (playerName));
		sb.Append (" ");
		sb.Append (LanguageService.Instance.GetStringByKey("Game.Posted","Posted"));
		sb.Append (" ");
		sb.Append ("$");
		sb.Append (ZBTexasPokeGame.getShotStrForChips(blind));
		sb.Append (" ");
		if (small) {
			sb.Append (LanguageService.Instance.GetStringByKey("Game.SmallBlind","small blind"));
		} else {
			sb.Append (LanguageService.Instance.GetStringByKey( "Game.BigBlind","big blind"));
		}	
		sb.Append (".\n");
		addGameActionString (sb.ToString ());
	}

	/// <summary>
	/// 用来做临时测试加的信息
	/// </summary>
	/// <param name="text">Text.</param>
	public void onGameActionComingString(string text){
		addGameActionString(text + "\n");
	}

	/// <summary>
	/// Winnings count toward weekly and daily goals for the local player. A fold end leaves out the
	/// hand name and cards; otherwise winning indexes 0 and 1 print hole cards and 2 to 6 print
	/// board cards still on the table.
	/// </summary>
	public void onGameActionComingWin(WinnerInfo winnerinfo){
		if (winnerinfo.id == ZBTexasPokeGame.getInstance ().player.getId ()) {
			int num = 0;
			if(winnerinfo.realwin > int.MaxValue){
				num = int.MaxValue;
			}else{
				num = (int)winnerinfo.realwin;
			}
			ZBTexasPokeGame.getInstance ().checkDailyGoals("Weekly win", num);
			ZBTexasPokeGame.getInstance ().checkDailyGoals("Daily win", num);
		}

		StringBuilder sb = new StringBuilder (string.Empty);
		sb.Append (" ");
		sb.Append (LanguageService.Instance.GetStringByKey("Game.Win","Win"));
		sb.Append (" ");
		sb.Append ("$");
		sb.Append (ZBTexasPokeGame.getShotStrForChips (winnerinfo.amount));
		if (currentRoom.isFoldEnd ()) {
			//No prefix
		} else {
			sb.Append (" ");
			sb.Append (LanguageService.Instance.GetStringByKey("Game.With","with"));
			sb.Append (" ");
			sb.Append (winnerinfo.winhandtype);
		}
		sb.Append (".\n");

		StringBuilder sbcard = new StringBuilder (string.Empty);
		
		if (!currentRoom.isFoldEnd ()) {
			//idx 0,1表示玩家手牌
			//idx 2,3,4,5,6表示公共牌第1,2,3,4,5张，索引是2，3，4，5，6
			//如果玩家最后牌为公共牌3，实际返回[5,6] ->或[3,4] [4,5] [2,3]
			PlayerData winnerpdata = currentRoom.getPlayer (winnerinfo.id);
			foreach (int idx in winnerinfo.winhandidxs) {
				if (idx >= 2 && idx <= 6) {
					//idx = 5,6 -> 数组下表 3,4
					// 当公共牌的数量3的时候 => 0,到3
					// 当公共牌的数量4的时候 => 0,到4
					if (idx - 2 < commonCards.Count) {
						Card cardOb = commonCards [idx - 2];
						sbcard.Append (changeCardNumberToString( cardOb.getCard ()));
						sbcard.Append (" ");
					}
				} else if (idx == 0) {
					sbcard.Append (changeCardNumberToString (winnerpdata.getCard1 ()));
					sbcard.Append (" ");
				} else if (idx == 1) {
					sbcard.Append (changeCardNumberToString (winnerpdata.getCard2 ()));
					sbcard.Append (" ");
				}
			}
			sbcard.Append ("\n");
		}
		StringBuilder sbfinla = new StringBuilder (string.Empty);

		sbfinla.Append (changeTextYellowColor(currentRoom.getPlayer(winnerinfo.id).getName()));
		sbfinla.Append (changeTextGreenColor (sb.ToString()));
		if (!currentRoom.isFoldEnd ()) {
			sbfinla.Append (sbcard.ToString ());
		}
		addGameActionString (sbfinla.ToString());
	}

	/// <summary>
	/// Only bet, call and all-in by the local player count toward the daily bet goal. Check and
	/// fold log no amount, and any other action logs only the name.
	/// </summary>
	public void onGameActionComing(string playerId , string playerName,GameActionInfo gameAction){
		if (playerId == ZBTexasPokeGame.getInstance ().player.getId ()) {
			if (gameAction.action == "bet" || gameAction.action == "call" || gameAction.action == "allin") {
				int num = 0;
				if(gameAction.thistime > int.MaxValue){
					num = int.MaxValue;
				}else{
					num = (int)gameAction.thistime;
				}
				ZBTexasPokeGame.getInstance ().checkDailyGoals ("Daily bet", num);
			}
		}
		StringBuilder sb = new StringBuilder (string.Empty);

		//<player> Posted $30 big blind.
		sb.Append (changeTextYellowColor (playerName));
		sb.Append (" ");
		if (gameAction.action == "call" || gameAction.action == "bet" || gameAction.action == "allin") {
			string pre = null;
			if (gameAction.action == "call") {
				pre = LanguageService.Instance.GetStringByKey ("Game.Call", "Call");
			} else if (gameAction.action == "bet") {
				pre = LanguageService.Instance.GetStringByKey ("Game.Bet", "Bet");
			} else if (gameAction.action == "allin") {
				pre = LanguageService.Instance.GetStringByKey ("Game.AllIn", "ALL IN");
			}
			sb.Append (pre); 
			sb.Append (" ");
			sb.Append ("$");
			sb.Append (ZBTexasPokeGame.getShotStrForChips(gameAction.thistime));
		}else if(gameAction.action == "check"){
			sb.Append (LanguageService.Instance.GetStringByKey("Game.Check","Check"));
		}else if(gameAction.action == "fold"){
			sb.Append (LanguageService.Instance.GetStringByKey ("Game.Fold", "Fold"));
		}
		sb.Append (".\n");

		addGameActionString (sb.ToString ());
	}

	/// <summary>
	/// Gives feedback only while the board holds at most 3 cards, and never for a check. A fold
	/// with something to call and AI.lastRealPoint below 0.2 shows the fold judgement; a bet above
	/// 0.6 shows the bet judgement.
	/// </summary>
	public void feedBackAfterGameAction(GameActionInfo gameAction){
		long call = ZBTexasPokeGame.getInstance ().roomHolder.getCurrCallNeed ();

		int round = currentRoom.getCommonCardCount ();
		if (round > 3) {
			return;
		}
		if (gameAction.action == "check") {
			return;
		}

		if(gameAction.action == "fold" && AI.lastRealPoint < 0.2 && call > 0){
			showJudgement("fold");
			//弃牌的同时 你的赔率小
		}else if(gameAction.action == "bet" && AI.lastRealPoint > 0.6){
			showJudgement("bet");
		}
	}

	/// <summary>
	/// The image grows on X from 0 to 1 over 0.3 s; a bet picks one of two sprites with equal odds.
	/// </summary>
	void showJudgement(string action){
		judgementObj.SetActive (true);
		if (action == "fold") {
			judgementImg.sprite = goodFold;
		} else if (action == "bet") {
			if (Random.Range (0, 2) == 1) {
				judgementImg.sprite = wellPlayed;
			} else {
				judgementImg.sprite = goodBet;
			}
		}
		judgementImg.transform.localScale = new Vector3 (0, 1, 1);
		judgementImg.transform.DOScaleX (1, 0.3f);
		StartCoroutine (delayHideJudgement ());
	}

	/// <summary>
	/// Shrinks the image back after 1.5 s while judgementObj stays active.
	/// </summary>
	IEnumerator delayHideJudgement(){
		yield return new WaitForSeconds (1.5f);
		judgementImg.transform.DOScaleX (0, 0.3f);
	}

	/// <summary>
	/// Needs the local player seated, since the dictionary indexer throws for a missing id.
	/// </summary>
	public void foldPlayerWhenLoseConnection(){
		Player p = playerDict[ZBTexasPokeGame.getInstance().player.getId()];

		if (p != null) {
			p.updatePlayerState (PlayerStatus.Fold);
		}
	}

	/// <summary>
	/// Reaching zero outside SNG rooms resets the counter, stands the player up and shows the
	/// missed-turns message.
	/// </summary>
	private void minusNoActionCount(){
		int remaining = currentRoom.minusNoActionCount ();
		if (remaining <= 0 && !ZBTexasPokeGame.getInstance ().isSngroom ()) {
			resetNoActionCount ();
			ZBTexasPokeGame.getInstance ().standUpReally ();
			ZBTexasPokeGame.getInstance ().showMsgAfterThreeMiss ();
		}
	}

	public void resetNoActionCount(){
		currentRoom.resetNoActionCount ();
	}

	/// <summary>
	/// True from the first hole-card deal until cleanRoom.
	/// </summary>
	public bool isGameStarted(){
		Debug.LogError ("isGameStarted :" + sngReallyStart);
		return sngReallyStart;
	}

	public Room(){
	}
}
