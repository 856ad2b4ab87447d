// Stand-in for the Unity engine (UnityEngine), not the engine itself: only what the scripts and the
// start call. Scene objects with their hierarchy and components, an Instantiate that clones a whole
// hierarchy, the lifecycle that the host drives through SceneHost, and PlayerPrefs kept in a file.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.SceneManagement;

namespace UnityEngine {
	public class Object {
		public virtual string name { get; set; }
		internal bool destroyed;

		// A destroyed object compares equal to null, as in the engine.
		public static bool operator ==(Object a, Object b) {
			bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
			return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object o) { return ReferenceEquals(this, o); }
		public override int GetHashCode() { return base.GetHashCode(); }

		public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation) {
			GameObject copy = Instantiate(original);
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			return copy;
		}
		/// <summary>
		/// Clones the hierarchy and its components; references inside it point at the clone, lists,
		/// arrays and [Serializable] objects are copied, assets and outside objects stay shared.
		/// </summary>
		public static GameObject Instantiate(GameObject original) {
			// Unity's clone is named with "(Clone)" appended and gets Awake and OnEnable. This
			// stub keeps the original name and only adds the copy to the live list, calling
			// neither.
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject copy = CloneTree(original, map);
			foreach (KeyValuePair<object, object> pair in map.ToList()) {
				if (pair.Key is Component c && !(c is Transform)) { CopyFields(c, pair.Value, map); }
			}
			SceneHost.Add(copy);
			return copy;
		}
		static GameObject CloneTree(GameObject original, Dictionary<object, object> map) {
			GameObject copy = new GameObject(original.name);
			copy.SetActive(original.activeSelf);
			RectTransform from = original.rect, to = copy.rect;
			to.position = from.position; to.rotation = from.rotation; to.localScale = from.localScale; to.sizeDelta = from.sizeDelta;
			map[original] = copy;
			map[from] = to;
			foreach (Component c in original.components.Where(c => c != from)) {
				map[c] = copy.Attach((Component)Activator.CreateInstance(c.GetType()));
			}
			foreach (Transform child in from) { CloneTree(child.gameObject, map).transform.SetParent(to); }
			return copy;
		}
		static void CopyFields(object from, object to, Dictionary<object, object> map) {
			for (Type t = from.GetType(); t != typeof(Component) && t != typeof(object); t = t.BaseType) {
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					f.SetValue(to, Copy(f.GetValue(from), map));
				}
			}
		}
		static object Copy(object value, Dictionary<object, object> map) {
			if (value is null || value is string || value.GetType().IsValueType) { return value; }
			if (map.TryGetValue(value, out object done)) { return done; }
			if (value is Object) { return value; }
			Type t = value.GetType();
			if (value is Array array) {
				Array copy = Array.CreateInstance(t.GetElementType(), array.Length);
				map[value] = copy;
				for (int i = 0; i < array.Length; i++) { copy.SetValue(Copy(array.GetValue(i), map), i); }
				return copy;
			}
			if (value is IList list) {
				IList copy = (IList)Activator.CreateInstance(t);
				map[value] = copy;
				foreach (object item in list) { copy.Add(Copy(item, map)); }
				return copy;
			}
			if (!t.IsDefined(typeof(SerializableAttribute), false)) { return value; }
			object fields = RuntimeHelpers.GetUninitializedObject(t);
			map[value] = fields;
			CopyFields(value, fields, map);
			return fields;
		}

		/// <summary>
		/// Unity also removes a destroyed component, and removes objects only after the current
		/// frame's updates. This stub ignores anything but a GameObject and removes it at once.
		/// </summary>
		public static void Destroy(Object obj) {
			if (obj is GameObject g) {
				g.transform.SetParent(null);
				SceneHost.Remove(g);
			}
		}
		public static T FindObjectOfType<T>() where T : Object {
			return SceneHost.live.Where(g => g.activeInHierarchy).Select(g => g.GetComponent<T>()).FirstOrDefault(c => c != null);
		}
	}

	public sealed class GameObject : Object {
		internal readonly List<Component> components = new List<Component>();
		// Every object carries a RectTransform, so UI and scene objects are of one kind here.
		internal readonly RectTransform rect;
		public bool activeSelf { get; private set; } = true;

		/// <summary>
		/// In Unity a new GameObject joins the active scene and carries a plain Transform. Here it
		/// joins only through SceneHost, and it always carries a RectTransform.
		/// </summary>
		public GameObject(string name) {
			this.name = name;
			rect = (RectTransform)Attach(new RectTransform());
		}
		public Transform transform { get { return rect; } }
		public bool activeInHierarchy { get { return activeSelf && (transform.parent is null || transform.parent.gameObject.activeInHierarchy); } }

		/// <summary>
		/// Unity also calls OnDisable on deactivation, and Awake on an object's first activation.
		/// This stub calls only OnEnable.
		/// </summary>
		public void SetActive(bool value) {
			bool was = activeInHierarchy;
			activeSelf = value;
			if (!was && activeInHierarchy) { SceneHost.Call("OnEnable", SceneHost.Tree(this)); }
		}
		internal Component Attach(Component c) {
			c.gameObject = this;
			components.Add(c);
			return c;
		}
		public T AddComponent<T>() where T : Component, new() { return (T)Attach(new T()); }
		public T GetComponent<T>() where T : class { return components.OfType<T>().FirstOrDefault(); }
		/// <summary>
		/// Unity's GetComponentInChildren skips inactive children by default, but this stub
		/// searches them too.
		/// </summary>
		public T GetComponentInChildren<T>() where T : class {
			return GetComponent<T>() ?? rect.children.Select(c => c.gameObject.GetComponentInChildren<T>()).FirstOrDefault(c => c != null);
		}
		/// <summary>Calls the handler on each script of this object, as the engine's buttons do.</summary>
		public void SendMessage(string methodName, object value = null) {
			// Unity's SendMessage logs an error by default when no script has the method. Here a
			// missing method is skipped silently.
			foreach (MonoBehaviour b in components.OfType<MonoBehaviour>().ToList()) { SceneHost.Invoke(b, methodName, value); }
		}
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
		public T GetComponent<T>() where T : class { return gameObject.GetComponent<T>(); }
		public T GetComponentInChildren<T>() where T : class { return gameObject.GetComponentInChildren<T>(); }
	}
	public class Behaviour : Component {
		public bool enabled = true;
	}
	public class MonoBehaviour : Behaviour { }

	public class Transform : Component, IEnumerable {
		internal readonly List<Transform> children = new List<Transform>();
		public Transform parent { get; private set; }
		public Vector3 position;
		public Quaternion rotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		public void SetParent(Transform p) {
			parent?.children.Remove(this);
			parent = p;
			p?.children.Add(this);
		}
		public IEnumerator GetEnumerator() { return children.GetEnumerator(); }
	}
	public class RectTransform : Transform {
		public Vector2 sizeDelta;
	}

	public static class Application {
		public static int loadedLevel;
		public static bool isLoadingLevel;
		/// <summary>Unloads the current scene and records the level for the host to build.</summary>
		public static void LoadLevel(int index) {
			// Unity's LoadLevel replaces the scene at the end of the frame. Here the old scene is
			// unloaded at once, and the new one is built at the next Scenes.Frames.
			SceneHost.Unload();
			loadedLevel = index;
			isLoadingLevel = true;
		}
	}

	/// <summary>Kept in memory; Save writes them to a file beside the program, read at the next start.</summary>
	public static class PlayerPrefs {
		static readonly string file = Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.txt");
		static readonly Dictionary<string, object> prefs = Read();

		static Dictionary<string, object> Read() {
			var read = new Dictionary<string, object>();
			foreach (string line in File.Exists(file) ? File.ReadAllLines(file) : new string[0]) {
				string[] p = line.Split('\t');
				read[p[1]] = p[0] == "i" ? int.Parse(p[2]) : p[2];
			}
			return read;
		}
		public static int GetInt(string key, int defaultValue = 0) { return prefs.TryGetValue(key, out object v) && v is int i ? i : defaultValue; }
		public static string GetString(string key) { return prefs.TryGetValue(key, out object v) && v is string s ? s : ""; }
		public static void SetInt(string key, int value) { prefs[key] = value; }
		public static void SetString(string key, string value) { prefs[key] = value; }
		public static void DeleteAll() { prefs.Clear(); }
		public static void Save() {
			File.WriteAllLines(file, prefs.Select(p => (p.Value is int ? "i\t" : "s\t") + p.Key + "\t" + p.Value));
		}
	}

	public static class Time {
		// Set by the host before each frame.
		public static float deltaTime;
		public static float timeScale = 1;
	}
	public static class Random {
		static readonly System.Random random = new System.Random();
		public static int Range(int min, int max) { return random.Next(min, max); }
	}
	public static class Mathf {
		public static int CeilToInt(float f) { return (int)Math.Ceiling(f); }
	}
	public static class RenderSettings {
		public static Color fogColor;
	}
	[AttributeUsage(AttributeTargets.Field)]
	public class HeaderAttribute : Attribute {
		public HeaderAttribute(string header) { }
	}

	public struct Vector2 {
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
	}
	public struct Vector3 {
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 one { get { return new Vector3(1, 1, 1); } }
		public static Vector3 Lerp(Vector3 a, Vector3 b, float t) {
			t = Math.Clamp(t, 0, 1);
			return new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);
		}
		public override string ToString() { return string.Format("({0:F2}, {1:F2}, {2:F2})", x, y, z); }
	}
	public struct Quaternion {
		public float x, y, z, w;
		public static Quaternion identity { get { return new Quaternion { w = 1 }; } }
		public static Quaternion Lerp(Quaternion a, Quaternion b, float t) {
			t = Math.Clamp(t, 0, 1);
			return new Quaternion { x = a.x + (b.x - a.x) * t, y = a.y + (b.y - a.y) * t, z = a.z + (b.z - a.z) * t, w = a.w + (b.w - a.w) * t };
		}
	}
	public struct Color {
		public float r, g, b, a;
		public Color(float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public override string ToString() { return string.Format("RGBA({0:F2}, {1:F2}, {2:F2}, {3:F2})", r, g, b, a); }
	}
	public struct Rect {
		public float x, y, width, height;
		public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
	}

	// Art: blank placeholders.
	public class Texture2D : Object {
		public int width, height;
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
	}
	public class Sprite : Object {
		public Texture2D texture;
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return new Sprite { texture = texture }; }
	}
	public class Material : Object { }
	public class AudioClip : Object { }
	public class AudioSource : Behaviour {
		public void PlayOneShot(AudioClip clip) { Console.WriteLine("sound: " + clip.name); }
	}
}

