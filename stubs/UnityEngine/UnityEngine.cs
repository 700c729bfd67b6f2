// A stand-in of the Unity engine, with only what this project's scripts, example and tests call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Quaternion = System.Numerics.Quaternion;

namespace UnityEngine
{
	public class Object
	{
		public string name;
		internal bool m_destroyed;

		// A destroyed object compares equal to null, as in Unity.
		private static bool IsNull(Object o) => (object)o == null || o.m_destroyed;
		public static bool operator ==(Object a, Object b) => IsNull(a) ? IsNull(b) : (object)a == b;
		public static bool operator !=(Object a, Object b) => !(a == b);

		public static void Destroy(Object obj)
		{
			obj.m_destroyed = true;
			(obj as GameObject)?.m_components.ForEach(c => c.m_destroyed = true);
		}

		// Only one scene is ever loaded here, so nothing is left to keep.
		public static void DontDestroyOnLoad(Object target)
		{
		}

		// Clones the original's GameObject with its children and components, points references inside it
		// at their clones, parents the clone and wakes it.
		public static T Instantiate<T>(T original, Transform parent) where T : Object
		{
			var map = new Dictionary<Object, Object>();
			GameObject root = original as GameObject ?? ((Component)(Object)original).gameObject;
			GameObject clone = Clone(root, map);
			foreach (Component c in map.Keys.OfType<Component>())
			{
				for (Type t = c.GetType(); t != typeof(Component); t = t.BaseType)
				{
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						object value = f.GetValue(c);
						if (f.IsPublic || f.IsDefined(typeof(SerializeField)))
							f.SetValue(map[c], value is Object o && map.ContainsKey(o) ? map[o] : value);
					}
				}
			}
			clone.transform.parent = parent;
			clone.SetActive(true);
			return (T)map[original];
		}

		private static GameObject Clone(GameObject original, Dictionary<Object, Object> map)
		{
			var clone = new GameObject(original.name) { m_active = false };
			map[original] = clone;
			map[original.transform] = clone.transform;
			foreach (Component c in original.m_components.Skip(1))
				map[c] = clone.Add((Component)Activator.CreateInstance(c.GetType()));
			foreach (Transform child in original.transform.m_children)
			{
				GameObject copy = Clone(child.gameObject, map);
				copy.transform.parent = clone.transform;
				copy.m_active = child.gameObject.m_active;
			}
			return clone;
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> m_components = new List<Component>();
		internal bool m_active = true;

		public GameObject(string name)
		{
			this.name = name;
			Add(new Transform());
		}

		public Transform transform => (Transform)m_components[0];
		public bool activeSelf => m_active;
		private bool parentActive => transform.parent == null || transform.parent.gameObject.activeInHierarchy;
		internal bool activeInHierarchy => m_active && !m_destroyed && parentActive;

		public void SetActive(bool value)
		{
			if (value == m_active)
				return;
			m_active = value;
			if (parentActive)
				Activate(value);
		}

		// Awake (the first time) then OnEnable, or OnDisable, on each script here and on active children.
		private void Activate(bool value)
		{
			foreach (MonoBehaviour b in m_components.OfType<MonoBehaviour>())
				b.Activate(value);
			foreach (Transform child in transform.m_children)
			{
				if (child.gameObject.m_active)
					child.gameObject.Activate(value);
			}
		}

		public T AddComponent<T>() where T : Component, new() => (T)Add(new T());

		internal Component Add(Component c)
		{
			c.m_gameObject = this;
			m_components.Add(c);
			if (c is MonoBehaviour b && activeInHierarchy)
				b.Activate(true);
			return c;
		}

		public T GetComponent<T>() => m_components.OfType<T>().FirstOrDefault();
	}

	public class Component : Object
	{
		internal GameObject m_gameObject;

		public GameObject gameObject => m_gameObject;
		public Transform transform => m_gameObject.transform;
		public T[] GetComponents<T>() => m_gameObject.m_components.OfType<T>().ToArray();
	}

	public sealed class Transform : Component, IEnumerable
	{
		internal readonly List<Transform> m_children = new List<Transform>();
		private Transform m_parent;
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.Identity;

		public Transform parent
		{
			get { return m_parent; }
			set
			{
				m_parent?.m_children.Remove(this);
				m_parent = value;
				value?.m_children.Add(this);
			}
		}

		public IEnumerator GetEnumerator() => m_children.GetEnumerator();

		// Turns by Euler angles in degrees about the local axes: z first, then x, then y.
		public void Rotate(Vector3 eulers)
		{
			const float toRadians = MathF.PI / 180f;
			localRotation *= Quaternion.CreateFromYawPitchRoll(eulers.y * toRadians, eulers.x * toRadians, eulers.z * toRadians);
		}
	}

	public class MonoBehaviour : Component
	{
		internal bool m_awake, m_started;

		internal void Activate(bool value)
		{
			if (value && !m_awake)
			{
				m_awake = true;
				Host.s_behaviours.Add(this);
				Send("Awake");
			}
			Send(value ? "OnEnable" : "OnDisable");
		}

