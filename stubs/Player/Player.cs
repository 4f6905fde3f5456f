// The player: a console stand-in for the engine's player, not the engine itself. It loads level 0,
// then reads commands from standard input, one a line, and hands the user's input on to the
// running scene (see README.md for the commands).
using System.Globalization;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public static class Player {
	static readonly Dictionary<Color, string> ColorNames = new Dictionary<Color, string> {
		{ Color.black, "black" }, { Color.grey, "grey" }, { Color.red, "red" }, { Color.green, "green" },
		{ Color.yellow, "yellow" }, { new Color(0f, 0f, 0f, 0f), "clear" }
	};

	public static void Main() {
		Start(0);
		string line;
		while (!Engine.QuitRequested && (line = Console.ReadLine()) != null) {
			line = line.Trim();
			if (line == string.Empty || line.StartsWith('#'))
				continue;
			try {
				Run(line);
			} catch (Exception e) {
				Console.WriteLine("error: " + e.GetType().Name + ": " + e.Message);
			}
		}
	}

	public static void Start(int level) {
		Scenes.Register();
		Engine.QuitRequested = false;
		Engine.LoadLevel(level);
		Engine.EndOfFrame();
	}

	/// <summary>Runs one command; what it destroys goes and a scene that it loads is swapped in when
	/// it ends.</summary>
	public static void Run(string line) {
		string[] words = line.Split(' ', 3);
		string target = words.Length > 1 ? words[1] : null;
		string rest = words.Length > 2 ? words[2] : string.Empty;
		switch (words[0]) {
		case "call": Call(target, rest); break;
		// The click goes straight to onClick, even on an inactive or non-interactable button; in
		// Unity a pointer click on such a button does nothing.
		case "click": Find(target).GetComponent<Button>().onClick.Invoke(); break;
		case "set": Set(Find(target), rest); break;
		case "send": Find(target).SendMessage(rest); break;
		case "key":
			Engine.keyDown = Enum.Parse<KeyCode>(target);
			Engine.Frame();
			break;
		case "wait":
			// Each second counts as exactly 60 frames here, unlike a real player, whose frame rate
			// varies: "wait 0.5" runs 30 frames, "wait 0" runs none, and the loop stops early once
			// a quit has been asked for.
			for (int i = (int)Math.Round(float.Parse(target, CultureInfo.InvariantCulture) * 60); i > 0 && !Engine.QuitRequested; i--)
				Engine.Frame();
			break;
		case "show":
			foreach (GameObject root in target == null ? Engine.objects.Where(o => o.transform.parent == null).ToList() : new List<GameObject> { Find(target) })
				Show(root, 0);
			break;
		default: throw new ArgumentException("unknown command " + words[0]);
		}
		Engine.EndOfFrame();
	}

	/// <summary>Presses a control wired to Script.Method, with the argument as the method takes it.</summary>
	static void Call(string target, string argument) {
		string[] names = target.Split('.');
		Type type = typeof(GameController).Assembly.GetType(names[0]) ?? throw new ArgumentException("no script " + names[0]);
		UnityEngine.Object script = UnityEngine.Object.FindObjectsOfType(type).FirstOrDefault() ?? throw new ArgumentException("no " + names[0] + " in the scene");
		MethodInfo method = type.GetMethod(names[1]) ?? throw new ArgumentException("no method " + target);
		object[] arguments = method.GetParameters().Select(p => Convert.ChangeType(argument, p.ParameterType, CultureInfo.InvariantCulture)).ToArray();
		try {
			method.Invoke(script, arguments);
		} catch (TargetInvocationException e) {
			ExceptionDispatchInfo.Capture(e.InnerException).Throw();
		}
	}

	static void Set(GameObject control, string value) {
		Slider slider = control.GetComponent<Slider>();
		Toggle toggle = control.GetComponent<Toggle>();
		if (slider != null)
			slider.value = float.Parse(value, CultureInfo.InvariantCulture);
		else if (toggle != null)
			toggle.isOn = bool.Parse(value);
		else
			control.GetComponent<InputField>().text = value;
	}

	/// <summary>An object by its name, or by its path where the name is not unique.</summary>
	public static GameObject Find(string path) {
		string[] names = path.Split('/');
		// Inactive objects are found as well, and no match or several matches throw, unlike
		// Unity's GameObject.Find, which skips inactive objects and returns null or a single
		// match.
		List<GameObject> found = Engine.objects.Where(o => o.name == names[0]).ToList();
		foreach (string name in names.Skip(1))
			found = found.Select(o => o.transform.FindChild(name)).Where(t => t != null).Select(t => t.gameObject).ToList();
		if (found.Count != 1)
			throw new ArgumentException((found.Count == 0 ? "no object " : "more than one object, give its path: ") + path);
		return found[0];
	}

	/// <summary>One line an object, indented: what the screen would show of it.</summary>
	static void Show(GameObject gameObject, int depth) {
		StringBuilder line = new StringBuilder(new string(' ', depth * 2) + gameObject.name);
		if (!gameObject.activeSelf)
			line.Append(" (inactive)");
		Text text = gameObject.GetComponent<Text>();
		if (text != null)
			line.Append(" \"" + text.text.Replace("\r\n", " / ") + "\"");
		Image image = gameObject.GetComponent<Image>();
		if (image != null && image.sprite != null)
			line.Append(" sprite=" + image.sprite.name);
		if (image != null && image.color != Color.white)
			line.Append(" color=" + (ColorNames.TryGetValue(image.color, out string colorName) ? colorName : Numbers(image.color.r, image.color.g, image.color.b, image.color.a)));
		Toggle toggle = gameObject.GetComponent<Toggle>();
		if (toggle != null)
			line.Append(" isOn=" + toggle.isOn);
		Slider slider = gameObject.GetComponent<Slider>();
		if (slider != null)
			line.Append(" value=" + Numbers(slider.value));
		InputField input = gameObject.GetComponent<InputField>();
		if (input != null)
			line.Append(" input=\"" + input.text + "\"");
		RectTransform rect = (RectTransform)gameObject.transform;
		if (rect.localScale.x != 1f || rect.localScale.y != 1f || rect.localScale.z != 1f)
			line.Append(" scale=" + Numbers(rect.localScale.x, rect.localScale.y, rect.localScale.z));
		if (rect.offsetMin.x != 0f || rect.offsetMin.y != 0f || rect.offsetMax.x != 0f || rect.offsetMax.y != 0f)
			line.Append(" offsetMin=" + Numbers(rect.offsetMin.x, rect.offsetMin.y) + " offsetMax=" + Numbers(rect.offsetMax.x, rect.offsetMax.y));
		Console.WriteLine(line);
		foreach (Transform child in gameObject.transform)
			Show(child.gameObject, depth + 1);
	}

	static string Numbers(params float[] values) {
		string joined = string.Join(", ", values.Select(v => v.ToString("0.##", CultureInfo.InvariantCulture)));
		return values.Length == 1 ? joined : "(" + joined + ")";
	}
}
