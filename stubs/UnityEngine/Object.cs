// A plain stand-in for the Unity engine: the object model, and the frame loop that plays the engine's part.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

public class Object {
	/// <summary>
	/// Only a null check in this stub; Unity's operator also gives false for a destroyed object.
	/// </summary>
	public static implicit operator bool (Object o) => o != null;

	public static Object[] FindObjectsOfType (Type type)
	{
		Component[] found = Engine.All<Component> ().Where (type.IsInstanceOfType).ToArray ();
		Array array = Array.CreateInstance (type, found.Length);
		found.CopyTo (array, 0);
		return (Object[])array;
	}

	public static Object FindObjectOfType (Type type) => FindObjectsOfType (type).FirstOrDefault ();

	// References inside the original point into the clone.
	public static Object Instantiate (Object original, Vector3 position, Quaternion rotation)
	{
		GameObject source = (GameObject)original;
		Dictionary<object, object> map = new ();
		GameObject copy = source.Copy (map, position - source.transform.position);
		copy.transform.rotation = rotation;
		foreach (Component c in map.Values.OfType<Component> ()) {
			Engine.Link (c, map);
		}
		Engine.Enter (copy);
		return copy;
	}

	/// <summary>
	/// Only GameObjects can go here, as the argument is cast; Unity's Destroy also takes a
	/// component and removes just that one.
	/// </summary>
	public static void Destroy (Object obj) => Engine.doomed.Add ((GameObject)obj);
	/// <summary>
	/// Does nothing in this stub; Unity keeps the target alive across scene loads.
	/// </summary>
	public static void DontDestroyOnLoad (Object target) { }
}

public class GameObject : Object {
	public string name;
	public int layer;
	public Transform transform;
	internal List<Component> components = new ();
	internal bool live;

	// The components are all added before their Awake, as when a scene loads.
	public GameObject (string name, params Type[] components) : this (name, false)
	{
		foreach (Type type in components) {
			AddComponent (type);
		}
		Engine.Enter (this);
	}

	internal GameObject (string name, bool prefab)
	{
		this.name = name;
		transform = (Transform)AddComponent (typeof(Transform));
	}

	public T AddComponent<T> () where T : Component => (T)AddComponent (typeof(T));

	public Component AddComponent (Type type)
	{
		Component c = (Component)Activator.CreateInstance (type);
		c.gameObject = this;
		Engine.Link (c, new ());
		components.Add (c);
		if (live) {
			Engine.Call (c, "Awake");
		}
		return c;
	}

	public T GetComponent<T> () where T : Component => components.OfType<T> ().FirstOrDefault ();
	public static GameObject Find (string name) => Engine.objects.Find (o => o.name == name);

	internal GameObject Copy (Dictionary<object, object> map, Vector3 offset)
	{
		GameObject copy = new GameObject (name, false) { layer = layer };
		copy.transform.position = transform.position + offset;
		map [this] = copy;
		map [transform] = copy.transform;
		foreach (Component c in components.Skip (1)) {
			copy.components.Add (c.Clone ());
			map [c] = copy.components.Last ();
		}
		foreach (Transform child in transform) {
			child.gameObject.Copy (map, offset).transform.parent = copy.transform;
		}
		return copy;
	}
}

public class Component : Object {
	public GameObject gameObject;
	internal bool started;

	public Transform transform => gameObject.transform;
	public string name => gameObject.name;
	public T GetComponent<T> () where T : Component => gameObject.GetComponent<T> ();
	internal Component Clone () => (Component)MemberwiseClone ();

	public void SendMessage (string methodName, object value = null)
	{
		foreach (Component c in gameObject.components.ToArray ()) {
			// A message that no component takes is silently dropped here, where Unity's default
			// reports an error.
			Engine.Call (c, methodName, value == null ? new object[0] : new[] { value });
		}
	}

	public void BroadcastMessage (string methodName, object value)
	{
		SendMessage (methodName, value);
		foreach (Transform child in transform) {
			child.BroadcastMessage (methodName, value);
		}
	}
}

public class Transform : Component, IEnumerable {
	/// <summary>
	/// A plain field in this stub: moving a parent leaves its children in place, whereas Unity
	/// carries them along.
	/// </summary>
	public Vector3 position;
	public Quaternion rotation;
	private Transform parentTransform;
	private List<Transform> children = new ();

	public Transform parent {
		get => parentTransform;
		set {
			parentTransform?.children.Remove (this);
			parentTransform = value;
			value?.children.Add (this);
		}
	}

	public IEnumerator GetEnumerator () => children.ToArray ().GetEnumerator ();
}

public class MonoBehaviour : Component {
	public void StartCoroutine (IEnumerator routine) => StartCoroutine (routine, null);
	public void StartCoroutine (string methodName) => StartCoroutine ((IEnumerator)Engine.Method (GetType (), methodName).Invoke (this, null), methodName);

