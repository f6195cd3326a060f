/*
 * Greys out or restores a menu button's image, label and clickability from a stored flag, which is
 * applied when the object is enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuBgButton : MonoBehaviour
{
    private Image image;
    private Text text;
    private Button button;
    /// <summary>
    /// button.interactable 与isEnable不能同时管理button与文字
    /// </summary>
    private bool isEnable = false;
    private Color disableColor = new Color(0.7f, 0.7f, 0.7f, 0.7f);

    private void Awake()
    {
        // Expects child objects named Image and Text.
        image = transform.Find("Image").GetComponent<Image>();
        text = transform.Find("Text").GetComponent<Text>();
        button = transform.GetComponent<Button>();
    }

    private void OnEnable()
    {
        if (isEnable)
        {
            button.interactable = true;

            image.color = Color.white;
            text.color = Color.white;
        }
        else
        {
            button.interactable = false;

            image.color = disableColor;
            text.color = disableColor;
        }
    }

    /// <summary>
    /// 检测按键是否可用
    /// </summary>
    public void checkButtonState(bool state)
    {
        // Only stores the flag; the look and interactable state change the next time the object is
        // enabled.
        isEnable = state;
    }
}
