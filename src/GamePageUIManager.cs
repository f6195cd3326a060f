/*
 * Drives the in-game table screen. It shows or hides the action and wait button groups according
 * to the player's status, runs the chat, menu, daily and tournament result panels, and places
 * pop-up panels and small animations on the canvas. Most data and actions come from the
 * ZBTexasPokeGame singleton. Start hooks up a chat listener, begins loading the Home scene in the
 * background and may start the tutorial. One currentPanel tracks the dialog opened through
 * toggleDialogPanel, and saveOpenedPanel/restoreOpenedPanel set it aside while the player must
 * act, then bring it back.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using Language;
using DG.Tweening;
using UnityEngine.SceneManagement;
using ZBTexasPoker;
public class GamePageUIManager : MonoBehaviour
{
    public GameObject mCanvas;
    public GameObject mask;
    public WaitBtnGroup waitBtnGroup;
    public GameObject actionBtnGroup;
    public Text waitingMsg;

    public GameObject chatButton;
    public GameObject chatPanel;
    public GameObject chatContent;
    public InputField chatInput;

    public GameObject chatWindow;
    public GameObject gameActionWindow;
    public Image chatTabBtnImg;
    public Button chatTabBtn;
    public Image gameActionBtnImg;
    public Button gameActionBtn;
    public Text chatTabText;

    public Toggle playerChatToggle;
    public Toggle gameActionToggle;

    public GameObject playerChatSelectedText;
    public GameObject gameActiontSelectedText;
    public GameObject playerChatNormalText;
    public GameObject gameActiontNormalText;

    public PersonalPanelHolder personalPanelPrefab;
    //SNG match
    public GameObject sngResultDialog;
    public Text sngTitle;
    public Text sngMessage;
    public Image sngwin_logo;
    public Image sngwin_halo;
    public Sprite sng_crown2;
    public Sprite sng_crown3;
    public Sprite sng_crown4;
    public GameObject sngCloseBtn;
	public RectTransform sngLobbyBtn;
	public RectTransform sngPlayAgainBtn;
	public Image sngRankBg;
    public Image sngRank;
	public Sprite sngAward;
	public Sprite sngRank1;
	public Sprite sngRank2;
	public Sprite sngRank3;
    public Text sngBuyInText;
	public GameObject sngPlayAgainBtn2;

	public GameObject menuBg;
    public GameObject menuBgSNG;
    public GameObject newTableMenu;
    public RectTransform menuBgStandUp;
	public RectTransform menuBgHand;
	public GameObject dividerLine;
	public MenuBgButton menuBgLobby;
	public MenuBgButton menuBgTable;

    public SimpleAlertDialog sngalertPrefab;
    //End SNG match
    private GameObject currentPanel;
    private Text allChatContent;
    private ZBTexasPokeGame game;
    private long lastSyncTime;
    /// <summary>
    /// Panel closed by saveOpenedPanel when the player's turn starts, to be reopened by
    /// restoreOpenedPanel afterwards.
    /// </summary>
    private GameObject reopenDialog;
    /// <summary>
    /// Unsent chat input held while the chat panel is hidden for the player's turn, so it can be
    /// put back on restore.
    /// </summary>
    private string chatsaved;
    //ShopDialog
    public ShopDialog shopDialogPrefab;
    public GameObject videoButton;
    //Decoration Shop In Game
    public DecorationShopHolder decorationShopPrefab;
    //Buy Item Dialog
    public BuyItemDialog buyItemDialogPrefab;
    public DailyPanel dailyPanel;
    /// <summary>
    /// The daily panel is shown and hidden by flipping the sign of this transform's x position; a
    /// positive x counts as shown.
    /// </summary>
    private RectTransform dailyPanelTrans;
    public GameObject dailyMask;
    public TopFriendPanel topFriendPanelPrefab;
    public TopMessagePanel topMessagePanelPrefab;
    public GameObject fallingCoinsPrefab;
    public GameObject inActionImg;
    public Text inActionMsg;
    public Button tipBtn;
    public Text tipText;
    public Transform levelUpTrans;
    public Text levelUpText;
    public Transform gradeBar;
    public GameObject movingChipsLayer;
    public AnimateChips animateChipPrefab;
    /// <summary>
    /// Background load of Home started by prepareHomeScene; activation stays held until
    /// quitRoomInstant releases it.
    /// </summary>
    private AsyncOperation backToHomeAsync;

    void Awake()
    {
    }

    void Start()
    {
        // initialField must run first so that game and allChatContent are set before the chat is
        // drawn below.
        initialField();
        ZBTexasPokeGame.getInstance().currentCanvas = GameObject.Find("Canvas").transform;
        ZBTexasPokeGame.getInstance().currentSceneName = "MainGame";
        ZBTexasPokeGame.getInstance().onChatListAdded += onRoomChatChanged;
        // Called once by hand so chat lines that already exist appear at once; the handler ignores
        // both arguments.
        onRoomChatChanged(0, null);
        StartCoroutine(prepareHomeScene());
        if(ZBTexasPokeGame.getInstance().showTutorial)
        {
            startTutorial();
        }
    }

    /// <summary>
    /// Highlights the menu button only while the guide has not yet reached the menu-click stage.
    /// </summary>
    private void startTutorial() {
        TutorialManager.Instance.toNewScene("MainGame");
        GuideProcess p = TutorialManager.Instance.getCurrentGuideProcess();
        if(p < GuideProcess.GuideProcessMenuClick)
        {
            TutorialManager.Instance.setHighLight("uibtns/leftmenu", "label_click_menu", null);
        }
    }

    /// <summary>
    /// Removes the chat handler so the singleton keeps no reference to this destroyed component;
    /// guarded because getInstance may return null here.
    /// </summary>
    void OnDestroy()
    {
        ZBTexasPokeGame game = ZBTexasPokeGame.getInstance();
        if (game != null)
        {
            game.onChatListAdded -= onRoomChatChanged; 
        }
    }

    private IEnumerator prepareHomeScene() {
        // Loading starts two seconds after Start; with allowSceneActivation false the scene loads
        // but does not replace this one until quitRoomInstant allows it. The null check stops a
        // second load from being started.
        yield return new WaitForSeconds(2.0f);
        if (backToHomeAsync == null) {
            backToHomeAsync = SceneManager.LoadSceneAsync("Home");
            backToHomeAsync.allowSceneActivation = false;
        }
    }

    /// <summary>
    /// Called on each status change. On InAction, a move picked in advance in the wait group is
    /// sent at once, and the action buttons appear only if it fails (see preSelectFailedCallBack).
    /// Otherwise the action buttons are shown and any open panel is closed so it does not cover
    /// them. On WaitForAction the pre-select buttons appear, and for any other status both groups
    /// are hidden. In both of these cases a panel closed for the turn is reopened.
    /// </summary>
    public void updateActionButtons(PlayerStatus status)
    {
        if (status == PlayerStatus.InAction) {
            waitingMsg.gameObject.SetActive(false);
            waitBtnGroup.gameObject.SetActive(false);
            if (waitBtnGroup.hasPreSelect()) {
                waitBtnGroup.doPreSelectedAction(preSelectFailedCallBack);
            } else {
                actionBtnGroup.SetActive(true);
                saveOpenedPanel();
            }
            // Sound and vibration play on every InAction update, whether or not a pre-selected
            // move was sent.
            ZBTexasPokeGame.getInstance().getSoundManager().playInActionSound();
            ZBTexasPokeGame.getInstance().callSystemVibrate();
        }
        else if (status == PlayerStatus.WaitForAction)
        {
            waitingMsg.gameObject.SetActive(false);
            actionBtnGroup.SetActive(false);
            // A player whose active money is zero gets no pre-select buttons.
            if (game.player.getActiveMoney() !=0 ) {
                waitBtnGroup.gameObject.SetActive(true);  
            }  
            restoreOpenedPanel();
        }
        else
        {
            actionBtnGroup.SetActive(false);
            waitBtnGroup.gameObject.SetActive(false);
            //check opened dialog
            restoreOpenedPanel();
        }
    }

    /// <summary>
    /// During the tutorial stages from menu click up to, but not including, dealer tip, nothing is
    /// closed, so the panels the guide is showing stay open.
    /// </summary>
    private void saveOpenedPanel() {
        if(ZBTexasPokeGame.getInstance().showTutorial)
        {
            GuideProcess curgp = TutorialManager.Instance.getCurrentGuideProcess();
            if ( (curgp >= GuideProcess.GuideProcessMenuClick) && (curgp < GuideProcess.GuideProcessDealerTip) ){
                return;
            }
        }
        if (currentPanel != null) {
            reopenDialog = currentPanel;
            if (reopenDialog == chatPanel) {
                // Typed text is moved aside and the field cleared before closing;
                // restoreOpenedPanel puts it back.
                chatsaved = chatInput.text;
                chatInput.text = string.Empty;
            }
            closeCurrentPanel();
        }
    }

    /// <summary>
    /// Uses the same tutorial stage guard as saveOpenedPanel, so a panel is neither saved nor
    /// restored during those steps.
    /// </summary>
    private void restoreOpenedPanel() {
        if(ZBTexasPokeGame.getInstance().showTutorial)
        {
            GuideProcess curgp = TutorialManager.Instance.getCurrentGuideProcess();
            if ((curgp >= GuideProcess.GuideProcessMenuClick) && (curgp < GuideProcess.GuideProcessDealerTip)) {
                return;
            }
        }
        if (reopenDialog != null) {
            // Reopens by toggling, which relies on the panel still being inactive at this point.
            toggleDialogPanel(reopenDialog);
            if (reopenDialog == chatPanel) {
                chatInput.text = chatsaved;
                chatsaved = string.Empty;
            }
            reopenDialog = null;
        }
    }
    
    private void initialField()
    {
        if (chatContent != null)
        {
            allChatContent = chatContent.GetComponent<Text>();

        }
        // The game-action tab is the default view; onSwitch changes it later.
        showGameAction();
        game = ZBTexasPokeGame.getInstance();
        if (ZBTexasPokeGame.getInstance().shouldShowAdButton())
        {
            showAdBtn();
        }
        else
        {
            hideAdBtn();
        }
        dailyPanelTrans = dailyPanel.GetComponent<RectTransform>();
    }
    
    public void showAdBtn()
    {
        // Even when ads are allowed, this second setting can still keep the video button hidden
        // inside a game.
        if(ZBTexasPokeGame.getInstance().dontShowAdButtonInGame())
        {
            videoButton.SetActive(false);
        }else
        {
            videoButton.SetActive(true);
        }
        
    }
    
    public void hideAdBtn() {
        videoButton.SetActive(false);
    }

    /// <summary>
    /// Rebuilds the whole chat text from the singleton on each change instead of appending the new
    /// entry.
    /// </summary>
    public void onRoomChatChanged(int type, ChatData newdata)
    {
        if (allChatContent != null)
        {
            allChatContent.text = ZBTexasPokeGame.getInstance().getAllChatToPlayer();
            // The height is set to the text's preferred height so the content rect fits all the
            // lines.
            allChatContent.GetComponent<RectTransform>().sizeDelta = new Vector2(0, allChatContent.preferredHeight);
            // The content is shifted up by however much its height exceeds 644, floored at zero;
            // e.g. a preferred height of 900 gives 256, and 500 gives 0. This keeps the newest
            // lines in view.
            float anchy = allChatContent.preferredHeight - 644;
            anchy = (anchy<0)?0:anchy;
            allChatContent.GetComponent<RectTransform>().anchoredPosition=new Vector2(0, anchy);
        }
    }

    /// <summary>
    /// A different open panel is closed first so the two do not overlap. The chat panel is then
    /// toggled, the chat button is made visible, and the daily panel is slid away.
    /// </summary>
    public void toggleChatPanel()
    {
        if (chatPanel != null)
        {
            if (currentPanel != null && currentPanel != chatPanel)
            {
                toggleDialogPanel(currentPanel);
            }
            toggleDialogPanel(chatPanel);
            if (!chatButton.activeSelf) chatButton.SetActive(true);
            hideDailyPanel();
        }
    }
    
    public void onBtnAdVideo() {
        ZBTexasPokeGame.getInstance().playAdVideo("game");
    }

    /// <summary>
    /// The click sound plays even when the panel is null. Opening sets currentPanel, closing clears
    /// it, and the mask follows the panel's new active state.
    /// </summary>
    public void toggleDialogPanel(GameObject dialogPanel)
    {
		ZBTexasPokeGame.getInstance().getSoundManager().playButtonHitSound();
        if (dialogPanel != null)
        {
            if (dialogPanel.activeSelf)
            {
                dialogPanel.SetActive(false);
                currentPanel = null;
            }
            else
            {
                dialogPanel.SetActive(true);
                currentPanel = dialogPanel;
            }
            if (mask != null) {
                mask.SetActive(dialogPanel.activeSelf);
            }
        }
    }
    
    /// <summary>
    /// Also re-shows the chat button, whether or not a panel was open.
    /// </summary>
    public void closeCurrentPanel() {
        if (currentPanel != null)
        {
            toggleDialogPanel(currentPanel);
        }
        if (!chatButton.activeSelf) chatButton.SetActive(true);
    }

    public void sendChat(string text)
    {
        ZBTexasPokeGame.getInstance().getSoundManager().playButtonHitSound();
        // Angle brackets are removed because a Unity Text with rich text on would read them as
        // markup tags. Newlines are removed so each message stays on one line.
        text = text.Replace("<", string.Empty).Replace(">", string.Empty).Replace("\n", string.Empty);
        ZBTexasPokeGame.getInstance().sendChat("table",text);
        chatInput.text = string.Empty;
        
    }

    public void sendChatAndClose(Text text)
    {
        sendChat(text.text);
        closeCurrentPanel();
    }

    /// <summary>
    /// In a tournament room the player must confirm first, and only button index 0 leads to
    /// leaving. Other rooms are left at once.
    /// </summary>
    public void quitRoom()
	{
		ZBTexasPokeGame.getInstance().getSoundManager().playButtonHitSound();
		closeCurrentPanel();
        if (game.isSngroom()) {
            SimpleAlertDialog dialog = SimpleAlertDialog.createAndAdd(sngalertPrefab,mCanvas.transform,"Leave SNG","Are you sure you want to levaving tournament");
            dialog.onButton=delegate(int idx) {
                if (idx==0) {
                    quitSngRoom();
                }
            };
        } else {
            quitRoomInstant();
        }
    }
    
    /// <summary>
    /// While a tournament result is still due to be shown, the confirmed leave does nothing.
    /// </summary>
    private void quitSngRoom() {
        if (ZBTexasPokeGame.getInstance().shouldShowSngResult()) {
            return;
        }
        quitRoomInstant();
    }
    
    public void quitRoomInstant() {
        // The daily reward index and remaining time are saved before leaving, so the reward
        // countdown can carry on in the Home scene.
        ZBTexasPokeGame.getInstance().saveCurrentRewardIdxAndTime(dailyPanel.getCurrentRewardIdx(),dailyPanel.getTimespan());
        ZBTexasPokeGame.getInstance().quitRoom();
        // If prepareHomeScene has not yet begun its load, which happens during the first two
        // seconds, Home is loaded at once instead.
        if (backToHomeAsync != null) {
            backToHomeAsync.allowSceneActivation = true;
        } else {
            Debug.LogError("async == null");
            SceneManager.LoadScene("Home");
        }
    }
    
    public void restartSngRoom() {
        // A false result means the player cannot cover another buy-in, so the shop is opened
        // instead of the table continuing.
        bool enough = ZBTexasPokeGame.getInstance().restartSngRoom();
        if (!enough) {
            closeCurrentPanel();
            onOpenShopDialog();
        } else {
			sngPlayAgainBtn2.SetActive(false);
            closeCurrentPanel();
        }
    }
    
	/// <summary>
	/// Changes the table and closes any open panel.
	/// </summary>
	public void changeRoom()
	{
		ZBTexasPokeGame.getInstance().getSoundManager().playButtonHitSound();
		ZBTexasPokeGame.getInstance().changeRoom();
		closeCurrentPanel();
	}
	
	/// <summary>
	/// Stands the player up and closes any open panel.
	/// </summary>
	public void standUp()
	{
		ZBTexasPokeGame.getInstance().getSoundManager().playButtonHitSound();
		ZBTexasPokeGame.getInstance().standUpReally();
		closeCurrentPanel();
	}

	/// <summary>
	/// Each call creates a new panel. SetParent with false keeps the prefab's local layout values
	/// instead of its world position.
	/// </summary>
	public  void showUserDetailInfo(PlayerData player)
	{
        PersonalPanelHolder personalPanel = Instantiate(personalPanelPrefab);
        personalPanel.setUserPlayerData(player);
        personalPanel.transform.SetParent(mCanvas.transform, false);
	}
		
	public void openDecorantionShop(PlayerData player)
	{
		ZBTexasPokeGame.getInstance().getSoundManager().playButtonHitSound();
        Transform currentCanvas = mCanvas.transform;
        
        DecorationShopHolder decorationShop = Instantiate(decorationShopPrefab, Vector3.zero, Quaternion.identity);
		decorationShop.transform.SetParent(currentCanvas,false);
		// The decoration shop opens on tab index 3.
		decorationShop.selectTab(3);
        decorationShop.setPlayerData(player);
	}

    public void openBuyItemDialog(SellableItemData data,PlayerData player,BuyItemDialog.OnBuyComplete onBuyComplete)
    {
        ZBTexasPokeGame.getInstance().getSoundManager().playButtonHitSound();
        Transform currentCanvas=mCanvas.transform;
        
        BuyItemDialog buyItemDialog = Instantiate(buyItemDialogPrefab, Vector3.zero, Quaternion.identity);
        buyItemDialog.setData(data,player,onBuyComplete);
        buyItemDialog.transform.SetParent(currentCanvas,false);
    }
    
    public void closeSNGResult()
    {
        toggleDialogPanel(sngResultDialog);
    }
    
	/// <summary>
	/// With selfFlag true, only the lobby button is offered; otherwise the close button, play-again
	/// button and buy-in text are shown. The prize shown is chips×4 for first place, and in a
	/// nine-player match chips×2 for second and chips×1.5 for third; e.g. 1000 gives 4000, 2000 and
	/// 1500. Any other place, including second or third when nineplayer is false, uses the
	/// thanks-for-playing layout and no win sound.
	/// </summary>
	public void showSNGResult(int position, bool nineplayer, long chips,bool selfFlag=false)
	{
		if (selfFlag) {
			sngCloseBtn.SetActive(false);
			sngPlayAgainBtn.gameObject.SetActive(false);
			sngBuyInText.gameObject.SetActive(false);
			sngLobbyBtn.gameObject.SetActive (true);
		} else {
			sngCloseBtn.SetActive(true);
			sngPlayAgainBtn.gameObject.SetActive(true);
            sngBuyInText.gameObject.SetActive(true);
			sngLobbyBtn.gameObject.SetActive (false);
		}
        sngTitle.text = Language.LanguageService.Instance.GetStringByKey("Game.SNGResult.Congratulations", "Congratulations");
        sngBuyInText.text = string.Format("{0} {1}",Language.LanguageService.Instance.GetStringByKey("Home.TableEdit.BuyIn","Buy in"),ZBTexasPokeGame.getShotStrForChips(ZBTexasPokeGame.getInstance().getSngbuyin()));
		sngRank.gameObject.SetActive(true);
		sngRankBg.sprite = sngAward;
		sngPlayAgainBtn2.gameObject.SetActive(true);
		bool successful = true;
		if (position == 1) {
			sngRank.sprite= sngRank1;
			sngwin_halo.gameObject.SetActive (true);
			sngMessage.text = Language.LanguageService.Instance.GetStringByKey("Game.SNGResult.FirstPlace","You finished in 1st place and won")+" $"+ZBTexasPokeGame.getShotStrForChips(chips*4)+" "
                +Language.LanguageService.Instance.GetStringByKey("Game.SNGResult.Chips","chips")+".";
		} else if (nineplayer && position == 2) {
			sngRank.sprite= sngRank2;
			sngwin_halo.gameObject.SetActive (true);
			sngwin_logo.sprite = sng_crown2;
            sngMessage.text = Language.LanguageService.Instance.GetStringByKey("Game.SNGResult.SecondPlace","You finished in 2nd place and won")+" $"+ZBTexasPokeGame.getShotStrForChips(chips*2)+" "
                +Language.LanguageService.Instance.GetStringByKey("Game.SNGResult.Chips","chips")+".";
		} else if (nineplayer && position == 3) {
			sngRank.sprite= sngRank3;
			sngwin_halo.gameObject.SetActive (true);
			sngwin_logo.sprite = sng_crown3;
            // The product is cast back to long, so fractions are dropped: 333 chips gives 499.5,
            // shown as 499.
            sngMessage.text = Language.LanguageService.Instance.GetStringByKey("Game.SNGResult.ThirdPlace","You finished in 3rd place and won")+" $"+ZBTexasPokeGame.getShotStrForChips((long)(chips*1.5))+" "
                +Language.LanguageService.Instance.GetStringByKey("Game.SNGResult.Chips","chips")+".";
		} else {
			sngRank.gameObject.SetActive(false);
			sngwin_halo.gameObject.SetActive (false);
			sngRankBg.sprite = sng_crown4;
            sngTitle.text= Language.LanguageService.Instance.GetStringByKey("Game.SNGResult.ThanksForPlaying", "Thanks for playing");
			sngwin_logo.sprite = sng_crown4;
            sngMessage.text = Language.LanguageService.Instance.GetStringByKey("Game.SNGResult.FinishedFirstPart","You finished with ")+position+Language.LanguageService.Instance.GetStringByKey("Game.SNGResult.FinishedLastPart"," place. And lose your money!");
			successful = false;
		}
        // The dialog is opened by toggling, so it is expected to be closed when this runs.
        toggleDialogPanel(sngResultDialog);
        if (successful) {
            ZBTexasPokeGame.getInstance().getSoundManager().playSngWinSound();
        }
    }
    
    /// <summary>
    /// Called with the result of a pre-selected move; on failure the player gets the action buttons
    /// to choose by hand.
    /// </summary>
    private void preSelectFailedCallBack(bool succ, string result) {
        if (!succ) {
            actionBtnGroup.SetActive(true);
        }
    }

    public void onOpenShopDialog()
    {
		ZBTexasPokeGame.getInstance().getSoundManager().playButtonHitSound();
        Transform currentCanvas=mCanvas.transform;
        
        ShopDialog shopDialog = Instantiate(shopDialogPrefab, Vector3.zero, Quaternion.identity);
        // Tells the shop it was opened from the game scene.
        shopDialog.setFrom("game");
        shopDialog.transform.SetParent(currentCanvas,false);
    }
    
    public void onOpenHandsDialog(GameObject dialogPanel) {
        closeCurrentPanel();
        toggleDialogPanel(dialogPanel);
        // At the first visit in the tutorial, the hand-ranks dialog is highlighted and the guide
        // moves to the hand-click stage. The dialog closes itself after 3.5 seconds, which moves
        // the guide on to the instruction stage.
        if(ZBTexasPokeGame.getInstance().showTutorial &&
           TutorialManager.Instance.getCurrentGuideProcess() < GuideProcess.GuideProcessHandClick)
        {
            TutorialManager.Instance.CancelHighLight();
            TutorialManager.Instance.setHighLight("handranks_dialog", "label_hand_instruction", dialogPanel.transform);
            TutorialManager.Instance.setCurrentGuideProcess(GuideProcess.GuideProcessHandClick);
            StartCoroutine(delayCloseHandsDialog());
        }
    }

    private IEnumerator delayCloseHandsDialog() {
        yield return new WaitForSeconds(3.5f);
        closeHandsDialogWhenClickMask();
    }

    private void closeHandsDialogWhenClickMask() {
        TutorialManager.Instance.CancelHighLight();
        closeCurrentPanel();
        TutorialManager.Instance.setCurrentGuideProcess(GuideProcess.GuideProcessShowInstruction);
	}
	
	/// <summary>
	/// Tournament rooms use their own menu. For other rooms, the stand-up layout and the button
	/// states are refreshed before the menu is shown, so they match the current seat and status.
	/// </summary>
	public void toggleMenuBg()
    {
        if (game.isSngroom()) {
            toggleDialogPanel(menuBgSNG);
        } else {
            checkStandUp();
			checkPlayerStatus ();
			toggleDialogPanel(menuBg);
		}
        hideDailyPanel();
        // The first time in the tutorial, the menu opening moves the highlight to the hand button
        // and the guide to the menu-click stage.
        if(ZBTexasPokeGame.getInstance().showTutorial &&
           TutorialManager.Instance.getCurrentGuideProcess() < GuideProcess.GuideProcessMenuClick)
        {
            TutorialManager.Instance.setMenuChecked();
            TutorialManager.Instance.CancelHighLight();
            TutorialManager.Instance.setHighLight("menubg/hand", "label_click_hand", null);
            TutorialManager.Instance.setCurrentGuideProcess(GuideProcess.GuideProcessMenuClick);
        }
	}
	
	/// <summary>
	/// When the player is standing, the stand-up entry and divider are hidden, the hand button
	/// moves from y -330 up to -240, and the menu shrinks from 394 to 304 high. Both changes are
	/// the same 90 units.
	/// </summary>
	private void checkStandUp()
	{
		if (ZBTexasPokeGame.getInstance().player.getStandUp()) {
			menuBgStandUp.gameObject.SetActive(false);
			menuBgHand.anchoredPosition = new Vector2(0,-240);
			menuBg.GetComponent<RectTransform>().sizeDelta = new Vector2(320,304);
            dividerLine.SetActive(false);
		} else {
			menuBgStandUp.gameObject.SetActive(true);
			menuBgHand.anchoredPosition = new Vector2(0,-330);
			menuBg.GetComponent<RectTransform>().sizeDelta = new Vector2(320,394);
            dividerLine.SetActive(true);
		}
	}
	
	/// <summary>
	/// The lobby and table buttons get false while the player is taking part in a hand, and true
	/// otherwise.
	/// </summary>
	private  void checkPlayerStatus()
	{
		PlayerStatus status = ZBTexasPokeGame.getInstance().player.getCurrentStatus();
		if (status == PlayerStatus.InAction || status == PlayerStatus.WaitForAction) {
			menuBgLobby.checkButtonState(false);
			menuBgTable.checkButtonState(false);
		} else {
			menuBgLobby.checkButtonState(true);
			menuBgTable.checkButtonState(true);
		}
	}

    public void toggleDailyPanel(GameObject dialogPanel)
    {
		ZBTexasPokeGame.getInstance().getSoundManager().playButtonHitSound();
        dailyPanel.hideBubble();
        // Flipping the x sign moves the panel between its two places, e.g. -300 to 300 and back.
        // The mask is toggled to match, and the open menu is closed.
        dailyPanelTrans.anchoredPosition = new Vector2(dailyPanelTrans.anchoredPosition.x * -1, dailyPanelTrans.anchoredPosition.y);
        dailyMask.SetActive(!dailyMask.activeSelf);
        hideMenuBg();
    }
    
    public void hideDailyPanel() {
        // Only a shown panel (positive x) is flipped, so calling this when the panel is already
        // hidden changes nothing.
        if (dailyPanelTrans.anchoredPosition.x > 0) { //show, should to hide
            dailyPanelTrans.anchoredPosition = new Vector2(dailyPanelTrans.anchoredPosition.x * -1, dailyPanelTrans.anchoredPosition.y);
            dailyMask.SetActive(false);
        }
    }

    /// <summary>
    /// Only closes the menu for the current room type; it never opens one, because it toggles only
    /// when the menu is active.
    /// </summary>
    private void hideMenuBg() {
        if(game.isSngroom())
        {
            if (menuBgSNG.activeSelf)
            {
                toggleDialogPanel(menuBgSNG);
            }
        }else
        {
            if(menuBg.activeSelf) {
                toggleDialogPanel(menuBg);
            }
        }
    }
    
    public void hideBtnGroup()
    {
        waitBtnGroup.gameObject.SetActive(false);
        actionBtnGroup.SetActive(false);
    }

    /// <summary>
    /// Sends six chips one after another. Speed is a fixed eighth of the distance, so each flight
    /// takes about the same time for any distance. The gap between chips is 0.03/speed; e.g. a
    /// distance of 400 gives speed 50 and a gap of 0.0006 seconds. Each chip destroys itself
    /// through the arrival callback.
    /// </summary>
    private IEnumerator showAnimateChips(Vector3 start,Vector3 destination)
	{
		int count = 6;
		float distance = Vector3.Distance (start,destination);
		float speed = distance / 8;
		float wait = 0.03f / speed;
		for (int i=0; i < count; i ++) {
			AnimateChips ac = Instantiate(animateChipPrefab);
			ac.transform.SetParent(movingChipsLayer.transform,false);
			ac.setStartAndDestinationAndSpeed(start,destination,speed,(chips) => {
                Destroy(chips.gameObject);
            });
			yield return new WaitForSeconds (wait);
		}
		yield return null;
	}

    /// <summary>
    /// Grows the banner from zero to full size in 0.15 seconds with a DOTween scale tween.
    /// </summary>
    private void doScaleAnimation() {
        float moveTime = 0.15f;
        levelUpTrans.localScale = Vector3.zero;
        levelUpTrans.DOScale(Vector3.one,moveTime);
    }

    /// <summary>
    /// Shows three messages, each popped in and held for 1.5 seconds, then hides the banner after
    /// about 4.5 seconds. The reward line shows the level followed by K; e.g. level 5 shows "Reward
    /// 5K Chips!". Chips fly to the grade bar with that third message.
    /// </summary>
    private IEnumerator showLevelUpMsgNew(int level) {
        float duration = 1.5f;
        levelUpTrans.gameObject.SetActive(true);
        levelUpText.text = Language.LanguageService.Instance.GetStringByKey("Game.LevelUp","Level Up!");
        doScaleAnimation();
        yield return new WaitForSeconds(duration);
        levelUpText.text = string.Format("{0} {1} {2}!",Language.LanguageService.Instance.GetStringByKey("Game.Level","Level"),level
                                         ,Language.LanguageService.Instance.GetStringByKey("Game.Reached","Reached"));
        doScaleAnimation();
        yield return new WaitForSeconds(duration);
        levelUpText.text = string.Format("{0} {1}K {2}!",Language.LanguageService.Instance.GetStringByKey("Game.Reward","Reward"),level
                                         ,Language.LanguageService.Instance.GetStringByKey("Game.SNGResult.Chips","Chips"));
        doScaleAnimation();
        StartCoroutine(showAnimateChips(levelUpTrans.position,gradeBar.position));
        yield return new WaitForSeconds(duration);
        levelUpTrans.gameObject.SetActive(false);
    }

    public void showLevelUpMessage(int level)
    {
        StartCoroutine(showLevelUpMsgNew(level));
    }
    
    public void showSmallBlindChangeMessage(long smallBlind)
    {
        
        TopMessagePanel topMsgPanel = Instantiate(topMessagePanelPrefab);
        topMsgPanel.transform.SetParent(mCanvas.transform, false);
        // The big blind is always taken as twice the small blind; e.g. 50 shows as $50/$100 before
        // short-number formatting.
        long bigBlind = smallBlind*2;
        string message = Language.LanguageService.Instance.GetStringByKey("Game.BlindsChange","Blinds are now")+
            " $"+ZBTexasPokeGame.getShotStrForChips(smallBlind) + "/$" + 
                ZBTexasPokeGame.getShotStrForChips(bigBlind);
        topMsgPanel.setMessage(message);
        // Blind changes use the false background, and achievement messages use the true one.
        topMsgPanel.setBgImage(false);
        topMsgPanel.show();
    }

    public void showTopFriendRequestMsg(PlayerData pdata) {
        TopFriendPanel topFriendPanel = Instantiate(topFriendPanelPrefab);
        topFriendPanel.transform.SetParent(mCanvas.transform, false);
        topFriendPanel.showFriendRequest(pdata);
    }
    
    public void showAreFriendsMsg(string nickname, string headImage) {
        TopFriendPanel topFriendPanel = Instantiate(topFriendPanelPrefab);
        topFriendPanel.transform.SetParent(mCanvas.transform, false);
        topFriendPanel.showAreFriendsMsg(nickname,headImage);
    }

    public void showAchievementMessage(string msg)
    {

        TopMessagePanel topMsgPanel = Instantiate(topMessagePanelPrefab);
        topMsgPanel.transform.SetParent(mCanvas.transform, false);
        topMsgPanel.setMessage(msg);
        topMsgPanel.setBgImage(true);
        topMsgPanel.show();
    }
    
    public void showFallingCoins() {
        GameObject fallingCoins = Instantiate(fallingCoinsPrefab);
        fallingCoins.transform.SetParent(mCanvas.transform, false);
        // Each coin effect is destroyed two seconds after it is created.
        Destroy(fallingCoins, 2);
    }

    public void tipTheDealer() {
        ZBTexasPokeGame.getInstance().getSoundManager().playChipSound();
        ZBTexasPokeGame.getInstance().tipTheDealer();
        
        // The button stays disabled and grey for one second so that repeated taps cannot send
        // several tips in a row.
        tipBtn.interactable = false;
        tipText.color = Color.gray;
        StartCoroutine(delayEnableTipBtn());
    }

    private IEnumerator delayEnableTipBtn() {
        yield return new WaitForSeconds(1);
        tipBtn.interactable = true;
        tipText.color = Color.white;
    }

    /// <summary>
    /// Toggles in a group fire both for the one turning off and the one turning on. Returning on
    /// false makes each switch act once, based on which toggle is now on.
    /// </summary>
    public void onSwitch(bool ison)
    {
        if (!ison)
        {//当等于false时不响应
            return;
        }

        if (playerChatToggle.isOn)
        {
            showPlayerChat();
        }
        else
        {
            showGameAction();
        }       
    }

    /// <summary>
    /// Shows the chat window and marks its tab text as selected, the opposite of showGameAction.
    /// </summary>
    public void showPlayerChat()
    {
        chatWindow.SetActive(true);
        gameActionWindow.SetActive(false);
        playerChatSelectedText.SetActive(true);
        playerChatNormalText.SetActive(false);
        gameActiontSelectedText.SetActive(false);
        gameActiontNormalText.SetActive(true);
    }

    public void showGameAction()
    {
        chatWindow.SetActive(false);
        gameActionWindow.SetActive(true);
        playerChatSelectedText.SetActive(false);
        playerChatNormalText.SetActive(true);
        gameActiontSelectedText.SetActive(true);
        gameActiontNormalText.SetActive(false);
    }
}
