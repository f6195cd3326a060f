/*
 * Startup splash. It keeps the screen awake, counts app launches in PlayerPrefs, scales the splash
 * image to the screen's aspect ratio and loads the Loading scene asynchronously after a short
 * wait.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;

public class GameLoadingScript : MonoBehaviour
{
    public RectTransform ImageRT;

    void Awake()
    {
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
    }

    void Start()
    {
        StartCoroutine(loadNextScene());
        // The counter defaults to 1 when absent, so the first launch stores 2.
        int count = PlayerPrefs.GetInt("AppLaunchCcount", 1);
        PlayerPrefs.SetInt("AppLaunchCcount", count + 1);
        SetImageSize();
    }


    IEnumerator loadNextScene()
    {
        // The half-second wait lets the splash image show before the sign-in scene starts loading.
        yield return new WaitForSeconds(0.5f);
        SceneManager.LoadSceneAsync("Loading");
    }


    void HideSplash()
    {
        // The activity call is made only on Android; on other platforms nothing happens.
        if (Application.platform == RuntimePlatform.Android)
        {
            AndroidJavaClass UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject curObj = UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
            if (curObj == null)
            {
                Debug.LogError("Can't find Java class");
                return;
            }
            curObj.Call("hideSplash");
        }
    }

    private void SetImageSize()
    {
        float imageR = ImageRT.rect.width / ImageRT.rect.height;
        float screenR = (float)Screen.width / (float)Screen.height;

        // Scales uniformly by image aspect divided by screen aspect. For example, a 0.5 image on a
        // 0.75 screen gets a scale of about 0.667.
        ImageRT.localScale = new Vector3(imageR / screenR, imageR / screenR, 1);
    }
}
