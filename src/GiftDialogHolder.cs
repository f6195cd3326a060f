/*
 * Lists received gifts as rows spaced 120 units apart in a scroll content. Rows are built from the
 * game's gift list on each enable and destroyed on disable, with a placeholder shown when there
 * are none. Choosing a row's button plays a sound, removes the row and the gift from the game and
 * restacks the remaining rows; button index 0 also credits the gift money.
 */
using System.Collections.Generic;
using UnityEngine;
using ZBTexasPoker;

public class GiftDialogHolder : MonoBehaviour {

	public RectTransform content;

	public GiftItemHolder giftItemPrefab;

    public GameObject placeHolder;

	private List<GiftItemHolder> items;

	/// <summary>
	/// Created in Awake, which runs before the first OnEnable fills it.
	/// </summary>
	void Awake () {
		items = new List<GiftItemHolder> ();
	}

	// Use this for initialization
	void OnEnable () {
		List<PlayerData> gifts = ZBTexasPokeGame.getInstance ().getGiftList ();
		createItems (gifts);
	}

	void OnDisable () {
		for (int i = 0; i < items.Count; i++) {
			Destroy (items[i].gameObject);
		}
		items.Clear ();
	}

	public void createItems (List<PlayerData> gifts) {
		for (int i = 0; i < gifts.Count; ++i) {
			GiftItemHolder itemHolder = Instantiate (giftItemPrefab);
			RectTransform itemRect = itemHolder.GetComponent<RectTransform> ();
			// Row i sits at y = -120 * i; three gifts give y = 0, -120, -240 and a content height
			// of 360.
			itemRect.anchoredPosition = new Vector2 (0, -120 * i);
			itemHolder.setFrom (gifts [i]);
			itemHolder.onBtnSelected = onItemButtonSelect;
			itemHolder.transform.SetParent (content, false);
			items.Add (itemHolder);

		}
		content.sizeDelta = new Vector2 (0 , 120 * gifts.Count);
        if (gifts.Count > 0) {
            placeHolder.SetActive(false);
        } else {
            placeHolder.SetActive(true);
        }
	}

	public void relayoutContent () {
		for (int i = 0; i < items.Count; i++) {
			RectTransform itemRect = items [i].GetComponent<RectTransform> ();
			itemRect.anchoredPosition = new Vector2 (0, -120 * i);
		}
		content.sizeDelta = new Vector2 (0 , 120 * items.Count);
	}

	public void onItemButtonSelect (int idx,PlayerData player) {
        ZBTexasPokeGame.getInstance().getSoundManager().playButtonHitSound();
		for (int i = 0; i < items.Count; i++) {
			// Compared by reference, so only rows holding that exact PlayerData object match.
			if (items[i].getPlayerData() == player) {
				Destroy (items[i].gameObject);
				items.RemoveAt (i);
			}
		}
		ZBTexasPokeGame.getInstance ().removeGift (player);
		relayoutContent ();
        if (items.Count > 0) {
            placeHolder.SetActive(false);
        } else {
            placeHolder.SetActive(true);
        }
		// Index 0 also adds the gift money; other indexes only dismiss the gift.
		if (idx == 0) {
			ZBTexasPokeGame.getInstance ().addGiftMoney (player);
		}
	}
}
