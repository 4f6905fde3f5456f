/*
 * Plays the active song's MIDI data as moving note bars. Each frame Update hands the elapsed time
 * to PlayMidi, which spawns a bar for every note whose tick has been reached, adds lyric and end
 * markers, and advances the tick position. The play position and per-track indexes live on the
 * shared SongController; PlayMidi writes them back after each call and ResetIndex clears them.
 * Play, pause and stop toggle IsPlaying, the animators of spawned bars and the play-button sprite,
 * while a separate clock plays a sound once per second whenever IsClocked is set.
 */
using System;
using Midi;
using UnityEngine;
using UnityEngine.UI;

public class ScrollingController : MonoBehaviour {
	public GameObject blackPiano;
	public GameObject whitePiano;
	public GameObject scrollingButton;
	public GameObject scrollingParent;
	public Text songText;
	public Text songText1;
	public Text songText2;

	private GameController gameController;  
	private SongController songController;

	/// <summary>
	/// Seconds counted while the clock is on; prevTime holds the last whole second that played the
	/// sound.
	/// </summary>
	private float timer;
	private long currentTime;
	private long prevTime;
	/// <summary>
	/// Set once the END marker is spawned, so it appears a single time.
	/// </summary>
	private bool isSongCompleted;
	/// <summary>
	/// Start of the random lane window in the magic scene; it steps 0, 3, 6, 9 and back to 0.
	/// </summary>
	private int counter;
	/// <summary>
	/// Fraction of a tick carried over between frames.
	/// </summary>
	private double tickRemainder;

	void Awake() {
		GameObject pGameObject = GameObject.FindWithTag ("GameController");
		if (pGameObject != null) {
			this.gameController = pGameObject.GetComponent<GameController>();
			this.songController = pGameObject.GetComponent<SongController>();
		}else{
			this.gameController = new GameController();
			this.songController = new SongController();
		}
	}

	// Use this for initialization
	void Start () {
		this.ScaleScrollingBar ();
		// With a loaded song, playback starts from the beginning; ResetIndex clears IsPlaying, so
		// it is set again afterwards.
		if (songController.ActiveSong.ID != string.Empty) {
			Debug.Log (songController.midiFile.ToString()); 
			ResetIndex ();
			songController.IsPlaying = true;
			SwitchPlayButton(false);
		}else{
			songController.IsPlaying = false;
		}
	}
	
	/// <summary>
	/// Widens bar spacing on wider screens. Example: a 16:9 screen has an aspect of about 1.78,
	/// which falls in the band up to 1.8 and gives 3.6; a 4:3 screen (1.33) gives 2.0.
	/// </summary>
	private void ScaleScrollingBar() {
		float fScale = Camera.main.aspect;
		float fSpace = 3.0f;
		if (fScale <= 1.51f) {
			fSpace = 2.0f;
		} else if (fScale <= 1.61f) {
			fSpace = 2.6f;
		} else if (fScale <= 1.68f) {
			fSpace = 3.0f;
		} else if (fScale <= 1.71f) {
			fSpace = 3.2f;
		} else if (fScale <= 1.8f) {
			fSpace = 3.6f;
		} else {
			fSpace = 4.0f;
		}
		HorizontalLayoutGroup eaHorizontalLayoutGroup = scrollingParent.GetComponent<HorizontalLayoutGroup> ();
		eaHorizontalLayoutGroup.spacing = fSpace;
	}

	public void ResetIndex() {
		songController.IsPlaying = false;
		songController.CurrentIndex = 0; 
		songController.IdxTrack0 = 0;
		songController.IdxTrack1 = 0;
		songController.IdxTrack2 = 0;
		songController.IdxLyrics = 0;
		songController.IdxDisplayedLyrics = 0;
		if (songText != null) {
			songText.text = string.Empty;
		}
		if (songText1 != null && songText2 != null) {
			this.ResetLyrics ();
		}
	}
	
