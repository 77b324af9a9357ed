/*
 * Plays background music, one-shot sound effects and looping sounds from id-keyed tables, with
 * music and effects toggles kept in PlayerPrefs. The id and clip arrays come from the setters or
 * serialized fields; startLoadData turns them into dictionaries and one looping AudioSource per
 * loop id on m_loopSound, then drops the arrays, and playback needs that load done first. Music
 * fades run as HOTween tweens on m_bgm's volume. m_loopList records active loop ids, so muting
 * effects stops their sources and unmuting restarts them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AudioManager : MonoSingleton<AudioManager> {
    private const string PREFS_MUSIC_NAME = "MusicSet";
    private const string PREFS_SOUND_NAME = "SoundSet";

    // saving data
    [HideInInspector]
    public Audio[] m_sIds;
    [HideInInspector]
    public AudioClip[] m_sClips;
    [HideInInspector]
    public Music[] m_mIds;
    [HideInInspector]
    public AudioClip[] m_mClips;
    [HideInInspector]
    public LoopAudio[] m_lIds;
    [HideInInspector]
    public AudioClip[] m_lClips;

    // dynamic load param
    private System.Action m_dataLoadedEvent;

    // init param
    private bool m_isAudioManagerReady;
    protected Dictionary<Audio, AudioClip> m_soundClipList;
    protected Dictionary<Music, AudioClip> m_bgmClipList;
    /// <summary>
    /// Each loop id owns its own AudioSource, so several loops can play at once.
    /// </summary>
    protected Dictionary<LoopAudio, AudioSource> m_loopSoundClipList;

    // runtime param
    protected List<LoopAudio> m_loopList;
    public bool m_bgmOnOff { get; private set; }
    public bool m_sfxOnOff { get; private set; }

    public AudioSource m_bgm;
    public AudioSource m_soundEffect;
    public GameObject m_loopSound;

    protected override void init() {
        DontDestroyOnLoad(gameObject);

        m_isAudioManagerReady = false;
        m_loopList = new List<LoopAudio>();

        m_dataLoadedEvent = null;

        // A missing key defaults to 1, so music and effects are both on at first launch.
        m_bgmOnOff = PlayerPrefs.GetInt(PREFS_MUSIC_NAME, 1) == 1 ? true : false;
        m_sfxOnOff = PlayerPrefs.GetInt(PREFS_SOUND_NAME, 1) == 1 ? true : false;
    }

    // setting manager
    public void ToggleBGM() {
        // StopBGM returns early when music is off, so it must run before the flag is cleared;
        // PlayBGM likewise needs the flag set first.
        if (m_bgmOnOff) {
            StopBGM();
            m_bgmOnOff = false;
        } else {
            m_bgmOnOff = true;
            PlayBGM();
        }
        SaveSetting();
    }

    public void TuneDownBgm(float _volume, float _time = 0.5f) {
        // Completes any running tween so the new one starts from a settled volume; when music is
        // off or idle the volume is set directly, provided a clip exists.
        if (m_bgmOnOff && m_bgm.isPlaying) {
            Holoville.HOTween.HOTween.Complete(m_bgm);
            Holoville.HOTween.HOTween.To(m_bgm, _time, "volume", _volume);
        } else {
            if (m_bgm.clip != null) {
                m_bgm.volume = _volume;
            }
        }
    }

    public void TuneUpBgm(float _volume = 1.0f, float _time = 0.5f) {
        if (m_bgmOnOff && m_bgm.isPlaying) {
            Holoville.HOTween.HOTween.Complete(m_bgm);
            Holoville.HOTween.HOTween.To(m_bgm, _time, "volume", _volume);
        } else {
            if (m_bgm.clip != null) {
                m_bgm.volume = _volume;
            }
        }
    }

    public void ToggleSFX() {
        if (m_sfxOnOff) {
            TemporaryStopAllLoopSound();
            m_sfxOnOff = false;
        } else {
            m_sfxOnOff = true;
            ResumeAllLoopSound();
        }
        SaveSetting();
    }

    private void SaveSetting() {
        PlayerPrefs.SetInt(PREFS_MUSIC_NAME, (m_bgmOnOff) ? 1 : 0);
        PlayerPrefs.SetInt(PREFS_SOUND_NAME, (m_sfxOnOff) ? 1 : 0);
        PlayerPrefs.Save();
    }

    // sound manager
    public void PlaySoundEffect(Audio _soundId) {
        // A missing id, or a call before startLoadData built the table, throws and is logged as a
        // warning instead.
        try {
            if (m_sfxOnOff) {
                m_soundEffect.PlayOneShot(m_soundClipList[_soundId]);
            }
        }
        catch {
            Debug.LogWarning("Audio Id Not Found!: " + _soundId);
        }
    }

    public void PlayLoopSound(LoopAudio _loopAudioId) {
        try {
            // The Contains check stops a playing loop from restarting; while effects are muted the
            // id is not recorded at all.
            if (m_sfxOnOff && !m_loopList.Contains(_loopAudioId)) {
                m_loopSoundClipList[_loopAudioId].Play();
                m_loopList.Add(_loopAudioId);
            }
        }
        catch {
            Debug.LogWarning("LoopAudio Id Not Found!: " + _loopAudioId);
        }

    }

    /// <summary>
    /// When muted the source is already stopped, so only the record is removed.
    /// </summary>
    public void StopLoopSound(LoopAudio _loopAudioId) {
        if (m_sfxOnOff) {
            if (m_loopList.Contains(_loopAudioId)) {
                m_loopSoundClipList[_loopAudioId].Stop();
                m_loopList.Remove(_loopAudioId);
            }
        } else {
            m_loopList.Remove(_loopAudioId);
        }
    }

    /// <summary>
    /// The value is assigned to pitch as-is, so 1 is normal speed and 1.5 is half again faster.
    /// </summary>
    public void ModifyLoopSoundPitch(LoopAudio _loopAudioId, float _percentage) {
        if (m_sfxOnOff) {
            if (m_loopList.Contains(_loopAudioId)) {
                m_loopSoundClipList[_loopAudioId].pitch = _percentage;
            }
        }
    }

    public void StopAllLoopSound() {
        if (m_sfxOnOff) {
            while (m_loopList.Count > 0) {
                m_loopSoundClipList[m_loopList[0]].Stop();
                m_loopList.RemoveAt(0);
            }
        } else {
            m_loopList.Clear();
        }
    }

    /// <summary>
    /// Stops the sources but keeps m_loopList, unlike StopAllLoopSound, so ResumeAllLoopSound can
    /// replay them.
    /// </summary>
    public void TemporaryStopAllLoopSound() {
        if (m_sfxOnOff) {
            for (int i = 0; i < m_loopList.Count; i++) {
                m_loopSoundClipList[m_loopList[i]].Stop();
            }
        }
    }

    public void ResumeAllLoopSound() {
        if (m_sfxOnOff) {
            for (int i = 0; i < m_loopList.Count; i++) {
                m_loopSoundClipList[m_loopList[i]].Play();
            }
        }
    }

    // bgm manager
    public void PlayBGM(bool _animate = true, float _inTime = 0.6f) {
        // Restarts m_bgm's current clip; when animated, volume rises from 0 to 1 over _inTime.
        if (!m_bgmOnOff) return;

        m_bgm.Play();
        if (_animate) {
            m_bgm.volume = 0.0f;
            fadeMusicIn(_inTime);
        } else {
            m_bgm.volume = 1.0f;
        }
    }

    public void StopBGM(bool _animate = true, float _outTime = 0.6f) {
        if (!m_bgmOnOff) return;

        if (_animate) {
            // A fade needs audible, playing music; otherwise the source stops at once.
            if (m_bgm.isPlaying && m_bgm.volume > 0.0f) {
                fadeMusicOut(_outTime);
            } else {
                m_bgm.Stop();
            }
        } else {
            m_bgm.Stop();
        }
    }

    /// <summary>
    /// With music off the clip is swapped silently, so a later PlayBGM starts the new track.
    /// </summary>
    public void ChangeBGMDirectly(Music _newMusic) {
        if (!m_bgmOnOff) {
            m_bgm.clip = m_bgmClipList[_newMusic];
            return;
        }

        if (m_bgm.clip == m_bgmClipList[_newMusic]) { return; }

        m_bgm.clip = m_bgmClipList[_newMusic];
        m_bgm.volume = 1.0f;
        m_bgm.Play();
    }

    public void ChangeBGM(Music _newMusic, float _inTime = 0.6f, float _outTime = 0.6f) {
        if (!m_bgmOnOff) {
            m_bgm.clip = m_bgmClipList[_newMusic];
            return;
        }

        if (m_bgm.clip == m_bgmClipList[_newMusic]) { return; }

        StartCoroutine(internalChangeBGM(_newMusic, _inTime, _outTime));
    }

    /// <summary>
    /// When nothing is playing, the old clip starts at volume 0, so fadeMusicOut skips the fade and
    /// only the fixed wait passes before the switch.
    /// </summary>
    private IEnumerator internalChangeBGM(Music _newMusic, float _inTime, float _outTime) {
        if (!m_bgm.isPlaying) {
            m_bgm.volume = 0.0f;
            m_bgm.Play();
        }

        fadeMusicOut(_outTime);
        // The wait is a fixed 0.81 s of real time, whatever _outTime is; with the default 0.6 s
        // the fade ends first, and the wait also passes when timeScale is 0.
        float _until = Time.realtimeSinceStartup + 0.81f;
        while (Time.realtimeSinceStartup < _until) {
            yield return null;
        }
        m_bgm.clip = m_bgmClipList[_newMusic];
        m_bgm.Play();
        fadeMusicIn(_inTime);
    }

    /// <summary>
    /// Killing a running volume tween keeps two fades from driving the volume at once.
    /// </summary>
    private void fadeMusicIn(float _inTime) {
        if (Holoville.HOTween.HOTween.IsTweening(m_bgm)) {
            Holoville.HOTween.HOTween.Kill(m_bgm);
        }
        Holoville.HOTween.HOTween.To(m_bgm, _inTime,
            new Holoville.HOTween.TweenParms().Prop("volume", 1.0f, false).TimeScale(1.0f).UpdateType(Holoville.HOTween.UpdateType.TimeScaleIndependentUpdate));
    }
    private void fadeMusicOut(float _outTime) {
        if (Holoville.HOTween.HOTween.IsTweening(m_bgm)) {
            Holoville.HOTween.HOTween.Kill(m_bgm);
        }
        if (m_bgm.isPlaying && m_bgm.volume > 0.0f) {
            Holoville.HOTween.HOTween.To(m_bgm, _outTime,
                new Holoville.HOTween.TweenParms().Prop("volume", 0.0f, false).TimeScale(1.0f).UpdateType(Holoville.HOTween.UpdateType.TimeScaleIndependentUpdate).OnComplete(m_bgm.Stop));
        }
    }

    public void startLoadData(System.Action _event) {
        // The coroutine does all its work before its first yield, so loading and the callback
        // finish within this call and later calls do nothing.
        if (!m_isAudioManagerReady) {
            m_dataLoadedEvent = _event;
            StartCoroutine(loadDataFromClips());
        }
    }

    private IEnumerator loadDataFromClips() {
        m_bgmClipList = new Dictionary<Music, AudioClip>();
        m_soundClipList = new Dictionary<Audio, AudioClip>();
        m_loopSoundClipList = new Dictionary<LoopAudio, AudioSource>();

        // A duplicate id makes Dictionary.Add throw, and a clip array shorter than its id array
        // throws an index error.
        for (int i = 0; i < m_mIds.Length; i++) {
            m_bgmClipList.Add(m_mIds[i], m_mClips[i]);
        }

        for (int i = 0; i < m_sIds.Length; i++) {
            m_soundClipList.Add(m_sIds[i], m_sClips[i]);
        }

        for (int i = 0; i < m_lIds.Length; i++) {
            AudioSource _source = m_loopSound.AddComponent<AudioSource>();
            _source.clip = m_lClips[i];
            _source.playOnAwake = false;
            _source.loop = true;
            m_loopSoundClipList.Add(m_lIds[i], _source);
        }

        // Setters called after this have no effect, since loading does not run again.
        m_mIds = null;
        m_mClips = null;
        m_sIds = null;
        m_sClips = null;
        m_lIds = null;
        m_lClips = null;

        m_isAudioManagerReady = true;
        if (m_dataLoadedEvent != null) {
            m_dataLoadedEvent();
            m_dataLoadedEvent = null;
        }
        yield return null;
    }

    /// <summary>
    /// Call before startLoadData; the arrays are read once there.
    /// </summary>
    public void setMusic(Music[] _ids, AudioClip[] _clips) {
        m_mIds = _ids;
        m_mClips = _clips;
    }

    public void setSound(Audio[] _ids, AudioClip[] _clips) {
        m_sIds = _ids;
        m_sClips = _clips;
    }

    public void setLoopSound(LoopAudio[] _ids, AudioClip[] _clips) {
        m_lIds = _ids;
        m_lClips = _clips;
    }
}
