// Stand-in of the Unity engine (not Unity): the components, input, screen, time, GUI and log that the scripts use.
using System.Collections.Generic;

namespace UnityEngine {
	public class Rigidbody : Component { public Vector3 velocity; }
	public class TextMesh : Component { public string text; }
	public class SpriteRenderer : Component { public Color color; }
	public class Material { public Color color; }
	public class MeshRenderer : Component {
		Material own;
		public Material material => own ??= new Material();
	}
	public class AudioSource : Component {
		public bool isPlaying;
		public void Play() => isPlaying = true;
	}
	public class Camera : Component {
		/// <summary>
		/// Divides x and y by 100 and keeps z, unlike Unity, which projects through the camera.
		/// </summary>
		public Vector3 ScreenToWorldPoint(Vector3 position) => new Vector3(position.x / 100, position.y / 100, position.z);
	}
	public class Collider : Component { }
	public class Collision { public Transform transform; }

	public enum TouchPhase { Began, Moved, Stationary, Ended }
	public struct Touch {
		public TouchPhase phase;
		public int fingerId;
		public Vector2 position;
	}
	public static class Input {
		public static Touch[] touches = new Touch[0];
		public static Vector2? click;
		public static int touchCount => touches.Length;
		public static bool GetMouseButtonDown(int button) => button == 0 && click != null;
	}
	/// <summary>
	/// These are fixed in this stub; Unity reports the real screen size and each frame's actual
	/// time.
	/// </summary>
	public static class Screen { public const int width = 800, height = 480; }
	public static class Time { public const float deltaTime = 0.02f; }
	public static class GUI {
		public static List<string> drawn = new List<string>();
		public static bool Button(Rect position, string text) {
			drawn.Add("[" + text + "] " + position);
			return Input.click is Vector2 c && c.x >= position.x && c.y >= position.y && c.x < position.x + position.width && c.y < position.y + position.height;
		}
	}
	public static class Debug {
		public static void Log(object message) => System.Console.Error.WriteLine(message);
	}
}
