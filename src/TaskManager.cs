/*
 * Builds the player's task set and tracks its progress. The localized task XML is loaded at start,
 * and CheckTask is subscribed to MesManager's check event. setTasks works out the daily limits
 * from the player's money, then restores or resets the weekly task from PlayerPrefs. After that it
 * either creates a fresh daily set or restores the progress saved today. Tasks are kept in a
 * dictionary keyed by ID, plus an order list that fixes their display order. getTaskInfos turns
 * them into TaskInfo snapshots and writes them back to PlayerPrefs.
 */
using System;
using System.Xml;
using System.IO;
using System.Xml.Linq;
using System.Collections.Generic;
using Language;
using UnityEngine;


#pragma warning disable 414

public class TaskManager : MonoSingletion<TaskManager> {

	private static string saveTaskInfoString = "saveTaskInfos";
	private static string saveTaskInfoDateString = "saveTaskInfoDate";
	private static string weekTaskString = "weekTaskString";
	private static string weekTaskDateString = "weekTaskDateString";
	/// <summary>
	/// Seconds in one day, used both to count days into the week and for the seven-day weekly
	/// reset.
	/// </summary>
	private static long aDaySeconds = 86400L;

	public XElement rootElement;

	/// <summary>
	/// 任務字典
	/// </summary>
	public Dictionary<string,Task> dictionary = new Dictionary<string, Task>();

	/// <summary>
	/// 任務的排列
	/// </summary>
	private List<string> taskOrderList = new List<string>();



	/// <summary>
	/// 每日上限SNG、玩家每日可玩SNG場次上限、每日籌碼上限
	/// </summary>
	public long dailySNG;
	/// <summary>
	/// 每日下注上限
	/// </summary>
	public long dailyBet;

	/// <summary>
	/// 每日贏得上限
	/// </summary>
	public long dailyWin;

	/// <summary>
	/// 購 
	/// </summary>
	private bool showBuyChipTask;

	private TaskInfo weekTaskInfo;

	public int dayInWeek;

	public event EventHandler<TaskEventArgs> getEvent;
	public event EventHandler<TaskEventArgs> finishEvent;
	public event EventHandler<TaskEventArgs> rewardEvent;
	public event EventHandler<TaskEventArgs> cancelEvent;
	public event EventHandler<TaskEventArgs> updateEvent;


	void Start () {
		MesManager.Instance.checkEvent += CheckTask;
		// Expects a TextAsset at Resources/<language name>/Task; if none loads, data is null and
		// setRootElement throws at data.text.
		setRootElement ();
	}




	private void setRootElement(){
		//target type
		string languageName = LanguageService.Instance.Language.Name;

		//load localiztion
		TextAsset data = Resources.Load<TextAsset>(languageName + "/Task");
		XmlReader reader = XmlReader.Create(new StringReader(data.text));
		rootElement = XElement.Load(reader);

	}





	/// <summary>
	/// 設定使用者金額上限
	/// </summary>

	public void setDailyTarget(long money){
		
		//普通對戰預設上限
		long userSNGDailyMaxBet = (long)(money * 0.5f);

		long[] sngBets = SNGTableEditor.getSNGBETS ();

		//顯示的籌碼小於購的設定 給購任務
		int showBuyChipsTask50kValue = 50000;

		//小於最小值就會給歸零值 所以給一個高一點的給任務
		//5000000 為賽事裡面的最高額度
		int buyChips50kTaskRewardRangeMax = 5000000;

		// The check uses half of the player's money, so any player with less than 100,000 gets the
		// buy-chips task.
		if(userSNGDailyMaxBet < showBuyChipsTask50kValue){
			showBuyChipTask = true;
		}else{
			showBuyChipTask = false;
		}

		dailySNG = sngBets [0];
		// Keeps the last entry, in array order, that is below half the money and at most
		// 5,000,000. If no entry matches, the value stays sngBets[0].
		for (int i = 0; i < sngBets.Length; i++) {
			if (userSNGDailyMaxBet > sngBets [i] && sngBets [i] <= buyChips50kTaskRewardRangeMax) {
				dailySNG = sngBets [i];
			}
		}






		dailyWin = showBuyChipsTask50kValue;
		//每日上限和每日贏得上限相等
		long level = 1;
		long tempMoney = money;

		// Rounds money down to its leading digit times a power of ten. For 1,234,567 this gives 1
		// × 1,000,000; for 99,999 it gives 9 × 10,000 = 90,000. The result is then clamped to the
		// range 50,000 to 5,000,000.
		while (tempMoney > 10) {
			tempMoney /= 10;
			level *= 10;
		}

		dailyWin = tempMoney * level;

		// 過大時
		if (dailyWin > buyChips50kTaskRewardRangeMax){
			dailyWin = buyChips50kTaskRewardRangeMax;
		}

		if(dailyWin < showBuyChipsTask50kValue){
			dailyWin = showBuyChipsTask50kValue;
		}

		// 設定到下注上級當中
		dailyBet = dailyWin;
	
	}

