// Stand-in for the Unity engine (not Unity): value types, physics, rendering and utility members that the game's scripts call.
using System;
using System.Collections.Generic;
using System.Text.Json;

namespace UnityEngine
{
	public struct Vector3
	{
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 zero => new Vector3(0, 0, 0);
		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
		public static Vector3 Scale(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
		public override string ToString() => FormattableString.Invariant($"({x:F1}, {y:F1}, {z:F1})");
	}

	public struct Vector2
	{
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
	}

	// Holds the angles only: the stand-in does no rotation maths.
	public struct Quaternion
	{
		public Vector3 eulerAngles;
		public static Quaternion Euler(float x, float y, float z) => new Quaternion { eulerAngles = new Vector3(x, y, z) };
		public static Quaternion Euler(Vector3 euler) => new Quaternion { eulerAngles = euler };
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public Vector3 angularVelocity;
	}

	public class Collider : Behaviour
	{
		public bool isTrigger;
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = new Vector3(1, 1, 1);

		// The world box: its center and half size, the object's scale applied.
		internal (Vector3, Vector3) Bounds()
		{
			Vector3 s = transform.lossyScale, h = Vector3.Scale(s, size) * 0.5f;
			return (transform.position + Vector3.Scale(s, center), new Vector3(Math.Abs(h.x), Math.Abs(h.y), Math.Abs(h.z)));
		}
	}

	public class MeshRenderer : Behaviour { }
	public class AudioSource : Behaviour { }
	public class RuntimeAnimatorController : Object { }

	public class Animator : Behaviour
	{
		public RuntimeAnimatorController runtimeAnimatorController;
	}

	public class Material : Object
	{
		readonly Dictionary<string, float> floats = new Dictionary<string, float>();
		public void SetFloat(string name, float value) => floats[name] = value;
		public float GetFloat(string name) => floats.TryGetValue(name, out var v) ? v : 0;
	}

	public static class RenderSettings
	{
		public static Material skybox;
	}

	public class Camera : Behaviour
	{
		public static Camera main => GameObject.FindWithTag("MainCamera")?.GetComponent<Camera>();
	}

	public static class Time
	{
		public static float deltaTime => Engine.step;
		public static float time { get; internal set; }
	}

	public static class Random
	{
		static System.Random rng = new System.Random();
		public static void InitState(int seed) => rng = new System.Random(seed);
		public static float value => (float)rng.NextDouble();
		public static int Range(int minInclusive, int maxExclusive) => rng.Next(minInclusive, maxExclusive);
	}

	public static class Mathf
	{
		public static float Sqrt(float f) => MathF.Sqrt(f);
		public static float Sign(float f) => f >= 0 ? 1 : -1;
	}

	public static class Debug
	{
		/// <summary>
		/// Writes to standard error, where Unity writes to its console and log.
		/// </summary>
		public static void Log(object message) => Console.Error.WriteLine(message);
	}

	public static class Application
	{
		// Set by the host or a test.
		public static string persistentDataPath = ".";
		public static void LoadLevel(string name) => Engine.next = name;
	}

	public static class JsonUtility
	{
		/// <summary>
		/// Public properties are written too and private fields are not, unlike Unity's
		/// JsonUtility, which writes public and SerializeField fields but no properties.
		/// </summary>
		static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };

		public static string ToJson(object obj) => JsonSerializer.Serialize(obj, obj.GetType(), options);

		public static T FromJson<T>(string json)
		{
			try { return JsonSerializer.Deserialize<T>(json, options); }
			catch (JsonException e) { throw new ArgumentException(e.Message, e); }
		}
	}
}
