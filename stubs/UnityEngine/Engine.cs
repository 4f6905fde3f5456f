// Stand-in for the game engine's player loop: not the engine itself. It holds the running scene,
// runs Awake, Start and Update, coroutines, animator clips and delayed Destroys, frame by frame,
// and swaps scenes. The player (stubs/Player) registers the scenes and drives the frames.
using System.Collections;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine {
	public static class Engine {
		/// <summary>The scenes in build order: name and the code that builds them.</summary>
		public static readonly List<(string name, Action build)> Scenes = new List<(string name, Action build)>();
		/// <summary>The running scene's objects, in the order they were made.</summary>
		public static readonly List<GameObject> objects = new List<GameObject>();
		public static bool QuitRequested;
		internal static int loadedLevel = -1;
		/// <summary>The key that is down for this frame.</summary>
		public static KeyCode? keyDown;
		internal static int frame;

		static readonly List<MonoBehaviour> made = new List<MonoBehaviour>();
		static readonly List<MonoBehaviour> pendingStart = new List<MonoBehaviour>();
		static readonly List<Routine> routines = new List<Routine>();
		static readonly List<(Object target, double at)> destroys = new List<(Object target, double at)>();
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		static bool building;
		static int? pendingLevel;

		class Routine {
			public MonoBehaviour owner;
			public IEnumerator body;
			public double resumeAt;
		}

		internal static double time {
			get { return frame / 60.0; }
		}

		public static void LoadLevel(int index) {
			pendingLevel = index;
		}

		public static void LoadLevel(string name) {
			int index = Scenes.FindIndex(s => s.name == name);
			if (index < 0)
				Console.WriteLine("error: no scene named " + name);
			else
				pendingLevel = index;
		}

		/// <summary>Swaps in the scene that LoadLevel asked for: Awake on its scripts in the order
		/// they were made, then Start.</summary>
		static void LoadPendingLevel() {
			if (pendingLevel == null)
				return;
			loadedLevel = pendingLevel.Value;
			pendingLevel = null;
			objects.Clear();
			made.Clear();
			pendingStart.Clear();
			routines.Clear();
			destroys.Clear();
			Console.WriteLine("scene: " + Scenes[loadedLevel].name);
			building = true;
			Scenes[loadedLevel].build();
			building = false;
			foreach (MonoBehaviour script in made.Where(s => !s.gameObject.isPrefab).ToList())
				Made(script);
			made.Clear();
			RunStarts();
		}

		/// <summary>Prefabs stay out of the scene: nothing finds or updates them.</summary>
		public static void MakePrefab(GameObject prefab) {
			objects.Remove(prefab);
			prefab.isPrefab = true;
			foreach (Transform child in prefab.transform.children)
				MakePrefab(child.gameObject);
		}

		internal static void Made(MonoBehaviour script) {
			if (script == null || script.gameObject.isPrefab)
				return;
			if (building) {
				made.Add(script);
				return;
			}
			pendingStart.Add(script);
			Call(script, "Awake");
		}

		/// <summary>One frame: keys, pending Starts, Update, coroutines, animators, due Destroys,
		/// then a pending scene load.</summary>
		public static void Frame() {
			frame++;
			RunStarts();
			foreach (MonoBehaviour script in Scripts().ToList()) {
				if (!script.destroyed && script.enabled && script.gameObject.activeInHierarchy)
					Call(script, "Update");
			}
			foreach (Routine routine in routines.ToList()) {
				if (routines.Contains(routine) && routine.resumeAt <= time + 1e-6)
					Step(routine);
			}
			foreach (Animator animator in objects.SelectMany(o => o.components).OfType<Animator>().ToList())
				animator.Advance(Time.deltaTime);
			EndOfFrame();
		}

		/// <summary>Due Destroys, then a pending scene load: the end of a frame, or of the player's
		/// command.</summary>
		public static void EndOfFrame() {
			foreach (var due in destroys.Where(d => d.at <= time + 1e-6).ToList()) {
				destroys.Remove(due);
				DestroyNow(due.target);
			}
			keyDown = null;
			LoadPendingLevel();
		}

		static IEnumerable<MonoBehaviour> Scripts() {
			return objects.SelectMany(o => o.components).OfType<MonoBehaviour>();
		}

		static void RunStarts() {
			foreach (MonoBehaviour script in pendingStart.ToList()) {
				if (!script.destroyed && script.gameObject.activeInHierarchy) {
					pendingStart.Remove(script);
					Call(script, "Start");
				}
			}
		}

		/// <summary>Calls a script's method of that name without arguments; false where it has none.</summary>
		internal static bool Call(MonoBehaviour script, string methodName) {
			Type type = script.GetType();
			if (!methods.TryGetValue((type, methodName), out MethodInfo method)) {
				for (Type t = type; method == null && t != typeof(MonoBehaviour); t = t.BaseType)
					method = t.GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, Type.EmptyTypes);
				methods[(type, methodName)] = method;
			}
			if (method == null)
				return false;
			try {
				method.Invoke(script, null);
			} catch (TargetInvocationException e) {
				ExceptionDispatchInfo.Capture(e.InnerException).Throw();
			}
			return true;
		}

		internal static void StartCoroutine(MonoBehaviour owner, IEnumerator body) {
			Routine routine = new Routine { owner = owner, body = body };
			routines.Add(routine);
			Step(routine);
		}

		static void Step(Routine routine) {
			if (!routine.body.MoveNext()) {
				routines.Remove(routine);
				return;
			}
			WaitForSeconds wait = routine.body.Current as WaitForSeconds;
			// null waits one frame; WaitForSeconds waits game time.
			routine.resumeAt = time + (wait == null ? Time.deltaTime / 2 : wait.seconds);
		}

		internal static void Destroy(Object target, float delay) {
			destroys.Add((target, time + delay));
		}

		static void DestroyNow(Object target) {
			if (target == null || target.destroyed)
				return;
			target.destroyed = true;
			if (target is Component component) {
				component.gameObject.components.Remove(component);
				routines.RemoveAll(r => r.owner == component);
				return;
			}
			GameObject gameObject = (GameObject)target;
			objects.Remove(gameObject);
			gameObject.transform.SetParent(null);
			routines.RemoveAll(r => r.owner != null && r.owner.gameObject == gameObject);
			foreach (Transform child in gameObject.transform.children.ToList())
				DestroyNow(child.gameObject);
		}

		/// <summary>Copies the object with its children and components; references inside the copy
		/// point at the copies. Its scripts get Awake at once and Start before their next Update.</summary>
		internal static Object Instantiate(Object original) {
			GameObject source = original as GameObject ?? ((Component)original).gameObject;
			Dictionary<Object, Object> copies = new Dictionary<Object, Object>();
			GameObject copy = CopyTree(source, null, copies);
			copy.name = source.name + "(Clone)";
			foreach (Component component in copies.Values.OfType<Component>()) {
				for (Type t = component.GetType(); t != typeof(Component); t = t.BaseType) {
					foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
						if (field.GetValue(component) is Object reference && copies.TryGetValue(reference, out Object referenceCopy))
							field.SetValue(component, referenceCopy);
					}
				}
			}
			foreach (MonoBehaviour script in copies.Values.OfType<MonoBehaviour>().ToList())
				Made(script);
			return copies[original];
		}

		static GameObject CopyTree(GameObject source, Transform parent, Dictionary<Object, Object> copies) {
			GameObject copy = new GameObject(source.name) { tag = source.tag, activeSelf = source.activeSelf };
			RectTransform from = (RectTransform)source.transform, to = (RectTransform)copy.transform;
			to.localScale = from.localScale;
			to.offsetMin = from.offsetMin;
			to.offsetMax = from.offsetMax;
			to.SetParent(parent);
			copies[source] = copy;
			copies[from] = to;
			foreach (Component component in source.components.Where(c => c != from)) {
				Component componentCopy = (Component)component.Clone();
				componentCopy.gameObject = copy;
				componentCopy.OnCloned();
				copy.components.Add(componentCopy);
				copies[component] = componentCopy;
			}
			foreach (Transform child in source.transform.children)
				CopyTree(child.gameObject, to, copies);
			return copy;
		}
	}
}
