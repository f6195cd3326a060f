/*
 * Plays named game sound effects through one AudioSource on this GameObject. Awake reuses or adds
 * that source, then preloads a fixed set of clips from Resources under "audioclip/" into a
 * dictionary keyed by name. Each public play method hands one key to PlayAudioEffect. That method
 * does nothing while the music setting is off or the key is absent; otherwise it swaps the clip
 * and restarts playback, so a new effect cuts off the one still playing.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 游戏内的音频播放工具
/// </summary>
public class SoundManager : MonoBehaviour {

    public SoundManager()
    {

    }

    // 音频数据列表
    private Dictionary<string, AudioClip> _soundDictionary;

    private AudioSource[] audioSources;

    // 背景音乐
    private AudioSource bgAudioSource;
	// 音频音乐
	private AudioSource audioSourceEffect;

	void Awake()
	{
		// An AudioSource already on the object is reused, so a second one is never stacked on it.
		if (base.gameObject.GetComponent<AudioSource> () == null) {
            audioSourceEffect=gameObject.AddComponent<AudioSource>();
		} else {
			audioSourceEffect =base.gameObject.GetComponent<AudioSource>();
		}
        // The dictionary has to exist before the loadAudioClip calls below, since each call reads
        // it.
        _soundDictionary = new Dictionary<string, AudioClip>();

        // 按钮操作音效
        loadAudioClip("allin_action");
        loadAudioClip("call_action");
        loadAudioClip("btn_click");
        loadAudioClip("flipcard");
        loadAudioClip("check_action");
        loadAudioClip("chip1");
        loadAudioClip("chip2");
        loadAudioClip("chip3");
        loadAudioClip("dealcard");
        loadAudioClip ("win1");
        loadAudioClip ("win2");
        loadAudioClip ("inaction");
        loadAudioClip ("fold_action");
        loadAudioClip("hurry_up");
        loadAudioClip("spin");
        loadAudioClip("iconwin2");
        loadAudioClip("stop2");
        loadAudioClip("coin_dropping");
        loadAudioClip("bonus4");
        loadAudioClip("tip");
        loadAudioClip("win");
        loadAudioClip("5_of_kind");
        loadAudioClip("big_win_2");
        loadAudioClip("allin_new");
        loadAudioClip("sng_win");
        loadAudioClip("sng_lose");
        loadAudioClip("zhuanpan");
        loadAudioClip("inaction_new");
        loadAudioClip("win3");
    }

    void loadAudioClip(string name)
    {
        // A repeated name keeps the clip loaded first and skips a second Resources lookup.
        if (_soundDictionary.ContainsKey(name))
        {
            return;
        }
        // Resources.Load returns null when no clip exists at the path, and that null is still
        // stored under the name.
        _soundDictionary[name] = Resources.Load<AudioClip>("audioclip/" + name);
    }

    /// <summary>
    /// 音频播放操作方法
    /// </summary>
    /// <param name="audioEffectName">Audio effect name.</param>
    /// <param name="loop">If set to <c>true</c> loop.</param>
    void PlayAudioEffect(string audioEffectName, bool loop = false)
    {
		// The setting is read on each play, so turning it off stops only later effects, not one
		// already sounding.
		if(!SettingDialogHolder.isMusicOn())
		{
			return;
		}
		
        // Names that Awake did not preload are ignored without any message.
        if (_soundDictionary.ContainsKey(audioEffectName))
        {
            audioSourceEffect.clip = _soundDictionary[audioEffectName];
            // Loop stays set on the shared source until the next play overwrites it.
            audioSourceEffect.loop = loop;
			// 开始播放.
            audioSourceEffect.Play();
        }
    }

	public void playAllinSound()
	{
        // The all-in sound plays the "allin_new" clip, not "allin_action".
        PlayAudioEffect("allin_new");
	}

    public void playCallSound()
    {
        PlayAudioEffect("call_action");
    }
    
    /// <summary>
    /// 模拟点击桌面按钮
    /// </summary>
	public void playButtonHitSound ()
	 {
		PlayAudioEffect("btn_click");
	 }

    /// <summary>
    /// 翻牌音效
    /// </summary>
	public void playerCardFlipSound ()
	{
		PlayAudioEffect("flipcard");
	}

    public void playCheckSound()
    {
        PlayAudioEffect("check_action");
    }

    public void playChipSound()
    {
        PlayAudioEffect("chip1");
    }

    public void playChipSound2()
    {
        PlayAudioEffect("chip2");
    }

    public void playChipSound3()
    {
        PlayAudioEffect("chip3");
    }

	public void playDealSound ()
	{
		
        PlayAudioEffect ("dealcard",false);
	}

	public void playWinSmallSound ()
	{
        PlayAudioEffect ("win1",false);
	}

    public void playWinBigSound()
    {
        PlayAudioEffect("win3");
    }

    public void playInActionSound ()
	{
        PlayAudioEffect("inaction");
    }

	public void playFoldSound()
	{
		PlayAudioEffect("fold_action");
	}

    public void playHurryUpSound()
    {
        PlayAudioEffect("hurry_up",false);
    }

	public void playSngWinSound()
	{
		PlayAudioEffect("sng_win");
	}

	public void playSngLoseSound()
	{
		PlayAudioEffect("sng_lose");
	}

	public void playZhuanPanSound()
	{
		PlayAudioEffect("zhuanpan");
	}

    /// <summary>
	/// 老虎机声音
	/// </summary>
	public void playCoinDropping ()
    {
        PlayAudioEffect("coin_dropping");
    }

	/// <summary>
	/// 老虎机
	/// </summary>
	public void playBonus4 ()
    {
        PlayAudioEffect("bonus4");
    }


}