	private void StartCoroutine (IEnumerator routine, string methodName)
	{
		Engine.Routine r = new () { owner = this, name = methodName, body = routine };
		Engine.routines.Add (r);
		Engine.Step (r);
	}

	public void StopCoroutine (string methodName)
	{
		foreach (Engine.Routine r in Engine.routines.Where (r => r.owner == this && r.name == methodName)) {
			r.done = true;
		}
	}

	public void InvokeRepeating (string methodName, float time, float repeatRate) => StartCoroutine (Repeat (methodName, time, repeatRate));

	private IEnumerator Repeat (string methodName, float time, float repeatRate)
	{
		yield return new WaitForSeconds (time);
		while (true) {
			Engine.Call (this, methodName);
			yield return new WaitForSeconds (repeatRate);
		}
	}
}

public class WaitForSeconds {
	internal float seconds;
	public WaitForSeconds (float seconds) => this.seconds = seconds;
}

// The frame loop: Start before the first Update, physics, Update, coroutines, then Destroy.
public static class Engine {
	internal class Routine {
		public MonoBehaviour owner;
		public string name;
		public IEnumerator body;
		public float wake;
		public int frame;
		public bool done;
	}

	internal static List<GameObject> objects = new (), doomed = new ();
	internal static List<Routine> routines = new ();
	private static Dictionary<(Type, string), MethodInfo> methods = new ();
	private static int frame;
	private const BindingFlags members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

	// A GameObject that stays out of the scene, as a prefab does.
	public static GameObject Prefab (string name) => new GameObject (name, false);

	public static void Clear ()
	{
		objects.Clear ();
		routines.Clear ();
		doomed.Clear ();
		Physics2D.Clear ();
		Time.time = 0;
	}

	public static void Run (int frames)
	{
		for (int i = 0; i < frames; i++) {
			frame++;
			for (List<Component> fresh; (fresh = All<Component> ().FindAll (c => !c.started)).Count > 0;) {
				foreach (Component c in fresh) {
					c.started = true;
					Call (c, "Start");
				}
			}
			Physics2D.Simulate ();
			// Besides Awake, only Start, Update and coroutines run in this stub; unlike Unity, no
			// FixedUpdate or LateUpdate is ever called.
			foreach (Component c in All<Component> ().Where (c => c.started)) {
				Call (c, "Update");
			}
			foreach (Routine r in routines.ToArray ().Where (r => !r.done && r.frame < frame && r.wake <= Time.time)) {
				Step (r);
			}
			routines.RemoveAll (r => r.done || !r.owner.gameObject.live);
			doomed.ForEach (Leave);
			doomed.Clear ();
			Input.buttonsDown.Clear ();
			Time.time += Time.deltaTime;
		}
	}

	internal static List<T> All<T> () => objects.ToArray ().SelectMany (o => o.components.ToArray ().OfType<T> ()).ToList ();

	internal static void Enter (GameObject o)
	{
		o.live = true;
		objects.Add (o);
		foreach (Component c in o.components.ToArray ()) {
			Call (c, "Awake");
		}
		foreach (Transform child in o.transform) {
			Enter (child.gameObject);
		}
	}

	private static void Leave (GameObject o)
	{
		// Leaving calls no OnDestroy, which Unity would.
		o.live = false;
		objects.Remove (o);
		foreach (Transform child in o.transform) {
			Leave (child.gameObject);
		}
	}

	internal static void Step (Routine r)
	{
		r.frame = frame;
		r.done = !r.body.MoveNext () || r.done;
		r.wake = r.body.Current is WaitForSeconds wait ? Time.time + wait.seconds : 0;
	}

	// As the engine's serializer does, no List field is left null.
	internal static void Link (Component c, Dictionary<object, object> map)
	{
		for (Type t = c.GetType (); t != typeof(Object); t = t.BaseType) {
			foreach (FieldInfo f in t.GetFields (members)) {
				object v = f.GetValue (c);
				if (v != null && map.ContainsKey (v)) {
					f.SetValue (c, map [v]);
				} else if (f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition () == typeof(List<>)) {
					f.SetValue (c, Activator.CreateInstance (f.FieldType, (v ?? Activator.CreateInstance (f.FieldType))));
				}
			}
		}
	}

	internal static MethodInfo Method (Type type, string name)
	{
		if (!methods.TryGetValue ((type, name), out MethodInfo m)) {
			for (Type t = type; m == null && t != null; t = t.BaseType) {
				m = t.GetMethods (members).FirstOrDefault (x => x.Name == name);
			}
			methods [(type, name)] = m;
		}
		return m;
	}

	// By name, private ones too; with a NetworkMessageInfo where the method takes one.
	internal static void Call (Component c, string name, params object[] args)
	{
		MethodInfo m = Method (c.GetType (), name);
		int count = m == null ? 0 : m.GetParameters ().Length;
		if (count > args.Length) {
			args = args.Append (new NetworkMessageInfo { timestamp = Network.time }).ToArray ();
		}
		m?.Invoke (c, count == 0 ? null : args);
	}
}
