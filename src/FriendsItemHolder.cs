/*
 * One friend row: setFriendsData stores the friend, loads the head picture in a coroutine and
 * writes the name and online status. Its three buttons report tags 1 join, 2 chat and 3 delete,
 * with the stored friend, through onBtnClicked.
 */
using UnityEngine;
using UnityEngine.UI;
using ZBTexasPoker;

public class FriendsItemHolder : MonoBehaviour {

	public delegate void OnBtnClicked(int btntag, PlayerData pdata);
	public OnBtnClicked onBtnClicked;

	public Image playerHead;
	public Text playerName;
	public Text online;

	public GameObject chatBtn;
	public GameObject joinBtn;

	PlayerData playerinfo;

	public void setFriendsData(PlayerData friend) {
		playerinfo = friend;
		StartCoroutine (ZBTexasPokeGame.loadSpriteFromString (friend.getProfileImage (), onSpriteLoaded));
		playerName.text = friend.getName ();
		online.text = getReadableOnlineText (friend.basicInfo.lastOnline);
	}

	public void onSpriteLoaded(Sprite sprite) {
		playerHead.sprite = sprite;
	}

	string getReadableOnlineText(long lastOnline) {
		// Negative lastOnline means online; the chat button is shown only then, and offline text
		// is greyed with a rich-text color tag.
		if (lastOnline < 0) {
			if (chatBtn) {
				chatBtn.SetActive (true);
			}
			return "online";
		} else {
			if (chatBtn) {
				chatBtn.SetActive (false);
			}
			return "<color=#ffa3a3a3>offline</color>";
		}
	}

	public void onJoinBtn() {
		if (onBtnClicked != null) {
			onBtnClicked.Invoke (1, playerinfo);
		}
	}

	public void onChatBtn() {
		if (onBtnClicked != null) {
			onBtnClicked.Invoke (2, playerinfo);
		}
	}

	public void onDeleteBtn() {
		if (onBtnClicked != null) {
			onBtnClicked.Invoke (3, playerinfo);
		}
	}

	public string getFriendId() {
		return playerinfo.getId ();
	}
}
