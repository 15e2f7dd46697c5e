// Stand-in for the Unity engine's loop, physics, time, input, saved preferences and application: only the members that
// the scripts call, and Engine, Input's setters and Application.Quitting for the host that runs the frames.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public enum KeyCode { Space, Escape, LeftShift, A, Alpha1, Alpha2, Alpha3, Alpha4, JoystickButton0, JoystickButton1, JoystickButton3, JoystickButton4, JoystickButton5 }

	// The host's side: the scene's objects and one frame of 1/60 s
	public static class Engine
	{
		public static List<GameObject> Objects = new List<GameObject>();
		internal static List<GameObject> Doomed = new List<GameObject>();
		static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

		// Takes the object and its children out of the scene, to be cloned later
		public static GameObject Prefab(GameObject go)
		{
			Objects.Remove(go);
			foreach (Transform child in go.transform.children)
			{
				Prefab(child.gameObject);
			}
			return go;
		}

		public static void Frame()
		{
			Time.deltaTime = Time.timeScale / 60;
			List<MonoBehaviour> scripts = Objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();
			foreach (MonoBehaviour s in scripts.Where(s => !s.started && Runs(s)))
			{
				s.started = true;
				Call(s, "Start");
			}
			foreach (MonoBehaviour s in scripts.Where(Runs))
			{
				Call(s, "Update");
			}
			Contacts();
			foreach (GameObject go in Doomed.ToList())
			{
				Remove(go);
			}
			Doomed.Clear();
			Input.Released.Clear();
			Input.MouseReleased = false;
		}

		static bool Runs(MonoBehaviour s) => s.enabled && s.gameObject.activeInHierarchy;

		static void Call(MonoBehaviour s, string method, params object[] args)
		{
			s.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(s, args);
		}

		static void Remove(GameObject go)
		{
			go.destroyed = true;
			Objects.Remove(go);
			foreach (Transform child in go.transform.children)
			{
				Remove(child.gameObject);
			}
		}

		internal static List<Collider> Colliders()
		{
			return Objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<Collider>()).Where(c => c.enabled).ToList();
		}

		// Pairs that overlap now and not in the frame before, one of them a trigger, call OnTriggerEnter on both sides
		static void Contacts()
		{
			List<Collider> all = Colliders();
			var now = new HashSet<(Collider, Collider)>();
			for (int i = 0; i < all.Count; i++)
			{
				for (int j = i + 1; j < all.Count; j++)
				{
					if ((all[i].isTrigger || all[j].isTrigger) && Overlap(all[i].transform, all[j].transform))
					{
						now.Add((all[i], all[j]));
						if (!touching.Contains((all[i], all[j])))
						{
							all[i].gameObject.components.OfType<MonoBehaviour>().ToList().ForEach(s => Call(s, "OnTriggerEnter", all[j]));
							all[j].gameObject.components.OfType<MonoBehaviour>().ToList().ForEach(s => Call(s, "OnTriggerEnter", all[i]));
						}
					}
				}
			}
			touching = now;
		}

		// Boxes of the object's localScale around its position
		static bool Overlap(Transform a, Transform b)
		{
			Vector3 d = a.position - b.position;
			Vector3 s = (a.localScale + b.localScale) * 0.5f;
			return Math.Abs(d.x) < s.x && Math.Abs(d.y) < s.y && Math.Abs(d.z) < s.z;
		}
	}

	public struct RaycastHit
	{
		public Collider collider;
	}

	public static class Physics
	{
		// The nearest collider met within the distance, triggers included, leaving out those that the ray starts inside
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = default;
			var dir = System.Numerics.Vector3.Normalize(new System.Numerics.Vector3(direction.x, direction.y, direction.z));
			foreach (Collider c in Engine.Colliders())
			{
				Vector3 p = origin - c.transform.position;
				var o = new System.Numerics.Vector3(p.x, p.y, p.z);
				var half = System.Numerics.Vector3.Abs(new System.Numerics.Vector3(c.transform.localScale.x, c.transform.localScale.y, c.transform.localScale.z)) / 2;
				var t1 = (-half - o) / dir;
				var t2 = (half - o) / dir;
				var near = System.Numerics.Vector3.Min(t1, t2);
				var far = System.Numerics.Vector3.Max(t1, t2);
				float enter = Math.Max(near.X, Math.Max(near.Y, near.Z));
				float exit = Math.Min(far.X, Math.Min(far.Y, far.Z));
				if (enter > 0 && enter <= exit && enter <= maxDistance)
				{
					maxDistance = enter;
					hitInfo.collider = c;
				}
			}
			return hitInfo.collider != null;
		}
	}

	public static class Time
	{
		public static float deltaTime;
		public static float timeScale = 1;
	}

	// What the host sets for the coming frame
	public static class Input
	{
		public static Vector3 mousePosition;
		public static float Horizontal, Vertical;
		public static HashSet<KeyCode> Released = new HashSet<KeyCode>();
		public static bool MouseReleased;

		public static float GetAxis(string axisName) => axisName == "Horizontal" ? Horizontal : Vertical;
		public static bool GetKeyUp(KeyCode key) => Released.Contains(key);
		public static bool GetMouseButtonUp(int button) => button == 0 && MouseReleased;
	}

	// Kept in a plain file in the working directory, written on every change, read at first use
	public static class PlayerPrefs
	{
		const string Path = "PlayerPrefs.txt";
		static Dictionary<string, int> prefs;

		static Dictionary<string, int> Prefs => prefs ??= File.Exists(Path) ? File.ReadAllLines(Path).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1])) : new Dictionary<string, int>();

		public static int GetInt(string key, int defaultValue = 0) => Prefs.TryGetValue(key, out int value) ? value : defaultValue;

		public static void SetInt(string key, int value)
		{
			Prefs[key] = value;
			Save();
		}

		public static void DeleteAll()
		{
			Prefs.Clear();
			Save();
		}

		static void Save() => File.WriteAllLines(Path, Prefs.Select(p => p.Key + "=" + p.Value));
	}

	public static class Application
	{
		public static bool Quitting;

		// Tells the host to stop after the frame
		public static void Quit()
		{
			Quitting = true;
		}
	}
}
