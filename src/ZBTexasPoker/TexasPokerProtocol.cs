/*
 * Defines the messages exchanged with the poker server. TexasPokerAction pairs an action name with
 * a JSON string. The [Serializable] classes with public fields are the shapes JsonUtility writes
 * into or reads from that string; for example, the simulated client answers "EnterRoom" with an
 * EnterRoomActionResponse. Responses that change seat state carry a playerStatus array so the
 * receiver can refresh every seat at once.
 */
using System;
using UnityEngine;


namespace ZBTexasPoker {
	/// <summary>
	/// Envelope for one message: actionName selects the handler, actionData holds the JSON payload,
	/// and the optional callback receives a success flag and a JSON result.
	/// </summary>
	public class TexasPokerAction  {
		public delegate void OnRequstResultCallBack(bool succ, string jsonResult);
		public TexasPokerAction(string action) {
			actionName = action;
		}

		public string actionName{ get; set;}
		public string actionData{ get; set;}

		public TexasPokerAction.OnRequstResultCallBack onRequstResultCallBack;
	}

	/// <summary>
	/// Login payload; the simulated client reads username, nickname, sex and headimg from it, and
	/// an empty nickname or headimg falls back to a default.
	/// </summary>
	[Serializable]
	public class LoginRequest {
		public int type; 	     //LoginType
		public string username;
		public string nickname;
		public string headimg;
		public int sex;
		public long chips;       //FB enter game chips
		public int version;
		
	}

	[Serializable]
	public class GetUserInfoRequest {
		public string username;
	}

	/// <summary>
	/// User profile as returned in friend lists; the simulated client fills username, nickname,
	/// headimg, grade and chips and leaves the other fields at their defaults.
	/// </summary>
	[Serializable]
	public class GetUserInfoResponse {
		public int type;      //Response type
		public string username;
		public string nickname;
		public long chips;
		public int sex;
		public bool online;
		public bool available;
		public string headimg;
		public float grade;
		public int played;
		public int wins;
		public long maxwin;
		public int besthandrank;
		public string besthand;
		public string besthandtype;
		public string achievement;
		
		public int weekwin;
		public long weekchips;
		
	}

	[Serializable]
	public class GetFriendsRequest {
		public string id;
	}

	[Serializable]
	public class GetFriendsActionResponse {
		public GetUserInfoResponse[] friends;
	}

	[Serializable]
	public class TopUserInfo{	//GetTopNUsersActionResponse
		public string id;
		public string nickname;
		public long chips;
		public string headimg;
	}
	
	[Serializable]
	public class WeekWinTopUserInfo{	//GetTopNUsersActionResponse
		public string id;
		public string nickname;
		public int weekwin;
		public string headimg;
	}
	
	[Serializable]
	public class WeekChipsTopUserInfo{	//GetTopNUsersActionResponse
		public string id;
		public string nickname;
		public long weekchips;
		public string headimg;
	}

	[Serializable]
	public class GetTopNUsersRequest{
		public int topn;
	}

	/// <summary>
	/// Leaderboard reply holding three rankings (overall chips, weekly wins, weekly chips), each
	/// paired with the caller's own rank.
	/// </summary>
	[Serializable]
	public class GetTopNUsersActionResponse{
		public TopUserInfo[] topnplayers;
		public int myrank;
		
		public WeekWinTopUserInfo[] topnweekwin;
		public int myrankweekwin;
		
		public WeekChipsTopUserInfo[] topnweekchips;
		public int myrankweekchips;
	}

	/// <summary>
	/// When the simulated client deletes a friend, it matches friendid against
	/// GetUserInfoResponse.username and does not read id.
	/// </summary>
	[Serializable]
	public class DelFriendsRequest {
		public string id;
		public string friendid;      		//GetFriendsActionResponse['friends'][]['id']
	}

	/// <summary>
	/// id echoes the requested friendid; succ is false when no friend matched.
	/// </summary>
	[Serializable]
	public class DelFriendActionResponse {
		public string id;
		public bool succ;
	}
	
	[Serializable]
	public class AddFriendsRequest {
		public string target; 	// GetFriendsActionResponse['friends'][]['id']
	}


	[Serializable]
	public class FriendsRequestEvent { // SocketIOManager.OnFriendRequest()
		public string username;	// String
		public string target;	// String
	}
	
	[Serializable]
	public class BeAcceptedFriendEvent { // SocketIOManager.OnRequestPass()
		public string nickname;	//String
		public string headimg;  /* avatar1 ~ avatar9 */
	}
	
