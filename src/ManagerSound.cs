/*
 * Singleton that plays background music and sound effects loaded from Resources by path. Clips go
 * through GetSound, which caches loaded clips and remembers paths that failed to load. The music
 * and effect switches are polled from PlayerPrefs every frame and applied to the music source and
 * the tracked effect sources. Playback runs as coroutines on CoroutineManager so that clip loading
 * can be awaited.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class ManagerSound : ToolSingleton<ManagerSound>
{
    private AudioSource mMusic;
    private bool mIsOpenSoundEffect = true;
    private bool mIsOpenMusic = true;
    List<AudioSource> mSound = new List<AudioSource>();
    List<string> lstNotFind = new List<string>();

    Dictionary<string, AudioClip> dicAudioClip = new Dictionary<string, AudioClip>();

    Dictionary<UISound, string> dicUISound = new Dictionary<UISound, string>();

    public bool IsOpenSoundEffect
    {
        get { return mIsOpenSoundEffect; }
        set
        {
            if (mIsOpenSoundEffect == value)
                return;

            mIsOpenSoundEffect = value;

            while (mSound.Remove(null)) ;
            foreach (AudioSource thisAudio in mSound)
            {
                thisAudio.mute = !mIsOpenSoundEffect;
            }
        }
    }

    public bool IsOpenMusic
    {
        get { return mIsOpenMusic; }
        set
        {
            if (mIsOpenMusic == value)
                return;

            mIsOpenMusic = value;
            if (mMusic != null)
                mMusic.mute = !mIsOpenMusic;
        }
    }

    public override void Awake()
    {
        base.Awake();
        Initialize();
    }

    public void Initialize()
    {
        dicUISound.Clear();
        dicUISound.Add(UISound.UI_Button_Click, "Sound/ui/button");
        dicUISound.Add(UISound.UI_Click_Enter, "Sound/ui/button2");
        dicUISound.Add(UISound.UI_Close_Panel, "Sound/ui/panelclose");
        dicUISound.Add(UISound.UI_Military_Upgrade, "Sound/ui/upgrade");
    }

    // 读取下声音，方便后面获取
    Coroutine GetSound(string url, CoroutineParam param)
    {
        return Core.Managers.CoroutineManager.StartCoroutine(GetSound_Impl(url, param));
    }

    /// <summary>
    /// A path in lstNotFind ends at once and leaves ret.ret_obj as it was (null for a fresh param),
    /// so a missing clip is looked up only once.
    /// </summary>
    IEnumerator GetSound_Impl(string url, CoroutineParam ret)
    {
        if (lstNotFind.Contains(url))
        {
            yield break;
        }

        AudioClip clip = null;
        if (dicAudioClip.ContainsKey(url))
        {
            clip = dicAudioClip[url];
        }
        else
        {
            CoroutineParam paramAudioClip = new CoroutineParam();
            yield return ManagerResource.GetInstance().LoadResource(url, paramAudioClip);
            clip = (AudioClip)paramAudioClip.ret_obj;

            if (clip == null)
            {
                lstNotFind.Add(url);
                yield break;
            }
            // Checked again because another coroutine may have loaded the same path while this one
            // waited.
            if (!dicAudioClip.ContainsKey(url))
                dicAudioClip.Add(url, clip);
        }
        ret.ret_obj=  clip;  
    }


    public void SetBackgroundMusic(string sSoundPath)
    {
        Core.Managers.CoroutineManager.StartCoroutine(SetBackgroundMusic_impl(sSoundPath));
    }

    IEnumerator SetBackgroundMusic_impl(string sSoundPath)
    {
        CoroutineParam paramMusic = new CoroutineParam();
        yield return GetSound(sSoundPath, paramMusic);      //外来单例调用内部协成         
        AudioClip clip = (AudioClip)paramMusic.ret_obj;
        if (clip == null)
            yield break;

        // Each call replaces the previous music object; if the new clip fails to load, the old
        // music keeps playing.
        if (mMusic != null)
        {
            GameObject.Destroy(mMusic.gameObject);
        }

        GameObject goSound = new GameObject("BackgroundMusic");

        mMusic = goSound.AddComponent<AudioSource>();
        mMusic.rolloffMode = AudioRolloffMode.Linear;
        mMusic.clip = clip;
        mMusic.volume = 1.0f;
        mMusic.loop = true;
        // Starts muted when music is switched off, so the IsOpenMusic setter can later unmute it.
        mMusic.mute = !mIsOpenMusic;
        mMusic.Play();
    }

    public void PlaySound(UISound _enumSound)
    {
        // UISound values with no path registered in Initialize are ignored.
        if (!dicUISound.ContainsKey(_enumSound))
            return;
        PlaySound(dicUISound[_enumSound]);
    }

    public void PlaySound(string sSoundPath, GameObject parent = null)
    {
        Core.Managers.CoroutineManager.StartCoroutine(PlaySound_impl(sSoundPath, parent));
    }

    IEnumerator PlaySound_impl(string sSoundPath, GameObject parent)
    {
        CoroutineParam cParamAudio = new CoroutineParam();
        yield return GetSound(sSoundPath, cParamAudio);
        AudioClip clip = (AudioClip)cParamAudio.ret_obj;
        // Effects that are switched off are skipped after loading, so the clip is still cached.
        if (clip == null || !IsOpenSoundEffect)
            yield break;

        if (parent != null)
        {
            GameObject goSound = new GameObject("Sound");
            goSound.transform.parent = parent.transform;
            goSound.transform.localScale = Vector3.one;
            goSound.transform.localPosition = Vector3.zero;
            goSound.transform.localEulerAngles = Vector3.zero;
            AudioSource audio = goSound.AddComponent<AudioSource>();
            audio.loop = false;
            audio.clip = clip;
            audio.volume = 1.0f;
            audio.Play();

            // Removed 0.1 s after the clip ends; for example, a 2 s clip is destroyed at 2.1 s.
            GameObject.Destroy(goSound, clip.length + 0.1f);
        }
        else
        {
            NGUITools.PlaySound(clip);
        }
    }

    void Update()
    {
        // A PlayerPrefs value of 1 (the default) or more means on; the setters return early when
        // nothing changed, so polling every frame does little work.
        IsOpenMusic = (PlayerPrefs.GetInt("MusicSet", 1) > 0);
        IsOpenSoundEffect = (PlayerPrefs.GetInt("SoundSet", 1) > 0);
    }
}
