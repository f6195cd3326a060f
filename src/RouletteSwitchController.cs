/*
 * Shows a level-up panel on the canvas while subscribed to PlayerDataSlot.OnLevelUp. It leaves the
 * scene by showing the Loading overlay, dropping event subscriptions, syncing money to the poker
 * player and loading the target scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class RouletteSwitchController : MonoBehaviour
{
    public GameObject topBar;
    public GameObject rootObject;
    public GameObject levelupPanel;
    public GameObject backBTN;

    public GameObject bgimg;
    // Use this for initialization
    void Start()
    {
        MonoSingletion<PlayerDataSlot>.Instance.OnLevelUp += showLevelUpUI;
    }

    public void showLevelUpUI()
    {
        GameObject t = GameObject.Instantiate(levelupPanel);
        GameObject canvas = GameObject.Find("Canvas");
        t.transform.SetParent(canvas.transform, false);
        t.transform.localScale = Vector3.one;
        t.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
    }
    public void switchToScene(string scene)
    {
        GameObject go = GameObject.Find("Canvas");
        Transform t = go.transform.Find("Loading");
        // Moving Loading to last sibling draws it above every other canvas child.
        t.SetAsLastSibling();
        t.gameObject.SetActive(true);
        SlotState.getInstance().ClearEvent();
        MonoSingletion<PlayerDataSlot>.Instance.OnLevelUp -= showLevelUpUI;
        // Passes the gap between slot money and the poker player's total to updateMoney; for
        // example, 5000 - 4200 gives 800.
        ZBTexasPoker.ZBTexasPokeGame.getInstance().player.updateMoney(MonoSingletion<PlayerDataSlot>.Instance.Money - ZBTexasPoker.ZBTexasPokeGame.getInstance().player.getTotalMoney());
        Resources.UnloadUnusedAssets();
        SceneManager.LoadScene(scene);
    }

    private void OnDestroy()
    {
        // Unsubscribing again after switchToScene is harmless, since removing an absent handler
        // from a C# event does nothing.
        MonoSingletion<PlayerDataSlot>.Instance.OnLevelUp -= showLevelUpUI;
    }

}
