/*
 * Shows a player's avatar as a compact tile. setPlayer stores the player and starts loading its
 * avatar sprite, and a tap opens that player's info dialog through the scene's HomePageUIManager.
 */
using UnityEngine;
using UnityEngine.UI;
using ZBTexasPoker;

public class LeaderBoardItemSmallHolder : MonoBehaviour {
	public Image profileImage;

	public Image frameImage;

	PlayerData player {
		get;
		set;
	}

	public void setPlayer(PlayerData player) {
		this.player = player;
		updateView();
	}

	public PlayerData getPlayer() {
		return player;
	}

	public void updateUserdata() {
		updateView();
	}

	void updateView() {
		StartCoroutine(ZBTexasPokeGame.loadSpriteFromString(player.basicInfo.image, onSpriteLoaded));
	}


	void onSpriteLoaded(Sprite sprite) {
		profileImage.sprite = sprite;
	}

	public void onPersonalInfoBtn() {
		ZBTexasPokeGame.getInstance().getSoundManager().playButtonHitSound();
		
		HomePageUIManager hpu = GameObject.Find("HomePageUIManager").GetComponent<HomePageUIManager>();
		hpu.openPersonalInfoDialog(player);
	}
}
