// Stand-in for the Unity engine's object model: Object, GameObject, Component, Behaviour,
// MonoBehaviour and Transform, living in the one world that World.cs runs frame by frame.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;
		string objectName = "";

		public virtual string name { get { return objectName; } set { objectName = value; } }

		// A destroyed object compares equal to null, as in the engine.
		public static bool operator ==(Object a, Object b)
		{
			bool aNull = (object)a == null || a.destroyed, bNull = (object)b == null || b.destroyed;
			if (aNull || bNull)
				return aNull && bNull;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return o != null; }
		public override bool Equals(object o) { return ReferenceEquals(this, o); }
		public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }
		public override string ToString() { return name; }

		public static void Destroy(Object o) { World.Destroy(o); }
		public static void DontDestroyOnLoad(Object o) { World.Keep(o); }
		public static Object Instantiate(Object original) { return World.Instantiate(original, null, Quaternion.identity); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return World.Instantiate(original, position, rotation); }
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool template, kept, awake;
		bool active = true;
		public string tag = "Untagged";
		public int layer;

		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			template = World.TemplateMode;
			transform = new Transform();
			transform.gameObject = this;
			this.components.Add(transform);
			World.Register(this);
			foreach (Type type in components)
				AddComponent(type);
		}

		public Transform transform { get; private set; }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy
		{
			get { return !destroyed && active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value)
		{
			if (value == active)
				return;
			List<GameObject> before = World.ActiveTree(this);
			active = value;
			World.ActivationChanged(before, World.ActiveTree(this));
		}

		public Component AddComponent(Type type)
		{
			Component c = (Component)Activator.CreateInstance(type, true);
			c.gameObject = this;
			components.Add(c);
			World.ComponentAdded(c);
			return c;
		}
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		internal Component GetComponent(Type type)
		{
			foreach (Component c in components)
				if (type.IsInstanceOfType(c))
					return c;
			return null;
		}
		public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }

		public bool CompareTag(string tag) { return this.tag == tag; }

		public void SendMessage(string methodName) { World.Send(this, methodName, null, true, false); }
		public void SendMessage(string methodName, object value) { World.Send(this, methodName, value, true, true); }

		public static GameObject Find(string name) { return World.Find(o => o.name == name); }
		public static GameObject FindGameObjectWithTag(string tag) { return World.Find(o => o.tag == tag); }
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
		public bool CompareTag(string tag) { return gameObject.CompareTag(tag); }
		public T GetComponent<T>() where T : Component { return gameObject.GetComponent<T>(); }

		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }
	}

	public class Behaviour : Component
	{
		bool isEnabled = true;
		public bool enabled
		{
			get { return isEnabled; }
			set
			{
				if (value == isEnabled)
					return;
				isEnabled = value;
				World.EnabledChanged(this);
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;

		public Coroutine StartCoroutine(IEnumerator routine) { return World.StartCoroutine(this, routine); }
		public void Invoke(string methodName, float time) { World.Invoke(this, methodName, time); }
		public static void print(object message) { Debug.Log(message); }
	}

	/// <summary>
	/// Position is the parent's position plus localPosition; rotation and scale are kept per
	/// object and not handed down to children.
	/// </summary>
	public class Transform : Component, IEnumerable
	{
		Transform parentTransform;
		internal readonly List<Transform> children = new List<Transform>();
		float angle;

		public Vector3 localPosition { get; set; }
		public Vector3 localScale { get; set; } = Vector3.one;

		public Vector3 position
		{
			// Unlike Unity, a parent's rotation and scale neither turn nor stretch a child's
			// localPosition, so position is a plain sum. For example, a parent at (2, 0, 0) turned
			// 90° about z with a child at localPosition (1, 0, 0) gives (3, 0, 0) here.
			get { return parentTransform == null ? localPosition : parentTransform.position + localPosition; }
			set { localPosition = parentTransform == null ? value : value - parentTransform.position; }
		}

		public Vector3 localEulerAngles
		{
			get { return new Vector3(0, 0, angle); }
			// Only z is kept, wrapped to 0..360, and x and y are dropped, whereas Unity keeps all
			// three.
			set { angle = Mathf.Repeat(value.z, 360f); }
		}

		public Quaternion rotation
		{
			get { return Quaternion.Euler(0, 0, angle); }
			set { angle = value.zAngle; }
		}

		/// <summary>Setting the parent keeps the world position.</summary>
		public Transform parent
		{
			get { return parentTransform; }
			set
			{
				Vector3 world = position;
				SetParent(value);
				position = world;
			}
		}

		internal void SetParent(Transform value)
		{
			if (parentTransform != null)
				parentTransform.children.Remove(this);
			parentTransform = value;
			if (value != null)
				value.children.Add(this);
		}

		public Vector3 TransformDirection(Vector3 direction)
		{
			float r = angle * Mathf.Deg2Rad, c = Mathf.Cos(r), s = Mathf.Sin(r);
			return new Vector3(direction.x * c - direction.y * s, direction.x * s + direction.y * c, direction.z);
		}

		public void RotateAroundLocal(Vector3 axis, float radians)
		{
			// Only the z part of the normalized axis counts, so an axis along x or y leaves the
			// angle unchanged, unlike Unity, which turns about any axis.
			angle = Mathf.Repeat(angle + radians * Mathf.Rad2Deg * axis.normalized.z, 360f);
		}

		public IEnumerator GetEnumerator() { return new List<Transform>(children).GetEnumerator(); }
	}
}
