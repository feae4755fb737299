// Stand-in for Unity: objects, game objects, components and transforms (a plain replacement for UnityEngine).
// An inactive GameObject stands for a prefab asset: it is never woken, started or updated.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
	/// <summary>
	/// Imitates Unity's object model. Game objects hold a list of components. Instantiate
	/// deep-copies a game object tree: it clones each component memberwise and records each
	/// original-to-copy pair in a map, then points every copied field or array element that names a
	/// mapped original at its copy. Activating an object, adding a component or reparenting under
	/// an active parent passes the object to Engine.Wake.
	/// </summary>
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public class Object {
		public string name = "";
		internal bool destroyed;

		public static implicit operator bool(Object theObject) { return theObject != null && !theObject.destroyed; }

		/// <summary>
		/// Casts the argument to GameObject, so passing a component throws InvalidCastException in
		/// this stub. Unity instead copies the component's whole game object and returns the copied
		/// component.
		/// </summary>
		public static Object Instantiate(Object original) {
			return Instantiate(original, ((GameObject)original).transform.position, ((GameObject)original).transform.rotation);
		}

		// Returns an active deep copy whose components have had Awake.
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) {
			var map = new Dictionary<Object, Object>();
			GameObject clone = Copy((GameObject)original, map);
			clone.name = original.name + "(Clone)";
			clone.transform.position = position;
			clone.transform.rotation = rotation;
			foreach (Object copy in map.Values) {
				if (copy is Component) Relink((Component)copy, map);
			}
			clone.SetActive(true);
			return clone;
		}

		static GameObject Copy(GameObject original, Dictionary<Object, Object> map) {
			var copy = new GameObject(original.name, original.tag, original.activeSelf);
			map[original] = copy;
			foreach (Component component in original.components) {
				var part = (Component)component.MemberwiseClone();
				part.gameObject = copy;
				part.Reset();
				copy.components.Add(part);
				map[component] = part;
			}
			copy.transform = copy.GetComponent<Transform>();
			foreach (Transform child in original.transform.children) {
				Copy(child.gameObject, map).transform.Attach(copy.transform);
			}
			return copy;
		}

		// Points a copied component's references into the copy and gives it arrays of its own.
		static void Relink(Component component, Dictionary<Object, Object> map) {
			for (Type type = component.GetType(); type != typeof(Component); type = type.BaseType) {
				foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					object value = field.GetValue(component);
					if (value is Object && map.ContainsKey((Object)value)) {
						field.SetValue(component, map[(Object)value]);
					} else if (value is Array) {
						var array = (Array)((Array)value).Clone();
						for (int i = 0; i < array.Length; i++) {
							if (array.GetValue(i) is Object && map.ContainsKey((Object)array.GetValue(i))) array.SetValue(map[(Object)array.GetValue(i)], i);
						}
						field.SetValue(component, array);
					}
				}
			}
		}

		// Takes effect at the end of the frame.
		public static void Destroy(Object theObject) {
			Engine.destroying.Add(theObject);
		}

		public static Object[] FindObjectsOfType(Type type) {
			var found = new List<Component>();
			foreach (GameObject gameObject in Engine.objects) {
				if (gameObject.activeInHierarchy) found.AddRange(gameObject.components.FindAll(type.IsInstanceOfType));
			}
			Array result = Array.CreateInstance(type, found.Count);
			for (int i = 0; i < found.Count; i++) result.SetValue(found[i], i);
			return (Object[])result;
		}
	}

	public sealed class GameObject : Object {
		internal readonly List<Component> components = new List<Component>();
		public string tag;
		bool active;

		public GameObject(string name) : this(name, "Untagged", true) {
			AddComponent<Transform>();
		}

		internal GameObject(string name, string tag, bool active) {
			this.name = name;
			this.tag = tag;
			this.active = active;
			Engine.objects.Add(this);
		}

		public Transform transform { get; internal set; }

		public bool activeSelf { get { return active; } }

		public bool activeInHierarchy {
			get { return active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value) {
			active = value;
			if (activeInHierarchy) Engine.Wake(this);
		}

		public T AddComponent<T>() where T : Component, new() {
			var component = new T();
			component.gameObject = this;
			// As Unity's serializer leaves them: strings and arrays empty, serializable classes made.
			foreach (FieldInfo field in typeof(T).GetFields(BindingFlags.Instance | BindingFlags.Public)) {
				Type type = field.FieldType;
				if (field.GetValue(component) != null) continue;
				if (type == typeof(string)) field.SetValue(component, "");
				else if (type.IsArray) field.SetValue(component, Array.CreateInstance(type.GetElementType(), 0));
				else if (type.IsDefined(typeof(SerializableAttribute), false) && !typeof(Object).IsAssignableFrom(type)) field.SetValue(component, Activator.CreateInstance(type));
			}
			components.Add(component);
			if (component is Transform) transform = (Transform)(Component)component;
			if (activeInHierarchy) Engine.Wake(this);
			return component;
		}

		public T GetComponent<T>() where T : Component {
			foreach (Component component in components) {
				if (component is T) return (T)component;
			}
			return null;
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component {
			var found = new List<T>();
			if (includeInactive || activeInHierarchy) {
				foreach (Component component in components) {
					if (component is T) found.Add((T)component);
				}
				foreach (Transform child in transform.children) found.AddRange(child.gameObject.GetComponentsInChildren<T>(includeInactive));
			}
			return found.ToArray();
		}

		public void SendMessage(string methodName, object value, SendMessageOptions options) {
			Send(methodName, new[] { value }, options);
		}

		internal void Send(string methodName, object[] arguments, SendMessageOptions options) {
			bool received = false;
			foreach (Component component in components.ToArray()) {
				if (component is MonoBehaviour) received |= Engine.Call((MonoBehaviour)component, methodName, arguments);
			}
			if (!received && options == SendMessageOptions.RequireReceiver) Engine.Log("SendMessage " + methodName + " has no receiver!");
		}
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }

		public Transform transform { get { return gameObject.transform; } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public ParticleEmitter particleEmitter { get { return GetComponent<ParticleEmitter>(); } }

		public T GetComponent<T>() where T : Component { return gameObject.GetComponent<T>(); }

		public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component {
			return gameObject.GetComponentsInChildren<T>(includeInactive);
		}

		public void SendMessage(string methodName, SendMessageOptions options) {
			gameObject.Send(methodName, new object[0], options);
		}

		public void SendMessage(string methodName, object value, SendMessageOptions options) {
			gameObject.SendMessage(methodName, value, options);
		}

		// Clears what a copy must not share with its original.
		internal virtual void Reset() { }
	}

	public class Behaviour : Component {
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour {
		internal bool awoken, started;
		public bool useGUILayout = true;

		public static void print(object message) { Engine.Log(message); }

		public Coroutine StartCoroutine(System.Collections.IEnumerator routine) { return Engine.StartCoroutine(this, routine); }

		internal override void Reset() { awoken = started = false; }
	}

	public sealed class Transform : Component {
		Transform parentTransform;
		internal List<Transform> children = new List<Transform>();

		public Vector3 localPosition { get; set; }
		public Quaternion localRotation { get; set; } = Quaternion.identity;

		internal override void Reset() { children = new List<Transform>(); parentTransform = null; }

		// Setting the parent keeps the world position and rotation.
		public Transform parent {
			get { return parentTransform; }
			set {
				Vector3 worldPosition = position;
				Quaternion worldRotation = rotation;
				Attach(value);
				position = worldPosition;
				rotation = worldRotation;
				if (gameObject.activeInHierarchy) Engine.Wake(gameObject);
			}
		}

		internal void Attach(Transform newParent) {
			if (parentTransform != null) parentTransform.children.Remove(this);
			parentTransform = newParent;
			if (newParent != null) newParent.children.Add(this);
		}

		/// <summary>
		/// Ignores scale, which this stub's transforms lack. Unity's world position also applies
		/// the parents' scale.
		/// </summary>
		public Vector3 position {
			get { return parentTransform == null ? localPosition : parentTransform.position + parentTransform.rotation * localPosition; }
			set { localPosition = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * (value - parentTransform.position); }
		}

		public Quaternion rotation {
			get { return parentTransform == null ? localRotation : parentTransform.rotation * localRotation; }
			set { localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
		}

		public Vector3 localEulerAngles {
			get { return localRotation.eulerAngles; }
			set { localRotation = Quaternion.Euler(value); }
		}

		public void Rotate(Vector3 eulerAngles) { localRotation = localRotation * Quaternion.Euler(eulerAngles); }

		/// <summary>
		/// Matches only a direct child's exact name. In Unity the name may also be a
		/// slash-separated path to a deeper descendant.
		/// </summary>
		public Transform Find(string name) {
			return children.Find(child => child.gameObject.name == name);
		}
	}
}
