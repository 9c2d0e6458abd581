// Stand-in for the Unity 4 engine (UnityEngine): only the members the game's scripts call, and
// Host, the part a player program plays. It draws nothing and has no physics but box triggers
// and SimpleMove; frames of game time run the behaviours in Unity's order, with invokes,
// coroutines, clips with events, orthographic cameras, and sounds and logs printed on the console.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class ExecuteInEditMode : Attribute { }
	public class RequireComponent : Attribute { public RequireComponent(Type type) { } }
	public class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public record struct Vector2(float x, float y);
	public record struct Rect(float x, float y, float width, float height);

	public record struct Vector3(float x, float y, float z)
	{
		public Vector3(float x, float y) : this(x, y, 0) { }
		public static Vector3 zero => default;
		public static Vector3 one => new Vector3(1, 1, 1);
		public static Vector3 down => new Vector3(0, -1, 0);
		public float magnitude => (float)Math.Sqrt(x * x + y * y + z * z);
		public Vector3 normalized => magnitude > 1e-5f ? this / magnitude : zero;
		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
		public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);
		public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;
		public static Vector3 Cross(Vector3 a, Vector3 b) => new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
		public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta)
		{
			Vector3 d = target - current;
			return d.magnitude <= maxDistanceDelta ? target : current + d.normalized * maxDistanceDelta;
		}
		public override string ToString() => $"({x:0.0}, {y:0.0}, {z:0.0})";
	}

	public static class Time
	{
		/// <summary>
		/// Game time advances a fixed 0.02 s per Step here, and FixedUpdate runs once per Step. In
		/// Unity, deltaTime follows real frame length, and FixedUpdate may run zero or several
		/// times a frame.
		/// </summary>
		public static float time, deltaTime = 0.02f, fixedDeltaTime = 0.02f;
	}

	public static class Screen
	{
		public static int width = 1000, height = 500;
	}

	public static class Random
	{
		static readonly System.Random random = new System.Random();
		public static int Range(int min, int max) => random.Next(min, max);
		public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);
	}

	public static class Debug
	{
		public static void Log(object message) => Console.WriteLine(message);
		public static void LogError(object message) => Console.WriteLine("Error: " + message);
	}

	public static class Application
	{
		public static void LoadLevel(string name)
		{
			if (!Host.Levels.TryGetValue(name, out Action build)) {
				Debug.LogError("Level '" + name + "' couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			foreach (GameObject g in Host.objects.ToList())
				if (!g.keep && g.transform.parent is null) Object.Destroy(g);
			build();
		}
	}

	/// <summary>
	/// The host's part: the levels a program registers for LoadLevel, and one frame of game time.
	/// </summary>
	public static class Host
	{
		public static readonly Dictionary<string, Action> Levels = new Dictionary<string, Action>();
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Invocation> invokes = new List<Invocation>();
		internal static readonly List<(MonoBehaviour owner, IEnumerator routine)> coroutines = new List<(MonoBehaviour, IEnumerator)>();
		static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

		internal class Invocation
		{
			public MonoBehaviour target;
			public string method;
			public float at, rate;
		}

		public static void Step()
		{
			Time.time += Time.deltaTime;
			foreach (Behaviour b in Live().Where(b => !b.started)) {
				b.started = true;
				Call(b, "Start");
			}
			foreach (Behaviour b in Live()) Call(b, "FixedUpdate");
			Triggers();
			foreach (Invocation i in invokes.Where(i => i.at <= Time.time).OrderBy(i => i.at).ToList()) {
				if (!invokes.Contains(i)) continue;
				if (i.rate < 0 || i.target.destroyed) invokes.Remove(i); else i.at += i.rate;
				Call(i.target, i.method);
			}
			foreach (Behaviour b in Live()) Call(b, "Update");
			foreach (var c in coroutines.ToList())
				if (c.owner.destroyed || !c.routine.MoveNext()) coroutines.Remove(c);
			foreach (Behaviour b in Live()) Call(b, "LateUpdate");
		}

		static List<Behaviour> Live() => objects.Where(g => g.activeInHierarchy)
			.SelectMany(g => g.components).OfType<Behaviour>().Where(b => b.enabled).ToList();

		/// <summary>
		/// Calls a message method by name, private ones too; false when the component has none.
		/// </summary>
		internal static bool Call(Component c, string name, object arg = null)
		{
			if (c.destroyed) return false;
			if (!methods.TryGetValue((c.GetType(), name), out MethodInfo m)) {
				for (Type t = c.GetType(); m == null && t != null; t = t.BaseType)
					m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
				methods[(c.GetType(), name)] = m;
			}
			try {
				m?.Invoke(c, m.GetParameters().Length == 0 ? null : new[] { arg });
			} catch (TargetInvocationException e) {
				Debug.LogError(e.InnerException);
			}
			return m != null;
		}

		/// <summary>
		/// Each overlapping trigger/non-trigger pair on two objects tells both objects: exits first,
		/// then enters and stays.
		/// </summary>
		static void Triggers()
		{
			List<Collider> cols = objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<Collider>().ToList();
			var now = new List<(Collider, Collider)>();
			for (int i = 0; i < cols.Count; i++)
				for (int j = i + 1; j < cols.Count; j++)
					if (cols[i].isTrigger != cols[j].isTrigger && cols[i].gameObject != cols[j].gameObject && cols[i].Overlaps(cols[j]))
						now.Add((cols[i], cols[j]));
			foreach (var (a, b) in touching)
				if (!now.Contains((a, b)) && !a.destroyed && !b.destroyed) Touch(a, b, "OnTriggerExit");
			foreach (var (a, b) in now) Touch(a, b, touching.Contains((a, b)) ? "OnTriggerStay" : "OnTriggerEnter");
			touching = now.ToHashSet();
		}

		static void Touch(Collider a, Collider b, string message)
		{
			foreach (Component c in a.gameObject.components.ToList()) Call(c, message, b);
			foreach (Component c in b.gameObject.components.ToList()) Call(c, message, a);
		}
	}

	public class Object
	{
		string objectName;
		internal bool destroyed, keep;

		public virtual string name { get => objectName; set => objectName = value; }

		/// <summary>
		/// A destroyed object compares equal to null; a GameObject takes its components and
		/// children with it.
		/// </summary>
		public static void Destroy(Object obj)
		{
			if (obj is null || obj.destroyed) return;
			// Destruction takes effect at once here, whereas Unity delays it until after the
			// current Update loop.
			obj.destroyed = true;
			if (obj is Component c) {
				c.gameObject.components.Remove(c);
			} else if (obj is GameObject g) {
				Host.objects.Remove(g);
				foreach (GameObject child in Host.objects.Where(o => ReferenceEquals(o.transform.parent, g.transform)).ToList()) Destroy(child);
				foreach (Component part in g.components) part.destroyed = true;
			}
		}

		public static void DontDestroyOnLoad(Object target) => ((target as Component)?.gameObject ?? (GameObject)target).keep = true;

		public static T[] FindObjectsOfType<T>() where T : Component =>
			Host.objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<T>().ToArray();

		public static T FindObjectOfType<T>() where T : Component => FindObjectsOfType<T>().FirstOrDefault();

		public static bool operator ==(Object a, Object b)
		{
			bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
			return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) => !(a == b);
		public override bool Equals(object other) => base.Equals(other);
		public override int GetHashCode() => base.GetHashCode();
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		bool active = true;
		public int layer;
		public string tag = "Untagged";
		public Transform transform { get; }

		public GameObject(string name)
		{
			this.name = name;
			transform = AddComponent<Transform>();
			Host.objects.Add(this);
		}

		public bool activeSelf => active;
		public bool activeInHierarchy => active && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);
		/// <summary>
		/// Sends no OnEnable or OnDisable, unlike Unity.
		/// </summary>
		public void SetActive(bool value) => active = value;

		public T AddComponent<T>() where T : Component, new()
		{
			T c = new T { gameObject = this };
			components.Add(c);
			Host.Call(c, "Awake");
			return c;
		}

		public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault();
		public T[] GetComponents<T>() where T : Component => components.OfType<T>().ToArray();
		public Animation animation => GetComponent<Animation>();
		public ParticleSystem particleSystem => GetComponent<ParticleSystem>();
		public Camera camera => GetComponent<Camera>();

		public static GameObject Find(string name) => Host.objects.FirstOrDefault(g => g.name == name && g.activeInHierarchy);

		/// <summary>
		/// Calls the method on every component of this object that has it.
		/// </summary>
		public void SendMessage(string methodName, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			bool received = false;
			foreach (Component c in components.ToList()) received |= Host.Call(c, methodName);
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public override string name { get => gameObject.name; set => gameObject.name = value; }
		public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
		public T[] GetComponents<T>() where T : Component => gameObject.GetComponents<T>();
		public AudioSource audio => GetComponent<AudioSource>();
		public Animation animation => GetComponent<Animation>();
		public ParticleSystem particleSystem => GetComponent<ParticleSystem>();
		public Renderer renderer => GetComponent<Renderer>();
		public Camera camera => GetComponent<Camera>();
	}

	public class Transform : Component
	{
		public Vector3 position;
		public Vector3 localScale = Vector3.one;
		public Transform parent;

		// Nothing is drawn, so which way an object faces changes nothing.
		public void LookAt(Vector3 worldPosition) { }
	}

	public class Behaviour : Component
	{
		internal bool started;
		/// <summary>
		/// Setting this sends no OnEnable or OnDisable, unlike Unity.
		/// </summary>
		public bool enabled { get; set; } = true;
	}

	public class MonoBehaviour : Behaviour
	{
		public void Invoke(string methodName, float time) => InvokeRepeating(methodName, time, -1);

		public void InvokeRepeating(string methodName, float time, float repeatRate) =>
			Host.invokes.Add(new Host.Invocation { target = this, method = methodName, at = Time.time + time, rate = repeatRate });

		public void CancelInvoke(string methodName) => Host.invokes.RemoveAll(i => i.target == this && i.method == methodName);

		/// <summary>
		/// Runs the routine up to its first yield now, then one step a frame after Update.
		/// </summary>
		public void StartCoroutine(IEnumerator routine)
		{
			// Yielded values are ignored: each routine advances one step a frame, so a yielded
			// wait does not delay as it does in Unity. Routines stop only when their owner is
			// destroyed, not when its object is deactivated as in Unity.
			if (routine.MoveNext()) Host.coroutines.Add((this, routine));
		}
	}

	public class Collider : Component
	{
		public bool isTrigger;
		public Vector3 size = Vector3.one;

		internal bool Overlaps(Collider other)
		{
			// Axis-aligned boxes that ignore localScale, whereas Unity scales a box collider with
			// its transform.
			Vector3 d = transform.position - other.transform.position, reach = (size + other.size) / 2;
			return Math.Abs(d.x) < reach.x && Math.Abs(d.y) < reach.y && Math.Abs(d.z) < reach.z;
		}
	}

	public class CharacterController : Collider
	{
		/// <summary>
		/// Moves without gravity or collision, whereas Unity's SimpleMove applies gravity and stops
		/// at colliders.
		/// </summary>
		public void SimpleMove(Vector3 speed) => transform.position += new Vector3(speed.x, 0, speed.z) * Time.deltaTime;
	}

	public class Camera : Behaviour
	{
		public Rect rect = new Rect(0, 0, 1, 1);
		public float orthographicSize = 5;
		public int cullingMask = -1;

		public static Camera main => Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.gameObject.tag == "MainCamera");

		// Half the width and height of the orthographic view, in world units.
		Vector2 Half => new Vector2(orthographicSize * rect.width * Screen.width / (rect.height * Screen.height), orthographicSize);

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			// Always orthographic, unlike a Unity camera, which is perspective unless set
			// otherwise.
			Vector3 d = position - transform.position;
			return new Vector3((rect.x + (0.5f + d.x / Half.x / 2) * rect.width) * Screen.width,
				(rect.y + (0.5f + d.y / Half.y / 2) * rect.height) * Screen.height, d.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 position) => transform.position + new Vector3(
			((position.x / Screen.width - rect.x) / rect.width - 0.5f) * 2 * Half.x,
			((position.y / Screen.height - rect.y) / rect.height - 0.5f) * 2 * Half.y, position.z);
	}

	public class AudioClip : Object
	{
		public AudioClip(string name) { this.name = name; }
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float pitch = 1;
		public void Play() => PlayOneShot(clip);
		public void PlayOneShot(AudioClip sound) => Console.WriteLine("♪ " + name + ": " + sound?.name);
	}

	/// <summary>
	/// Named clips with a length and events; a playing clip sends each event's message to its
	/// object when the event's time is reached.
	/// </summary>
	public class Animation : Behaviour
	{
		readonly Dictionary<string, (float length, (float time, string function)[] events)> clips =
			new Dictionary<string, (float, (float, string)[])>();
		readonly Queue<string> queued = new Queue<string>();
		string current, first;
		float playTime;
		int nextEvent;

		public void AddClip(string clipName, float length, params (float time, string function)[] events)
		{
			clips[clipName] = (length, events.OrderBy(e => e.time).ToArray());
			first ??= clipName;
		}

		public bool isPlaying => current != null;
		public bool IsPlaying(string clipName) => current == clipName;
		public void Play() => Play(first);

		/// <summary>
		/// Stops the others; a clip already playing goes on without rewinding.
		/// </summary>
		public void Play(string clipName)
		{
			queued.Clear();
			if (current != clipName && clipName != null && clips.ContainsKey(clipName)) Begin(clipName);
		}

		public void PlayQueued(string clipName)
		{
			if (current == null) Play(clipName); else queued.Enqueue(clipName);
		}

		public void Stop()
		{
			queued.Clear();
			current = null;
		}

		void Begin(string clipName)
		{
			current = clipName;
			playTime = 0;
			nextEvent = 0;
		}

		void Update()
		{
			if (current == null) return;
			string playing = current;
			var clip = clips[playing];
			playTime += Time.deltaTime;
			while (current == playing && nextEvent < clip.events.Length && clip.events[nextEvent].time <= playTime)
				gameObject.SendMessage(clip.events[nextEvent++].function, SendMessageOptions.DontRequireReceiver);
			if (current == playing && playTime >= clip.length) {
				current = null;
				if (queued.Count > 0) Begin(queued.Dequeue());
			}
		}
	}

	public class ParticleSystem : Component
	{
		public float emissionRate;
		public bool isPlaying;
		/// <summary>
		/// Only records a flag; no particles are emitted.
		/// </summary>
		public void Play() => isPlaying = true;
		public void Stop() => isPlaying = false;
	}

	public class Material : Object
	{
		readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>(), scales = new Dictionary<string, Vector2>();
		public void SetTextureOffset(string propertyName, Vector2 offset) => offsets[propertyName] = offset;
		public Vector2 GetTextureOffset(string propertyName) => offsets.GetValueOrDefault(propertyName);
		public void SetTextureScale(string propertyName, Vector2 scale) => scales[propertyName] = scale;
		public Vector2 GetTextureScale(string propertyName) => scales.GetValueOrDefault(propertyName, new Vector2(1, 1));
	}

	public class Renderer : Component
	{
		public Material material = new Material();
	}

	public class TextAsset : Object
	{
		public TextAsset(string text) { this.text = text; }
		public string text { get; }
	}
}
