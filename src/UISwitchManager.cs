/*
 * Opens and closes panels and switches scenes through a lazily created singleton. ShowUI/HideUI
 * and createUI/destroyUI animate panels with DOTween scale and color tweens. Opening a panel calls
 * TimeController.changeTimeScale and closing one calls resumeGame; the matching events are raised.
 * The manager also fills the shared icon lists for the scene type, sets the slot type and bonus
 * handler, and loads the slots and roulette scenes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using DG.Tweening;
using Language;
using System.Text;
public class UISwitchManager : MonoBehaviour
{
    public delegate void UISwitchDelegate();
    /// <summary>
    /// Raised on the singleton once a panel's opening tweens have started.
    /// </summary>
    public event UISwitchDelegate OnPageAppear;
    /// <summary>
    /// Raised on the singleton when a closing shrink finishes, just before the panel is deactivated
    /// or destroyed.
    /// </summary>
    public event UISwitchDelegate OnPageDisAppear;
    /// <summary>
    /// True while a HideUI shrink runs; this one flag blocks every HideUI call, for any panel,
    /// until the tween completes.
    /// </summary>
    bool didHideUI;
    /// <summary>
    /// Static, so the value outlives scene loads; setUIElement turns it into a key such as
    /// "scene3".
    /// </summary>
    public static int sceneType = 0;
    private BonusHandler _bonusHandler;
    /// <summary>
    /// The setter writes both _bonusHandler and bbh, so they match whenever the property is used.
    /// </summary>
    public BonusHandler bonusHandler
    {
        set
        {
            _bonusHandler = value;
            bbh = value;
        }
        get
        {
            return _bonusHandler;
        }
    }
    /// <summary>
    /// 打死都不要用
    /// </summary>
    public BonusHandler bbh;


    private static UISwitchManager mInstance = null;
    /// <summary>
    /// On first access, the component is added to the object named MonoSingletionRoot; later calls
    /// return that same component.
    /// </summary>
    public static UISwitchManager Instance
    {
        get
        {
            if (mInstance == null)
            {
                GameObject rootObj = GameObject.Find("MonoSingletionRoot");
                mInstance = rootObj.AddComponent<UISwitchManager>();
            }
            return mInstance;
        }

    }

    public void toggleUIPage(GameObject destinationUI)
    {
        if (destinationUI.activeSelf)
        {
            destinationUI.SetActive(false);
        }
        else
        {
            destinationUI.SetActive(true);
        }
    }

    ////动画
    public void ShowUI(GameObject destinationUI)
    {
        // SetUpdate(true) runs these sequences on unscaled time, so they still play after
        // changeTimeScale alters the time scale.
        MonoSingletion<TimeController>.Instance.changeTimeScale();
        destinationUI.SetActive(true);
        destinationUI.transform.SetAsLastSibling();
        // Example: scale grows from 0 to 1 over 0.5 s with an OutBack overshoot, while the panel's
        // own Image goes from transparent to half-opaque black over 1.1 s.
        destinationUI.transform.localScale = Vector3.zero;
        Image image = destinationUI.GetComponent<Image>();
        var imageColor = image.color;
        imageColor.a = 0f;
        image.color = imageColor;
        var scaleSequence = DOTween.Sequence();
        scaleSequence.SetUpdate(true);
        scaleSequence.Append(destinationUI.transform.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBack));
        scaleSequence.Play();

        var imageSequence = DOTween.Sequence();
        imageSequence.SetUpdate(true);
        imageSequence.Append(image.DOColor(new Color(0f, 0f, 0f, 0.5f), 1.1f));
        imageSequence.Play();
        // Going through Instance notifies the singleton's subscribers even when this method runs
        // on another UISwitchManager.
        if (Instance.OnPageAppear != null)
        {
            Instance.OnPageAppear();
        }
    }
    public void HideUI(GameObject destinationUI)
    {
        if (didHideUI)
        {
            return;
        }
        didHideUI = true;
        // The game resumes at once, while the panel is still shrinking.
        MonoSingletion<TimeController>.Instance.resumeGame();
        Image image = destinationUI.GetComponent<Image>();
        var imageSequence = DOTween.Sequence();
        imageSequence.SetUpdate(true);
        imageSequence.Append(image.DOColor(Color.clear, 0.2f));
        imageSequence.Play();
        var scaleSequence = DOTween.Sequence();
        scaleSequence.SetUpdate(true);
        // Deactivation and clearing the guard wait for the 0.5 s shrink to end; the color has
        // already cleared after 0.2 s.
        scaleSequence.Append(destinationUI.transform.DOScale(Vector3.zero, 0.5f).SetEase(Ease.InBack).OnComplete(() =>
         {
             if (Instance.OnPageDisAppear != null)
             {
                 Instance.OnPageDisAppear();
             }
             destinationUI.SetActive(false);
             didHideUI = false;
         }));
        scaleSequence.Play();
    }

    public void createUI(GameObject destinationUI)
    {
        MonoSingletion<TimeController>.Instance.changeTimeScale();
        // Works on a fresh copy of the prefab. It is parented under Canvas with worldPositionStays
        // false, so it keeps its local layout, then scaled to zero and centred.
        GameObject realDest = Instantiate(destinationUI);
        GameObject canvas = GameObject.Find("Canvas");
        realDest.transform.SetParent(canvas.transform, false);
        realDest.transform.localScale = Vector3.zero;
        realDest.transform.localPosition = Vector3.zero;
        Image image = realDest.GetComponent<Image>();
        var imageColor = image.color;
        imageColor.a = 0f;
        image.color = imageColor;
        var scaleSequence = DOTween.Sequence();
        scaleSequence.SetUpdate(true);
        scaleSequence.Append(realDest.transform.DOScale(Vector3.one, 0.2f));
        scaleSequence.Play();

        var imageSequence = DOTween.Sequence();
        imageSequence.SetUpdate(true);
        // Keeps the prefab's color but fades to 0.35 alpha, lighter than ShowUI's 0.5 black.
        imageSequence.Append(image.DOColor(new Color(imageColor.r, imageColor.g, imageColor.b, 0.35f), 1.1f));
        imageSequence.Play();
        if (Instance.OnPageAppear != null)
        {
            Instance.OnPageAppear();
        }
    }

    /// <summary>
    /// Closes a panel made by createUI. It resumes time, clears and shrinks the object over 0.2 s,
    /// then raises OnPageDisAppear and destroys it. Unlike HideUI, it has no guard flag.
    /// </summary>
    public void destroyUI(GameObject button)
    {
        MonoSingletion<TimeController>.Instance.resumeGame();
        Image image = button.GetComponent<Image>();
        var imageSequence = DOTween.Sequence();
        imageSequence.SetUpdate(true);
        imageSequence.Append(image.DOColor(Color.clear, 0.2f));
        imageSequence.Play();
        var scaleSequence = DOTween.Sequence();
        scaleSequence.SetUpdate(true);
        scaleSequence.Append(button.transform.DOScale(Vector3.zero, 0.2f).SetEase(Ease.InBack).OnComplete(() =>
        {
            if (Instance.OnPageDisAppear != null)
            {
                Instance.OnPageDisAppear();
            }

            GameObject.Destroy(button);
        }));
        scaleSequence.Play();

    }

    /// <summary>
    /// Loads the icon sprites the same way as UISwitchController.setUIElement, returning early once
    /// the lists are filled.
    /// </summary>
    public void setUIElement()
    {
        if (Setting.iconsSprites.Count > 0)
        {
            return;
        }
        int sceneType = UISwitchManager.sceneType;
        var sceneStr = "scene" + sceneType.ToString();
        SceneInfoManager.Instance.FetchSceneInfo(sceneStr);
        Setting.iconsSprites.Clear();
        Setting.blurIcons.Clear();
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

    public void presetSlot()
    {
        // sceneType is fixed at 3, so the switch takes case 3: PlayType.Three with the BonusContry
        // handler, and the static sceneType becomes 3.
        int sceneType = 3;
        BonusManager.getInstance();
        UISwitchManager.sceneType = sceneType;
        switch (sceneType)
        {
            case 1:
                {
                    SlotType.getInstance().type = SlotType.PlayType.One;
                    // Assigned through the property, so bbh gets the same handler.
                    UISwitchManager.Instance.bonusHandler = BonusOcean.Instance;
                }
                break;
            case 2:
                {
                    SlotType.getInstance().type = SlotType.PlayType.Two;
                    UISwitchManager.Instance.bonusHandler = BonusCity.Instance;
                }
                break;
            case 3:
                {
                    SlotType.getInstance().type = SlotType.PlayType.Three;
                    UISwitchManager.Instance.bonusHandler = BonusContry.Instance;
                }
                break;
            case 4:
                {
                    SlotType.getInstance().type = SlotType.PlayType.Four;
                    UISwitchManager.Instance.bonusHandler = BonusFamily.Instance;
                }
                break;
            case 5:
                {
                    SlotType.getInstance().type = SlotType.PlayType.Five;
                    UISwitchManager.Instance.bonusHandler = BonusShenzhen.Instance;
                }
                break;
            case 6:
                {
                    SlotType.getInstance().type = SlotType.PlayType.Six;
                    UISwitchManager.Instance.bonusHandler = BonusSky.Instance;
                }
                break;
            default:
                break;
        }
    }

    public void startGame(int type)
    {
        // A coroutine waits for the end of the frame, then unloads unused assets and loads the
        // slots scene.
        StartCoroutine(delayLoad(0.1f));
    }
    IEnumerator delayLoad(float delay)
    {
        yield return new WaitForEndOfFrame();
        Resources.UnloadUnusedAssets();
        @async = SceneManager.LoadSceneAsync("slots");
        yield return @async;
        @async = null;
    }

    #region roulette

    AsyncOperation @async;
    public void loadRoulette()
    {
        GameObject canvas = GameObject.Find("Canvas");
        Transform loadingTransform = canvas.transform.Find("Loading");
        // Shows the Canvas Loading overlay while the roulette scene loads.
        loadingTransform.gameObject.SetActive(true);
        // Seeds PlayerDataSlot's start-up money with the poker player's total money before
        // switching scenes.
        MonoSingletion<PlayerDataSlot>.Instance.setStartUpMoney(ZBTexasPoker.ZBTexasPokeGame.getInstance().player.getTotalMoney());
        SceneManager.LoadSceneAsync("roulette");
    }
    #endregion
    #region 进入轮盘
    public void ShowSubSelectPanelForGame(string game)
    {
    }
    #endregion
}
