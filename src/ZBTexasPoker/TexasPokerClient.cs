/*
 * Connects the poker game to a Pomelo server in two stages and turns server replies and pushes
 * into queued TexasPokerAction objects. A throwaway client asks a gateway for a connector host and
 * port. createPomeloClient then opens the lasting connection and registers the push routes.
 * Outgoing requests go through sendAction, which maps an action name to a server route; reply
 * callbacks enqueue result actions that the game drains one at a time through getAction. The
 * connected field tracks the stage, and loginAsSoonAsConnect holds login data until the connector
 * reports that it is connected.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using pomeloUnityClient;
using SimpleJson;

namespace ZBTexasPoker
{

	/// <summary>
	/// Public fields on a Serializable class, the shape JsonUtility can map JSON keys onto by field
	/// name.
	/// </summary>
	[Serializable]
	public class InAppPurchaseResult //server
	{
		public String success;//true&& undefined false
		public String item;
		public InAppData iapdata; // success == true
		public String iapsign; // success == true
	}

	[Serializable]
	public class InAppData //server
	{
		public String orderId;
		public String packageName;
		public String productId;
		public long purchaseTime;
		public int purchaseState;
		public String purchaseToken;
	}

	[Serializable]
	public class GiftResponse
	{
		public string sendwho;
		public string whosend;
		public int gifttype;
		public int giftdays;
	}

	[Serializable]
	public class AchievementResponse
	{
		public int type;
		public long target;
		public long award;
	}

	[Serializable]
	public class DaShangResponse
	{
		public string who;
		public long chips;
	}

	/// <summary>
	/// loginRequest forwards the pullconfig value only as JSON text inside a PullConfig action;
	/// nothing in this client parses it into this type.
	/// </summary>
	[Serializable]
	public class PullConfigResponse
	{
		public UpdateResponse update;
		public DiscountResponse discount;
		public int[] taskRewards;
		public int adInterval;
	}

	[Serializable]
	public class UpdateResponse
	{
		public int latestVersion;
		public int lastestVersionCode;
		public int maxDiffForceUpdate;
		public int maxDiffRecommendUpdate;    
		public int maxRefuseUpdateTimes;      
	}

	[Serializable]
	public class DiscountResponse
	{
		public bool hasDiscount;
		public int discountIndex;
		public float discountRate;
		public int originalIndex;
	}

	/// <summary>
	/// sendAction passes SyncChips data through unchanged as actionData, so any serialising into
	/// this shape happens before sendAction is called.
	/// </summary>
	[Serializable]
	public class SyncChipsRequest
	{
		public long chips;
	}

	/// <summary>
	/// Builds server requests from game actions and turns the answers into new actions on a queue.
	/// The game reads them back through getAction.
	/// </summary>
	public class TexasPokerClient : AbstractTexasPokerClient
	{
		/// <summary>
		/// Connector client, set by createPomeloClient and cleared by disConnect; every request
		/// route in sendAction goes through it, except showConnect and NetworkError and a Login
		/// that is only parked.
		/// </summary>
		private PomeloClient pclient;
		/// <summary>
		/// FIFO outbox filled by reply callbacks and push handlers and drained by getAction.
		/// </summary>
		private Queue<TexasPokerAction> messageQueue;
		/// <summary>
		/// Stage marker: -1 idle or failed, 2 gateway lookup running, 1 connector client built but
		/// not yet connected, 0 connected. Only 0 lets a Login go straight to loginRequest.
		/// </summary>
		private int connected = -1;
		/// <summary>
		/// host and port come from the gateway reply and survive disConnect, so a later Login can
		/// rebuild the connector without asking the gateway again.
		/// </summary>
		private string host;
		private string port;
		/// <summary>
		/// Latest error text, written by isSuccess on failed replies and also by every connector
		/// state event, including a successful connect.
		/// </summary>
		public string lastErrorMsg;

		/// <summary>
		/// Gateway host name; it also replaces the connector host when the gateway returns one of
		/// two specific addresses.
		/// </summary>
		private string serverString = "poker-server.example";
		/// <summary>
		/// Parked login payload, where empty means nothing is pending. sendAction sets it while a
		/// connection is in progress. The first code 0 state event takes and clears it, and a
		/// failed gateway lookup clears it.
		/// </summary>
		private string loginAsSoonAsConnect = string.Empty;

		/// <summary>
		/// The gateway lookup starts at construction, so connected is already 2 and any Login sent
		/// before the connector is up is parked rather than sent.
		/// </summary>
		public TexasPokerClient()
		{
			messageQueue = new Queue<TexasPokerAction>();
			findServerAddrAndLogin ();
		}

		public void findServerAddrAndLogin()
		{
			// Set before any callback can run, so sendAction parks Login data instead of starting
			// a second lookup.
			connected = 2;
			// The gateway is reached with an http scheme on fixed port 3014, while the connector
			// address built in createPomeloClient has no scheme.
			string url = "http://"+ serverString + ":3014";
			PomeloClient tempclient = new PomeloClient(url);
			// Only negative codes are handled: they reset the stage to -1 and flag a login timeout
			// on the game, leaving any parked login data as it is.
			tempclient.netWorkStateEvent += delegate(int code, string state) {
				if (code < 0) {
					Debug.LogError(string.Format("get server list ret {0}:{1}", code, state));
					connected = -1;
					ZBTexasPokeGame.getInstance().loginTimeOut = true;
				}
			};

			tempclient.init();
			// The gateway client is used for this one query and is disconnected as soon as any
			// reply arrives, success or error.
			tempclient.request("gate.gateHandler.queryEntry", "{}", delegate(JsonObject data) {
				tempclient.disconnect();
				// A gateway error drops the parked login and returns to -1, so the next Login
				// starts a fresh lookup.
				if(!isSuccess(data)) {
					loginAsSoonAsConnect = string.Empty;
					connected = -1;
					return;
				}
				host = data["host"].ToString();
				port = data["port"].ToString();

				// The null check comes after the empty-string check, so a null host compares false
				// against string.Empty first and is still caught. Either case abandons the pending
				// login, and the next Login asks the gateway again.
				if (host == string.Empty || host == null) {
					loginAsSoonAsConnect = string.Empty;
					connected = -1;
					return;
				}

				// The returned port is kept, but the connector host becomes serverString when the
				// gateway reports either of these two addresses.
				if (host == "127.0.0.1" || host == "203.0.113.46") {
					host = serverString;
				}

				// If building the connector throws, only the parked login is dropped. connected
				// keeps whatever value createPomeloClient had reached: 2 before the client was
				// built, 1 after.
				try {
					createPomeloClient();
				}
				catch (System.Exception) {
					loginAsSoonAsConnect = string.Empty;
				}

			});
		}


		public void testErrorMsg()
		{
			pclient.testError ();
		}



		public void createPomeloClient()
		{
			// The address has no scheme, so host "game" and port "3010" give "game:3010".
			string url = host + ":"+ port;
			Debug.Log (url);
			pclient = new PomeloClient(url); //without http://
			// Set before init, so a Login arriving during the handshake is parked rather than sent
			// on a client that is not yet connected.
			connected = 1;
			// Code 0 means connected. The parked login is copied and cleared before loginRequest
			// runs, so it is sent once, and any exception from sending is swallowed. A negative
			// code ends the session only when checkReconnectNew returns false; then the stage
			// drops to -1 and a NetworkError action is queued for the game.
			pclient.netWorkStateEvent += delegate(int code, string state) {
				Debug.Log (string.Format("netWorkStateEvent : {0} {1}", code, state));
				if (code == 0) {
					connected = 0;
					if (loginAsSoonAsConnect != string.Empty) {
						var loginData = loginAsSoonAsConnect;
						loginAsSoonAsConnect = string.Empty;
						try {
							loginRequest(loginData);
						}
						catch (System.Exception) {
						}
					}
				} else if (code < 0) {
					if (ZBTexasPokeGame.getInstance().checkReconnectNew(code) == false) {
						Debug.LogError(string.Format("code : {0} --出错退出原因: {1}", code, state));
						connected = -1;
						lastErrorMsg = state;
						TexasPokerAction action = new TexasPokerAction("NetworkError");
						messageQueue.Enqueue (action);
					}
				}
				// This runs for every state event, so even a successful connect overwrites
				// lastErrorMsg with its state text.
				lastErrorMsg = state;

			};
			pclient.init();
			// Each route below hands a server push to one of the handler methods further down,
			// which wrap it as a queued action; onInTable is only logged.
			pclient.On("onTableEvent",delegate(JsonObject TEdata){
				onTableEvent(TEdata);

			});
			pclient.On("onInTable",delegate(JsonObject TEdata){
				Debug.Log(TEdata);

			});
			pclient.On("onLeaveTable",delegate(JsonObject LEdata){
				onLeaveTableEvent(LEdata);
			});
			pclient.On("onChat",delegate(JsonObject Cdata){
				onChatEvent(Cdata);
			});

			pclient.On("onUserChat",delegate(JsonObject Cdata){
				onUserChatEvent(Cdata);
			});

			pclient.On("onStandUp",delegate(JsonObject Cdata){
				onStandUpEvent(Cdata);
			});

			pclient.On("onTournamentOut",delegate(JsonObject Cdata){
				onTournamentOutEvent(Cdata);
			});

			pclient.On("onAddFriendRequest",delegate(JsonObject Cdata){
				onFriendsRequestEvent(Cdata);
			});

			pclient.On("onYouAreFriends",delegate(JsonObject Cdata){
				onAcceptFriendEvent(Cdata);
			});
			
			pclient.On("onAutoRebuy",delegate(JsonObject Cdata){
				onAutoRebuyEvent(Cdata);
			});
            
			pclient.On("onGift",delegate(JsonObject Cdata){
				onGiftEvent(Cdata);
			});
			pclient.On("onKickOff",delegate(JsonObject Cdata){
				onKickOffEvent(Cdata);
			});

			pclient.On("onAchievement",delegate(JsonObject Cdata){
				onAchievementEvent(Cdata);
			});

			pclient.On("onDashang",delegate(JsonObject Cdata){
				onDaShangEvent(Cdata);
			});
				
		}
		/// <summary>
		/// Only the fully connected stage counts; stages 1 and 2 are still in progress and return
		/// false.
		/// </summary>
		public bool isConnected() {
			return connected == 0;
		}
        
		/// <summary>
		/// Returns the oldest queued action, or null when the queue is empty, so callers poll it
		/// repeatedly.
		/// </summary>
		public override TexasPokerAction getAction()
		{
			if (messageQueue.Count > 0) {
				return messageQueue.Dequeue();
			}
			return null;
		}

		/// <summary>
		/// Sends the login on the connector. On failure it sets loginTimeOut and inspects the error
		/// text. "already log in" either queues ReLogedIn when ignoreAlreadyLogin is set or, on the
		/// Loading scene, asks the server to kick the other session. "ban" sets isBanned. On
		/// success it queues LogedInTimestamp, LogedIn and, when present, PullConfig, in that
		/// order.
		/// </summary>
		private void loginRequest(string requestdata) {
			Debug.Log ("login");
			pclient.request("connector.entryHandler.logInGame",requestdata,delegate(JsonObject data) {
				if(!isSuccess(data)) {
					ZBTexasPokeGame.getInstance().loginTimeOut = true;
					object errorvalue;
					if (data.TryGetValue ("error", out errorvalue)) {
						if(errorvalue != null) {
							if (errorvalue.ToString() == "already log in") {
								Debug.LogError ("logInGame already log in");
								if (ZBTexasPokeGame.getInstance ().ignoreAlreadyLogin) {
									// The reconnect state is reset before ReLogedIn is queued, so
									// the consumer sees a fresh reconnect state when it handles
									// the action.
									ZBTexasPokeGame.getInstance().resetReconnect ();
									TexasPokerAction reLogedIn = new TexasPokerAction ("ReLogedIn");
									messageQueue.Enqueue (reLogedIn);
								} else if (ZBTexasPokeGame.getInstance ().currentSceneName == "Loading"){
									// The flag is set before the kick request, so onKickOffEvent
									// swallows the next kick push instead of reporting it to the
									// game.
									ZBTexasPokeGame.getInstance().sendKickOffMyself = true;
									pclient.request("connector.entryHandler.manulKickSomebody",requestdata,delegate(JsonObject kickData) {
											Debug.LogError ("手动踢人 :" + kickData);
									});
								}

							}
							if (errorvalue.ToString () == "ban") {
								ZBTexasPokeGame.getInstance().isBanned = true;
								Debug.LogError ("被封号了");
							}
						}
					}
					Debug.Log ("login Response Error");
					return;
				}
                // The home-page flag is set before any login action is queued.
                ZBTexasPokeGame.getInstance().setForceToHomePageWhenLogin();
				// The timestamp action goes in ahead of LogedIn, so the consumer receives the
				// server timestamp first.
				TexasPokerAction TPActivelogin = new TexasPokerAction("LogedInTimestamp");
				TPActivelogin.actionData = data ["timestamp"].ToString();
				messageQueue.Enqueue (TPActivelogin);
				Debug.LogError ("登录时的data : " + data);
				TexasPokerAction action = new TexasPokerAction("LogedIn");
				action.actionData = data ["user"].ToString();
				messageQueue.Enqueue (action);
				// Without a pullconfig field, only LogedInTimestamp and LogedIn are queued.
				if (data.ContainsKey ("pullconfig")) {
					TexasPokerAction pullconfigAction = new TexasPokerAction ("PullConfig");
					pullconfigAction.actionData = data ["pullconfig"].ToString ();
					messageQueue.Enqueue (pullconfigAction);
				} else {
					Debug.Log ("没有pullconfig这个字段");
				}
			});
		}

        /// <summary>
        /// Dispatches on actionName to one server route. Most branches answer later by queuing a
        /// result action, and some only log. A Login is handled by stage: from -1 it restarts the
        /// gateway lookup or rebuilds the connector, from 1 or 2 it is parked, and from 0 it is
        /// sent at once.
        /// </summary>
        public override void sendAction(TexasPokerAction action)
        {
            if (action.actionName == "Login") {
				if (connected == -1) {
					// With no known host the gateway is asked again; otherwise the stored host and
					// port are reused to build a new connector.
					if (host == string.Empty || host == null) {
						Debug.LogError ("-1 host == \"\" || host == null");
						findServerAddrAndLogin();
						loginAsSoonAsConnect = action.actionData;
						return;
					}
					else {
						Debug.LogError ("-1 host != null");
						createPomeloClient ();
						loginAsSoonAsConnect = action.actionData;
						return;
					}
				}
				else if (connected == 2 || connected == 1) {
					loginAsSoonAsConnect = action.actionData;
					return;
				}
				loginRequest(action.actionData);
			} else if(action.actionName == "EnterRoom") {
				Debug.Log(action.actionData);

				// The join round trip is timed: a start of 1000 and a reply at 1250 report 250 to
				// sendTimestampUrl. An exception while reporting is only logged and does not stop
				// entering the room.
				var preTimestamp = ZBTexasPokeGame.getInstance().getTimestamp();
				pclient.request("game.tableHandler.quickJoinTable", action.actionData, delegate(JsonObject data) {
					Debug.LogError("快速加入: " + data.ToString());
					if(!isSuccess(data)) {
						ZBTexasPokeGame.getInstance().enterRoomTimeOut = true;
						Debug.Log("quickJoinTable Response Error");
						return;
					}

				    Debug.LogError("playnow成功");
                    try {
                        long nowStamp = ZBTexasPokeGame.getInstance().getTimestamp();
                        long dStamp = nowStamp - preTimestamp;
                        ZBTexasPokeGame.getInstance().sendTimestampUrl(dStamp);
                    } catch (System.Exception) {
                        Debug.LogError("timestamp Exception");
                    }

					// The server's tid is stored. The original request JSON is then rebuilt with
					// chips replaced by the server's buyin before InRoom is queued.
					ZBTexasPokeGame.getInstance().tid = data["tid"].ToString();
					EnterRoomActionRequest requestPlayNow = JsonUtility.FromJson<EnterRoomActionRequest>(action.actionData);
					requestPlayNow.chips = long.Parse(data["buyin"].ToString());
					TexasPokerAction enterRoomAction = new TexasPokerAction("InRoom");
					enterRoomAction.actionData = JsonUtility.ToJson(requestPlayNow);
					messageQueue.Enqueue(enterRoomAction);

				});
			} else if(action.actionName == "ChangeRoom") {
				// Same flow as EnterRoom, but with no timing report and no enterRoomTimeOut flag
				// on failure.
				pclient.request("game.tableHandler.changeTableQuickJoin", action.actionData, delegate(JsonObject data) {
					if(!isSuccess(data)) {
						Debug.Log("Response Error");
						return;
					}
					ZBTexasPokeGame.getInstance().tid = data["tid"].ToString();
					EnterRoomActionRequest requestChangeRoom = JsonUtility.FromJson<EnterRoomActionRequest>(action.actionData);
					requestChangeRoom.chips = long.Parse(data["buyin"].ToString());
					TexasPokerAction enterRoomAction = new TexasPokerAction("InRoom");
					enterRoomAction.actionData = JsonUtility.ToJson(requestChangeRoom);
					messageQueue.Enqueue(enterRoomAction);
				});
			} else if(action.actionName == "EnterSpecialRoom") {
				Debug.Log(action.actionData);
				var preTimestamp = ZBTexasPokeGame.getInstance().getTimestamp();
				// Unlike EnterRoom, the InRoom action here carries the request data unchanged,
				// with no buyin substitution.
				pclient.request("game.tableHandler.joinTableByType", action.actionData, delegate(JsonObject data) {
					if(!isSuccess(data)) {
						ZBTexasPokeGame.getInstance().enterRoomTimeOut = true;
						return;
					}
                    try {
                        long nowStamp = ZBTexasPokeGame.getInstance().getTimestamp();
                        long dStamp = nowStamp - preTimestamp;
                        ZBTexasPokeGame.getInstance().sendTimestampUrl(dStamp);
                    } catch (System.Exception) {
                        Debug.LogError("timestamp Exception");
                    }

					ZBTexasPokeGame.getInstance().tid = data["tid"].ToString();

					TexasPokerAction enterRoomAction = new TexasPokerAction("InRoom");
					enterRoomAction.actionData = action.actionData;
					messageQueue.Enqueue(enterRoomAction);
				});
			
			} else if(action.actionName == "ChangeSpecialRoom"){
				Debug.Log(action.actionData);
				// A failed table change is dropped silently: nothing is flagged and nothing is
				// queued.
				pclient.request("game.tableHandler.changeTableJoinByType", action.actionData, delegate(JsonObject data) {
					if(!isSuccess(data)) {
						return;
					}
					ZBTexasPokeGame.getInstance().tid = data["tid"].ToString();

					TexasPokerAction enterRoomAction = new TexasPokerAction("InRoom");
					enterRoomAction.actionData = action.actionData;
					messageQueue.Enqueue(enterRoomAction);
				});
			}else if (action.actionName == "EnterSNGRoom") {
				Debug.Log (action.actionData);

				var preTimestamp = ZBTexasPokeGame.getInstance().getTimestamp();
				// The flow matches EnterSpecialRoom, but the queued action is InSNGRoom instead of
				// InRoom.
				pclient.request("game.tableHandler.joinTournament", action.actionData, delegate(JsonObject data) {
					if(!isSuccess(data)) {
						ZBTexasPokeGame.getInstance().enterRoomTimeOut = true;
						return;
					}
                    try {
                        long nowStamp = ZBTexasPokeGame.getInstance().getTimestamp();
                        long dStamp = nowStamp - preTimestamp;
                        ZBTexasPokeGame.getInstance().sendTimestampUrl(dStamp);
                    } catch (System.Exception) {
                        Debug.LogError("timestamp Exception");
                    }
					ZBTexasPokeGame.getInstance().tid = data["tid"].ToString();
					Debug.Log("enter sng ready");
					TexasPokerAction enterRoomAction = new TexasPokerAction("InSNGRoom");
					enterRoomAction.actionData = action.actionData;
					messageQueue.Enqueue(enterRoomAction);
				});
			}

			else if (action.actionName == "GetSNGReward") {
				var requestData = action.actionData;
				// Uses the same updateChips route as UpdateMoney. Success queues a new
				// GetSNGReward action carrying the request data; failure queues nothing.
				pclient.request("game.tableHandler.updateChips", action.actionData, delegate(JsonObject data) {
					if(!isSuccess(data)) {
						return;
					}
					Debug.Log("update money succ");
					TexasPokerAction rewardAction = new TexasPokerAction("GetSNGReward");
					rewardAction.actionData = requestData;
					messageQueue.Enqueue(rewardAction);
				});
			}


			else if (action.actionName == "UpdateMoney") {
				Debug.Log ("update money");
				// The incoming action object itself is renamed and queued again, so the consumer
				// gets it back as UpdateMoney or UpdateMoneyFailed with its original actionData.
				pclient.request("game.tableHandler.updateChips", action.actionData, delegate(JsonObject data) {
					if(!isSuccess(data)) {
						action.actionName = "UpdateMoneyFailed";
						messageQueue.Enqueue (action);
						return;
					}
					action.actionName = "UpdateMoney";
					messageQueue.Enqueue (action);
				});
			} else if (action.actionName == "Check") {
				// Success only logs. A failure is queued as ResponseError with the reply JSON, and
				// only when the action has onRequstResultCallBack set.
				pclient.request("game.tableHandler.execute", action.actionData, delegate(JsonObject data) {
					if(!isSuccess(data)) {
						if (action.onRequstResultCallBack != null) {
							action.actionName = "ResponseError";
							action.actionData = data.ToString ();
							messageQueue.Enqueue (action);
						}

						Debug.Log("Response Error");
						return;
					}
					Debug.Log("Check Request:" + action.actionData + "Check Response: " + data);
				});
			} else if (action.actionName == "BuyIn") {
				var requestData = action.actionData;
				// Both outcomes queue an action carrying the original request data, named BuyIn or
				// BuyInFailed.
				pclient.request("game.tableHandler.joinGame", requestData, delegate(JsonObject data) {
					if(!isSuccess(data)) {

						Debug.Log("buy in join game Error");
						TexasPokerAction buyInFailAction = new TexasPokerAction("BuyInFailed");
						buyInFailAction.actionData = requestData;
						messageQueue.Enqueue(buyInFailAction);
						return;
					}

					TexasPokerAction buyInAction = new TexasPokerAction("BuyIn");
					buyInAction.actionData = requestData;
					messageQueue.Enqueue(buyInAction);
				});
			} else if (action.actionName == "QuitRoom") {
				// tid is cleared before the request. The callback makes no isSuccess check, so
				// QuitRoom is queued whatever the server answers.
				ZBTexasPokeGame.getInstance().tid = string.Empty;
				pclient.request("game.tableHandler.leaveTable",action.actionData, delegate(JsonObject data) {
					TexasPokerAction quitRoomAction = new TexasPokerAction("QuitRoom");
					messageQueue.Enqueue(quitRoomAction);
				});
			} else if (action.actionName == "SendChat") {
				var requestData = action.actionData;
				// The chat request data is echoed back as SendChat whatever the reply says.
				pclient.request("chat.chatHandler.sendMessage", action.actionData, delegate(JsonObject data) {
					Debug.Log(data);
					TexasPokerAction sendAction = new TexasPokerAction("SendChat");
					sendAction.actionData = requestData;
					messageQueue.Enqueue(sendAction);
				});
			} else if (action.actionName == "GetFriends") {
				// With no isSuccess check, the whole reply is forwarded, errors included.
				pclient.request("chat.chatHandler.getFriends",action.actionData, delegate(JsonObject data) {
					TexasPokerAction getFriends = new TexasPokerAction("GetFriends");
					getFriends.actionData = data.ToString();
					messageQueue.Enqueue(getFriends);
				});
			} else if (action.actionName == "GetUserInfo") {
				pclient.request("chat.chatHandler.getUserInfo",action.actionData, delegate(JsonObject data) {
					if(!isSuccess(data)) {
						Debug.Log("Response Error");
						return;
					}
					object friendsData;
					// Only the friends field is forwarded; a successful reply without it queues
					// nothing.
					if(data.TryGetValue("friends", out friendsData)) {
						TexasPokerAction getUserInfo = new TexasPokerAction("GetUserInfo");
						getUserInfo.actionData = friendsData.ToString();
						messageQueue.Enqueue(getUserInfo);
						Debug.Log(friendsData);
					}
				});
			} else if (action.actionName == "AddFriend") {
				// No action is queued here; friend requests reach the game only through
				// onFriendsRequestEvent.
				pclient.request("chat.chatHandler.addFriendRequest",action.actionData, delegate(JsonObject data) {
					if(!isSuccess(data)) {
						return;
					}
					Debug.Log(data);
				});
			} else if (action.actionName == "AcceptFriend") {
				var requestdata = action.actionData;
				pclient.request("chat.chatHandler.addFriendPair",action.actionData, delegate(JsonObject data) {
					if(!isSuccess(data)) {
						return;
					}

					TexasPokerAction acceptFriend = new TexasPokerAction("AcceptFriend");
					acceptFriend.actionData = requestdata;
					messageQueue.Enqueue(acceptFriend);

					Debug.Log(data);
				});
			} else if (action.actionName == "DelFriend") {
				var requestdata = action.actionData;
				pclient.request("chat.chatHandler.deleteFriendPair",action.actionData, delegate(JsonObject data) {
					if(!isSuccess(data)) {
						return;
					}
					TexasPokerAction delFriend = new TexasPokerAction("DelFriend");
					delFriend.actionData = requestdata;
					messageQueue.Enqueue(delFriend);
					Debug.Log(data);
				});
			} else if (action.actionName == "ChangeProfileImage") {
				var requestdata = action.actionData;
				pclient.request("chat.chatHandler.updateHeadImage", action.actionData, delegate(JsonObject data) {
					if(!isSuccess(data)) {
						return;
					}
					TexasPokerAction changeProfileImage = new TexasPokerAction("ChangeProfileImage");
					changeProfileImage.actionData = requestdata;
					messageQueue.Enqueue(changeProfileImage);
					Debug.Log(data);
				});
			} else if (action.actionName == "ChangeProfileName") {
				var requestdata = action.actionData;
				pclient.request("chat.chatHandler.updateNickname", action.actionData, delegate(JsonObject data) {
					if(!isSuccess(data)) {
						return;
					}
					TexasPokerAction changeProfileName = new TexasPokerAction("ChangeProfileName");
					changeProfileName.actionData = requestdata;
					messageQueue.Enqueue(changeProfileName);
					Debug.Log(data);
				});
			}else if (action.actionName == "StandUpReally") {
				// No action is queued from this reply; StandUp actions come only from
				// onStandUpEvent.
				pclient.request("game.tableHandler.standUp",action.actionData,delegate(JsonObject data) {
					if(!isSuccess(data)) {
						return;
					}
				});

			}else if (action.actionName == "SendGift") {
				// This branch and the next three, through SyncChips, only log or ignore the reply
				// and queue nothing.
				pclient.request("chat.chatHandler.sendGift",action.actionData,delegate(JsonObject data) {
					if(!isSuccess(data)) {
						return;
					}
					Debug.Log("chat.chatHandler.sendGift");
				});
			}else if (action.actionName == "SendGiftRecord") {
				pclient.request("chat.chatHandler.addGiftRecord",action.actionData,delegate(JsonObject data) {
					if(!isSuccess(data)) {
						return;
					}
					Debug.Log("chat.chatHandler.addGiftRecord");
				});
			}else if (action.actionName == "TipDealer") {
				pclient.request("chat.chatHandler.dashang",action.actionData,delegate(JsonObject data) {
					if(!isSuccess(data)) {
						return;
					}
					Debug.Log("chat.chatHandler.dashang");
				});
			} else if (action.actionName == "GetWorldRankingList") {
				pclient.request("chat.chatHandler.getTopNUsers", action.actionData, delegate(JsonObject data) {
					if(!isSuccess(data)) {
						return;
					}
					Debug.Log(data);
					TexasPokerAction rankList = new TexasPokerAction("GetWorldRankingList");
					rankList.actionData = data.ToString();
					messageQueue.Enqueue(rankList);
				});
			}else if (action.actionName == "SyncChips") {
				Debug.LogError("SyncChips 发送成功" + action.actionData);
				pclient.request("game.tableHandler.syncChips", action.actionData, delegate(JsonObject data) {
					if(!isSuccess(data)) {
						return;
					}
				});

			} else if (action.actionName == "showConnect") {
				// Sent straight back to the queue with no server request.
				messageQueue.Enqueue (action);
			} else if (action.actionName == "ReconnectJoinGame") {
				var requestData = action.actionData;
				Debug.LogError ("reconnect join game : " + requestData);
				// An already-joined error is treated as a no-op. Any other error records an
				// analytics event and queues ReconnectFailed. Success queues nothing.
				pclient.request("game.tableHandler.reconnectJoinGame", requestData, delegate(JsonObject data) {
					if(!isSuccess(data)) {
						object errorvalue;
						if (data.TryGetValue ("error", out errorvalue)) {
							if(errorvalue != null && errorvalue.ToString() == "already-joined-to-playersToAdd") {
								//doing nothing
								return;
							}
						}

						Debug.Log("reconnect join game Error");
						ZBTexasPokeGame.getInstance().prepareFlurryLogEvent("reconnect_join_game_failed");
						TexasPokerAction reconnectFailedAction = new TexasPokerAction("ReconnectFailed");
						messageQueue.Enqueue(reconnectFailedAction);
						return;
					}
					ZBTexasPokeGame.getInstance().prepareFlurryLogEvent("reconnect_join_game_success");
					Debug.LogError("reconnect join game");
				});
			} else if (action.actionName == "ReconnectKick") {
				var requestData = action.actionData;
				// The count is raised before the kick, so onKickOffEvent absorbs one kick push for
				// each manual kick. Whatever the reply says, the same data is then sent again as a
				// Login through sendAction.
				ZBTexasPokeGame.getInstance().manualKickOffCount++;
				Debug.LogError ("ReconnectKick : " + requestData + "manualKickOffCount :" + ZBTexasPokeGame.getInstance ().manualKickOffCount);
				pclient.request("connector.entryHandler.manulKickSomebody",requestData,delegate(JsonObject data) {

					Debug.LogError("手动踢人之后成功 发登录请求 :" + data);
					TexasPokerAction kickAction = new TexasPokerAction ("Login");
					kickAction.actionData = requestData;
					sendAction (kickAction);
				});
			} else if(action.actionName =="NetworkError") {
				// Marking the stage -1 makes the next Login reconnect; the action is then passed
				// on to the consumer.
				connected = -1;
				messageQueue.Enqueue(action);
			}
        }

		/// <summary>
		/// A reply fails only when it has a non-null error value, so a missing error key or a null
		/// value counts as success. On failure the error text is stored in lastErrorMsg.
		/// </summary>
		private bool isSuccess(JsonObject data) {
			object errorvalue;
			if (data.TryGetValue ("error", out errorvalue)) {
				if(errorvalue != null) {
					Debug.LogError("测试 + " + errorvalue.ToString() + "  data :" + data.ToString()); 
					lastErrorMsg = errorvalue.ToString();
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Expects a push shaped as body holding msg and who. When who matches the local player id
		/// and msg carries tid, the game's tid is updated. TableState is queued with msg whether or
		/// not who matches. Pushes lacking body or msg are dropped.
		/// </summary>
		void onTableEvent(JsonObject data) {
			object bodydata;
			if (data.TryGetValue ("body", out bodydata)) {
				object msgdata;
				if(((JsonObject)bodydata).TryGetValue("msg", out msgdata)) {
					object tempWho;
					if(((JsonObject)bodydata).TryGetValue("who", out tempWho) && tempWho.ToString() == ZBTexasPokeGame.getInstance().player.getId()) {
						object tempTidValue;
						if(((JsonObject)msgdata).TryGetValue("tid", out tempTidValue)) {
							Debug.LogError("收到了" + tempTidValue.ToString());
							ZBTexasPokeGame.getInstance().tid = tempTidValue.ToString();
						}
					}

					TexasPokerAction action = new TexasPokerAction("TableState");
					action.actionData =  msgdata.ToString();
					messageQueue.Enqueue(action);
				}
			}
		}

		/// <summary>
		/// RemovePlayer carries only body.msg, while the handlers after it forward the whole body.
		/// </summary>
		private void onLeaveTableEvent(JsonObject data) {
			object bodydata;
			if (data.TryGetValue ("body", out bodydata)) {
				object msgdata;
				if(((JsonObject)bodydata).TryGetValue("msg", out msgdata)) {
					TexasPokerAction action = new TexasPokerAction("RemovePlayer");
					action.actionData =  msgdata.ToString();
					messageQueue.Enqueue(action);
				}
			}
		}

		/// <summary>
		/// This handler and the ones after it share one pattern: log the push, then queue the whole
		/// body as JSON text under a fixed action name. A push without body is dropped.
		/// </summary>
		private void onStandUpEvent(JsonObject data) {
			Debug.Log(data);
			object bodydata;
			if (data.TryGetValue ("body", out bodydata)) {
				TexasPokerAction action = new TexasPokerAction("StandUp");
				action.actionData =  bodydata.ToString();
				messageQueue.Enqueue(action);
			}
		}

		private void onTournamentOutEvent(JsonObject data) {
			Debug.Log(data);
			object bodydata;
			if(data.TryGetValue("body", out bodydata)) {
				TexasPokerAction action = new TexasPokerAction("TournamentOut");
				action.actionData = bodydata.ToString();
				messageQueue.Enqueue(action);
			}
		}

		private void onChatEvent(JsonObject data) {
			Debug.Log(data);
			object bodydata;
			if (data.TryGetValue ("body", out bodydata)) {
				TexasPokerAction action = new TexasPokerAction("Chat");
				action.actionData =  bodydata.ToString();
				messageQueue.Enqueue(action);
			}
		}

		private void onUserChatEvent(JsonObject data) {
			Debug.Log(data);
			object bodydata;
			if (data.TryGetValue ("body", out bodydata)) {
				TexasPokerAction action = new TexasPokerAction("UserChat");
				action.actionData =  bodydata.ToString();
				messageQueue.Enqueue(action);
			}
		}

		void onFriendsRequestEvent(JsonObject data) {
			Debug.Log(data);
			object bodydata;
			if (data.TryGetValue ("body", out bodydata)) {
				TexasPokerAction action = new TexasPokerAction("FriendRequestEvent");
				action.actionData =  bodydata.ToString();
				messageQueue.Enqueue(action);
			}
		}
		/// <summary>
		/// A friend acceptance pushed by the server is queued as BeAcceptedFriendEvent, distinct
		/// from the AcceptFriend action that sendAction queues.
		/// </summary>
		void onAcceptFriendEvent(JsonObject data) {
			Debug.LogError("成为朋友 :" + data);
			object bodydata;
			if (data.TryGetValue ("body", out bodydata)) {
				TexasPokerAction action = new TexasPokerAction("BeAcceptedFriendEvent");
				action.actionData =  bodydata.ToString();
				messageQueue.Enqueue(action);
			}
		}

		void onAutoRebuyEvent(JsonObject data) {
			Debug.Log(data);
			object bodydata;
			if (data.TryGetValue ("body", out bodydata)) {
				TexasPokerAction action = new TexasPokerAction("AutoRebuyEvent");
				action.actionData =  bodydata.ToString();
				messageQueue.Enqueue(action);
			}
		}

		void onGiftEvent(JsonObject data) {
			Debug.Log(data);
			object bodydata;
			if (data.TryGetValue ("body", out bodydata)) {
				TexasPokerAction action = new TexasPokerAction("GiftEvent");
				action.actionData =  bodydata.ToString();
				messageQueue.Enqueue(action);
			}
		}

		/// <summary>
		/// Two guards absorb kicks the client caused itself. The login-time self-kick flag is
		/// checked first and swallows one push. Otherwise each pending manual kick swallows one
		/// push, so a count of 2 swallows the next two. KickOffEvent is queued only when both
		/// guards are clear.
		/// </summary>
		void onKickOffEvent(JsonObject data) {
			if (ZBTexasPokeGame.getInstance ().sendKickOffMyself) {
				ZBTexasPokeGame.getInstance ().sendKickOffMyself = false;
				return;
			}
			Debug.LogError("收到kickoff :" + ZBTexasPokeGame.getInstance().manualKickOffCount);
			if (ZBTexasPokeGame.getInstance ().manualKickOffCount > 0) {
				ZBTexasPokeGame.getInstance().manualKickOffCount--;
				return;
			}
			Debug.Log(data);
			object bodydata;
			if (data.TryGetValue ("body", out bodydata)) {
				TexasPokerAction action = new TexasPokerAction("KickOffEvent");
				action.actionData =  bodydata.ToString();
				messageQueue.Enqueue(action);
			}
		}

		void onAchievementEvent(JsonObject data) {
			Debug.Log(data);
			object bodydata;
			if (data.TryGetValue ("body", out bodydata)) {
				TexasPokerAction action = new TexasPokerAction("AchievementEvent");
				action.actionData =  bodydata.ToString();
				messageQueue.Enqueue(action);
			}
		}

		void onDaShangEvent(JsonObject data) {
			Debug.Log(data);
			object bodydata;
			if (data.TryGetValue ("body", out bodydata)) {
				TexasPokerAction action = new TexasPokerAction("DaShangEvent");
				action.actionData =  bodydata.ToString();
				messageQueue.Enqueue(action);
			}
		}

		/// <summary>
		/// Drops the connector client and returns to stage -1 but keeps host and port, so a later
		/// Login rebuilds the connector without a gateway lookup.
		/// </summary>
		public override void disConnect() {
			if (pclient != null) {
				pclient.disconnect();
				pclient = null;
			}
			connected = -1;
			Debug.Log("client disconnect");
		}
	}
}
