// Stand-in for the game engine's UI classes (UnityEngine.UI): not the engine itself. They hold
// what the screen would show; the player's "show" command prints it.
using UnityEngine.Events;

namespace UnityEngine.UI {
	public class Text : Behaviour {
		public string text = string.Empty;
	}

	public class Image : Behaviour {
		public Sprite sprite;
		public Color color = Color.white;
	}

	public class Button : Behaviour {
		public UnityEvent onClick = new UnityEvent();

		// Listeners added at run time stay with the button they were added to.
		protected internal override void OnCloned() {
			onClick = new UnityEvent();
		}
	}

	public class Toggle : Behaviour {
		public bool isOn;
	}

	public class Slider : Behaviour {
		public float value;
	}

	public class InputField : Behaviour {
		public string text = string.Empty;
	}

	public class HorizontalLayoutGroup : Behaviour {
		public float spacing;
	}
}

namespace UnityEngine.Events {
	public class UnityEvent {
		readonly List<Action> listeners = new List<Action>();

		public void AddListener(Action call) {
			listeners.Add(call);
		}

		public void Invoke() {
			foreach (Action call in listeners.ToList())
				call();
		}
	}
}
