/*
 * Holds the UI text fields that show a task's id, current amount and target amount.
 */
using UnityEngine;
using UnityEngine.UI;

public class TaskItemProcess : MonoBehaviour {

	public Text id;
	public Text now;
	public Text target;
}
