/*
 * Lazily created singleton component that passes three requests to the current Android activity
 * through JNI: decideRT, doRT and doFeedback. On iPhone the calls do nothing or return false. In
 * the editor, decideRT returns true, and on other platforms it returns false.
 */
using UnityEngine;

public class RateController : MonoBehaviour {
    private static RateController mInstance = null;

    /// <summary>
    /// Needs a GameObject named MonoSingletionRoot; the component is added to it on the first call
    /// and reused on later calls.
    /// </summary>
    public static RateController getInstance()
    {
        if (mInstance == null)
        {
            GameObject monoSingletionRoot = GameObject.Find("MonoSingletionRoot");
            mInstance = monoSingletionRoot.AddComponent<RateController>();
        }
        return mInstance;
    }

    //判断是否应显示。
    public bool decideRT()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            // UnityPlayer.currentActivity is the running Android activity, so the methods called
            // below must be defined on it.
            AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
            if (jo == null)
            {
                Debug.LogError("Can't find Java class");
                return false;
            }
           // The result is whatever the activity's decideRT returns; a null activity is logged and
           // gives false.
           return jo.Call<bool>("decideRT");
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            return false;
        }
        else
        {
            // Outside the editor, platforms other than Android and iPhone reach the final return
            // false.
            if (Application.isEditor)
            {
                return true;
            }
        }
        return false;
    }

    //执行好评。
    public void doRT()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
            if (jo == null)
            {
                Debug.LogError("Can't find Java class");
                return;
            }
            // The return value is ignored, and the effect depends entirely on the activity's doRT
            // method.
            jo.Call("doRT");
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
        }
    }

    //执行收集邮件。
    public void doFeedback()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
            if (jo == null)
            {
                Debug.LogError("Can't find Java class");
                return;
            }
            // The same lookup as in doRT, which calls the activity's doFeedback method; on iPhone
            // it does nothing.
            jo.Call("doFeedback");
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
        }
    }
}
