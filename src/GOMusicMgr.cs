/*
 * Provides static audio playback for one persistent music player and for short-lived one-shot
 * sound objects, with volume levels and fades. The first Awake creates a persistent music object
 * and registers the surviving instance, whose Update and OnGUI drive a shared ActionMgr that runs
 * every fade. PlayMusic skips a clip already requested until StopMusic clears it. FadeToMusic
 * chains a fade-out, a clip switch and a fade-in in one ActionSerie. Volume changes raise
 * VolumeChanged on the instance.
 */
using UnityEngine;
using System.Text;
using System.Collections.Generic;

public class GOMusicMgr : MonoBehaviour {

    public enum AudioVolumeType {
        Music,
        Sound
    }
    public delegate void VolumeChangedEventHandler(AudioVolumeType type, float volume);
    public event VolumeChangedEventHandler VolumeChanged;
    /// <summary>
    /// Static so the static volume setters can raise the instance event; nothing is raised before
    /// an instance exists.
    /// </summary>
    protected static void OnVolumeChanged(AudioVolumeType type, float volume) {
        if (instance == null) {
            return;
        }
        var handler = instance.VolumeChanged;
        if (handler != null) {
            handler(type, volume);
        }
    }

    public static bool m_PlayMusic = true;
    public static bool m_PlaySoundEffect = true;

    //Music
    static GameObject GoMusic = null;
    static AudioPlayer CurrentMusicPlayer = null;
    static AudioClip m_ClipPrec = null;

    //Sound effect
    static GameObject GoPlayer = null;

    //The instance
    private static GOMusicMgr instance;

    private static float m_pMusicVol;
    private static float m_pSoundEffectVol;

    private static ActionMgr m_ActionMgr;
    private static ActionSerie m_FadeMusicAS;

    private static AudioSource m_MusicSource {
        get {
            if (CurrentMusicPlayer == null) {
                return null;
            }
            return CurrentMusicPlayer.Source;
        }
    }

    public static GOMusicMgr m_Instance {
        get {
            return instance;
        }
    }

    public static float m_MusicVol {
        get { return m_pMusicVol; }
    }

    public static float m_SoundEffectVol {
        get { return m_pSoundEffectVol; }
    }

    void Awake() {
        // The music object is created before the duplicate check, and only once because GoMusic is
        // static, so later duplicates find it already present.
        if (GoMusic == null) {
            GoMusic = new GameObject("Play Music");
            CurrentMusicPlayer = GoMusic.AddComponent<AudioPlayer>();
            DontDestroyOnLoad(GoMusic);
        }
        // A second manager destroys itself, keeping a single instance across scene loads.
        if (instance != null && instance != this) {
            Destroy(gameObject);
            return;
        }
        instance = this;
        DontDestroyOnLoad(gameObject);
        if (m_ActionMgr == null) {
            m_ActionMgr = new ActionMgr();
        }
    }

    void OnLevelWasLoaded(int level) {
        transform.localPosition = Camera.main.transform.localPosition;
    }

    public static void AddMusicVol(float val) {
        // After AsPercent, any result under 0.05 becomes 0; if AsPercent yields 0.03, the stored
        // volume is 0, so repeated decrements reach true silence.
        m_pMusicVol = MathUtil.AsPercent(m_pMusicVol + val);
        if (m_pMusicVol < 0.05f) {
            m_pMusicVol = 0;
        }
        OnVolumeChanged(AudioVolumeType.Music, m_MusicVol);
    }

    //volume 0-1
    public static void SetMusicVolume( float _Volume ) {
        // Scales the given 0-1 level by the user music volume: 0.5 with m_MusicVol 0.8 sets the
        // source to 0.4.
        m_MusicSource.volume = _Volume * m_MusicVol;
    }

