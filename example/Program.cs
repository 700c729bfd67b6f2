// The host's part, which Unity plays in the game: loads the scene, steps frames, makes each script's calls.
using System;
using System.Linq;
using System.Reflection;
using Prinovio;
using UnityEngine;

/// <summary>
/// Builds a small game scene in code, then drives it frame by frame and prints what the scripts do.
/// Load clears any earlier scene and creates each root inactive. It then fills the scripts' private
/// serialized fields through reflection and activates the roots last, so each script's Awake
/// already sees its fields set. Run advances time in 0.02 s Host steps, each calling Start, Update
/// and any waiting coroutines. The scene is also the TableView's data source, giving three rows of
/// fixed heights.
/// </summary>
public class Scene : ITableViewDataSource
{
	public CWSoundManager SoundManager;
	public AudioSource[] Effects;
	public AudioSource Music;
	public GameSounds Sounds;
	public AudioToggle Toggle;
	public CarIcons CarIcons;
	public Hearts Hearts;
	public Animator[] HeartAnimators = new Animator[3];
	public SinkObstacle Obstacle;
	public Car Car;
	public RotateFlareHolder Flare;
	public CarUnlockedScreen UnlockedScreen;
	public TableView Table;
	public XPTable XPTable;

	/// <summary>
	/// TableView stacks each row below the one before, so heights 40, 60 and 30 put the rows at y
	/// 0, -40 and -100.
	/// </summary>
	private readonly float[] m_rowHeights = { 40f, 60f, 30f };

	// Loads the scene as a scene file would: creates the objects, adds the scripts, sets their serialized
	// fields, then activates them.
	public static Scene Load()
	{
		// Destroys the scripted objects of an earlier Load and drops their coroutines, so a second
		// Load starts without old scripts still being stepped.
		Host.Unload();
		var scene = new Scene();

		GameObject manager = Make("SoundManager");
		scene.Effects = new[] { manager.AddComponent<AudioSource>(), manager.AddComponent<AudioSource>(), manager.AddComponent<AudioSource>() };
		scene.Music = Make("Music", manager).AddComponent<AudioSource>();
		scene.Music.volume = 0.8f;
		// Set finds the field by name on the script's own type; a misspelt name makes GetField
		// return null, and the SetValue call then throws.
		scene.SoundManager = Set(manager.AddComponent<CWSoundManager>(), "m_musicSource", scene.Music);

		scene.Sounds = Make("GameSounds").AddComponent<GameSounds>();
		// Every AudioClip field, public or private, gets a clip named after the field, so
		// printouts show which field played, such as m_musicMain.
		foreach (FieldInfo field in typeof(GameSounds).GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Where(f => f.FieldType == typeof(AudioClip)))
			field.SetValue(scene.Sounds, new AudioClip { name = field.Name });

		scene.Toggle = Make("AudioToggle").AddComponent<AudioToggle>();
		Set(scene.Toggle, "m_on", Make("On", scene.Toggle.gameObject));
		Set(scene.Toggle, "m_off", Make("Off", scene.Toggle.gameObject));

		// The prefab stays inactive, as an asset outside the scene.
		CarIcon prefab = Make("CarIcon").AddComponent<CarIcon>();
		Set(prefab, "m_aliveIcon", Make("Alive", prefab.gameObject));
		Set(prefab, "m_deadIcon", Make("Dead", prefab.gameObject));
		scene.CarIcons = Set(Make("CarIcons").AddComponent<CarIcons>(), "m_carIconPrefab", prefab);

		scene.Hearts = Make("Hearts").AddComponent<Hearts>();
		// Three heart children, matching the fixed length of HeartAnimators.
		for (int i = 0; i < 3; i++)
			scene.HeartAnimators[i] = Make("Heart", scene.Hearts.gameObject).AddComponent<Animator>();
		Set(scene.Hearts, "m_heartAnimators", scene.HeartAnimators);

		scene.Obstacle = Make("Obstacle").AddComponent<SinkObstacle>();
		scene.Car = Make("Car").AddComponent<Car>();
		scene.Flare = Make("FlareHolder").AddComponent<RotateFlareHolder>();
		scene.UnlockedScreen = Make("CarUnlockedScreen").AddComponent<CarUnlockedScreen>();
		scene.Table = Make("TableView").AddComponent<TableView>();
		// The table is handed its data source while still inactive, before any of its messages
		// run.
		scene.Table.dataSource = scene;

		// As the editor's Create menu would make it.
		scene.XPTable = ScriptableObject.CreateInstance<XPTable>();
		// A ScriptableObject is not a component, so it needs no activation and is left out of the
		// roots below.
		scene.XPTable.m_mileagePerLevel = new[] { 0, 500, 1500, 3000 };

		// Roots wake in this order, so their Awake calls run in this order too; the icon prefab
		// and the unlocked screen stay inactive.
		foreach (MonoBehaviour root in new MonoBehaviour[] { scene.SoundManager, scene.Sounds, scene.Toggle, scene.CarIcons, scene.Hearts, scene.Obstacle, scene.Car, scene.Flare, scene.Table })
			root.gameObject.SetActive(true);
		return scene;
	}

	// A root starts inactive, so that every Awake runs after the fields are set.
	private static GameObject Make(string name, GameObject parent = null)
	{
		var go = new GameObject(name);
		// A child keeps its own active flag, but it counts as active only once its root is
		// activated, so components added to it wait for that too.
		if (parent == null)
			go.SetActive(false);
		else
			go.transform.parent = parent.transform;
		return go;
	}

