/*
 * Shows pending friend requests as a vertical list of item prefabs placed under a scroll content
 * rect. The subtitle shows the request count, and a placeholder appears when there are none. On
 * enable it pulls the request list from the game singleton, builds the rows and subscribes to the
 * game's request-change delegate; on disable it destroys the rows and unsubscribes. Row buttons
 * forward accept or delete actions to the game, and the change callback removes the matching row,
 * restacks the rest and refreshes the count and placeholder.
 */
using System.Collections.Generic;
using UnityEngine;
using ZBTexasPoker;
using Language;
using UnityEngine.UI;
using DG.Tweening;

public class FriendsRequestHolder : MonoBehaviour {

	public GameObject listItemPrefab;

	public RectTransform content;

	public Text subtitle;

    public GameObject requestPlaceHolder;


    /// <summary>
    /// Rows in display order; row i sits at y = -i * row height, so removing one requires a
    /// relayout of those after it.
    /// </summary>
    private List<GameObject> friends_items;

	// Use this for initialization
	void OnEnable () {
		

		List<PlayerData> friends = ZBTexasPokeGame.getInstance().getFriendRequestList();

		subtitle.text = LanguageService.Instance.GetStringByKey ("Home.Feiends.BuddyRequest","Buddy Request") + " (" + friends.Count + ")";

		createListViewItems (friends);

		if (friends.Count == 0) {
			requestPlaceHolder.SetActive (true);
		} else {
			requestPlaceHolder.SetActive (false);
		}

		// Subscribing only after the rows exist matters because onFriendChanged reads
		// friends_items.
		ZBTexasPokeGame.getInstance ().onFriendsRequestChangeDelegate += onFriendChanged;
	}

	void OnDisable () {
		if (friends_items != null) {
			for (int i = 0; i < friends_items.Count; i++) {
				Destroy (friends_items[i]);
			}
		}

		ZBTexasPokeGame game = ZBTexasPokeGame.getInstance ();

		if (game != null) {
			game.onFriendsRequestChangeDelegate -= onFriendChanged;
		}
	}



	void createListViewItems (List<PlayerData> friends) {

		friends_items = new List<GameObject> ()  ;

		print ("get friend list, count:" + friends.Count) ;

		// Stays -1 until the first row is placed, then holds that row's rect height, which is used
		// for every row.
		float itemHeight = -1;


		for (int i = 0; i < friends.Count; i++) {

			GameObject item =  Instantiate (listItemPrefab) ;
			item.transform.SetParent (content , false);

			RectTransform itemRect = (RectTransform)(item.transform);

			if (itemHeight < 0) {
				itemHeight = itemRect.rect.height;
			}

			itemRect.anchoredPosition3D = new Vector3 (itemRect.anchoredPosition3D.x ,  -i * itemHeight, itemRect.anchoredPosition3D.z);

			FriendsItemHolder friendHolder = item.GetComponent<FriendsItemHolder> ();

			friendHolder.onBtnClicked = onItemBtnClicked;

			friendHolder.setFriendsData (friends[i]);

			friends_items.Add (item);

		}


		// With 3 rows of height 100 the rows sit at y = 0, -100, -200 and the content is 3 * 100 +
		// 20 = 320 high; with no rows itemHeight stays -1, giving 0 * -1 + 20 = 20.
		content.sizeDelta = new Vector2 (0 , friends.Count * itemHeight + 20);
	}

	public void onItemBtnClicked (int btntag , PlayerData friend) {

		

		// Tag 1 accepts the request and tag 3 deletes it; any other tag is ignored.
		if (btntag == 1) {

			ZBTexasPokeGame.getInstance().sendAcceptFriendsRequest (friend);

			return ;
		}


		if (btntag == 3) {

			ZBTexasPokeGame.getInstance ().deleteFriendRequest(friend.getId());

		}
	}

	/// <summary>
	/// A type of zero or below removes only the first row whose holder id equals the friend's id,
	/// then restacks the remaining rows; count and placeholder are recomputed from friends_items in
	/// every case.
	/// </summary>
	public void onFriendChanged (int type , PlayerData friend) {
		bool layoutChanged = false;
		if (type > 0) {
			//Add
		} else {
			for (int i = 0; i < friends_items.Count; i++) {
				FriendsItemHolder holder = friends_items [i].GetComponent<FriendsItemHolder> ();
				if (holder.getFriendId () == friend.getId ()) {
					GameObject target = friends_items [i];
					friends_items.RemoveAt (i);
					Destroy (target);
					layoutChanged = true;
					break;
				}
			}
		}
		if (layoutChanged) {
			reLayoutListItems ();
		}

		subtitle.text = LanguageService.Instance.GetStringByKey ("Home.Feiends.BuddyRequest","Buddy Request") + " (" + friends_items.Count + ")";

		if (friends_items.Count == 0) {
			requestPlaceHolder.SetActive (true);
		} else {
			requestPlaceHolder.SetActive (false);
		}
	}

	public void reLayoutListItems() {
		float itemHeight = -1;
		for (int i = 0; i < friends_items.Count; i++) {
			GameObject item = friends_items [i];
			RectTransform itemRect = (RectTransform)(item.transform);
			if (itemHeight < 0) {
				itemHeight = itemRect.rect.height;
			}
			itemRect.anchoredPosition3D = new Vector3 (itemRect.anchoredPosition3D.x, -i * itemHeight, itemRect.anchoredPosition3D.z);
		}


		// Same stacking as createListViewItems, but the content height adds 24 instead of 20.
		content.sizeDelta = new Vector2 (0 , friends_items.Count  * itemHeight + 24);
	}
}
