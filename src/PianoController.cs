using UnityEngine;
using UnityEngine.UI;
using System.Collections;

/// <summary>
/// Sounds tones in the chosen instrument and shows keys pressed or released.
/// </summary>
public class PianoController : MonoBehaviour {

	public GameObject objPianoWhite;
	public GameObject objPianoBlack;

	private GameController gameController;

	void Awake() {
		gameController = GetComponent<GameController> ();
	}

	/// <summary>
	/// Plays "Sounds/[PianoType]/[tone]" on an AudioSource of its own, stopped after the duration.
	/// </summary>
	public void PlayTone(string p_strTone, float p_fltVolume, float p_fltDuration) {
		AudioClip objClip = (AudioClip)Resources.Load ("Sounds/" + gameController.PianoType + "/" + p_strTone, typeof(AudioClip));
		if (objClip == null)
			return;

		AudioSource objSource = gameObject.AddComponent<AudioSource> ();
		objSource.clip = objClip;
		objSource.volume = p_fltVolume;
		objSource.Play ();
		StartCoroutine (StopTone (objSource, p_fltDuration));
	}

	private IEnumerator StopTone(AudioSource p_objSource, float p_fltDuration) {
		yield return new WaitForSeconds (p_fltDuration);
		p_objSource.Stop ();
		Destroy (p_objSource);
	}

	/// <summary>
	/// A pressed key takes the colour, grey for white; a released key gets its own colour back.
	/// </summary>
	public void TouchButton(string p_strTone, bool p_isDown, Color p_color) {
		Transform objKey = objPianoWhite.transform.FindChild (p_strTone);
		bool isWhite = objKey != null;
		if (!isWhite) {
			objKey = objPianoBlack.transform.FindChild (p_strTone);
		}
		if (objKey == null)
			return;

		Image imgKey = objKey.GetComponent<Image> ();
		if (p_isDown) {
			imgKey.color = (p_color == Color.white) ? Color.grey : p_color;
		} else {
			imgKey.color = isWhite ? Color.white : Color.black;
		}
	}
}
