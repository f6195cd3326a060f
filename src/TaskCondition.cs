/*
 * Holds one task condition's id with its current and target amounts; the constructor leaves
 * isFinish false.
 */
using UnityEngine;

public class TaskCondition {
	public string id;
	public int nowAmount;
	public int targetAmount;
	public bool isFinish;

	//构造方法
	public TaskCondition(string id, int nowAmount, int targetAmount){
		this.id = id;
		this.nowAmount = nowAmount;
		this.targetAmount = targetAmount;
	}

}
