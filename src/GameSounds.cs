/*
 * Holds the game's audio clips on one persistent object and wraps CWSoundManager for music, adding
 * a one-second fade-out. Start caches the music volume, the fade lowers the volume from that
 * level, and PlayMusic restores it.
 */
using UnityEngine;
using System.Collections;

public class GameSounds : MonoBehaviour
{
	public static GameSounds Instance
	{
		get { return s_instance; }
	}
	
	private static GameSounds s_instance = null;
	
	[Header("UI")]
	public AudioClip ButtonIn;
	public AudioClip Blip;

	public AudioClip Pop;

	public AudioClip LevelUp;
	public AudioClip Light0;
	public AudioClip Light1;
	public AudioClip WinFanfare;

	public AudioClip AddALife;

	public AudioClip CountUpCar;
	public AudioClip ShowRequiredCars;
	public AudioClip NewHighScore;

	public AudioClip Ping;
	
	// car
	[Header("Car")]
	public AudioClip CarStarterLoop;
	public AudioClip CarStart;
	public AudioClip CarLoop;
	public AudioClip CarCrash;
	public AudioClip Bump;
	public AudioClip CarGround;
	public AudioClip LostACar;
	public AudioClip[] Skid;

	public AudioClip GameOver;


	[Header("Music")]
	[SerializeField]
	private AudioClip m_musicIntro;

	[SerializeField]
	private AudioClip m_musicMain;

	private float m_musicVolume;
	
	private void Awake()
	{
		if (s_instance == null)
		{
			s_instance = this;
			
			// when moving to new scenes, dont get destroyed
			DontDestroyOnLoad(gameObject);
		}
		else
		{
			Destroy(gameObject);
		}
	}

	private void Start()
	{
		// Relies on CWSoundManager.Instance already being set when this runs.
		m_musicVolume = CWSoundManager.Instance.GetMusicVolume();
	}

	public static void StopMusic()
	{
		s_instance.StartCoroutine(s_instance.MusicFadeOut(1f));
	}

	private IEnumerator MusicFadeOut(float time)
	{
		float timer = 0f;
		while (timer < time)
		{
			timer += Time.deltaTime;
			// Halfway through a one-second fade, timer/time is 0.5, so the volume is half the
			// cached level.
			CWSoundManager.Instance.SetMusicVolume(Mathf.Lerp(m_musicVolume, 0f, timer / time));
			yield return null;
		}

		CWSoundManager.Instance.StopMusic();
	}

	public static void PlayMusic()
	{
		CWSoundManager.Instance.SetMusicVolume(s_instance.m_musicVolume);

		// Cancels a fade still running, which would otherwise keep lowering the volume and then
		// stop the music.
		s_instance.StopAllCoroutines();

		// Music caught mid-fade keeps playing from where it is rather than restarting.
		if (!CWSoundManager.Instance.IsMusicPlaying())
		{
			CWSoundManager.Instance.PlayMusic(s_instance.m_musicMain, true);
		}
	}
}
