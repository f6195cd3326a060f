/*
 * Picks a roulette result whenever the wheel object is enabled. A random slot from 0 to 37 is
 * mapped through numDic to a result index, the wheel image is rotated to that slot, and the result
 * label is filled but hidden. ShowResult later hands the index to GameController and reveals the
 * label. TestForResult resets the animator, restarts the game and hides the spin view a second
 * later. numDic is filled once, by whichever of Start or OnEnable first finds it empty.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

//@startuml
//left to right direction
//(轮盘旋转)-> (numberString 获取 获取真实下注数字)
//(numberString 获取 获取真实下注数字)-> (selectValue存储下注数)
//(numberString 获取 获取真实下注数字)-> (resultText 真实结果数字)
//@enduml
/// <summary>
/// 轮盘旋转时，选中的数，用于存储结果
/// </summary>
public class SpinController : MonoBehaviour
{
    public GameObject spinView;
    public RectTransform realSpinView;
    public int selectValue;
    public string selectNumberString;
    public Text resuleText;
    /// <summary>
    /// Found lazily by the tag "zhuanpan" and cached.
    /// </summary>
    private static SpinController mIns;
    private Dictionary<int, int> numDic = new Dictionary<int, int>();
    public static SpinController Instance
    {
        get
        {
            if (mIns == null)
            {
                mIns = GameObject.FindGameObjectWithTag("zhuanpan").GetComponent<SpinController>();
            }
            return mIns;
        }
    }
    // Use this for initialization
    void Start()
    {
        // The empty check keeps a repeat fill from throwing, since Dictionary.Add rejects
        // duplicate keys.
        if (numDic.Count == 0)
        {
            numDic.Add(0, 25);
            numDic.Add(1, 29);
            numDic.Add(2, 10);
            numDic.Add(3, 6);
            numDic.Add(4, 19);
            numDic.Add(5, 31);
            numDic.Add(6, 16);
            numDic.Add(7, 5);
            numDic.Add(8, 21);
            numDic.Add(9, 33);
            numDic.Add(10, 14);
            numDic.Add(11, 2);
            numDic.Add(12, 23);
            numDic.Add(13, 35);
            numDic.Add(14, 12);
            numDic.Add(15, 0);
            numDic.Add(16, 37);//qiezhi
            numDic.Add(17, 26);
            numDic.Add(18, 9);
            numDic.Add(19, 24);
            numDic.Add(20, 28);
            numDic.Add(21, 11);
            numDic.Add(22, 7);
            numDic.Add(23, 18);
            numDic.Add(24, 30);
            numDic.Add(25, 17);
            numDic.Add(26, 5);
            numDic.Add(27, 20);
            numDic.Add(28, 32);
            numDic.Add(29, 15);
            numDic.Add(30, 3);
            numDic.Add(31, 22);
            numDic.Add(32, 34);
            numDic.Add(33, 13);
            numDic.Add(34, 1);
            numDic.Add(35, 36);
            numDic.Add(36, 27);
            numDic.Add(37, 8);

        }
    }
    private void OnEnable()
    {
        // OnEnable runs before Start, so on first enable this block fills the table before
        // RandomRotate reads it.
        if (numDic.Count == 0)
        {
            numDic.Add(0, 25);
            numDic.Add(1, 29);
            numDic.Add(2, 10);
            numDic.Add(3, 6);
            numDic.Add(4, 19);
            numDic.Add(5, 31);
            numDic.Add(6, 16);
            numDic.Add(7, 4);
            numDic.Add(8, 21);
            numDic.Add(9, 33);
            numDic.Add(10, 14);
            numDic.Add(11, 2);
            numDic.Add(12, 23);
            numDic.Add(13, 35);
            numDic.Add(14, 12);
            numDic.Add(15, 0);
            numDic.Add(16, 37);//qiezhi
            numDic.Add(17, 26);
            numDic.Add(18, 9);
            numDic.Add(19, 24);
            numDic.Add(20, 28);
            numDic.Add(21, 11);
            numDic.Add(22, 7);
            numDic.Add(23, 18);
            numDic.Add(24, 30);
            numDic.Add(25, 17);
            numDic.Add(26, 5);
            numDic.Add(27, 20);
            numDic.Add(28, 32);
            numDic.Add(29, 15);
            numDic.Add(30, 3);
            numDic.Add(31, 22);
            numDic.Add(32, 34);
            numDic.Add(33, 13);
            numDic.Add(34, 1);
            numDic.Add(35, 36);
            numDic.Add(36, 27);
            numDic.Add(37, 8);
        }
        RandomRotate();
    }
    /// <summary>
    /// Reports whatever selectValue the most recent RandomRotate chose, so it belongs after an
    /// enable.
    /// </summary>
    public void ShowResult()
    {
        GameController.Instance.Result = selectValue;//select为索引值再将索引值转化成真实的result
        resuleText.transform.parent.gameObject.SetActive(true);
    }


    public void TestForResult()
    {
        spinView.GetComponent<Animator>().speed = 1;
        spinView.GetComponent<Animator>().SetBool("getDown", false);
        // The coroutine hides spinView one second later, while Restart runs at once without
        // waiting for it.
        StartCoroutine(delay());
        GameController.Instance.Restart();
    }

    IEnumerator delay()
    {
        yield return new WaitForSeconds(1f);
        spinView.SetActive(false);
    }

    public void RandomRotate()
    {
        // Random.Range with int arguments excludes the upper bound, so slot is 0..37, one of 38
        // entries. Example: slot 2 gives index 10, label "11" and a rotation of 2 × 9.47 = 18.94
        // degrees.
        int slot = Random.Range(0, 38);
        selectValue = numDic[slot];
        if (selectValue <= 35)
        {
            selectNumberString = (selectValue + 1).ToString();
        }
        else if (selectValue == 36)
        {
            selectNumberString = "0";
        }
        else if (selectValue == 37)
        {
            selectNumberString = "00";
        }

        resuleText.text = selectNumberString;
        float baseAngle = 9.47f;
        realSpinView.localRotation = Quaternion.Euler(0, 0, baseAngle * slot);
        // The label's parent stays hidden until ShowResult reveals it.
        resuleText.transform.parent.gameObject.SetActive(false);


    }

}
