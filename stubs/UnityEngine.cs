// Stand-in for the Unity engine: the members the scripts call, and PlayerLoop for the host.
// Transforms hold world poses (a parent is a plain link); colliders are axis-aligned boxes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using N = System.Numerics;

namespace UnityEngine {
	public struct Vector3 {
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 left => new Vector3(-1, 0, 0);
		public static Vector3 right => new Vector3(1, 0, 0);
		public static Vector3 up => new Vector3(0, 1, 0);
		public static Vector3 down => new Vector3(0, -1, 0);
		public static Vector3 forward => new Vector3(0, 0, 1);
		public static implicit operator N.Vector3(Vector3 v) => new N.Vector3(v.x, v.y, v.z);
		public static implicit operator Vector3(N.Vector3 v) => new Vector3(v.X, v.Y, v.Z);
		public static Vector3 operator +(Vector3 a, Vector3 b) => N.Vector3.Add(a, b);
		public static Vector3 operator -(Vector3 a, Vector3 b) => N.Vector3.Subtract(a, b);
		public static Vector3 operator *(Vector3 a, float d) => N.Vector3.Multiply(a, d);
		public static float SqrMagnitude(Vector3 a) => N.Vector3.Dot(a, a);
		public static Vector3 SmoothDamp(Vector3 current, Vector3 target, ref Vector3 velocity, float smoothTime) {
			return new Vector3(Mathf.SmoothDamp(current.x, target.x, ref velocity.x, smoothTime),
				Mathf.SmoothDamp(current.y, target.y, ref velocity.y, smoothTime), Mathf.SmoothDamp(current.z, target.z, ref velocity.z, smoothTime));
		}
		public override string ToString() => $"({x:F2}, {y:F2}, {z:F2})";
	}

	public struct Quaternion {
		public float x, y, z, w;
		public static Quaternion identity => N.Quaternion.Identity;
		public static implicit operator N.Quaternion(Quaternion q) => new N.Quaternion(q.x, q.y, q.z, q.w);
		public static implicit operator Quaternion(N.Quaternion q) => new Quaternion { x = q.X, y = q.Y, z = q.Z, w = q.W };
		public static Quaternion operator *(Quaternion a, Quaternion b) => N.Quaternion.Multiply(a, b);
		public static Vector3 operator *(Quaternion q, Vector3 v) => N.Vector3.Transform(v, q);
		public static Quaternion AngleAxis(float angle, Vector3 axis) => N.Quaternion.CreateFromAxisAngle(N.Vector3.Normalize(axis), angle * MathF.PI / 180f);
		public static Quaternion Slerp(Quaternion a, Quaternion b, float t) => N.Quaternion.Slerp(a, b, Math.Clamp(t, 0f, 1f));
		public override string ToString() => $"({x:F2}, {y:F2}, {z:F2}, {w:F2})";
	}

	public static class Mathf {
		// Critically damped spring toward target that does not overshoot it.
		public static float SmoothDamp(float current, float target, ref float velocity, float smoothTime) {
			float omega = 2f / MathF.Max(0.0001f, smoothTime), x = omega * Time.deltaTime;
			float exp = 1f / (1f + x + 0.48f * x * x + 0.235f * x * x * x), change = current - target;
			float temp = (velocity + omega * change) * Time.deltaTime;
			velocity = (velocity - omega * temp) * exp;
			float output = target + (change + temp) * exp;
			if (target - current > 0f == output > target) {
				output = target;
				velocity = 0f;
			}
			return output;
		}
	}

	public static class Random {
		static System.Random random = new System.Random();
		/// <summary>
		/// NextSingle never returns 1, so value stays below 1 here, while Unity's Random.value can
		/// be exactly 1.
		/// </summary>
		public static float value => random.NextSingle();
		public static int Range(int min, int max) => random.Next(min, max);
		public static float Range(float min, float max) => min + (max - min) * value;
		public static Vector3 insideUnitSphere {
			get {
				Vector3 v;
				do
					v = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
				while (Vector3.SqrMagnitude(v) > 1f);
				return v;
			}
		}
	}

