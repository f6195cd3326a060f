/*
 * Fills a player profile panel and keeps it current while the panel is enabled. setUserPlayerData
 * stores the player, requests its details and draws at once. Later, onPlayerDataUpdateEvent calls
 * tryRefreshData, which redraws only for the same id, so setUserPlayerData must run before any
 * update arrives. refreshPanelData shows placeholders while detailInfo is null; otherwise it
 * derives the statistics, scales several down for robots or richer players, and sets the friend
 * buttons and canadd, which sendFriendRequest checks.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using ZBTexasPoker;

public class PersonalPanelHolder : MonoBehaviour {
	public Image profileImage;
	public Text userName;
	public Text money;
	public Text level;
	public Text handPlayed;
	public Text winRatio;
	public Text sngWin;
	public Text potWin;
	public Text bestHandName;
    public Text weekWin;
	public Image[] bestHand;
	public Image[] achievement;
    public Text weekChips;
	public Image addBtn;
    public Image chatBtn;
    public Image giftBtn;
	public Image gradeImage;
	public GameObject nameEditor;
	public GameObject avatarEditor;
	public Sprite addFriendSprite;
	public Sprite sendedSprite;
	public Sprite isFriendSprite;
	public Sprite cardback;
	public DecorationShopHolder decorationShopPrefab;
	public AchievementDialog achievementDialogPrefab;
	
	private PlayerData playerdata;
	/// <summary>
	/// True only while the add button shows the add-friend sprite; it blocks a second request from
	/// the same panel.
	/// </summary>
	private bool canadd=false;

    public void OnEnable()
    {
        ZBTexasPokeGame.getInstance().onPlayerDataUpdateEvent += new ZBTexasPokeGame.OnPlayerDataUpdate(tryRefreshData);
    }

    public void OnDisable()
    {
        ZBTexasPokeGame game = ZBTexasPokeGame.getInstance();
        if (game != null)
        {
            game.onPlayerDataUpdateEvent -= new ZBTexasPokeGame.OnPlayerDataUpdate(tryRefreshData);
        }
    }

    public void setUserPlayerData(PlayerData player){
        playerdata = player;
		// For anyone but the user, the first Button under the name label and the avatar editor are
		// hidden, so neither can be edited.
		if(!playerdata.isUser()){
			Button btn=userName.GetComponentInChildren<Button>();
			btn.gameObject.SetActive(false);
			avatarEditor.SetActive(false);
		}
        print("send request" + player.getName());
        ZBTexasPokeGame.getInstance().getPlayerDetailInfo(playerdata);
		// Draws at once with whatever detailInfo holds; if it is null, the statistics show "--"
		// until an update redraws them.
		refreshPanelData();
	}

    const long B = 1000000000;
    const long M = 1000000;

	private void refreshPanelData(){
        StartCoroutine(ZBTexasPokeGame.loadSpriteFromString(playerdata.getProfileImage(), onSpriteLoaded));
		userName.text=playerdata.getName();
        money.text = "$" + ZBTexasPokeGame.getTotalStrForChips(playerdata.getTotalMoney());

        // Another player who is richer than the user and holds over ten billion is shown with the
        // amount divided by ten until it is at most ten billion, e.g. 123,000,000,000 becomes
        // 1,230,000,000.
        if ((playerdata.getId() != ZBTexasPokeGame.getInstance().player.getId()) && playerdata.getTotalMoney()>B*10 && ZBTexasPokeGame.getInstance().player.getTotalMoney()< playerdata.getTotalMoney()) {
            long newValue = playerdata.getTotalMoney();
            while (newValue > B * 10) {
                newValue /= 10;
            }
            money.text = "$"+ZBTexasPokeGame.getTotalStrForChips(newValue);
        }

		if(playerdata.detailInfo!=null){
            int week = playerdata.getWeekWin();
            if (playerdata.getRobot() && week > 100) {
                // Keeps the digits above the hundreds, moved down one place, plus the units digit,
                // e.g. 1234 gives 12 × 10 + 4 = 124.
                int weekhead = week / 100 * 10;
                int weekemtpyhead = week % 10;
                week = weekhead + weekemtpyhead;
            }
            weekWin.text = week.ToString();

            float lelvel = playerdata.getLevel();
            if (playerdata.getRobot() && lelvel > 40f)
            {
                // A robot level of 50.6 shows as 25.3, so the text reads "Lv.25" and the grade
                // image is filled to 0.3.
                lelvel = lelvel * 0.5f;
            }
            level.text = "Lv." + Mathf.FloorToInt(lelvel);

            // Negative weekly chips and every robot show $0.
            if (playerdata.getWeekChips() < 0 || playerdata.getRobot()) {
                weekChips.text = "$0";
            } else {
                weekChips.text = string.Format("${0}", ZBTexasPoker.ZBTexasPokeGame.getLongStrForChips(playerdata.getWeekChips()));
            }

			int wholeLevel=Mathf.FloorToInt(lelvel);
            float levelProgress = Mathf.Max(0, Mathf.Min(1, lelvel - wholeLevel));
            gradeImage.fillAmount = levelProgress;
			int hand=playerdata.detailInfo.handPlayed;
            int win = playerdata.detailInfo.win;

            if (playerdata.getRobot() && hand > 10000 && win > 1000)
            {
                // Robots get the same kind of trimming: 123456 hands give 12 × 1000 + 456 = 12456,
                // and 4321 wins give 4 × 100 + 21 = 421.
                int handhead = hand / 10000 * 1000;
                int handemptyhead = hand % 1000;
                hand = handhead + handemptyhead;
                int winhead = win / 1000 * 100;
                int winemptyhead = win % 100;
                win = winhead + winemptyhead;
                // The rewritten string is stored in detailInfo, so openAchievementDialog later
                // passes on these trimmed figures.
                playerdata.detailInfo.achievement = string.Format("{0}_{1}_{2}", hand, "100000000", win);
            }

			// Zero hands give a ratio of 0 instead of a division by zero; "P1" prints a percentage
			// with one decimal, so 421 of 12456 is about 3.4%.
			float winRatioValue=hand>0?((float)win)/(float)hand:0f;
			handPlayed.text=hand.ToString();
			sngWin.text=win.ToString();
			winRatio.text=winRatioValue.ToString("P1");
            long potWinValue = playerdata.detailInfo.bestPotWin;
            if (playerdata.getRobot())
            {
                // A robot's best pot is divided by 100 until it is at most a billion, e.g.
                // 250,000,000,000 → 2,500,000,000 → 25,000,000.
                while (potWinValue > B)
                {
                    potWinValue = potWinValue / 100;
                }
            }
			potWin.text=ZBTexasPokeGame.getShotStrForChips(potWinValue);
            // For a non-robot other player who is richer than the user, a pot over a billion is
            // instead divided by ten until it is at most a billion, replacing the text set above.
            if (!playerdata.getRobot() && playerdata.getId() != ZBTexasPokeGame.getInstance().player.getId() && playerdata.detailInfo.bestPotWin > B && ZBTexasPokeGame.getInstance().player.getTotalMoney() < playerdata.getTotalMoney())
            {
                long newValue = playerdata.detailInfo.bestPotWin;
                while (newValue > B)
                {
                    newValue /= 10;
                }
                potWin.text = ZBTexasPoker.ZBTexasPokeGame.getShotStrForChips(newValue);
            }

			bestHandName.text=Language.LanguageService.Instance.GetStringByKey(playerdata.detailInfo.bestHandName, playerdata.detailInfo.bestHandName);
			for(int i=0;i<5;i++){
				// Only values 0 to 51 map to card sprites; any other value shows the back. Both
				// bestHandCard and bestHand need at least five entries.
				if(playerdata.detailInfo.bestHandCard[i]<0 || playerdata.detailInfo.bestHandCard[i]>51){
					bestHand[i].sprite=cardback;
				}else{
					string spriteName=Card.getCardNameFromIndex(playerdata.detailInfo.bestHandCard[i]);
					bestHand[i].sprite=ZBTexasPokeGame.loadSpriteFromPrefab(spriteName);
				}
			}

		}else{
			handPlayed.text="--";
			winRatio.text="--";
			sngWin.text="--";
			potWin.text="--";
			bestHandName.text="--";
			bestHand[0].sprite=cardback;
			bestHand[1].sprite=cardback;
			bestHand[2].sprite=cardback;
			bestHand[3].sprite=cardback;
			bestHand[4].sprite=cardback;
		}
		
		// This is a reference comparison with the game's player object, unlike the id checks
		// elsewhere; only that object hides the add, chat and gift buttons.
		if(playerdata==ZBTexasPokeGame.getInstance().player){
			addBtn.gameObject.SetActive(false);
            chatBtn.gameObject.SetActive(false);
            giftBtn.gameObject.SetActive(false);
			canadd=false;
		}else{
			List<PlayerData> freinds=ZBTexasPokeGame.getInstance().getFriendList();
			bool isFriend=false;
			if(freinds!=null){
				for(int i=0,count=freinds.Count;i<count;i++){
					if(freinds[i].getId()==playerdata.getId()){
						isFriend=true;break;
					}
				}
			}
            List<PlayerData> requestedfriends = ZBTexasPokeGame.getInstance().getSendedRequestFriendList();
            // A friend gets the friend sprite plus chat and gift; a player with a request already
            // sent gets the sent sprite only; anyone else gets the add sprite, and canadd is
            // enabled.
            if (freinds != null && isFriend) {
                addBtn.sprite = isFriendSprite;
                addBtn.gameObject.SetActive(true);
                chatBtn.gameObject.SetActive(true);
                giftBtn.gameObject.SetActive(true);
                canadd = false;
            }
            else if (requestedfriends != null && requestedfriends.Contains(playerdata)) {
                addBtn.sprite = sendedSprite;
                addBtn.gameObject.SetActive(true);
                chatBtn.gameObject.SetActive(false);
                giftBtn.gameObject.SetActive(false);
                canadd = false;
            }
            else {
                addBtn.sprite = addFriendSprite;
                addBtn.gameObject.SetActive(true);
                chatBtn.gameObject.SetActive(false);
                giftBtn.gameObject.SetActive(false);
                canadd = true;
            }
		}
	}
	
	private void onSpriteLoaded(Sprite sprite){
		profileImage.sprite=sprite;
	}

    public void tryRefreshData(PlayerData player)
    {
        // The null checks only log; the id check is what filters out updates for other players.
        if (playerdata.detailInfo == null)
            Debug.LogError("playerdata null");
        if (player.detailInfo == null)
            Debug.LogError("player null");
        if (playerdata.getId() != player.getId()) {
            return;
        }
        playerdata = player;
        refreshPanelData();
    }
	
	public void sendFriendRequest(){
        ZBTexasPokeGame.getInstance().getSoundManager().playButtonHitSound();
        Debug.LogError("can add : " + canadd);
        if (canadd) {
            // The sprite and flag change before the request is sent, so a quick second tap does
            // nothing.
            addBtn.sprite = sendedSprite;
            canadd = false;
            ZBTexasPokeGame.getInstance().sendFriendRequest(playerdata);
        }
	}
	
	public void showName(){
		userName.gameObject.SetActive(true);
		nameEditor.gameObject.SetActive(false);
	}

	public void showNameEditor(){
		InputField nameTextField=nameEditor.GetComponentInChildren<InputField>();
		nameTextField.text=userName.text;
		userName.gameObject.SetActive(false);
		nameEditor.gameObject.SetActive(true);
		nameTextField.ActivateInputField();
	}
	
	public void closeDialog(){
        ZBTexasPokeGame.getInstance().getSoundManager().playButtonHitSound();
        Destroy(gameObject);
	}

	public void updateName(){

		InputField nameTextField=nameEditor.GetComponentInChildren<InputField>();
		// An empty name is ignored and the editor stays open; otherwise the name is sent and the
		// label is updated without waiting for a reply.
		if(String.IsNullOrEmpty(nameTextField.text)){
			return;
		}
        ZBTexasPokeGame.getInstance().getSoundManager().playButtonHitSound();
		ZBTexasPokeGame.getInstance().sendNewProfileName(nameTextField.text);
		userName.text=nameTextField.text;
		showName();
	}
	
	public void changeHeadImage(){
		if(!playerdata.isUser()){
			return;
		}
        Debug.Log("changeHeadImage");
        ZBTexasPokeGame.getInstance().getSoundManager().playButtonHitSound();
		Transform canvas=GameObject.Find("Canvas").transform;
		DecorationShopHolder decor=GameObject.Instantiate(decorationShopPrefab);
		decor.selectTab(2);
		decor.transform.SetParent(canvas,false);

	}

	public void openAchievementDialog(){
		// The dialog needs detailInfo's achievement string; this panel is destroyed once the
		// dialog is attached.
		if(playerdata.detailInfo==null){
			Debug.LogError("playerdata.detailInfo 是空");
			return;
		}
        ZBTexasPokeGame.getInstance().getSoundManager().playButtonHitSound();
        Transform canvas=GameObject.Find("Canvas").transform;
		AchievementDialog achobj=GameObject.Instantiate(achievementDialogPrefab);
		achobj.setAchievement(playerdata.detailInfo.achievement);
		achobj.transform.SetParent(canvas,false);
		Destroy(gameObject);
	}
}
