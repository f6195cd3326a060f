/*
 * Switches the friends dialog between friend, message and search tabs and a chat panel, and keeps
 * a badge with the pending friend request count. The friends list opens chat through the delegate
 * set in Start; while enabled, the badge follows request change events.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ZBTexasPoker;

public class FriendDialogManager : MonoBehaviour {

	public GameObject friendTab;
	public ChatInfoHolder chatTab;
	public GameObject messageTab;
	public GameObject searchTab;
	public GameObject closeBtn;
	public GameObject messageCount;

	// Use this for initialization
	void Start () {
		FriendsInfoHolder friendInfo = friendTab.GetComponent<FriendsInfoHolder> ();
		friendInfo.onOpenChatPanel = onChatTabToggle;
	}

	private void OnEnable() {
		updateMessageCount ();
		ZBTexasPokeGame.getInstance ().onFriendsRequestChangeDelegate += onFriendRequestChanged;
	}

	private void OnDisable() {
		ZBTexasPokeGame game = ZBTexasPokeGame.getInstance ();
		if (game != null) {
			game.onFriendsRequestChangeDelegate -= onFriendRequestChanged;
		}
	}

	void updateMessageCount() {
		List<PlayerData> requestlist = ZBTexasPokeGame.getInstance ().getFriendRequestList ();
		// The badge shows the number of pending requests and is hidden when there are none.
		if (requestlist.Count > 0) {
			messageCount.SetActive (true);
			Text count = messageCount.GetComponentInChildren<Text> ();
			count.text = requestlist.Count.ToString();
		} else {
			messageCount.SetActive (false);
		}
	}

	public void onFriendRequestChanged(int add, PlayerData data) {
		updateMessageCount ();
	}

	public void onFriendTabToggle(bool on) {
		if (on) {
			friendTab.SetActive (true);
			closeBtn.SetActive (true);
			// Showing any tab hides an open chat panel.
			if (chatTab.gameObject.activeSelf) {
				chatTab.gameObject.SetActive (false);
			}
		} else {
			friendTab.SetActive (false);
		}
	}

	public void onMessageTabToggle(bool on) {
		if (on) {
			messageTab.SetActive (true);
			closeBtn.SetActive (true);
			if (chatTab.gameObject.activeSelf) {
				chatTab.gameObject.SetActive (false);
			}
		} else {
			messageTab.SetActive (false);
		}
	}

	public void onSearchTabToggle(bool on) {
		if (on) {
			searchTab.SetActive (true);
			closeBtn.SetActive (true);
			if (chatTab.gameObject.activeSelf) {
				chatTab.gameObject.SetActive (false);
			}
		} else {
			searchTab.SetActive (false);
		}
	}

	public void onChatTabToggle(PlayerData pdata) {
		chatTab.setChatTarget (pdata);
		friendTab.SetActive (false);
		chatTab.gameObject.SetActive (true);
		// Close is hidden during chat; onBackFromChatToggle restores it together with the friends
		// tab.
		closeBtn.SetActive (false);
	}

	public void onBackFromChatToggle() {
		chatTab.gameObject.SetActive (false);
		friendTab.SetActive (true);
		closeBtn.SetActive (true);
	}

}
