/*
 * Prepares the slot scene. Awake loads the icon sprites for the current scene type into the shared
 * Setting lists. Start resets the slot state and, unless ramType is 0, begins loading Home in the
 * background without activating it. switchToScene then activates that preloaded scene, or loads
 * Home behind a loading overlay when nothing was preloaded.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Text;

public class UISwitchController : MonoBehaviour
{
    public GameObject topBar;
    public GameObject rootObject;
    public GameObject levelupPanel;
    public GameObject backBTN, bgimg;

    AsyncOperation asyncToHome;
    // Use this for initialization
    void Start()
    {
        SlotState.getInstance().State = SlotState.gameState.Normal;
        preloadAsyncToHome();
    }

    /// <summary>
    /// 预先加载游戏界面
    /// </summary>
    void preloadAsyncToHome()
    {
        // A ramType of 0 skips preloading, so switchToScene takes its on-demand load path.
        if (ZBTexasPoker.ZBTexasPokeGame.getInstance().ramType == 0)
        {
            return;
        }
        if (asyncToHome == null)
        {
            asyncToHome = SceneManager.LoadSceneAsync("Home");
            // Loading proceeds, but Home won't replace this scene until switchToScene sets
            // allowSceneActivation.
            asyncToHome.allowSceneActivation = false;
        }
    }

    public void switchToScene(string scene)
    {
        // Only Home is handled; any other name is logged and ignored.
        if (scene != "Home")
        {
            Debug.LogError("调用了switchToScene但是不是Home");
            return;
        }
        SlotState.getInstance().ClearEvent();
        Resources.UnloadUnusedAssets();
        if (asyncToHome != null)
        {
            asyncToHome.allowSceneActivation = true;
        }
        else
        {
            GameObject canvas = GameObject.Find("Canvas");
            Transform loadingTransform = canvas.transform.Find("Loading");
            // Made last sibling so the overlay draws above the other Canvas children.
            loadingTransform.SetAsLastSibling();
            loadingTransform.gameObject.SetActive(true);
            SceneManager.LoadSceneAsync(scene);
        }
    }

    private void OnDestroy()
    {

    }

    void Awake()
    {
        setUIElement();
    }
    void setUIElement()
    {
        // Already-filled lists are reused, so later scenes skip the Resources loads.
        if (Setting.iconsSprites.Count > 0)
        {
            return;
        }
        int sceneType = UISwitchManager.sceneType;
        var sceneStr = "scene" + sceneType.ToString();
        SceneInfoManager.Instance.FetchSceneInfo(sceneStr);
        Setting.iconsSprites.Clear();
        Setting.blurIcons.Clear();
        // iconList and blurIconList are read by the same index, so blurIconList must hold at least
        // as many names. Each path is "icons/" plus the name.
        for (int i = 0; i < SceneInfoManager.Instance.iconList.Count; i++)
        {
            StringBuilder iconPath = new StringBuilder();
            StringBuilder blurIconPath = new StringBuilder();
            iconPath.Append("icons/");
            iconPath.Append(SceneInfoManager.Instance.iconList[i]);
            blurIconPath.Append("icons/");
            blurIconPath.Append(SceneInfoManager.Instance.blurIconList[i]);
            var sprite = Resources.Load<Sprite>(iconPath.ToString());
            Setting.iconsSprites.Add(sprite);
            var blurSprite = Resources.Load<Sprite>(blurIconPath.ToString());
            Setting.blurIcons.Add(blurSprite);
        }
        BonusManager.BonusImgName = SceneInfoManager.Instance.bonusIcon;
        BonusManager.WildImgName = SceneInfoManager.Instance.wildIcon;
    }
}
