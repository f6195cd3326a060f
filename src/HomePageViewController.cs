/*
 * Opens the game chosen before the home scene loaded. Start reads the static loadType and asks the
 * UI switch manager to show the roulette or baccarat sub-panel; for Slot it does nothing.
 */
using UnityEngine;
using DG.Tweening;

public class HomePageViewController : MonoBehaviour
{
    public enum LoadGame
    {
        Slot, Roulette, Baccarat
    }

    /// <summary>
    /// The field is static, so it survives scene loads and another scene can set it before loading
    /// this one.
    /// </summary>
    public static LoadGame loadType = LoadGame.Slot;

    void Start()
    {
        switch (loadType)
        {
            case LoadGame.Slot:
                break;
            case LoadGame.Roulette:
                UISwitchManager.Instance.ShowSubSelectPanelForGame("roulette");
                break;
            case LoadGame.Baccarat:
                UISwitchManager.Instance.ShowSubSelectPanelForGame("bacarrat");
                break;
            default:
                break;
        }

    }
}
