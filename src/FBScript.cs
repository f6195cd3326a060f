/*
 * Wraps the Facebook Unity SDK: Awake starts initialization once, the init callback only logs
 * whether a user is logged in, and the hide callback pauses or resumes game time while Facebook UI
 * covers the game. Login and Graph requests hand their results to callbacks supplied by the
 * caller, and the user id is read from the current access token.
 */
using UnityEngine;
using Facebook;
using System.Collections.Generic;
using Facebook.Unity;

public class FBScript : MonoBehaviour
{

    // Awake function from Unity's MonoBehavior
    void Awake()
    {
        if (!FB.IsInitialized)
        {
            // Initialize the Facebook SDK
            FB.Init(onInitComplete, onHideUnity, null);
        }
    }

    // 初始化成功后
    private void onInitComplete()
    {
        if (FB.IsLoggedIn == true)
        {
            Debug.Log("FB is logged in");
        }
        else
        {
            Debug.Log("FB is not logged in");
        }
    }

    // 设置游戏当前状态的回调（继续或暂停）
    private void onHideUnity(bool isGameShown)
    {
        // A timeScale of 0 stops time-scaled updates while the game is hidden, and 1 restores
        // normal speed.
        if (!isGameShown)
        {
            // Pause the game - we will need to hide
            Time.timeScale = 0;
        }
        else
        {
            // Resume the game - we're getting focus again
            Time.timeScale = 1;
        }
    }


    public void FBlogin(FacebookDelegate<ILoginResult> callback)
    {
        var perms = new List<string>() { "public_profile"};
        FB.LogInWithReadPermissions(perms, callback);
    }

    public bool isFBLogin()
    {
        if (FB.IsLoggedIn == true)
        {
            return true;
        }

        return false;
    }

    public string getUserid()
    {
        // When logged out, the method returns an empty string instead of reading the token.
        if (!isFBLogin())
        {
            return string.Empty;
        }

        var aToken = AccessToken.CurrentAccessToken;
        return aToken.UserId;
    }


    public void getUserName(FacebookDelegate<IGraphResult> callback)
    {
        FB.API("/me?fields=first_name", HttpMethod.GET, callback);
    }

    public void getUserImage(FacebookDelegate<IGraphResult> callback)
    {
        // redirect=false asks for the picture's data in the result instead of a redirect to the
        // image.
        FB.API("/me/picture?type=square&height=256&width=256&redirect=false", HttpMethod.GET, callback);
    }
}
