using UnityEngine;

/// <summary>
/// Serializable so it can be stored in SaveTaskInfo's taskInfos list.
/// </summary>
[System.Serializable]
public class TaskInfo {
	public string taskID;	//存储任务的ID
	public string taskName;	//存储任务的名称
	public int targetAmount;//存储任务完成状态值
	public int nowAmount;	//存储任务当前状态值
	public int rewardChips; //存储任务完成的奖励
	public bool isFinish;	//存储任务时候完成
}
