// Plain stand-in for Unity's engine, not Unity: physics, camera, lightmaps, sound, particles, animator, agent, input and UI.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public enum ForceMode { Force, VelocityChange }

	public struct LayerMask {
		public int value;
		public static implicit operator int(LayerMask mask) => mask.value;
		public static implicit operator LayerMask(int value) => new LayerMask { value = value };
	}

	public struct Ray {
		public Vector3 origin, direction;
		public Ray(Vector3 origin, Vector3 direction) => (this.origin, this.direction) = (origin, direction.normalized);
	}

	public abstract class Collider : Behaviour {
		public bool isTrigger;

		internal abstract float Distance(Vector3 point);
		internal abstract bool Hit(Vector3 origin, Vector3 direction, out float distance, out Vector3 normal);

		internal bool Overlaps(Collider other) => other is SphereCollider s ? Distance(s.transform.position) <= s.radius : this is SphereCollider ? other.Overlaps(this) : Boxes((BoxCollider)this, (BoxCollider)other);
		static bool Boxes(BoxCollider a, BoxCollider b) => a.min.x <= b.max.x && b.min.x <= a.max.x && a.min.y <= b.max.y && b.min.y <= a.max.y && a.min.z <= b.max.z && b.min.z <= a.max.z;
	}

	public class BoxCollider : Collider {
		public Vector3 size = new Vector3(1, 1, 1);
		/// <summary>
		/// Boxes are axis-aligned around the transform's position with no center offset or scale,
		/// and rotation is ignored, unlike Unity's BoxCollider.
		/// </summary>
		internal Vector3 min => transform.position - size * 0.5f;
		internal Vector3 max => transform.position + size * 0.5f;

		internal override float Distance(Vector3 p){
			Vector3 low = min, high = max;
			return (p - new Vector3(Math.Clamp(p.x, low.x, high.x), Math.Clamp(p.y, low.y, high.y), Math.Clamp(p.z, low.z, high.z))).magnitude;
		}

		internal override bool Hit(Vector3 origin, Vector3 direction, out float distance, out Vector3 normal){
			Vector3 low = min, high = max;
			float far = float.MaxValue;
			distance = 0;
			normal = Vector3.zero;
			for(int i = 0; i < 3; i++){
				float a = (low[i] - origin[i]) / direction[i], b = (high[i] - origin[i]) / direction[i];
				if(Math.Min(a, b) > distance){
					distance = Math.Min(a, b);
					normal = new Vector3(i == 0 ? 1 : 0, i == 1 ? 1 : 0, i == 2 ? 1 : 0) * -Math.Sign(direction[i]);
				}
				far = Math.Min(far, Math.Max(a, b));
			}
			return distance <= far;
		}
	}

	public class SphereCollider : Collider {
		public float radius = 0.5f;

		internal override float Distance(Vector3 p) => Math.Max(0, (p - transform.position).magnitude - radius);

		internal override bool Hit(Vector3 origin, Vector3 direction, out float distance, out Vector3 normal){
			Vector3 o = origin - transform.position;
			float b = Vector3.Dot(o, direction), disc = b * b - Vector3.Dot(o, o) + radius * radius;
			distance = -b - MathF.Sqrt(Math.Max(disc, 0));
			normal = (o + direction * distance) * (1 / radius);
			return disc >= 0 && distance >= 0;
		}
	}

	public class Rigidbody : Component {
		public Vector3 velocity;
		public bool isKinematic;
		public Quaternion rotation => transform.rotation;

		/// <summary>
		/// There is no mass: ForceMode.Force adds force times Time.deltaTime (10 at 0.02 adds 0.2)
		/// rather than using the fixed step, and AddForceAtPosition ignores its position, so
		/// nothing spins, unlike Unity.
		/// </summary>
		public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force) => velocity += mode == ForceMode.Force ? force * Time.deltaTime : force;
		public void AddForce(float x, float y, float z, ForceMode mode) => AddForce(new Vector3(x, y, z), mode);
		public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode) => AddForce(force, mode);
	}

	public struct RaycastHit {
		public Collider collider;
		public Vector3 point, normal;
		public Transform transform => collider.transform;

		public Rigidbody rigidbody => Above(transform);
		static Rigidbody Above(Transform t) => t == null || t.rigidbody ? t?.rigidbody : Above(t.parent);

		public Vector2 lightmapCoord {
			get {
				BoxCollider box = (BoxCollider)collider;
				// Unity reads this from a MeshCollider's lightmap UVs; here it is the hit's place
				// across a box's x and z extent, (0.5, 0.5) at the box's centre.
				return new Vector2 { x = (point.x - box.min.x) / box.size.x, y = (point.z - box.min.z) / box.size.z };
			}
		}
	}

	public static class Physics {
		internal static HashSet<(Collider, Collider)> pairs = new HashSet<(Collider, Collider)>();
		static IEnumerable<Collider> colliders => Engine.objects.Where(o => o.active).SelectMany(o => o.components.OfType<Collider>()).Where(c => c.enabled);

		// the nearest hit on the mask's layers (by default all but 2, "Ignore Raycast"), passing over colliders that hold the origin
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance, int layerMask = ~4){
			hit = new RaycastHit();
			direction = direction.normalized;
			foreach(Collider c in colliders){
				if((layerMask & 1 << c.gameObject.layer) != 0 && c.Distance(origin) > 0 && c.Hit(origin, direction, out float distance, out Vector3 normal) && distance <= maxDistance){
					maxDistance = distance;
					hit = new RaycastHit { collider = c, point = origin + direction * distance, normal = normal };
				}
			}
			return hit.collider != null;
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance) => Raycast(origin, direction, out _, maxDistance);
		public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance, int layerMask = ~4) => Raycast(ray.origin, ray.direction, out hit, maxDistance, layerMask);

		/// <summary>
		/// Much less than Unity: bodies only fall and land on box tops they have just sunk into,
		/// never push against walls or each other, never rotate, and no OnCollision messages are
		/// sent.
		/// </summary>
		internal static void Step(){
			List<Collider> all = colliders.ToList();
			foreach(Rigidbody body in all.Select(c => c.rigidbody).Where(b => b && !b.isKinematic).Distinct()){
				BoxCollider box = body.GetComponent<BoxCollider>();
				float bottom = box.min.y;
				body.velocity.y -= 9.81f * Time.fixedDeltaTime;
				body.transform.position += body.velocity * Time.fixedDeltaTime;
				foreach(BoxCollider ground in all.OfType<BoxCollider>()){
					Vector3 low = ground.min, high = ground.max, p = body.transform.position;
					if(!ground.isTrigger && ground.transform.root != body.transform.root && p.x >= low.x && p.x <= high.x && p.z >= low.z && p.z <= high.z && high.y <= bottom + 0.001f && high.y >= box.min.y){
						body.transform.position += new Vector3(0, high.y - box.min.y, 0);
						body.velocity.y = 0;
					}
				}
			}
			HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
			for(int i = 0; i < all.Count; i++){
				for(int j = i + 1; j < all.Count; j++){
					// Unity needs a Rigidbody on one side for trigger messages; here any two
					// colliders under different roots pair, and OnTriggerStay is never sent.
					if((all[i].isTrigger || all[j].isTrigger) && all[i].transform.root != all[j].transform.root && all[i].Overlaps(all[j])){
						now.Add((all[i], all[j]));
					}
				}
			}
			foreach((Collider a, Collider b) in now.Except(pairs).Concat(pairs.Except(now)).ToList()){
				string message = now.Contains((a, b)) ? "OnTriggerEnter" : "OnTriggerExit";
				a.gameObject.SendMessage(message, b);
				b.gameObject.SendMessage(message, a);
			}
			pairs = now;
		}
	}

	public class Camera : Behaviour {
		public static Camera main;

		/// <summary>
		/// The last camera to wake becomes main, with no check of the MainCamera tag or of being
		/// enabled, unlike Unity.
		/// </summary>
		void Awake() => main = this;

		// a 60 degree view on a 16:9 screen
		public Ray ViewportPointToRay(Vector3 point){
			float height = 2 * MathF.Tan(30 * Mathf.Deg2Rad);
			return new Ray(transform.position, transform.rotation * new Vector3((point.x - 0.5f) * height * 16 / 9, (point.y - 0.5f) * height, 1));
		}
	}

	public class Renderer : Component {
		public Material[] sharedMaterials;
		public int lightmapIndex = 255;
	}

	public class Material : Object { }

	public class Light : Behaviour { }

	public class Texture2D : Object {
		public int width, height;
		public Color[] pixels;

		public Color GetPixelBilinear(float u, float v){
			// Coordinates are always clamped to the edge pixels, whatever wrap mode Unity would
			// apply.
			float x = Math.Clamp(u * width - 0.5f, 0, width - 1), y = Math.Clamp(v * height - 0.5f, 0, height - 1);
			int x0 = (int)x, y0 = (int)y, x1 = Math.Min(x0 + 1, width - 1), y1 = Math.Min(y0 + 1, height - 1);
			return Color.Lerp(Color.Lerp(pixels[y0 * width + x0], pixels[y0 * width + x1], x - x0), Color.Lerp(pixels[y1 * width + x0], pixels[y1 * width + x1], x - x0), y - y0);
		}
	}

	public class LightmapData {
		public Texture2D lightmapFar;
	}

	public static class LightmapSettings {
		public static LightmapData[] lightmaps;
	}

	public class AudioClip : Object { }

	// the speakers' stand-in: a played clip is printed
	public class AudioSource : Behaviour {
		public AudioClip clip;
		public float volume = 1;

		public void PlayOneShot(AudioClip clip) => Engine.Print("sound " + clip.name + " from " + gameObject.name);
		public void Play() => PlayOneShot(clip);
	}

	// no simulation: it prints what it emits and hands on the collisions that the host gives it
	public class ParticleSystem : Component {
		public struct CollisionEvent { public Vector3 velocity; }

		public Dictionary<GameObject, CollisionEvent[]> collisions = new Dictionary<GameObject, CollisionEvent[]>();
		public int safeCollisionEventSize => collisions.Values.Select(e => e.Length).DefaultIfEmpty().Max();

		public int GetCollisionEvents(GameObject other, CollisionEvent[] events){
			CollisionEvent[] given = collisions.GetValueOrDefault(other, new CollisionEvent[0]);
			given.CopyTo(events, 0);
			return given.Length;
		}

		public void Emit(int count) => Engine.Print("particles " + count + " from " + gameObject.name);
		public void Play() => Engine.Print("particles start from " + gameObject.name);
		public void Stop() => Engine.Print("particles stop from " + gameObject.name);
	}

	// plays the level's clips: one starts on its trigger or while its float is over 0.1, and sends its events at their times
	public class Animator : Behaviour {
		public Dictionary<string, float> floats = new Dictionary<string, float>();
		public HashSet<string> triggers = new HashSet<string>();
		public Dictionary<string, (float time, string method)[]> clips = new Dictionary<string, (float, string)[]>();
		string playing;
		float time;

		public void SetFloat(string name, float value) => floats[name] = value;
		public void SetTrigger(string name) => triggers.Add(name);

		void Update(){
			if(playing == null){
				playing = clips.Keys.FirstOrDefault(k => triggers.Remove(k) || floats.GetValueOrDefault(k) > 0.1f);
				time = 0;
				if(playing == null){
					return;
				}
			}
			float from = time;
			time += Time.deltaTime;
			(float time, string method)[] events = clips[playing];
			foreach((float at, string method) in events){
				if(at >= from && at < time){
					gameObject.SendMessage(method);
				}
			}
			if(time >= events[events.Length - 1].time){
				playing = null;
			}
		}
	}

	// goes straight to its destination, keeping its height and facing its way
	public class NavMeshAgent : Behaviour {
		public float speed;
		public Vector3 velocity, destination;

		public float remainingDistance => Flat(destination - transform.position).magnitude;

		static Vector3 Flat(Vector3 v) => new Vector3(v.x, 0, v.z);

		public void SetDestination(Vector3 target) => destination = target;

		void Update(){
			Vector3 way = Flat(destination - transform.position);
			velocity = way.normalized * speed;
			if(velocity.magnitude > 0){
				transform.rotation = Quaternion.LookRotation(way);
				transform.position += way.normalized * Math.Min(speed * Time.deltaTime, way.magnitude);
			}
		}
	}

	public enum KeyCode { Space, LeftShift, LeftControl, E, R, Escape }

	// set by the host each frame
	public static class Input {
		public static HashSet<string> held = new HashSet<string>(), pressed = new HashSet<string>();
		public static Dictionary<string, float> axes = new Dictionary<string, float>();

		public static bool GetKey(KeyCode key) => held.Contains(key.ToString());
		public static bool GetKeyDown(KeyCode key) => pressed.Contains(key.ToString());
		public static bool GetMouseButtonDown(int button) => pressed.Contains("Mouse" + button);
		/// <summary>
		/// Axis values come back exactly as set, without the smoothing that Unity's input settings
		/// apply to keyboard axes.
		/// </summary>
		public static float GetAxis(string name) => axes.GetValueOrDefault(name);
	}

	public static class Screen {
		public static bool lockCursor;
	}

	public static class Debug {
		public static void Log(object message) => Engine.Print(message);
		public static void DrawRay(Vector3 start, Vector3 direction, Color color){ }
	}

	public static class Gizmos {
		public static Color color;
		public static void DrawLine(Vector3 from, Vector3 to){ }
	}
}

namespace UnityEngine.UI {
	public class Text : Behaviour {
		public string text = "";
	}

	public class Image : Behaviour {
		public Color color = Color.white;
	}
}
