// Stand-in for the game engine's object model (UnityEngine): not the engine itself. Objects,
// components and scripts, with only the members that the game's scripts call.
using System.Collections;

namespace UnityEngine {
	public class Object {
		public virtual string name { get; set; }
		internal bool destroyed;

		public static void Destroy(Object obj, float t = 0f) {
			Engine.Destroy(obj, t);
		}

		public static Object Instantiate(Object original) {
			return Engine.Instantiate(original);
		}

		public static Object[] FindObjectsOfType(Type type) {
			IEnumerable<GameObject> active = Engine.objects.Where(o => o.activeInHierarchy);
			if (type == typeof(GameObject))
				return active.ToArray();
			return active.SelectMany(o => o.components).Where(type.IsInstanceOfType).ToArray();
		}

		internal Object Clone() {
			return (Object)MemberwiseClone();
		}
	}

	public sealed class GameObject : Object {
		internal readonly List<Component> components = new List<Component>();
		internal bool isPrefab;
		public bool activeSelf = true;
		public string tag = "Untagged";
		public Transform transform { get; }

		public GameObject(string name) {
			this.name = name;
			// Every object here gets a RectTransform as its transform, unlike Unity, where a new
			// GameObject gets a plain Transform.
			transform = (Transform)AddComponent(typeof(RectTransform));
			Engine.objects.Add(this);
		}

		public bool activeInHierarchy {
			get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value) {
			activeSelf = value;
		}

		public Component AddComponent(Type type) {
			if (type == typeof(Transform))
				return transform;
			Component component = (Component)Activator.CreateInstance(type);
			component.gameObject = this;
			components.Add(component);
			Engine.Made(component as MonoBehaviour);
			return component;
		}

		public T AddComponent<T>() where T : Component {
			return (T)AddComponent(typeof(T));
		}

		public T GetComponent<T>() where T : Component {
			return components.OfType<T>().FirstOrDefault();
		}

		public T GetComponentInChildren<T>() where T : Component {
			return GetComponent<T>() ?? transform.children.Select(c => c.gameObject.GetComponentInChildren<T>()).FirstOrDefault(c => c != null);
		}

		public static GameObject FindWithTag(string tag) {
			return Engine.objects.FirstOrDefault(o => o.tag == tag && o.activeInHierarchy);
		}

		/// <summary>Calls the method of that name, public or not, on every script of the object.</summary>
		public void SendMessage(string methodName) {
			int receivers = 0;
			foreach (MonoBehaviour script in components.OfType<MonoBehaviour>().ToList()) {
				if (!script.destroyed && Engine.Call(script, methodName))
					receivers++;
			}
			if (receivers == 0)
				Console.WriteLine("SendMessage " + methodName + " has no receiver!");
		}
	}

	public class Component : Object {
		public GameObject gameObject;

		public override string name {
			get { return gameObject.name; }
			set { gameObject.name = value; }
		}

		public Transform transform {
			get { return gameObject.transform; }
		}

		public string tag {
			get { return gameObject.tag; }
			set { gameObject.tag = value; }
		}

		public AudioSource audio {
			get { return GetComponent<AudioSource>(); }
		}

		public Animation animation {
			get { return GetComponent<Animation>(); }
		}

		public T GetComponent<T>() where T : Component {
			return gameObject == null ? null : gameObject.GetComponent<T>();
		}

		public T GetComponentInChildren<T>() where T : Component {
			return gameObject.GetComponentInChildren<T>();
		}

		/// <summary>Lets a copied component part from state that its original keeps.</summary>
		protected internal virtual void OnCloned() {
		}
	}

	public class Behaviour : Component {
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour {
		/// <summary>Runs the routine to its first yield at once; the engine resumes it later.</summary>
		public void StartCoroutine(IEnumerator routine) {
			Engine.StartCoroutine(this, routine);
		}
	}

	/// <summary>Enumerates its children, as the engine's Transform does.</summary>
	public class Transform : Component, IEnumerable {
		public Vector3 localScale = new Vector3(1f, 1f, 1f);
		internal readonly List<Transform> children = new List<Transform>();

		public Transform parent { get; private set; }

		/// <summary>
		/// worldPositionStays is ignored and only the parent link changes, whereas Unity, when it
		/// is true, adjusts the local position, rotation and scale so the world ones stay the same.
		/// </summary>
		public void SetParent(Transform newParent, bool worldPositionStays = true) {
			parent?.children.Remove(this);
			parent = newParent;
			newParent?.children.Add(this);
		}

		/// <summary>
		/// Only direct children are matched here, by exact name, while Unity's FindChild also
		/// accepts a slash-separated path.
		/// </summary>
		public Transform FindChild(string childName) {
			return children.FirstOrDefault(c => c.name == childName);
		}

		public IEnumerator GetEnumerator() {
			return children.GetEnumerator();
		}
	}

	public class RectTransform : Transform {
		public Vector2 offsetMin;
		public Vector2 offsetMax;
	}
}
