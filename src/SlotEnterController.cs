/*
 * Gates entry to a slot by player level. The lock image shows while the level is below
 * aviliableLevel. tryEnterSlot either starts the game or shows the level-not-enough panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class SlotEnterController : MonoBehaviour
{
    public Image levelImage;
    public int aviliableLevel;
    public int targetSlot;
	
	void Start ()
    {
        if (levelImage != null)
        {
            // A level equal to aviliableLevel counts as unlocked.
            if (PlayerDataSlot.Instance.Level >= aviliableLevel)
            {
                levelImage.enabled = false;
            }
            else {
                levelImage.enabled = true;
            }
        }
	}
	
	public void tryEnterSlot()
    {
        if (PlayerDataSlot.Instance.Level >= aviliableLevel)
        {
            UISwitchManager.Instance.startGame(targetSlot);
        }
        else {
            GameObject levelPanel = GameObject.Find("Canvas/mainUI/LevelNotEnoughView");
            LevelNotEnoughViewScript levelNotEnough = levelPanel.GetComponent<LevelNotEnoughViewScript>();
            // The required level fills {0} in the text from the language service.
            levelNotEnough.detail.text = string.Format(Language.LanguageService.Instance.GetStringByKey("Slot_lock_detail", "You can unlock this slot by reaching level {0}."), aviliableLevel);
            UISwitchManager.Instance.ShowUI(levelPanel);
        }
    }
}
