/*
 * Builds the decoration shop grid: luxury and food items come from the shop/item JSON resource,
 * avatars are generated, and each becomes a ShopItemHolder placed under content. Tab toggles go
 * through selectTab to createContentView, which rebuilds only when the chosen tab differs from
 * currentShow, while the owned and all toggles set isOwned and rebuild luxuries or food in place.
 * Item clicks come back to onBuyBtnClicked, which sorts them by id range into a buy dialog, a
 * profile image change or use of an owned gift. While enabled it listens for player updates to
 * refresh the header picture and chip count.
 */
using UnityEngine;
using UnityEngine.UI;
using ZBTexasPoker;

public class DecorationShopHolder : MonoBehaviour {

	/// <summary>
	/// Filled from the shop/item text asset in Start; the luxury and food builders load it again if
	/// it is still null.
	/// </summary>
	[SerializeField]
	ShopConfigration config;

	public Image headimg;

	public Text chips;

	public Toggle luxuries;
	public Toggle head;
	public Toggle food;
	public Toggle entertainment;

	public Transform content;

	public ShopItemHolder itemPrefab;

	public GameObject ownedSwitch;

	/// <summary>
	/// Tab being shown: 0 before any tab, then 1 luxuries, 2 head, 3 food, 4 entertainment;
	/// createContentView compares against it to skip rebuilding the same tab.
	/// </summary>
	int currentShow;

	/// <summary>
	/// Player whose shop this is, set by setPlayerData; while it is null the owned switch stays
	/// visible on tabs 1 and 3. It is also handed to the buy dialog.
	/// </summary>
	PlayerData playerData;

	/// <summary>
	/// When true, the luxury and food views list only ids found in the local player's gift list,
	/// and clicks use the gift instead of buying it.
	/// </summary>
	bool isOwned;

	// Use this for initialization
	void Start () {
		getConfig ();
	}

	private void OnEnable() {
		updateHead ();
		ZBTexasPokeGame.getInstance ().onPlayerDataUpdateEvent += onPlayerDataUpdate;
	}

	private void OnDisable() {
		ZBTexasPokeGame game = ZBTexasPokeGame.getInstance ();
		if (game != null) {
			game.onPlayerDataUpdateEvent -= onPlayerDataUpdate;
		}
	}

	void getConfig() {
		var dataAsset = Resources.Load<TextAsset>("shop/item");
		config = JsonUtility.FromJson<ShopConfigration>(dataAsset.text);
	}

	public void setPlayerData(PlayerData p) {
		playerData = p;
		// The owned switch appears only when this shop's player has the local player's id.
		if (p.getId () != ZBTexasPokeGame.getInstance ().player.getId ()) {
			ownedSwitch.SetActive (false);
		} else {
			ownedSwitch.SetActive (true);
		}
	}

	/// <summary>
	/// Only the toggle being switched on acts; the one switching off returns. Just tabs 1 and 3 are
	/// rebuilt; on the head or entertainment tab only isOwned changes, and it applies when a luxury
	/// or food view is next built.
	/// </summary>
	public void onToggleOwned(bool isOn) {
		if (!isOn) {
			return;
		}
		isOwned = true;
		cleanContent ();
		if (currentShow == 1) {//luxury
			createLuxuriesView ();
		}
		else if (currentShow == 3) {
			createFoodView ();
		}
	}

	public void onToggleAll(bool isOn){
		if (!isOn) {
			return;
		}
		isOwned = false;
		cleanContent ();
		if (currentShow == 1) {
			createLuxuriesView ();
		}
		else if (currentShow == 3) {
			createFoodView ();
		}
	}

	/// <summary>
	/// The off event is ignored, and the first toggle found on decides the tab, checked in the
	/// order luxuries, head, food, entertainment.
	/// </summary>
	public void onToggleClick(bool isOn) {
		if (!isOn) {
			return;
		}
		if (luxuries.isOn) {
			selectTab (1);
		} else if (head.isOn) {
			selectTab (2);
		} else if (food.isOn) {
			selectTab (3);
		} else if (entertainment.isOn) {
			selectTab (4);
		}
	}

