/*
 * Shows a gift item's name, picture and two prices: one for a single player, and one multiplied by
 * the current player count for the whole table. When either button is pressed it sends the
 * matching gift action and destroys itself. setData must run before either click, because the
 * clicks read the item and player it stores.
 */
using UnityEngine;
using UnityEngine.UI;
using ZBTexasPoker;

public class BuyItemDialog : MonoBehaviour {
    public Text title;
    public Text content;
    public Image image;
    public Button leftBtn;
    public Button rightBtn;
    public Text leftBtnText;
    public Text rightBtnText;

    PlayerData playerData;
    SellableItemData data;

    public delegate void OnBuyComplete();
    public OnBuyComplete onBuyComplete;

    void Start ()
    {
    }

    public void setData(SellableItemData data, PlayerData p, OnBuyComplete onBuyComplete)
    {
        this.data = data;
        title.text = data.name;
        image.sprite = ZBTexasPokeGame.loadSpriteFromPrefab(data.filename);
        leftBtnText.text = Language.LanguageService.Instance.GetStringByKey("Buy", "Buy") + ":" + ZBTexasPokeGame.getShotStrForChips(data.price);
        rightBtnText.text = Language.LanguageService.Instance.GetStringByKey("ForTable", "For Table") + ":" + ZBTexasPokeGame.getShotStrForChips(data.price * ZBTexasPokeGame.getInstance().getPlayerCount());

        this.playerData = p;
        this.onBuyComplete = onBuyComplete;
    }

    public void leftBtnClick()
    {
        // The completion callback runs before the gift request is sent, not on any server reply.
        if (onBuyComplete != null)
        {
            onBuyComplete();
        }
        ZBTexasPokeGame.getInstance().sendGiftAction(playerData.getId(), data.idx, data.duration);
        close();
    }

    public void rightBtnClick()
    {
        if (onBuyComplete != null)
        {
            onBuyComplete();
        }
        // "all" in place of a player id sends the gift to the whole table, matching the price
        // multiplied by the player count in setData.
        ZBTexasPokeGame.getInstance().sendGiftAction("all", data.idx, data.duration);
        close();
    }

    public void close()
    {
        Destroy(gameObject);
    }
}
