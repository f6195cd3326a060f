/*
 * Keeps the header showing the user's name, chips, level bar, head image and pending friend
 * request badge. Start caches the game's player and draws everything. Player update events redraw
 * the whole view, friend request changes redraw only the badge, and Update redraws the text
 * whenever the player's sync time check fails.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using ZBTexasPoker;

public class PlayerInfoHolder : MonoBehaviour {
	public Text playername;
	public Text money;
	public Image head;
    public LevelBar levelbar;
    public GameObject messageCount;

	private PlayerData player;
    private long lastSyncTime = 0;

	// Use this for initialization
	void Start () {
		player=ZBTexasPokeGame.getInstance().player;
		updateView();
	}

    private void OnEnable()
    {
        ZBTexasPokeGame.getInstance().onPlayerDataUpdateEvent += new ZBTexasPokeGame.OnPlayerDataUpdate(onPlayerDataUpdate);
        ZBTexasPokeGame.getInstance().onFriendsRequestChangeDelegate += new ZBTexasPokeGame.OnFriendsChangeDelegate(onFriendRequestChanged);
    }

    private void OnDisable()
    {
        ZBTexasPokeGame game = ZBTexasPokeGame.getInstance();
        if (game != null)
        {
            game.onPlayerDataUpdateEvent -= new ZBTexasPokeGame.OnPlayerDataUpdate(onPlayerDataUpdate);
            game.onFriendsRequestChangeDelegate -= new ZBTexasPokeGame.OnFriendsChangeDelegate(onFriendRequestChanged);
        }
    }

    private void updateMessageCount()
    {
        List<PlayerData> friendlist = ZBTexasPokeGame.getInstance().getFriendRequestList();
        // The badge shows the number of pending requests and is hidden when the list is null or
        // empty.
        if (friendlist != null && friendlist.Count > 0)
        {
            messageCount.SetActive(true);
            Text count = messageCount.GetComponentInChildren<Text>();
            count.text = friendlist.Count.ToString();
        }
        else
        {
            messageCount.SetActive(false);
        }
    }

    public void onFriendRequestChanged(int add, PlayerData data)
    {
        updateMessageCount();
    }

	public void onSpriteLoaded(Sprite sprite){
		head.sprite=sprite;
	}

	void Update () {
        // This is polled every frame; after a redraw, the player's last sync time is stored so
        // later frames compare against it.
        if (!player.isValidate(lastSyncTime))
        {
            updateText();
            lastSyncTime = player.getLastSyncTime();
        }
   }

    void onPlayerDataUpdate(PlayerData player) {
        // The parameter hides the field; only an update for the user triggers a redraw, and that
        // redraw reads the cached field.
        if (player.isUser()) {
            updateView();
        }
    }
	public void updateText(){
        playername.text=player.getName();
        money.text = "$" + ZBTexasPoker.ZBTexasPokeGame.getLongStrForChips(player.getTotalMoney());
        levelbar.setValue(player.getLevel());
	}

	public void updateView(){
        updateMessageCount();
		updateText ();
        StartCoroutine(ZBTexasPokeGame.loadSpriteFromString(player.getProfileImage(), onSpriteLoaded));
	}

    public void updateMoneyFromSlot(long moneySlot)
    {
        StartCoroutine(delayUpdateMoneyFromSlot(moneySlot));
    }

    IEnumerator delayUpdateMoneyFromSlot(long moneySlot)
    {
        // The slot amount appears half a second later and stays until the next updateText
        // overwrites it.
        yield return new WaitForSeconds(0.5f);
        money.text = "$" + ZBTexasPoker.ZBTexasPokeGame.getLongStrForChips(moneySlot);
    }
}
