// Stand-in for Unity: the player that hosts the game. Only the start and the tests call its public
// members: registering scenes and prefabs, playing frames, the phone's input, and starting afresh.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public static class Host {
		internal class Timed {
			public MonoBehaviour target;
			public string method;
			public float at;
		}

		static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		internal static Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<Object> doomed = new List<Object>();
		internal static List<Timed> invokes = new List<Timed>();
		static List<Coroutine> coroutines = new List<Coroutine>();
		static List<GameObject> building;
		static string pendingLevel;
		internal static KeyCode? heldKey;
		internal static TouchScreenKeyboard keyboard;
		internal static string pressed;
		internal static float dragX, stickX, stickY;

		public static string level { get; private set; }
		public static bool quit { get; internal set; }
		// what GUI drew in the last frame
		public static List<string> drawn = new List<string>();
		internal static bool loading { get { return pendingLevel != null; } }

		// starts afresh: no scenes, prefabs, objects, input or Photon state; PlayerPrefs in that file, or in memory
		public static void Reset(string prefsFile = null) {
			scenes.Clear();
			prefabs.Clear();
			objects.Clear();
			doomed.Clear();
			invokes.Clear();
			coroutines.Clear();
			drawn.Clear();
			pendingLevel = level = null;
			quit = false;
			heldKey = null;
			keyboard = null;
			pressed = null;
			dragX = stickX = stickY = 0;
			Time.frameCount = 0;
			Time.time = 0;
			PlayerPrefs.Open(prefsFile);
			PhotonNetwork.Reset();
			AdmobAd.instance = null;
		}

		public static void RegisterScene(string name, Action build) { scenes[name] = build; }

		// builds the template now; it is not in the scene and never awakes
		public static GameObject RegisterPrefab(string name, Func<GameObject> build) {
			building = new List<GameObject>();
			try {
				return prefabs[name] = build();
			} finally {
				building = null;
			}
		}

		internal static void Created(GameObject go) {
			if (building != null) {
				building.Add(go);
			} else {
				objects.Add(go);
				go.inScene = go.awake = true;
			}
		}

		internal static void LoadLevel(string name) {
			if (!scenes.ContainsKey(name)) throw new ArgumentException("Scene '" + name + "' is not in the build");
			pendingLevel = name;
		}

		// the phone's input for the next frame
		public static void HoldKey(KeyCode key) { heldKey = key; }
		public static void Press(string button) { pressed = button; }
		public static void Drag(float dx) { dragX = dx; }
		public static void Stick(float x, float y) { stickX = x; stickY = y; }

		// finishes the open on-screen keyboard with that text
		public static void FinishKeyboard(string text) {
			if (keyboard == null) return;
			keyboard.text = text;
			keyboard.done = true;
		}

		public static void Play(float seconds) {
			for (int i = 0; i < Mathf.RoundToInt(seconds * 60); i++) Frame();
		}

		public static void Frame() {
			if (pendingLevel != null) Load();
			Time.frameCount++;
			Time.time += Time.deltaTime;
			List<MonoBehaviour> live = Behaviours().ToList();
			foreach (MonoBehaviour m in live.Where(m => !m.started)) {
				if (!Alive(m)) continue;
				m.started = true;
				m.Send("Start");
			}
			Each(live, "Update");
			Resume(false);
			foreach (Timed t in invokes.Where(t => t.at <= Time.time).ToList()) {
				invokes.Remove(t);
				if (t.target != null) t.target.Send(t.method);
			}
			// Physics takes one step per frame here, after Update, using the frame's 1/60 s. Unity
			// runs its physics in fixed steps of 0.02 s by default, before Update.
			Physics.Step(Time.deltaTime);
			Each(live, "LateUpdate");
			drawn.Clear();
			Each(live, "OnGUI");
			Resume(true);
			foreach (Object o in doomed.ToList()) Remove(o);
			doomed.Clear();
			heldKey = null;
			pressed = null;
			dragX = 0;
		}

		static void Each(List<MonoBehaviour> live, string message) {
			foreach (MonoBehaviour m in live) {
				if (m.started && Alive(m)) m.Send(message);
			}
		}

		static bool Alive(MonoBehaviour m) { return m != null && m.enabledSelf && m.gameObject.activeInHierarchy; }

		static IEnumerable<MonoBehaviour> Behaviours() {
			return objects.ToList().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>());
		}

		internal static IEnumerable<Object> Find(Type type) {
			return objects.Where(g => g.activeInHierarchy && !g.destroyed).SelectMany(g => g.components.Where(c => type.IsInstanceOfType(c)));
		}

		// every object but those kept is destroyed, then the scene is built
		static void Load() {
			foreach (GameObject go in objects.Where(g => !g.transform.root.gameObject.keep).ToList()) {
				if (!go.destroyed) Remove(go);
			}
			// No OnLevelWasLoaded message is sent after the scene is built here, unlike Unity,
			// which sends it to the scripts after a LoadLevel.
			level = pendingLevel;
			pendingLevel = null;
			building = new List<GameObject>();
			try {
				scenes[level]();
			} finally {
				List<GameObject> built = building;
				building = null;
				foreach (GameObject go in built) {
					objects.Add(go);
					go.inScene = true;
				}
				foreach (GameObject go in built.Where(g => g.transform.parent == null)) Awaken(go);
			}
		}

		// Awake on first activation, then OnEnable
		internal static void Awaken(GameObject root) {
			foreach (GameObject g in root.Tree().Where(g => g.inScene && g.activeInHierarchy).ToList()) {
				g.awake = true;
				foreach (MonoBehaviour m in g.components.OfType<MonoBehaviour>().ToList()) Wake(m);
			}
		}

		internal static void Wake(MonoBehaviour m) {
			if (m == null) return;
			if (!m.awake) {
				m.awake = true;
				m.Send("Awake");
			}
			if (m.enabledSelf && m.gameObject.activeInHierarchy) m.Send("OnEnable");
		}

		/// <summary>
		/// Neither OnDestroy nor, for a lone component, OnDisable is sent here. Unity calls them on
		/// each MonoBehaviour it destroys.
		/// </summary>
		static void Remove(Object o) {
			GameObject go = o as GameObject;
			if ((object)go == null) {
				Component c = (Component)o;
				if (c.destroyed) return;
				c.destroyed = true;
				if (c is MonoBehaviour) StopCoroutines((MonoBehaviour)c);
				c.gameObject.components.Remove(c);
				return;
			}
			if (go.destroyed) return;
			foreach (GameObject g in go.Tree().ToList()) {
				if (g.activeInHierarchy) g.Deactivated();
				g.destroyed = true;
				foreach (Component c in g.components) c.destroyed = true;
				objects.Remove(g);
			}
			go.transform.SetParent(null, false);
		}

		internal static Coroutine Run(MonoBehaviour owner, IEnumerator routine) {
			Coroutine c = new Coroutine { owner = owner, routine = routine };
			if (Step(c)) coroutines.Add(c);
			return c;
		}

		internal static void StopCoroutines(MonoBehaviour owner) { coroutines.RemoveAll(c => c.owner == (object)owner); }

		// null and WaitForSeconds before LateUpdate, WaitForEndOfFrame at the end of the frame
		static void Resume(bool endOfFrame) {
			foreach (Coroutine c in coroutines.ToList()) {
				if (!coroutines.Contains(c) || (c.frame == Time.frameCount && !endOfFrame) || (c.wait is WaitForEndOfFrame) != endOfFrame) continue;
				WaitForSeconds w = c.wait as WaitForSeconds;
				if (w != null && Time.time < c.at) continue;
				if (!Step(c)) coroutines.Remove(c);
			}
		}

		static bool Step(Coroutine c) {
			c.frame = Time.frameCount;
			try {
				if (!c.routine.MoveNext()) return false;
			} catch (Exception e) {
				Debug.Log("Exception in coroutine of " + c.owner.GetType().Name + ": " + e);
				return false;
			}
			c.wait = c.routine.Current;
			WaitForSeconds w = c.wait as WaitForSeconds;
			if (w != null) c.at = Time.time + w.seconds;
			return true;
		}
	}
}
