using System;
using System.Xml.Linq;
using UnityEngine;

/// <summary>
/// One daily or weekly task, read from TaskManager's task XML: a Task element with attributes id
/// and name, holding one TaskCondition (id, target) and one TaskReward (id, amount). The condition
/// id is the goal name that checkDailyGoals sends, e.g. "Win" or "Daily bet". A target or amount is
/// a number, one of TaskManager's dailyBet, dailyWin or dailySNG, or a factor times one of them,
/// e.g. "10*dailyWin".
/// </summary>
public class Task {
	public string taskID;
	public string taskName;

	private TaskCondition condition;
	private TaskReward reward;

	/// <summary>
	/// Set once the reward has been collected; a collected task counts no further progress.
	/// </summary>
	private bool isFinish;

	public Task(string taskID){
		this.taskID = taskID;

		XElement taskElement = null;
		foreach (XElement element in TaskManager.Instance.rootElement.Elements("Task")) {
			if ((string)element.Attribute("id") == taskID) {
				taskElement = element;
				break;
			}
		}
		// An ID missing from the XML throws here.
		taskName = taskElement.Attribute("name").Value;

		XElement conditionElement = taskElement.Element("TaskCondition");
		condition = new TaskCondition(conditionElement.Attribute("id").Value, 0, getAmount(conditionElement.Attribute("target").Value));

		XElement rewardElement = taskElement.Element("TaskReward");
		reward = new TaskReward(rewardElement.Attribute("id").Value, getAmount(rewardElement.Attribute("amount").Value));
	}

	/// <summary>
	/// Turns a target or amount from the XML into chips, e.g. "0.1*dailyWin" with dailyWin 700,000
	/// gives 70,000.
	/// </summary>
	private static int getAmount(string text){
		double factor = 1;
		string name = text.Trim();
		int star = name.IndexOf('*');
		if (star >= 0) {
			factor = double.Parse(name.Substring(0, star), System.Globalization.CultureInfo.InvariantCulture);
			name = name.Substring(star + 1).Trim();
		}

		double value;
		switch (name) {
		case "dailyBet":
			value = TaskManager.Instance.dailyBet;
			break;
		case "dailyWin":
			value = TaskManager.Instance.dailyWin;
			break;
		case "dailySNG":
			value = TaskManager.Instance.dailySNG;
			break;
		default:
			value = double.Parse(name, System.Globalization.CultureInfo.InvariantCulture);
			break;
		}
		return (int)Math.Min(factor * value, int.MaxValue);
	}

	/// <summary>
	/// Takes over saved progress, target, reward and state, e.g. the weekly task's.
	/// </summary>
	public void updateWithTaskInfo(TaskInfo ti){
		taskName = ti.taskName;
		condition.nowAmount = ti.nowAmount;
		condition.targetAmount = ti.targetAmount;
		condition.isFinish = ti.nowAmount >= ti.targetAmount;
		reward.amount = ti.rewardChips;
		isFinish = ti.isFinish;
	}

	public void setIsFinish(bool finish){
		isFinish = finish;
	}

	/// <summary>
	/// Adds the event's amount when it names this task's condition, and tells TaskManager so the
	/// task list shows the new progress. Progress may pass the target.
	/// </summary>
	public void Check(TaskEventArgs e){
		if (isFinish || e.id != condition.id) {
			return;
		}
		condition.nowAmount = (int)Math.Min((long)condition.nowAmount + e.amount, int.MaxValue);
		condition.isFinish = condition.nowAmount >= condition.targetAmount;

		TaskEventArgs args = new TaskEventArgs();
		args.taskID = taskID;
		args.id = condition.id;
		args.amount = condition.nowAmount;
		TaskManager.Instance.updateTaskInfos(args);
	}

	public int getTargetAmount(){
		return condition.targetAmount;
	}

	public int getNowAmount(){
		return condition.nowAmount;
	}

	public int getRewardChips(){
		return reward.amount;
	}

	public bool getIsFinish(){
		return isFinish;
	}
}
