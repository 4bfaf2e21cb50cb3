/*
 * Plays clips through the attached AudioSource at a base volume scaled by a global music or
 * sound-effect level from GOMusicMgr, and rescales whenever GOMusicMgr raises VolumeChanged for
 * the clip's category. The handler is added in Start and removed in OnDestroy.
 */
using UnityEngine;
using VALROVIA;

/// <summary>
/// Audio player.
/// </summary>
[RequireComponent (typeof (AudioSource))]
public class AudioPlayer : MonoBehaviour
{
	// Must exist
	public AudioSource Source;
	
	// Init volume		
	float m_Volume;
	GOMusicMgr.AudioVolumeType m_AudioType;

	// Use this for initialization
	void Awake()
	{
		Source = GetComponent("AudioSource") as AudioSource;
	}

	void Start()
	{
		GOMusicMgr.m_Instance.VolumeChanged += OnVolumeChanged;
	}

	public void OnVolumeChanged(GOMusicMgr.AudioVolumeType type,float volume)
	{
		if(type != m_AudioType)
		{
			return;
		}

		AdjustVolume();
	}
	
	void OnDestroy()
	{
		GOMusicMgr.m_Instance.VolumeChanged -= OnVolumeChanged;
	}

	public void Play(AudioClip _clip, float _volume, GOMusicMgr.AudioVolumeType _type, bool _loop = false) 
	{
  		Source.clip = _clip;
		m_Volume = _volume;
		m_AudioType = _type;
		Source.loop = _loop;
		
		AdjustVolume();

		Source.Play();	
	}

	void AdjustVolume()
	{
		// Any category other than Music uses the sound-effect level; for example, a base of 0.5
		// times a level of 0.8 gives 0.4.
		if(m_AudioType == GOMusicMgr.AudioVolumeType.Music)
		{
			Source.volume = m_Volume * GOMusicMgr.m_MusicVol;
		}
		else
		{
			Source.volume = m_Volume * GOMusicMgr.m_SoundEffectVol;
		}
	}
}
