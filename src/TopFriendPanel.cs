/*
 * Slides a banner down from the top for either a friend request with an accept button or a notice
 * that two players are now friends. Both show methods load the head image in a coroutine and kill
 * any running tween. Each then places the panel at y 40 and slides it to -40 over half a second;
 * completeShow slides it back up after five seconds. The panel is only moved out of view, never
 * destroyed, so the same instance serves later messages.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using ZBTexasPoker;
using Language;

public class TopFriendPanel : MonoBehaviour
{
	public RectTransform trans;

	public Image head;

	public Text msgText;

	public Button acceptBtn;

	public Button closeBtn;

	/// <summary>
	/// Held so acceptFriend sends the player from the last friend request.
	/// </summary>
	private PlayerData pdata;

	/// <summary>
	/// Home position of the close button while it sits in the accept button's slot.
	/// </summary>
	private Vector3 closeBtnPos;

	private void Start ()
	{
	}

	public void showFriendRequest (PlayerData pdata)
	{
		this.pdata = pdata;
		// After an are-friends message, accept shows again and close goes back to its own slot.
		if (!acceptBtn.gameObject.activeSelf) {
			closeBtn.transform.localPosition = closeBtnPos;
			acceptBtn.gameObject.SetActive (true);
		}
		StartCoroutine(ZBTexasPokeGame.loadSpriteFromString (pdata.getProfileImage(), new ZBTexasPokeGame.OnSpriteLoaded (onSpriteLoaded)));
		msgText.text = pdata.getName () + LanguageService.Instance.GetStringByKey ("Game.WantToMakeFriends", " would like to add you as a poker buddy.");
		// Killing tweens first lets a new message restart cleanly instead of racing a pending
		// slide-up.
		this.trans.DOKill ();
		this.trans.anchoredPosition = new Vector2 (0, 40);
		this.trans.DOAnchorPosY (-40, 0.5f).OnComplete (completeShow);
	}

	public void showAreFriendsMsg (string nickname, string headImage)
	{
		StartCoroutine(ZBTexasPokeGame.loadSpriteFromString (headImage, new ZBTexasPokeGame.OnSpriteLoaded (onSpriteLoaded)));
		msgText.text = LanguageService.Instance.GetStringByKey ("Game.AreFriends", "You are now buddies with ") + nickname + "!";
		// Moves close into the accept button's slot and hides accept; showFriendRequest puts
		// both back.
		if (acceptBtn.gameObject.activeSelf) {
			// Saved only while accept is visible, so a second notice in a row does not store the
			// moved position.
			closeBtnPos = closeBtn.transform.localPosition;
		}
		// World position is copied because the two buttons may have different parents.
		closeBtn.transform.position = acceptBtn.transform.position;
		acceptBtn.gameObject.SetActive (false);
		this.trans.DOKill ();
		this.trans.anchoredPosition = new Vector2 (0, 40);
		this.trans.DOAnchorPosY (-40, 0.5f).OnComplete (completeShow);
	}

	private void onSpriteLoaded (Sprite sprite)
	{
		this.head.sprite = sprite;
	}

	private void completeShow ()
	{
		this.trans.DOAnchorPosY (40, 0.5f).SetDelay (5.0f);
	}

	public void onClose ()
	{
		this.trans.DOAnchorPosY (40, 0.5f);
	}

	public void acceptFriend ()
	{
		onClose ();
		// Sends the pdata stored by the most recent showFriendRequest.
		ZBTexasPokeGame.getInstance ().sendAcceptFriendsRequest (pdata);
	}
}
