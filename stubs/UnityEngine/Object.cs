// Stand-in of the Unity engine (not Unity): the objects, components and transforms of a scene.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public class Object {
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) {
			GameObject g = Engine.Clone((GameObject)original, null, position, rotation);
			Engine.Wake(g);
			return g;
		}
		public static void Destroy(Object obj) => Engine.doomed.Add(obj);
	}

	public class GameObject : Object {
		static int count;
		int instance = ++count;
		public string name, tag = "Untagged";
		public bool activeSelf { get; internal set; } = true;
		public Transform transform;
		internal List<Component> comps = new List<Component>();
		public GameObject(string name) {
			this.name = name;
			transform = Add(new Transform());
			Engine.all.Add(this);
		}
		public int GetInstanceID() => instance;
		public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
		public string path => transform.parent == null ? name : transform.parent.gameObject.path + "/" + name;
		public Rigidbody rigidbody => GetComponent<Rigidbody>();
		public Camera camera => GetComponent<Camera>();
		public T AddComponent<T>() where T : Component, new() {
			T c = Add(new T());
			Engine.Wake(this);
			return c;
		}
		internal T Add<T>(T c) where T : Component {
			c.gameObject = this;
			comps.Add(c);
			return c;
		}
		public T GetComponent<T>() => comps.OfType<T>().FirstOrDefault();
		public void SetActive(bool value) {
			activeSelf = value;
			Engine.Wake(this);
		}
		/// <summary>
		/// A message that no behaviour handles is dropped silently here, while Unity logs an error
		/// by default.
		/// </summary>
		public void SendMessage(string methodName, object value) {
			foreach (MonoBehaviour b in comps.OfType<MonoBehaviour>().ToList()) Engine.Call(b, methodName, value);
		}
		public static GameObject Find(string name) => Engine.all.FirstOrDefault(g => g.activeInHierarchy && ("/" + g.path).EndsWith("/" + name));
		internal IEnumerable<GameObject> Tree() => transform.children.SelectMany(t => t.gameObject.Tree()).Prepend(this);
	}

	public class Component : Object {
		public GameObject gameObject;
		internal bool awoken, started;
		public Transform transform => gameObject.transform;
		public string name => gameObject.name;
		public string tag => gameObject.tag;
		public Rigidbody rigidbody => gameObject.rigidbody;
		public NetworkView networkView => GetComponent<NetworkView>();
		public T GetComponent<T>() => gameObject.GetComponent<T>();
		/// <summary>
		/// Includes inactive objects, unlike Unity's default, which skips them.
		/// </summary>
		public T[] GetComponentsInChildren<T>() => gameObject.Tree().SelectMany(g => g.comps.OfType<T>()).ToArray();
		internal Component Copy() {
			Component c = (Component)MemberwiseClone();
			c.awoken = c.started = false;
			return c;
		}
	}

	public class MonoBehaviour : Component {
		public static void print(object message) => Debug.Log(message);
	}

	public class Transform : Component {
		Transform up;
		internal List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Quaternion rotation;
		public Vector3 position {
			// The world position is the parent's plus the local offset, ignoring rotation and
			// scale, unlike Unity, which applies the parent's full transform.
			get => up == null ? localPosition : up.position + localPosition;
			set => localPosition = up == null ? value : value - up.position;
		}
		public Transform parent {
			get => up;
			set {
				Vector3 p = position;
				up?.children.Remove(this);
				up = value;
				up?.children.Add(this);
				position = p;
			}
		}
		public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = new Quaternion(value); }
		public int childCount => children.Count;
		public Transform FindChild(string name) => name.Split('/').Aggregate(this, (t, n) => t?.children.FirstOrDefault(c => c.name == n));
	}
}