	private static T Set<T>(T target, string field, object value)
	{
		// Only non-public instance fields that T itself declares are searched.
		typeof(T).GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
		return target;
	}

	// Steps frames of 0.02 s for the given time.
	public static void Run(float seconds)
	{
		// The frame count is the rounded quotient, so 0.5 s gives 25 frames and 0.36 s gives 18.
		for (int frame = 0; frame < Math.Round(seconds / 0.02f); frame++)
			Host.Step(0.02f);
	}

	public int GetNumberOfRowsForTableView(TableView tableView)
	{
		return m_rowHeights.Length;
	}

	public float GetHeightForRowInTableView(TableView tableView, int row)
	{
		// Rows past the array throw; TableView asks only for rows 0 to count minus one.
		return m_rowHeights[row];
	}

	public TableViewCell GetCellForRowInTableView(TableView tableView, int row)
	{
		// Each cell starts without a parent, and TableView parents it; a second ReloadData adds
		// three more cells beside these.
		return new GameObject("Row " + row).AddComponent<TableViewCell>();
	}

	public static string Show(Transform t)
	{
		// Checks only each child's own flag, so the toggle prints On or Off, whichever child is
		// shown.
		return string.Join(" ", t.Cast<Transform>().Where(c => c.gameObject.activeSelf).Select(c => c.gameObject.name));
	}

	public string Icons()
	{
		// One Show per icon, so each icon prints as its visible Alive or Dead child.
		return string.Join(" ", CarIcons.transform.Cast<Transform>().Select(Show));
	}

	public string HeartStates()
	{
		return string.Join(", ", HeartAnimators.Select(a => a.state));
	}

	private string Audio()
	{
		// A source with no clip prints as empty text, and one that is not playing prints just its
		// clip name.
		return string.Join(", ", Effects.Append(Music).Select(s => s.clip?.name + (s.isPlaying ? " playing" : ""))) + $" (music volume {Music.volume:F2}, loop {Music.loop})";
	}

	public static void Main()
	{
		Scene scene = Load();
		// One frame, so every script's Start has run before the mutes are read.
		Run(0.02f);
		CWSoundManager sound = scene.SoundManager;
		Func<string> mutes = () => $"music muted {sound.IsMusicMuted()}, effects muted {sound.IsEffectMuted()}, toggle shows {Show(scene.Toggle.transform)}, listener volume {AudioListener.volume}";
		Console.WriteLine("mutes read at start: " + mutes());

		Array.ForEach(new[] { scene.Sounds.Blip, scene.Sounds.Pop, scene.Sounds.Ping, scene.Sounds.Bump }, clip => sound.PlayEffect(clip));
		sound.PlayMusic(scene.Sounds.CarLoop, false);
		sound.SetMusicVolume(0.5f);
		Console.Write($"4 effects, music at volume {sound.GetMusicVolume()}: {scene.Audio()}; ");
		sound.StopMusic();
		Console.WriteLine("stopped: " + scene.Audio());

		GameSounds.PlayMusic();
		GameSounds.StopMusic();
		Run(0.5f);
		Console.Write($"PlayMusic then StopMusic, 0.5 s later: {scene.Audio()}; ");
		Run(0.6f);
		Console.WriteLine("1.1 s later: " + scene.Audio());

		for (int i = 0; i < 4; i++)
			scene.CarIcons.AddCar();
		Console.Write($"4 cars: {scene.Icons()}; ");
		for (int i = 0; i < 4; i++)
			scene.CarIcons.MarkCarDead();
		Console.Write($"4 lost: {scene.Icons()}, {scene.Audio()}; ");
		scene.CarIcons.AddCar();
		Console.WriteLine("one added: " + scene.Icons());

		foreach (int lives in new[] { 3, 1, 2 })
		{
			scene.Hearts.ShowNumLives(lives);
			Console.WriteLine($"{lives} lives: {scene.HeartStates()}; {scene.Audio()}");
		}

		// Sends the collision message directly, with a Collision that carries only the car's
		// object.
		scene.Obstacle.OnCollisionEnter(new Collision { gameObject = scene.Car.gameObject });
		Run(0.3f);
		Console.Write($"car hits the obstacle: {scene.Audio()}; 0.3 s later at y {scene.Obstacle.transform.localPosition.y}, ");
		Run(0.7f);
		Console.WriteLine($"1 s later at y {scene.Obstacle.transform.localPosition.y}");

		Console.Write($"flare rotation {scene.Flare.transform.localRotation}, ");
		Run(1f);
		Console.WriteLine($"1 s later {scene.Flare.transform.localRotation}");

		Console.WriteLine("XP table, mileage per level: " + string.Join(", ", scene.XPTable.m_mileagePerLevel));

		GameObject screen = scene.UnlockedScreen.gameObject;
		// The first activation runs the screen's Awake and OnEnable, and deactivating it runs
		// OnDisable.
		screen.SetActive(true);
		screen.SetActive(false);
		Console.WriteLine($"car unlocked screen shown and hidden: active {screen.activeSelf}");

		scene.Table.ReloadData();
		Console.WriteLine("table view reloaded: " + string.Join(", ", scene.Table.transform.Cast<Transform>().Select(c => $"{c.gameObject.name} at y {c.localPosition.y}")));

		// PlayerPrefs live in a file, so whatever the press saves is still there on the next run.
		scene.Toggle.OnPressed();
		Console.WriteLine("toggle pressed, saved: " + mutes());
	}
}