	/// <summary>
	/// Puts the whole lyric text into songText2, each line preceded by a line break, and empties
	/// songText1.
	/// </summary>
	private void ResetLyrics() {
		songText1.text = string.Empty;
		songText2.text = string.Empty; 
		for (int i = 0; i < songController.ActiveSong.lyrics.Count; i++) {
			songText2.text += "\r\n" + songController.ActiveSong.lyrics[i].Text;
		}
	}

	void Update() {
		if (songController.IsPlaying) {
			this.PlayMidi(songController.midiFile, Time.deltaTime);
		} 
		if(songController.IsClocked) {
			timer += Time.deltaTime;
			// The sound plays whenever the whole-second part changes, e.g. timer 0.98 to 1.01
			// moves it from 0 to 1.
			currentTime = (long)timer;
			if (currentTime != prevTime) {
				prevTime = currentTime;
				this.audio.PlayOneShot(audio.clip);
			}
		}else{
			timer = 0f;
		}
	}

	private void PlayMidi(Midi.MidiFile midiFile, float deltaTime) {
		int idxTrack0 = songController.IdxTrack0;
		int idxTrack1 = songController.IdxTrack1;
		int idxTrack2 = songController.IdxTrack2;
		int idxLyrics = songController.IdxLyrics;
		long currentIndex = songController.CurrentIndex;
		int track0, track1, track2;
		// With fewer than two tracks only track 0 is read, through the track1 loop; with two
		// tracks, tracks 0 and 1 go through the track1 and track2 loops; with three or more, track
		// 0, the second-to-last and the last are read, and any tracks in between are not.
		if (midiFile.Tracks < 2) {
			track0 = 0;
			track1 = 0;
			track2 = 0;
		}else{
			track0 = 0;
			track1 = midiFile.Tracks - 2;
			track2 = midiFile.Tracks - 1; 
		}
		if (track1 > 0 && idxTrack0 < midiFile.Events[track0].Count) {
			MidiEvent midiEvent = midiFile.Events [track0] [idxTrack0];
			// Every event at or before the current tick is handled in one frame, so a large step
			// can spawn several notes at once; the index stops at the end of the track.
			while (midiEvent.AbsoluteTime <= currentIndex) {
				this.ProcessMidi (midiFile, midiEvent, idxTrack0);
				idxTrack0++;
				if (idxTrack0 < midiFile.Events [track0].Count) {
					midiEvent = midiFile.Events [track0] [idxTrack0];
				}else{
					break;
				}
			}
		}
		if (idxTrack1 < midiFile.Events[track1].Count) {
			MidiEvent midiEvent = midiFile.Events [track1] [idxTrack1];
			while (midiEvent.AbsoluteTime <= currentIndex) {
				this.ProcessMidi (midiFile, midiEvent, idxTrack1);
				idxTrack1++;
				if (idxTrack1 < midiFile.Events [track1].Count) {
					midiEvent = midiFile.Events [track1] [idxTrack1];
				}else{
					break;
				}
			}
		}
		if (track2 > 0 && idxTrack2 < midiFile.Events[track2].Count) {
			MidiEvent midiEvent = midiFile.Events [track2] [idxTrack2];
			while (midiEvent.AbsoluteTime <= currentIndex) {
				this.ProcessMidi (midiFile, midiEvent, idxTrack2);
				idxTrack2++;
				if (idxTrack2 < midiFile.Events [track2].Count) {
					midiEvent = midiFile.Events [track2] [idxTrack2];
				}else{
					break;
				}
			}
		}
		// At most one lyric line is passed per frame; a line with Counter 0 moves the index on
		// without spawning a marker.
		if (idxLyrics < songController.ActiveSong.lyrics.Count) {
			if (songController.ActiveSong.lyrics[idxLyrics].Counter <= currentIndex) {
				if (songController.ActiveSong.lyrics[idxLyrics].Counter != 0) {
					this.DisplayScrollingBar("TXT");
				}
				idxLyrics++;
			}
		}
		if (currentIndex >= midiFile.MaxAbsoluteTime) {
			if (!isSongCompleted) {
				this.DisplayScrollingBar("END");
				isSongCompleted = true;
			}
		}
		// Tick step = tempo(bpm) × speed% / 100 × seconds × ticks per quarter / 60. For example,
		// 120 bpm at 100% with 480 ticks over 0.016 s gives 15.36: 15 ticks now, and the 0.36
		// left over is carried to the next frame.
		tickRemainder += songController.midiFile.Tempo * songController.PlayingSpeed / 100d * deltaTime * songController.midiFile.DeltaTicksPerQuarterNote / 60d; 
		currentIndex += (long)tickRemainder;
		tickRemainder -= (long)tickRemainder;
		// The advanced values are written back so the next frame and ResetIndex see them.
		songController.CurrentIndex = currentIndex;
		songController.IdxTrack0 = idxTrack0;
		songController.IdxTrack1 = idxTrack1;
		songController.IdxTrack2 = idxTrack2;
		songController.IdxLyrics = idxLyrics;
	}

