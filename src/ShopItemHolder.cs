/*
 * Shows one sellable item's picture and price, and passes the item to onBuyBtnClicked when its buy
 * button is pressed; nothing happens if no handler is set.
 */
using UnityEngine;
using UnityEngine.UI;
using ZBTexasPoker;

public class ShopItemHolder : MonoBehaviour {
	public delegate void OnBuyBtnClicked(SellableItemData data);
	public OnBuyBtnClicked onBuyBtnClicked;
	public Image showWindow;
	public Text price;
    public Button buyBtn;
	
	private SellableItemData data;
	
    public void setData(SellableItemData data) {
        this.data = data;
        updateView();
    }

    private void onSpriteLoaded(Sprite sprite) {
        showWindow.sprite = sprite;
    }
	
	private void updateView(){
        // Names starting with "http" are fetched by a coroutine; all others come from a prefab.
        if (data.filename.StartsWith("http")) {
            StartCoroutine(ZBTexasPokeGame.loadSpriteFromString(data.filename, onSpriteLoaded));
        } else {
            showWindow.sprite = ZBTexasPokeGame.loadSpriteFromPrefab(data.filename);
        }
        // A zero or negative price shows the localised "Get" text.
        if (data.price > 0)
        {
            price.text = ZBTexasPokeGame.getShotStrForChips(data.price);
        }
        else {
            price.text = Language.LanguageService.Instance.GetStringByKey("Home.ItemShop.Get", "Get");
        }
	}

    public void setOwned(bool isOwned) {
        // false keeps the current price text; true replaces it with "Get".
        if (!isOwned)
            return;
        price.text = Language.LanguageService.Instance.GetStringByKey("Home.ItemShop.Get", "Get");
    }
	
	public void onBuyBtn(){
		if(onBuyBtnClicked!=null){
			onBuyBtnClicked(data);
		}
	}
}