	// Only the editor's scene view draws lines in colour, so a colour here holds nothing.
	public struct Color {
		public static Color red, yellow;
	}

	public class Object {
		public static implicit operator bool(Object o) => o != null;
		/// <summary>
		/// Destroy takes the object out of the loop's list at once, where Unity waits until the end
		/// of the frame. The removed object also still converts to true here, while a destroyed
		/// Unity object tests as false.
		/// </summary>
		public static void Destroy(Object obj) { PlayerLoop.objects.Remove(obj as GameObject); }
		// Copies a game object's tag and layer; the prefabs here have no other parts.
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) {
			GameObject o = (GameObject)original, copy = new GameObject { tag = o.tag, layer = o.layer };
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			return copy;
		}
	}

	public class GameObject : Object {
		public string tag = "Untagged";
		public int layer;
		public bool activeSelf { get; private set; } = true;
		public Transform transform { get; }
		internal List<Component> components = new List<Component>();
		public GameObject() {
			transform = AddComponent<Transform>();
			PlayerLoop.objects.Add(this);
		}
		/// <summary>
		/// AddComponent does not call Awake. The component receives it in the next pass of
		/// PlayerLoop.Frame, whereas Unity calls Awake at once on an active object.
		/// </summary>
		public T AddComponent<T>() where T : Component, new() {
			T c = new T { gameObject = this };
			components.Add(c);
			return c;
		}
		public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault();
		public void SetActive(bool value) { activeSelf = value; }
		public static GameObject FindGameObjectWithTag(string tag) => PlayerLoop.objects.Find(g => g.activeSelf && g.tag == tag);
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
	}

	public class Transform : Component {
		public Vector3 position;
		public Quaternion rotation = Quaternion.identity;
		public Transform parent;
		public Vector3 forward => rotation * Vector3.forward;
		// The shortest turn from the world's up to value.
		public Vector3 up {
			set {
				float m = MathF.Sqrt(Vector3.SqrMagnitude(value));
				rotation = value.y + m < 1e-6f ? new Quaternion { x = 1f } : N.Quaternion.Normalize(new N.Quaternion(value.z, 0, -value.x, value.y + m));
			}
		}
		public void Rotate(Vector3 axis, float angle) { rotation = rotation * Quaternion.AngleAxis(angle, axis); }
	}

	public class MonoBehaviour : Component {
		const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
		List<(string name, IEnumerator steps)> routines = new List<(string, IEnumerator)>();
		internal int stage;
		internal void Send(string message) { GetType().GetMethod(message, Flags)?.Invoke(this, null); }
		public void StartCoroutine(string methodName) {
			IEnumerator steps = (IEnumerator)GetType().GetMethod(methodName, Flags).Invoke(this, null);
			if (steps.MoveNext())
				routines.Add((methodName, steps));
		}
		public void StopCoroutine(string methodName) { routines.RemoveAll(r => r.name == methodName); }
		internal void Resume() {
			foreach (var r in routines.ToArray())
				if (routines.Contains(r) && !(r.steps.Current is WaitForSeconds w && Time.time < w.wake) && !r.steps.MoveNext())
					routines.Remove(r);
		}
	}

	public class WaitForSeconds {
		internal float wake;
		public WaitForSeconds(float seconds) { wake = Time.time + seconds; }
	}

	public static class PlayerLoop {
		public static List<GameObject> objects = new List<GameObject>();
		static readonly string[] messages = { "Awake", "Start", "Update" };
		public static void Reset() {
			objects.Clear();
			Input.held = false;
			Application.quitCalled = false;
		}
		// Awake once, Start once, Update, then the coroutines whose wait is over.
		public static void Frame(float deltaTime) {
			Time.deltaTime = deltaTime;
			Time.time += deltaTime;
			for (int s = 0; s < messages.Length; s++)
				foreach (MonoBehaviour m in Behaviours())
					if (m.stage <= s) {
						m.stage = Math.Min(s + 1, 2);
						m.Send(messages[s]);
					}
			foreach (MonoBehaviour m in Behaviours())
				m.Resume();
			Input.keyDown = KeyCode.None;
		}
		static List<MonoBehaviour> Behaviours() => objects.Where(g => g.activeSelf).SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();
	}

	public static class Time {
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
	}

	public enum KeyCode {
		None,
		Escape = 27
	}

	// Set by the host: a held touch, its pixel, and a key down for one frame.
	public static class Input {
		public static bool held;
		public static Vector3 mousePosition;
		public static KeyCode keyDown;
		public static bool GetMouseButton(int button) => button == 0 && held;
		public static bool GetKeyDown(KeyCode key) => key == keyDown;
	}

	public struct RaycastHit {
		public Vector3 point, normal;
	}

	public struct Bounds {
		public Vector3 center, size;
		public Vector3 extents => size * 0.5f;
	}

	public class BoxCollider : Component {
		public Vector3 size = new Vector3(1, 1, 1);
		public Bounds bounds => new Bounds { center = transform.position, size = size };
	}

	public static class Physics {
		// The nearest entry into the box of an active BoxCollider whose layer is in layerMask.
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask) {
			hitInfo = new RaycastHit();
			N.Vector3 d = N.Vector3.Normalize(direction);
			bool hit = false;
			foreach (GameObject g in PlayerLoop.objects) {
				BoxCollider c = g.GetComponent<BoxCollider>();
				if (c == null || !g.activeSelf || (layerMask & 1 << g.layer) == 0)
					continue;
				Bounds box = c.bounds;
				N.Vector3 a = (box.center - box.extents - origin) / d, b = (box.center + box.extents - origin) / d;
				N.Vector3 lo = N.Vector3.Min(a, b), hi = N.Vector3.Max(a, b);
				float near = MathF.Max(lo.X, MathF.Max(lo.Y, lo.Z));
				if (near >= 0f && near <= MathF.Min(maxDistance, MathF.Min(hi.X, MathF.Min(hi.Y, hi.Z)))) {
					hit = true;
					maxDistance = near;
					hitInfo.point = origin + (Vector3)(d * near);
					hitInfo.normal = -N.Vector3.CopySign(new N.Vector3(lo.X == near ? 1 : 0, lo.Y == near ? 1 : 0, lo.Z == near ? 1 : 0), d);
				}
			}
			return hit;
		}
		public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask) {
			return Raycast(start, end - start, out hitInfo, MathF.Sqrt(Vector3.SqrMagnitude(end - start)), layerMask);
		}
	}

	// Renders to an 800 x 480 screen with a vertical field of view of 60°.
	public class Camera : Component {
		public static Camera main => GameObject.FindGameObjectWithTag("MainCamera")?.GetComponent<Camera>();
		public Vector3 ScreenToWorldPoint(Vector3 p) {
			float half = MathF.Tan(MathF.PI / 6f) * p.z;
			return transform.position + transform.rotation * new Vector3((p.x / 400f - 1f) * half * 800f / 480f, (p.y / 240f - 1f) * half, p.z);
		}
	}

	public class AudioSource : Component {
		public bool isPlaying { get; private set; }
		/// <summary>
		/// Play and Pause only set isPlaying, and no sound is produced.
		/// </summary>
		public void Play() { isPlaying = true; }
		public void Pause() { isPlaying = false; }
	}

	public class EllipsoidParticleEmitter : Component {
		public bool emit;
	}

	public static class Debug {
		public static void Log(object message, Object context) { Console.WriteLine(message); }
		/// <summary>
		/// Log prints the message and ignores context, and DrawLine does nothing.
		/// </summary>
		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
	}

	public static class Application {
		public static bool quitCalled;
		/// <summary>
		/// Quit only sets quitCalled, which the host's input loop checks, and prints a line. Unity
		/// ends the player instead.
		/// </summary>
		public static void Quit() {
			quitCalled = true;
			Console.WriteLine("Application.Quit()");
		}
		/// <summary>
		/// OpenURL prints the address instead of opening it.
		/// </summary>
		public static void OpenURL(string url) { Console.WriteLine("Application.OpenURL(" + url + ")"); }
	}

	public class HeaderAttribute : Attribute {
		public HeaderAttribute(string header) { }
	}

	public class WebCamTexture : Object {
	}
}