	public void Button_Stop_Click() {
		if (songController.IsPlaying) {
			songController.IsPlaying = false;
		}
		// Stopping destroys every bar tagged Animation instead of pausing it, then rewinds to the
		// start.
		this.SetAnimationStatus (true, true);
		this.ResetIndex ();
		this.SwitchPlayButton (true);
	}

	private void SetAnimationStatus(bool isEnabled, bool isDestroy) {
		// Scans all GameObjects in the scene; those tagged Animation are destroyed or have their
		// Animator switched on or off.
		UnityEngine.Object[] animatedObjs = UnityEngine.Object.FindObjectsOfType(typeof(GameObject));
		foreach (GameObject animatedObj in animatedObjs) {  
			if (animatedObj.tag == "Animation") {
				if (isDestroy) {
					UnityEngine.Object.Destroy(animatedObj);
				}else{
					Animator eaAnimator = animatedObj.GetComponent<Animator>();
					if (eaAnimator != null) {  
						eaAnimator.enabled = isEnabled;
					}
				}
			}  
		} 
	}

	public void Button_Play_Click() {
		// Without a loaded song the button returns to the playlist.
		if (songController.ActiveSong.ID != string.Empty) {
			if (songController.IsPlaying) {
				songController.IsPlaying = false;
				this.SetAnimationStatus(false, false);
				this.SwitchPlayButton (true);
			}else{
				songController.IsPlaying = true;
				this.SetAnimationStatus(true, false);
				this.SwitchPlayButton (false);
				// A song paused past its end keeps its end marker, so a second one is not spawned.
				if (songController.CurrentIndex < songController.midiFile.MaxAbsoluteTime) {
					isSongCompleted = false;
				}
			}
		}else{
			Application.LoadLevel("PlaylistScene");
		}
	}

