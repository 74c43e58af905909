// Stands in for the Unity engine: the player loop, which the host runs frame by frame (fixed 1/30 s steps).
// Run() reads commands between frames, one a line:
//   tree [PATH]      prints the live hierarchy (or the part below PATH) with the values of its UI components
//   press PATH       taps the object at PATH: the touch goes down, one frame runs, then up and click, and the frame that sees it up
//   hold PATH        long-presses the object at PATH (the touch held down for 30 frames, a second)
//   drag PATH DX DY [FRAMES]  touches the object at PATH and moves by DX,DY screen pixels over FRAMES frames (10), then lets go
//                    (a touch is at the screen's centre; Input's mouse and EventSystem.RaycastAll see it, the object's handlers get it)
//   back             the back key (Escape): down for one frame, then up
//   set PATH TEXT    sets the text of the InputField at PATH and ends the edit (an exception in a listener is logged)
//   toggle PATH      flips the Toggle at PATH (an exception in a listener is logged)
//   frames N         runs N frames
//   wait PATH [S]    runs frames in real time until an active object stands at PATH (at most S seconds, 60 by default)
//   quit             ends the loop
// PATH is a slash path from a root object ('UIRootMain/UI_Canvas_Title/Start'), or its tail found anywhere.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Threading;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static class PlayerLoop
	{
		public const float Step = 1f / 30f;
		static readonly List<MonoBehaviour> s_behaviours = new List<MonoBehaviour>();
		static readonly List<Object> s_destroy = new List<Object>();
		static readonly List<Tuple<MonoBehaviour, string, float>> s_invokes = new List<Tuple<MonoBehaviour, string, float>>();
		internal static readonly List<AsyncOperation> s_ops = new List<AsyncOperation>();

		public static bool QuitRequested { get; internal set; }
		// The typed touch's events of the coming frame, which the event system sends before the scripts' Update.
		internal static Action s_input;
		// Where Resources.Load looks for data files; when null, an 'Assets/Resources' folder above the current or program folder.
		public static string ResourcesFolder { get; set; }
		// Called when a scene has been loaded, with its root object, so that the host may fill it.
		public static Action<Scene, GameObject> SceneLoaded;
		// Called when a blank prefab has been made, so that the host may put in it the parts that the code counts.
		public static Action<GameObject> PrefabLoaded;
		// The component types that no scene or prefab holds, so a placeholder doesn't grow them: the code adds them itself.
		public static readonly HashSet<Type> NotInAssets = new HashSet<Type>();

		public static void Init(string runFolder)
		{
			Application.s_runFolder = Path.GetFullPath(runFolder);
			foreach (string dir in new string[] { Application.dataPath, Application.persistentDataPath, Application.streamingAssetsPath, Application.temporaryCachePath })
				Directory.CreateDirectory(dir);
		}

		internal static void Register(MonoBehaviour mb)
		{
			s_behaviours.Add(mb);
		}

		public static void Frame()
		{
			Time.Advance(Step);
			StartNew();
			foreach (AsyncOperation op in s_ops.ToArray())
			{
				if (op.Tick())
					s_ops.Remove(op);
			}
			Action input = s_input;
			s_input = null;
			if (input != null)
				input();
			Each("Update");
			foreach (Tuple<MonoBehaviour, string, float> inv in s_invokes.ToArray())
			{
				if (inv.Item3 <= Time.time && s_invokes.Remove(inv) && inv.Item1)
					inv.Item1.Message(inv.Item2);
			}
			Coroutine.Tick(false);
			// What Update or a coroutine made this frame starts before its first LateUpdate, as in Unity
			StartNew();
			Each("LateUpdate");
			Coroutine.Tick(true);
			Object[] gone = s_destroy.ToArray();
			s_destroy.Clear();
			foreach (Object o in gone)
				DestroyNow(o);
			s_behaviours.RemoveAll(mb => mb.m_destroyed);
		}

		static void StartNew()
		{
			foreach (MonoBehaviour mb in s_behaviours.ToArray())
			{
				if (!mb.m_started && !mb.m_destroyed && mb.isActiveAndEnabled)
				{
					mb.m_started = true;
					mb.Message("Start");
				}
			}
		}

		static void Each(string message)
		{
			foreach (MonoBehaviour mb in s_behaviours.ToArray())
			{
				if (mb.m_started && !mb.m_destroyed && mb.isActiveAndEnabled)
					mb.Message(message);
			}
		}

		public static void RunFrames(int n)
		{
			for (int i = 0; i < n && !QuitRequested; i++)
				Frame();
		}

		// Destroys every object and clears the loop's state (for tests).
		public static void Reset()
		{
			// Again while OnDestroy makes objects (a singleton fetched anew), else they would live on unseen.
			while (GameObject.s_live.Exists(go => go.live && go.m_transform.m_parent == null))
			{
				foreach (GameObject go in GameObject.s_live.ToArray())
				{
					if (go.m_transform.m_parent == null)
						DestroyNow(go);
				}
			}
			GameObject.s_live.Clear();
			s_behaviours.Clear();
			s_destroy.Clear();
			s_invokes.Clear();
			s_ops.Clear();
			Coroutine.s_all.Clear();
			Resources.s_cache.Clear();
			SceneManager.Clear();
			Time.Clear();
			Input.Clear();
			QuitRequested = false;
		}

		internal static void QueueDestroy(Object obj)
		{
			s_destroy.Add(obj);
		}

		internal static void AddInvoke(MonoBehaviour mb, string method, float t)
		{
			s_invokes.Add(Tuple.Create(mb, method, Time.time + t));
		}

		internal static void CancelInvoke(MonoBehaviour mb)
		{
			s_invokes.RemoveAll(i => i.Item1 == mb);
		}

		internal static void DestroyNow(Object obj)
		{
			if (!obj)
				return;
			GameObject go = obj as GameObject;
			Component c = obj as Component;
			if (go != null)
			{
				Transform p = go.m_transform.m_parent;
				DestroyTree(go, go.activeInHierarchy);
				if (p != null)
					p.m_children.Remove(go.m_transform);
			}
			else if (c is Transform)
				Debug.LogError("Destroying the transform component is not allowed.");
			else if (c != null)
			{
				Gone(c, c.m_go.activeInHierarchy);
				c.m_go.m_components.Remove(c);
			}
			else
				obj.m_destroyed = true;
		}

		static void Gone(Component c, bool active)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null && mb.m_awoken && mb.m_go.live)
			{
				if (active && mb.m_enabled)
					mb.Message("OnDisable");
				mb.Message("OnDestroy");
				Coroutine.StopWhere(co => co.m_owner == mb);
				CancelInvoke(mb);
			}
			c.m_destroyed = true;
		}

		static void DestroyTree(GameObject go, bool active)
		{
			foreach (Component c in go.m_components.ToArray())
				Gone(c, active);
			foreach (Transform t in go.m_transform.m_children.ToArray())
				DestroyTree(t.m_go, active && t.m_go.m_active);
			go.m_destroyed = true;
			GameObject.s_live.Remove(go);
		}

		// Sends Awake/OnEnable or OnDisable down the part of the hierarchy whose activeInHierarchy changed.
		internal static void ActiveChanged(GameObject go, bool on)
		{
			if (!go.live)
				return;
			foreach (Component c in go.m_components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb == null || mb.m_destroyed)
					continue;
				if (on)
				{
					if (!go.activeInHierarchy)
						return;
					if (!mb.m_awoken)
					{
						mb.m_awoken = true;
						mb.Message("Awake");
					}
					if (mb.m_enabled && go.activeInHierarchy)
						mb.Message("OnEnable");
				}
				else if (mb.m_awoken)
				{
					if (mb.m_enabled)
						mb.Message("OnDisable");
					Coroutine.StopWhere(co => co.m_owner == mb);
				}
			}
			foreach (Transform t in go.m_transform.m_children.ToArray())
			{
				if (t.m_go.m_active)
					ActiveChanged(t.m_go, on);
			}
		}

		// Runs frames on its own (paced at 30 a second) and the commands that arrive between them, until quit.
		public static void Run(TextReader input, TextWriter output)
		{
			ConcurrentQueue<string> lines = new ConcurrentQueue<string>();
			Thread reader = new Thread(() =>
			{
				string line;
				while ((line = input.ReadLine()) != null)
					lines.Enqueue(line);
			});
			reader.IsBackground = true;
			reader.Start();
			Stopwatch clock = Stopwatch.StartNew();
			double next = 0;
			while (!QuitRequested)
			{
				string cmd;
				if (lines.TryDequeue(out cmd))
				{
					Command(cmd, output);
					output.Flush();
					continue;
				}
				double wait = next - clock.Elapsed.TotalSeconds;
				if (wait > 0)
					Thread.Sleep(TimeSpan.FromSeconds(Math.Min(wait, 0.005)));
				else
				{
					Frame();
					next = Math.Max(next + Step, clock.Elapsed.TotalSeconds);
				}
			}
		}

		public static void Command(string line, TextWriter output)
		{
			string[] w = line.Trim().Split(new char[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
			if (w.Length == 0)
				return;
			GameObject go = w.Length > 1 ? Resolve(w[1]) : null;
			int n;
			switch (w[0])
			{
			case "tree":
				if (w.Length > 1 && go == null)
					output.WriteLine("not found: " + w[1]);
				else if (go != null)
					Print(go, 0, output);
				else
				{
					foreach (GameObject r in GameObject.s_live.ToArray())
					{
						if (r.m_transform.m_parent == null)
							Print(r, 0, output);
					}
				}
				return;
			case "press":
			case "hold":
			case "drag":
				int frames = w[0] == "press" ? 1 : 30;
				Vector2 move = Vector2.zero;
				if (w[0] == "drag" && (w.Length < 3 || !Move(w[2], out move, out frames)))
					break;
				if (go == null)
					output.WriteLine("not found: " + (w.Length > 1 ? w[1] : ""));
				else if (!go.activeInHierarchy)
					output.WriteLine("nothing to " + w[0] + " at " + w[1]);
				// An object that takes no pointer event may still be read by the screen's Update (Input, a raycast).
				else if (!EventSystems.EventSystem.Touch(go, frames, move))
					output.WriteLine("touched, no pointer handler at " + w[1]);
				else
					output.WriteLine("ok");
				return;
			case "back":
				Input.Key(KeyCode.Escape, true);
				RunFrames(1);
				Input.Key(KeyCode.Escape, false);
				RunFrames(1);
				output.WriteLine("ok");
				return;
			case "set":
			case "toggle":
				if (go == null)
				{
					output.WriteLine("not found: " + (w.Length > 1 ? w[1] : ""));
					return;
				}
				foreach (Component c in go.m_components.ToArray())
				{
					bool done;
					// An exception in a listener is logged, as Unity does for a UI event.
					try
					{
						done = w[0] == "set" ? c.SetText(w.Length > 2 ? w[2] : "") : c.Flip();
					}
					catch (Exception e)
					{
						Debug.LogException(e);
						done = true;
					}
					if (done)
					{
						output.WriteLine("ok");
						return;
					}
				}
				output.WriteLine("nothing to " + w[0] + " at " + w[1]);
				return;
			case "frames":
				if (w.Length > 1 && int.TryParse(w[1], out n))
				{
					RunFrames(n);
					output.WriteLine("ok");
					return;
				}
				break;
			case "wait":
				if (w.Length > 1)
				{
					Stopwatch clock = Stopwatch.StartNew();
					double limit = w.Length > 2 && int.TryParse(w[2], out n) ? n : 60;
					while (!QuitRequested && (go == null || !go.activeInHierarchy) && clock.Elapsed.TotalSeconds < limit)
					{
						Frame();
						Thread.Sleep(TimeSpan.FromSeconds(Step));
						go = Resolve(w[1]);
					}
					output.WriteLine(go != null && go.activeInHierarchy ? "ok" : "not found: " + w[1]);
					return;
				}
				break;
			case "quit":
				QuitRequested = true;
				return;
			}
			output.WriteLine("commands: tree [PATH], press PATH, hold PATH, drag PATH DX DY [FRAMES], back, set PATH TEXT, toggle PATH, frames N, wait PATH [S], quit");
		}

		// The 'DX DY [FRAMES]' of a drag, moving over FRAMES frames (10 by default) after the frame in which it goes down.
		static bool Move(string words, out Vector2 move, out int frames)
		{
			string[] m = words.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			float x = 0f, y = 0f;
			frames = 10;
			move = Vector2.zero;
			if (m.Length < 2 || !float.TryParse(m[0], NumberStyles.Float, CultureInfo.InvariantCulture, out x) || !float.TryParse(m[1], NumberStyles.Float, CultureInfo.InvariantCulture, out y)
				|| m.Length > 2 && (!int.TryParse(m[2], out frames) || frames < 1))
				return false;
			move = new Vector2(x, y);
			frames++;
			return true;
		}

		static string PathOf(GameObject go)
		{
			Transform p = go.m_transform.m_parent;
			return p == null ? go.m_name : PathOf(p.m_go) + "/" + go.m_name;
		}

		// The object at a slash path from a root, else the one whose path ends with it (active ones first).
		internal static GameObject Resolve(string path)
		{
			path = path.Trim('/');
			GameObject found = null;
			foreach (GameObject go in GameObject.s_live.ToArray())
			{
				string p = PathOf(go);
				if (p == path && go.activeInHierarchy)
					return go;
				if ((p == path || p.EndsWith("/" + path)) && (found == null || !found.activeInHierarchy && go.activeInHierarchy || PathOf(found) != path && p == path))
					found = go;
			}
			return found;
		}

		static void Print(GameObject go, int depth, TextWriter output)
		{
			output.Write(new string(' ', depth * 2) + go.m_name + (go.m_active ? "" : " (inactive)"));
			foreach (Component c in go.m_components)
			{
				string d = c.Describe();
				if (d != null)
					output.Write(" [" + c.GetType().Name + ": " + d + "]");
			}
			output.WriteLine();
			foreach (Transform t in go.m_transform.m_children)
				Print(t.m_go, depth + 1, output);
		}
	}
}
