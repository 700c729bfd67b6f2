using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The engine's singletons live for the whole process, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test runs on a fresh scene, after its first frame, with PlayerPrefs in the tests' own file.
public class JobTests
{
	private Scene m_scene;
	private readonly GameSounds m_sounds;
	private readonly AudioSource m_music;

	public JobTests()
	{
		string prefs = Path.Combine(Path.GetTempPath(), "job-tests-playerprefs.txt");
		Environment.SetEnvironmentVariable("PLAYERPREFS_PATH", prefs);
		File.Delete(prefs);
		m_scene = Scene.Load();
		m_sounds = m_scene.Sounds;
		m_music = m_scene.Music;
		Host.Step(0.02f);
	}

	// Whether an effect, that clip if given, was heard since the last call.
	private bool Heard(AudioClip clip = null)
	{
		bool heard = m_scene.Effects.Any(s => s.isPlaying && (clip == null || s.clip == clip));
		Array.ForEach(m_scene.Effects, s => s.Stop());
		return heard;
	}

	private string Hearts(int lives)
	{
		m_scene.Hearts.ShowNumLives(lives);
		return m_scene.HeartStates();
	}

	[Fact]
	public void SoundManagerPlaysEffectsAndMusicAndSavesMutes()
	{
		CWSoundManager sound = CWSoundManager.Instance;
		sound.PlayEffect(m_sounds.Bump);
		Assert.True(sound == m_scene.SoundManager && m_scene.Effects[0].clip == m_sounds.Bump && Heard());
		sound.PlayMusic(m_sounds.CarLoop, false);
		sound.SetMusicVolume(0.5f);
		Assert.True(sound.IsMusicPlaying() && !m_music.loop && sound.GetMusicVolume() == 0.5f);
		sound.StopMusic();
		Assert.False(sound.IsMusicPlaying());
		sound.MuteAllToggle();
		Assert.Equal("1 1", PlayerPrefs.GetInt("MuteMusic") + " " + PlayerPrefs.GetInt("MuteEffects"));
	}

	[Fact]
	public void AudioToggleShowsMusicStateAndTogglesAllSound()
	{
		Assert.Equal("On 1", Scene.Show(m_scene.Toggle.transform) + " " + AudioListener.volume);
		m_scene.Toggle.OnPressed();
		Assert.Equal("Off 0", Scene.Show(m_scene.Toggle.transform) + " " + AudioListener.volume);
		Assert.True(m_scene.SoundManager.IsEffectMuted());
	}

	[Fact]
	public void GameSoundsPlaysMainTrackAndFadesItOut()
	{
		GameSounds.PlayMusic();
		Assert.True(m_music.clip.name == "m_musicMain" && m_music.loop && m_music.isPlaying);
		GameSounds.StopMusic();
		Scene.Run(0.5f);
		Assert.InRange(m_music.volume, 0.3f, 0.5f);
		Scene.Run(0.6f);
		Assert.True(m_music.volume == 0f && !m_music.isPlaying);
	}

	[Fact]
	public void CarIconsAddCarsAndMarkOneDead()
	{
		m_scene.CarIcons.AddCar();
		m_scene.CarIcons.AddCar();
		m_scene.CarIcons.MarkCarDead();
		Assert.Contains(m_scene.Icons(), new[] { "Alive Dead", "Dead Alive" });
		Assert.True(Heard(m_sounds.LostACar));
	}

	[Fact]
	public void HeartsShowLivesThenALoss()
	{
		Assert.Equal("full heart, full heart, empty heart", Hearts(2));
		Assert.False(Heard());
		Assert.Equal("full heart, lose a life, empty heart", Hearts(1));
		Assert.True(Heard(m_sounds.LostACar));
	}

	[Fact]
	public void ObstacleSinksAfterACarHitsIt()
	{
		m_scene.Obstacle.OnCollisionEnter(new Collision { gameObject = m_scene.Car.gameObject });
		Assert.True(Heard(m_sounds.Bump));
		Scene.Run(1f);
		Assert.InRange(m_scene.Obstacle.transform.localPosition.y, -2.2f, -2f);
	}

	[Fact]
	public void FlareTurnsAboutDownLeftAndBack()
	{
		Transform expected = new GameObject("Expected").transform;
		expected.localRotation = m_scene.Flare.transform.localRotation;
		expected.Rotate(new Vector3(0f, -30f, 0f));
		expected.Rotate(new Vector3(-15f, 0f, 0f));
		expected.Rotate(new Vector3(0f, 0f, -6f));
		Host.Step(0.5f);
		Assert.True(System.Numerics.Quaternion.Dot(expected.localRotation, m_scene.Flare.transform.localRotation) > 0.99999f);
	}

