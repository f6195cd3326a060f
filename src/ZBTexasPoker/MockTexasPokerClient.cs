/*
 * Simulates a poker server in memory so the game can run without a network. Callers push a request
 * with sendAction and then poll getAction repeatedly. Each poll either answers the pending request
 * after a short random delay or, once a room is entered, advances a scripted seven-seat hand: six
 * generated bots check with random bets, and the local player is folded automatically after ten
 * idle seconds. A shared timer (lastActionTime plus nextActionTimeWait, in ticks) paces the steps,
 * and seat state lives in players and curActionIdx. Each returned action carries a JSON payload
 * built with JsonUtility from the protocol classes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ZBTexasPoker {
	public class MockTexasPokerClient  : AbstractTexasPokerClient {
	
		/// <summary>
		/// Set by EnterRoom and cleared by QuitRoom; getAction runs the table simulation only while
		/// this is true.
		/// </summary>
		bool roomEntered = false;

		/// <summary>
		/// The single request waiting for an answer; a new sendAction overwrites any request that
		/// has not been answered yet.
		/// </summary>
		TexasPokerAction nextPlayAction = null;
		/// <summary>
		/// Created on the first Login and reused afterwards; it is also inserted into players as
		/// the user's own seat.
		/// </summary>
		PlayerActionResponse localPlayer = null;
		List<GetUserInfoResponse> friends = null;
		/// <summary>
		/// Seats in order: six bots plus localPlayer, seven entries in total, which the modulo-7
		/// arithmetic below relies on.
		/// </summary>
		List<PlayerActionResponse> players;

		/// <summary>
		/// Seat index of the local player, 0..6.
		/// </summary>
		int mypos ;

		/// <summary>
		/// Tick count when the current wait began; timeWaitEnough and the ten-second auto-fold both
		/// measure from it.
		/// </summary>
		long lastActionTime = 0;
		long nextActionTimeWait = 0;
		int curActionIdx;
		/// <summary>
		/// Seat that opened the hand; each time the turn comes back here, one betting lap is
		/// counted.
		/// </summary>
		int startActionIdx;
		/// <summary>
		/// Running bet: reset to 0 when cards are dealt and raised by every simulated or local
		/// check.
		/// </summary>
		long currentMinBet;
		long currentPot = 0;
		int roundcount = 0;
		/// <summary>
		/// Number of community dealings done: 0 before the flop, 3 after the river.
		/// </summary>
		int dealRound = 0;
		bool dealPlayerCard = false;
		bool gameover = false;

		public MockTexasPokerClient() {
			roomEntered = false;
		}


		/// <summary>
		/// Builds a fresh table of six bots with random level (1..99), chips (1..9,999,999) and
		/// avatar (avatar1..avatar9), then inserts localPlayer at a random seat. Example: mypos 2
		/// puts the user at index 2 and shifts "Bob" and the later bots one place right.
		/// initializeGame must run after the insert because it indexes all seven seats.
		/// </summary>
		void createRoomData() {
			players =  new List<PlayerActionResponse>();
			mypos = UnityEngine.Random.Range(0, 7);

			string[] ids = { "0", "1", "2", "3", "4", "5" };
			string[] names = { "Alice", "Jane", "Bob", "Smith", "Born","Paladin" };
			for (int i = 0; i < 6; i++) {
				PlayerActionResponse respone = new PlayerActionResponse();
				respone.nickname = names[i];
				respone.username = ids[i];
				respone.level = UnityEngine.Random.Range (1, 100);
				respone.chips = UnityEngine.Random.Range (1, 10000000);
				respone.headimg = "avatar" + UnityEngine.Random.Range (1, 10);
				respone.status = 0;
				respone.isUser = false;
				players.Add (respone);
			}
			players.Insert (mypos, localPlayer);
			initializeGame ();

			UnityEngine.Debug.Log ("mypos: "+ mypos+"; Current Action Idx"+curActionIdx );
		}

		public void cleanRoomData() {
			players = null;
		}

		/// <summary>
		/// An empty name falls back to "Crow" and an empty image to "avatar1"; the level of 99 and
		/// the 1,000,000 chips are fixed.
		/// </summary>
		void createLocalPlayer(string id, string name, int male, string img) {
			localPlayer = new PlayerActionResponse ();
			localPlayer.username = id;
			localPlayer.nickname = name == string.Empty ? "Crow" : name;
			localPlayer.level = 99;
			localPlayer.chips =1000000;
			localPlayer.headimg = img == string.Empty ?  "avatar1" :img;
			localPlayer.isUser = true;
			localPlayer.status = 0;
		}
	
		/// <summary>
		/// Starts a hand with the seat just before the user acting first: mypos 0 gives (0+6)%7 =
		/// 6, and mypos 4 gives 3. That seat gets status 1 and every other seat gets 0, which also
		/// returns folded, standing and winning seats to idle.
		/// </summary>
		void initializeGame() {
			curActionIdx = (mypos + 6) % 7;
			if (curActionIdx == mypos) {
				curActionIdx = mypos + 1;
			}
			for (int i =0; i < players.Count; i++) {
				if (i == curActionIdx) {
					players [i].status = 1;
				} else {
					players [i].status = 0;
				}
			}
			startActionIdx = curActionIdx;
			dealPlayerCard =false;
			dealRound =0;
			roundcount = 0;
			gameover = false;
			currentMinBet = 50;
			currentPot = 0;
		
		}


		/// <summary>
		/// Polling entry point. A pending request is answered first; if that yields nothing, the
		/// room simulation gets a turn. A null result means nothing is ready yet.
		/// </summary>
		public override TexasPokerAction getAction() {
			TexasPokerAction actionTmp = null;
			if (nextPlayAction != null) {
				actionTmp = getActionForLastRequest ();
				if (actionTmp != null) {
					return actionTmp;
				}
			}
			if (roomEntered) {
				return getActionForRunningRoom ();
			}
			return null;
		}


		/// <summary>
		/// Waits out the short delay set by sendAction, then dispatches on actionName. The request
		/// is cleared before matching, so a request that matches no branch is dropped rather than
		/// retried.
		/// </summary>
		TexasPokerAction getActionForLastRequest() {
			if (!timeWaitEnough ()) {
				return null;
			}
			TexasPokerAction action = nextPlayAction;
			nextPlayAction = null;
			if (action.actionName == "Login") {
				LoginRequest loginRequest = JsonUtility.FromJson<LoginRequest>(action.actionData);
				TexasPokerAction actionTmp = new TexasPokerAction ("LogedIn");
				// Only the first login builds the profile; later logins return the same one.
				if (localPlayer == null) {
					createLocalPlayer(loginRequest.username,loginRequest.nickname,loginRequest.sex,loginRequest.headimg);
				}
			
				actionTmp.actionData = JsonUtility.ToJson (localPlayer);
				return actionTmp;
			}else if (action.actionName == "GetFriends") {
				TexasPokerAction actionTmp = new TexasPokerAction ("GetFriends");
				GetFriendsActionResponse response = new GetFriendsActionResponse ();
				// The friend list is generated once and kept for later GetFriends and DelFriend
				// calls.
				if (friends == null) {
					createFriends ();
				}
				response.friends = friends.ToArray ();
				actionTmp.actionData = JsonUtility.ToJson (response);
				return actionTmp;
			}else if (action.actionName == "DelFriend") {
				DelFriendsRequest reqTmp = JsonUtility.FromJson<DelFriendsRequest> (action.actionData);
				bool succ = false;
				// Linear search by username that removes the first match; succ stays false when no
				// friend has that id.
				for (int i = 0; i < friends.Count; i++) {
					if (friends [i].username == reqTmp.friendid) {
						succ = true;
						friends.RemoveAt (i);
						break;
					}
				}
				TexasPokerAction actionTmp = new TexasPokerAction ("DelFriend");
				DelFriendActionResponse response = new DelFriendActionResponse ();
				response.id = reqTmp.friendid;
				response.succ = succ;
				actionTmp.actionData = JsonUtility.ToJson (response);
				return actionTmp;
			}else if (action.actionName == "EnterRoom") {
				// Entering again discards the previous table before a new one is built.
				if (roomEntered) {
					cleanRoomData ();
				}
				roomEntered = true;
				createRoomData ();
				// Delays the first bot move by 3–10 seconds after entering.
				createRandomWaitTime (3, 10);
				logStatus ();
				EnterRoomActionRequest request = JsonUtility.FromJson<EnterRoomActionRequest> (action.actionData);
				TexasPokerAction actionTmp = new TexasPokerAction ("EnterRoom");
				EnterRoomActionResponse response = new EnterRoomActionResponse ();
				response.roomType = request.roomType;
				response.players = players.ToArray ();
				response.buyin = request.chips;
				actionTmp.actionData = JsonUtility.ToJson (response);

				return actionTmp;

			} else if (action.actionName == "QuitRoom") {
				roomEntered = false;
				cleanRoomData ();
				TexasPokerAction actionTmp = new TexasPokerAction ("QuitRoom");
				QuitRoomActionResponse response = new QuitRoomActionResponse ();
				response.succ = true;
				actionTmp.actionData = JsonUtility.ToJson (response);
				return actionTmp;

			} else if (action.actionName == "StandUp") {
				TexasPokerAction actionTmp = new TexasPokerAction ("StandUp");
				StandUpActionResponse response = new StandUpActionResponse ();
				response.succ = true;
				// On the user's own turn, moveToNextPlayer writes -1 into the current seat, which
				// is the user's, and passes the turn; otherwise only the status changes.
				if (localPlayer.status == 1) {
					moveToNextPlayer (System.DateTime.Now.Ticks, -1);
				} else
					localPlayer.status = -1;
				response.playerStatus = dumpCurPlayerStatus();
				actionTmp.actionData = JsonUtility.ToJson (response);
				return actionTmp;
		
			} else if (! gameover && curActionIdx == mypos) {
				CheckActionResponse  checkAction = JsonUtility.FromJson<CheckActionResponse>(action.actionData);
				currentMinBet += checkAction.chips;
				moveToNextPlayer(System.DateTime.Now.Ticks, action.actionName == "Fold"? 2 : 0);
				checkAction.playerStatus = dumpCurPlayerStatus();
				action.actionData = JsonUtility.ToJson (checkAction);
				logStatus ();
				return action;
			}
			return null;
		}


		/// <summary>
		/// Creates 30..49 friends, named mock_friends_0 upward, each with a random gender for the
		/// nickname, avatar1..avatar9, grade 0..99 and chips 0..99,999.
		/// </summary>
		void createFriends() {
			friends = new List<GetUserInfoResponse> ();
			int len = UnityEngine.Random.Range(30,50);
			for (int i =0 ; i < len; i++) {
				GetUserInfoResponse response = new GetUserInfoResponse ();
				response.username = "mock_friends_" + i ;
				int male = UnityEngine.Random.Range (0, 2);
				response.nickname = NameUtility.getRandomName (male == 1);
				response.headimg = "avatar" + UnityEngine.Random.Range (1, 10);
				response.grade = UnityEngine.Random.Range (0, 100);
				response.chips = UnityEngine.Random.Range (0, 100000);
				friends.Add (response);
			}
			
		}

		/// <summary>
		/// Drives the hand. On the user's turn it waits ten seconds from lastActionTime and then
		/// folds for them. Otherwise it waits for the shared timer: after game over it restarts, at
		/// the opening seat it deals or ends the hand, and in every other case the current bot
		/// checks.
		/// </summary>
		TexasPokerAction getActionForRunningRoom() {
			long now = System.DateTime.Now.Ticks;
			if (! gameover && curActionIdx == mypos) {
				if (now - lastActionTime < getSecond (10)) {
					return null;
				}
				TexasPokerAction actionTmp = createFoldAction ();
				logStatus ();
				return actionTmp;
			}
			if (!timeWaitEnough()) {
				return null;
			}
			if (gameover) {
				return restartGame ();
			} else if (startActionIdx == curActionIdx) {
				roundcount++;
				if (roundcount == 1 && ! dealPlayerCard) {
					TexasPokerAction actionTmp = createDealCardAction ();
					dealPlayerCard = true;
					logStatus ();
					return actionTmp;
				} else if (roundcount >= 2 && dealRound < 3) {
					TexasPokerAction actionTmp = createDealCommonCardAction ();
					dealPlayerCard = true;
					logStatus ();
					return actionTmp;
				} else if (dealRound >= 3) {
					TexasPokerAction actionTmp = createEndRoundAction ();
					logStatus ();
					gameover = true;
					return actionTmp;
				}
			}
			TexasPokerAction action = createCheckAction (-1);
			logStatus ();
			return action;


		}

		/// <summary>
		/// Marks the acting seat with status, then scans forward (wrapping at 7) for the first idle
		/// seat and gives it the turn. Example: seat 5 checks, seat 6 is folded and seat 0 is idle,
		/// so seat 0 acts next. If no seat is idle, curActionIdx stays one past the old seat. Every
		/// move also starts a new 3–10 second wait.
		/// </summary>
		void moveToNextPlayer(long now, int status) {
			players [curActionIdx].status = status;		
			curActionIdx = (curActionIdx + 1) % 7;
			int idx = curActionIdx;
			while (true) {
				if (players [idx].status == 0) {
					players [idx].status = 1;
					curActionIdx = idx;
					break;
				} else {
					idx = (idx + 1) % 7;
					if (curActionIdx == idx) {
						break;
					}
				}

			}
			createRandomWaitTime (3, 10);
		}

		/// <summary>
		/// A negative bet means a random one: Range(-3, 10)*100 gives -300..900, and negatives
		/// become 0, so 4 of the 13 outcomes raise nothing. Example: a running bet of 50 plus a
		/// draw of 200 gives 250, and 250 is added to the pot. The response names the acting bot
		/// before the turn moves.
		/// </summary>
		TexasPokerAction createCheckAction(long bet) {
			TexasPokerAction actionTmp = new TexasPokerAction ("Check");
			if (bet < 0) {
				bet = UnityEngine.Random.Range (-3, 10) * 100;
			}
			if (bet < 0){
				bet = 0;
			}
			currentMinBet += bet;
			CheckActionResponse response = new CheckActionResponse (currentMinBet, players [curActionIdx].username);
			currentPot += currentMinBet;
			moveToNextPlayer (System.DateTime.Now.Ticks, 0);
			response.playerStatus = dumpCurPlayerStatus();
			actionTmp.actionData = JsonUtility.ToJson (response);
			UnityEngine.Debug.Log ("bet: " + currentMinBet);
			return actionTmp;
		}

		/// <summary>
		/// Folds whoever holds the turn and reports 0 chips; it is used for the user after the idle
		/// timeout.
		/// </summary>
		TexasPokerAction createFoldAction() {
			TexasPokerAction actionTmp = new TexasPokerAction ("Fold");
			CheckActionResponse response = new CheckActionResponse (0, players [curActionIdx].username);
			moveToNextPlayer (System.DateTime.Now.Ticks, 2);
			response.playerStatus = dumpCurPlayerStatus();
			actionTmp.actionData = JsonUtility.ToJson (response);
			return actionTmp;
		}

		/// <summary>
		/// Snapshot of every seat's id and status in seat order, sent with each table response.
		/// </summary>
		PlayerStatusResponse[] dumpCurPlayerStatus() {
			PlayerStatusResponse[] ret = new PlayerStatusResponse[players.Count];
			for (int i = 0; i < players.Count; i++) {
				ret [i] = new PlayerStatusResponse ();
				ret [i].id = players [i].username;
				ret [i].status = players [i].status;
			}
			return ret;
		}

		/// <summary>
		/// Resets the running bet and gives two cards to every idle or acting seat. Draws are
		/// independent, so duplicate cards are possible.
		/// </summary>
		public TexasPokerAction createDealCardAction() {
			currentMinBet = 0;
			TexasPokerAction actionTmp = new TexasPokerAction ("DealPlayerCard");
			DealPlayerCardActionResponse response = new DealPlayerCardActionResponse ();
			List<PlayerCardResponse> playerCards = new List<PlayerCardResponse> ();
			for (int i = 0; i < players.Count; i++) {
				if (players [i].status == 0 || players[i].status == 1) {
					PlayerCardResponse card = new PlayerCardResponse ();
					card.playid = players [i].username;
					card.card1 = getRandomCard ();
					card.card2 = getRandomCard ();
					playerCards.Add (card);
				}
			}

			response.playerCard = playerCards.ToArray ();
			moveToNextPlayer (System.DateTime.Now.Ticks, 0);
			response.playerStatus = dumpCurPlayerStatus();
			actionTmp.actionData = JsonUtility.ToJson (response);
			return actionTmp;
		}

		/// <summary>
		/// The first call deals three cards and each later call one; the room loop stops after
		/// three calls.
		/// </summary>
		public TexasPokerAction createDealCommonCardAction() {
			currentMinBet = 0;
			TexasPokerAction actionTmp = new TexasPokerAction ("DealCommonCard");
			DealCommonCardActionResponse response = new DealCommonCardActionResponse ();
			if (dealRound == 0) {
				response.cards = new int[]{ getRandomCard (), getRandomCard (), getRandomCard () };
			} else {
				response.cards = new int[]{ getRandomCard () };
			}
			dealRound++;
			moveToNextPlayer (System.DateTime.Now.Ticks, 0);
			response.playerStatus = dumpCurPlayerStatus();
			actionTmp.actionData = JsonUtility.ToJson (response);
			return actionTmp;
		}

		/// <summary>
		/// Draws one or two random seats; a draw counts only for an on-table seat that is not
		/// already a winner, so repeats or folded seats yield fewer winners. If no draw counts, the
		/// first remaining on-table seat wins. Winners get status 3 and fixed card arrays, the
		/// other on-table seats fold, and a fixed ten-second wait precedes the restart.
		/// </summary>
		public TexasPokerAction createEndRoundAction() {
			TexasPokerAction actionTmp = new TexasPokerAction ("EndRound");
			EndRoundActionResponse response = new EndRoundActionResponse ();
			List<PlayerWinResponse> playersWin = new List<PlayerWinResponse> ();
			int winnerCount = UnityEngine.Random.Range(1,3);
			for (int i =0 ; i < winnerCount ; i++) {
				int rpos = UnityEngine.Random.Range(0, players.Count);
				if (isPlayerOnTable(players [rpos]) && players [rpos].status != 3) {
					players [rpos].status = 3;
					PlayerWinResponse win = new PlayerWinResponse ();
					win.id = players [rpos].username;
					win.cards = new int[]{ 1, 2, 4, 5, 6 };
					playersWin.Add (win);
				}
			}
			for (int i = 0; i < players.Count; i++) {
				if (isPlayerOnTable(players [i]) && players [i].status != 3) {
					if (playersWin.Count == 0) {
						players [i].status = 3;
						PlayerWinResponse win = new PlayerWinResponse ();
						win.id = players [i].username;
						win.cards = new int[]{ 1, 2, 4, 5, 7 };
						playersWin.Add (win);
					} else {
						players [i].status = 2;
					}
				}
			}
			response.players = playersWin.ToArray ();
			createWaitTime (10);
			response.playerStatus = dumpCurPlayerStatus();
			actionTmp.actionData = JsonUtility.ToJson (response);
			return actionTmp;
		}

		/// <summary>
		/// Resets the hand through initializeGame, then waits 3–10 seconds before the first bot
		/// move.
		/// </summary>
		TexasPokerAction restartGame() {
			initializeGame ();
			TexasPokerAction actionTmp = new TexasPokerAction ("Restart");
			RestartActionResponse response = new RestartActionResponse ();
			createRandomWaitTime (3, 10);
			response.playerStatus = dumpCurPlayerStatus();
			actionTmp.actionData = JsonUtility.ToJson (response);
			return actionTmp;
		
		}

		/// <summary>
		/// Returns 0..50, because the integer Range excludes its maximum of 51.
		/// </summary>
		public int getRandomCard() {
			return UnityEngine.Random.Range (0, 51);
		}

		void logStatus() {
			UnityEngine.Debug.Log ("New Action "+curActionIdx + " : id "+players[curActionIdx].username + " name: " + players[curActionIdx].nickname);
			UnityEngine.Debug.Log ("Next Action Wait: "+ nextActionTimeWait);
		}

		/// <summary>
		/// Stores the request to be answered after 0.05–0.3 seconds. This restarts the shared
		/// timer, so any bot wait in progress is replaced.
		/// </summary>
		override public void sendAction (TexasPokerAction action) {
			nextPlayAction = action;
			createRandomWaitTime (0.05f, 0.3f);

		}

		void createWaitTime(float time) {
			lastActionTime = System.DateTime.Now.Ticks;
			nextActionTimeWait = getSecond (time);
		}

		void createRandomWaitTime(float min, float max) {
			lastActionTime = System.DateTime.Now.Ticks;
			nextActionTimeWait = getSecond(UnityEngine.Random.Range (min, max));
		}

		bool timeWaitEnough() {
			long now = System.DateTime.Now.Ticks;
			if (now - lastActionTime < nextActionTimeWait ) {
				return false;
			}
			return true;
		}

		/// <summary>
		/// Out (-1) and folded (2) seats are off the table; idle, acting and winning seats count as
		/// on it.
		/// </summary>
		bool isPlayerOnTable(PlayerActionResponse player) {
			return player.status != -1 && player.status != 2;
		}

		/// <summary>
		/// Converts seconds to DateTime ticks (10,000,000 per second), divided by Time.timeScale so
		/// that waits follow game speed. Example: 3 s at timeScale 2 gives 15,000,000 ticks, which
		/// is 1.5 real seconds.
		/// </summary>
		long getSecond(float sec){
			return  (long)(sec * 1e7f /Time.timeScale);
		}

		/// <summary>
		/// Empty, since this client holds no connection.
		/// </summary>
		override public void disConnect() {
		}
	}

}