	[Serializable]
	public class AcceptFriendsPairRequest {
		public string pair1;
		public string pair2;	//FriendsRequestEvent.username or BeAcceptedFriendEvent.nickname
	}
	
	/// <summary>
	/// The simulated client echoes roomType and returns chips as the response's buyin.
	/// </summary>
	[Serializable]
	public class EnterRoomActionRequest {
		public int roomType; //room type 1-4
		public long chips;	//Candidate buy in
		public int version;			// Use version 2 to enhance disconnection performance
	}
	
	[Serializable]
	public class EnterSpecialRoomActionRequest {
		public long chips;		// The buying chips when create friend room, 0 means not create; could be different from SB%BB, 
		public long smallBlind;	//a number;
		public long bigBlind;	//A number;
		public long minBuyIn; 	//A number; the minimum takes on table
		public long maxBuyIn;	//A number; the maximunm takes on table
		public string gameMode; //NLH/PLO/PLFH
		public int autorebuy; 	//0 means off; 1 means on
		public int persons;		//a number;
	}
	
	[Serializable]
	public class EnterSNGRoomActionRequest {
		public long chips;		//take chips request
		public int persons;
	}
	
	[Serializable]
	public class SNGResult{
		public int rank;
		public long chips;
	}
	
	[Serializable]
	public class UpdateMoneyActionRequest{
		public long stamp1;
		public long stamp2;
		public long chips;	// -1 means chips paid via pay
		public string type; // adgift/adbag/pay
		public string iapdata;
		public string iapsign;
		public long stamptime;
	}
	
	[Serializable]
	public class SendGiftActionRequest{
		public string target;
		public int gifttype;
		public int giftdays;
	}
	
	[Serializable]
	public class SendGiftRecordActionRequest{
		public int gifttype;
		public int giftdays;
	}
	
	[Serializable]
	public class SendGetGiftActionRequest{
		public string id;
	}

	[Serializable]
	public class TipDealerActionRequest{
		public long chips;
	}

	[Serializable]
	public class TableEventResponse{
		public string state; 		// TABLE,GAME,PLAYER callback
		public string tid;  		//For send tableid tid
		public long smallBlind;
		public long minBuyIn;
		public long maxBuyIn;
		public int maxPlayers;
		public string gameMode;  	// NLH/PLO/PLFH
		public PlayerActiveInfo[] players;
		public PlayerActiveInfo[] playersToAdd;
		public WinnerInfo[] gameWinners;
		public GameStateInfo game;
		public bool isDealing;
		public bool gameOver;
		public bool allinend;
		public long timestamp;
		public GameActionInfo[] actions;
		public int currentPlayer = -1;
		
	}
	
	[Serializable]
	public class PlayerActiveInfo{
		public string id;
		public string playerName;
		public float grade;
		public string headimg;
		public long chips;
		public bool folded;
		public bool allIn;
		public string[] cards;
		
		public int position;
		public bool leave;
		public string gifts;
		public int addxp;
		
	}	
	
	[Serializable]
	public class WinnerInfo{
		public string id;
		public long amount;
		public int[] winhandidxs;
		public long realwin;
		public string winhandtype;
		public float winhandrank;
	}
	
	[Serializable]
	public class GameStateInfo{
		public string roundName;
		public long pot;
		public long minBet;
		public long[] bets;
		public string[] board;
		public int[] blinds;
	}
	
	[Serializable]
	public class GameActionInfo{
		public string action;
		public string playerName;
		public long amount;
		public long thistime;
	}
	
	
	/// <summary>
	/// players is in seat order, so an entry's index is its seat; the simulated client marks the
	/// user's entry with isUser true.
	/// </summary>
	[Serializable]
	public class EnterRoomActionResponse {
		public int roomType;		//EnterRoomActionRequests
		public PlayerActionResponse[] players; 	//PlayerActionResponse
		public long buyin;		//EnterRoomActionRequest
	}
	
	[Serializable]
	public class BasicPlayerInfoResponse {
		public string username;
		public string nickname;
		public long chips;
		public float grade;
		public string headimg;
		public int weekwin;
		public long weekchips;
		public int played;
		public int iap;			// 1 or 0, whether successfully paid once
		
	}
	
	
	[Serializable]
	public class DetailPlayerInfoResponse {
		public int played;
		public int wins;
		public long maxwin;
		public int besthandrank;
		public string besthand;
		public string besthandtype;
		public string achievement;
		
		public int weekwin;
		public long weekchips;
	}
	
	
	
