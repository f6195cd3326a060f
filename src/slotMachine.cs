/*
 * Runs one slot-machine round end to end. A spin first picks a precomputed 5-column, 3-row result
 * from RTP-driven simulation, takes the bet, and starts the five reel panels. Once
 * FinishSpinAnimation is called, the visible symbols are read and each played payline is scored.
 * The code then chooses a win celebration, credits the player, and routes to settle, autospin or
 * bonus handling. The steps share view, strResults, tileResults, scoreGetThisRound, winLines and
 * the growing StaticDelayTime, so they must run in that order each spin. RewardTimeController
 * turns the round's win band into timing values.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using DG.Tweening;
using ZBTexasPoker;
using System.Collections.Generic;
using Language;
using System;

public class slotMachine : MonoBehaviour
{
	/// <summary>
	/// Filled from panels in Start by index; PrepareSlotResult writes indices 0 to 4, so exactly
	/// five panels are expected.
	/// </summary>
	public Line[] Lines = new Line[5]; // five lines
	/// <summary>
	/// Read back in OnDestroy, which divides the elapsed ticks by TimeSpan.TicksPerSecond to get
	/// whole seconds.
	/// </summary>
	[HideInInspector] long enterTimeTicks; // 点击时的时间戳，用以计算进入时间

	[HideInInspector] public string slotID;

	/// <summary>
	/// Per-session bet total, added to in spinPanels only outside bonus rounds.
	/// </summary>
	[HideInInspector] private long betMoneyThisSlot;
	/// <summary>
	/// Per-session win total, added to by AddMoneyToPlayerData outside bonus and by HideBonusRecord
	/// for the bonus total.
	/// </summary>
	[HideInInspector] private long winMoneyThisSlot;

	public BonusObserver OverWatch;
	
	public AnimateScoreTextScript animateScore;

	bool SetRTUsFlag = false;

	public delegate void SpinDelegate();
	public event SpinDelegate OnSlotStopSpin;
	public event SpinDelegate OnSlotFinishEnd;
	public event SpinDelegate OnWildCheckDone;

	public bool hugeWinOn;
	public bool fiveOfKindOn;
	public bool bigWinOn;
	public GameObject hugeWin;
	public GameObject fiveOfAKind;
	public GameObject bigWin;
	public GameObject ExAnimationObject;

	public RectTransform BonusCoinRecord;
	public Text bonusCoinText;
	
	/// <summary>
	/// Bonus-round winnings, held back from the player's money until HideBonusRecord credits them.
	/// </summary>
	private long bonusGetCoin = 0;

	private const int longRotateZeroCount = 3;
	private const int bigwinMultiple = 5;

	/// <summary>
	/// A positive increase is counted up on screen in at most 30 steps. For example, going from 0
	/// to 95 gives range 95: 95/30 &gt; 0, so 30 steps of 95/30 = 3 reach 90, and the 5 left over
	/// is added last. A rise of 25 uses 10 steps of 2 plus 5, and a rise of 7 uses 7 steps of 1. A
	/// value at or below the old one, or any value of 0 or less, is shown at once.
	/// </summary>
	public long BonusGetCoin {
		get {
			return bonusGetCoin;
		}
		set {
			if (value > 0) {
				long old = bonusGetCoin;
				bonusGetCoin = value;
				long delta = 0;
				long range = ( value - old );

				if ( range / 30 > 0 ) {
					delta = 30;
				} else if ( range / 10 > 0 ) {
					delta = 10;
				} else {
					delta = range;
				}

				if ( delta > 0 ) {
					long deltaForTextMoney = range / delta;
					long left = range % delta;

					StartCoroutine( jumpMoneyText( old, deltaForTextMoney, left, delta ) );
				} else {
					bonusCoinText.text = ZBTexasPokeGame.getTotalStrForChips( value );
				}
			} else {
				bonusGetCoin = value;
				bonusCoinText.text = ZBTexasPokeGame.getTotalStrForChips( value );

			}


		}
	}

	void Start()
	{
		ZBTexasPokeGame.getInstance().currentSceneName = "slots";

		betMoneyThisSlot = 0L;
		winMoneyThisSlot = 0L;

		 // 获取当前的玩家相关的信息
		InitPlayerDataFromPlayerPref();

		// Indexed [column][row] and left at -1 until PrepareSlotResult fills it. strResults and
		// tileResults are the other way round, [row, column].
		view = new int[][] {
									new int[] { -1, -1, -1},
									new int[] { -1, -1, -1},
									new int[] { -1, -1, -1},
									new int[] { -1, -1, -1},
									new int[] { -1, -1, -1},
		};
		strResults = new string[3, 5];
		tileResults = new Tile[3, 5];

		int i = 0, max = panels.Length;
		foreach (GameObject panel in panels) {

			Line line = panel.GetComponent<Line>();

			// Each line raises TileFinishSpin when it stops, which reaches TileSpinEvent once per
			// reel.
			line.TileFinishSpin += TileSpinEvent;

			line.slot = this;
			line.index = i;

			//将每条线
			Lines[i] = line;
			i++;
		}

		// Every subscription made here is removed again in OnDestroy, so the singletons do not
		// keep calling a destroyed slot.
		SlotState.getInstance().OnSateAddEX += AddEXToPlayerData;

		MonoSingletion<PlayerDataSlot>.Instance.OnLevelUp += OnLevelUpHappen;
		MonoSingletion<PlayerDataSlot>.Instance.OnLevelUpViewDisappear += OnLevelUpDisappear;

		caizhi = buttonMaterialImage.material;
		buttonNormal();

		// The observer type follows the current SlotType. It restores its saved state here and
		// saves it in OnDestroy, and it supplies slotID.
		OverWatch = SlotObserverFactory.CreateObserver(SlotType.getInstance().type);
		OverWatch.RestoreData();

		slotID = OverWatch.slotID;
		enterTimeTicks = DateTime.Now.Ticks;
	}
		
	void InitPlayerDataFromPlayerPref() // 获取当前玩家信息
	{
        RTPController.RestoreData();
	}

	void SavePlayerDataToPlayerPref()
	{
        RTPController.SaveData();
	}

	/// <summary>
	/// Persists RTP and observer data, then detaches from the singletons. It also clears this
	/// slot's own events so no subscriber is called after teardown.
	/// </summary>
	void OnDestroy()
	{
		SavePlayerDataToPlayerPref();

		MonoSingletion<PlayerDataSlot>.Instance.OnLevelUp -= OnLevelUpHappen;
		MonoSingletion<PlayerDataSlot>.Instance.OnLevelUpViewDisappear -= OnLevelUpDisappear;

		SlotState.getInstance().OnSateAddEX -= AddEXToPlayerData;

		OnSlotStopSpin = null;
		OnSlotFinishEnd = null;
		OnWildCheckDone = null;

		SlotPayTable.CleanTable();

		OverWatch.SaveData();

		long staySecond = (DateTime.Now.Ticks - enterTimeTicks) / TimeSpan.TicksPerSecond;
	}
		
	public void AddEXToPlayerData()
	{
		// Experience is based on the bet of the round just played.
		MonoSingletion<PlayerDataSlot>.Instance.addEXForTotalBet( moneyBetThisRound );
	}
		
	public void AddEXForBonus()
	{
		// Converts the bet added up over a bonus round's free spins in one call, made on its last
		// spin.
		MonoSingletion<PlayerDataSlot>.Instance.addEXForTotalBet( MoneyBetDuringBonus );
	}

	/// <summary>
	/// Outside a bonus, score × gameHandler.MoneyMultiple is paid at once; for example, a score of
	/// 40 with multiple 10 adds 400. Inside a bonus the same amount goes into BonusGetCoin instead.
	/// </summary>
	private void AddMoneyToPlayerData()
	{
		if( SlotState.getInstance().State != SlotState.gameState.Bonus )
		{
			//金币乘以总注数
			MonoSingletion<PlayerDataSlot>.Instance.Money = 
					MonoSingletion<PlayerDataSlot>.Instance.Money + scoreGetThisRound * gameHandler.MoneyMultiple;
			RTPController.TotalWin += scoreGetThisRound * gameHandler.MoneyMultiple;

			winMoneyThisSlot =  winMoneyThisSlot + scoreGetThisRound * gameHandler.MoneyMultiple;
		}
		else
		{
			BonusGetCoin += scoreGetThisRound * gameHandler.MoneyMultiple;
		}
	}

	/// <summary>
	/// Picks which simulation fills view. A streak of zero-win spins that reaches the limit forces
	/// an easy result. The first 50 plays follow the first50 script. After that, the running RTP
	/// chooses.
	/// </summary>
	private void PrepareSlotResult()
	{
        if (RTPController.zeroSpinCount >= RTPController.MaxZeroLimited)
        {
            view = PreSpinController.SimulateInEasyWay();
            RTPController.zeroSpinCount = 0;
            // Random.Range with ints excludes the upper bound, so the next streak limit is 5 or 6.
            RTPController.MaxZeroLimited = UnityEngine.Random.Range(5, 7);

        }
        else if ( RTPController.TOTALPLAY < 50 )
        {
            // Script values 0 to 3 choose a generator; any other value leaves view as it was from
            // the last spin.
            switch (RTPController.first50 [RTPController.TOTALPLAY])
            {
                case 0:
                    view = PreSpinController.SimulateInHardWay();
                    break;
                case 1:
                    view = PreSpinController.SimulateInNormalWay();
                    break;
                case 2:
                    view = PreSpinController.SimulateInBestWay();
                    break;
                case 3:
                    view = PreSpinController.SimulateInBetterWay();
                    break;
            }
        }
        else
        {
            // Gives 0 to 999. Above 0.82 RTP, 601 to 999 (399 in 1000) is hard and the rest
            // normal. Below 0.62, 101 to 999 (899 in 1000) is normal and 0 to 100 easy.
            int randomNumber = UnityEngine.Random.Range(0, 1000);
            if ( RTPController.RTP > 0.82f )
            {
                if (randomNumber > 600)
                    view = PreSpinController.SimulateInHardWay();
                else
                    view = PreSpinController.SimulateInNormalWay();
            }
            else if ( RTPController.RTP < 0.62f )
            {
                if(randomNumber > 100)
                    view = PreSpinController.SimulateInNormalWay();
                else
                    view = PreSpinController.SimulateInEasyWay();
            }
            else
            {
                view = PreSpinController.SimulateInNormalWay();
            }
        }
        
		for ( int i = 0; i < 5; i++ ) // set result panel item index for calculating before actual animation
		{
			// Hands each reel its three target symbols before it animates, so the stop position is
			// already known.
			Lines[i].previewResult = new int[] { view [i] [0],  view [i] [1], view [i] [2] };
		}

        // After three or more zero-win spins, the last two reels spin long if the prepared result
        // pays. The easy branch has just reset the counter, so it never triggers here on that same
        // spin.
        if ( RTPController.zeroSpinCount >= longRotateZeroCount && PreSpinController.PreviousMoneyCanGet > 0 )
        {
            Lines[3].LongRotate = true;
            Lines[4].LongRotate = true;
        }
        else
        {
            Lines[3].LongRotate = false;
            Lines[4].LongRotate = false;
        }

	}

	/// <summary>
	/// PrepareSlotResult runs before the money check. The bet is then taken, the server is told,
	/// the last round's display and wins are cleared, and only then do the reels start.
	/// </summary>
	public void spinPanels()
	{
        SetRTUsFlag = false;

		PrepareSlotResult ();

		PayLineController.destoryShowPayline();
		PayLineController.StopShowEachLine();

		StaticDelayTime = 0.0f;

		BetController bet_controller = gameHandler.BetHandler;
		moneyBetThisRound = bet_controller.betMoney();
		if(SlotState.getInstance().State != SlotState.gameState.Bonus) {

			if( MonoSingletion<PlayerDataSlot>.Instance.Money < bet_controller.betMoney() /* 押分不够 */ )
			{
				if( gameHandler.IsGameHandlerAutoSpinning() ) // 当前还是在自动spin
				{
					if( !gameHandler.BetHandler.MinusBetWhenAuto() )
					{
						//退出自动spin
						gameHandler.StopAutoSpin (true);
						gameHandler.SpinHandler.ChangeTextForNormal ();
						// 恢复下注按钮
						SlotState.getInstance().State = SlotState.gameState.Normal;
						buttonNormal();

						// 显示分数不够的信息,不能spin
						gameHandler.SpinHandler.OutOfMoneyPanel.SetActive (true);

						return ;
					}
					// The round is played, priced and scored at the lowered bet.
					moneyBetThisRound = bet_controller.betMoney();
					// Run again because the bet changed, before PreviousMoneyCanGet is sent below.
					PreSpinController.checkWinPreviously();

				}	else	{
					gameHandler.SpinHandler.OutOfMoneyPanel.SetActive (true);
					return ;
				}
			}

			MonoSingletion<PlayerDataSlot>.Instance.Money = MonoSingletion<PlayerDataSlot>.Instance.Money - bet_controller.betMoney(); // 正常扣钱
			RTPController.TotalLost += bet_controller.betMoney();

			betMoneyThisSlot =  betMoneyThisSlot + bet_controller.betMoney();
		}

		// 如果是正常旋转的话才发送
		if (SlotState.getInstance ().State != SlotState.gameState.Bonus) {
			// A paid spin reports minus the bet; a free bonus spin reports 0 money.
			ZBTexasPokeGame.getInstance().sendUpdateMoneyForSlot( -1 * gameHandler.BetHandler.betMoney() , PreSpinController.PreviousMoneyCanGet);
		} else {
			Debug.LogError( "这里是Bonus: " + PreSpinController.PreviousMoneyCanGet );
			ZBTexasPokeGame.getInstance().sendUpdateMoneyForSlot( 0, PreSpinController.PreviousMoneyCanGet);
		}
		Debug.LogError( "模拟完 " + PreSpinController.PreviousMoneyCanGet );
		//显示赢得金币
		winScoreText.text = "0";
		scoreGetThisRound = 0L;

		// Cleared so the next CalculateScorePlayerGet starts from an empty win list and
		// dictionary.
		winLines.Clear();
		winTilesDictionary.Clear();
		CleanTileFX();
		DoSpinPanels();
	}

	public void CleanTileFX() {
		// Entries stay null until the first scoring pass fills tileResults, hence the skip.
		if (tileResults.Length > 0) {
			foreach(Tile tile in tileResults) {
				if (tile == null) {
					continue;
				}
				tile.Win = false;
			}
		}
	}

	private void PauseTileFX() {
		if (tileResults.Length > 0) {
			foreach(Tile tile in tileResults) {
				if (tile == null) {
					continue;
				}

				// Only tiles with an active FX object are paused, and ResumeTileFX checks the same
				// condition.
				if (!tile.FX.activeSelf) {
					continue;
				}

				tile.pause();
			}
		}
	}

	private void ResumeTileFX() {
		if (tileResults.Length > 0) {
			foreach(Tile tile in tileResults) {
				if (tile == null) {
					continue;
				}

				if (!tile.FX.activeSelf) {
					continue;
				}

				tile.resumeTile();
			}
		}
	}

	void SlotStop()
	{
		if (OnSlotStopSpin != null)
			OnSlotStopSpin.Invoke ();
	}
		
	/// <summary>
	/// Raises OnSlotFinishEnd, then clears the win flag on every visible tile.
	/// </summary>
	void FinishSlot() {
		if(OnSlotFinishEnd != null)
			OnSlotFinishEnd.Invoke ();

		foreach(Tile tile in tileResults) {
			tile.Win = false;
		}
	}

	public void DoSpinPanels () {

		// TOTALPLAY is the index into first50 on the next PrepareSlotResult. didSettle is cleared
		// so this spin can settle once.
		RTPController.TOTALPLAY++;
		didSettle = false;

		if (SlotState.getInstance ().State != SlotState.gameState.Bonus && SlotState.getInstance().State != SlotState.gameState.AutoSpin)
			SlotState.getInstance().State = SlotState.gameState.Spinning;

		// The spin sound starts 0.3 s after the reels.
		StartCoroutine (DelayAction (0.3f, () => {

			if( MonoSingletion<PlayerDataSlot>.Instance.SoundOn )
			{
				spin.Play();
			}
		}));

		int max = panels.Length;
		for(int i = 0; i < max; i++) { // Loop for playing all 5 rows spin in a loop
			var panel = panels[i];

			Transform pt = panel.transform;

			// RepeatAction with count 2 calls the first callback once, waits 0.1 s, then makes an
			// empty final pass, so each panel gets one Spin. StartCoroutine runs synchronously up
			// to the first yield, so the shared loop variable i still holds this panel's index
			// when it is sent.
			StartCoroutine (RepeatAction (1.0f/10.0f, 2, () => {
				pt.SendMessage("Spin", i, SendMessageOptions.DontRequireReceiver);
			}, () => {
			}, ()=>{
			}));
		}
	}
	
	public void FinishSpinAnimation () {

		// Repeated calls within one spin are ignored until DoSpinPanels clears the flag.
		if (didSettle)
			return;

		didSettle = true;
		if (SlotState.getInstance ().State != SlotState.gameState.Bonus)
			if (SlotState.getInstance ().State != SlotState.gameState.AutoSpin)
				SlotState.getInstance ().State = SlotState.gameState.AfterSpin;

		StartCoroutine (jiesuanliucheng ());
	}

	void CalculateScorePlayerGet()
	{
		int panelCount = panels.Length;
		for (int panelIndex = 0; panelIndex < panelCount; panelIndex++) {
			Line line = Lines[panelIndex];
			foreach (Tile tile in line.items) {
				// Tile idx 2 to 4 are the visible rows, stored as rows 0 to 2 by sprite name.
				if (tile.idx >= 2 && tile.idx <= 4) {
					strResults[tile.idx - 2, panelIndex] = tile.img.sprite.name;
					tileResults [tile.idx - 2, panelIndex] = tile;
				}
			}
		}

		BetController bet_controller = gameHandler.BetHandler;

		int tempBetThisRound = bet_controller.betMoney();

		int max = bet_controller.LINE_PLAYED;


		// Only the first LINE_PLAYED rules are scored, so payRules must hold at least that many.
		for(int i = 0; i < max; i++) {
			int[] payline = SlotPayTable.payRules[i];
			checkBetPoint(payline, i);
		}

		// A win at least equal to the bet raises SetRTUsFlag, but not during a bonus.
		if (scoreGetThisRound >= bet_controller.betMoney()) {
			if (SlotState.getInstance().State != SlotState.gameState.Bonus)
				SetRTUsFlag = true;
		}

		if (scoreGetThisRound == 0) {
			RTPController.zeroSpinCount ++;
		} else {
			RTPController.zeroSpinCount = 0;
		}

		// Set to 0 first so a zero win, which matches no band, still ends at level 0. With a bet
		// of 100, a win of 250 gives level 1 and 1500 gives level 3.
		RewardTimeController.rewardLevel = 0;
		if (scoreGetThisRound != 0 && scoreGetThisRound <= tempBetThisRound)
			RewardTimeController.rewardLevel = 0;
		else if (scoreGetThisRound > tempBetThisRound && scoreGetThisRound <= 3 * tempBetThisRound)
			RewardTimeController.rewardLevel = 1;
		else if (scoreGetThisRound > 3 * tempBetThisRound && scoreGetThisRound <= 10 * tempBetThisRound)
			RewardTimeController.rewardLevel = 2;
		else if (scoreGetThisRound > 10 * tempBetThisRound && scoreGetThisRound <= 20 * tempBetThisRound)
			RewardTimeController.rewardLevel = 3;
		else if (scoreGetThisRound > 20 * tempBetThisRound)
			RewardTimeController.rewardLevel = 4;
	}

	public List<int> winLines = new List<int>();

	private Dictionary<int, List<Tile>> winTilesDictionary = new Dictionary<int, List<Tile>>();
	private List<Tile> tempTile =  new List<Tile>();
	/// <summary>
	/// payline gives the row for each of the five columns. Column 0's symbol must be in iconScore,
	/// and column 1 must match it or be wild. Matches or wilds are then counted from the left until
	/// the first miss, so hitCount is 2 to 5 and iconScore arrays need six entries. If payRule[3]
	/// were 5 with 20 per line, a three-hit would add 100.
	/// </summary>
	public void checkBetPoint(int[] payline, int order)
	{
		string name = strResults [payline[0], 0];
		string name2 = strResults [payline[1], 1];
		string currentName = name;

		if (!SlotPayTable.iconScore.ContainsKey (currentName))
			return;

		int hitCount = 0;
		tempTile.Clear();
		if (string.Equals (name, name2) || string.Equals (SceneInfoManager.Instance.wildIcon, name2)) {
			for (int i = 0; i < 5; i++) {
				if (string.Equals (currentName, strResults [payline [i], i]) || string.Equals (SceneInfoManager.Instance.wildIcon, strResults [payline [i], i])) {
					hitCount ++;
					tempTile.Add (tileResults [payline [i], i]);
				} else {
					break;
				}
			}

			if (hitCount == 5)
				fiveOfKindOn = true;


			int[] payRule = SlotPayTable.iconScore [currentName];
			scoreGetThisRound += (long)payRule [hitCount] * _betControler.BET_PER_LINE;
			if (payRule [hitCount] > 0) {
				winLines.Add (order);

				if (winTilesDictionary.ContainsKey (order))
					winTilesDictionary.Remove (order);
				// tempTile is reused by every call, so a copy is stored per payline.
				winTilesDictionary.Add (order, new List<Tile>(tempTile));
				foreach (Tile tile in tempTile) {
					tile.Win = true;
				}
			}


		}

	}


	/// <summary>
	/// order must be a payline recorded by checkBetPoint this spin; otherwise the dictionary lookup
	/// throws.
	/// </summary>
	public void RotateTileInOrder(int order) {
		List<Tile> tiles = winTilesDictionary[order];
		for (int i = 0; i < tiles.Count; i++) {
			var tile = tiles [i];
			tile.AnimatingFX ();
		}
	}

	void IfBigWinOrHugeWin() {
		if (scoreGetThisRound > 0) {

			StaticDelayTime += 0.95f;

			// Integer division: with a bet of 200, 1399 gives 6 (no big win), 1400 gives 7 (big),
			// and 5000 gives 25 (huge only). A non-zero bet is needed whenever there is a score.
			if (scoreGetThisRound / moneyBetThisRound >= 7)
			{
				bigWinOn = true;

				if ( scoreGetThisRound / moneyBetThisRound >= 25 ) {
					hugeWinOn = true;
					bigWinOn = false;
				}

			}
		} else {
			StaticDelayTime += 0.05f;
		}
	}

	void showWinPayLine()
	{
		if (winLines.Count > 0) {
			foreach (int line in winLines) {
				PayLineController.addPaylineToWon (line);
			}

			PayLineController.showPayline ();
			// After 0.5 s the won-line display is cleared, and lines are cycled one by one only in
			// manual, non-bonus play.
			StartCoroutine (DelayAction (0.5f, () => {
				PayLineController.cleanWonlines(); 
				if( SlotState.getInstance().State != SlotState.gameState.Bonus
					&& SlotState.getInstance().State != SlotState.gameState.AutoSpin )
				{
					PayLineController.showEachLine();
				}
			}));
			StaticDelayTime += 0.5f;
		} else {
			StaticDelayTime += 0.1f;
		}
	}

	/// <summary>
	/// Chooses the next step: autospin finishes the round via FinishSlot, manual play either enters
	/// a bonus or moves to Settle, and bonus spins add up their bets and finish only under
	/// autospin.
	/// </summary>
	void afterSpinStuff()
	{
		float stopTile = 0.3f;
		if( SlotState.getInstance().State != SlotState.gameState.Bonus)
		{
			if( SlotState.getInstance().State == SlotState.gameState.AutoSpin )
			{
				AddEXToPlayerData();
				if( winLines.Count <= 0 )
				{
					stopTile = 0.1f;
				}

				// Records whether this autospin result triggered a bonus.
				if( OverWatch.CheckIfHaveBonus(strResults, true) )
				{
					BonusDuringAutoSpin = true;
				}else{
					BonusDuringAutoSpin = false;
				}


				StartCoroutine(
							DelayAction(stopTile, () => {
								FinishSlot();
							})
						);
			}
			else
			{
				if( OverWatch.CheckIfHaveBonus(strResults, true) )
				{
					// Reset so the coming bonus adds up its bets from zero.
					MoneyBetDuringBonus = 0;

					gameHandler.IntoBonus(stopTile);


					return;
				}

				StartCoroutine(DelayAction(stopTile, () => {
					SlotState.getInstance().State = SlotState.gameState.Settle;
				}));
			}
		}else{
			// Bets are added up while more than one free spin is left; the last spin converts the
			// total to experience instead.
			if( LeftSpinCounts > 1 )
			{
				MoneyBetDuringBonus += moneyBetThisRound;
			}else{
				AddEXForBonus();
			}

			if( gameHandler.isAutoSpinOn )
			{
				if( winLines.Count <= 0 )
				{
					stopTile = 0.2f;
				}

				StartCoroutine(
								DelayAction(stopTile, () => {
									FinishSlot();
								})
							);
			}
		}
	}

	public void ShowBonusRecord()
	{
		// Assigning 0 takes the setter's direct branch, so the text resets without counting.
		BonusGetCoin = 0L;

		BonusCoinRecord.DOAnchorPosY ( 0, 0.8f ).SetEase( Ease.OutBack ).OnComplete(delegate (){
			if(SlotType.getInstance().type == SlotType.PlayType.Two)
			{
				bonusCoinText.gameObject.GetComponent<RectTransform>().DOAnchorPosX(300, 0.5f).SetEase(Ease.OutBack);
			}
		});
	}

	public void HideBonusRecord()
	{
		// Credits the whole bonus total. Because the total is zeroed only by ShowBonusRecord, a
		// second call without it would credit the same amount again.
		MonoSingletion<PlayerDataSlot>.Instance.Money += BonusGetCoin;
		RTPController.TotalWin += BonusGetCoin;
		winMoneyThisSlot = winMoneyThisSlot + BonusGetCoin;

		BonusCoinRecord.DOAnchorPosY ( -150, 0.8f ).SetEase( Ease.InBack );
	}

	private IEnumerator jumpMoneyText( long start, long delta, long left, long step )
	{
		long from = start;

		// Yielding a plain number waits one frame in a Unity coroutine, not 0.02 s, so each step
		// takes a frame.
		for ( int i = 0 ; i < step ; ++i )
		{
			from += delta;

			bonusCoinText.text = ZBTexasPokeGame.getTotalStrForChips( from );

			yield return 0.02f;
		}

		if ( left != 0 )
		{
			yield return 0.02f;

			from += left;
			bonusCoinText.text = ZBTexasPokeGame.getTotalStrForChips( from );
		}
	}

	IEnumerator DelayAction(float dTime, Action callback) {
		yield return new WaitForSeconds (dTime);
		callback ();
	}

	/// <summary>
	/// With n passes, the first callback runs on every pass but the last, the second on the
	/// next-to-last, and the third on the last. Each later pass is a new coroutine started after
	/// dTime.
	/// </summary>
	IEnumerator RepeatAction(float dTime, int count, Action callback1, Action callback2, Action callback3) {
		if (count > 1) {
			callback1 ();
		} else {
			callback3 ();
		}
		if ((--count) > 0)
		{
			if (count == 1)
			{
				callback2 ();
			}
			yield return new WaitForSeconds (dTime);
			StartCoroutine (RepeatAction(dTime, count, callback1, callback2, callback3));
		}
	}

	public void TileSpinEvent () { // Call back when one panel stops spinning

		if( MonoSingletion<PlayerDataSlot>.Instance.SoundOn )
		{
			stop.Play();
		}
		// Manual play counts stopped reels through gameHandler.SpinProcess, while autospin raises
		// OnSlotStopSpin for each reel.
		if (!gameHandler.isAutoSpinOn)
			gameHandler.SpinProcess ++;
		else
			SlotStop ();
	}

	public Material normal;
	public Material gray;
	public Image[] ButtonNeedChangeColor;
	public Image buttonMaterialImage;
	public Material caizhi;
		
	/// <summary>
	/// Per column, the number of visible wilds; a column that is entirely wild is stored as 0.
	/// </summary>
	public int[] wildInfo;

	public int LeftSpinCounts = 0;
	public RectTransform leftFreeSpinParent;
	public Text LeftFreeSpinTimesText;

	public void showLeftSpinCount()
	{
		// The move is relative to the current position, so it has to stay paired with
		// HideLeftSpinText's opposite 90.
		leftFreeSpinParent.DOAnchorPosY( leftFreeSpinParent.anchoredPosition.y - 90.0f, 0.5f );

		LeftFreeSpinTimesText.text = LeftSpinCounts + " " + LanguageService.Instance.GetStringByKey("Free Spin", "Free Spin" );
	}

	public void updateLeftSpinText()
	{
		LeftFreeSpinTimesText.text = LeftSpinCounts + " " + LanguageService.Instance.GetStringByKey("Free Spin", "Free Spin" );
	}	

	public void HideLeftSpinText()
	{
		leftFreeSpinParent.DOAnchorPosY( leftFreeSpinParent.anchoredPosition.y + 90.0f, 0.5f );
	}
		
	public Image left;
	public Image right;
	public GameObject doubleMoneyUI;
	public GameObject doubleMoneyBtn;

	private void OnLevelUpHappen()
	{
		// With timeScale at 0, pending WaitForSeconds delays stop as well, so the settle flow
		// waits until the level-up view closes.
		Time.timeScale = 0.0f;
	}

	private void OnLevelUpDisappear()
	{
		Time.timeScale = 1.0f;
	}

	public void buttonGray()
	{
		foreach(var item in ButtonNeedChangeColor)
			item.material.color = Color.gray;
	}

	public void buttonNormal()
	{
		foreach(var item in ButtonNeedChangeColor)
			item.material.color = Color.white;
	}

	public void ButtonGrayExecptSpin()
	{
		// Restores only the first entry of ButtonNeedChangeColor, which must not be empty.
		ButtonNeedChangeColor[0].material.color = Color.white;
	}

	IEnumerator hideEXAnimationObject()
	{
		yield return new WaitForSeconds (1.0f);
		ExAnimationObject.SetActive (false);
	}

	public void showDoubleMoneyUI()
	{
		
	}

	public GameHandler gameHandler;

	public bool BonusDuringAutoSpin;
	public int MoneyBetDuringBonus;

	public GameObject[] panels;

	public string[,] strResults;
	public Tile[,] tileResults;
	/// <summary>
	/// Counted in payRule × BET_PER_LINE units; AddMoneyToPlayerData multiplies it by MoneyMultiple
	/// to get coins.
	/// </summary>
	public long scoreGetThisRound;
	public Text winScoreText;

	public GameObject iconPrefab;
	int moneyBetThisRound = 0;

	/// <summary>
	/// Reset to 0 in spinPanels and grown by each settle step. jiesuanliucheng and
	/// afterScoreDisplay wait on its value at the time they read it.
	/// </summary>
	float StaticDelayTime = 0.0f;

	public void CheckWild()
	{
		wildInfo = new int[5];    
		for (int columnCount = 0; columnCount < 5; columnCount++) //each column
		{
			int cc = 0;  //cc就是5个框框，pp是一个框框里面 3个图标情况
			for (int pp = 0; pp < 3; pp++) //each row
			{
				if (strResults [pp, columnCount] == SceneInfoManager.Instance.wildIcon) // 有wild
				{
					cc++;
				}
			}

			if (cc == 3) { cc = 0; }
			wildInfo [columnCount] = cc;
		}

		if (OnWildCheckDone != null) {
			OnWildCheckDone.Invoke ();
		}
  	}

	public AudioSource spin;
	public AudioSource stop;

	/// <summary>
	/// Settle sequence: score the reels, count wilds, then show five-of-a-kind for 3 s. Next comes
	/// a huge, big or normal win display, whose AfterTextShowEvent handler continues to
	/// afterScoreDisplay; a zero win goes there directly.
	/// </summary>
	IEnumerator jiesuanliucheng() {

		yield return new WaitForSeconds (StaticDelayTime);

		CalculateScorePlayerGet();


		CheckWild();

		StaticDelayTime += 0.1f;

		yield return new WaitForSeconds (StaticDelayTime);

		if (fiveOfKindOn) {

			fiveOfKindOn = false;
			if (fiveOfAKind != null) {
				yield return new WaitForSeconds (0.5f);
				fiveOfAKind.SetActive (true);
				yield return new WaitForSeconds (3.0f);
				fiveOfAKind.SetActive (false);
			}
		}

		IfBigWinOrHugeWin();

		if ( hugeWinOn ) {
			hugeWinOn = false;
			bigWinOn = false;

			if (hugeWin != null) {

				yield return new WaitForSeconds (0.25f);

				PauseTileFX();

				hugeWin.SetActive (true);
				animateScore.BigWinController = hugeWin.GetComponent<SlotBigWinHugeWinAnimationController>();

				animateScore.Score = scoreGetThisRound;
				animateScore.AfterTextShowEvent += AfterHuuugeWin;
			}
		}else if (bigWinOn)
		{
			bigWinOn = false;
			if (bigWin != null) {
				yield return new WaitForSeconds (0.25f);

				PauseTileFX();

				bigWin.SetActive (true);
				animateScore.BigWinController = bigWin.GetComponent<SlotBigWinHugeWinAnimationController>();

				animateScore.Score = scoreGetThisRound;
				animateScore.AfterTextShowEvent += AfterBigWin;
			}
		} else if (scoreGetThisRound > 0) {
			PauseTileFX();

			animateScore.Score = scoreGetThisRound;
			animateScore.AfterTextShowEvent += AfterNormalWin;
		} else {
			StartCoroutine (afterScoreDisplay (StaticDelayTime));
		}

	}

	public void AfterHuuugeWin()
	{
		hugeWin.SetActive (false);
		ResumeTileFX();
		StartCoroutine (afterScoreDisplay (0.5f));
	}

	public void AfterBigWin()
	{
		bigWin.SetActive (false);
		ResumeTileFX();
		StartCoroutine (afterScoreDisplay (0.5f));
	}

	public void AfterNormalWin()
	{
		ResumeTileFX();
		StartCoroutine(afterScoreDisplay (0.2f));
	}


	/// <summary>
	/// Shows the score and pays it before waiting, then draws paylines and decides the next state.
	/// </summary>
	private IEnumerator afterScoreDisplay(float delayTime) {
		yield return new WaitForSeconds (delayTime);

		winScoreText.text = ZBTexasPokeGame.getShotStrForSlot( scoreGetThisRound);
		AddMoneyToPlayerData ();
		yield return new WaitForSeconds (StaticDelayTime);
		showWinPayLine ();
		afterSpinStuff ();

        if (SlotState.getInstance().State != SlotState.gameState.AutoSpin)
        {
            buttonNormal();
        }
	} 

	public PaylineControl PayLineController;

	public BetController _betControler;

    bool didSettle = false;

	public void ToggleSimulation() {
		SlotSimulationController.ToggleSimulation ();
	}

	/// <summary>
	/// Fills total slots with value 0 repeated one times, value 1 repeated two times, and so on up
	/// to 9, then shuffles and logs the result as an array literal. The counts must not add up to
	/// more than total; any unused slots stay 0. For example, total 5 with one 2 and two 3 gives
	/// 0,0,1,1,1 shuffled.
	/// </summary>
	private void CreateArray(int total,
		int one,int two, int three,int four,int five,
		int six,int seven, int eight,int nine,int ten
	){
		int[] values = new int[total];
		int valueCount=one;
		int numCount=0;
		for (int i = 0; i < 10; i++) {
			switch (i) {
			case 0:
				valueCount = one;
				break; 
			case 1:
				valueCount = two;
				break;
			case 2:
				valueCount = three;
				break;
			case 3:
				valueCount = four;
				break;
			case 4:
				valueCount = five;
				break;
			case 5:
				valueCount = six;
				break;
			case 6:
				valueCount = seven;
				break;
			case 7:
				valueCount = eight;
				break;
			case 8:
				valueCount = nine;
				break;
			case 9:
				valueCount = ten;
				break;
			}
			for (int j = 0; j < valueCount; j++) {
				values [numCount] = i;
				numCount++;
			}
		}

		int[] outArray = RandomArray (values);
		string arrayText = "new int[]{";
		for (int i = 0; i < outArray.Length; i++) {
			arrayText += outArray [i];
			arrayText += ",";
		}
		arrayText += "}";
		Debug.LogError (arrayText);
	}

	public int[] RandomArray(int[] btns){
		// This swap loop moves elements in place and returns the same array. The pick includes i
		// itself (Random.Range excludes its upper bound), so an element may stay in place.
		for (int i = btns.Length-1; i >=0 ; i--) {
			var rand = UnityEngine.Random.Range (0, i + 1);
			var temp = btns [rand];
			btns [rand] = btns [i];
			btns [i] = temp;
		}

		return btns;
	}

	[SerializeField]
	public int[][] view;
}

/// <summary>
/// Holds a global reward level of 0 to 4 together with the timing values derived from it.
/// </summary>
public class RewardTimeController
{
	private static int rl;
	public static int rewardLevel
	{
		get
		{
			return rl;
		}
		set
		{
			// Out-of-range values are ignored, so the previous level and timings stay.
			if (value > 4 || value < 0)
				return;
			rl = value;
			lastTime = rewardTime[value];
			// Truncated to whole seconds, then × 18; for example, level 2 gives 5.0 and 90.
			heartbeatRate = (int)lastTime * 18;
		}
	}

	private static float[] rewardTime = new float[]{1.0f,3.0f,5.0f,7.0f,9.0f};

	public static int heartbeatRate;

	public static float lastTime;

}
