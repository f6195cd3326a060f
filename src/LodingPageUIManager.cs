/*
 * Runs the login screen. It plays the logo intro, then either signs in at once with the id and
 * login type kept in PlayerPrefs or shows the guest and Facebook buttons. Sign-in is a coroutine
 * that shows loading tips, sends a register or login request through the game singleton, and polls
 * once a second until the game reports a login or a timeout. On success it saves the login type
 * and id and loads the Home scene. Facebook sign-in first needs the account's name and picture,
 * which arrive in two callbacks that each start sign-in once both are present.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using DG.Tweening;
using Facebook.Unity;
using ZBTexasPoker;
using Language;

public class LodingPageUIManager : MonoBehaviour {

	public GameObject splash;
	public GameObject failAlert;
	public SimpleAlertDialog dialogPrefab;
	public GameObject loading;
	public GameObject guestBtn;
	public GameObject fbBtn;
	public GameObject textImage;
	public FBScript fbholder;
	public GameObject failAlertBanned;
	public Image logoHalo;
	public RectTransform logo;


	public GameObject tipsPanel;
	public Text tips;


	/// <summary>
	/// PlayerPrefs keys. The two per-type flags record that an account of that type has signed in
	/// before, so the next sign-in of that type logs in instead of registering.
	/// </summary>
	static string GUESTLOGIN = "g_guestlogin";
	static string FACEBOOKLOGIN = "g_facebooklogin";
	static string LASTLOGINID = "g_loginid";
	static string LASTLOGINTYPE = "g_lastlogintype";
	/// <summary>
	/// 1 for guest and 2 for Facebook once chosen; a stored 0 or an empty id means there is no
	/// saved login, -1 shows a disconnect alert, and -2 does nothing.
	/// </summary>
	int lastLoginType;
	bool needRegister;
	string userid;
	string username;
	int male;
	string image;

	bool isShowTips;

	void Awake()
	{
        Application.targetFrameRate = 60;
	}

    // Use this for initialization
	void Start ()
    {
		userid = string.Empty; 
		username = string.Empty; 
		male = 0;
		image = string.Empty;
        ZBTexasPokeGame.getInstance().resetReconnect();
        ZBTexasPokeGame.getInstance().manualKickOffCount = 0;

        initialGame();
		animationStandBy();
		showAnimation();

        ZBTexasPokeGame.getInstance().currentCanvas = GameObject.Find("Canvas").transform;
        ZBTexasPokeGame.getInstance().currentSceneName = "Loading";
        if (ZBTexasPokeGame.getInstance().isKickedByOthers)
        {
            ZBTexasPokeGame.getInstance().showSimpleAlert(LanguageService.Instance.GetStringByKey("Game.KifckedOffTitle", "Offline notification"), LanguageService.Instance.GetStringByKey("Game.KickedOffMsg", "Your account has been signed in another device so you have been forced offline."));
            ZBTexasPokeGame.getInstance().isKickedByOthers = false;
        }
	}


	void animationStandBy()
	{
		logo.anchoredPosition = new Vector2(0, 660);
		logoHalo.DOFade(0, 0);
	}

	void showAnimation()
	{
		logo.DOAnchorPosY(160,0.5f).OnComplete(()=>
		{
			logoHalo.DOFade(1,1).OnComplete(()=>{
				logoHalo.DOFade(0,3);
			});
		});
	}
		
	void initialGame()
	{
		ZBTexasPokeGame.getInstance().closeNativeSplash();
		lastLoginType = PlayerPrefs.GetInt(LASTLOGINTYPE, 0);   
		userid = PlayerPrefs.GetString(LASTLOGINID);
		if(lastLoginType == 0 || userid == string.Empty)
		{
			needRegister = true;
		}
		else
		{
			if(lastLoginType == -1)
			{
				SimpleAlertDialog.createAndAdd(dialogPrefab, GameObject.Find("Canvas").transform,
					LanguageService.Instance.GetStringByKey("Disconnected", "Disconnected"), 
					LanguageService.Instance.GetStringByKey("LostConnectionWithServer", "Lost connection with server, please relogin!"));
				// Resetting the type to 0 makes the next launch treat the device as having no
				// saved login, so the alert appears only once.
				PlayerPrefs.SetInt(LASTLOGINTYPE, 0);
			}
			else if(lastLoginType == -2)
			{
			}
			else
			{
					needRegister = false;
					StartCoroutine(signInGame());
			}
		}
	}

	void showLoginBtn()
	{
		loading.SetActive(false);
		tipsPanel.SetActive(false);
		isShowTips = false;
		// Stopping by name pairs with the string-based StartCoroutine in showLoading, and clearing
		// isShowTips also ends the loop at its next wake-up.
		StopCoroutine("showTips");
		guestBtn.SetActive(true);
		fbBtn.SetActive(true);
		textImage.SetActive(true);

	}

	void showLoading()
	{
		loading.SetActive(true);
		tipsPanel.SetActive(true);
		isShowTips = true;
		StartCoroutine("showTips");
		guestBtn.SetActive(false);
		fbBtn.SetActive(false);
		textImage.SetActive(false);
	}

	IEnumerator showTips()
	{
		while (isShowTips) 
		{
			tips.text = ZBTexasPokeGame.getInstance().getRandomTips();
			yield return new WaitForSeconds(5f);
		}
	}

	IEnumerator signInGame()
	{
		ZBTexasPokeGame.getInstance().loginTimeOut = false;
		showLoading();
		sendLoginRequest();
		// The loop ends only on a login or when the game raises loginTimeOut, which is cleared
		// here so the next attempt starts fresh.
		while (true) 
		{
			if (ZBTexasPokeGame.getInstance().isLogin())
				break;

			if (ZBTexasPokeGame.getInstance().loginTimeOut) 
			{
				Debug.LogError ("loading登录超时");
				ZBTexasPokeGame.getInstance().loginTimeOut = false;
				break;
			}

			yield return new WaitForSeconds(1);
		}

		if (!ZBTexasPokeGame.getInstance().isLogin ()) 
		{
			if (ZBTexasPokeGame.getInstance().isBanned) 
			{
				showLoginFailedBanned ();
			} 
			else
				showLoginFailed ();
			yield break;
		}


		// The per-type flag is set only after a successful sign-in, so a failed registration is
		// tried as a registration again next time.
		if (lastLoginType == 1) 
		{
			PlayerPrefs.SetInt (GUESTLOGIN, 1);
		} 
		else if (lastLoginType == 2) 
		{
			PlayerPrefs.SetInt (FACEBOOKLOGIN, 1);	
		}
		PlayerPrefs.SetString (LASTLOGINID, userid);
		print (ZBTexasPokeGame.getInstance ().player.getName ());
		PlayerPrefs.SetInt (LASTLOGINTYPE, lastLoginType);
		yield return SceneManager.LoadSceneAsync ("Home");
	}

	void sendLoginRequest()
	{
		if (needRegister) 
		{
			// Registration takes the type minus one, so a guest sends 0 and Facebook sends 1.
			ZBTexasPokeGame.getInstance ().register (lastLoginType-1, userid, username, male, image);
		} 
		else 
		{
			ZBTexasPokeGame.getInstance ().login (userid);
		}
	}

	void showLoginFailedBanned()
	{
		showLoginBtn();
		failAlertBanned.SetActive (true);
	}

	public void hideLoginFailedBanned()
	{
		failAlertBanned.SetActive (false);
	}

	void showLoginFailed()
	{
		showLoginBtn();
		failAlert.SetActive (true);
	}

	public void hideLoginFailed()
	{
		failAlert.SetActive (false);
	}

	public void feedback()
	{
		hideLoginFailedBanned ();
		ZBTexasPokeGame.getInstance ().doFeedback ();
	}

	public void signInAsGuest()
	{
		ZBTexasPokeGame.getInstance ().getSoundManager().playButtonHitSound();

		lastLoginType = 1;
		userid = SystemInfo.deviceUniqueIdentifier;
		if (PlayerPrefs.GetInt (GUESTLOGIN, 0) == 0) 
		{
			// Integer Random.Range excludes its upper bound, so male is 0 or 1 and the avatar runs
			// from avatar3 to avatar26.
			male = UnityEngine.Random.Range (0, 2);
			username = NameUtility.getRandomName (male == 0);
			image = "avatar" + UnityEngine.Random.Range (3, 27);
			needRegister = true;
		} 
		else
		{
			needRegister = false;
		}
		StartCoroutine(signInGame());
	}

	public void signInUsingFacebook()
	{
		ZBTexasPokeGame.getInstance ().getSoundManager().playButtonHitSound();
		lastLoginType = 2;
		// Not yet connected to Facebook: this shows loading and continues in onFBLoginResult.
		if (!fbholder.isFBLogin ()) {
			showLoading ();
			fbholder.FBlogin (onFBLoginResult);

		} else {
			userid = fbholder.getUserid();
			// A Facebook account that has signed in before skips fetching the name and picture.
			if (PlayerPrefs.GetInt (FACEBOOKLOGIN, 0) == 0) {
				needRegister = true;
				getFBNameAndImage ();
			} else {
				needRegister = false;
				StartCoroutine (signInGame ());
			}
		}
	}

	public void onFBLoginResult(IResult result)
	{
		if (result.Error != null) 
		{
			showLoginFailed ();
		} 
		else if (fbholder.isFBLogin ()) 
		{
			userid = fbholder.getUserid();
			needRegister = PlayerPrefs.GetInt (FACEBOOKLOGIN, 0) == 0;
			getFBNameAndImage ();
		} 
		else 
		{
			showLoginFailed ();
		}
	}

	public void getFBNameAndImage()
	{
		// Name and image arrive in separate callbacks in either order; each starts sign-in only
		// once the other value is present, so both are cleared of any earlier attempt first.
		username = string.Empty;
		image = string.Empty;
		fbholder.getUserName (onFBUserNameReady);	
		fbholder.getUserImage (onFBUserImageReady);
	}

	public void onFBUserNameReady(IGraphResult result)
	{
		if (result.Error != null) 
		{
			showLoginFailed ();
		}
		else
		{
			username = (string)result.ResultDictionary ["first_name"];
			if (image != string.Empty)
			StartCoroutine (signInGame ());
		}
	}

	public void onFBUserImageReady(IGraphResult result)
	{
		if (result.Error != null) 
		{
			showLoginFailed ();
		}
		else
		{
			// The picture URL comes from the data.url field of the reply and is also handed to the
			// game.
			IDictionary data = result.ResultDictionary["data"] as IDictionary;
			image = data["url"] as string;
			ZBTexasPokeGame.getInstance ().setFacebookImage (image);
			if (username != string.Empty)
			StartCoroutine (signInGame ());
		}
	}

}
