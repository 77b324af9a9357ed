// Stand-in for the Unity player itself: the host's API (scene, frame loop, level loading, prefabs, input, prefs) and engine state.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class EngineHost
	{
		internal class Invocation
		{
			internal MonoBehaviour m_owner;
			internal string m_name;
			internal double m_at;
			internal int m_frame;
			internal bool m_done;
		}

		internal const int IDLE = 10;
		internal static List<GameObject> s_objects = new List<GameObject>(), s_pending = new List<GameObject>();
		internal static List<MonoBehaviour> s_behaviours = new List<MonoBehaviour>();
		internal static List<Coroutine> s_routines = new List<Coroutine>();
		internal static List<Invocation> s_invokes = new List<Invocation>();
		internal static List<KeyValuePair<Object, double>> s_destroys = new List<KeyValuePair<Object, double>>();
		internal static Dictionary<string, GameObject> s_prefabs = new Dictionary<string, GameObject>(StringComparer.OrdinalIgnoreCase);
		internal static int s_defer, s_phase = IDLE, s_loadLevel = -1;
		internal static bool s_loading;

		public static Action<int> LevelBuilder;
		public static string[] LevelNames;
		public static bool QuitRequested;
		public static TextWriter LogWriter;
		public static string ResourcesRoot = Path.Combine(AppContext.BaseDirectory, "Resources");
		public static string PersistentDataPath = Path.Combine(Directory.GetCurrentDirectory(), "persistent");
		public static string LastOpenedUrl;
		public static readonly List<string> PlayedSounds = new List<string>();

		public static List<GameObject> SceneObjects => s_objects.FindAll(_go => !_go.m_destroyed && _go.inScene);

		internal static List<GameObject> liveObjects() => s_objects.FindAll(_go => _go.live);

		public static void Reset()
		{
			foreach (GameObject _go in s_objects)
			{
				_go.m_destroyed = true;
				_go.m_comps.ForEach(_c => _c.m_destroyed = true);
			}
			s_objects.Clear();
			s_pending.Clear();
			s_behaviours.Clear();
			s_routines.Clear();
			s_invokes.Clear();
			s_destroys.Clear();
			s_prefabs.Clear();
			s_defer = 0;
			s_phase = IDLE;
			s_loadLevel = -1;
			s_loading = false;
			LevelBuilder = null;
			LevelNames = null;
			QuitRequested = false;
			LastOpenedUrl = null;
			PlayedSounds.Clear();
			Time.reset();
			Input.reset();
			PlayerPrefs.s_data.Clear();
			PlayerPrefs.s_path = null;
			Random.s_rng = new System.Random(Random.SEED);
			Resources.s_cache.Clear();
			Application.loadedLevel = 0;
			Application.loadedLevelName = "";
			Application.targetFrameRate = -1;
			Screen.sleepTimeout = SleepTimeout.SystemSetting;
			AudioListener.pause = false;
			Social.s_active = null;
		}

		public static void RegisterPrefab(string _path, GameObject _prefab) => s_prefabs[_path] = _prefab;

		public static GameObject CreateAsset(string _name) => new GameObject(_name) { m_asset = true };

		public static void SetMouse(Vector3 _screenPos, bool _held)
		{
			Input.s_mouse = _screenPos;
			Input.s_heldNext = _held;
		}

		public static void PressKey(KeyCode _key) => Input.s_keysNext.Add(_key);
		public static void LoadPrefs(string _path) => PlayerPrefs.load(_path);
		public static void Pause(bool _paused) => broadcast("OnApplicationPause", _paused);

		public static void Quit()
		{
			broadcast("OnApplicationQuit", null);
			QuitRequested = true;
		}

		static void broadcast(string _message, object _arg)
		{
			foreach (MonoBehaviour _b in s_behaviours.ToArray())
			{
				if (_b.m_awake && !_b.m_destroyed && _b.m_go.live)
				{
					_b.send(_message, _arg, _arg != null);
				}
			}
		}

		public static void Frames(int _count)
		{
			for (int i = 0; i < _count; i++)
			{
				Frame();
			}
		}

		public static void Frame()
		{
			Time.s_frame++;
			Time.deltaTime = (float)(Time.FRAME * Time.timeScale);
			Time.s_time += Time.FRAME * Time.timeScale;
			Time.s_real += Time.FRAME;
			Input.nextFrame();
			s_phase = 0;
			for (int i = 0; i < s_behaviours.Count; i++)
			{
				MonoBehaviour _b = s_behaviours[i];
				if (_b.m_on && !_b.m_started)
				{
					_b.m_started = true;
					_b.send("Start");
				}
			}
			s_phase = 1;
			// FixedUpdate runs exactly once per Frame here, unlike Unity, which runs it once for
			// each fixed time step that has passed, so zero or several times in a frame.
			each("FixedUpdate");
			s_phase = 2;
			resume(Coroutine.FIXED);
			s_phase = 3;
			each("Update");
			s_phase = 4;
			resume(Coroutine.NEXT);
			s_phase = 5;
			for (int i = 0, n = s_invokes.Count; i < n; i++)
			{
				Invocation _i = s_invokes[i];
				if (!_i.m_done && _i.m_frame < Time.s_frame && Time.s_time + 1e-6 >= _i.m_at)
				{
					_i.m_done = true;
					if (!_i.m_owner.m_destroyed && !_i.m_owner.send(_i.m_name))
					{
						Debug.LogError("Trying to Invoke method: " + _i.m_owner.GetType().Name + "." + _i.m_name + " couldn't be called.");
					}
				}
			}
			s_phase = 6;
			each("LateUpdate");
			s_phase = 7;
			resume(Coroutine.END);
			s_phase = 8;
			List<KeyValuePair<Object, double>> _due;
			while ((_due = s_destroys.FindAll(_d => Time.s_time + 1e-6 >= _d.Value)).Count > 0)
			{
				s_destroys.RemoveAll(_d => Time.s_time + 1e-6 >= _d.Value);
				_due.ForEach(_d => Object.DestroyImmediate(_d.Key));
			}
			s_phase = 9;
			if (s_loadLevel >= 0)
			{
				loadLevel();
			}
			s_objects.RemoveAll(_go => _go.m_destroyed);
			s_behaviours.RemoveAll(_b => _b.m_destroyed);
			s_routines.RemoveAll(_c => _c.m_done);
			s_invokes.RemoveAll(_i => _i.m_done);
			s_phase = IDLE;
		}

		static void each(string _message)
		{
			for (int i = 0, n = s_behaviours.Count; i < n; i++)
			{
				MonoBehaviour _b = s_behaviours[i];
				if (_b.m_on && _b.m_started)
				{
					_b.send(_message);
				}
			}
		}

		// Resumes the coroutines waiting for this point of the frame (null and WaitForSeconds resume after Update, never in the frame they yielded).
		static void resume(int _kind)
		{
			for (int i = 0, n = s_routines.Count; i < n; i++)
			{
				Coroutine _c = s_routines[i];
				bool _wait = _c.m_kind == Coroutine.SECONDS && _kind == Coroutine.NEXT;
				if (_c.m_done || _c.m_kind != _kind && !_wait || _c.m_frame == Time.s_frame && (_c.m_phase >= s_phase || _kind == Coroutine.NEXT)
					|| _wait && Time.s_time + 1e-6 < _c.m_until)
				{
					continue;
				}
				_c.m_kind = Coroutine.RUN;
				_c.step();
			}
		}

		static void loadLevel()
		{
			int _index = s_loadLevel;
			s_loadLevel = -1;
			s_loading = true;
			foreach (GameObject _go in s_objects.ToArray())
			{
				if (!_go.m_destroyed && _go.m_transform.m_parent == null && !_go.m_asset && !_go.m_dontDestroy)
				{
					Object.DestroyImmediate(_go);
				}
			}
			Application.loadedLevel = _index;
			Application.loadedLevelName = LevelNames != null && _index < LevelNames.Length ? LevelNames[_index] : "";
			Time.s_levelStart = Time.s_time;
			s_defer++;
			try
			{
				// The new level holds only what LevelBuilder creates, and it is empty when no
				// builder is set, whereas Unity loads the scene stored in the build.
				LevelBuilder?.Invoke(_index);
			}
			finally
			{
				s_defer--;
				flush();
				s_loading = false;
			}
			broadcast("OnLevelWasLoaded", _index);
		}

		internal static void defer(GameObject _go)
		{
			if (s_defer > 0 && !_go.m_deferred)
			{
				_go.m_deferred = true;
				s_pending.Add(_go);
			}
		}

		// Wakes what was made while waking was deferred (a level being built, a tree being cloned), in creation order.
		internal static void flush()
		{
			while (s_defer == 0 && s_pending.Count > 0)
			{
				GameObject[] _list = s_pending.ToArray();
				s_pending.Clear();
				Array.ForEach(_list, _go => _go.m_deferred = false);
				Array.ForEach(_list, refresh);
			}
		}

		static void refresh(GameObject _go)
		{
			if (!_go.m_deferred && !_go.m_destroyed)
			{
				foreach (Component _c in _go.m_comps.ToArray())
				{
					(_c as MonoBehaviour)?.sync();
				}
			}
		}

		internal static void refreshTree(GameObject _go)
		{
			refresh(_go);
			foreach (Transform _t in _go.m_transform.m_children.ToArray())
			{
				refreshTree(_t.m_go);
			}
		}
	}
}