	[Serializable]
	public class BuyinActionRequest {
		public long buyIn; 			// the chips/min max of how to buy in
		public int position;			//sit position
		public bool myseat;			// false:sit by quick entry; true: click sit
		public string tid;
	}
	
	
	[Serializable]
	public class AutoBuyinResponse {
		public long rebuychips; //rebought chips is 30bb, it's recommended that it's the same as bigBlind*30
	}
		
	
	[Serializable]
	public class StandUpEventResponse {
		public string who;
		public int selfflag; // 1 is you, 0 is others
	}
	
	
	[Serializable]
	public class ChatActionRequest {
		public string target;
		public string content;
	}
	
	[Serializable]
	public class ChatEventResponse {
		public string msg;
		public string username;
		public string target;
	}
	
	
	[Serializable]
	public class ChangeProfileRequest {
		public string headimg;
		public string nickname;
	}
	
	/// <summary>
	/// Seat occupant. The simulated client also uses status 3 for a hand winner, treats -1 and 2 as
	/// off the table, and uses 1 for the seat whose turn it is.
	/// </summary>
	[Serializable]
	public class PlayerActionResponse{
		public string username;  
		public string nickname;
		public long chips;      
		public int level;
		public string headimg;
		public int status;            //  -1 Out, 0 Idle, 1 In, 2 Fold
		public bool isUser;
	}
	
	/// <summary>
	/// One seat's id and status, using the same codes as PlayerActionResponse.status.
	/// </summary>
	[Serializable]
	public class PlayerStatusResponse{
		public string id;
		public int status;
	}
	
	[Serializable]
	public class CheckActionRequest{
		public string action;
		public long amt;
		
	}
	
	/// <summary>
	/// Carries both bot checks or folds and the user's move. For a bot check, chips is the raised
	/// running total; for the user's move, the received chips is added to the running bet.
	/// </summary>
	[Serializable]
	public class CheckActionResponse{
		public long chips;      		// current round bet if fold or check in chips =0
		public string playerid;   // who acted this move, for light player pos
		public PlayerStatusResponse[] playerStatus;
		
		/// <summary>
		/// Takes the bet and the acting player's id; playerStatus is filled in after the turn has
		/// moved.
		/// </summary>
		public CheckActionResponse(long bet, string playerid) {
			chips = bet;
			this.playerid = playerid;
		}
	}
	
	 

	[Serializable]
	public class DealCommonCardActionResponse{
		public int[] cards;
		public PlayerStatusResponse[] playerStatus;
	}
	
	
	/// <summary>
	/// playerCard lists only the seats still in the hand at dealing time, so it can be shorter than
	/// the seat list.
	/// </summary>
	[Serializable]
	public class DealPlayerCardActionResponse{
		public PlayerCardResponse[] playerCard;
		public PlayerStatusResponse[] playerStatus;
	}
	
	[Serializable]
	public class PlayerCardResponse{
		public string playid;
		/// <summary>
		/// Cards are plain ints; the simulated client draws them from 0..50.
		/// </summary>
		public int card1;
		public int card2;
	}
	

	/// <summary>
	/// players lists only the winners; the other seats appear only in playerStatus.
	/// </summary>
	[Serializable]
	public class EndRoundActionResponse{
		public PlayerWinResponse[] players;
		public PlayerStatusResponse[] playerStatus;
	}
	
	/// <summary>
	/// The simulated client sets id and a fixed cards array; amount and type keep their defaults.
	/// </summary>
	[Serializable]
	public class PlayerWinResponse{
		public string id;
		public int[] cards;
		public long amount;
		public int type;
	}

	/// <summary>
	/// Sent when a new hand starts; playerStatus shows the seat to act with 1 and all other seats
	/// with 0.
	/// </summary>
	[Serializable]
	public class RestartActionResponse{
		public PlayerStatusResponse[] playerStatus;
	}

	[Serializable]
	public class QuitRoomActionRequest{
		public string id;
	}

	[Serializable]
	public class QuitRoomActionResponse{
		public bool succ;
	}

	[Serializable]
	public class StandupActionRequest{
		public string id;
	}

	/// <summary>
	/// playerStatus shows the user's seat as -1 after standing up.
	/// </summary>
	[Serializable]
	public class StandUpActionResponse{
		public bool succ;
		public PlayerStatusResponse[] playerStatus;
	}


	[Serializable]
	public class InAppPurchaseResultNew{
		public string success;
		public string item;
		public string iapdata;
		public string iapsign; 
	}	
	


}