    public static void AddSoundEffectVol(float val) {
        m_pSoundEffectVol = MathUtil.AsPercent(m_pSoundEffectVol + val);
        if (m_pSoundEffectVol < 0.05f) {
            m_pSoundEffectVol = 0;
        }
        OnVolumeChanged(AudioVolumeType.Sound, m_SoundEffectVol);
    }
        
    public static bool IsPlayingMusic( string _MusicName ) {
        if (m_MusicSource != null && m_MusicSource.GetComponent<AudioSource>().isPlaying) {
            return (m_MusicSource.GetComponent<AudioSource>().clip.name == _MusicName);
        }
        else {
            return false;
        }
    }

    public static AudioSource PlayMusic( AudioClip _clip, float _volume) {
        // When music is disabled nothing starts and the current source is returned unchanged.
        if( !m_PlayMusic) {
            return m_MusicSource;
        }

        m_MusicSource.transform.localPosition = Camera.main.transform.localPosition;

        // Requesting the clip last requested does nothing, so calling this every frame does not
        // restart the track; StopMusic clears m_ClipPrec to allow a restart.
        if (m_ClipPrec == _clip ) {
            return m_MusicSource;
        }
        
        m_ClipPrec = _clip;
        GoMusic.transform.position = Camera.main.transform.localPosition;
		CurrentMusicPlayer.Play(_clip, _volume, AudioVolumeType.Music, true);

        return m_MusicSource;
    }

    public static AudioSource PlayMusic(string _SoundName, float _volume) {
        var clip = (AudioClip)Resources.Load(_SoundName);
        return PlayMusic(clip, _volume);
    }

	public static void StopMusic() {
        m_ClipPrec = null;
        m_MusicSource.Stop();
        AbortMusicFade();
    }

    private static void AbortMusicFade() {
        // A GetCurrentAction of -1 is treated as finished, and the series is then left as it is.
        if( m_FadeMusicAS != null && m_FadeMusicAS.GetCurrentAction() != -1 ) {
            m_FadeMusicAS.EndAction();
            m_ActionMgr.Remove(m_FadeMusicAS);
            m_FadeMusicAS = null;
        }
    }


    /// <summary>
    /// Destroys the whole GameObject holding the source, which matches the one-shot objects made by
    /// PlayClip2D.
    /// </summary>
    public static void StopClip( AudioSource _Src ) {
        if (_Src != null) {
            _Src.Stop();
            GameObject.Destroy(_Src.gameObject);
        }
    }


    public static void FadeOutClip( AudioSource _Src, float _FadeDuration ) {
        // Lerp with t = DecrSpeed*deltaTime removes a fraction of the remaining volume each frame:
        // volume 1 over 2 s gives DecrSpeed 0.5, about 0.8% per frame at 60 fps. Once the volume
        // is at or below 0.1 the source is stopped and destroyed.
        float DecrSpeed = _Src.volume / _FadeDuration;
        ActionDelegate FadeOutAD = new ActionDelegate();
        FadeOutAD.DoActionEvent += new ActionDelegate.BoolDelegate( delegate() {
            // Returns false if the source was destroyed elsewhere during the fade.
            if (_Src == null) {
                return false;
            }

            if (_Src.volume > 0.1f) {
                _Src.volume = Mathf.Lerp( _Src.volume, 0.0f, DecrSpeed * Time.deltaTime);
                return true;
            } else {
                if( _Src != null ) {
                    StopClip(_Src);
                }
                return false;
            }
        });

        m_ActionMgr.Add( FadeOutAD );
    }


