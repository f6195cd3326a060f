/*
 * Drives tutorial highlighting: setHighLight moves a target under the tutorial mask so it shows
 * through, and shows a label inside the mask. CancelHighLight hides the mask and labels and moves
 * every target back to its old parent. toNewScene must run first in each scene to find the Canvas
 * and its tutorial_mask child, and in MainGame it also hooks mask clicks. A mask click cancels
 * only after setCanCancel, and runs clickMaskDelegate first. The class also keeps a menu-checked
 * flag and the current GuideProcess for other code to read.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.UI;
/*
 * Tutorial的主要類別
 * 繼承自MonoSingletion 不會隨著場景的換而destroy
 */
public class TutorialManager : MonoSingletion<TutorialManager>
{
    private GameObject tutorialMask;		//小遮罩
    private Transform canvas;			//主場景的Canvas
    private RectTransform labelRect;
    private Text text;
    private List<GameObject> labelList;		//所有的label的list
    private List<GameObject> highLightObjList;	//所有被挖洞的list
    /// <summary>
    /// Maps each moved object to the parent it had before, so CancelHighLight can put it back.
    /// </summary>
    private Dictionary<GameObject, Transform> objParentDict;	//存放被挖洞object和其parent的dictionary
    private bool menuChecked;		//點過打開menu後為true
    private GuideProcess currentGuideProcess;	//目前在進行的教學步驟
    private bool canCancel;			//是否可以取消highlight的標記
    /*挖洞時會有的clickMask事件委派 參數為function pointer
     * 代表clickMask的事件另外抽出給其他物件定義
     */
    public delegate void ClickMaskDelegate();
    public ClickMaskDelegate clickMaskDelegate;

    //初始化highLight會顯示的labelList
    List<GameObject> GettLabelList()
    {
        if (labelList == null)
        {
            labelList = new List<GameObject>();
        }
        return labelList;
    }

    //初始化被挖洞的objectList
    List<GameObject> GetHighLightObjList()
    {
        if (highLightObjList == null)
        {
            highLightObjList = new List<GameObject>();
        }
        return highLightObjList;
    }

    //初始化被挖洞的objectParentList
    Dictionary<GameObject, Transform> GetObjParentDict()
    {
        if (objParentDict == null)
        {
            objParentDict = new Dictionary<GameObject, Transform>();
        }
        return objParentDict;
    }

    //設定menuChecked的boolean值
    public void setMenuChecked()
    {
        menuChecked = true;
    }

    //傳回menuChecked的boolean值
    public bool getMenuChecked()
    {
        return menuChecked;
    }

    //設定目前進行的教學步驟
    public void setCurrentGuideProcess(GuideProcess process)
    {
        currentGuideProcess = process;
    }

    //回傳目前進行的教學步驟
    public GuideProcess getCurrentGuideProcess()
    {
        Debug.LogError("currentprocess :" + currentGuideProcess);
        return currentGuideProcess;
    }

    //真正取消遮罩中挖洞的方法
    public void CancelHighLight()
    {
        // Further mask clicks do nothing until setCanCancel is called again.
        canCancel = false;
        tutorialMask.SetActive(false);
        foreach (GameObject element in GetHighLightObjList())
        {
            if (element != null)
            {
                // Objects in highLightObjList are destroyed, not restored; targets moved by
                // reorderTheObj are tracked separately in objParentDict.
                Destroy(element);
            }
        }

        foreach (GameObject element in GettLabelList())
        {
            if (element != null)
            {
                element.SetActive(false);
            }
        }

        foreach (KeyValuePair<GameObject, Transform> kvp in GetObjParentDict())
        {
            if (kvp.Key != null && kvp.Value != null)
            {
                kvp.Key.transform.parent = kvp.Value;

                //回復mask修改前的parent 這個objectCanvas的sorting order
                if (kvp.Key.name == "action_group")
                {
                    Debug.LogError("action_group canvas before");
                }
                Canvas aCanvas = kvp.Key.GetComponent<Canvas>();
                if (aCanvas != null)
                {
                    // overrideSorting is set to true whatever its value was before the highlight.
                    aCanvas.overrideSorting = true;
                    if (kvp.Key.name == "action_group")
                    {
                        Debug.LogError("action_group canvas after");
                    }
                }

                // The Canvas override of its direct children is restored too, as reorderTheObj
                // switched it off.
                foreach (Transform child in kvp.Key.transform)
                {

                    aCanvas = child.GetComponent<Canvas>();
                    if (aCanvas != null)
                    {
                        aCanvas.overrideSorting = true;
                    }
                }
            }
        }
        //清除已經被highLight的物件list
        GetHighLightObjList().Clear();
        //清除已經被highLight的label list
        GettLabelList().Clear();
        //清除已經被highLight的物件的parent list
        GetObjParentDict().Clear();

    }
    //下場景時根據場景name設定tutorialMask
    public void toNewScene(string sceneName)
    {
        GameObject canvasObj = GameObject.Find("Canvas");
        canvas = canvasObj.transform;
        tutorialMask = canvas.Find("tutorial_mask").gameObject;
        // Only in MainGame is onClickMask attached to the mask.
        if (sceneName == "MainGame")
        {
            //呼叫後可設定遮罩被點到後要做的事情
            EventTriggerListener.Get(tutorialMask).onClick = onClickMask;
        }
    }

    //被外部呼叫要求設定highLight path:被挖洞的object路徑,labelName:label路徑，go:null則由path計算，否則直接傳入物件
    public void setHighLight(string path, string labelName, Transform go = null)
    {
        // Several highlights can be active at once; each adds its target and label, and one
        // CancelHighLight undoes them all.
        tutorialMask.SetActive(true);
        reorderTheObj(path, go);
        //找到label物件
        GameObject label = canvas.Find(string.Format("tutorial_mask/{0}", labelName)).gameObject;
        label.SetActive(true);
        GettLabelList().Add(label);
    }

    //把要挖洞的物件移到遮罩底下 並取消其Canvas的排序覆蓋
    void reorderTheObj(string path, Transform go = null)
    {
        // Highlighting the same object twice before CancelHighLight throws at the dictionary Add,
        // because that key already exists.
        Transform obj = null;
        //傳入物件為null則直接用路徑計算
        if (go != null)
        {
            obj = go;
        }
        else
        {
            // The path is relative to the scene Canvas, so "A/B" finds child B of the Canvas child
            // A.
            obj = canvas.Find(path);
        }
        //存parent
        GetObjParentDict().Add(obj.gameObject, obj.parent);
        //設為mask的child
        obj.parent = tutorialMask.transform;
        //強制遮罩蓋過要被挖洞的object
        Canvas canvasOfObj = obj.GetComponent<Canvas>();
        // Turning overrideSorting off on the target and its direct children makes them draw in the
        // mask's sorting order rather than their own; CancelHighLight turns it back on.
        if (canvasOfObj != null)
        {
            Debug.LogError(obj.name);
            canvasOfObj.overrideSorting = false;
        }
        //要挖洞的物件分層的子元件也要強制遮罩蓋過他
        foreach (Transform child in obj)
        {
            canvasOfObj = child.GetComponent<Canvas>();
            if (canvasOfObj != null)
            {
                canvasOfObj.overrideSorting = false;
            }
        }
    }

    //被外部呼叫可以取消遮罩
    public void setCanCancel()
    {
        canCancel = true;
    }

    //按下遮罩的回呼決定要做甚麼 現在只做取消遮罩
    private void onClickMask(GameObject go)
    {
        if (!canCancel)
            return;
        if (clickMaskDelegate != null)
            clickMaskDelegate();
        CancelHighLight();
    }


}
