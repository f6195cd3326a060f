/*
 * Runs the daily bonus wheel: on start it loads each wheel area's probability, and each confirm
 * picks an area, credits that area's reward, spins the wheel into that area's angle range and then
 * counts the reward up on screen. comfirmOk picks a rank through RandomController, fetches that
 * rank's AwardsData from the "turntable" XML and starts a TweenRotation. When the tween ends,
 * DesTween starts jumpMoneyText, which finally hides the whole panel. isSpin blocks a second spin
 * until OnEnable clears it and resets the wheel angle for the next showing.
 */
using UnityEngine;
using System.Collections;
using ZBTexasPoker;
using int64 = System.Int64;
using UnityEngine.UI;
using System.Collections.Generic;
/*
* 通用介面 - DailyBonusController 每日奖励页面
*/
public class DailyBonusController : MonoBehaviour {
    public delegate void OnSpinDelegate();
    public OnSpinDelegate onSpinDelegate;

    public Text rewardText;
    public GameObject HiddenRorateObject;
    public Animator ania;

    public GameObject zhuanpan;         //转盘 
    public ParticleSystem boom;
    public float jiaodu;                //角度

    private float [] mArea;               //概率数据
    private TweenRotation mNowTween; //用于计算角度的
    private AwardsData selectData;

    private bool isSpin;

	public void comfirmOk () {
        if(isSpin)
        {
            return;
        }
        isSpin = true;
        ZBTexasPoker.ZBTexasPokeGame.getInstance().startNotification();
        if (onSpinDelegate != null)
        { 
            onSpinDelegate();
        }
        boom.Play();

        //调用随机方法 随机获得几组数据
        int top = RandomController.GetInstance().GetRanking(mArea); 
        AwardsData data = BonusXML.getInstance ().GetTopInfo (top, "turntable");
        this.selectData = data;
        //传入随机的数据 得到随机的转盘参数

        ZBTexasPokeGame.getInstance().sendUpdateMoneyWithNoAlert(selectData.name, ZBTexasPokeGame.TYPE_REWARD);
        ZBTexasPokeGame.getInstance().flurryLogEvent("free_gift");
        float dujirandom = Random.Range(data.min, data.max);
        this.jiaodu = dujirandom;
		// The wheel turns backwards through five full turns (1800 degrees) and stops at the drawn
		// angle; with min 30 and max 60, a draw of 45 gives a target of -1845.
		RotationZhuanpan (zhuanpan.transform, -dujirandom-360*5);
	}

	void RotationZhuanpan(Transform tr,float angle){

	
		TweenRotation template=this.HiddenRorateObject.GetComponent<TweenRotation> ();

		TweenRotation tween=zhuanpan.AddComponent<TweenRotation>();
        tween.from= new Vector3(0, 0, this.HiddenRorateObject.transform.localEulerAngles.z);
        tween.to=new Vector3(0, 0, angle);
		tween.duration = 3;
		tween.callWhenFinished = "DesTween";
		tween.onFinished.Add(new EventDelegate(DesTween));
		tween.animationCurve = template.animationCurve;
		tween.Play (true);
        mNowTween = tween;
	
	}

	private void DesTween(){
		Destroy(mNowTween);

		int start = 0;
		// The reward is counted up in 30 equal steps plus a remainder: 1000 gives delta 33 and
		// left 10, so the text reaches 990 and then shows 1000.
		int delta = this.selectData.name / 30; //修改后为30
		int left = this.selectData.name % 30; //修改后为30

		rewardText.gameObject.SetActive(true);

        StartCoroutine(jumpMoneyText(start, delta, left));

        ZBTexasPoker.ZBTexasPokeGame.getInstance().getSoundManager().playZhuanPanSound();

    }

    //获取xml数据
	void Start () {
		mArea = BonusXML.getInstance ().GetProbabilityAll ("turntable");
        ania = this.GetComponent<Animator>();
        ania.Play("showDailyBonusAnimation");

    }

    /// <summary>
    /// Runs each time the panel is shown again, clearing the spin lock and turning the wheel back
    /// to zero.
    /// </summary>
    void OnEnable()
    {
        //初始化旋转状态
        isSpin = false;
        Vector3 newRot = zhuanpan.transform.localEulerAngles;
        newRot.z = 0;
        zhuanpan.transform.localEulerAngles = newRot;
    }

    //动态变化的总计钱数
    IEnumerator jumpMoneyText(int start, int delta, int left){
		int from = start;
        for (int i = 0; i < 30; i++)
        {
            from=from+delta;
            rewardText.text = from.ToString();
            yield return new WaitForSeconds(0.07f);
        }

        if (left != 0){
            yield return new WaitForSeconds(0.07f);
            from += left;
            rewardText.text = from.ToString();
        }
        yield return new WaitForSeconds(0.3f);
        rewardText.gameObject.SetActive (false);
        yield return new WaitForSeconds(1f);
        this.gameObject.SetActive(false);
    }

}
