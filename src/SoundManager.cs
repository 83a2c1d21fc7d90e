/*
 * Plays background music on one looping source and effects on a fixed set of channel sources, all
 * added to this object in Awake. Clips are looked up by name in a dictionary built from the
 * inspector list, so each name must match a clip's asset name. Music changes run as coroutines
 * that fade volume by unscaled time, so fades keep going while the time scale is zero. Each play
 * call first checks GameManager's music or effect switch and returns without playing when it is
 * off.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SoundManager : Singleton<SoundManager>
{
    AudioSource audioSourceBGM;
    AudioSource[] audioSourceEffects;
    AudioClip audioClipBGM;
    Queue<AudioSource> standbyAudioSource;

    Dictionary<string, AudioClip> audioClipContainer;

    public List<AudioClip> audioClipList;

    /// <summary>
    /// Sets the number of effect sources; a SoundChannel value is used directly as an index, so its
    /// values must stay below this count.
    /// </summary>
    readonly int audioChannel_ = 3;

    void Awake()
    {
        // Sources are created before the clip lookup, so they exist even when the clip list is
        // null.
        CreateAudioSourcePool();

        if (audioClipList != null)
        {
            audioClipContainer = new Dictionary<string, AudioClip>();

            for (int i = 0; i < audioClipList.Count; ++i)
            {
                // Dictionary.Add throws on a duplicate key, so two listed clips with the same name
                // stop this loop.
                audioClipContainer.Add(audioClipList[i].name, audioClipList[i]);
            }
        }
    }

    void Start()
    {
    }

    #region 사운드 출력
    void CreateAudioSourcePool()
    {
        audioSourceBGM = gameObject.AddComponent<AudioSource>();
        // In Unity, priority 0 is the most important, so music is the last voice to be dropped
        // when voices run short.
        audioSourceBGM.priority = 0;
        audioSourceBGM.loop = true;

        audioSourceEffects = new AudioSource[audioChannel_];
        for (int i = 0; i < audioChannel_; ++i)
        {
            audioSourceEffects[i] = gameObject.AddComponent<AudioSource>();
            audioSourceEffects[i].playOnAwake = false;
            audioSourceEffects[i].Stop();
        }
    }

    public void LoadSceneBGM(string sceneName, bool fading)
    {
        if (!GameManager.instance.IsBGM)
            return;

        // Title and level-design scenes stop the music. Stage and game scenes cross-fade to their
        // track at full volume, over one second when fading is requested and at once otherwise.
        if (sceneName == GameManager.instance.SCENE_NAME_TITLE_SCENE)
            StopBGM();
        else if (sceneName == GameManager.instance.SCENE_NAME_STAGE_SCENE)
        {
            if(fading)
                CrossPlayBGM("bgm_lobby", 1, 1f);
            else
                CrossPlayBGM("bgm_lobby", 1, 0f);
        }
        else if (sceneName == GameManager.instance.SCENE_NAME_GAME_SCENE)
        {
            if(fading)
                CrossPlayBGM("bgm_ingame", 1, 1f);
            else
                CrossPlayBGM("bgm_ingame", 1, 0f);
        }
        else if (sceneName == GameManager.instance.SCENE_NAME_LEVEL_DISIGN_SCENE)
            StopBGM();
    }

    public void PlaySceneBGM(bool fading)
    {
        LoadSceneBGM(Application.loadedLevelName, fading);
    }

    public bool PlayBGM(string name, float volume, float fadingTime)
    {
        if (!GameManager.instance.IsBGM)
            return false;

        // The indexer throws when no clip has this name, unlike the effect path, which checks
        // first.
        audioClipBGM = audioClipContainer[name];

        audioSourceBGM.clip = audioClipBGM;

        audioSourceBGM.Stop();

        // A zero fade plays right away at the target volume; any other value goes through the fade
        // coroutine, which starts from silence.
        if (fadingTime != 0f)
        {
            StartCoroutine(FadingPlayBGM(volume, fadingTime));
        }
        else
        {
            audioSourceBGM.Play();
            audioSourceBGM.volume = volume;
        }

        return true;
    }

    public bool CrossPlayBGM(string name, float volume, float fadingTime)
    {
        if (!GameManager.instance.IsBGM)
            return false;

        audioClipBGM = audioClipContainer[name];

        StartCoroutine(CrossFadingPlayBGM(audioClipBGM, volume, fadingTime));

        return true;
    }

    public void StopBGM(float fadingTime = 0f)
    {
        StartCoroutine(FadingStopBGM(fadingTime));
    }

    IEnumerator FadingPlayBGM(float volume, float fadingTime)
    {
        float time = 0f;

        audioSourceBGM.volume = 0f;
        audioSourceBGM.loop = true;
        audioSourceBGM.Play();

        if (0f < fadingTime)
        {
            while (audioSourceBGM.volume < volume)
            {
                // Advances the lerp factor by the share of the fade that passed this frame. With
                // fadingTime 2 and a 0.02 s frame, time grows by 0.01 and reaches 1 after about
                // 100 frames.
                time += Time.unscaledDeltaTime / fadingTime;
                audioSourceBGM.volume = Mathf.Lerp(0f, volume, time);
                yield return true;
            }
        }

        // Pins the exact target volume after the loop ends or is skipped.
        audioSourceBGM.volume = volume;
    }

    IEnumerator CrossFadingPlayBGM(AudioClip clip, float volume, float fadingTime)
    {
        float time = 0f;
        float curVolume = audioSourceBGM.volume;
        // Half of the time fades out the old track and half fades in the new one, so a 1 s call
        // spends 0.5 s on each.
        fadingTime *= 0.5f;

        // When nothing is playing, the fade-out is skipped and the new clip just fades in.
        if (audioSourceBGM.isPlaying && 0f < fadingTime)
        {
            while (audioSourceBGM.volume > 0)
            {
                time += Time.unscaledDeltaTime / fadingTime;
                audioSourceBGM.volume = Mathf.Lerp(curVolume, 0f, time);
                yield return true;
            }
        }

        audioSourceBGM.volume = 0f;
        audioSourceBGM.Stop();

        time = 0f;
        // The clip is swapped only after the old one has been stopped at zero volume.
        audioSourceBGM.clip = clip;
        audioSourceBGM.loop = true;
        audioSourceBGM.Play();

        if (0f < fadingTime)
        {
            while (audioSourceBGM.volume < volume)
            {
                time += Time.unscaledDeltaTime / fadingTime;
                audioSourceBGM.volume = Mathf.Lerp(0f, volume, time);
                yield return true;
            }
        }

        audioSourceBGM.volume = volume;
    }

    IEnumerator FadingStopBGM(float fadingTime)
    {
        float time = 0f;
        float curVolume = audioSourceBGM.volume;

        // With the default fadingTime of 0, the music stops at once.
        if (0f < fadingTime)
        {
            while (audioSourceBGM.volume > 0f)
            {
                time += Time.unscaledDeltaTime / fadingTime;
                audioSourceBGM.volume = Mathf.Lerp(curVolume, 0f, time);
                yield return true;
            }
        }

        audioSourceBGM.volume = 0f;
        audioSourceBGM.Stop();
    }

    public bool PlaySound(EnumClass.EffectSound sound, float volum = 1f, EnumClass.SoundChannel channel = EnumClass.SoundChannel.System)
    {
        if (!GameManager.instance.IsSFX)
            return false;

        // The name of the enum member is used as the clip name.
        return PlaySound(sound.ToString(), volum, channel);
    }

    public bool PlaySound(string name, float volume, EnumClass.SoundChannel channel)
    {
        if (!GameManager.instance.IsSFX)
            return false;

        return PlaySound(name, volume, 1, false, channel) != null;
    }

    /// <summary>
    /// The pitch and loop arguments are ignored. Returns the channel's source that plays the clip,
    /// or null when it is not played.
    /// </summary>
    public AudioSource PlaySound(string name, float volume, float picth, bool loop, EnumClass.SoundChannel channel)
    {
        if (!GameManager.instance.IsSFX)
            return null;

        if (!audioClipContainer.ContainsKey(name))
            return null;

        AudioClip clip = audioClipContainer[name];

        // PlayOneShot lets clips overlap on one channel's source and leaves that source's clip
        // field unchanged.
        audioSourceEffects[(int)channel].PlayOneShot(clip);

        return audioSourceEffects[(int)channel];
    }

    public void StopSound()
    {
        for (int i = 0; i < audioChannel_; ++i)
            audioSourceEffects[i].Stop();
    }
    #endregion

    public void Pause()
    {
        PauseBGM();
        PauseSound();
    }
    public void Resume()
    {
        ResumeBGM();
        ResumeSound();
    }

    #region 사운드 일시 정지
    public void PauseBGM()
    {
        audioSourceBGM.Pause();
    }

    public void PauseSound()
    {
        for (int i = 0; i < audioChannel_; ++i)
        {
            // Only sources that are playing get paused, while ResumeSound unpauses every channel.
            if (audioSourceEffects[i].isPlaying)
                audioSourceEffects[i].Pause();
        }
    }

    public void ResumeBGM()
    {
        audioSourceBGM.UnPause();
    }

    public void ResumeSound()
    {
        for (int i = 0; i < audioChannel_; ++i)
            audioSourceEffects[i].UnPause();
    }
    #endregion
}
