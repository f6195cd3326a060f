/*
 * Wraps Facebook SDK login and link sharing in a lazily created singleton component. Awake
 * initializes the SDK, or only activates the app if it is already initialized. Login and share
 * results are only written to the log.
 */
using System.Collections.Generic;
using Facebook.Unity;
using System;
using UnityEngine;

public class FacebookController : MonoBehaviour
{
    private static FacebookController mInstance = null;

    /// <summary>
    /// The object named "MonoSingletionRoot" must exist in the scene; otherwise Find returns null
    /// and AddComponent throws. Adding the component runs its Awake at once, so the first call also
    /// starts SDK initialization.
    /// </summary>
    public static FacebookController getInstance()
    {
        if(mInstance == null)
        {
            var root = GameObject.Find("MonoSingletionRoot");
            mInstance = root.AddComponent<FacebookController>();
        }
        return mInstance;
    }

    public void LoginWithFB()
    {
        // Requests read permissions only; AuthCallback receives the outcome.
        List<string> perms = new List<string>(){"public_profile", "email", "user_friends"};
        FB.LogInWithReadPermissions(perms,AuthCallback);
    }

    public void ShareWithFB()
    {
        FB.ShareLink(
        new System.Uri("https://developers.facebook.com/"),
        string.Empty,
        string.Empty,
        null,
        ShareCallback);
    }

    void ShareCallback(IShareResult result)
    {
        // A cancel and an error share the error branch; a non-empty PostId is logged in place of
        // the success text.
        if (result.Cancelled || !String.IsNullOrEmpty(result.Error))
        {
            Debug.Log("ShareLink Error: " + result.Error);
        }
        else if (!String.IsNullOrEmpty(result.PostId))
        {
            Debug.Log(result.PostId);
        }
        else
        {
            Debug.Log("ShareLink success!");
        }
    }

    void initFB()
    {
        if (!FB.IsInitialized)
        {
            FB.Init(InitCallback, OnHideUnity); 
        }
        else
        {
            FB.ActivateApp();
        }
    }

    void Awake()
    {
        if (!FB.IsInitialized)
        {
            // OnHideUnity is passed so the game clock can be paused while the SDK's UI hides the
            // game.
            FB.Init(InitCallback, OnHideUnity); 
        }
        else
        {
            FB.ActivateApp();
        }
    }

    private void InitCallback()
    {
        if(FB.IsInitialized)
        {
            FB.ActivateApp();
        }
        else
        {
            Debug.Log("Failed to Initialize the Facebook SDK");
        }
    }
    private void OnHideUnity(bool isGameShown)
    {
        if (!isGameShown)
        {
            // A timeScale of 0 freezes time-based updates until the SDK reports that the game is
            // shown again.
            Time.timeScale = 0;
        }
        else
        {
            Time.timeScale = 1;
        }
    }

    private void AuthCallback(ILoginResult result)
    {
        // Checks the global FB.IsLoggedIn rather than the result object; when logged in, it logs
        // the user id and each granted permission.
        if(FB.IsLoggedIn)
        {
            // 用户已登录
            AccessToken token = AccessToken.CurrentAccessToken;
            Debug.Log(token.UserId);
            foreach(string perm  in token.Permissions)
            {
                Debug.Log(perm);
            }
        }
        else
        {
            // 用户取消了登录
            Debug.Log("User cancelled login");
        } 
    }
}
