/*
 * Handles pre-select toggles shown before the player's turn: check/fold, check/call and call any.
 * updateBtnText relabels the pass toggle with the current amount needed to call.
 * doPreSelectedAction sends the chosen action when the turn arrives and then clears every toggle.
 */
using UnityEngine;
using UnityEngine.UI;
using ZBTexasPoker;
using Language;

public class WaitBtnGroup : MonoBehaviour
{
	public Toggle passfold;

	public Toggle pass;

	public Toggle callany;

	public Text passText;

	private Text passFoldText;

	private long currentCall;

	private long lastSyncTime;

	private void Start ()
	{
		currentCall = 0;
		passFoldText = passfold.GetComponentInChildren<Text> ();
	}


	public void updateBtnText ()
	{
		long call = ZBTexasPokeGame.getInstance ().roomHolder.getCurrCallNeed ();

		// Relabels only on change. For example, a call going from 0 to 200 turns "Check" into
		// "Call $200" and unticks pass, so a tick made for the old amount does not carry over.
		if (call != currentCall)
		{
			currentCall = call;
			long playerChips = ZBTexasPokeGame.getInstance ().player.getActiveMoney ();
			if (currentCall == 0L)
			{
				passText.text = LanguageService.Instance.GetStringByKey ("Game.Check", "Check");
			}
			else if (currentCall < playerChips)
			{
				passText.text = LanguageService.Instance.GetStringByKey ("Game.Call", "Call") + " $" + ZBTexasPokeGame.getShotStrForChips (currentCall);
			}
			else
			{
				// When the call meets or exceeds the player's chips, the label offers all-in for
				// the chips held.
				passText.text = LanguageService.Instance.GetStringByKey ("Game.AllIn", "All in") + " $" + ZBTexasPokeGame.getShotStrForChips (playerChips);
			}
			pass.isOn = false;
		}
	}
	public void doPreSelectedAction (TexasPokerAction.OnRequstResultCallBack callback)
	{
		// Pass and call-any both send sendCheck with the stored call amount.
		if (pass.isOn || callany.isOn)
		{
			ZBTexasPokeGame.getInstance ().sendCheck (currentCall, callback);
		}
		else if (passfold.isOn)
		{
			// Check/fold checks when nothing is owed and folds otherwise.
			if (currentCall <= 0)
			{
				ZBTexasPokeGame.getInstance ().sendCheck (currentCall, callback);
			}
			else
			{
				ZBTexasPokeGame.getInstance ().sendFold (callback);
			}
		}
		pass.isOn = false;
		callany.isOn = false;
		passfold.isOn = false;
	}

	public bool hasPreSelect ()
	{
		return pass.isOn || callany.isOn || passfold.isOn;
	}

}
