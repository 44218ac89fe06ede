// Stand-in for Unity: the object model (Object, GameObject, Component, Behaviour, MonoBehaviour).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public class Object {
		static int nextId;
		readonly int id = ++nextId;
		internal bool destroyed;
		string objectName;

		public virtual string name { get { return objectName; } set { objectName = value; } }
		public int GetInstanceID() { return id; }

		// Unity's equality: a destroyed object equals null
		static bool Dead(Object o) { return (object)o == null || o.destroyed; }
		public static bool operator ==(Object a, Object b) { return Dead(a) ? Dead(b) : !Dead(b) && (object)a == (object)b; }
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object o) { return this == o as Object; }
		public override int GetHashCode() { return id; }

		public static Object Instantiate(Object original) { return Spawn(original, null, null, null); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Spawn(original, position, rotation, null); }

		// copies the hierarchy into the scene; beforeAwake sees the copy before any Awake runs
		internal static GameObject Spawn(Object original, Vector3? position, Quaternion? rotation, Action<GameObject> beforeAwake) {
			// Only a GameObject can be copied here, and a Component throws InvalidCastException.
			// Unity copies that component's GameObject and returns the matching component.
			GameObject source = (GameObject)original;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject copy = CopyTree(source, null, map);
			foreach (KeyValuePair<Object, Object> pair in map) {
				if (pair.Key is Component && !(pair.Key is Transform)) CopyFields((Component)pair.Key, (Component)pair.Value, map);
			}
			copy.name = source.name + "(Clone)";
			if (position.HasValue) copy.transform.position = position.Value;
			if (rotation.HasValue) copy.transform.rotation = rotation.Value;
			foreach (Object o in map.Values) {
				GameObject go = o as GameObject;
				if (go == null) continue;
				Host.objects.Add(go);
				go.inScene = true;
			}
			if (beforeAwake != null) beforeAwake(copy);
			Host.Awaken(copy);
			return copy;
		}

		static GameObject CopyTree(GameObject source, Transform parent, Dictionary<Object, Object> map) {
			GameObject copy = new GameObject(source.name, false);
			map[source] = copy;
			copy.layer = source.layer;
			copy.activeSelf = source.activeSelf;
			Transform t = copy.transform;
			map[source.transform] = t;
			t.localPosition = source.transform.localPosition;
			t.localRotation = source.transform.localRotation;
			t.localScale = source.transform.localScale;
			if (parent != null) t.SetParent(parent, false);
			foreach (Component c in source.components) {
				if (c is Transform) continue;
				Component n = (Component)Activator.CreateInstance(c.GetType());
				n.gameObject = copy;
				copy.components.Add(n);
				map[c] = n;
			}
			foreach (Transform child in source.transform) CopyTree(child.gameObject, t, map);
			return copy;
		}

		// the fields of the component's own type and of the stand-ins' types below the engine's base classes
		static void CopyFields(Component from, Component to, Dictionary<Object, Object> map) {
			if (from is Behaviour) ((Behaviour)to).enabledSelf = ((Behaviour)from).enabledSelf;
			// Private and non-serialized fields are copied too. Unity's Instantiate copies only
			// serialized fields and leaves the others at their defaults.
			for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType) {
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					f.SetValue(to, Remap(f.GetValue(from), map));
				}
			}
		}

		static object Remap(object value, Dictionary<Object, Object> map) {
			Object o = value as Object;
			if ((object)o != null) return map.ContainsKey(o) ? map[o] : o;
			Array a = value as Array;
			// a list or a dictionary is the copy's own
			if (a == null) return value is ICollection ? Activator.CreateInstance(value.GetType(), value) : value;
			a = (Array)a.Clone();
			for (int i = 0; i < a.Length; i++) a.SetValue(Remap(a.GetValue(i), map), i);
			return a;
		}

		// takes effect at the end of the frame
		public static void Destroy(Object obj) {
			if ((object)obj != null) Host.doomed.Add(obj);
		}

		/// <summary>
		/// A component passed here throws InvalidCastException. Unity accepts it and keeps that
		/// component's GameObject.
		/// </summary>
		public static void DontDestroyOnLoad(Object target) {
			((GameObject)target).transform.root.gameObject.keep = true;
		}

		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
		public static Object FindObjectOfType(Type type) { return Host.Find(type).FirstOrDefault(); }
		public static T[] FindObjectsOfType<T>() where T : Object { return (T[])FindObjectsOfType(typeof(T)); }

		// the array is of the type asked for
		public static Object[] FindObjectsOfType(Type type) {
			List<Object> found = Host.Find(type).ToList();
			Array a = Array.CreateInstance(type, found.Count);
			for (int i = 0; i < found.Count; i++) a.SetValue(found[i], i);
			return (Object[])a;
		}
	}

	public sealed class GameObject : Object {
		internal List<Component> components = new List<Component>();
		internal bool keep;		// DontDestroyOnLoad
		internal bool inScene;	// templates are not
		internal bool awake;
		public int layer;
		public bool activeSelf { get; internal set; }

		public GameObject(string name) : this(name, true) {}

		internal GameObject(string name, bool inScene) {
			this.name = name;
			activeSelf = true;
			components.Add(new Transform { gameObject = this });
			if (inScene) Host.Created(this);
		}

		public Transform transform { get { return (Transform)components[0]; } }
		public GameObject gameObject { get { return this; } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }

		public bool activeInHierarchy {
			get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value) {
			if (value == activeSelf) return;
			List<GameObject> before = Tree().Where(g => g.activeInHierarchy).ToList();
			activeSelf = value;
			if (value) {
				Host.Awaken(this);
			} else {
				foreach (GameObject g in before) g.Deactivated();
			}
		}

		internal void Deactivated() {
			foreach (Component c in components.ToList()) {
				MonoBehaviour m = c as MonoBehaviour;
				if (m == null) continue;
				Host.StopCoroutines(m);
				if (m.enabledSelf && m.awake) m.Send("OnDisable");
			}
		}

		// this object and everything under it
		internal IEnumerable<GameObject> Tree() {
			yield return this;
			foreach (Transform child in transform) {
				foreach (GameObject g in child.gameObject.Tree()) yield return g;
			}
		}

		public T GetComponent<T>() where T : Component { return components.OfType<T>().FirstOrDefault(); }

		public T[] GetComponents<T>() where T : Component { return components.OfType<T>().ToArray(); }
		public T GetComponentInChildren<T>() where T : Component { return GetComponentsInChildren<T>().FirstOrDefault(); }

		// inactive objects are left out
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) where T : Component {
			if (!activeSelf && !includeInactive) return new T[0];
			List<T> found = new List<T>(components.OfType<T>());
			foreach (Transform child in transform) {
				found.AddRange(child.gameObject.GetComponentsInChildren<T>(includeInactive));
			}
			return found.ToArray();
		}

		public T AddComponent<T>() where T : Component, new() {
			T c = new T();
			c.gameObject = this;
			components.Add(c);
			if (awake && activeInHierarchy) Host.Wake(c as MonoBehaviour);
			return c;
		}
	}

	public class Component : Object {
		internal GameObject owner;
		public GameObject gameObject { get { return owner; } internal set { owner = value; } }
		public Transform transform { get { return owner.transform; } }
		/// <summary>
		/// Only the getter is overridden, so setting a component's name here stores a value this
		/// getter never reads. Unity renames the GameObject instead.
		/// </summary>
		public override string name { get { return owner.name; } }

		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Light light { get { return GetComponent<Light>(); } }
		public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }

		public T GetComponent<T>() where T : Component { return owner.GetComponent<T>(); }
		public T GetComponentInChildren<T>() where T : Component { return owner.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) where T : Component { return owner.GetComponentsInChildren<T>(includeInactive); }

		public T GetComponentInParent<T>() where T : Component {
			for (Transform t = transform; t != null; t = t.parent) {
				T c = t.GetComponent<T>();
				if (c != null) return c;
			}
			return null;
		}
	}

	public class Behaviour : Component {
		internal bool enabledSelf = true;
		internal bool awake;

		public bool enabled {
			get { return enabledSelf; }
			set {
				if (value == enabledSelf) return;
				enabledSelf = value;
				MonoBehaviour m = this as MonoBehaviour;
				if (m != null && awake && gameObject.activeInHierarchy) m.Send(value ? "OnEnable" : "OnDisable");
			}
		}
	}

	public class MonoBehaviour : Behaviour {
		internal bool started;

		/// <summary>
		/// The coroutine starts even on an inactive GameObject here. Unity refuses to start it and
		/// logs an error.
		/// </summary>
		public Coroutine StartCoroutine(IEnumerator routine) { return Host.Run(this, routine); }

		public Coroutine StartCoroutine(string methodName) {
			return StartCoroutine((IEnumerator)FindMethod(GetType(), methodName).Invoke(this, null));
		}

		public void Invoke(string methodName, float time) {
			Host.invokes.Add(new Host.Timed { target = this, method = methodName, at = Time.time + time });
		}

		// calls the message by reflection, public or not; an exception is printed and play goes on
		internal void Send(string message) {
			MethodInfo m = FindMethod(GetType(), message);
			if (m == null || m.GetParameters().Length != 0) return;
			try {
				m.Invoke(this, null);
			} catch (TargetInvocationException e) {
				Debug.Log("Exception in " + GetType().Name + "." + message + ": " + e.InnerException);
			}
		}

		static Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();

		internal static MethodInfo FindMethod(Type type, string name) {
			string key = type.FullName + "." + name;
			MethodInfo found;
			if (methods.TryGetValue(key, out found)) return found;
			for (Type t = type; t != null && found == null; t = t.BaseType) {
				found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).FirstOrDefault(m => m.Name == name);
			}
			return methods[key] = found;
		}
	}

	public class Coroutine {
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal object wait;
		internal float at;		// when a WaitForSeconds is over
		internal int frame;		// the frame it last ran in
	}

	/// <summary>
	/// The type is ignored here, so AddComponent adds no required component. Unity adds it
	/// automatically.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponent : Attribute {
		public RequireComponent(Type type) {}
	}
}
