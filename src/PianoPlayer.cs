/*
 * A component on each piano key or falling note object. Awake takes the shared GameController,
 * PianoController and SongController from the object tagged "GameController", and finds up to
 * three lyric Text fields by tag. Touch entry plays and presses the key, and touch exit releases
 * it. OnDestroyAnimation uses the object's name to decide what to do. "TXT" shows the next lyric
 * lines, and "END" rewinds the song and resets the play button. Any other name is treated as a
 * note, which sounds only when its hand is on autoplay and is then destroyed. Lyric and track
 * positions live in SongController's index fields.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class PianoPlayer : MonoBehaviour {
	
	public bool autoPlay;
	/// <summary>
	/// Name of the tone this key plays. OnDestroyAnimation overwrites it with the object's name.
	/// </summary>
	public string pianoTone = "C4";
	public Text songText;
	public Text songText1;
	public Text songText2;
	private GameController gameController;
	private PianoController pianoController;
	private SongController songController;
	/// <summary>
	/// Copied from pianoTone in Start, so touch entry and exit keep using the key's configured tone
	/// even after pianoTone is overwritten.
	/// </summary>
	private string strActiveTone;
	
	private void Awake(){
		GameObject goPianoMain = GameObject.FindWithTag ("GameController");
		if (goPianoMain != null){
			gameController = goPianoMain.GetComponent<GameController>();
			pianoController = goPianoMain.GetComponent<PianoController>();
			songController = goPianoMain.GetComponent<SongController>();
		}
		else{
			gameController = new GameController();
			pianoController = new PianoController();
			songController = new SongController();
		}

		// Each lyric tag is optional. If no object has the tag, the Text set in the inspector, or
		// null, is kept, and later code checks for null.
		GameObject goSongText = GameObject.FindWithTag ("SongText");
		if (goSongText != null){
			songText = goSongText.GetComponent<Text>();
		}
	
		goSongText = GameObject.FindWithTag ("SongText1");
		if (goSongText != null){
			songText1 = goSongText.GetComponent<Text>();
		}
	
		goSongText = GameObject.FindWithTag ("SongText2");
		if (goSongText != null){
			songText2 = goSongText.GetComponent<Text>();
		}
	}
	
	private void Start (){
		strActiveTone = pianoTone;
		// With IsAutoPlay false, PianoAnimator does not release a touched key after its wait, so
		// the key stays down until OnTouchExit.
		gameController.IsAutoPlay = false;
	}
	
	public void OnTouchDown(){
	}
	
	public void OnTouchUp(){
	}
	
	public void OnTouchEnter(){
		PlayTone (pianoTone, 1);
	}
	
	public void OnTouchExit(){
		pianoController.TouchButton (strActiveTone, false, Color.white);
	}
	
	/// <summary>
	/// Releases the key after a 0.01 second delay.
	/// </summary>
	private IEnumerator TapAnimator (string p_strTone){
		yield return new WaitForSeconds(0.01f);
		pianoController.TouchButton (p_strTone, false, Color.white);
	}
	
	/// <summary>
	/// Stops playback, sets the song position, the three track indices and both lyric indices back
	/// to 0, then blanks each lyric Text that exists.
	/// </summary>
	public void ResetIndex (){
		songController.IsPlaying = false;
		songController.CurrentIndex = 0;
		songController.IdxTrack0 = 0;
		songController.IdxTrack1 = 0;
		songController.IdxTrack2 = 0;
	
		songController.IdxLyrics = 0;
		songController.IdxDisplayedLyrics = 0;
		
		if (songText != null) { //clear last song lyrics
			songText.text = string.Empty;
		}
		if (songText1 != null) { //clear last song lyrics
			songText1.text = string.Empty;
		}
		if (songText2 != null) { //clear last song lyrics
			songText2.text = string.Empty;
		}
	}
	
	/// <summary>
	/// true shows btnPlay and restores the system sleep timeout. false shows btnPause and keeps the
	/// screen from sleeping.
	/// </summary>
	private void SwitchPlayButton (bool isPlaying){
		GameObject goPlayer = GameObject.FindWithTag ("Player");
		if (goPlayer != null) {
			Image imgPlay = goPlayer.GetComponent<Image>();
			if (imgPlay != null){
				if (isPlaying){
					imgPlay.sprite = gameController.LoadSprite("Buttons/btnPlay");
					Screen.sleepTimeout = SleepTimeout.SystemSetting;
				}
				else{
					imgPlay.sprite = gameController.LoadSprite("Buttons/btnPause");
					Screen.sleepTimeout = SleepTimeout.NeverSleep;
				}
			}
		}
	}
	
	private void OnDestroyAnimation (){
		pianoTone = gameObject.name;
		
		if (pianoTone == "TXT" || pianoTone == "END") {
			if (pianoTone == "TXT"){
				// songText and songText1 show the line at IdxDisplayedLyrics. The count check
				// leaves them unchanged once every line has been shown.
				if (songText != null && songController.IdxDisplayedLyrics < songController.ActiveSong.lyrics.Count) {
					songText.text = songController.ActiveSong.lyrics[songController.IdxDisplayedLyrics].Text;
				}
				if (songText1 != null && songController.IdxDisplayedLyrics < songController.ActiveSong.lyrics.Count) {
						songText1.text = songController.ActiveSong.lyrics[songController.IdxDisplayedLyrics].Text;
				}
				// songText2 lists the lines after the current one, separated by line breaks. With
				// 4 lines and index 1 it becomes lyrics[2], a break, lyrics[3] and a final break,
				// because the last pass adds a separator but no text.
				if (songText2 != null) {
					songText2.text = string.Empty;
					int idx;
					for (idx = songController.IdxDisplayedLyrics; idx < songController.ActiveSong.lyrics.Count; idx ++){
						if (songText2.text != string.Empty) {
							songText2.text += "\r\n";
						}
						if (idx + 1 < songController.ActiveSong.lyrics.Count){
							songText2.text += songController.ActiveSong.lyrics[idx + 1].Text;
						}
					}
				}
			
				// Moves on, so the next TXT marker shows the following line.
				songController.IdxDisplayedLyrics ++;
			}
			else{					// "END"
				ResetIndex();
				SwitchPlayButton(true);
			}
			
			// Markers are destroyed at once, while notes below linger 2 seconds.
			Destroy(gameObject);
		}
		else{
			//find note values
			float fltVolume = 1.0f;
			// Without a NoteButton, the note plays at volume 1 for 0.2 seconds and holds the key
			// 0.2 seconds.
			float fltDuration = 0.2f;
			float fltLength = fltDuration;
			NoteButton nbNote = gameObject.GetComponent<NoteButton>();
			if (nbNote != null){
				fltVolume = nbNote.Volume;
				fltDuration = nbNote.Duration;
				
				// The key is held for 80% of the note's duration, but never less than 0.2 seconds.
				// A 0.5 second note holds 0.4 seconds, and a 0.2 second note holds 0.2 seconds,
				// raised from 0.16.
				fltLength = nbNote.Duration * 0.8f;
				if (fltLength < 0.2f) {
					fltLength = 0.2f;
				}
			}
			
			//note color
			Color btnColor = Color.white;
			Image imgKey = gameObject.GetComponent<Image>();
			if (imgKey != null) {
				// The color is captured before MagicScene recolors the note, so the key press uses
				// the note's own color. There, any note that is not fully transparent turns red.
				btnColor = imgKey.color;
				
				if (songController.PianoScene == "MagicScene"){
					if (imgKey.color.a != 0.0f) {
						imgKey.color = Color.red;
					}
				}
			}
			
			bool blnAutoPlay = false;
			// Tracks 0 and 1 are the right hand, tracks 2 and up the left hand; an object without
			// a NoteButton counts as the right hand.
			if (nbNote == null || nbNote.Track < 2) {
				if (gameController.IsRightHandAutoplay) {
					blnAutoPlay = true;
				}
			}
			else{
				if (gameController.IsLeftHandAutoplay) {
					blnAutoPlay = true;
				}
			}
			
			gameObject.tag = "Animated";
			
			// Notes for a hand that is not on autoplay make no sound and are simply removed after
			// 2 seconds.
			if (blnAutoPlay) {
				pianoController.PlayTone (pianoTone, fltVolume, fltDuration);
				StartCoroutine (SetButtonDown (pianoTone, fltLength, btnColor));
			}
			else{
				Destroy(gameObject, 2.0f);
			}
		}
	}
	
	/// <summary>
	/// Presses the key in the note's color, releases it after the given duration, then destroys
	/// this object 2 seconds later.
	/// </summary>
	private IEnumerator SetButtonDown (string p_strTone, float duration, Color color){
		pianoController.TouchButton (p_strTone, true, color);
		yield return new WaitForSeconds(duration);
		pianoController.TouchButton (p_strTone, false, color);
		Destroy(gameObject, 2.0f);
	}
	
	/// <summary>
	/// Needs an Image on this object. true shows btnPlay, and false shows btnPause.
	/// </summary>
	private void SetAutoplayButton (bool isAutoplay){
		Image imgVoice = gameObject.GetComponent<Image>();
		if (isAutoplay){
			imgVoice.sprite = gameController.LoadSprite("Buttons/btnPlay");
		}
		else{
			imgVoice.sprite = gameController.LoadSprite("Buttons/btnPause");
		}
	}
	
	/// <summary>
	/// Sound and press animation both use strActiveTone, at full volume for the given duration.
	/// </summary>
	private void PlayTone (string p_strTone, float duration = 1.0f){
		pianoController.PlayTone (strActiveTone, 1.0f, duration);
		StartCoroutine (PianoAnimator (strActiveTone));
	}
	
	/// <summary>
	/// Presses the key. After 0.2 seconds it releases the key only when IsAutoPlay is on.
	/// </summary>
	private IEnumerator PianoAnimator (string p_strTone){
		pianoController.TouchButton (p_strTone, true, Color.white);
		yield return new WaitForSeconds(0.2f);
		if (gameController.IsAutoPlay){
			pianoController.TouchButton (p_strTone, false, Color.white);
		}
	}
}