	/// <summary>
	/// Sets exactly one tab toggle on, adjusts which toggles and the owned switch are visible, then
	/// calls createContentView, which does nothing if the tab is already currentShow.
	/// </summary>
	public void selectTab(int tab) {
		switch (tab) {
		case 1:
			luxuries.isOn = true;
			head.isOn = false;
			food.isOn = false;
			entertainment.isOn = false;
			luxuries.gameObject.SetActive (true);
			food.gameObject.SetActive (true);
			ownedSwitch.SetActive (playerData == null || playerData.getId () == ZBTexasPokeGame.getInstance ().player.getId ());
			break;
		case 2:
			luxuries.isOn = false;
			head.isOn = true;
			food.isOn = false;
			entertainment.isOn = false;
			// The head tab hides the luxury and food toggles and the owned switch; tabs 1 and 3
			// show the toggles again, and the owned switch when the shop is the local player's.
			luxuries.gameObject.SetActive (false);
			food.gameObject.SetActive (false);
			ownedSwitch.SetActive (false);
			break;
		case 3:
			luxuries.isOn = false;
			head.isOn = false;
			food.isOn = true;
			entertainment.isOn = false;
			luxuries.gameObject.SetActive (true);
			food.gameObject.SetActive (true);
			ownedSwitch.SetActive (playerData == null || playerData.getId () == ZBTexasPokeGame.getInstance ().player.getId ());
			break;
		case 4:
			// Tab 4 leaves the other toggles and the owned switch as visible as the previous tab
			// left them.
			luxuries.isOn = false;
			head.isOn = false;
			food.isOn = false;
			entertainment.isOn = true;
			break;
		}
		// For any other tab value no toggle changes, and createContentView picks by whichever
		// toggle is already on.
		createContentView ();
	}

	void createContentView() {
		if (luxuries.isOn && currentShow != 1) {
			cleanContent ();
			createLuxuriesView ();
		} else if (head.isOn && currentShow != 2) {
			cleanContent ();
			createHeadView ();
		} else if (food.isOn && currentShow != 3) {
			cleanContent ();
			createFoodView ();
		} else if (entertainment.isOn && currentShow != 4) {
			cleanContent ();
			createEntertainmentView ();
		}
	}

	/// <summary>
	/// Destroy takes effect at the end of the frame, so the old items still exist while the new
	/// ones are added.
	/// </summary>
	void cleanContent() {
		ShopItemHolder[] items = content.GetComponentsInChildren<ShopItemHolder>();
		for(var i = 0; i<items.Length; i++){
			Destroy (items [i].gameObject);
		}
	}

	//luxuries 100 - 199
	void createLuxuriesView() {
		// Luxury ids are 100 plus the config index, and the same number as a string is looked up
		// in the player's gift list.
		if (config == null) {
			getConfig ();
		}
		var allGifts = ZBTexasPokeGame.getInstance ().player.getGifts ();
		// index counts the owned items found so far, so owned entries pack into consecutive slots;
		// with gifts "100" and "103" they take slots 0 and 1 rather than 0 and 3.
		int index = -1;
		for(int i = 0;i<config.luxuries.Length;i++){
			if (isOwned) {
				var giftid = (100 + i).ToString ();
				if (allGifts.IndexOf (giftid) > -1) {
					index++;
				} else {
					continue;
				}
			}
			ShopItemHolder item = Instantiate (itemPrefab, Vector3.zero, Quaternion.identity);
			SellableItemData temp = config.luxuries [i];
			// idx is what onBuyBtnClicked uses to tell luxuries, avatars and food apart.
			temp.idx = 100 + i;
			item.setData (temp);
			item.setOwned (isOwned);
			item.onBuyBtnClicked = onBuyBtnClicked;
			item.transform.SetParent (content, false);
			RectTransform tr = item.GetComponent<RectTransform> ();
			var slot = i;
			if (isOwned) {
				slot = index;
			}
			// Four per row, 210 apart from x = -315, 360 per row downward; slot 5 lands at (-105,
			// -360).
			int col = slot % 4;
			int row = slot / 4;
			tr.anchoredPosition = new Vector2 (-315 + col*210, -360 * row);
		}
		currentShow = 1;
		RectTransform rectTr = content.GetComponent<RectTransform> ();
		var rows = 3;
		// Content height is three rows of 360, or two when the owned list holds at most eight
		// items (index below 8).
		if (isOwned && index < 8) {
			rows = 2;
		}
		rectTr.sizeDelta = new Vector2 (0, 360 * rows);
	}

