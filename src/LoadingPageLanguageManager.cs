/*
 * Localizes the loading page at startup. The device's system language is mapped to one of four
 * supported names and stored in the language service, the matching sprite array is chosen, and its
 * first four sprites are keyed into a dictionary. Start then puts those sprites on the two login
 * buttons and the two loading images, which relies on Awake having filled the dictionary first.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class LoadingPageLanguageManager : MonoBehaviour
{

    public GameObject guestBtn;
    public GameObject fbBtn;
    public GameObject textImage;
    public GameObject loadingImage;
    public Sprite[] english;
    public Sprite[] portuguese;
    public Sprite[] russian;
    public Sprite[] spanish;
    Dictionary<string,Sprite> resources;

    void Awake()
    {
        setupLanguage();
    }

    void setupLanguage()
    {
        Language.LanguageService.Instance.Language = new Language.LanguageInfo(getCurrentLanguage());

        var langName = Language.LanguageService.Instance.Language.Name;
        // English is the fallback, so any name other than the three checked keeps the English
        // sprites.
        Sprite[] tempResources = english;
        if (langName.Equals("Spanish"))
        {
            tempResources = spanish;
        }
        else if (langName.Equals("Russian"))
        {
            tempResources = russian;
        }
        else if (langName.Equals("Portuguese"))
        {
            tempResources = portuguese;
        }

        // Four sprites are required, in a fixed order: guest login, Facebook login, loading text,
        // loading image.
        if(tempResources == null || tempResources.Length < 4)
        {
            english = null;
            spanish = null;
            russian = null;
            portuguese = null;
            return;
        }

        resources = new Dictionary<string, Sprite>();

        resources["login_guest"] = tempResources[0];
        resources["login_facebook"] = tempResources[1];
        resources["loading_text"] = tempResources[2];
        resources["loading"] = tempResources[3];


        // Once the chosen sprites are in the dictionary, clearing all four arrays drops this
        // component's references to the other languages' sprites.
        english = null;
        spanish = null;
        russian = null;
        portuguese = null;
    }

    string getCurrentLanguage()
    {
        SystemLanguage sl = Application.systemLanguage;
        // The raw enum name is stored separately, so the service keeps the exact system language
        // even when the mapped name falls back to English.
        Language.LanguageService.Instance.LanguageString = Application.systemLanguage.ToString();
        string userLanguage = "English";
        switch (sl)
        {
            case SystemLanguage.English:
                userLanguage = "English";
                break;

            case SystemLanguage.Spanish:
                userLanguage = "Spanish";
                break;

            case SystemLanguage.Russian:
                userLanguage = "Russian";
                break;

            case SystemLanguage.Portuguese:
                userLanguage = "Portuguese";
                break;

            default:
                break;

        }
        Debug.Log(userLanguage);
        return userLanguage;
    }

    void Start()
    {
        guestBtn.GetComponent<Image>().sprite = resources[ "login_guest"];
        fbBtn.GetComponent<Image>().sprite = resources[ "login_facebook"];
        textImage.GetComponent<Image>().sprite = resources["loading_text"];
        loadingImage.GetComponent<Image>().sprite = resources["loading"];
    }





}
