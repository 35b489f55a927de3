// Stand-in of the Unity engine (not Unity): the scene, its prefabs and the player loop, run by the host a frame at a time.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public static class Engine {
		public static List<GameObject> all = new List<GameObject>();
		public static Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
		internal static List<Object> doomed = new List<Object>();

		public static void Prefab(GameObject g) {
			Drop(g);
			prefabs[g.name] = g;
		}
		static void Drop(GameObject g) {
			foreach (GameObject o in g.Tree()) all.Remove(o);
			g.transform.parent = null;
		}
		public static void Frame() {
			Network.Poll();
			foreach (MonoBehaviour b in Live()) if (!b.started) {
				b.started = true;
				Call(b, "Start");
			}
			// FixedUpdate runs once per frame here, where Unity may run it several times or not at
			// all in a frame.
			Each("FixedUpdate");
			// Bodies only move by velocity times the step, with no gravity or collisions, unlike
			// Unity, where a Rigidbody falls by default.
			foreach (GameObject g in all.Where(g => g.activeInHierarchy && g.rigidbody != null)) g.transform.position += g.rigidbody.velocity * Time.deltaTime;
			Each("Update");
			GUI.drawn.Clear();
			Each("OnGUI");
			foreach (Object o in doomed) if (o is Component c) c.gameObject.comps.Remove(c); else Drop((GameObject)o);
			doomed.Clear();
		}
		static List<MonoBehaviour> Live() => all.Where(g => g.activeInHierarchy).SelectMany(g => g.comps.OfType<MonoBehaviour>()).ToList();
		static void Each(string message) {
			foreach (MonoBehaviour b in Live()) if (b.started) Call(b, message);
		}
		public static void Broadcast(string message, params object[] args) {
			foreach (MonoBehaviour b in Live()) Call(b, message, args);
		}
		internal static void Call(MonoBehaviour b, string message, params object[] args) {
			MethodInfo m = b.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			try { m?.Invoke(b, args); }
			catch (TargetInvocationException e) { Debug.Log(e.InnerException); }
		}
		internal static void Wake(GameObject g) {
			if (!all.Contains(g) || !g.activeInHierarchy) return;
			foreach (MonoBehaviour b in g.comps.OfType<MonoBehaviour>().ToList()) if (!b.awoken) {
				b.awoken = true;
				Call(b, "Awake");
			}
			foreach (Transform t in g.transform.children.ToList()) Wake(t.gameObject);
		}
		internal static GameObject Clone(GameObject original, Transform parent, Vector3 position, Quaternion rotation) {
			GameObject g = new GameObject(parent == null ? original.name + "(Clone)" : original.name) { tag = original.tag, activeSelf = original.activeSelf };
			g.transform.parent = parent;
			g.transform.localPosition = position;
			g.transform.rotation = rotation;
			foreach (Component c in original.comps) if (!(c is Transform)) g.Add(c.Copy());
			foreach (Transform t in original.transform.children) Clone(t.gameObject, g.transform, t.localPosition, t.rotation);
			return g;
		}
	}
}
