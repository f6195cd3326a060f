/*
 * Shows one gift row: setFrom stores the sender and writes a fixed message with their name, and a
 * button click passes its index and that stored sender to onBtnSelected when one is set.
 */
using UnityEngine;
using UnityEngine.UI;
using ZBTexasPoker;

public class GiftItemHolder : MonoBehaviour {


	public delegate void OnBtnSelected (int idx , PlayerData data);

	public OnBtnSelected onBtnSelected;

	public Text text;

	private PlayerData playerdata;

	public void setFrom (PlayerData player) {
		playerdata = player;
		text.text = "Here's a Mystery Gift from " + player.getName() + " with up to $1 million chips. Send one back!";
	}


	public void onButtonClick (int idx) {
		if (onBtnSelected != null) {
			onBtnSelected.Invoke (idx, playerdata);
		}
	}


	public PlayerData getPlayerData () {
		return playerdata;
	}
}