		// Messages are found by name on the script, private ones too.
		internal void Send(string message) =>
			GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, null);

		public void StartCoroutine(IEnumerator routine) => Host.Run(this, routine);
		public void StopAllCoroutines() => Host.Stop(this);
	}

	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject, new() => new T();
	}

	public static class Host
	{
		internal static readonly List<MonoBehaviour> s_behaviours = new List<MonoBehaviour>();
		private static readonly List<Routine> s_routines = new List<Routine>();

		// One frame: Start before a script's first Update, Update, then the coroutines that were waiting.
		public static void Step(float deltaTime)
		{
			Time.deltaTime = deltaTime;
			Routine[] routines = s_routines.ToArray();
			foreach (MonoBehaviour b in s_behaviours.ToArray())
			{
				if (b.gameObject.activeInHierarchy)
				{
					if (!b.m_started)
						b.Send("Start");
					b.m_started = true;
					b.Send("Update");
				}
			}
			foreach (Routine r in routines)
			{
				if (!r.m_done && r.m_owner != null && (r.m_wait -= deltaTime) <= 0f)
					r.Next();
			}
			s_routines.RemoveAll(r => r.m_done);
		}

		// Destroys every object with a script, as a player that quits does, so the next scene starts afresh.
		public static void Unload()
		{
			s_behaviours.ForEach(b => Object.Destroy(b.gameObject));
			s_behaviours.Clear();
			s_routines.Clear();
		}

		// A coroutine runs to its first yield at once.
		internal static void Run(MonoBehaviour owner, IEnumerator routine)
		{
			var r = new Routine { m_owner = owner, m_routine = routine };
			r.Next();
			s_routines.Add(r);
		}

		internal static void Stop(MonoBehaviour owner) => s_routines.ForEach(r => r.m_done |= (object)r.m_owner == owner);

		private class Routine
		{
			internal MonoBehaviour m_owner;
			internal IEnumerator m_routine;
			internal float m_wait;
			internal bool m_done;

			// yield return null waits for the next frame, WaitForSeconds for that much frame time.
			internal void Next()
			{
				m_done = !m_routine.MoveNext();
				m_wait = (m_routine.Current as WaitForSeconds)?.m_seconds ?? 0f;
			}
		}
	}

	public static class Time
	{
		public static float deltaTime { get; internal set; }
	}

	public class WaitForSeconds
	{
		internal readonly float m_seconds;

		public WaitForSeconds(float seconds) => m_seconds = seconds;
	}

	public class AudioClip : Object
	{
	}

	public class AudioSource : Component
	{
		public AudioClip clip;
		public float volume = 1f;
		public float pitch = 1f;
		public bool loop;

		public bool isPlaying { get; private set; }

		// With no clip, nothing plays.
		public void Play() => isPlaying = clip != null;
		public void Stop() => isPlaying = false;
	}

	public static class AudioListener
	{
		public static float volume = 1f;
	}

	public class Animator : Component
	{
		// The state that Play was last given.
		public string state { get; private set; }

		public void Play(string stateName, int layer, float normalizedTime) => state = stateName;
	}

	public class Collision
	{
		public GameObject gameObject;
	}

	public struct Vector3
	{
		public float x, y, z;

		public Vector3(float x, float y, float z) => (this.x, this.y, this.z) = (x, y, z);

		public static Vector3 down => new Vector3(0f, -1f, 0f);
		public static Vector3 left => new Vector3(-1f, 0f, 0f);
		public static Vector3 back => new Vector3(0f, 0f, -1f);
		public static Vector3 operator *(Vector3 v, float d) => new Vector3(v.x * d, v.y * d, v.z * d);
	}

	public static class Mathf
	{
		public static float Lerp(float a, float b, float t) => a + (b - a) * Math.Clamp(t, 0f, 1f);
	}

	public static class Random
	{
		private static readonly System.Random s_random = new System.Random();

		public static int Range(int minInclusive, int maxExclusive) => s_random.Next(minInclusive, maxExclusive);
	}

	// Ints kept as key=value lines in the file PLAYERPREFS_PATH or ./PlayerPrefs.txt, so they hold across runs.
	public static class PlayerPrefs
	{
		private static string Path => Environment.GetEnvironmentVariable("PLAYERPREFS_PATH") ?? "PlayerPrefs.txt";

		private static Dictionary<string, int> Read() => !File.Exists(Path) ? new Dictionary<string, int>()
			: File.ReadAllLines(Path).Select(line => line.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1]));

		public static int GetInt(string key) => Read().GetValueOrDefault(key);

		public static void SetInt(string key, int value)
		{
			Dictionary<string, int> prefs = Read();
			prefs[key] = value;
			File.WriteAllLines(Path, prefs.Select(p => p.Key + "=" + p.Value));
		}
	}

	public class SerializeField : Attribute
	{
	}

	public class HeaderAttribute : Attribute
	{
		public HeaderAttribute(string header) { }
	}

	public class CreateAssetMenuAttribute : Attribute
	{
	}
}
