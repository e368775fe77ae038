// A plain stand-in for the game engine, not the engine: only the classes and members that src/
// calls, plus the frame loop (Engine) that the example steps. Sound and particles only print or
// keep time; positions are world positions and rotations are Euler angles.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public class Object {
		public string name;

		// Takes the object and its children out of the scene and out of its parent's children.
		public static void Destroy(Object obj) {
			GameObject go = obj as GameObject;
			if (go == null) return;
			go.transform.parent = null;
			foreach (Transform child in go.transform.children.ToList()) Destroy(child.gameObject);
			go.destroyed = true;
		}
	}

	public class GameObject : Object {
		internal List<Component> components = new List<Component>();
		public Transform transform;
		public bool destroyed { get; internal set; }
		public bool activeSelf { get; private set; } = true;
		public GameObject gameObject => this;

		public GameObject(string name) {
			this.name = name;
			transform = AddComponent<Transform>();
			Engine.objects.Add(this);
		}

		public void SetActive(bool value) {
			if (activeSelf == value) return;
			activeSelf = value;
			if (value) foreach (MonoBehaviour b in components.OfType<MonoBehaviour>().ToList()) if (b.enabled) b.Call("OnEnable");
		}

		public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
		public T[] GetComponents<T>() => components.OfType<T>().ToArray();

		public T GetComponentInChildren<T>() =>
			GetComponent<T>() ?? transform.children.Select(c => c.gameObject.GetComponentInChildren<T>()).FirstOrDefault(c => c != null);

		public T AddComponent<T>() where T : Component, new() {
			T c = new T { gameObject = this };
			components.Add(c);
			if (c is MonoBehaviour b && activeSelf) {
				b.Call("Awake");
				b.Call("OnEnable");
			}
			return c;
		}

		// Calls the method on every script of the object, private ones too.
		public void SendMessage(string methodName, object value = null) {
			foreach (MonoBehaviour b in components.OfType<MonoBehaviour>().ToList()) b.Call(methodName, value);
		}
	}

	public class Component : Object {
		public GameObject gameObject;
		public Transform transform => gameObject.transform;
		public T GetComponent<T>() => gameObject.GetComponent<T>();

		// The object itself and all below it.
		public T[] GetComponentsInChildren<T>() =>
			gameObject.GetComponents<T>().Concat(transform.children.SelectMany(c => c.GetComponentsInChildren<T>())).ToArray();
	}

	public class Behaviour : Component {
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour {
		internal bool started;

		internal void Call(string method, object value = null) {
			MethodInfo m = GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (m != null) Engine.Run(() => m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { value }));
		}

		public void StartCoroutine(IEnumerator routine) => Engine.Resume(new Engine.Routine { owner = this, body = routine });

		public void StartCoroutine(string methodName) =>
			StartCoroutine((IEnumerator)GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Invoke(this, null));
	}

	public class Transform : Component {
		Vector3 euler;
		Transform parentTransform;
		internal List<Transform> children = new List<Transform>();

		public Vector3 position { get; set; }
		public Vector3 localScale { get; set; } = new Vector3(1, 1, 1);
		public Vector3 eulerAngles {
			get => euler;
			set => euler = new Vector3(Wrap(value.x), Wrap(value.y), Wrap(value.z));
		}

		public Transform parent {
			get => parentTransform;
			set {
				parentTransform?.children.Remove(this);
				parentTransform = value;
				value?.children.Add(this);
			}
		}

		public int childCount => children.Count;
		public int GetChildCount() => childCount;
		public Transform GetChild(int index) => children[index];

		public void Rotate(Vector3 eulers) => eulerAngles = euler + eulers;

		// Turns the position about the axis through point, and the object with it.
		public void RotateAround(Vector3 point, Vector3 axis, float angle) {
			double a = angle * Math.PI / 180, cos = Math.Cos(a), sin = Math.Sin(a);
			Vector3 v = position - point;
			Vector3 cross = new Vector3(axis.y * v.z - axis.z * v.y, axis.z * v.x - axis.x * v.z, axis.x * v.y - axis.y * v.x);
			float dot = axis.x * v.x + axis.y * v.y + axis.z * v.z;
			position = point + v * (float)cos + cross * (float)sin + axis * (float)(dot * (1 - cos));
			Rotate(axis * angle);
		}

		static float Wrap(float angle) => (angle % 360 + 360) % 360;
	}

	public struct Vector3 {
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 up => new Vector3(0, 1, 0);
		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
		public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:F2}, {1:F2}, {2:F2})", x, y, z);
	}

	public static class Time {
		public static float deltaTime;
		public static float time => (float)Engine.now;
		public static int frameCount;
	}

	public static class Random {
		static System.Random random = new System.Random();
		public static float Range(float min, float max) => min + (max - min) * random.Next(0, 1000001) / 1000000f;
		public static int Range(int min, int max) => random.Next(min, max);
	}

	public static class Debug {
		public static void Log(object message) => Console.WriteLine(message);
	}

	public static class Input {
		internal static HashSet<string> pressed = new HashSet<string>();
		public static bool GetKeyDown(string name) => pressed.Contains(name);
	}

	public class Material : Object { }
	public class AudioClip : Object { }
	public class Renderer : Behaviour { public Material material; }
	public class MeshRenderer : Renderer { }
	public class Camera : Behaviour { }
	public class Collider : Component { }
	public class Collision { public GameObject gameObject; }

	// Stands in for the sound device: prints each play.
	public class AudioSource : Behaviour {
		public AudioClip clip;
		public float volume = 1;

		public void Play(ulong delay = 0) =>
			Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "sound {0}: {1} at volume {2}, delay {3} samples", gameObject.name, clip?.name ?? "-", volume, delay));
	}

	// A particle system with no particles: it plays from when it is added and on each Play, and is
	// alive until its duration has passed.
	public class ParticleSystem : Component {
		public float duration = 5;
		public bool enableEmission = true;
		double playedAt = Engine.now;

		public void Play(bool withChildren) {
			foreach (ParticleSystem ps in withChildren ? GetComponentsInChildren<ParticleSystem>() : new[] { this }) ps.playedAt = Engine.now;
		}

		public bool IsAlive(bool withChildren) =>
			(withChildren ? GetComponentsInChildren<ParticleSystem>() : new[] { this }).Any(ps => Engine.now - ps.playedAt < ps.duration);
	}

	public class WaitForSeconds {
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	[AttributeUsage(AttributeTargets.Class)]
	public class RequireComponent : Attribute {
		public RequireComponent(Type type) { }
	}

	[AttributeUsage(AttributeTargets.Method)]
	public class ContextMenu : Attribute {
		public string menuItem;
		public ContextMenu(string itemName) { menuItem = itemName; }
	}

	// The engine's part that the host drives: the scene, the frame loop and the coroutines.
	public static class Engine {
		internal class Routine {
			public MonoBehaviour owner;
			public IEnumerator body;
			public double until;
			public int frame;
		}

		public static List<GameObject> objects = new List<GameObject>();
		internal static double now;
		static List<Routine> routines = new List<Routine>();

		public static void Press(string key) => Input.pressed.Add(key);

		// One frame: Start once, Update on enabled scripts of active objects, then due coroutines.
		public static void Step(float deltaTime) {
			Time.frameCount++;
			Time.deltaTime = deltaTime;
			now += deltaTime;
			List<MonoBehaviour> scripts = objects.Where(o => !o.destroyed && o.activeSelf).SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();
			foreach (MonoBehaviour b in scripts.Where(b => b.enabled && !b.started)) {
				b.started = true;
				b.Call("Start");
			}
			foreach (MonoBehaviour b in scripts.Where(b => b.enabled && !b.gameObject.destroyed && b.gameObject.activeSelf)) b.Call("Update");
			foreach (Routine r in routines.ToList()) {
				if (r.owner.gameObject.destroyed) routines.Remove(r);
				else if (r.until > 0 ? now + 1e-6 >= r.until : Time.frameCount > r.frame) Resume(r);
			}
			Input.pressed.Clear();
		}

		// Runs the coroutine to its next yield: null waits a frame, WaitForSeconds that much time.
		internal static void Resume(Routine r) {
			routines.Remove(r);
			bool more = false;
			Run(() => more = r.body.MoveNext());
			if (!more) return;
			r.until = r.body.Current is WaitForSeconds w ? now + w.seconds : 0;
			r.frame = Time.frameCount;
			routines.Add(r);
		}

		// As the engine does, an exception in a script is printed on one line and the frame goes on.
		internal static void Run(Action action) {
			try {
				action();
			} catch (Exception e) {
				if (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
				Console.WriteLine(e.GetType().Name + ": " + e.Message);
			}
		}

		// Empties the scene and sets the time back, for tests.
		public static void Clear() {
			objects.Clear();
			routines.Clear();
			Input.pressed.Clear();
			now = 0;
			Time.frameCount = 0;
		}
	}
}
