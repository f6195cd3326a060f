using System;
using UnityEngine;

namespace ZBTexasPoker
{
	/// <summary>
	/// Player state at a table. setBasicInfo, updateMoney and leaveRoom refresh the sync stamp; the
	/// other mutators change state without touching it.
	/// </summary>
	public class PlayerData  : ValidableObjcet {
		public bool _isUser; //유저플레이어인지 뽀커인지, 봇에 대한 구별은 BasicInfo로부터...

		/// <summary>
		/// detailInfo is not created here and stays null until it is assigned.
		/// </summary>
		public PlayerData(bool is_user)
		{
			_isUser = is_user;
			basicInfo = new BasicPlayerInfo();
			activeInfo = new ActivePlayerInfo();
		}

		public BasicPlayerInfo basicInfo {get;set;}
		public DetailPlayerInfo detailInfo {get;set;}
		public ActivePlayerInfo activeInfo {get;set;}

		/// <summary>
		/// Sets the basic info.
		/// </summary>
		/// <param name="id">Identifier.</param>
		/// <param name="name">Name.</param>
		/// <param name="level">Level.</param>
		/// <param name="image">Image.</param>
		/// <param name="money">Money.</param>
		/// <param name="weekwin">Weekwin.</param>
		/// <param name="weekchips">Weekchips.</param>
		/// <param name="robot">If set to <c>true</c> robot.</param>
		public void setBasicInfo(string id, string name, float level, string image, long money, int weekwin, long weekchips, bool robot=false)
		{
			basicInfo.id = id;
			basicInfo.name = name;
			basicInfo.level = level;
			basicInfo.image = image;
			basicInfo.money = money;
			basicInfo.weekWin = weekwin;
			basicInfo.weekChips = weekchips;
			basicInfo.robot = robot;

			// A null or empty image falls back to "avatar1". Otherwise the value is kept when it
			// already starts with "http" or "avatar", and gets an "avatar" prefix when it does
			// not, so "3" becomes "avatar3".
			if(basicInfo.image == string.Empty || basicInfo.image == null)
			{
				basicInfo.image = "avatar1";
			}
			else
			{
				if(!basicInfo.image.StartsWith("http") && !basicInfo.image.StartsWith ("avatar"))
					basicInfo.image = "avatar"+basicInfo.image;
			}

			// The stamp is compared exactly by isValidate, so anyone holding an earlier stamp now
			// gets false.
			setSync(DateTime.Now.Ticks);
		}
		public string getId(){return basicInfo.id;}
		public string getName(){return basicInfo.name;}
		public float getLevel(){return basicInfo.level;}
		public string getProfileImage(){return basicInfo.image;}
		public int getWeekWin(){return basicInfo.weekWin;}
		public long getWeekChips(){return basicInfo.weekChips;}
		public long getTotalMoney(){return basicInfo.money;}
		public bool getRobot(){return basicInfo.robot;} 

		/// <summary>
		/// Updates the money.
		/// </summary>
		/// <param name="addmoney">Addmoney.</param>
		public void updateMoney(long addmoney){

			// The balance is floored at zero: with 500 and addmoney -800 it becomes 0, not -300.
			basicInfo.money += addmoney;
			if(basicInfo.money < 0)
				basicInfo.money = 0;
			setSync(DateTime.Now.Ticks);
		}

		/// <summary>
		/// Determines if is player the specified id.
		/// </summary>
		/// <returns><c>true</c> if is player the specified id; otherwise, <c>false</c>.</returns>
		/// <param name="id">Identifier.</param>
		public bool isPlayer(string id){
			return basicInfo.id == id; 
		}

		/// <summary>
		/// Determines if is user.
		/// </summary>
		/// <returns><c>true</c> if is user; otherwise, <c>false</c>.</returns>
		public bool isUser(){
			return _isUser;
		}

		/// <summary>
		/// Changes the status.
		/// </summary>
		/// <param name="newstatus">Newstatus.</param>
		public void changeStatus(PlayerStatus newstatus){
			activeInfo.changeStatus(newstatus);
		}

		/// <summary>
		/// Deals the card.
		/// </summary>
		/// <param name="card1">Card1.</param>
		/// <param name="card2">Card2.</param>
		public void dealCard(int card1, int card2){
			activeInfo.dealCard(card1, card2);
		}

		/// <summary>
		/// Determines if is playing game.
		/// </summary>
		/// <returns><c>true</c> if is playing game; otherwise, <c>false</c>.</returns>
		public bool isPlayingGame(){
			return activeInfo.isPlayingGame();
		}

		/// <summary>
		/// Determines if is dealer.
		/// </summary>
		/// <returns><c>true</c> if is dealer; otherwise, <c>false</c>.</returns>
		public bool isDealer(){
			return activeInfo.isDealer;
		}

		/// <summary>
		/// Sets the dealer.
		/// </summary>
		/// <param name="value">If set to <c>true</c> value.</param>
		public void setDealer(bool value){
			activeInfo.isDealer = value;
		}