    public static void FadeToMusic( string _SoundName, float _Volume, float _FadeDuration ) {
        // Any running music fade is ended and removed first, so two series never change the music
        // volume at once.
        AbortMusicFade();
        m_FadeMusicAS = new ActionSerie();

        float DecrSpeed = m_MusicSource.volume / _FadeDuration;
        ActionDelegate FadeOutAD = new ActionDelegate();
        FadeOutAD.DoActionEvent += new ActionDelegate.BoolDelegate( delegate() {
            if (m_MusicSource.volume > 0.1f) {
                m_MusicSource.volume = Mathf.Lerp( m_MusicSource.volume, 0.0f, DecrSpeed * Time.deltaTime);
                return true;
            } else {
                m_MusicSource.volume = 0;
                return false;
            }
        });

        // After the fade-out the old track is stopped, which also clears m_ClipPrec, and the new
        // one is started so the fade-in has something to raise.
        FadeOutAD.EndActionEvent += new ActionDelegate.VoidDelegate( delegate() {
            StopMusic();
            if (_SoundName != string.Empty) {
                PlayMusic( _SoundName, 1);
            }
        });

        m_FadeMusicAS.AddAction( FadeOutAD );

        // The target is computed once here, so volume changes during the fade are not picked up;
        // the fade-in stops within 0.1 of it and snaps to the exact value.
        float WantedVolume = _Volume * m_MusicVol;
        float IncrSpeed = WantedVolume / _FadeDuration;
    
        ActionDelegate FadeInAD = new ActionDelegate();
        FadeInAD.DoActionEvent += new ActionDelegate.BoolDelegate( delegate() {
            if (m_MusicSource.volume < WantedVolume - 0.1f) {
                m_MusicSource.volume = Mathf.Lerp( m_MusicSource.volume, WantedVolume, IncrSpeed * Time.deltaTime);
                return true;
            } else {
                m_MusicSource.volume = WantedVolume;
                return false;
            }
        });

        // With an empty name the series only fades out and stops.
        if (_SoundName != string.Empty) {
            m_FadeMusicAS.AddAction( FadeInAD );
        }

        m_ActionMgr.Add( m_FadeMusicAS );
    }

    public static AudioSource PlayClip2D(AudioClip _clip, float _volume = 1.0f,bool _UseMusicVolume = false) {
        if( !m_PlaySoundEffect) {
            return null;
        }

        //sound was not found
        if (_clip == null) {
            return null;
        } 

        // Each call makes its own persistent object, destroyed after the clip's length, so
        // overlapping sounds do not cut each other off.
        GameObject go = new GameObject("One shot audio");
        go.transform.position = Camera.main.transform.localPosition;
        GameObject.DontDestroyOnLoad(go);

        //add sound
        AudioPlayer player = go.AddComponent<AudioPlayer>();
        var volumeType = _UseMusicVolume ? AudioVolumeType.Music : AudioVolumeType.Sound;
        player.Play(_clip, _volume, volumeType, false);

        //destroy sound go
        Destroy(go, _clip.length);
        return player.Source;

    }

    public static AudioSource PlayClip2D(string _SoundName, float _volume = 1.0f, bool _UseMusicVolume = false ) {
        AudioClip clip = null;
        clip = (AudioClip)Resources.Load(_SoundName);
        return PlayClip2D(clip, _volume, _UseMusicVolume);
    }

    /// <summary>
    /// Compact status string: whether the music object exists, both play flags, both volumes, and
    /// the music source's volume and clip when it exists.
    /// </summary>
    public override string ToString() {
        var sb = new StringBuilder();
        sb.Append("GOMusic:").Append((GoMusic != null).ToString());
        sb.Append(",PM:").Append(m_PlayMusic);
        sb.Append(",PS:").Append(m_PlaySoundEffect);

        sb.Append(",VM:").Append(m_MusicVol);
        sb.Append(",VS:").Append(m_SoundEffectVol);

        var gotMusicSource = m_MusicSource != null;
        sb.Append(",MS:").Append(gotMusicSource);
        if (gotMusicSource) {
            sb.Append(",").Append(m_MusicSource.volume).Append(",").Append(m_MusicSource.clip);
        }

        return sb.ToString();
    }

    /// <summary>
    /// Fades progress only while this instance's Update and OnGUI run.
    /// </summary>
    public void Update() {
        m_ActionMgr.Update();
    }

    public void OnGUI() {
        m_ActionMgr.OnGUI();
    }

}