	private void ProcessMidi(Midi.MidiFile midiFile, Midi.MidiEvent midiEvent, int idxTone) {
		GameObject instantiateObj;
		switch (midiEvent.CommandCode) {
		case MidiCommandCode.NoteOn :
			NoteOnEvent noteOnEvent = (NoteOnEvent)midiEvent;
			string strNoteName = noteOnEvent.NoteName;
			// Note length in seconds is ticks / ticks per quarter × 60 / tempo. Example: 240 ticks
			// at 480 per quarter and 120 bpm gives 0.5 × 0.5 = 0.25 s.
			float fltNoteDuration = (float)noteOnEvent.NoteLength/midiFile.DeltaTicksPerQuarterNote * (60f/(float)midiFile.Tempo);
			// MIDI velocity 0–127 is mapped to 0–1; 64 gives about 0.5.
			float fltVolume = noteOnEvent.Velocity/127f;
			string strGameObjectName = strNoteName;
            if (songController.PianoScene == "MagicScene") {
                // The magic scene ignores pitch and picks a lane named by a number from counter to
                // counter+4; since counter steps by 3 modulo 12, the names range from 0 to 13.
                int iRandom = UnityEngine.Random.Range (counter+0, counter+5);
                counter = (counter + 3) % 12;
	            strGameObjectName = iRandom.ToString ();
			}

			Transform parentTransform = scrollingParent.transform.FindChild(strGameObjectName);
			// Notes with no matching lane under scrollingParent are dropped.
			if (parentTransform != null) {
				instantiateObj = Instantiate (scrollingButton) as GameObject;
				instantiateObj.name = strNoteName;
				if (songController.PianoScene != "MagicScene") {
					// Bar height follows duration with a floor of 0.1, so very short notes stay
					// visible.
					float buttonHeight = (fltNoteDuration<0.1f)?0.1f:fltNoteDuration;
					instantiateObj.transform.localScale = new Vector3 (1f, buttonHeight, 1f); 
				}

				Image eaImage = instantiateObj.GetComponent<Image> ();
				// With more than two tracks, notes of the last track play at half volume and are
				// drawn green, or transparent in the magic scene.
				if (midiFile.Tracks > 2 && noteOnEvent.Track == (midiFile.Tracks-1)) {
					fltVolume *= 0.5f;
					if (songController.PianoScene == "MagicScene") {
						eaImage.color = new Color (0f, 0f, 0f, 0f);
					} else {
						eaImage.color = Color.green;
					}
				}
				NoteButton eaNoteButton = instantiateObj.GetComponent<NoteButton> ();
				if (eaNoteButton != null) {
					eaNoteButton.NoteNumber = noteOnEvent.NoteNumber;
					eaNoteButton.NoteName = noteOnEvent.NoteName;
					eaNoteButton.Track = noteOnEvent.Track;
					eaNoteButton.AbsoluteTime = noteOnEvent.AbsoluteTime;
					eaNoteButton.IdxTone = idxTone;
					eaNoteButton.Volume = fltVolume;
					eaNoteButton.Duration = fltNoteDuration;
				} 
				instantiateObj.transform.SetParent (parentTransform, false);
			}
			break;
		case MidiCommandCode.MetaEvent :
			MetaEvent eaMetaEvent = (MetaEvent)midiEvent;
			// A tempo change is written to the file object, so later tick steps and note durations
			// use the new tempo.
			if (eaMetaEvent.MetaEventType == MetaEventType.SetTempo) {
				TempoEvent eaTempoEvent = (TempoEvent)midiEvent;
				songController.midiFile.Tempo = eaTempoEvent.Tempo;
				Debug.Log ("Change Tempo: " + songController.midiFile.Tempo);
			}
			break;
		}
	}

	/// <summary>
	/// Spawns an invisible marker bar named "TXT" or "END" in lane A0; no NoteButton values are set
	/// on it.
	/// </summary>
	private void DisplayScrollingBar(string p_strTone) {
		GameObject instantiateObj;
		Transform parentTransform = scrollingParent.transform.FindChild("A0");
		if (parentTransform != null) {
			instantiateObj = Instantiate (scrollingButton) as GameObject;
			instantiateObj.name = p_strTone;
			Image eaImage = instantiateObj.GetComponent<Image> ();
			eaImage.color = new Color (0f, 0f, 0f, 0f); 
			instantiateObj.transform.SetParent (parentTransform, false);
		}
	}

	/// <summary>
	/// True shows the play sprite and lets the screen sleep as the system decides; false shows the
	/// pause sprite and keeps the screen awake during playback.
	/// </summary>
	private void SwitchPlayButton(bool isPlaying) {
		GameObject eaGameObject = GameObject.FindWithTag ("Player");
		if (eaGameObject != null) {
			Image eaImage = eaGameObject.GetComponent<Image>();
			if (eaImage != null) {
				if (isPlaying) {
					eaImage.sprite = gameController.LoadSprite("Buttons/btnPlay");
					Screen.sleepTimeout = SleepTimeout.SystemSetting; 
				}else{
					eaImage.sprite = gameController.LoadSprite("Buttons/btnPause");
					Screen.sleepTimeout = SleepTimeout.NeverSleep; 
				}
			}
		}
	}
}
