/*
 * Swaps home-page button images for the current language. Awake picks one of four sprite arrays by
 * language name, falling back to English. It copies the first seven sprites into a keyed
 * dictionary and drops the array references. Start assigns those sprites to the target Images and
 * loads the table play-button sprite from a per-language Resources path. If the chosen array is
 * null or has fewer than seven sprites, no dictionary is built and Start leaves every image
 * unchanged.
 */
using System;
using Language;
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;
using Random =UnityEngine.Random;

public class HomePageLanguageManager : MonoBehaviour
{

    public GameObject freeCoins;
    public GameObject playNow;
    public GameObject holdem;
    public GameObject sitNGo;
    public GameObject freeChips;
    public GameObject store;
    public GameObject tablePlayNow;
    public GameObject sngTablePlayNow;
    public GameObject giftTitle;
    public Sprite[] english;
    public Sprite[] portuguese;
    public Sprite[] russian;
    public Sprite[] spanish;


    /// <summary>
    /// Each key maps to a fixed array slot from 0 to 6; stays null when the chosen array is missing
    /// or too short.
    /// </summary>
    private Dictionary<string, Sprite> resources;
    void Awake()
    {
        setupLanguage();

    }

    private void setupLanguage()
    {      
        Sprite[] sprites = english;
        var langName = LanguageService.Instance.Language.Name;
        if (langName.Equals("Spanish"))
        {
            sprites = spanish;
        }
        else if (langName.Equals("Russian"))
        {
            sprites = russian;
        }
        else if (langName.Equals("Portuguese"))
        {
            sprites = portuguese;
        }

        // Seven entries are required because slots 0 through 6 are read below; the arrays are
        // released on this path too.
        if (sprites == null || sprites.Length < 7) {
            english = null;
            spanish = null;
            russian = null;
            portuguese = null;
            return;
        }

        resources = new Dictionary<string, Sprite>();
        resources["free_coin_title"] = sprites[0];
        resources["start03"] = sprites[1];
        resources["room03"] = sprites[2];
        resources["sng03"] = sprites[3];
        resources["home_ad03"] = sprites[4];
        resources["store_img"] = sprites[5];
        resources["gift_title"] = sprites[6];

        english = null;
        spanish = null;
        russian = null;
        portuguese = null;
    }


    void Start()
    {
        String langName = LanguageService.Instance.Language.Name;

        if (resources == null) {
            return;
        }

        freeCoins.GetComponent<UnityEngine.UI.Image>().sprite = resources["free_coin_title"];
        playNow.GetComponent<UnityEngine.UI.Image>().sprite = resources["start03"];
        holdem.GetComponent<UnityEngine.UI.Image>().sprite = resources["room03"];
        sitNGo.GetComponent<UnityEngine.UI.Image>().sprite = resources["sng03"];
        freeChips.GetComponent<UnityEngine.UI.Image>().sprite = resources["home_ad03"];
        store.GetComponent<UnityEngine.UI.Image>().sprite = resources["store_img"];
        
        // Loaded by path instead of from the arrays, e.g. "Sprites/home/Spanish/tableedit_play"
        // for Spanish; the same sprite goes to both table play buttons.
        Sprite sprite = Resources.Load<Sprite>("Sprites/home/" + langName + "/tableedit_play");
        tablePlayNow.GetComponent<UnityEngine.UI.Image>().sprite = sprite;
        sngTablePlayNow.GetComponent<UnityEngine.UI.Image>().sprite = sprite;
        giftTitle.GetComponent<UnityEngine.UI.Image>().sprite = resources["gift_title"];


       

    }

}
