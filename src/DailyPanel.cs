/*
 * Drives a task panel with four task rows, a treasure-box button that glows when anything can be
 * claimed, a timed chip reward, a progress bubble and a daily/weekly tab switch. Start subscribes
 * to TaskManager's updateEvent, which OnDestroy removes, creates the glow tween paused, loads the
 * saved countdown, and starts a once-per-second countDown coroutine. Task data flows from
 * TaskManager.getTaskInfos into setupTaskInfo, which fills the rows and then calls
 * checkHasRewardToGet; when nothing is claimable, that method calls checkShowBubble. timespan is
 * shared across these methods: a value of zero or more is seconds left, and -1 marks the timed
 * reward as claimable.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Language;
using ZBTexasPoker;

public class DailyPanel : MonoBehaviour {

    /// <summary>
    /// Both arrays are indexed by currentRewardIdx, which is always clamped to 0-5 so the last slot
    /// repeats; slot 0 counts 300 seconds, shown as 05:00, and then pays 1000 chips.
    /// </summary>
    private static int[] TIMES = {300, 420, 540, 660, 780, 900};
    private static int[] REWARDS = {1000, 2000, 3000, 4000, 5000, 5000};

    // 每日
    public TaskItemPanel taskItem1;
    public TaskItemPanel taskItem2;
    public TaskItemPanel taskItem3;
    public TaskItemPanel taskItem4;
    public GameObject image2;
    public GameObject image3;

    // 底部宝箱切换按钮
    public Button toggleBtn;
    public Image lightImg;
    public Sprite boxNormalImg;
    public Sprite boxGoldImg;
    /// <summary>
    /// The glow rotation tween is created once in Start and afterwards only paused or played.
    /// </summary>
    private Tweener myTweener;

    // 倒计时
    private List<TaskInfo> taskInfos;
    public Text countingText;
    public Button countingBtn;
    public Sprite completeBtnImage;
    public Sprite notCompleteBtnImage;
    public Text countingBtnText;
    /// <summary>
    /// Seconds left on the countdown; a negative value means the timed reward is ready.
    /// </summary>
    private int timespan;
    private int currentRewardIdx;


    // 气泡
    public ChatBubble bubble;

    public RectTransform trans;

    // 每日任务/周任务
    public Toggle dailyToggle;
    public Toggle weeklyToggle;
    public GameObject dailyNormalText;
    public GameObject dailySelectedText;
    public GameObject weeklyNormalText;
    public GameObject weeklySelectedText;

    void Start(){
        TaskManager.Instance.updateEvent += updateTaskInfo;

        // 设置宝箱gif的动画
        myTweener = lightImg.transform.DORotate(new Vector3(0, 0, 360), 5f, RotateMode.FastBeyond360).SetLoops(-1, LoopType.Incremental).SetEase(Ease.Linear);
        // With loops set to -1 the tween repeats forever, and Incremental keeps adding 360 degrees
        // instead of snapping back; it stays paused until checkHasRewardToGet plays it.
        myTweener.Pause();

        loadTimespanAndRewardIdx();
        StartCoroutine(this.countDown());


        // The countdown is loaded before this point because setupTaskInfo ends in
        // checkHasRewardToGet, which reads timespan.
        this.taskInfos = TaskManager.Instance.getTaskInfos();
        this.setupTaskInfo();
    }

    private void loadTimespanAndRewardIdx(){
        this.timespan = ZBTexasPokeGame.getInstance().getTimespan();
        this.currentRewardIdx = ZBTexasPokeGame.getInstance().getCurrentRewardIdx();
        // The stored index is clamped so it cannot step past the last array slot.
        if (currentRewardIdx > 5) {
            currentRewardIdx = 5;
        }
        // A stored zero is treated as no countdown in progress and restarts the full length for
        // the current slot.
        if (this.timespan == 0){
            this.timespan = DailyPanel.TIMES[this.currentRewardIdx];
        }

        this.disableCountingBtn();
        // A negative stored value means the reward was already due, so the button opens right
        // away.
        if (this.timespan < 0){
            this.countingText.text = "00:00";
            this.enableCountingBtn();
        }

        this.updateCountingBtnText();
    }

    public void OnDestroy(){
        TaskManager.Instance.updateEvent -= updateTaskInfo;
    }


    void OnEnable(){

    }

    // 更新任务
    public void updateTaskInfo(object sender, TaskEventArgs e){
        this.taskInfos = TaskManager.Instance.getTaskInfos();
        this.setupTaskInfo();
    }

    // 实际设置每个任务项
    public void setupTaskInfo(){
        // Row N shows task info N-1, so getTaskInfos must return at least four entries.
        taskItem1.setupWithTaskInfo(this.taskInfos[0]);
        taskItem2.setupWithTaskInfo(this.taskInfos[1]);
        taskItem3.setupWithTaskInfo(this.taskInfos[2]);
        taskItem4.setupWithTaskInfo(this.taskInfos[3]);

        // 检查奖励是否可以领取
        this.checkHasRewardToGet();
    }


    // 检查是否显示任务项气泡
    public void checkShowBubble(){
        // 当面板显示的时候判断此方法会卡 这里先这样修改
        if (trans.anchoredPosition.x > 0f){
            // When trans has a positive x, the method returns before touching the bubble and
            // before starting the hide timer.
            Debug.LogError("显示面板的时候不显示气泡");
            return;
        }

        // Only the first row, checked in order 1 to 4, whose shouldShowBubble is true gets the
        // bubble; its text is the task name, then current/target chips on a second line.
        if (this.taskItem1.shouldShowBubble()){
            this.bubble.gameObject.SetActive(true);
            string msg = $"{this.taskInfos[0].taskName}\n{ZBTexasPokeGame.getLongStrForChips(this.taskInfos[0].nowAmount)}/{ZBTexasPokeGame.getLongStrForChips(this.taskInfos[0].targetAmount)}" ;
            this.bubble.setTextAndAjust(msg);
        }else if (this.taskItem2.shouldShowBubble()){
            this.bubble.gameObject.SetActive(true);
            string msg = $"{this.taskInfos[1].taskName}\n{ZBTexasPokeGame.getLongStrForChips(this.taskInfos[1].nowAmount)}/{ZBTexasPokeGame.getLongStrForChips(this.taskInfos[1].targetAmount)}" ;
            this.bubble.setTextAndAjust(msg);
        }else if (this.taskItem3.shouldShowBubble()){
            this.bubble.gameObject.SetActive(true);
            string msg = $"{this.taskInfos[2].taskName}\n{ZBTexasPokeGame.getLongStrForChips(this.taskInfos[2].nowAmount)}/{ZBTexasPokeGame.getLongStrForChips(this.taskInfos[2].targetAmount)}" ;
            this.bubble.setTextAndAjust(msg);
        }else if (this.taskItem4.shouldShowBubble()){
            this.bubble.gameObject.SetActive(true);
            string msg = $"{this.taskInfos[3].taskName}\n{ZBTexasPokeGame.getLongStrForChips(this.taskInfos[3].nowAmount)}/{ZBTexasPokeGame.getLongStrForChips(this.taskInfos[3].targetAmount)}" ;
            this.bubble.setTextAndAjust(msg);
        }else{
            this.bubble.gameObject.SetActive(false);
        }

        // 指定时间后消失
        StartCoroutine(delayHideBubble());
    }

    // 指定时间后消失
    private IEnumerator delayHideBubble(){
        // Every checkShowBubble call that gets past the position check starts its own timer, which
        // hides the bubble 3.5 seconds later if it is still active.
        yield return new WaitForSeconds(3.5f);
        if (this.bubble.gameObject.activeSelf){
            this.bubble.gameObject.SetActive(false);
        }
    }

    public void hideBubble(){
        if (this.bubble.gameObject.activeSelf){
            this.bubble.gameObject.SetActive(false);
        }
    }

    // 检查宝箱是否有任务可领取 有 则加光圈
    public void checkHasRewardToGet(){
        // A claimable timed reward (timespan exactly -1) lights the box just as a claimable task
        // does.
        if (this.taskItem1.hasRewardToGet() 
            || this.taskItem2.hasRewardToGet()
            || this.taskItem3.hasRewardToGet()
            || this.taskItem4.hasRewardToGet()
            || this.timespan == -1
        ){
            this.lightImg.canvasRenderer.SetAlpha(1);

            // 光圈转动
            this.myTweener.Play();
            // 切换图片为金色宝箱
            this.toggleBtn.GetComponent<Image>().sprite = this.boxGoldImg;
        }else{
            // The bubble is checked only in this nothing-to-claim branch, so it never appears
            // while the box is glowing.
            this.lightImg.canvasRenderer.SetAlpha(0);

            // 光圈暂停
            this.myTweener.Pause();
            // 切换图片为普通宝箱
            this.toggleBtn.GetComponent<Image>().sprite = this.boxNormalImg;

            // 回来主动检查一次气泡
            this.checkShowBubble();
        }
    }



    // 领取任务奖励 idx为任务索引
    // 比如从每日第一个任务领取奖励 idx = 1
    public void getReward(int idx){
        ZBTexasPokeGame.getInstance().getSoundManager().playButtonHitSound();
        int reward = 0;

        // idx is 1-based and maps to TaskManager task idx-1; any other value finishes nothing and
        // leaves reward at 0, so no money is sent, though the statistics event is still logged.
        switch(idx){
            case 1:
                TaskManager.Instance.FinishTask(0);
                this.taskItem1.setFinish();
                reward = this.taskItem1.rewardChips;
                break;
            case 2:
                TaskManager.Instance.FinishTask(1);
                this.taskItem2.setFinish();
                reward = this.taskItem2.rewardChips;

                break;
            case 3:
                TaskManager.Instance.FinishTask(2);
                this.taskItem3.setFinish();
                reward = this.taskItem3.rewardChips;
                break;
            case 4:
                TaskManager.Instance.FinishTask(3);
                this.taskItem4.setFinish();
                reward = this.taskItem4.rewardChips;

                break;
        }

        if (reward > 0) {
            // The payout is capped at TaskManager.maxRewardChips before it is sent.
            reward = reward > TaskManager.maxRewardChips ? TaskManager.maxRewardChips: reward;
            ZBTexasPokeGame.getInstance().sendUpdateMoney(reward, ZBTexasPokeGame.TYPE_REWARD);
        }

        this.checkHasRewardToGet();

        // flurry统计
        ZBTexasPokeGame.getInstance().flurryLogEvent(string.Format("finish_task_{0}", idx));
    }

    // 领取倒计时奖励
    /// ================================================   
    /// 倒计时        
    /// ================================================
    public void getCountDownReward(){
        this.disableCountingBtn();
        if (this.currentRewardIdx > 5){
            this.currentRewardIdx = 5;
        }
        // The current slot is paid before advancing, e.g. slot 0 pays 1000, then slot 1 restarts
        // the countdown at 420 seconds with the button showing 2000; slot 5 pays 5000 and stays at
        // slot 5 with 900 seconds.
        ZBTexasPokeGame.getInstance().sendUpdateMoney(DailyPanel.REWARDS[this.currentRewardIdx], ZBTexasPokeGame.TYPE_REWARD);
        this.currentRewardIdx++;
        if (this.currentRewardIdx > 5){
            this.currentRewardIdx = 5;
        }
        this.timespan = DailyPanel.TIMES[this.currentRewardIdx];
        this.updateCountingBtnText();

        // 检查下是否有任务奖励可以领
        this.checkHasRewardToGet();
    }

    private void canGetCountDownReward(){
        this.enableCountingBtn();
        // -1 is the exact value checkHasRewardToGet tests for.
        this.timespan = -1;
        this.countingBtn.GetComponent<Image>().sprite = this.completeBtnImage;
        this.countingBtn.interactable = true;

        // 检查下是否有任务奖励可以领
        this.checkHasRewardToGet();
    }

    private void enableCountingBtn(){
        this.countingBtn.GetComponent<Image>().sprite = this.completeBtnImage;
        this.countingBtn.interactable = true;
    }
    private void disableCountingBtn(){
        this.countingBtn.GetComponent<Image>().sprite = this.notCompleteBtnImage;
        this.countingBtn.interactable = false;
    }

    private void updateCountingBtnText(){
        if (this.currentRewardIdx > 5){
            this.currentRewardIdx = 5;
        }
        // The button always shows the reward for the current slot, which is the next one to be
        // paid.
        this.countingBtnText.text = "$" + ZBTexasPokeGame.getShotStrForChips(DailyPanel.REWARDS[this.currentRewardIdx]);
    }

    private IEnumerator countDown(){
        while(true){
            // Each pass shows the value and then decrements it: starting at 300 shows 05:00, and
            // after 00:00 is shown the value drops to -1 and the reward opens. While the value is
            // negative the loop just waits.
            if (this.timespan >= 0){
                int min = this.timespan / 60;
                int sec = this.timespan % 60;
                this.countingText.text = string.Format("{0:D2}:{1:D2}", min, sec);
                this.timespan--;
                if (this.timespan < 0){
                    this.canGetCountDownReward();
                }
                yield return new WaitForSeconds(1f);
            }else{
                yield return new WaitForSeconds(1f);
            }

        }
    }

    /// <summary>
    /// Exposes the slot index so it can be stored outside the panel.
    /// </summary>
    public int getCurrentRewardIdx(){
        return this.currentRewardIdx;
    }

    // 如果暂停游戏应用需要
    public int getTimespan(){
        // Returns the raw value, including -1 while the reward waits to be claimed.
        return this.timespan;
    }

    /// ================================================   
    /// 切换              每日/周任务   
    /// ================================================
    public void onSwitch(bool ison){
        // The handler acts only when a toggle turns on. Daily shows rows 1-3 and image2; weekly
        // shows only row 4.
        if(ison){
            ZBTexasPokeGame.getInstance().getSoundManager().playButtonHitSound();
            if (this.dailyToggle.isOn){
                this.taskItem1.gameObject.SetActive(true);
                this.taskItem2.gameObject.SetActive(true);
                this.taskItem3.gameObject.SetActive(true);
                this.taskItem4.gameObject.SetActive(false);
                this.image2.SetActive(true);
            }else{
                this.taskItem1.gameObject.SetActive(false);
                this.taskItem2.gameObject.SetActive(false);
                this.taskItem3.gameObject.SetActive(false);
                this.taskItem4.gameObject.SetActive(true);
                this.image2.SetActive(false);
            }

            // Each normal/selected label pair mirrors its own toggle's state.
            this.dailyNormalText.SetActive(!this.dailyToggle.isOn);
            this.dailySelectedText.SetActive(this.dailyToggle.isOn);
            this.weeklyNormalText.SetActive(!this.weeklyToggle.isOn);
            this.weeklySelectedText.SetActive(this.weeklyToggle.isOn);
        }
    }


}
