using Language;
using UnityEngine;
using DG.Tweening;
using Service;

/// <summary>
/// 獎勵
/// </summary>
public class TaskReward{

	/// <summary>
	/// Pairs a reward identifier with its chip amount, both stored as given.
	/// </summary>
	public string id;
	public int amount;

	/// <summary>
	/// 獎勵
	/// </summary>
	/// <param name="id">Identifier.</param>
	/// <param name="amount">Amount.</param>
	public TaskReward(string id,int amount){
		this.id = id;
		this.amount = amount;
	}
}
