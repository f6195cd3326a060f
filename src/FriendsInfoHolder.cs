/*
 * Shows the friend list: on enable it asks the game to refresh friends, polls for the list, then
 * builds one FriendsItemHolder row per friend, stacked top-down under list_parent. Row buttons
 * come back as tags to onItemButtonClicked, which opens chat through onOpenChatPanel or asks to
 * confirm a removal. Confirmed removals go to the game, and the resulting change event removes the
 * row and relays out the rest. Disabling destroys the rows and hides the alert and the
 * placeholder.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Language;
using ZBTexasPoker;

public class FriendsInfoHolder : MonoBehaviour {

	/// <summary>
	/// Set by FriendDialogManager to switch to its chat panel for the given friend.
	/// </summary>
	public delegate void OnOpenChatPanel(PlayerData pdata);
	public OnOpenChatPanel onOpenChatPanel;

	public GameObject listItemPrefab;

	public RectTransform content;
	//hold the list items
	public RectTransform list_parent;

	public Text subtitle;

	//alert dialogs
	public GameObject alert_dialog;
	public Text alert_title;

	public GameObject friendPlaceHolder;

	//list items
	private List<GameObject> friends_items;
	//alert player data
	private PlayerData currentDelete;

	// Use this for initialization
	void Start () {
		alert_dialog.SetActive (false);
		currentDelete = null;
	}

	private void OnEnable() {
		ZBTexasPokeGame.getInstance ().onFriendsChangeDelegate += onFriendChanged;
		StartCoroutine (reloadFriends ());
	}

	private void OnDisable() {
		ZBTexasPokeGame game = ZBTexasPokeGame.getInstance ();
		if (game != null) {
			game.onFriendsChangeDelegate -= onFriendChanged;
		}
		if (friends_items != null) {
			for (int i = 0; i < friends_items.Count; i++) {
				Destroy (friends_items [i]);
			}
		}
		alert_dialog.SetActive (false);
		friendPlaceHolder.SetActive (false);
	}

	IEnumerator reloadFriends() {
		ZBTexasPokeGame.getInstance ().updateFriendList ();
		// Polls up to 100 times, 0.1 s apart (about ten seconds), until getFriendList returns
		// non-null.
		for (int i = 0; i < 100; i++) {
			List<PlayerData> friends = ZBTexasPokeGame.getInstance ().getFriendList ();
			if (friends != null) {
				createListViewItems (friends);
				friendPlaceHolder.SetActive (friends.Count == 0);
				yield break;
			}
			if (!this.enabled) {
				yield break;
			}
			yield return new WaitForSeconds (0.1f);
		}
		// The placeholder also appears when polling times out without a list or with an empty one.
		if (ZBTexasPokeGame.getInstance ().getFriendList () == null ||
			ZBTexasPokeGame.getInstance ().getFriendList ().Count == 0){
			friendPlaceHolder.SetActive(true);
		}

		Debug.Log ("Get friends list failed");
	}

	void createListViewItems(List<PlayerData> friends) {
		var onlineCount = 0;
		friends_items = new List<GameObject> ();
		print ("get friend list, count:" + friends.Count);
		float itemHeight = -1;
		for (int i = 0; i < friends.Count; i++) {
			print (i + ";" + friends.Count);
			// A negative lastOnline means online, as in FriendsItemHolder.
			if (friends [i].basicInfo.lastOnline < 0) {
				onlineCount++;
			}
			GameObject itemgo = Instantiate (listItemPrefab);
			itemgo.transform.SetParent (list_parent, false);
			RectTransform rtf = (RectTransform)itemgo.transform;
			// Every row is assumed as tall as the first; with 120-high rows, row 2 sits at y -240.
			if (itemHeight < 0) {
				itemHeight = rtf.rect.height;
			}

			rtf.anchoredPosition3D = new Vector3 (rtf.anchoredPosition3D.x, -i * itemHeight,
				rtf.anchoredPosition3D.z);
			FriendsItemHolder holder = itemgo.GetComponent<FriendsItemHolder> ();
			holder.onBtnClicked = new FriendsItemHolder.OnBtnClicked (onItemButtonClicked);
			holder.setFriendsData (friends [i]);
			friends_items.Add (itemgo);
		}
		// Content height is the rows plus 24; 5 rows of 120 give 624. With no friends itemHeight
		// stays -1 and the height is just 24.
		content.sizeDelta = new Vector2 (0, friends.Count * itemHeight + 24);
		subtitle.text = LanguageService.Instance.GetStringByKey ("Home.Feiends.ActiveBuddies", "Active buddies")
		+ " " + onlineCount + "/" + friends_items.Count;
	}

	//tag -- 1 join, 2 chat, 3 delete
	public void onItemButtonClicked(int btntag, PlayerData friend) {
		// Tag 1 (join) has no action here.
		if (btntag == 1) {
		} else if (btntag == 2) {
			if (onOpenChatPanel != null) {
				onOpenChatPanel.Invoke (friend);
			}
		} else if (btntag == 3) {
			alert_dialog.SetActive (true);
			alert_title.text = LanguageService.Instance.GetStringByKey ("Home.Feiends.RemoveConfirm", "Are you sure to remove") + " "
				+ friend.getName ();
			currentDelete = friend;
		}
	}

	public void deleteConfirmed() {
		alert_dialog.SetActive (false);
		// The row is not removed here; that happens when the game raises the friends change event
		// with a negative type.
		ZBTexasPokeGame.getInstance ().deleteFriend (currentDelete);
	}

	public void deleteCanceled() {
		alert_dialog.SetActive (false);
		currentDelete = null;
	}

	//add --1, delete -1, else 0
	//just update without reload all
	public void onFriendChanged(int type, PlayerData friend) {
		// Still polling: reloadFriends builds the list once it is there.
		if (friends_items == null) {
			return;
		}
		// Only deletions (negative type) change the rows; positive and zero types just update the
		// placeholder.
		bool relayout = false;
		if (type > 0) {
			//add new friend
		} else if (type < 0) {
			//delete friend
			for (int i = 0; i < friends_items.Count; i++) {
				// Rows are matched to the friend by id, and only the first match is removed.
				FriendsItemHolder holder = friends_items [i].GetComponent<FriendsItemHolder> ();
				if (holder.getFriendId () == friend.getId ()) {
					GameObject go = friends_items [i];
					friends_items.RemoveAt (i);
					Destroy (go);
					relayout = true;
					break;
				}
			}
		}
		if (relayout) {
			reLayoutListItems ();
			// The online count is recomputed from the game's current friend list, while the total
			// is the number of rows left.
			subtitle.text = LanguageService.Instance.GetStringByKey ("Home.Feiends.ActiveBuddies", "Active buddies") + " " + ZBTexasPokeGame.getInstance ().getFriendList ().FindAll (f => f.basicInfo.lastOnline < 0).Count + "/" + friends_items.Count;
		}

		if (friends_items.Count == 0) {
			friendPlaceHolder.SetActive (true);
		} else {
			friendPlaceHolder.SetActive (false);
		}
	}

	//relayout for friend changes
	public void reLayoutListItems() {
		float itemHeight = -1;
		for (int i = 0; i < friends_items.Count; i++) {
			GameObject itemgo = friends_items [i];
			RectTransform rtf = (RectTransform)itemgo.transform;
			if (itemHeight < 0) {
				itemHeight = rtf.rect.height;
			}
			rtf.anchoredPosition3D = new Vector3 (rtf.anchoredPosition3D.x, -i * itemHeight,
				rtf.anchoredPosition3D.z);
		}
		content.sizeDelta = new Vector2 (0, friends_items.Count * itemHeight + 24);
	}

}
