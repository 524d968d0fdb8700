// Stand-in for the engine's player loop and the static services around it (Time, Input, PlayerPrefs,
// Application): scenes registered by index, frames of a fixed length, messages found by name,
// coroutines, Invoke and keys. FrameLoop is this stand-in's own class, not an engine type.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class FrameLoop
	{
		class Routine
		{
			public IEnumerator steps;
			public float wakeAt;
			public int frame;
		}

		class Call
		{
			public MonoBehaviour target;
			public string methodName;
			public float dueAt;
		}

		public const float FrameTime = 1f / 60f;
		public static readonly List<GameObject> Objects = new List<GameObject> ();
		public static int SceneIndex { get; private set; }
		static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action> ();
		static readonly List<Routine> routines = new List<Routine> ();
		static readonly List<Call> calls = new List<Call> ();
		internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode> ();
		static AsyncOperation loading;
		/// <summary>Scaled time since the scene loaded; it stands still while Time.timeScale is 0.</summary>
		static float now;
		static int frames;

		public static void Register (int index, Action build)
		{
			scenes [index] = build;
		}

		/// <summary>Drops the old scene and builds the new one; an unregistered index gives an empty scene.</summary>
		internal static void Load (int index)
		{
			Objects.Clear ();
			routines.Clear ();
			calls.Clear ();
			loading = null;
			now = 0f;
			SceneIndex = index;
			Action build;
			if (scenes.TryGetValue (index, out build))
				build ();
			Wake ();
		}

		internal static AsyncOperation LoadAsync (int index)
		{
			loading = new AsyncOperation { index = index };
			return loading;
		}

		/// <summary>Awake for every component that is active and not yet awake, until activating stops.</summary>
		static void Wake ()
		{
			for (bool woke = true; woke;) {
				woke = false;
				foreach (Component component in Active ().Where (c => !c.awoken)) {
					component.awoken = woke = true;
					Send (component, "Awake");
				}
			}
		}

		static Component[] Active ()
		{
			return Objects.Where (o => o.activeInHierarchy).SelectMany (o => o.components).ToArray ();
		}

		public static void Press (KeyCode key)
		{
			keysDown.Add (key);
			Frame ();
		}

		public static void Frame ()
		{
			now += Time.deltaTime;
			frames++;
			Wake ();
			foreach (Component component in Active ().Where (c => c.awoken && !c.started)) {
				component.started = true;
				Send (component, "Start");
			}
			foreach (Component component in Active ().Where (c => c.started))
				Send (component, "FixedUpdate");
			foreach (Component component in Active ().Where (c => c.started))
				Send (component, "Update");
			foreach (Call call in calls.Where (c => c.dueAt <= now).ToArray ()) {
				calls.Remove (call);
				Send (call.target, call.methodName);
			}
			foreach (Routine routine in routines.Where (r => r.wakeAt <= now && r.frame < frames).ToArray ())
				Step (routine);
			keysDown.Clear ();
			AsyncOperation operation = loading;
			if (operation != null) {
				operation.progress = Math.Min (1f, operation.progress + 0.25f);
				if (operation.progress >= 1f) {
					operation.isDone = true;
					Load (operation.index);
				}
			}
		}

		internal static void StartCoroutine (IEnumerator steps)
		{
			Routine routine = new Routine { steps = steps };
			routines.Add (routine);
			Step (routine);
		}

		internal static void StopCoroutine (IEnumerator steps)
		{
			routines.RemoveAll (r => r.steps == steps);
		}

		/// <summary>Runs a coroutine to its next yield; a null yield resumes it on the next frame.</summary>
		static void Step (Routine routine)
		{
			bool more = false;
			try {
				more = routine.steps.MoveNext ();
			} catch (Exception e) {
				Console.Error.WriteLine (e);
			}
			if (!more) {
				routines.Remove (routine);
				return;
			}
			WaitForSeconds wait = routine.steps.Current as WaitForSeconds;
			routine.wakeAt = wait == null ? now : now + wait.seconds;
			routine.frame = frames;
		}

		internal static void Invoke (MonoBehaviour target, string methodName, float delay)
		{
			calls.Add (new Call { target = target, methodName = methodName, dueAt = now + delay });
		}

		/// <summary>Calls a method by its name, private ones too, as the engine's messages do.</summary>
		internal static void Send (Component target, string methodName, params object[] args)
		{
			MethodInfo method = target.GetType ().GetMethod (methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (method == null)
				return;
			try {
				method.Invoke (target, args);
			} catch (TargetInvocationException e) {
				Console.Error.WriteLine (e.InnerException);
			}
		}
	}

	public static class Time
	{
		public static float timeScale = 1f;
		public static float deltaTime { get { return FrameLoop.FrameTime * timeScale; } }
	}

	public static class Input
	{
		public static bool GetKeyDown (KeyCode key)
		{
			return FrameLoop.keysDown.Contains (key);
		}
	}

	/// <summary>Kept in memory for the run, not saved.</summary>
	public static class PlayerPrefs
	{
		static readonly Dictionary<string, int> ints = new Dictionary<string, int> ();

		public static int GetInt (string key, int defaultValue = 0)
		{
			int value;
			return ints.TryGetValue (key, out value) ? value : defaultValue;
		}

		public static void SetInt (string key, int value)
		{
			ints [key] = value;
		}
	}

	public class AsyncOperation
	{
		internal int index;
		public float progress { get; internal set; }
		public bool isDone { get; internal set; }
	}

	public static class Application
	{
		public static void LoadLevel (int index)
		{
			FrameLoop.Load (index);
		}

		public static AsyncOperation LoadLevelAsync (int index)
		{
			return FrameLoop.LoadAsync (index);
		}
	}
}