		/// <summary>
		/// Resets for new game.
		/// </summary>
		public void resetForNewGame(){
			activeInfo.reset();
		}

		/// <summary>
		/// Gets the current status.
		/// </summary>
		/// <returns>The current status.</returns>
		public PlayerStatus getCurrentStatus(){
			return activeInfo.currentStatus;
		}

		/// <summary>
		/// Buyin the specified buyin.
		/// </summary>
		/// <param name="buyin">Buyin.</param>
		public void buyin(long buyin){

			// The previous stake goes back to the balance before the new one is taken, so a re-buy
			// does not lose it. With a balance of 1000, a stake of 200 and a buyin of 300, the
			// balance goes to 1200 and then to 900, and the stake becomes 300.
			returnActiveMoney();
			activeInfo.setActiveMoney(buyin);
			// Unlike updateMoney, this neither floors at zero nor refreshes the sync stamp.
			basicInfo.money -= buyin;
		}

		/// <summary>
		/// Buies the SNGT icket.
		/// </summary>
		/// <param name="buyin">Buyin.</param>
		public void buySNGTicket(long buyin){
			// Only the balance changes; there is no seat stake and no sync stamp here.
			basicInfo.money -= buyin;
		}

		/// <summary>
		/// Gets the active money.
		/// </summary>
		/// <returns>The active money.</returns>
		public long getActiveMoney(){
			return activeInfo.getActiveMoney();
		}

		/// <summary>
		/// Sets the active money.
		/// </summary>
		/// <param name="money">Money.</param>
		public void setActiveMoney(long money){
			activeInfo.setActiveMoney(money);
		}

		/// <summary>
		/// Call the specified bet.
		/// </summary>
		/// <param name="bet">Bet.</param>
		public void call(long bet, int type){
			activeInfo.addToRoundbet(bet);
			activeInfo.setCallType (type);
		}

		/// <summary>
		/// Gets the round bet.
		/// </summary>
		/// <returns>The round bet.</returns>
		public long getRoundBet(){
			return activeInfo.getRoundbet();
		}

		/// <summary>
		/// Resets the round count.
		/// </summary>
		public void resetRoundCount(bool keepfold){
			activeInfo.clearRoundbet(keepfold);
		}

		/// <summary>
		/// Gets the type of the call.
		/// </summary>
		/// <returns>The call type.</returns>
		public int getCallType() {
			return activeInfo.getCallType ();
		}

		/// <summary>
		/// Fold this instance.
		/// </summary>
		public void fold(){
			activeInfo.fold();
		}

		/// <summary>
		/// Determines if is folded.
		/// </summary>
		/// <returns><c>true</c> if is folded; otherwise, <c>false</c>.</returns>
		public bool isFolded(){
			return activeInfo.isFolded();
		}

		/// <summary>
		/// Gets the card1.
		/// </summary>
		/// <returns>The card1.</returns>
		public int getCard1(){
			return activeInfo.card1;
		}

		/// <summary>
		/// Gets the card2.
		/// </summary>
		/// <returns>The card2.</returns>
		public int getCard2(){
			return activeInfo.card2;
		}

		/// <summary>
		/// Returns the active money.
		/// </summary>
		public void returnActiveMoney(){
			// The stake is credited before it is zeroed; swapping these two lines would drop the
			// stake.
			basicInfo.money += activeInfo.getActiveMoney();
			activeInfo.setActiveMoney(0);
		}

		/// <summary>
		/// Leaves the room.
		/// </summary>
		public void leaveRoom(){

			// The stake is returned first, so it is credited to the balance before the seat state
			// is reset.
			returnActiveMoney();

			activeInfo.reset();
			activeInfo.setStandUp(false);
			setSync(DateTime.Now.Ticks);
		}

		/// <summary>
		/// Sets the stand up.
		/// </summary>
		/// <param name="ison">If set to <c>true</c> ison.</param>
		public void setStandUp(bool ison){
			activeInfo.setStandUp(ison);
		}

		/// <summary>
		/// Gets the stand up.
		/// </summary>
		/// <returns><c>true</c>, if stand up was gotten, <c>false</c> otherwise.</returns>
		public bool getStandUp(){
			return activeInfo.getStandUp();
		}


		/// <summary>
		/// Sets the stand up money.
		/// </summary>
		/// <param name="stand">If set to <c>true</c> stand.</param>
		public void setStandUpMoney(bool stand){
			activeInfo.setStandUpMoney(stand);
		}

		/// <summary>
		/// Gets the stand up money.
		/// </summary>
		/// <returns>The stand up money.</returns>
		public long getStandUpMoney(){
			return activeInfo.getStandUpMoney();
		}

		/// <summary>
		/// Sets the gifts.
		/// </summary>
		/// <param name="gifts">Gifts.</param>
		public void setGifts(string gifts){
			activeInfo.setGifts(gifts);
		}

		/// <summary>
		/// Gets the gifts.
		/// </summary>
		/// <returns>The gifts.</returns>
		public string getGifts(){
			return activeInfo.getGifts();
		}
	}
}
