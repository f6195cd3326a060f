/*
 * Counts down a 30-minute sale window on a button, measured from a start time kept in PlayerPrefs.
 * When the window is over, the button is removed. The start is recorded on the first show and
 * again on expiry, so a later run starts a new 30 minutes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using System;
using System.Text;
public class OnSaleBtnScript : MonoBehaviour
{

    public Text TimeText;
    private long lastCountTime;
    private long timespan;
    void Start()
    {
        var lastCountTimeStr = PlayerPrefs.GetString("OnSaleBtnDisplayTime", string.Empty);
        long lastLong;
        var success = long.TryParse(lastCountTimeStr, out lastLong);
        if (!success)
        {
            lastCountTime = DateTime.Now.Ticks;
            PlayerPrefs.SetString("OnSaleBtnDisplayTime", DateTime.Now.Ticks.ToString());
        }
        else
        {
            lastCountTime = lastLong;
        }
        StartCoroutine(CountDownSaleTime());
    }


    private void OnDestory()
    {
        StopAllCoroutines();
    }

    IEnumerator CountDownSaleTime()
    {
        while (true)
        {
            // Whole seconds since the window opened. Example: 600 elapsed leaves 1200 and shows
            // 00:20:00.
            timespan= (DateTime.Now.Ticks - lastCountTime) / 10000000;
            if (timespan <= 1800)
            {
                timespan = 1800 - timespan;

                var Hour = timespan / 3600;
                var Minute = (timespan % 3600) / 60;
                var Second = timespan % 60;
                TimeText.text=string.Format("{0:D2}:{1:D2}:{2:D2}", Hour, Minute, Second);
            }
            else {
                // Stores the current time as the new window start; the object is destroyed one
                // second later.
                PlayerPrefs.SetString("OnSaleBtnDisplayTime", DateTime.Now.Ticks.ToString());
                Destroy(gameObject, 1f);
            }
            yield return new WaitForSeconds(1f);
        }
    }
}
