// Plain stand-in for Unity's engine, not Unity: objects, components, coroutines, the frame loop and the maths that src/ uses.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public class Object {
		public string name;
		internal bool destroyed;

		public static implicit operator bool(Object o) => o != null && !o.destroyed;

		/// <summary>
		/// Unlike Unity, only a GameObject can be copied, and without its children: each of its own
		/// components is a shallow MemberwiseClone, so a clone's references to the source's
		/// components still point at the source instead of being remapped.
		/// </summary>
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation){
			GameObject source = (GameObject)original, copy = new GameObject(source.name + "(Clone)");
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			foreach(Component c in source.components.Skip(1)){
				copy.Add((Component)c.MemberwiseClone());
			}
			return copy;
		}

		public static void Destroy(Object o) => Engine.destroying.Add(o);
	}

	public class GameObject : Object {
		public string tag = "Untagged";
		public int layer;
		public bool activeSelf = true;
		public Transform transform = new Transform();
		internal List<Component> components = new List<Component>();

		public GameObject(string name){
			this.name = name;
			Add(transform);
			Engine.objects.Add(this);
		}

		internal bool active => activeSelf && (transform.parent == null || transform.parent.gameObject.active);
		public Rigidbody rigidbody => GetComponent<Rigidbody>();
		/// <summary>
		/// Only the flag changes: no OnEnable or OnDisable is sent, and a component added while its
		/// object was inactive never gets its Awake later, unlike Unity.
		/// </summary>
		public void SetActive(bool value) => activeSelf = value;
		public T AddComponent<T>() where T : Component, new() => (T)Add(new T());
		public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

		internal Component Add(Component c){
			c.gameObject = this;
			components.Add(c);
			if(active){
				Engine.Call(c, "Awake");
			}
			return c;
		}

		/// <summary>
		/// A message that no component has is dropped silently, where Unity's default reports a
		/// missing receiver.
		/// </summary>
		public void SendMessage(string method, object value = null){
			foreach(Component c in components.ToArray()){
				Engine.Call(c, method, value);
			}
		}
	}

	public class Component : Object {
		public GameObject gameObject;
		public Transform transform => gameObject.transform;
		public Collider collider => GetComponent<Collider>();
		public Rigidbody rigidbody => GetComponent<Rigidbody>();
		public AudioSource audio => GetComponent<AudioSource>();
		public Renderer renderer => GetComponent<Renderer>();
		public ParticleSystem particleSystem => GetComponent<ParticleSystem>();
		public bool CompareTag(string tag) => gameObject.tag == tag;
		public T GetComponent<T>() => gameObject.GetComponent<T>();
		/// <summary>
		/// Inactive children count here, while Unity's GetComponentsInChildren skips them by
		/// default.
		/// </summary>
		public T[] GetComponentsInChildren<T>() => Tree(transform).SelectMany(t => t.gameObject.components.OfType<T>()).ToArray();
		static IEnumerable<Transform> Tree(Transform t) => t.children.SelectMany(Tree).Prepend(t);
		public void SendMessage(string method) => gameObject.SendMessage(method);
	}

	public class Behaviour : Component {
		public bool enabled = true;
		internal bool started;
	}

	public class MonoBehaviour : Behaviour {
		// each running coroutine with the frame at which it goes on
		internal Dictionary<IEnumerator, int> routines = new Dictionary<IEnumerator, int>();

		public void StartCoroutine(IEnumerator routine){
			routines[routine] = 0;
			Resume(routine);
		}

		public void StartCoroutine(string method, object value = null) => StartCoroutine((IEnumerator)Engine.Call(this, method, value));
		public void StopAllCoroutines() => routines.Clear();

		internal void Resume(IEnumerator routine){
			if(routines.ContainsKey(routine) && !routine.MoveNext()){
				routines.Remove(routine);
			}
			else if(routines.ContainsKey(routine)){
				float wait = routine.Current is WaitForSeconds w ? w.seconds : 0;
				// Waits are whole frames at the set Time.deltaTime, not elapsed time:
				// WaitForSeconds(3) at 0.02 gives ceil(150 - 0.01) = 150 frames, and any other
				// yielded value waits one frame.
				routines[routine] = Engine.frame + Math.Max(1, (int)Math.Ceiling(wait / Time.deltaTime - 0.01f));
			}
		}
	}

	public class WaitForSeconds {
		internal float seconds;

		public WaitForSeconds(float seconds) => this.seconds = seconds;
	}

	public class Transform : Component {
		Transform up;
		internal List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;

		// as in Unity, a new parent keeps the world position and rotation
		public Transform parent {
			get => up;
			set {
				Vector3 p = position;
				Quaternion r = rotation;
				up?.children.Remove(this);
				up = value;
				up?.children.Add(this);
				position = p;
				rotation = r;
			}
		}

		public Transform root => up == null ? this : up.root;

		public Vector3 position {
			get => up == null ? localPosition : up.position + up.rotation * localPosition;
			set => localPosition = up == null ? value : Quaternion.Inverse(up.rotation) * (value - up.position);
		}

		public Quaternion rotation {
			get => up == null ? localRotation : up.rotation * localRotation;
			set => localRotation = up == null ? value : Quaternion.Inverse(up.rotation) * value;
		}

		public Vector3 localEulerAngles => localRotation.eulerAngles;
		public Vector3 forward => rotation * Vector3.forward;
		public Vector3 TransformDirection(Vector3 direction) => rotation * direction;
	}

	public static class Application {
		public static string loadedLevelName;

		public static void LoadLevel(string name) => Engine.next = name;
	}

	// What Unity does around the scripts: the levels of the build, the frame loop and the output.
	public static class Engine {
		public static List<GameObject> objects = new List<GameObject>();
		public static Dictionary<string, Action> levels = new Dictionary<string, Action>();
		public static List<string> output = new List<string>();
		internal static List<Object> destroying = new List<Object>();
		internal static string next;
		internal static int frame;
		static float physics;

		public static void Print(object line){
			output.Add(line.ToString());
			Console.WriteLine(line);
		}

		// calls a script's method by name, private ones included, as Unity does
		internal static object Call(Component c, string method, object value = null){
			MethodInfo m = c.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			return m?.Invoke(c, m.GetParameters().Length == 0 ? null : new[]{ value });
		}

		public static void Load(string level){
			// Old objects are dropped without being flagged destroyed, so a reference kept from
			// the last level still tests true, unlike Unity, where they compare equal to null.
			objects.Clear();
			Physics.pairs.Clear();
			next = null;
			Application.loadedLevelName = level;
			levels[level]();
		}

		static List<Behaviour> Running() => objects.Where(o => o.active).SelectMany(o => o.components).OfType<Behaviour>().ToList();

		static void Each(string method){
			foreach(Behaviour b in Running()){
				if(b.started && b.enabled && b.gameObject.active){
					Call(b, method);
				}
			}
		}

		public static void Frame(){
			frame++;
			foreach(Behaviour b in Running().Where(b => !b.started && b.enabled)){
				b.started = true;
				Call(b, "Start");
			}
			for(physics += Time.deltaTime; physics > 0; physics -= Time.fixedDeltaTime){
				Each("FixedUpdate");
				Physics.Step();
			}
			Each("Update");
			foreach(MonoBehaviour m in Running().OfType<MonoBehaviour>()){
				foreach(IEnumerator routine in m.routines.Where(r => r.Value <= frame).Select(r => r.Key).ToList()){
					m.Resume(routine);
				}
			}
			Each("LateUpdate");
			foreach(Object o in destroying){
				o.destroyed = true;
				(o as Component)?.gameObject.components.Remove((Component)o);
				objects.Remove(o as GameObject);
			}
			destroying.Clear();
			if(next != null){
				Load(next);
			}
		}
	}

	public struct Vector3 {
		public float x, y, z;

		public Vector3(float x, float y, float z) => (this.x, this.y, this.z) = (x, y, z);

		public static Vector3 zero => new Vector3(0, 0, 0);
		public static Vector3 down => new Vector3(0, -1, 0);
		public static Vector3 forward => new Vector3(0, 0, 1);
		public float magnitude => MathF.Sqrt(Dot(this, this));
		public Vector3 normalized => magnitude > 1e-5f ? this * (1 / magnitude) : zero;
		internal float this[int i] => i == 0 ? x : i == 1 ? y : z;

		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => a + -b;
		public static Vector3 operator -(Vector3 a) => a * -1;
		public static Vector3 operator *(Vector3 a, float f) => new Vector3(a.x * f, a.y * f, a.z * f);
		internal static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;
		public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;
		public static float Angle(Vector3 a, Vector3 b) => MathF.Acos(Math.Clamp(Dot(a.normalized, b.normalized), -1, 1)) * Mathf.Rad2Deg;
		public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * Math.Clamp(t, 0, 1);
		public override string ToString() => $"({x:F1}, {y:F1}, {z:F1})";
	}

	public struct Vector2 {
		public float x, y;
	}

	public struct Quaternion {
		public float x, y, z, w;

		public Quaternion(float x, float y, float z, float w) => (this.x, this.y, this.z, this.w) = (x, y, z, w);

		public static Quaternion identity => new Quaternion(0, 0, 0, 1);

		// Unity's order: z, then x, then y
		public static Quaternion Euler(Vector3 e) => Axis(0, 1, 0, e.y) * Axis(1, 0, 0, e.x) * Axis(0, 0, 1, e.z);

		static Quaternion Axis(float x, float y, float z, float degrees){
			float half = degrees * Mathf.Deg2Rad / 2, s = MathF.Sin(half);
			return new Quaternion(x * s, y * s, z * s, MathF.Cos(half));
		}

		public static Quaternion LookRotation(Vector3 forward){
			Vector3 f = forward.normalized;
			return Euler(new Vector3(-MathF.Asin(f.y), MathF.Atan2(f.x, f.z), 0) * Mathf.Rad2Deg);
		}

		internal static Quaternion Inverse(Quaternion q) => new Quaternion(-q.x, -q.y, -q.z, q.w);

		public Vector3 eulerAngles {
			get {
				Vector3 e = new Vector3(MathF.Asin(Math.Clamp(2 * (w * x - y * z), -1, 1)), MathF.Atan2(2 * (x * z + w * y), 1 - 2 * (x * x + y * y)), MathF.Atan2(2 * (x * y + w * z), 1 - 2 * (x * x + z * z))) * Mathf.Rad2Deg;
				return new Vector3((e.x + 360) % 360, (e.y + 360) % 360, (e.z + 360) % 360);
			}
		}

		public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
			a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
			a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
			a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
			a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

		public static Vector3 operator *(Quaternion q, Vector3 v){
			Quaternion r = q * new Quaternion(v.x, v.y, v.z, 0) * Inverse(q);
			return new Vector3(r.x, r.y, r.z);
		}
	}

	public struct Color {
		public float r, g, b, a;

		public Color(float r, float g, float b, float a = 1) => (this.r, this.g, this.b, this.a) = (r, g, b, a);

		public static Color black => new Color(0, 0, 0);
		public static Color white => new Color(1, 1, 1);
		public static Color red => new Color(1, 0, 0);
		public static Color blue => new Color(0, 0, 1);

		public static Color Lerp(Color from, Color to, float t) => new Color(Mathf.Lerp(from.r, to.r, t), Mathf.Lerp(from.g, to.g, t), Mathf.Lerp(from.b, to.b, t), Mathf.Lerp(from.a, to.a, t));
	}

	public static class Mathf {
		internal const float Deg2Rad = MathF.PI / 180, Rad2Deg = 180 / MathF.PI;

		public static float Lerp(float a, float b, float t) => a + (b - a) * Math.Clamp(t, 0, 1);
	}

	public static class Random {
		static System.Random random = new System.Random();

		public static int Range(int min, int max) => random.Next(min, max);
		public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);
	}

	public static class Time {
		/// <summary>
		/// Nothing here scales by timeScale, and deltaTime is a fixed setting, where Unity measures
		/// deltaTime and scales it.
		/// </summary>
		public static float deltaTime = 0.02f, fixedDeltaTime = 0.02f, timeScale = 1;
	}

	public class RangeAttribute : Attribute {
		public RangeAttribute(float min, float max){ }
	}
}
