/*
 * Shows a player's action for the round as one of two markers: a lone icon on middleFlag, or a
 * flag holding an icon and a message. Both are shown and hidden only through canvas renderer
 * alpha, so the objects stay active. Awake caches middleFlag's Image and hides both markers, so
 * the show methods rely on it having run. Each show method sets a sprite, and the text ones also
 * set the message, before switching to its marker form, which hides the other form.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerRoundPot : MonoBehaviour
{
    public Sprite checkSprite;
    public Sprite callSprite;
    public Sprite betSprite;
    public Sprite blindSprite;
    public Sprite FoldSprite;
    public GameObject middleFlag;
    public GameObject flagWithText;
    Image checkImage;
    public Image callImage;
    public Text callText;
    public Image callBg;
    // Use this for initialization
    void Awake()
    {
        checkImage = middleFlag.GetComponent<Image>();
        checkImage.canvasRenderer.SetAlpha(0);
        disableFlagWithText();
    }

    void showMiddleFlag()
    {
        disableFlagWithText();
        checkImage.canvasRenderer.SetAlpha(1);
    }
    void showTextFlag()
    {

        RectTransform rt = flagWithText.GetComponent<RectTransform>();
        // The flag is widened to fit the message plus 56 units of padding, e.g. preferred width
        // 100 gives 156; the text must be set before this runs.
        rt.sizeDelta = new Vector2(callText.preferredWidth + 56, rt.sizeDelta.y);
        enableFlagWithText();
        checkImage.canvasRenderer.SetAlpha(0);
    }
    void disableFlagWithText()
    {
        callText.canvasRenderer.SetAlpha(0);
        callBg.canvasRenderer.SetAlpha(0);
        callImage.canvasRenderer.SetAlpha(0);
    }
    void enableFlagWithText()
    {
        callText.canvasRenderer.SetAlpha(1);
        callBg.canvasRenderer.SetAlpha(1);
        callImage.canvasRenderer.SetAlpha(1);
    }
    public void hideAll()
    {
        disableFlagWithText();
        checkImage.canvasRenderer.SetAlpha(0);

    }
    public void showCheckFlag()
    {
        showMiddleFlag();
        if (checkImage)
        {
            checkImage.sprite = checkSprite;
        }
    }

    public void showFoldFlag()
    {
        showMiddleFlag();
        if (checkImage)
        {
            checkImage.sprite = FoldSprite;
        }

    }

    /// <summary>
    /// With a message, fold uses the text flag and the icon inside it, unlike the no-argument
    /// overload, which uses the middle icon.
    /// </summary>
    public void showFoldFlag(string msg)
    {
        callImage.sprite = FoldSprite;
        callText.text = msg;
        showTextFlag();

    }
    public void showCallFlag(string msg)
    {
        if (callImage)
        {
            callImage.sprite = callSprite;
        }
        callText.text = msg;
        showTextFlag();
    }

    public void showBetFlag(string msg)
    {
        if (callImage)
        {
            callImage.sprite = betSprite;
        }
        callText.text = msg;
        showTextFlag();

    }

    public void showBlindFlag(string msg)
    {
        if (callImage)
        {
            callImage.sprite = blindSprite;
        }
        callText.text = msg;
        showTextFlag();
    }

    /// <summary>
    /// This returns this object's position, not middleFlag's.
    /// </summary>
    public Vector3 getMiddleFlagPosition()
    {
        return this.transform.position;
    }
    public Vector3 getTextFlagPosition()
    {
        return flagWithText.transform.position;
    }


}
