/*
 * Shows one task row with its name, progress, reward and a claim button. The button's sprite and
 * interactivity follow three states: in progress, claimable and claimed. setupWithTaskInfo can be
 * called again with fresh TaskInfo. It remembers the previous progress to decide whether a
 * progress bubble is due, which callers read through shouldShowBubble.
 */
using UnityEngine;
using UnityEngine.UI;
using ZBTexasPoker;
using Language;

public class TaskItemPanel : MonoBehaviour
{
	public Text taskName;
	public Text taskAmount;
	public Text rewardAmount;
	public Button rewardBtn;
	[HideInInspector]
	public int rewardChips;

	private string taskID;
	private bool isFinish;
	private bool isComplete;
	
	public Sprite completeBtnImage;
	public Sprite notCompleteBtnImage;
	public Sprite finishBtnImage;

	/// <summary>
	/// -1 marks that no setup has run yet, so the first setup never raises the bubble.
	/// </summary>
	private int lastAmount = -1;
	private void Start ()
	{
	}

	private bool showBubble;
	public void setupWithTaskInfo(TaskInfo ti)
	{
		taskID = ti.taskID;
		isFinish = ti.isFinish;
		taskName.text = ti.taskName;
		if (ti.taskID == "Task18")
		{
			// For example, with dayInWeek 2 the name shows as "name(3/7)".
			taskName.text = string.Format("{0}({1}/7)", ti.taskName, TaskManager.Instance.dayInWeek + 1);
		}
		taskAmount.text = string.Format ("{0}/{1}", ZBTexasPokeGame.getLongStrForChips (ti.nowAmount), ZBTexasPokeGame.getLongStrForChips (ti.targetAmount));
		if (ti.nowAmount >= ti.targetAmount)
		{
			// Progress is clamped for display, so 12 of a 10 target shows as 10/10.
			taskAmount.text = string.Format ("{0}/{1}", ZBTexasPokeGame.getLongStrForChips (ti.targetAmount), ZBTexasPokeGame.getLongStrForChips (ti.targetAmount));
		}
		rewardAmount.text = "$" + ZBTexasPokeGame.getShotStrForChips (ti.rewardChips);
		if (ti.nowAmount >= ti.targetAmount)
		{
			isComplete = true;
			rewardBtn.interactable = true;
			rewardBtn.GetComponent<Image> ().sprite = completeBtnImage;
		}
		else
		{
			isComplete = false;
			rewardBtn.interactable = false;
			rewardBtn.GetComponent<Image> ().sprite = notCompleteBtnImage;
		}
		// Applied after the complete/incomplete branch so the claimed sprite and the empty reward
		// text win.
		if (isFinish)
		{
			setFinish();
		}
		// The bubble shows only when progress rose since the last setup, the reward is unclaimed
		// and progress has not passed the target.
		if (ti.nowAmount > lastAmount && lastAmount != -1 && !isFinish && ti.nowAmount <= ti.targetAmount)
		{
			showBubble = true;
		}
		else
		{
			showBubble = false;
		}
		lastAmount = ti.nowAmount;
		rewardChips = ti.rewardChips;
	}

	public bool shouldShowBubble()
	{
		return showBubble;
	}

	public void setFinish()
	{
		isFinish = true;
		rewardBtn.interactable = false;
		rewardBtn.GetComponent<Image> ().sprite = finishBtnImage;
		rewardAmount.text = string.Empty;
	}

	public bool hasRewardToGet()
	{
		return isComplete && !isFinish;
	}

	public bool getFinish()
	{
		// True for both claimable and claimed tasks.
		return isComplete || isFinish;
	}
}
