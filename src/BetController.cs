/*
 * Holds the player's slot bet: how many of the 20 paylines are played and which entry of
 * Bet_Number_List is staked per line, mirroring both into static fields. The Bet_num_index setter
 * is the single place that moves BET_PER_LINE, the static bet and the labels together, so bet
 * changes go through it. Player-facing changes are ignored unless SlotState is Normal, and line
 * changes also redraw the paylines. Start pulls the bet list from PlayerDataSlot, subscribes for
 * updates and picks a starting bet from the balance; layoutBetButton builds the twenty line
 * buttons.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using System.Text;
using ZBTexasPoker;

[RequireComponent(typeof(AudioSource))]
public class BetController : MonoBehaviour
{
	//全局变量
	public static int StaticBetPerLine;
	//获得下注Highlight的对象
	public GameHandler gameHandler;
	//游玩的行
	public static int PlayedLines;
	/// <summary>
	/// 线条使用数量
	/// </summary>
	public static int StaticPlayedLines = 20;
	/// <summary>
	/// Lines played, kept between 1 and 20 by the methods here.
	/// </summary>
	public int LINE_PLAYED;
	//每条线的下注数
	public int BET_PER_LINE = 0;
	private int bet_num_index;
	//用于显示行数
	public Text linePlayText;
	//用于显示下注数
	public Text betPerlineText;

	public Text TotalText;
	///<summary>
	///预设实例
	///</summary>
	public GameObject betButtonPrefab;
	public GameObject NewButtonPrefab;
	/// <summary>
	/// 按钮图片
	/// </summary>
	//变成数组，驱动动态加载
	public Sprite[] SelImg;
	public Material normal;
	public Material gray;
	//20个按钮的组，所有的互动都要搞 
	public Image[] betButtonArray = new Image[20];
	/// <summary>
	/// Both arrays are filled by layoutBetButton at position bp.index, so entry k is the button for
	/// k+1 lines whatever its place on screen.
	/// </summary>
	public ButtonPerperty[] bbpArray = new ButtonPerperty[20];
	/// <summary>
	/// Pool of unused line indices 0 to 19, filled by resetList and drained as buttons are laid
	/// out.
	/// </summary>
	private List<int> indexList = new List<int>();

	private bool _isMax = false;

	public List<int> Bet_Number_List = new List<int>();

	//用于获取从GameLobbyData来的onlineList到Bet_Number_List
	public void updateBet_number_list () {
		Bet_Number_List = MonoSingletion<PlayerDataSlot>.Instance.betNumberList;
	}

	private bool isMax {
		get {
			return _isMax;
		}
		set {
			_isMax = value;
		}
	}

	/// <summary>
	/// Eg.1-5-10-20
	/// Bet_num_index = 0代表切换到1，
	/// </summary>
	/// <value>The bet number index.</value>
	/// 
	public int Bet_num_index {
		get {
			return bet_num_index;
		}
		set {
			bet_num_index = value;
			// value must be a valid index of Bet_Number_List, or the list access throws.
			BET_PER_LINE = Bet_Number_List [value];
			//判定是不是最大的bet得list的count减去1
			isMax = value == Bet_Number_List.Count - 1;
			//StaticBetPerLine 静态全局下注额
			StaticBetPerLine = BET_PER_LINE;
			//修改文本格式
			updateText ();
		}
	}

	//显示payline
	public void showPayline () {
		//找到payline对象
		var psGO = GameObject.Find ("PaylineController");
		var ps = psGO.GetComponent<PaylineControl> ();
		ps.destoryShowPayline ();
		ps.StopShowEachLine ();

		for (int i = 0; i < LINE_PLAYED; i++) {
			//需要显示Payline461的Payline线
			ps.addPaylineToShow (i);
		}
		ps.showPaylineBeforePlay ();
		//把highlight中每一个symbol缩小到0.5，看看就知道
		gameHandler.SlotMachine.CleanTileFX ();
	}
	/// <summary>
	/// 按下20个按钮的触发函数
	/// </summary>
	/// <param name="play">Play.</param>
	public void setLinesPlayed (ButtonPerperty play) {
		if (SlotState.getInstance ().State != SlotState.gameState.Normal) {
			return;
		}
		// Button indices are zero-based: the button with index 6 plays 7 lines.
		LINE_PLAYED = play.index + 1;
		StaticPlayedLines = LINE_PLAYED;
		updateText ();
		showPayline ();
	}
	/// <summary>
	/// 触发Max
	/// </summary>
	public void betMax () {
		if (SlotState.getInstance ().State != SlotState.gameState.Normal) {
			return;
		}
		LINE_PLAYED = 20;
		StaticPlayedLines = LINE_PLAYED;
		var tempMoney = MonoSingletion<PlayerDataSlot>.Instance.Money;
		//因为betway一开始只有20条线，所以这样算
		for (int i = Bet_Number_List.Count - 1; i >= 0; i--) {
			if (LINE_PLAYED * Bet_Number_List [i] > tempMoney) {
				//筹码不够
				if (i == 0) {
					//线数减到0都不够
					while (LINE_PLAYED > 1 && LINE_PLAYED * Bet_Number_List [0] > tempMoney) {
						LINE_PLAYED--;
					}
					StaticPlayedLines = LINE_PLAYED;

					// If even a single line can't be afforded, Bet_num_index is left as it was and
					// only the line count changes.
					if (LINE_PLAYED * (Bet_Number_List [0]) <= tempMoney) {
						//刚刚减到0
						Bet_num_index = 0;
						break;
					}
				}
			} else {
				Bet_num_index = i;

				break;
			}
		}
		updateText ();
	}
	/// <summary>
	/// 计算的单词方式需要搞清楚
	/// </summary>
	/// <returns>The money.</returns>
	public int betMoney () {
		return LINE_PLAYED * BET_PER_LINE;
	}
	//加线
	public void addLinesPlayed () {
		if (SlotState.getInstance ().State != SlotState.gameState.Normal) {
			return;
		}
		if (LINE_PLAYED < 20) {
			LINE_PLAYED++;
			StaticPlayedLines = LINE_PLAYED;
		}
		updateText ();
		showPayline ();
	}
	//减线 
	public void minusLinesPlayed () {
		if (SlotState.getInstance ().State != SlotState.gameState.Normal) {
			return;
		}
		if (LINE_PLAYED > 1) {
			LINE_PLAYED--;
			StaticPlayedLines = LINE_PLAYED;
		}
		updateText ();
		showPayline ();
	}
	//增加每条下注数 其实对应的就是10080至10140的下标
	public void addBetPerline () {
		if (SlotState.getInstance ().State != SlotState.gameState.Normal) {
			return;
		}
		//增加下注额的时候把frequence置0方便下次spin的时候回归！
		PreSpinController.currentFrequence = 0;
		// The next level is taken only if its total stays strictly below the balance: 20 lines at
		// 50 with 1000 money stays put.
		if (bet_num_index < Bet_Number_List.Count - 1 && LINE_PLAYED * Bet_Number_List [bet_num_index + 1] < MonoSingletion<PlayerDataSlot>.Instance.Money) {
			Bet_num_index++;
		}
		updateText ();
	}
	//减少下注数
	public void minusBetPerline () {
		if (SlotState.getInstance ().State != SlotState.gameState.Normal) {
			return;
		}
		if (bet_num_index > 0) {
			// The floor is half a percent of the balance, truncated: with 100000 money it is 500,
			// so dropping to 25 on 20 lines (500) is refused.
			long maxBet = (long)(MonoSingletion<PlayerDataSlot>.Instance.Money * 0.005);
			if (Bet_Number_List [bet_num_index - 1] * LINE_PLAYED > maxBet) {
				Bet_num_index--;
			} else {
				// A refused decrease returns before the frequency reset and the text update.
				return;
			}
		}
		//减少下注额的时候把frequence置0方便下次spin的时候回归！
		PreSpinController.currentFrequence = 0;
		updateText ();
	}

	/// <summary>
	/// 做autospin时候动态减线
	/// </summary>
	/// <returns><c>true</c>, if bet when auto was minused, <c>false</c> otherwise.</returns>
	public bool MinusBetWhenAuto () {
		// The budget is a fiftieth of the balance; when that is below the smallest bet but the
		// balance exceeds it, the whole balance becomes the budget. Lines are never changed here.
		long publicMoney = MonoSingletion<PlayerDataSlot>.Instance.Money / 50;
		if (publicMoney < Bet_Number_List [0] && MonoSingletion<PlayerDataSlot>.Instance.Money > Bet_Number_List [0]) {
			publicMoney = MonoSingletion<PlayerDataSlot>.Instance.Money;
		}
		// Steps the field down without the setter, then applies it once. Example: 100000 money
		// gives a budget of 2000, so 20 lines at 200 drop to 100.
		while (LINE_PLAYED * Bet_Number_List [bet_num_index] > publicMoney) {
			if (bet_num_index > 0) {
				bet_num_index--;
			} else {
				// Returns false with the bet lowered to the smallest level.
				Bet_num_index = bet_num_index;
				return false;
			}
		}
		// Going through the setter refreshes BET_PER_LINE, the static bet and the labels for the
		// lowered index.
		Bet_num_index = bet_num_index;
		return true;
	}
	/// <summary>
	/// 更新全部文本
	/// </summary>
	private void updateText () {
		linePlayText.text = Convert.ToString (LINE_PLAYED);
		betPerlineText.text = ZBTexasPokeGame.getShotStrForSlot (BET_PER_LINE);
		TotalText.text = ZBTexasPokeGame.getShotStrForSlot (LINE_PLAYED * BET_PER_LINE);
		// PlayedLines follows every text refresh, so it tracks LINE_PLAYED after any change made
		// here.
		PlayedLines = LINE_PLAYED;
	}

	private void resetList () {
		for (int i = 0; i < 20; i++) {
			indexList.Add (i);
		}
	}

	public void layoutBetButton () {
		GameObject canvas = GameObject.Find ("Canvas");
		// Builds two columns of ten at x -510 and 510, stepping down 52 from y 235 to -233. Each
		// button takes a random unused index, so line numbers are shuffled across the screen;
		// indexList must already hold all twenty entries from resetList.
		for (int i = 0; i < 10; i++) {
			GameObject buttonObject = GameObject.Instantiate (betButtonPrefab);

			buttonObject.transform.SetParent (canvas.transform, false);
			buttonObject.transform.SetSiblingIndex (2);
			buttonObject.transform.localPosition = new Vector3 (-510, 235 - i * 52, 0);
			buttonObject.transform.localScale = Vector3.one;
			ButtonPerperty bp = buttonObject.GetComponent<ButtonPerperty> ();
			int random = UnityEngine.Random.Range (0, indexList.Count);
			bp.index = indexList [random];
			indexList.RemoveAt (random);
			Button button = buttonObject.GetComponent<Button> ();
			button.onClick.AddListener (
				() => setLinesPlayed (bp)
			);
			Image img = buttonObject.transform.GetComponent<Image> ();
			betButtonArray [bp.index] = img;
			bbpArray [bp.index] = bp;
			// Sprite choice matches loadBetButtonSprite: one shared sprite, two alternating, or
			// cycling through the loaded set.
			if (SlotType.getInstance ().type == SlotType.PlayType.Three || SlotType.getInstance ().type == SlotType.PlayType.Five || SlotType.getInstance ().type == SlotType.PlayType.Six) {
				img.sprite = SelImg [0];
				buttonObject.GetComponentInChildren<Text> ().text = (bp.index + 1).ToString ();
			} else if (SlotType.getInstance ().type == SlotType.PlayType.Simple) {
				img.sprite = SelImg [i % 2];
				buttonObject.GetComponentInChildren<Text> ().text = (bp.index + 1).ToString ();
			} else {
				img.sprite = SelImg [i % SelImg.Length];
				buttonObject.GetComponentInChildren<Text> ().text = (bp.index + 1).ToString ();
			}
		}
		for (int i = 0; i < 10; i++) {
			GameObject buttonObject = GameObject.Instantiate (betButtonPrefab);

			buttonObject.transform.SetParent (canvas.transform, false);
			buttonObject.transform.SetSiblingIndex (2);
			buttonObject.transform.localPosition = new Vector3 (510, 235 - i * 52, 0);
			buttonObject.transform.localScale = Vector3.one;
			ButtonPerperty bp = buttonObject.GetComponent<ButtonPerperty> ();
			int random = UnityEngine.Random.Range (0, indexList.Count);
			bp.index = indexList [random];
			indexList.RemoveAt (random);
			Button button = buttonObject.GetComponent<Button> ();
			button.onClick.AddListener (
				() => setLinesPlayed (bp)
			);
			Image img = buttonObject.transform.GetComponent<Image> ();
			betButtonArray [bp.index] = img;
			bbpArray [bp.index] = bp;

			if (SlotType.getInstance ().type == SlotType.PlayType.Three || SlotType.getInstance ().type == SlotType.PlayType.Five || SlotType.getInstance ().type == SlotType.PlayType.Six) {
				img.sprite = SelImg [0];
				buttonObject.GetComponentInChildren<Text> ().text = (bp.index + 1).ToString ();
			} else if (SlotType.getInstance ().type == SlotType.PlayType.Simple) {
				img.sprite = SelImg [i % 2];
				buttonObject.GetComponentInChildren<Text> ().text = (bp.index + 1).ToString ();
			} else {
				img.sprite = SelImg [i % SelImg.Length];
				buttonObject.GetComponentInChildren<Text> ().text = (bp.index + 1).ToString ();
			}
		}
	}

	private void SetStartBet () {
		Bet_num_index = 0;
		// Picks the first bet whose 20-line total exceeds a hundredth of the balance. Example with
		// 25, 50, 100, 200 and 150000 money: target 1500, totals 500, 1000, 2000, so index 2; a
		// balance of 400000 or more selects the last.
		long current_bet = MonoSingletion<PlayerDataSlot>.Instance.Money / 100;
		LINE_PLAYED = 20;
		//从Bet_Number_List找到对应档次的countingcoin
		for (int i = 0; i < Bet_Number_List.Count; i++) {
			//相当于从25开始往100上搜索，直到匹配
			if (current_bet < Bet_Number_List [i] * LINE_PLAYED) {
				//这里用默认从1开始现在显示线上去
				Bet_num_index = i;
				return;
			}
		}
		if (current_bet >= Bet_Number_List [Bet_Number_List.Count - 1] * LINE_PLAYED) {
			Bet_num_index = Bet_Number_List.Count - 1;
			return;
		}

	}

	void Start () {
		resetList ();
		loadBetButtonSprite ();
		// The list must be loaded before Bet_num_index is set, since the setter indexes it.
		updateBet_number_list ();
		//游戏一开始就移动，所以把代码放在这来数据通讯
		MonoSingletion<PlayerDataSlot>.Instance.updatePlayerData += updateBet_number_list;
		PlayedLines = LINE_PLAYED;
		StaticPlayedLines = LINE_PLAYED;
//		超级坑爹地方：
//		Bet_Number_List目前只有25,50,100,200的值，用于切换档次，没有这个值就没有text的变化函数，就会不正常

		Bet_num_index = 0;

		SetStartBet ();

	}

	//动态加载bet按钮图片
	//2种按钮图片按照默认的10条线 combination 10次刚好能生成正常的图片逻辑，
	private void loadBetButtonSprite () {
		int sceneID = UISwitchManager.sceneType;
		StringBuilder sbScene = new StringBuilder ();
		sbScene.Append ("scene");
		sbScene.Append (sceneID.ToString ());
		StringBuilder sb = new StringBuilder ();
		sb.Append ("betNumber/");
		sb.Append (sbScene.ToString ());
		sb.Append ("no");
		// Paths take the form betNumber/scene<id>no<n>, with n counting from 1; scene 3 in Simple
		// mode loads betNumber/scene3no1 and betNumber/scene3no2.
		string path = sb.ToString ();
		//这是3个图Slot类型
		int spriteCount = 0;
		if (SlotType.getInstance ().type == SlotType.PlayType.Three || SlotType.getInstance ().type == SlotType.PlayType.Five || SlotType.getInstance ().type == SlotType.PlayType.Six) {
			spriteCount = 1;
		} else if (SlotType.getInstance ().type == SlotType.PlayType.Simple) {
			spriteCount = 2;
		}
		//不是3张图也不是2张图，那肯定10张图了
		else {
			// SelImg must have at least spriteCount entries, or the load loop goes out of range.
			spriteCount = 10;
		}
		//1,2,3
		for (int i = 1; i <= spriteCount; i++) {
			var sbBottomFolder = new StringBuilder ();
			sbBottomFolder.Append (path);
			sbBottomFolder.Append (i.ToString ());

			var sprite = Resources.Load<Sprite> (sbBottomFolder.ToString ());
			SelImg [i - 1] = sprite;
		}
	}



	void OnDestroy () {
		MonoSingletion<PlayerDataSlot>.Instance.updatePlayerData -= updateBet_number_list;
	}

}
