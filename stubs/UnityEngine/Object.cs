// Stand-in for the Unity engine's object model: Object, GameObject, Component, Behaviour, MonoBehaviour, Transform.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		public string name;
		internal bool destroyed;
		internal bool kept;

		public static implicit operator bool(Object o) => !ReferenceEquals(o, null) && !o.destroyed;
		public static bool operator ==(Object a, Object b) => ReferenceEquals(Live(a), Live(b));
		public static bool operator !=(Object a, Object b) => !(a == b);
		public override bool Equals(object other) => other is Object o ? this == o : other == null && !this;
		public override int GetHashCode() => base.GetHashCode();
		public override string ToString() => name;

		static Object Live(Object o) => o ? o : null;

		/// <summary>
		/// Copies only public instance fields and calls Awake on every MonoBehaviour in the copy,
		/// inactive ones included, unlike Unity, which also copies private fields marked
		/// SerializeField and sends Awake only to active objects.
		/// </summary>
		public static Object Instantiate(Object original)
		{
			var go = original is Component c ? c.gameObject : (GameObject)original;
			var map = new Dictionary<Object, Object>();
			var clone = go.CloneTree(null, map);
			clone.name = go.name + "(Clone)";
			foreach (var pair in map)
				if (pair.Key is Component from && !(from is Transform))
					CopyFields(from, (Component)pair.Value, map);
			foreach (var b in clone.transform.Tree().SelectMany(t => t.gameObject.GetComponents()).OfType<MonoBehaviour>().ToList())
				b.Invoke("Awake");
			return map[original];
		}

		static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
		{
			for (var type = from.GetType(); type != typeof(Component); type = type.BaseType)
				foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
					f.SetValue(to, Remap(f.GetValue(from), map));
		}

		static object Remap(object value, Dictionary<Object, Object> map)
		{
			if (value is Object o)
				return !ReferenceEquals(o, null) && map.TryGetValue(o, out var mapped) ? mapped : o;
			if (value is Array array)
			{
				var copy = (Array)array.Clone();
				for (int i = 0; i < copy.Length; i++)
					copy.SetValue(Remap(copy.GetValue(i), map), i);
				return copy;
			}
			if (value is IList list && value.GetType().IsGenericType)
			{
				var copy = (IList)Activator.CreateInstance(value.GetType());
				foreach (var item in list)
					copy.Add(Remap(item, map));
				return copy;
			}
			return value;
		}

		public static void Destroy(Object obj)
		{
			if (obj)
				UnityHost.pendingDestroys.Add(obj);
		}

		/// <summary>
		/// The level load checks this flag only on a root GameObject, so a component passed here
		/// keeps nothing, unlike Unity, which keeps the root GameObject it is on.
		/// </summary>
		public static void DontDestroyOnLoad(Object target)
		{
			target.kept = true;
		}
	}

	public sealed class GameObject : Object
	{
		public string tag = "Untagged";
		public readonly Transform transform;
		internal readonly List<Component> components = new List<Component>();
		internal bool isPrefab;
		bool active = true;

		public GameObject(string name)
		{
			this.name = name;
			transform = new Transform();
			transform.owner = this;
			components.Add(transform);
			UnityHost.objects.Add(this);
		}

		public GameObject gameObject => this;
		public bool activeSelf => active;
		public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
		internal bool inScene => !destroyed && !transform.Root().gameObject.isPrefab;

		/// <summary>
		/// Only stores the flag; no OnEnable or OnDisable is sent, unlike Unity.
		/// </summary>
		public void SetActive(bool value)
		{
			active = value;
		}

		public T AddComponent<T>() where T : Component, new()
		{
			var c = new T();
			c.owner = this;
			components.Add(c);
			foreach (var f in typeof(T).GetFields(BindingFlags.Instance | BindingFlags.Public).Where(f => f.GetValue(c) == null))
				if (f.FieldType.IsArray)
					f.SetValue(c, Array.CreateInstance(f.FieldType.GetElementType(), 0));
				else if (f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>))
					f.SetValue(c, Activator.CreateInstance(f.FieldType));
			if (inScene && c is MonoBehaviour b)
				b.Invoke("Awake");
			return c;
		}

		internal IEnumerable<Component> GetComponents() => components.Where(c => !c.destroyed);

		public T GetComponent<T>() => GetComponents().OfType<T>().FirstOrDefault();

		public Component GetComponent(string type) => GetComponents().FirstOrDefault(c => c.GetType().Name == type);

		/// <summary>
		/// Searches inactive children too, unlike Unity's default, which skips components on
		/// inactive GameObjects.
		/// </summary>
		public T GetComponentInChildren<T>() => transform.Tree().Select(t => t.gameObject.GetComponent<T>()).FirstOrDefault(c => c != null);

		public void SendMessage(string methodName) => SendMessage(methodName, null);

		public void SendMessage(string methodName, object value)
		{
			bool found = false;
			foreach (var b in GetComponents().OfType<MonoBehaviour>().ToList())
				found |= b.Invoke(methodName, value);
			if (!found)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		public static GameObject Find(string name) => UnityHost.Live().FirstOrDefault(g => g.name == name);

		/// <summary>
		/// A tag that is not defined just gives null here, unlike Unity, which throws.
		/// </summary>
		public static GameObject FindGameObjectWithTag(string tag) => UnityHost.Live().FirstOrDefault(g => g.tag == tag);

		internal GameObject CloneTree(Transform parent, Dictionary<Object, Object> map)
		{
			var clone = new GameObject(name) { tag = tag, active = active };
			map[this] = clone;
			map[transform] = clone.transform;
			clone.transform.localPosition = transform.localPosition;
			clone.transform.localScale = transform.localScale;
			clone.transform.eulerAngles = transform.eulerAngles;
			clone.transform.parent = parent;
			foreach (var c in GetComponents().Where(c => !(c is Transform)))
			{
				var copy = (Component)Activator.CreateInstance(c.GetType(), true);
				copy.owner = clone;
				clone.components.Add(copy);
				map[c] = copy;
			}
			foreach (var child in transform.children.ToList())
				child.gameObject.CloneTree(clone.transform, map);
			return clone;
		}
	}

	public class Component : Object
	{
		internal GameObject owner;

		public GameObject gameObject => owner;
		public Transform transform => owner.transform;
		public new string name { get => owner.name; set => owner.name = value; }
		public string tag { get => owner.tag; set => owner.tag = value; }

		public T GetComponent<T>() => owner.GetComponent<T>();
		public T GetComponentInChildren<T>() => owner.GetComponentInChildren<T>();
		public void SendMessage(string methodName, object value) => owner.SendMessage(methodName, value);
		public T GetComponentInParent<T>()
		{
			for (var t = transform; t != null; t = t.parent)
			{
				var found = t.GetComponent<T>();
				if (found != null)
					return found;
			}
			return default;
		}

		public override string ToString() => name;
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class Coroutine
	{
		internal string methodName;
		internal Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal Func<bool> waiting;
		internal int frame;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool started;
		internal List<Coroutine> coroutines = new List<Coroutine>();

		public static void print(object message)
		{
			Debug.Log(message);
		}

		internal bool Invoke(string methodName, object value = null)
		{
			var method = GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
				.FirstOrDefault(m => m.Name == methodName && m.GetParameters().Length <= 1);
			if (method == null)
				return false;
			method.Invoke(this, method.GetParameters().Length == 0 ? null : new[] { value });
			return true;
		}

		public Coroutine StartCoroutine(string methodName)
		{
			var method = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			var routine = StartCoroutine((IEnumerator)method.Invoke(this, null));
			routine.methodName = methodName;
			return routine;
		}

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			var coroutine = new Coroutine();
			coroutine.stack.Push(routine);
			coroutines.Add(coroutine);
			Advance(coroutine);
			return coroutine;
		}

		public void StopCoroutine(string methodName)
		{
			coroutines.RemoveAll(c => c.methodName == methodName);
		}

		internal void Advance(Coroutine coroutine)
		{
			coroutine.frame = Time.frameCount;
			while (coroutine.stack.Count > 0)
			{
				var top = coroutine.stack.Peek();
				if (!top.MoveNext())
				{
					coroutine.stack.Pop();
					continue;
				}
				switch (top.Current)
				{
					case IEnumerator nested:
						coroutine.stack.Push(nested);
						continue;
					case WaitForSeconds wait:
						float until = Time.time + wait.seconds;
						coroutine.waiting = () => Time.time >= until;
						return;
					case WWW www:
						coroutine.waiting = () => www.isDone;
						return;
					default:
						coroutine.waiting = null;
						return;
				}
			}
			coroutines.Remove(coroutine);
		}
	}

	public class Transform : Component
	{
		Transform parentTransform;
		internal readonly List<Transform> children = new List<Transform>();

		public Vector3 localPosition;
		public Vector3 localScale = Vector3.one;
		public Vector3 eulerAngles;

		public Transform parent
		{
			get => parentTransform;
			set
			{
				parentTransform?.children.Remove(this);
				parentTransform = value;
				value?.children.Add(this);
			}
		}

		public int childCount => children.Count;
		public Transform GetChild(int index) => children[index];

		internal Transform Root() => parentTransform == null ? this : parentTransform.Root();
		internal IEnumerable<Transform> Tree() => new[] { this }.Concat(children.ToList().SelectMany(c => c.Tree()));

		Vector3 lossyScale => parentTransform == null ? localScale : Vector3.Scale(parentTransform.lossyScale, localScale);

		/// <summary>
		/// Parent rotation is ignored and only the parent's position and scale apply, unlike Unity.
		/// </summary>
		public Vector3 position => parentTransform == null ? localPosition : parentTransform.position + Vector3.Scale(parentTransform.lossyScale, localPosition);

		public Vector3 up
		{
			get
			{
				double x = eulerAngles.x * Math.PI / 180, y = eulerAngles.y * Math.PI / 180, z = eulerAngles.z * Math.PI / 180;
				double ux = -Math.Sin(z), uy = Math.Cos(z) * Math.Cos(x), uz = Math.Cos(z) * Math.Sin(x);
				return new Vector3((float)(ux * Math.Cos(y) + uz * Math.Sin(y)), (float)uy, (float)(-ux * Math.Sin(y) + uz * Math.Cos(y)));
			}
		}

		public void Translate(float x, float y, float z)
		{
			localPosition = localPosition + new Vector3(x, y, z);
		}

		/// <summary>
		/// Adds to each Euler angle separately, unlike Unity, which composes the rotation in local
		/// space; the axis overload below only scales the axis components by the angle.
		/// </summary>
		public void Rotate(float xAngle, float yAngle, float zAngle)
		{
			var e = eulerAngles + new Vector3(xAngle, yAngle, zAngle);
			eulerAngles = new Vector3(e.x % 360, e.y % 360, e.z % 360);
		}

		public void Rotate(Vector3 axis, float angle)
		{
			Rotate(axis.x * angle, axis.y * angle, axis.z * angle);
		}
	}
}
