/*
 * Event data for MesManager.Check: a task ID, a condition id and the amount reached.
 */
using UnityEngine;
using System;
//可以传递数据到MesManager的类
public class TaskEventArgs : EventArgs {
	public string taskID;	//传递当前的taskID到MesManager
	public string id;		//传递条件类的的taskId来找到对应的任务数据
	public int amount;		//传递执行完动作后得到的值

	public TaskEventArgs () {
	}
}
