/*
 * On the first Start in a run, shows the daily bonus panel and stores a random on-sale index from
 * 0 to 5 when the day has changed, then briefly creates the task view. newDay compares a year,
 * two-digit month and two-digit day string kept in PlayerPrefs with today's, and stores today's
 * whenever they differ or none is stored yet.
 */
using System;
using UnityEngine;


/*
 * 控制每日任务切換畫面的控制器
 * 目前裡面很多部分是寫死的
 */

public class DailyTaskHandler : MonoBehaviour {
    public GameObject DailyBonusPanel; //每日奖励预支体
	public static bool alreadyCheck = false;
	public static bool isNewDay = false;       //是否是新的一天
    public GameObject TaskView;//任务面板预制体
	void Start () {
        
		// alreadyCheck is static, so every later instance of this handler skips the whole check
		// for the rest of the run.
		if (!alreadyCheck) { 
			GameObject UICanvas = GameObject.Find ("Canvas");//获取UI的父容器
			alreadyCheck = true;
			if (newDay ()) {
				//实例化每日奖励预制体
				GameObject go = Instantiate (DailyBonusPanel);
				go.transform.SetParent (UICanvas.transform, false);
				go.transform.localScale = Vector3.one;
				go.transform.localPosition = Vector3.zero; 

                //随机决定今日的特价项目
				int getRanOnSale = UnityEngine.Random.Range (0, 6);
				PlayerPrefs.SetInt ("onsale", getRanOnSale);
			}

			//实例化每日任务面板预制体
			GameObject taskGO = Instantiate(TaskView);
			taskGO.transform.SetParent(UICanvas.transform, false);
			// The task view is created at zero scale and destroyed after 0.3 seconds, so it never
			// becomes visible.
			taskGO.transform.localScale = Vector3.zero;
			taskGO.transform.localPosition = Vector3.zero;
            //0.3秒后销毁任务面板
            Destroy(taskGO, 0.3f);
        }
	}


	//判断是否为新的一天
	public static bool newDay() {
		//如果没有任何记录
		if (!PlayerPrefs.HasKey ("lastLaunchTime")) {
			//记录时间
			DateTime dt = DateTime.Now;
			string timestring = dt.Year.ToString () + dt.Month.ToString ("00") + dt.Day.ToString ("00");
			PlayerPrefs.SetString ("lastLaunchTime", timestring);

            isNewDay = true;
		} else {
			string str = PlayerPrefs.GetString ("lastLaunchTime", "time");

			DateTime dt = DateTime.Now;
			string timestring = dt.Year.ToString () + dt.Month.ToString ("00") + dt.Day.ToString ("00");
			if (string.Equals (str, timestring)) {
                isNewDay = false;
			} else {
				PlayerPrefs.SetString ("lastLaunchTime", timestring);
                isNewDay = true;
			}
		}
		return isNewDay;
	}


}
