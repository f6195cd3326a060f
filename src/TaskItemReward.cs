/*
 * Holds the UI text fields that show a reward's id and amount.
 */
using UnityEngine;
using UnityEngine.UI;

public class TaskItemReward : MonoBehaviour {
	
	public Text id;
	public Text amount;
}