	/// <summary>
	/// 檢查周任務是否需要重置
	/// </summary>
	public void checkResetWeeklyTarget(){
		// The default "0" marks a first run. The saved date is rewritten only on reset, so the
		// week counts from the last reset.
		long nowTicks = System.DateTime.Now.Ticks;
		string savedTicksString = PlayerPrefs.GetString (weekTaskDateString, "0");
		long savedTicks = long.Parse (savedTicksString);
		long passedSeconds = (nowTicks - savedTicks) / TimeSpan.TicksPerSecond;

		if (savedTicks == 0L || passedSeconds >= aDaySeconds * 7L) {
			weekTaskInfo = new TaskInfo ();
			weekTaskInfo.taskID = "TaskWeek";
			weekTaskInfo.taskName = "Weekly win";
			// Both values come from dailyWin, so setDailyTarget must run first. For example, a
			// dailyWin of 1,000,000 gives a target of 10,000,000 and a reward of 2,000,000.
			weekTaskInfo.targetAmount = (int)dailyWin * 10;
			weekTaskInfo.nowAmount = 0;
			weekTaskInfo.rewardChips = (int)dailyWin * 2;
			weekTaskInfo.isFinish = false;

			string weekData = JsonUtility.ToJson (weekTaskInfo);
			PlayerPrefs.SetString (weekTaskString, weekData);
			PlayerPrefs.SetString (weekTaskDateString, nowTicks.ToString ());
			dayInWeek = 0;
		} else {
			// Counts whole days since the reset; for example, 200,000 seconds gives 2, which is
			// logged as day 3.
			dayInWeek = (int)(passedSeconds / aDaySeconds);
			Debug.LogError (string.Format ("第{0}天", dayInWeek + 1));

			string weekData = PlayerPrefs.GetString (weekTaskString);
			weekTaskInfo = JsonUtility.FromJson<TaskInfo> (weekData);
			Debug.LogError ("读取到的data :" + weekData);
		}
	}

	/// <summary>
	/// 設定任務
	/// </summary>
	/// <param name="money">玩家金額</param>
	public void setTasks(long money){

		// Order matters: the weekly task reads dailyWin, and GetTask("Task18") reads weekTaskInfo.
		setDailyTarget (money);

		checkResetWeeklyTarget ();

		string todayString = PlayerPrefs.GetString (saveTaskInfoDateString, string.Empty);
		string itemsString = PlayerPrefs.GetString (saveTaskInfoString, string.Empty);

		// The "d" format gives the current culture's short date. A new day is detected only by
		// this string differing from the saved one.
		string datetime = System.DateTime.Now.ToString ("d");

		Debug.LogError ((itemsString));

		if (todayString != datetime || itemsString == string.Empty) {
			//todayString 是空的 代表非同一天 或 是第一次遊玩
			setRandomTasks ();
		} else {
			//還是當天
			loadTaskInfos ();
		}
	}

	/// <summary>
	///隨機任務
	/// </summary>
	public void setRandomTasks(){
		Debug.LogError ("setRandomTasks");

		#region setTaskArray

		//不到5萬顯示購買籌 任務
		if (showBuyChipTask) {
			// GetTask skips IDs already in the dictionary, so tasks already held keep their state.
			GetTask ("Task7");
		} else {
			GetTask ("Task15");
		}

		GetTask ("Task16");
		GetTask ("Task17");
		GetTask ("Task18");
		#endregion

		// Called here so that the new set is saved together with today's date.
		getTaskInfos ();
	}



