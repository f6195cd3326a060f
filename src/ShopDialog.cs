/*
 * Shop dialog whose behaviour depends on an origin string that setFrom must supply before Start
 * runs. The origin names the analytics events and decides whether the ad video button shows in a
 * game. For "home", it also hides the canvas's base layer while the shop is open, and closeDialog
 * restores it.
 */
using UnityEngine;
using UnityEngine.UI;
using ZBTexasPoker;

public class ShopDialog : MonoBehaviour {
	public delegate void OnCloseBtn();
	public OnCloseBtn onCloseBtn;
    public GameObject shopTitle;
    public GameObject videoButton;
    private string from;
    public RectTransform content;
    private float lastY = 0;
    private GameObject canvas;

	// Use this for initialization
	void Start () {
        string lang = Language.LanguageService.Instance.Language.Name;
        // The title sprite is loaded from a folder named after the current language.
        Sprite title = Resources.Load<Sprite>("Sprites/home/"+lang+"/shop_title");
        shopTitle.GetComponent<Image>().sprite = title;
       
        if (ZBTexasPokeGame.getInstance().shouldShowAdButton()) {
            showAdBtn();
        } else {
            hideAdBtn();
        }
        
        if (from == "home") {
            canvas=GameObject.Find("Canvas");
            GameObject baseLayer=canvas.transform.Find("base_layer").gameObject;
            baseLayer.SetActive(false);
        }
        
        // Events are logged only when the origin is non-empty.
        if (from != null&&from!=string.Empty) {
            ZBTexasPokeGame.getInstance().flurryLogEvent(string.Format("shop_open_from_{0}", from));
        }
	}

    public void showAdBtn() {
        // When the shop is opened from a game, the button stays hidden if dontShowAdButtonInGame
        // is set.
        if (ZBTexasPokeGame.getInstance().dontShowAdButtonInGame() && from == "game")
        {
            videoButton.SetActive(false);
        }
        else {
            videoButton.SetActive(true);
        }
    }

    public void hideAdBtn() {
        videoButton.SetActive(false);
    }

    public void setFrom(string from) {
        this.from = from;
    }

    public void sendInAppPurchase(string key) {
        ZBTexasPokeGame.getInstance().getSoundManager().playButtonHitSound();
        ZBTexasPokeGame.getInstance().sendBuyChips(key);
        if (from != null && from != string.Empty)
        {
            ZBTexasPokeGame.getInstance().flurryLogEvent(string.Format("shop_prepare_buy_{0}_from_{1}", key, from));
        }
    }

    public void onBtnAdVideo() {
        // The button is hidden before the video starts so it cannot be pressed twice.
        videoButton.SetActive(false);
        ZBTexasPokeGame.getInstance().playAdVideo(from);
    }

	public void closeDialog(){
        ZBTexasPokeGame.getInstance().getSoundManager().playButtonHitSound();
        if (from != null && from != string.Empty)
        {
            ZBTexasPokeGame.getInstance().flurryLogEvent(string.Format("shop_close_from_{0}", from));
        }
        // canvas is set only when Start ran with "home", so other origins skip the restore.
        if (from == "home" && canvas!=null) {
            GameObject baseLayer = canvas.transform.Find("base_layer").gameObject;
            if (baseLayer != null && !baseLayer.activeSelf)
                baseLayer.SetActive(true);
        }
        // The close callback runs before the dialog is destroyed.
        if(onCloseBtn!=null){
			onCloseBtn();
		}
        Destroy(gameObject);
	}
}
