using UnityEngine;

/// <summary>
/// The note that a falling bar stands for, set by ScrollingController and read by PianoPlayer.
/// </summary>
public class NoteButton : MonoBehaviour {
	public int NoteNumber;
	public string NoteName;
	public int Track;
	public long AbsoluteTime;
	public int IdxTone;
	public float Volume;
	public float Duration;
}
