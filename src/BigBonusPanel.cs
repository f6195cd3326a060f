/*
 * Runs the bonus wheel. comfirmOk draws a prize tier from the probabilities loaded for
 * "turntable", picks a random stop angle inside that tier's range and spins the wheel with a tween
 * that is added at run time. When the 3-second tween ends, DesTween destroys it, credits the prize
 * locally and through the game server call, and starts a coroutine that counts the amount up on
 * rewardText before the closing animation plays. selectData and mNowTween carry the chosen prize
 * and the live tween from the spin to its finish callback.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

/// <summary>
/// 操作转盘的UI
/// </summary>
public class BigBonusPanel : MonoBehaviour
{

    public Text rewardText;

    public GameObject zhuanpan;

    public GameObject zhizhen;

    public ParticleSystem boom;

    /// <summary>
    /// 转盘旋转角度
    /// </summary>
    public float jiaodu;
    /// <summary>
    /// 产生随机概率的数据
    /// </summary>
    float[] mArea;

    /// <summary>
    /// 当前的旋转池
    /// </summary>
    TweenRotation mNowTween;

    /// <summary>
    /// 选中的数据
    /// </summary>
    AwardsData selectData;

    public Animator anima;

    public GameObject HiddenObject;
    #region UISwitch

    /// <summary>
    /// 转盘开始旋转
    /// </summary>
    public void comfirmOk()
    {
        boom.Play();
        int ranking = RandomController.GetInstance().GetRanking(mArea);//通过产生的随机数计算在几等奖之内
        AwardsData data = BonusXML.getInstance().GetTopInfo(ranking, "turntable");
        selectData = data;
        float jiaodu = Random.Range(data.min, data.max);//获取此等奖的随机旋转位置
        this.jiaodu = jiaodu;
        // Subtracting 1800 adds five full turns before the wheel stops. For example, a drawn angle
        // of 45 gives a target of -1845 degrees, and the negative sign makes the wheel turn the
        // same way on every spin.
        RotationZhuanpan(this.zhuanpan.transform, -jiaodu - 1800f);

    }

    /// <summary>
    /// 转动转盘
    /// </summary>
    /// <param name="tr"></param>
    /// <param name="angle"></param>
    void RotationZhuanpan(Transform tr, float angle)
    {
        // HiddenObject's TweenRotation serves only as a template: its transform's z angle becomes
        // the start angle and its curve is copied, so the easing is set in the editor.
        TweenRotation template = HiddenObject.GetComponent<TweenRotation>();
        // A fresh component is added on each spin. mNowTween holds the latest one, and DesTween
        // destroys that one.
        TweenRotation tween = zhuanpan.AddComponent<TweenRotation>();
        tween.from = new Vector3(0, 0, template.transform.localEulerAngles.z);
        tween.to = new Vector3(0f, 0f, angle);
        tween.duration = 3f;//旋转3秒
        tween.callWhenFinished = "DesTween";
        tween.onFinished.Add(new EventDelegate(DesTween));
        tween.animationCurve = template.animationCurve;
        tween.Play(true);
        mNowTween = tween;
    }

    /// <summary>
    /// 旋转结束后销毁旋转池
    /// </summary>
    void DesTween()
    {
        Destroy(mNowTween);
        MonoSingletion<PlayerDataSlot>.Instance.Money += selectData.name;
        ZBTexasPoker.ZBTexasPokeGame.getInstance().sendUpdateMoneyForSlot(0, selectData.name);

        int start = 0;
        // The prize counts up in 30 equal steps plus a remainder. For example, a name of 1000
        // gives delta 33 and left 10, so the text shows 33, 66 … 990 and then 1000.
        int delta = selectData.name / 30;
        int left = selectData.name % 30;//余数为金额总数对30取余
        rewardText.gameObject.SetActive(true);
        StartCoroutine(jumpMoneyText(start, delta, left));


    }
    #endregion

    void Start()
    {
        anima = transform.GetComponent<Animator>();
        mArea = BonusXML.getInstance().GetProbabilityAll("turntable");//获取各个等级获奖概率

    }

    /// <summary>
    /// OnEnable runs before Start on first activation, so the animator and the probabilities are
    /// fetched here while they are still unset.
    /// </summary>
    void OnEnable()
    {
        if (anima == null)
        {
            anima = transform.GetComponent<Animator>();
            mArea = BonusXML.getInstance().GetProbabilityAll("turntable");//获取各个等级获奖概率
        }
        anima.Play("BigBonusShowAnimation");

    }


    public void Hide()
    {
        this.transform.gameObject.SetActive(false);
    }


    /// <summary>
    /// Each step waits 0.02 s, so the count-up lasts about 0.6 s. The final amount then stays on
    /// screen for 0.25 s before the text hides and the exit animation starts.
    /// </summary>
    IEnumerator jumpMoneyText(int start, int delta, int left)
    {
        int f = start;
        for (int ntime = 30; ntime > 0; ntime--)
        {
            f += delta;
            rewardText.text = f.ToString();
            yield return new WaitForSeconds(0.02f);
        }
        if (left != 0)
        {
            yield return new WaitForSeconds(0.02f);
            f += left;
            rewardText.text = f.ToString();
        }
        yield return new WaitForSeconds(0.25f);
        rewardText.gameObject.SetActive(false);
        anima.Play("BigBonusKieda");
    }

}
