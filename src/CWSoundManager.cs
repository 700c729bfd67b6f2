/*
 * Keeps one sound player alive across scenes: the first instance becomes the shared Instance and
 * survives scene loads, while later copies destroy themselves. Effects rotate over the AudioSource
 * components on this object, and music uses one serialized source. Mute flags are saved in
 * PlayerPrefs and restored in Awake.
 */
using UnityEngine;

public class CWSoundManager : MonoBehaviour
{
	[SerializeField]
	private AudioSource m_musicSource;

	private AudioSource[] m_sources;
	private int m_currentSource;

	public static CWSoundManager Instance
	{
		get { return s_instance; }
	}

	private const string MUTE_EFFECTS_PREF = "MuteEffects";
	private const string MUTE_MUSIC_PREF = "MuteMusic";
	
	
	private static CWSoundManager s_instance = null;
	
	private bool m_muteMusic;
	private bool m_muteEffects;
	
	private void Awake()
	{
		if (s_instance == null)
		{
			s_instance = this;
			
			m_sources = GetComponents<AudioSource>();

			// A missing key reads as 0, so both start unmuted, and unmuting music here calls Play
			// on the music source.
			MuteEffects(PlayerPrefs.GetInt(MUTE_EFFECTS_PREF) > 0);
			MuteMusic(PlayerPrefs.GetInt(MUTE_MUSIC_PREF) > 0);

			m_musicSource.pitch = m_initialPitch;

			DontDestroyOnLoad(gameObject);
		}
		else
		{
			Destroy(gameObject);
		}
	}

	private float m_initialPitch = 1f;
	private float m_finalPitch = 1.5f;
	private float m_finalLevel = 10f;
	
	public void PlayEffect(AudioClip clip, float volume = 1f)
	{
		if (!m_muteEffects && clip != null)
		{
			// Round-robin: with three sources, calls use 0, 1, 2, 0, so a fourth effect cuts off
			// the first if it is still playing.
			var source = m_sources[m_currentSource];
			m_currentSource++;
			if (m_currentSource >= m_sources.Length)
			{
				m_currentSource = 0;
			}

			source.clip = clip;
			source.volume = volume;
			source.Play();
		}
	}

	public void PlayMusic(AudioClip clip, bool loop = true)
	{
		if (clip != null)
		{
			m_musicSource.clip = clip;
			m_musicSource.loop = loop;

			if (!m_muteMusic)
			{
				m_musicSource.Play();
			}
		}
	}

	public float GetMusicVolume()
	{
		return m_musicSource.volume;
	}

	public void SetMusicVolume(float volume)
	{
		m_musicSource.volume = volume;
	}

	public void StopMusic()
	{
		m_musicSource.Stop();
	}

	public void MuteMusic(bool mute)
	{
		m_muteMusic = mute;

		PlayerPrefs.SetInt(MUTE_MUSIC_PREF, m_muteMusic ? 1 : 0);

		if (mute)
		{
			m_musicSource.Stop();
		}
		else
		{
			m_musicSource.Play();
		}
	}

	public void MuteEffects(bool mute)
	{
		m_muteEffects = mute;

		PlayerPrefs.SetInt(MUTE_EFFECTS_PREF, m_muteEffects ? 1 : 0);
	}
	
	public void MuteAllToggle()
	{
		// Each flag flips on its own from the stored value, so if only music was muted before,
		// only effects are muted afterwards.
		MuteEffects(PlayerPrefs.GetInt(MUTE_EFFECTS_PREF) > 0 ? false : true);
		MuteMusic(PlayerPrefs.GetInt(MUTE_MUSIC_PREF) > 0 ? false : true);
	}

	public bool IsEffectMuted()
	{
		return m_muteEffects;
	}

	public bool IsMusicMuted()
	{
		return m_muteMusic;
	}

	public bool IsMusicPlaying()
	{
		return m_musicSource.isPlaying;
	}
}
