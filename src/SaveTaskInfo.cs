/*
 * Serializable container for a list of TaskInfo records, so the whole list can be serialized as
 * one object.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class SaveTaskInfo {
	public List<TaskInfo> taskInfos;	//存储任务数据
}