	[Fact]
	public void TableViewLaysCellsInRowOrderByHeights()
	{
		m_scene.Table.ReloadData();
		Assert.Equal(new[] { "Row 0 0", "Row 1 -40", "Row 2 -100" }, m_scene.Table.transform.Cast<Transform>().Select(c => c.gameObject.name + " " + c.localPosition.y));
	}

	[Fact]
	public void SoundManagerRules()
	{
		// A later copy destroys itself; effects go round the pool and wrap.
		CWSoundManager sound = m_scene.SoundManager;
		Assert.True(new GameObject("Copy").AddComponent<CWSoundManager>() == null && CWSoundManager.Instance == sound);
		AudioClip[] clips = { m_sounds.Blip, m_sounds.Pop, m_sounds.Ping, m_sounds.Bump };
		Array.ForEach(clips, clip => sound.PlayEffect(clip));
		Assert.Equal(new[] { clips[3], clips[1], clips[2] }, m_scene.Effects.Select(s => s.clip));

		// Muted effects play nothing; music set while muted starts on unmute.
		Heard();
		sound.MuteEffects(true);
		sound.PlayEffect(clips[0]);
		Assert.False(Heard());
		sound.MuteMusic(true);
		sound.PlayMusic(clips[0]);
		Assert.False(sound.IsMusicPlaying());
		sound.MuteMusic(false);
		Assert.True(sound.IsMusicPlaying());

		// Mixed flags swap, and are read back at the next start.
		sound.MuteAllToggle();
		Scene.Load();
		Assert.True(CWSoundManager.Instance.IsMusicMuted() && !CWSoundManager.Instance.IsEffectMuted());
	}

	[Fact]
	public void PlayMusicDuringAFadeCancelsItAndKeepsThePlayingTrack()
	{
		m_scene.SoundManager.PlayMusic(m_sounds.CarLoop, false);
		GameSounds.StopMusic();
		Scene.Run(0.5f);
		GameSounds.PlayMusic();
		Scene.Run(1f);
		Assert.True(m_music.volume == 0.8f && m_music.isPlaying && m_music.clip == m_sounds.CarLoop);
	}

	[Fact]
	public void CarIconRules()
	{
		// Before Start, AddCar does nothing.
		m_scene = Scene.Load();
		CarIcons row = m_scene.CarIcons;
		row.AddCar();
		Host.Step(0.02f);
		Assert.Equal("", m_scene.Icons());

		// A loss with no live icon still plays the sound.
		row.AddCar();
		row.AddCar();
		row.MarkCarDead();
		row.MarkCarDead();
		Heard();
		row.MarkCarDead();
		Assert.True(Heard(m_scene.Sounds.LostACar));

		// Dead icons are revived before a new one is made; a fourth loss changes nothing and plays nothing.
		for (int i = 0; i < 3; i++)
			row.AddCar();
		Assert.Equal("Alive Alive Alive", m_scene.Icons());
		for (int i = 0; i < 3; i++)
			row.MarkCarDead();
		Heard();
		row.MarkCarDead();
		Assert.Equal("Dead Dead Dead", m_scene.Icons());
		Assert.False(Heard());
	}

	[Fact]
	public void HeartsRules()
	{
		// A rise plays on the new hearts with the life sound; the same count does nothing.
		Hearts(1);
		Assert.Equal("full heart, receive a life, receive a life", Hearts(3));
		Assert.True(Heard(m_sounds.AddALife));
		Assert.Equal("full heart, receive a life, receive a life", Hearts(3));
		Assert.False(Heard());
	}

	[Fact]
	public void SinkRules()
	{
		// A contact with no Car does nothing; nothing moves before the delay.
		Transform obstacle = m_scene.Obstacle.transform;
		m_scene.Obstacle.OnCollisionEnter(new Collision { gameObject = m_scene.Flare.gameObject });
		var hit = new Collision { gameObject = m_scene.Car.gameObject };
		Scene.Run(1f);
		Assert.False(Heard());
		m_scene.Obstacle.OnCollisionEnter(hit);
		Scene.Run(0.36f);
		Assert.Equal(0f, obstacle.localPosition.y);

		// A second car hit bumps but does not sink again.
		Scene.Run(1f);
		float sunk = obstacle.localPosition.y;
		Heard();
		m_scene.Obstacle.OnCollisionEnter(hit);
		Scene.Run(1f);
		Assert.True(Heard(m_sounds.Bump) && obstacle.localPosition.y == sunk);
	}
}
