/*
 * Keeps the money text, level label and experience bar in step with PlayerDataSlot. It redraws
 * them on each updatePlayerData event, subscribing in Start and unsubscribing in OnDestroy.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using ZBTexasPoker;

public class PlayerDataController : MonoBehaviour {

    public Image levelMask;
    public Text levelText;
    public ParticleSystem addEXEffect;

    public Text moneyDisplay;

    void Start()
    {
        MonoSingletion<PlayerDataSlot>.Instance.updatePlayerData += updateLevelDisplay;
        updateLevelDisplay();
    }

    void OnDestroy()
    {
        MonoSingletion<PlayerDataSlot>.Instance.updatePlayerData -= updateLevelDisplay;
    }

    private void updateLevelDisplay()
    {
        moneyDisplay.text = ZBTexasPokeGame.getShotStrForSlot(MonoSingletion<PlayerDataSlot>.Instance.Money);
        
        levelText.text = "LV" + MonoSingletion<PlayerDataSlot>.Instance.Level;
        // Both values are floats, so the bar fills by fraction; for example, 75 of 150 experience
        // fills half of it.
        levelMask.fillAmount = MonoSingletion<PlayerDataSlot>.Instance.Experience / MonoSingletion<PlayerDataSlot>.Instance.LevelupEX;
    }

}
