/*
 * Switches the gift UI between the send, collect and no-gift panels. Setting Type shows the
 * matching panel and hides the other two, and the three public methods let buttons set it.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Gift panel controller. girlSlot中的赠送金币界面
/// </summary>
public class GiftPanelController : MonoBehaviour
{

    public Button sendGiftsBtn;
    public Button collectGiftBtn;
    public Button closeGiftBtn;

    public GameObject SendGiftsPanel;

    public GameObject CollectGiftsPanel;

    public GameObject NoGiftPanel;

    private GiftPanelType type;

    public GiftPanelType Type
    {
        get
        {
            return type;
        }
        set
        {
            type = value;
            // Each panel receives the result of its own comparison, so exactly one of the three is
            // active after any assignment.
            SendGiftsPanel.SetActive(value == GiftPanelType.sendGifts);
            CollectGiftsPanel.SetActive(value == GiftPanelType.CollectGifts);
            NoGiftPanel.SetActive(value == GiftPanelType.noGift);
        }
    }

    void Start()
    {
        // Setting the property rather than the field makes the panels match the default state.
        Type = GiftPanelType.noGift;
    }

    public void SwitchToSend()
    {
        Type = GiftPanelType.sendGifts;
    }

    public void SwitchToCollect()
    {
        Type = GiftPanelType.CollectGifts;
    }

    public void SwitchToNo()
    {
        Type = GiftPanelType.noGift;
    }

    /// <summary>
    /// Gift panel type.
    /// </summary>
    public enum GiftPanelType
    {
        sendGifts,
        CollectGifts,
        noGift
    }
}
