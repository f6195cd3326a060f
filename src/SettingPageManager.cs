/*
 * Settings page. It flips the sound flag in PlayerDataSlot and swaps the button sprite to match,
 * and it forwards sharing and login to FacebookController.
 */
using UnityEngine;
using UnityEngine.UI;

public class SettingPageManager : MonoBehaviour
{
    public Button soundButton;
    public bool didShare;
    private Image sound;
    void OnEnable()
    {
        // The Image is fetched on each enable, before setSoundButton uses it, so the icon matches
        // the setting whenever the page opens.
        sound = soundButton.GetComponent<Image>();
        setSoundButton();
    }
    public void startFBShare()
    {
      FacebookController.getInstance().ShareWithFB();
        // Set once the share call returns; checkDidShare only clears it.
        didShare = true;
    }
    public void connectToFB()
    {
        FacebookController.getInstance().LoginWithFB();
    }
    public void RateUS()
    {
    
    }

    public void checkDidShare()
    {
        if (didShare)
        {

            didShare = false;
        }
    }

    public void changeSoundMode()
    {
        PlayerDataSlot.Instance.SoundOn = !PlayerDataSlot.Instance.SoundOn;
        setSoundButton();
    }
    private void setSoundButton()
    {
        if (PlayerDataSlot.Instance.SoundOn)
        {
            sound.sprite = Resources.Load<Sprite>("游戏界面/soundon");
        }
        else
        {
            sound.sprite =Resources.Load<Sprite>("游戏界面/soundoff");
        }
    }
}
