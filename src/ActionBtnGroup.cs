/*
 * Drives the player's turn controls. Every frame it reads the player's stack and the table's
 * amount to call from the game singleton, relabels the check/call and bet/raise buttons, and hides
 * the check/call button when calling would take every chip. Fold, check and raise hide the group
 * and the raise panel before sending the action. The shared result callback shows the group again
 * if the send fails, unless the reply says it is not this player's turn. Raising takes two
 * presses: the first opens the CallPanel when a full raise is affordable, and the second sends the
 * amount chosen there.
 */
using UnityEngine;
using ZBTexasPoker;
using UnityEngine.UI;
using Language;

public class ActionBtnGroup : MonoBehaviour 
{
	public Button foldBtn;
	public Button passBtn;
	public Button callBtn;
	public CallPanel callPanel;
	public GameObject inActionImg;        
    public Text inActionMsg;
    public Text passText;
    public Text callText;
    public Canvas canvas;

    /// <summary>
    /// Passed to activeInfo.isValidate to decide whether the raise label must be rebuilt, and
    /// refreshed from activeInfo after each rebuild.
    /// </summary>
    long lastSyncTime;
    /// <summary>
    /// Amount to call and stack as last seen; they are compared each frame so labels change only
    /// when one differs. currentCall is also the amount that sendCheck sends.
    /// </summary>
    long currentCall;
    long currentMoney;

    void Start()
    {
        currentCall = 0;
    }

    void Update()
    {
        updateBtnText();
    }

    public void updateBtnText()
    {
        // Update passText
        long activeMoney = ZBTexasPokeGame.getInstance().player.getActiveMoney();
        long currCallNeed = ZBTexasPokeGame.getInstance().roomHolder.getCurrCallNeed();
        // Labels are only rebuilt when the amount to call or the stack changes; the check button is
        // hidden when calling would take all remaining chips.
        if(currCallNeed != currentCall || activeMoney != currentMoney)
        {
            currentCall = currCallNeed;
            currentMoney = activeMoney;
            // For example, 500 to call with 2000 chips gives "Call $500", while 500 to call with
            // 300 chips takes the last branch and shows "All in $300".
            if (currentCall == 0) {
                passText.text = LanguageService.Instance.GetStringByKey("Game.Check", "Check");
                inActionMsg.text = LanguageService.Instance.GetStringByKey("Game.CheckOrBet", "CHECK or BET");
            } else if(currentCall < activeMoney) {
                passText.text = LanguageService.Instance.GetStringByKey("Game.Call", "Call") + " $" + ZBTexasPokeGame.getShotStrForChips(currentCall);
                inActionMsg.text = LanguageService.Instance.GetStringByKey("Game.RaiseOrCall", "RAISE or CALL") + " $" + ZBTexasPokeGame.getShotStrForChips(currentCall);
            } else {
                passText.text = LanguageService.Instance.GetStringByKey("Game.AllIn", "All in") + " $" + ZBTexasPokeGame.getShotStrForChips(activeMoney);
                inActionMsg.text = LanguageService.Instance.GetStringByKey("Game.AllInOrFold", "ALL IN or FOLD");
            }

            if(currentCall >= activeMoney) {
                if(passBtn.gameObject.activeSelf) {
                    passBtn.gameObject.SetActive(false);
                }
            } else {
                if(!passBtn.gameObject.activeSelf) {
                    passBtn.gameObject.SetActive(true);
                }
            }
        }

        // Update callText
        if (!ZBTexasPokeGame.getInstance().player.activeInfo.isValidate(lastSyncTime)) {
            long minRaise = ZBTexasPokeGame.getInstance().roomHolder.getMinRaise();
            // Chips still needed to reach the minimum raise total, since this round's bet already
            // counts. For example, a minimum raise of 400 with 100 already bet needs 300, so a
            // stack of 300 or less turns the button into All in.
            long deltaRaise = minRaise - ZBTexasPokeGame.getInstance().player.getRoundBet();
            if (currentCall == 0) {
                callText.text = LanguageService.Instance.GetStringByKey("Game.Bet", "Bet");
            } else if(deltaRaise < activeMoney) {
                callText.text = LanguageService.Instance.GetStringByKey("Game.Raise", "Raise");
            } else {
                callText.text = LanguageService.Instance.GetStringByKey("Game.AllIn", "All in") + " $" + ZBTexasPokeGame.getShotStrForChips(activeMoney);
            }
            lastSyncTime = ZBTexasPokeGame.getInstance().player.activeInfo.getLastSyncTime();
        }
    }

    void OnEnable()
    {
        if(!canvas.overrideSorting)
        {
            canvas.overrideSorting = true;
        }

        inActionImg.SetActive(true);
    }

	void OnDisable()
	{
        // Closing the group also closes the raise panel, so the two-press raise starts over on the
        // next turn.
        callPanel.gameObject.SetActive(false);
        inActionImg.SetActive(false);
    }

	public void sendFold()
	{
		gameObject.SetActive (false);
		callPanel.gameObject.SetActive (false);
		ZBTexasPokeGame.getInstance (). sendFold (onSendActionResult);
	}

	public void sendCheck()
	{
        gameObject.SetActive (false);
		callPanel.gameObject.SetActive (false);
        // Sends currentCall, so the same button checks when it is 0 and calls the shown amount
        // otherwise.
        ZBTexasPokeGame.getInstance().sendCheck(currentCall, onSendActionResult);
    }

	public void sendRaise()
	{

        // Second press: the panel is open, so the amount chosen there is sent and the label goes
        // back to Raise.
        if (callPanel.gameObject.activeSelf)
        {
            gameObject.SetActive(false);
            long chips = callPanel.getCurrChips();
            ZBTexasPokeGame.getInstance().sendRaise(chips, onSendActionResult);

            callPanel.gameObject.SetActive(false);
            callText.text = LanguageService.Instance.GetStringByKey("Game.Raise", "Raise");
        }
        else
        {
            long activeMoney = ZBTexasPokeGame.getInstance().player.getActiveMoney();
            long minRaise = ZBTexasPokeGame.getInstance().roomHolder.getMinRaise();
            long deltaRaise = minRaise - ZBTexasPokeGame.getInstance().player.getRoundBet();
            // First press: opens the panel only when a raise smaller than the whole stack is
            // possible, and otherwise goes all in at once.
            if (deltaRaise < activeMoney)
            {
                callPanel.gameObject.SetActive(true);
                callText.text = LanguageService.Instance.GetStringByKey("Game.Confirm", "Confirm");

                ZBTexasPokeGame.getInstance().tryResetUserNoActionCount();
            }
            else
            {
                gameObject.SetActive(false);
                ZBTexasPokeGame.getInstance().sendAllin(onSendActionResult);

                callPanel.gameObject.SetActive(false);
                callText.text = LanguageService.Instance.GetStringByKey("Game.Raise", "Raise");
            }
        }
	}

	public void onSendActionResult(bool succ, string result)
	{
		if (!succ) {
            // A not-your-turn failure only logs and leaves the group hidden. Any other failure
            // shows the group again so the player can act. A successful send changes nothing here.
            if(result.Contains("not-your-turn"))
            {
                Debug.LogError(string.Format("满足条件 {0}", result));
                return;
            }
			gameObject.SetActive (true);
		} 
	}
}
