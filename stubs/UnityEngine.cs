// Stand-in for the Unity engine, not the engine itself: only what the game's scripts call, with no
// physics, rendering or device. EngineLoop, which exists only here, steps the frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;

		public virtual string name { get; set; }

		public static implicit operator bool(Object obj)
		{
			return obj is not null && !obj.destroyed;
		}

		public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
		{
			GameObject copy = Clone(original, null);
			copy.name = original.name + "(Clone)";
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			return copy;
		}

		static GameObject Clone(GameObject original, Transform parent)
		{
			GameObject copy = new GameObject(original.name);
			copy.tag = original.tag;
			copy.activeSelf = original.activeSelf;
			copy.transform.parent = parent;
			copy.transform.localPosition = original.transform.localPosition;
			copy.transform.rotation = original.transform.rotation;
			foreach (Component c in original.components.Skip(1))
			{
				// A shallow copy: fields that point at other objects, arrays or lists still point
				// at the original's. Unity's Instantiate deep-copies serialized data, remaps
				// references inside the copied hierarchy and calls Awake at once, while here Awake
				// and Start wait for the next Step.
				Component clone = (Component)c.MemberwiseClone();
				clone.gameObject = copy;
				if (clone is MonoBehaviour b)
					b.awoken = b.started = false;
				copy.components.Add(clone);
			}
			foreach (Transform child in original.transform)
				Clone(child.gameObject, copy.transform);
			return copy;
		}

		/// <summary>
		/// Only GameObjects are accepted, and they are removed at the end of the first Step at or
		/// past the delay. Unity's Destroy also takes components and other objects.
		/// </summary>
		public static void Destroy(GameObject obj, float t = 0)
		{
			EngineLoop.destroys.Add((Time.time + t, obj));
		}

		public static T FindObjectOfType<T>()
		{
			return FindObjectsOfType<T>().FirstOrDefault();
		}

		public static Object FindObjectOfType(Type type)
		{
			return EngineLoop.Active<Component>().FirstOrDefault(type.IsInstanceOfType);
		}

		public static T[] FindObjectsOfType<T>()
		{
			return EngineLoop.Active<T>().ToArray();
		}
	}

	public class GameObject : Object
	{
		internal static List<GameObject> all = new List<GameObject>();
		internal List<Component> components = new List<Component>();
		public string tag = "Untagged";
		public bool activeSelf = true;
		public Transform transform;

		public GameObject(string name)
		{
			this.name = name;
			transform = AddComponent<Transform>();
			all.Add(this);
		}

		public bool activeInHierarchy
		{
			get { return activeSelf && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		/// <summary>
		/// Only sets the flag. Unlike Unity, no OnEnable or OnDisable runs, and Awake waits for the
		/// next Step.
		/// </summary>
		public void SetActive(bool value)
		{
			activeSelf = value;
		}

		public T GetComponent<T>()
		{
			return components.OfType<T>().FirstOrDefault();
		}

		/// <summary>
		/// Unity calls Awake as soon as a component is added to an active object; this stub leaves
		/// Awake and Start to the next EngineLoop.Step.
		/// </summary>
		public T AddComponent<T>() where T : Component, new()
		{
			T c = new T();
			c.gameObject = this;
			components.Add(c);
			return c;
		}

		public static GameObject FindGameObjectWithTag(string tag)
		{
			return all.FirstOrDefault(g => g.tag == tag && g.activeInHierarchy);
		}
	}

	public class Component : Object
	{
		public GameObject gameObject;

		public Transform transform { get { return gameObject.transform; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
		public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }

		public T GetComponent<T>()
		{
			return gameObject.GetComponent<T>();
		}

		/// <summary>
		/// Includes components on inactive children, while Unity's
		/// GetComponentsInChildren&lt;T&gt;() skips inactive objects by default.
		/// </summary>
		public T[] GetComponentsInChildren<T>()
		{
			return gameObject.components.OfType<T>().Concat(transform.children.SelectMany(c => c.GetComponentsInChildren<T>())).ToArray();
		}

		public void SendMessageUpwards(string methodName, SendMessageOptions options)
		{
			for (Transform t = transform; t != null; t = t.parent)
				foreach (MonoBehaviour b in t.gameObject.components.OfType<MonoBehaviour>().ToList())
					b.Call(methodName);
		}
	}

	public class MonoBehaviour : Component
	{
		internal bool awoken, started;

		public void Invoke(string methodName, float time)
		{
			InvokeRepeating(methodName, time, -1);
		}

		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			EngineLoop.invokes.Add(new EngineLoop.Pending { target = this, method = methodName, time = Time.time + time, repeat = repeatRate });
		}

		public void CancelInvoke(string methodName)
		{
			EngineLoop.invokes.RemoveAll(p => p.target == this && p.method == methodName);
		}

		internal void Call(string methodName)
		{
			MethodInfo m = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes);
			try
			{
				m?.Invoke(this, null);
			}
			catch (TargetInvocationException e)
			{
				Console.WriteLine(e.InnerException);
			}
		}
	}

	public class Transform : Component, IEnumerable
	{
		Transform parentTransform;
		internal List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Quaternion rotation;

		/// <summary>
		/// Only adds the parent's position; unlike Unity, parent rotation and scale are ignored.
		/// </summary>
		public Vector3 position
		{
			get { return parentTransform == null ? localPosition : parentTransform.position + localPosition; }
			set { localPosition = parentTransform == null ? value : value - parentTransform.position; }
		}

		public Vector3 eulerAngles
		{
			get { return rotation.eulerAngles; }
			// As in the engine, angles read back within 0 to 360.
			set { rotation.eulerAngles = new Vector3((value.x % 360 + 360) % 360, (value.y % 360 + 360) % 360, (value.z % 360 + 360) % 360); }
		}

		public Transform parent
		{
			get { return parentTransform; }
			set
			{
				Vector3 world = position;
				parentTransform?.children.Remove(this);
				parentTransform = value;
				value?.children.Add(this);
				position = world;
			}
		}

		public Transform GetChild(int index)
		{
			return children[index];
		}

		/// <summary>
		/// Matches only a direct child with that exact name, whereas Unity's Find also accepts a
		/// path such as a/b.
		/// </summary>
		public Transform Find(string n)
		{
			return children.FirstOrDefault(c => c.name == n);
		}

		public void LookAt(Transform target)
		{
			Vector3 d = target.position - position;
			eulerAngles = new Vector3(-MathF.Atan2(d.y, MathF.Sqrt(d.x * d.x + d.z * d.z)), MathF.Atan2(d.x, d.z), 0) * (180f / MathF.PI);
		}

		public IEnumerator GetEnumerator()
		{
			return children.ToList().GetEnumerator();
		}
	}

	public struct Vector3
	{
		public float x, y, z;

		public Vector3(float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator *(Vector3 a, float f) { return new Vector3(a.x * f, a.y * f, a.z * f); }

		public float magnitude { get { return MathF.Sqrt(x * x + y * y + z * z); } }
		public Vector3 normalized { get { return magnitude > 0 ? this * (1 / magnitude) : this; } }

		public static float Distance(Vector3 a, Vector3 b)
		{
			return (a - b).magnitude;
		}

		public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta)
		{
			Vector3 d = target - current;
			return d.magnitude <= maxDistanceDelta ? target : current + d * (maxDistanceDelta / d.magnitude);
		}

		public override string ToString()
		{
			return string.Format("({0:F1}, {1:F1}, {2:F1})", x, y, z);
		}
	}

	// Plain: it holds Euler angles only.
	public struct Quaternion
	{
		public Vector3 eulerAngles;
	}

	public static class Mathf
	{
		public static float MoveTowards(float current, float target, float maxDelta)
		{
			return MathF.Abs(target - current) <= maxDelta ? target : current + MathF.Sign(target - current) * maxDelta;
		}

		// Turns the short way round, across 360 to 0 where that is nearer.
		public static float MoveTowardsAngle(float current, float target, float maxDelta)
		{
			return MoveTowards(current, current + ((target - current) % 360 + 540) % 360 - 180, maxDelta);
		}
	}

	public static class Random
	{
		static System.Random random = new System.Random();

		public static int Range(int min, int max)
		{
			return random.Next(min, max);
		}
	}

	public static class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			Console.WriteLine(message);
		}
	}

	public static class PlayerPrefs
	{
		static Dictionary<string, string> values = new Dictionary<string, string>();

		public static string GetString(string key)
		{
			return values.GetValueOrDefault(key, "");
		}

		public static void SetString(string key, string value)
		{
			values[key] = value;
		}
	}

	public enum KeyCode { F }

	// No keyboard here: no key is ever held.
	public static class Input
	{
		public static bool GetKey(KeyCode key)
		{
			return false;
		}
	}

	public class Camera : Component
	{
		public static Camera main { get { return FindObjectsOfType<Camera>().FirstOrDefault(c => c.tag == "MainCamera"); } }
	}

	public class AudioClip : Object
	{
	}

	// The stand-in's sound output prints the clip's name.
	public class AudioSource : Component
	{
		public bool mute;

		public void PlayOneShot(AudioClip clip)
		{
			if (!mute)
				Console.WriteLine("Sound: " + clip.name);
		}

		public static void PlayClipAtPoint(AudioClip clip, Vector3 position)
		{
			Console.WriteLine("Sound: " + clip.name + " at " + position);
		}
	}

	public enum ForceMode { Impulse }

	// Mass 1; no physics steps it.
	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public Vector3 angularVelocity;

		public void AddForce(float x, float y, float z, ForceMode mode)
		{
			velocity += new Vector3(x, y, z);
		}

		public void AddTorque(float x, float y, float z, ForceMode mode)
		{
			angularVelocity += new Vector3(x, y, z);
		}
	}

	public class Animator : Component
	{
		/// <summary>
		/// Every trigger stays in this list, while Unity resets a trigger once a transition
		/// consumes it.
		/// </summary>
		public List<string> triggers = new List<string>();
		Dictionary<string, bool> bools = new Dictionary<string, bool>();

		public void SetTrigger(string n) { triggers.Add(n); }
		public void SetBool(string n, bool value) { bools[n] = value; }
		public bool GetBool(string n) { return bools.GetValueOrDefault(n); }
	}

	public struct RaycastHit
	{
		public Vector3 point;
	}

	public class CapsuleCollider : Component
	{
	}

	public class RequireComponent : Attribute
	{
		public RequireComponent(Type type)
		{
		}
	}

	public enum SendMessageOptions { DontRequireReceiver }

	public static class EngineLoop
	{
		internal class Pending
		{
			public MonoBehaviour target;
			public string method;
			public float time, repeat;
		}

		internal static List<Pending> invokes = new List<Pending>();
		internal static List<(float time, GameObject obj)> destroys = new List<(float, GameObject)>();

		internal static IEnumerable<T> Active<T>()
		{
			return GameObject.all.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToList();
		}

		static void Run(string method, Func<MonoBehaviour, bool> due)
		{
			foreach (MonoBehaviour b in Active<MonoBehaviour>())
				if (b.gameObject.activeInHierarchy && due(b))
					b.Call(method);
		}

		public static void Step(float seconds)
		{
			Time.deltaTime = seconds;
			Time.time += seconds;
			Run("Awake", b => !b.awoken && (b.awoken = true));
			Run("Start", b => !b.started && (b.started = true));
			foreach (string method in new[] { "FixedUpdate", "Update", "LateUpdate" })
				Run(method, b => true);
			foreach (Pending p in invokes.Where(p => p.time <= Time.time).ToList())
			{
				if (!invokes.Contains(p))
					continue;
				if (p.repeat < 0)
					invokes.Remove(p);
				p.time += p.repeat;
				p.target.Call(p.method);
			}
			foreach (var d in destroys.Where(d => d.time <= Time.time).ToList())
			{
				destroys.Remove(d);
				d.obj.transform.parent = null;
				Remove(d.obj);
			}
		}

		static void Remove(GameObject obj)
		{
			foreach (Transform child in obj.transform)
				Remove(child.gameObject);
			obj.destroyed = true;
			obj.components.ForEach(c => c.destroyed = true);
			GameObject.all.Remove(obj);
			invokes.RemoveAll(p => p.target.gameObject == obj);
		}

		public static void Clear()
		{
			GameObject.all.Clear();
			invokes.Clear();
			destroys.Clear();
			Time.time = Time.deltaTime = 0;
		}
	}
}
