/*
 * Relays task events: Check raises checkEvent with this manager as sender.
 */
using UnityEngine;
using System;

//消息管理中心 单利
public class MesManager : MonoSingletion<MesManager>{
    public event EventHandler<TaskEventArgs> checkEvent;	//任务回呼事件

	//执行事件
	public void Check(TaskEventArgs e){
        checkEvent (this, e);
    }
}