	public void GetTask(string taskID){
		
		if(dictionary.ContainsKey(taskID) == false){

			Task t = new Task(taskID);
			if (taskID == "Task18") {
				Debug.LogError ("GetTask 18");
				// The weekly task takes its stored weekly progress instead of starting from zero.
				t.updateWithTaskInfo (weekTaskInfo);
			}
			dictionary.Add(taskID,t);
			taskOrderList.Add (taskID);
		}

	}


	public void updateTaskInfos(TaskEventArgs e){
		if(updateEvent != null){
			updateEvent(this,e);
		}
	}


	public void FinishTask(int idx){
		// idx indexes taskOrderList, so it follows the order in which tasks were added.
		Task t =  dictionary[taskOrderList[idx]];
		t.setIsFinish (true);

		getTaskInfos ();
	}


	public void CancelTask(TaskEventArgs e){
		if (dictionary.ContainsKey (e.taskID)) {
			cancelEvent (this, e);
			// Only the dictionary entry is removed. getTaskInfos skips IDs in the order list that
			// no longer have an entry.
			dictionary.Remove (e.taskID);
		}


	}


	/// <summary>
	/// 檢查任務是否符合條件 並且減少任務次數
	/// </summary>
	/// <param name="sender">Sender.</param>
	/// <param name="e">TaskEventArgs</param>
	public void CheckTask (object sender, TaskEventArgs e) {

		#region check tasks
		foreach(KeyValuePair<string,Task> kvp in dictionary){			
			kvp.Value.Check(e);
		}
		#endregion
	}


	/// <summary>
	/// Gets the task info for UI 
	/// </summary>
	/// <returns>The task infos.</returns>
	public List<TaskInfo> getTaskInfos(){
		List<TaskInfo>  taskInfos =new List<TaskInfo> ();

		for(int i = 0; i < taskOrderList.Count;i++){
			if (dictionary.ContainsKey (taskOrderList [i])) {
				Task t = dictionary [taskOrderList [i]];
				TaskInfo ti = new TaskInfo ();
				ti.taskID = t.taskID;
				ti.taskName = t.taskName;
				ti.targetAmount = t.getTargetAmount ();
				ti.nowAmount = t.getNowAmount ();
				ti.rewardChips = t.getRewardChips ();
				ti.isFinish = t.getIsFinish () ;
				taskInfos.Add (ti); 

				if (t.taskID == "Task18") {
					string weekData = JsonUtility.ToJson (ti);
					// Writes the weekly task's snapshot separately, so its progress survives the
					// daily reset.
					PlayerPrefs.SetString (weekTaskString, weekData);
				}
			}
		}
		saveTaskInfos(taskInfos);
		return taskInfos;
	}

	/// <summary>
	/// Saves the task infos.
	/// </summary>
	/// <param name="taskInfos">Task infos.</param>
	public void saveTaskInfos(List<TaskInfo> taskInfos){



		string data = JsonUtility.ToJson  (new SaveTaskInfo(){taskInfos = taskInfos});

		string datetime = System.DateTime.Now.ToString ("d");

		PlayerPrefs.SetString (saveTaskInfoString,data);
		PlayerPrefs.SetString (saveTaskInfoDateString, datetime);

	}

	/// <summary>
	/// Loads the task infos.
	/// </summary>
	public void loadTaskInfos(){
		string data = PlayerPrefs.GetString (saveTaskInfoString, string.Empty);
		SaveTaskInfo set = JsonUtility.FromJson<SaveTaskInfo>(data);
		Debug.LogError ("loadTaskInfos : " + data);


		// Each task is first recreated from its ID and then given its saved progress.
		for(int i = 0;i < set.taskInfos.Count; i++){
			GetTask (set.taskInfos [i].taskID);
			updateTask (set.taskInfos [i]);
		}

		// When the save holds exactly three entries, Task18 is added with its progress taken from
		// weekTaskInfo.
		if (set.taskInfos.Count == 3) {
			Debug.LogError ("设置周任务");
			GetTask ("Task18");
		}

	}

	public void updateTask(TaskInfo ti){
		// Saved entries whose ID is not in the dictionary are ignored.
		if (dictionary.ContainsKey(ti.taskID)) {
			Task t = dictionary [ti.taskID];
	
			t.updateWithTaskInfo (ti);
		}
	}

    public static int maxRewardChips = 10000000;
}
