// Stand-in for the Unity engine (not Unity): the host's side of it, scenes, the frame loop and the trigger physics.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		public const float step = 0.02f;
		internal static readonly List<GameObject> scene = new List<GameObject>();
		internal static readonly List<GameObject> dying = new List<GameObject>();
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		static HashSet<(BoxCollider, BoxCollider)> contacts = new HashSet<(BoxCollider, BoxCollider)>();
		internal static string next;
		public static string sceneName { get; private set; }

		public static void RegisterScene(string name, Action build) => scenes[name] = build;

		// Takes an object and its children out of the scene: a prefab that is only copied.
		public static GameObject Prefab(GameObject o)
		{
			foreach (var x in Tree(o)) scene.Remove(x);
			return o;
		}

		public static IEnumerable<GameObject> Active() => scene.Where(o => o.activeInHierarchy);

		public static void Run(float seconds)
		{
			for (int i = 0; i < Math.Round(seconds / step); i++) Step();
		}

		// One frame: Start for new behaviours, FixedUpdate, the physics step, Update, then the destroys.
		public static void Step()
		{
			// Unlike Unity, every frame lasts exactly 0.02 s, FixedUpdate runs once per frame, and
			// Awake, OnEnable and LateUpdate are never called.
			if (next != null) Load();
			Call("Start");
			Call("FixedUpdate");
			Physics();
			Call("Update");
			foreach (var o in dying.ToArray())
			{
				foreach (var x in Tree(o)) Kill(x);
				o.transform.SetParent(null);
			}
			dying.Clear();
			scene.RemoveAll(o => o.destroyed);
			Time.time += step;
		}

		static void Load()
		{
			scene.ForEach(Kill);
			scene.Clear();
			dying.Clear();
			contacts.Clear();
			sceneName = next;
			next = null;
			scenes[sceneName]();
		}

		static void Kill(GameObject o)
		{
			o.destroyed = true;
			o.components.ForEach(c => c.destroyed = true);
		}

		static List<GameObject> Tree(GameObject o) =>
			o.transform.children.SelectMany(c => Tree(c.gameObject)).Prepend(o).ToList();

		static void Call(string method)
		{
			foreach (var o in scene.ToArray())
				foreach (var c in o.components.ToArray())
					if (c is MonoBehaviour b && b.enabled && o.activeInHierarchy && b.started == (method != "Start"))
					{
						b.started = true;
						Invoke(b, method);
					}
		}

		static void Invoke(Component c, string method, params object[] args)
		{
			var key = (c.GetType(), method);
			if (!methods.TryGetValue(key, out var m))
				methods[key] = m = key.Item1.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			m?.Invoke(c, BindingFlags.DoNotWrapExceptions, null, args, null);
		}

		// Moves each Rigidbody by its velocity, then sends OnTriggerEnter to both sides of each box contact that begins.
		static void Physics()
		{
			// Unlike Unity, there is no gravity and no turning from angularVelocity, only box
			// colliders count, a trigger pair needs no Rigidbody, and OnTriggerStay, OnTriggerExit
			// and collision messages are never sent.
			var live = Active().ToList();
			foreach (var o in live)
			{
				var rb = o.GetComponent<Rigidbody>();
				if (rb != null) o.transform.position += rb.velocity * step;
			}
			var boxes = live.SelectMany(o => o.components.OfType<BoxCollider>()).Where(b => b.enabled).ToArray();
			var bounds = boxes.Select(b => b.Bounds()).ToArray();
			var now = new HashSet<(BoxCollider, BoxCollider)>();
			for (int i = 0; i < boxes.Length; i++)
				for (int j = i + 1; j < boxes.Length; j++)
					if ((boxes[i].isTrigger || boxes[j].isTrigger) && Overlap(bounds[i], bounds[j]))
					{
						now.Add((boxes[i], boxes[j]));
						if (contacts.Contains((boxes[i], boxes[j]))) continue;
						Send(boxes[i], boxes[j]);
						Send(boxes[j], boxes[i]);
					}
			contacts = now;
		}

		static bool Overlap((Vector3 c, Vector3 h) a, (Vector3 c, Vector3 h) b) =>
			Math.Abs(a.c.x - b.c.x) < a.h.x + b.h.x && Math.Abs(a.c.y - b.c.y) < a.h.y + b.h.y && Math.Abs(a.c.z - b.c.z) < a.h.z + b.h.z;

		static void Send(BoxCollider to, BoxCollider other)
		{
			foreach (var c in to.gameObject.components.ToArray())
				if (c is MonoBehaviour) Invoke(c, "OnTriggerEnter", other);
		}
	}
}