	//head 200 - 299
	void createHeadView() {
		// An offset from 1 to 27 is drawn once and saved in PlayerPrefs, so the avatar order stays
		// the same on later visits; 0 means none was saved yet.
		int rotation = PlayerPrefs.GetInt ("headRandomNum",0);
		if (rotation == 0) {
			rotation = Random.Range (1, 28);
			PlayerPrefs.SetInt ("headRandomNum", rotation);
		}
		var off = 0;
		// A non-empty facebookImage adds an extra first tile with idx 299 and shifts every avatar
		// one slot along.
		if (ZBTexasPokeGame.getInstance ().facebookImage != null && ZBTexasPokeGame.getInstance ().facebookImage != string.Empty) {
			off = 1;
		}
		if (off == 1) {
			ShopItemHolder item = Instantiate (itemPrefab, Vector3.zero, Quaternion.identity);
			SellableItemData temp = new SellableItemData ();
			temp.filename = ZBTexasPokeGame.getInstance ().facebookImage;
			temp.idx = 299;
			item.setData (temp);
			item.onBuyBtnClicked = onBuyBtnClicked;
			item.transform.SetParent (content, false);
			RectTransform tr = item.GetComponent<RectTransform> ();
			tr.anchoredPosition = new Vector2 (-315, 0);
		}
		for (int i = 0; i < 29; i++) {
			ShopItemHolder item = Instantiate (itemPrefab, Vector3.zero, Quaternion.identity);
			SellableItemData temp = new SellableItemData ();
			// Avatars avatar1 to avatar29 get idx 200 to 228, which onBuyBtnClicked maps back to
			// the file name.
			temp.filename = "avatar" + (i + 1);
			temp.idx = 200 + i;
			item.setData (temp);
			item.onBuyBtnClicked = onBuyBtnClicked;
			item.transform.SetParent (content, false);
			RectTransform tr = item.GetComponent<RectTransform> ();
			// Rotates the 29 avatars; with rotation 5, avatar1 (i 0) goes to slot 5, or 6 with a
			// Facebook picture.
			var j = (i + rotation) % 29 + off;
			int col = j % 4;
			int row = j / 4;
			tr.anchoredPosition = new Vector2 (-315 + col*210, -360 * row);
		}
		currentShow = 2;
		RectTransform rectTr = content.GetComponent<RectTransform> ();
		// Eight rows of 360 cover every slot: with the extra tile j reaches 28 + 1 = 29, which is
		// row 7.
		rectTr.sizeDelta = new Vector2 (0, 360 * 8);
	}