namespace UnityEngine.SceneManagement {
	/// <summary>
	/// The host's side of the engine: the live scene, the lifecycle it drives (Awake on load, Start
	/// before an object's first Update, Update each frame, OnEnable on activation) and handler calls.
	/// </summary>
	public static class SceneHost {
		public static readonly List<GameObject> live = new List<GameObject>();
		static readonly HashSet<MonoBehaviour> started = new HashSet<MonoBehaviour>();

		/// <summary>Puts the objects that the host built into the live scene and runs Awake.</summary>
		public static void Load(params GameObject[] roots) {
			// Unity also calls OnEnable after Awake on a loaded scene's active objects, but this
			// stub calls only Awake.
			foreach (GameObject root in roots) { Add(root); }
			Application.isLoadingLevel = false;
			Call("Awake", live.ToList());
		}
		public static void Frame() {
			List<MonoBehaviour> active = live.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>()).Where(b => b.enabled).ToList();
			foreach (MonoBehaviour b in active) {
				if (b != null && started.Add(b)) { Invoke(b, "Start", null); }
			}
			foreach (MonoBehaviour b in active) {
				if (b != null) { Invoke(b, "Update", null); }
			}
		}
		public static GameObject Find(string name) { return live.FirstOrDefault(g => g.name == name); }

		internal static IEnumerable<GameObject> Tree(GameObject g) {
			return new[] { g }.Concat(g.rect.children.SelectMany(c => Tree(c.gameObject)));
		}
		internal static void Add(GameObject g) { live.AddRange(Tree(g)); }
		internal static void Remove(GameObject g) {
			foreach (GameObject o in Tree(g).ToList()) {
				o.destroyed = true;
				o.components.ForEach(c => c.destroyed = true);
				live.Remove(o);
			}
		}
		internal static void Unload() {
			foreach (GameObject g in live.ToList()) { Remove(g); }
			started.Clear();
		}
		internal static void Call(string method, IEnumerable<GameObject> objects) {
			foreach (GameObject g in objects.Where(o => live.Contains(o) && o.activeInHierarchy).ToList()) {
				foreach (MonoBehaviour b in g.components.OfType<MonoBehaviour>().ToList()) { Invoke(b, method, null); }
			}
		}
		internal static void Invoke(MonoBehaviour b, string method, object value) {
			MethodInfo m = b.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (m != null) {
				m.Invoke(b, BindingFlags.DoNotWrapExceptions, null, m.GetParameters().Length == 0 ? null : new[] { value }, null);
			}
		}
	}
}
