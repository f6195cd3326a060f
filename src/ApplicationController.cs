/*
 * Handles the Android back key: the first press pauses the game and shows an exit dialog, and the
 * next press destroys it and resumes. The dialog is a MessageView copy placed under the object
 * named Canvas. Its OK event quits the app, and its Cancel event restores time scale and clears
 * the shown flag.
 */
using UnityEngine;

public class ApplicationController : MonoBehaviour {
    public GameObject RTView;


    //messageView
    public GameObject MessageView;
    private GameObject shownView;
    private bool didshow;

    static ApplicationController mIns = null;
    public static ApplicationController Instance
    {
        get {
            if (mIns == null)
            {
                // Looked up once by object name and cached; the object must exist and carry this
                // component.
                GameObject ob = GameObject.Find("MonoSingletionRoot");
                mIns = ob.GetComponent<ApplicationController>();
            }

            return mIns;
        }
    }

    void Update()
    {
        if (Application.platform != RuntimePlatform.Android)
        {
            return;
        }
        if (!Input.GetKeyDown (KeyCode.Escape))
        {
            return;
        }
        // Set on every press, including the closing one, where Cancel puts it back to 1.
        Time.timeScale = 0;
        if (!didshow)
        {
            // The flag routes the next back press to the close branch.
            didshow = true;
            ShowQuitAlertView();
        }
        else {
            Destroy(shownView);
            Cancel();
        }
        
    }
    /// <summary>
    /// 遊戲退出
    /// </summary>
    private void ShowQuitAlertView()
    {
        this.shownView = GameObject.Instantiate(MessageView);

        GameObject canvas = GameObject.Find("Canvas");
        this.shownView.transform.SetParent(canvas.transform, false);
        this.shownView.transform.localScale = Vector3.one;
        MesViewHandler handler = this.shownView.GetComponent<MesViewHandler>();
        handler.OKEvent += Close;
        handler.CancelEvent += Cancel;
        handler.Detail = Language.LanguageService.Instance.GetStringByKey("exit_app_comfirm_message", "Are you sure you want to leave the game?");
        handler.Title = "EXIT?";
        handler.OkText = Language.LanguageService.Instance.GetStringByKey("OK", "YES");
        handler.CancelText = Language.LanguageService.Instance.GetStringByKey("Cancel", "NO");
    }

    private void Close() {
        Application.Quit();
    }

    private void Cancel() {
        Time.timeScale = 1;
        didshow = false; 
    }
}