	//food 300 - 399
	void createFoodView() {
		if (config == null) {
			getConfig ();
		}
		var allGifts = ZBTexasPokeGame.getInstance ().player.getGifts ();
		int index = -1;
		// Same as the luxury builder with ids 300 plus the index, except that the content height
		// is always two rows.
		for(int i = 0;i<config.food.Length;i++){
			if (isOwned) {
				var giftid = (300 + i).ToString ();
				if (allGifts.IndexOf (giftid) > -1) {
					index++;
				} else {
					continue;
				}
			}
			ShopItemHolder item = Instantiate (itemPrefab, Vector3.zero, Quaternion.identity);
			SellableItemData temp = config.food [i];
			temp.idx = 300 + i;
			item.setData (temp);
			item.setOwned (isOwned);
			item.onBuyBtnClicked = onBuyBtnClicked;
			item.transform.SetParent (content, false);
			RectTransform tr = item.GetComponent<RectTransform> ();
			var slot = i;
			if (isOwned) {
				slot = index;
			}
			int col = slot % 4;
			int row = slot / 4;
			tr.anchoredPosition = new Vector2 (-315 + col*210, -360 * row);
		}
		currentShow = 3;
		RectTransform rectTr = content.GetComponent<RectTransform> ();
		rectTr.sizeDelta = new Vector2 (0, 360 * 2);
	}

	/// <summary>
	/// Adds no items; it only records the tab so createContentView will not call it again while the
	/// tab stays selected.
	/// </summary>
	void createEntertainmentView() {
		currentShow = 4;
	}

	/// <summary>
	/// Dispatches by idx range: 100-199 luxury, 200-299 avatar, 300-399 food. Unowned luxury or
	/// food opens the buy dialog, avatars apply in either mode, and owned luxury or food is used
	/// and the shop closed.
	/// </summary>
	void onBuyBtnClicked(SellableItemData data) {
		if (data.idx >= 100 && data.idx < 200 && !isOwned) {
			// The buy dialog is reached through the scene object named GamePageUIManager and gets
			// closeDialog as its callback.
			GamePageUIManager gamepageUI = GameObject.Find ("GamePageUIManager").GetComponent<GamePageUIManager>();
			gamepageUI.openBuyItemDialog (data, playerData, closeDialog);
		} else if (data.idx >= 200 && data.idx < 300) {
			if (data.idx == (200 + 99)) {
				ZBTexasPokeGame.getInstance ().sendNewProfileImage (ZBTexasPokeGame.getInstance().facebookImage);
			} else {
				// idx 200 becomes avatar1, matching the file name createHeadView gave that tile;
				// 299 instead resends the Facebook picture.
				ZBTexasPokeGame.getInstance ().sendNewProfileImage ("avatar" + (data.idx - 199).ToString ());
			}
		} else if (data.idx >= 300 && data.idx < 400 && !isOwned) {
			GamePageUIManager gamepageUI = GameObject.Find ("GamePageUIManager").GetComponent<GamePageUIManager>();
			gamepageUI.openBuyItemDialog (data, playerData, closeDialog);
		} else if (((data.idx >= 100 && data.idx < 200) || (data.idx >= 300 && data.idx < 400)) && isOwned) {
			// The owned gift is named by its config filename, not by its idx.
			ZBTexasPokeGame.getInstance ().getOwnedGift (data.filename);
			closeDialog ();
		}
	}

	void updateHead() {
		// The header sprite loads in a coroutine and arrives through OnHeadImageLoaded, while the
		// chip count is written at once.
		StartCoroutine(ZBTexasPokeGame.loadSpriteFromString(ZBTexasPokeGame.getInstance().player.basicInfo.image, OnHeadImageLoaded));
		chips.text = "$" + ZBTexasPokeGame.getShotStrForChips (ZBTexasPokeGame.getInstance().player.getTotalMoney());
	}

	void OnHeadImageLoaded(Sprite sprite) {
		headimg.sprite = sprite;
	}

	void onPlayerDataUpdate(ZBTexasPoker.PlayerData player) {
		// Only updates for the local user refresh the header.
		if (player.isUser ()) {
			updateHead ();
		}
	}

	public void openShopDialog() {
		ZBTexasPokeGame.getInstance ().showShopDialog ();
	}

	public void closeDialog() {
		ZBTexasPokeGame.getInstance ().getSoundManager().playButtonHitSound ();
		// Destroying the shop object also runs OnDisable, which drops the player update listener.
		Destroy (this.gameObject);
	}

}
