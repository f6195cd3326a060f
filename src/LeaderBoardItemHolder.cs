/*
 * Fills one leaderboard row. setPlayer stores the player, gift state, friend flag and ranking
 * type, then updateView sets the avatar, name and the score for that ranking type. setPos gives
 * the row a 0-based rank: the first three show gold, silver and bronze crowns, and later ranks
 * show a number. setRankChange compares the rank saved in PlayerPrefs with the game's current rank
 * to pick an up, stay or down arrow. The buttons send one gift or open the player's info dialog.
 */
using UnityEngine;
using UnityEngine.UI;
using ZBTexasPoker;

public class LeaderBoardItemHolder : MonoBehaviour {
	public Image profileImage;

	public Text playername;

	public Text money;

	public Button sendMoney;

	public Image crown;
	public Text position;

	public Sprite sended;

	public Sprite gold;
	public Sprite silver;
	public Sprite bronzen;

	public Image frameImage;
	public GameObject itemBg;

	public Image rankImg;
	public Text rankChangeText;
	
	public Sprite rankUp;
	public Sprite rankStay;
	public Sprite rankDown;

	public RectTransform trans;

	/// <summary>
	/// Cleared after a gift is sent, so the gift button acts once per row.
	/// </summary>
	bool cansend;
	int pos;
	bool isFriend;

	/// <summary>
	/// Set when the avatar sprite arrives; updateHeadImg skips loading once it is set, but
	/// updateView always starts a load.
	/// </summary>
	bool isHeadImgUpdated;

	RankingType rankingType;

	PlayerData player {
		get;
		set;
	}
	
	public void setPlayer(PlayerData player, bool cansend, bool isFriend, RankingType rankingType) {
		this.player = player;
		this.cansend = cansend;
		this.isFriend = isFriend;
		this.rankingType = rankingType;
		updateView();
	}

	public void setPos(int pos) {
		this.pos = pos;
		updatePos();
	}

	public PlayerData getPlayer() {
		return player;
	}

	public void updateUserdata() {
		updateView();
	}

	public bool isUser() {
		return player.isUser();
	}

	public void updateHeadImg() {
		if (isHeadImgUpdated) {
			return;
		}

		StartCoroutine(ZBTexasPokeGame.loadSpriteFromString(player.basicInfo.image, onSpriteLoaded));
	}
		
	void updateView() {
		// The avatar load starts on every refresh.
		StartCoroutine(ZBTexasPokeGame.loadSpriteFromString(player.basicInfo.image, onSpriteLoaded));

		playername.text = player.getName();

		// Weekly rows show raw week wins. Chip rows show a negative total as "$0" and otherwise
		// the formatted amount with a "$" prefix.
		if (rankingType == RankingType.RankingTypeWorldWeekly) {
			money.text = player.getWeekWin().ToString();
		} else if (rankingType == RankingType.RankingTypeWorldWeeklyChips) {
			long playerWeekChips = player.getWeekChips();
			if (playerWeekChips < 0) {
				money.text = "$0";
			} else {
				money.text = string.Format("${0}", ZBTexasPokeGame.getLongStrForChips(playerWeekChips));
			}
		}

		if (!cansend) {
			Image sendImg = sendMoney.GetComponent<Image>();
			sendImg.sprite = sended;
		}

		// The gift button is hidden on the user's own row and on non-friend rows.
		if (player.isUser() || !isFriend) {
			sendMoney.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// A lower rank number is better. For example, last 10 and current 7 give dis -3, an up arrow
	/// and "3". A saved rank of 0 counts as none and shows the stay arrow with no text. Drops of
	/// 1000 or more are bucketed, so 1500 shows "1000+".
	/// </summary>
	public void setRankChange() {
		rankImg.gameObject.SetActive(true);
		rankChangeText.gameObject.SetActive(true);
		int lastRank = 0;
		int currentRank = 0;
		if (rankingType == RankingType.RankingTypeWorldWeekly) {
			lastRank = PlayerPrefs.GetInt("LastRankWeekWin", 0);
			currentRank = ZBTexasPokeGame.getInstance().myRankWeekWin;
		} else if (rankingType == RankingType.RankingTypeWorldWeeklyChips) {
			lastRank = PlayerPrefs.GetInt("LastRankWeekChips", 0);
			currentRank = ZBTexasPokeGame.getInstance().myRankWeekChips;
		}

		int dis = currentRank - lastRank;

		if (lastRank == 0 || dis == 0) {
			rankImg.sprite = rankStay;
			rankChangeText.text = string.Empty;
		} else if (dis < 0) {
			rankImg.sprite = rankUp;
			rankChangeText.text = (dis * -1).ToString();
		} else if (dis > 0) {
			rankImg.sprite = rankDown;

			if (dis >= 100000) {
				rankChangeText.text = "100000+";
			} else if (dis >= 10000) {
				rankChangeText.text = "10000+";
			} else if (dis >= 1000) {
				rankChangeText.text = "1000+";
			} else {
				rankChangeText.text = dis.ToString();
			}
		}
	}

	/// <summary>
	/// pos is 0-based, so pos 3 shows "4" and pos 1000 shows "1001". Values from 1001 to 9999 round
	/// down to thousands, so 2345 shows "2000+", and pos itself is overwritten with the rounded
	/// value. Ranks 0 to 2 show a crown instead of a number.
	/// </summary>
	void updatePos() {
		if (pos > 2) {
			if (pos <= 1000) {
				position.text = (pos + 1).ToString();
			} else if (pos > 1000 && pos < 10000) {
				pos = pos / 1000 * 1000;
				position.text = string.Format("{0}{1}", pos.ToString(), "+");
			} else if (pos >= 10000){
				position.text = "10000+";
			}

			crown.gameObject.SetActive(false);
			position.gameObject.SetActive(true);
		} else {
			crown.gameObject.SetActive(true);
			position.gameObject.SetActive(false);

			if (pos == 0) {
				crown.sprite = gold;
			} else if (pos == 1) {
				crown.sprite = silver;
			} else if (pos == 2) {
				crown.sprite = bronzen;
			}
		}
	}

	void onSpriteLoaded(Sprite sprite) {
		profileImage.sprite = sprite;
		isHeadImgUpdated = true;
	}

	public void onSendGiftBtn() {
		if (!cansend) {
			return;
		}

		// The button is greyed and cansend cleared before sendGift is called, so a second tap
		// returns early.
		Image sendImg = sendMoney.GetComponent<Image>();
		sendImg.sprite = sended;
		cansend = false;

		ZBTexasPokeGame.getInstance().sendGift(player);
		ZBTexasPokeGame.getInstance().getSoundManager().playButtonHitSound();
	}

	public void onPersonalInfoBtn() {
		ZBTexasPokeGame.getInstance().getSoundManager().playButtonHitSound();

		// The dialog manager is located by object name in the scene on each tap.
		HomePageUIManager hpu = GameObject.Find("HomePageUIManager").GetComponent<HomePageUIManager>();
		hpu.openPersonalInfoDialog(player);
	}

	public void xxx() {
		Debug.LogError("xxx");
	}
}
