/*
 * Animation-event handlers that destroy, pause or resume their object, plus Lyrics, a lyric line
 * with the tick at which it is reached.
 */
using UnityEngine;

public class ScrollingScript : MonoBehaviour {

	void DestroyAnimation () {
		Destroy(gameObject);
	}

	void PauseAnimation () { 
		animation.enabled = false;
	}

	void ResumeAnimation () { 
		animation.enabled = true;
	}
}
public class Lyrics {
	private int counter;
	private string text;

	public int Counter {
		set { counter = value; }
		get { return counter; }
	}
	public string Text {
		set { text = value; }
		get { return text; }
	}
}
