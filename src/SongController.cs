/*
 * Keeps the song catalogue, filters and favorites, loads a song's MIDI and lyrics, and plays MIDI
 * notes through a PianoController. All state lives in static fields behind instance properties, so
 * every SongController shares it and it persists across scene loads. Start parses the PLAYLIST
 * resource into SongList once. The filter methods read SongList, or FilteredList when isFiltered
 * is true, and return new lists. LoadSong fills ActiveSong's lyrics, and PlayMidiFile starts a
 * coroutine that steps through the loaded MIDI file frame by frame, passing note-on events to
 * ProcessMidi.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Midi;

public class SongController : MonoBehaviour {

    private static string pianoScene = "PianoScene";
    private static string pianoSceneSub = "Original";
	private static string groupCategory = "GC";
	private static string songCategory = "C";
	private static string prevCategory = string.Empty;
	private static string filterCategory = string.Empty;
    private static string keyword = string.Empty;

    /// <summary>
    /// This one shared instance is what LoadEmptySong puts back as the active song.
    /// </summary>
    private static Song emptySong = new Song();
	private static Song activeSong = emptySong;
    private static MidiFile objMidiFile;
    private static long currentIndex = 0;
    /// <summary>
    /// A percentage of normal speed: PlayMidi scales its tick step by playingSpeed / 100, so 50
    /// plays at half speed.
    /// </summary>
    private static int playingSpeed = 100;

    private static int idxTrack0 = 0;
    private static int idxTrack1 = 0;
    private static int idxTrack2 = 0;
	private static int idxLyrics = 0;
    private static int idxDisplayedLyrics = 0;

    private static bool isPlaying = false;
	private static bool isPaused = false;
	private static bool isClocked = false;

    /// <summary>
    /// SongList is filled only by Start. FilteredList holds whatever SetFilteredList last passed
    /// in.
    /// </summary>
    public static List<Song> SongList = new List<Song>();
	public static List<Song> FilteredList = new List<Song>();

    private PianoController pianoController;

	/// <summary>
	/// Each property reads and writes a static field, so a value set through one controller is seen
	/// by every other.
	/// </summary>
	public MidiFile midiFile {
		get { return objMidiFile; }
		set { objMidiFile = value; }
	}

    public string PianoScene {
        get { return pianoScene; }
        set { pianoScene = value; }
    }

    public string PianoSceneSub {
        get { return pianoSceneSub; }
        set { pianoSceneSub = value; }
    }

    public string GroupCategory {
		get { return groupCategory; }
		set { groupCategory = value; }
	}

	public string SongCategory {
		get { return songCategory; }
		set { songCategory = value; }
	}

	public string PrevCategory {
		get { return prevCategory; }
		set { prevCategory = value; }
	}

	public string FilterCategory {
		get { return filterCategory; }
		set { filterCategory = value; }
	}

    public string Keyword {
        get { return keyword; }
        set { keyword = value; }
    }

    public Song ActiveSong {
        get { return activeSong; }
        set { activeSong = value; }
    }

    public long CurrentIndex {
        get { return currentIndex; }
        set { currentIndex = value; }
    }

    public int PlayingSpeed {
        get { return playingSpeed; }
        set { playingSpeed = value; }
    }

    public int IdxTrack0 {
        get { return idxTrack0; }
        set { idxTrack0 = value; }
    }

    public int IdxTrack1 {
        get { return idxTrack1; }
        set { idxTrack1 = value; }
    }

    public int IdxTrack2 {
        get { return idxTrack2; }
        set { idxTrack2 = value; }
    }

    public int IdxLyrics {
        get { return idxLyrics; }
        set { idxLyrics = value; }
    }

    public int IdxDisplayedLyrics {
        get { return idxDisplayedLyrics; }
        set { idxDisplayedLyrics = value; }
    }

    public bool IsPlaying {
        get { return isPlaying; }
        set { isPlaying = value; }
    }

    public bool IsPaused {
        get { return isPaused; }
        set { isPaused = value; }
    }

    public bool IsClocked {
        get { return isClocked; }
        set { isClocked = value; }
    }

    void Awake() {
		GameObject objPianoControllerHolder = GameObject.FindWithTag ("GameController");
		// If nothing carries the GameController tag, a PianoController is constructed directly
		// instead.
		if (objPianoControllerHolder != null) {
			pianoController = objPianoControllerHolder.GetComponent<PianoController> ();
		} else {
			pianoController = new PianoController ();
		}
    }

    void Start() {
        // The Count check makes the playlist parse once per run, even when several controllers
        // start.
        if (SongList.Count == 0) {
            string strPlaylist = LoadPlaylist();
            if (strPlaylist == string.Empty)
                return;

            // Rows are separated by '}' and fields by '|', in the constructor's order: group,
            // category, id, language, year, popularity, difficulty, person count, lyrics flag,
            // title, description, artist. Quotes were already stripped by LoadPlaylist.
            string[] arrPlaylist = strPlaylist.Split('}');
            string[] arrSong;
            foreach (string strRow in arrPlaylist) {
                arrSong = strRow.Trim().Split('|');
                // Rows without exactly 12 fields are skipped, such as the empty piece after a
                // final '}'.
                if (arrSong.Length == 12) {
                    SongList.Add(new Song(arrSong[0], arrSong[1], arrSong[2], arrSong[3], arrSong[4], arrSong[5], arrSong[6], arrSong[7], arrSong[8], arrSong[9], arrSong[10], arrSong[11]));
                }
            }
			//Sorting in Alphabetical Order
            SongList.Sort((Song oList1, Song oList2) => oList1.Title.CompareTo(oList2.Title));
        }
    }

    //= Filtered List Section ==================================================

    public void SetFilteredList(List<Song> p_FilteredList) {
		// Keeps the given list reference itself, so later changes to that list show through
		// FilteredList.
		FilteredList = p_FilteredList;
	}

    //==========================================================================

    //= Song List Section ======================================================

    public bool IsSongCategory(string p_strCategory) {
		// False for the codes FF, FP, FN and FS and for an empty string, and true for any other
		// code.
		return (p_strCategory != "FF" 
			&& p_strCategory != "FP" 
			&& p_strCategory != "FN" 
			&& p_strCategory != "FS" 
			&& p_strCategory != string.Empty);
	}

	//Parameters: Song Category
	public List<Song> GetSongListByCategory(string p_strCategory) {
		
		// An empty category returns SongList itself, not a copy. Any other category returns a new
		// list of the exact matches.
		if (p_strCategory == string.Empty)
			return SongList; //return all songs

		return SongList.FindAll(delegate(Song s) {
            return s.Category.Equals(p_strCategory);
        });
	}
	
    //Parameters: Search keyword
    public List<Song> SearchInSongList(string p_strKeyword, bool isFiltered = false) {
        List<Song> tmpList;
        if (isFiltered) {
            tmpList = FilteredList;
        } else {
            tmpList = SongList;
        }

        // Only the song fields are lowercased, so the keyword must already be lowercase: "piano"
        // can match a title "Piano Man", but "Piano" never matches. An empty keyword matches every
        // song.
        return tmpList.FindAll(delegate (Song oFind) {
            return oFind.Title.ToLower().Contains(p_strKeyword)
            || oFind.Artist.ToLower().Contains(p_strKeyword)
            || oFind.Description.ToLower().Contains(p_strKeyword);
        });
    }

    //PLAYLIST Category --------------------------

    public List<Song> SearchOST(bool isFiltered = false) {
        List<Song> tmpList;
        if (isFiltered) {
            tmpList = FilteredList;
        } else {
            tmpList = SongList;
        }
        return tmpList.FindAll(delegate (Song oFind) {
            // Matches "ost" anywhere in the lowercased description, so "Movie OST" counts.
            return oFind.Description.ToLower().Contains("ost");
        });
    }

    public List<Song> FilterNewSongs(bool isFiltered = false)
    {
		List<Song> tmpList;
		if (isFiltered) {
			tmpList = FilteredList;
		} else {
			tmpList = SongList;
		}
        int intYear = DateTime.Now.Year;
        return tmpList.FindAll(delegate (Song oFind) {
            // Keeps songs from the current year and the two before it. With a current year Y, the
            // years Y, Y-1 and Y-2 match.
            return (oFind.Year == intYear || oFind.Year == (intYear - 1) || oFind.Year == (intYear - 2));
        });
    }

    public List<Song> FilterPopularSongs(bool isFiltered = false) {
		List<Song> tmpList;
		if (isFiltered) {
			tmpList = FilteredList;
		} else {
			tmpList = SongList;
		}
		return tmpList.FindAll(delegate (Song oFind) {
            // Only a popularity of 5 or more passes, so the default of 3 never does.
            return (oFind.Popularity > 4);
        });
    }

    public List<Song> FilterFavoriteSongs(bool isFiltered = false) {
		List<Song> tmpList;
		if (isFiltered) {
			tmpList = FilteredList;
		} else {
			tmpList = SongList;
		}
		string strFavorites = GetFavorites ();
		return tmpList.FindAll(delegate (Song oFind) {
			// Favorites are kept as "id;" pieces joined together, so an ID counts as a favorite
			// when the string contains it followed by ';'.
			return strFavorites.Contains(oFind.ID + ";");
		});
	}

    //--------------------------------------------
    
    public string LoadSong(string p_strID) {

        // Loads the MIDI file first, then looks up the song. Find returns null for an ID not in
        // SongList, and the Clear below needs a song, so p_strID must be in SongList.
        LoadMidiFile(p_strID);

        activeSong = SongList.Find(delegate(Song oFind) {
            return oFind.ID == p_strID;
        });
        activeSong.lyrics.Clear();

        // Returns an error message on failure and an empty string on success. The lyrics file must
        // hold exactly one '|', with the timed lyrics after it.
        activeSong.Content = LoadLyricsFile(activeSong.ID);
        if (activeSong.Content == string.Empty)
        {
            return "Lyrics file is not found!";
        }

        string[] arrContent = activeSong.Content.Split('|');
        string[] arrLyrics, arrTok;
        int lastVal = 0;
        if (arrContent.Length == 2)
        {
            // Quotes are stripped, entries end with '}', and each entry has the form
            // "counter{text".
            arrLyrics = arrContent[1].Replace("\"", string.Empty).Split('}');
            foreach (string line in arrLyrics)
            {
                arrTok = line.Trim().Split('{');
                if (arrTok.Length == 2)
                {
                    Lyrics oneLyric = new Lyrics();
                    oneLyric.Counter = int.Parse(arrTok[0]);
                    // A counter that repeats the last new value is moved 20 later. For
                    // "100{A}100{B}", A gets 100 and B gets 120. lastVal stays 100, so a third 100
                    // would also become 120. A first counter of 0 becomes 20, because lastVal
                    // starts at 0.
                    if (oneLyric.Counter == lastVal)
                    {
                        oneLyric.Counter += 20;
                    }
                    else
                    {
                        lastVal = oneLyric.Counter;
                    }
                    oneLyric.Text = arrTok[1];
                    activeSong.lyrics.Add(oneLyric);
                }
            }
        }
        else
        {
            return "Invalid lyrics file format!";
        }

        return string.Empty;
    }

    private void LoadMidiFile(string p_strFileName)
    {
        // The folder is the ID's text before its first '_'. "C_012" loads "Songs/Midi/C/C_012",
        // and an ID without '_' uses the whole ID as its folder.
        string[] arrCategory = p_strFileName.Split('_');

        midiFile = new MidiFile("Songs/Midi/" + arrCategory[0] + "/" + p_strFileName);
    }

    /// <summary>
    /// Rewrites each of these five flat note names as its sharp equivalent, for example "Bb" to
    /// "A#", wherever it appears in the text.
    /// </summary>
    private string ReplaceKeyTone(string p_strContent) {
        p_strContent = p_strContent.Replace("Bb", "A#");
        p_strContent = p_strContent.Replace("Ab", "G#");
        p_strContent = p_strContent.Replace("Gb", "F#");
        p_strContent = p_strContent.Replace("Eb", "D#");
        p_strContent = p_strContent.Replace("Db", "C#");
        return p_strContent;
    }

    public string LoadPlaylist() {
        TextAsset objPlaylist = (TextAsset)Resources.Load("Songs/PLAYLIST", typeof(TextAsset));
        // A missing PLAYLIST asset gives an empty string, which makes Start leave SongList empty.
        if (objPlaylist == null)
            return string.Empty;
        
        return objPlaylist.text.Replace("\"", string.Empty).Trim();
    }

    public string LoadLyricsFile(string p_strFileName)
    {
        
        string[] arrCategory = p_strFileName.Split('_');

        // Uses the same folder rule as LoadMidiFile. A missing asset returns an empty string,
        // which LoadSong reports as "Lyrics file is not found!".
        TextAsset objLyrics = (TextAsset)Resources.Load("Songs/Lyrics/" + arrCategory[0] + "/" + p_strFileName, typeof(TextAsset));
        if (objLyrics == null)
            return string.Empty;

        return objLyrics.text.Trim();
    }
    
	public void LoadEmptySong() {
		activeSong = emptySong;
	}
    
    //---------------------------------------------

	public bool IsFavorite(string p_id) {
		// PlayerPrefs returns an empty string when the key has never been set, so no ID counts as
		// a favorite yet.
		string strFavorites = PlayerPrefs.GetString ("Favorites");
		if (strFavorites.Contains (p_id + ";")) {
			return true;
		}
		return false;
	}

	public void AddFavorite(string p_id) {
		string strFavorites = PlayerPrefs.GetString ("Favorites");
		// Adding an ID that is already present changes nothing. Otherwise the new string is saved
		// at once.
		if (strFavorites.Contains (p_id + ";"))
			return;

		strFavorites += p_id + ";";
		PlayerPrefs.SetString ("Favorites", strFavorites);
		PlayerPrefs.Save ();
	}

	public void RemoveFavorite(string p_id) {
		string strNewFavorites = string.Empty;
		string strFavorites = PlayerPrefs.GetString ("Favorites");
		if (!strFavorites.Contains (p_id + ";"))
			return;

		// Rebuilds the list without empty pieces or exact matches, so removing "7" from "3;7;12;"
		// gives "3;12;".
		string[] arrFavorites = strFavorites.Split (';');
		foreach (string favorite in arrFavorites) {
			if (favorite != string.Empty && favorite != p_id) {
				strNewFavorites += favorite + ";";
			}
		}

		PlayerPrefs.SetString ("Favorites", strNewFavorites);
		PlayerPrefs.Save ();
	}

	public string GetFavorites() {
		return PlayerPrefs.GetString ("Favorites");
	}

    //---------------------------------------------
    
    public void PlayMidiFile(string p_strFileName) {
		
		LoadMidiFile (p_strFileName);

        // The coroutine runs on this MonoBehaviour and reads the static file just loaded.
        StartCoroutine(PlayMidi(midiFile));
	}

	IEnumerator PlayMidi(MidiFile midiFile)
	{
        // With a Tempo of 120 this is 0.5. The loop step is then deltaTime × speed / 100 /
        // fixedTempo × ticks per quarter note, so a 0.02 s frame at speed 100 with 480 ticks per
        // quarter note advances 19.2 ticks.
        float fixedTempo = (float)(60.0 / midiFile.Tempo);

        // These locals hide the static fields of the same names, so playback progress is not
        // stored in IdxTrack1 or IdxTrack2.
        int idxTrack1 = 0, idxTrack2 = 0;
        // Only the last two tracks play, or the only one. ProcessMidi halves the volume of the last
        // one.
        int track1 = Math.Max(midiFile.Tracks - 2, 0), track2 = midiFile.Tracks - 1;

        // Each played track needs at least one event. With a single track, track1 and track2 are
        // both 0, and the track2 > track1 check below keeps its events from playing twice.
        MidiEvent midiEvent1 = midiFile.Events[track1][idxTrack1++];
        MidiEvent midiEvent2 = midiFile.Events[track2][idxTrack2++];

        // Time advances by the ticks of each frame at the playing speed, and every event due by
        // that tick is played before waiting for the next frame.
        for (double i = 0; i < midiFile.MaxAbsoluteTime; i += Time.deltaTime * playingSpeed / 100f / fixedTempo * midiFile.DeltaTicksPerQuarterNote)
        {
            while (midiEvent1.AbsoluteTime <= i)
            {
                ProcessMidi(midiFile, midiEvent1);

                if (idxTrack1 < midiFile.Events[track1].Count)
                {
                    midiEvent1 = midiFile.Events[track1][idxTrack1++];
                }
                else
                {
                    break;
                }
            }

            while (track2 > track1 && midiEvent2.AbsoluteTime <= i)
            {
                ProcessMidi(midiFile, midiEvent2);

                if (idxTrack2 < midiFile.Events[track2].Count)
                {
                    midiEvent2 = midiFile.Events[track2][idxTrack2++];
                }
                else
                {
                    break;
                }
            }

            // Waits one frame, so the next step uses that frame's deltaTime.
            yield return null;
        }
    }

	private void ProcessMidi(MidiFile midiFile, MidiEvent midiEvent) {
        float intensity = 0;
		// Only NoteOn events make sound; every other command is ignored.
		if (midiEvent.CommandCode == MidiCommandCode.NoteOn) {
			NoteOnEvent noteOnEvent = (NoteOnEvent)midiEvent;

            // Velocity 0–127 maps to 0–1, so a velocity of 100 gives about 0.79, and about 0.39 on
            // the last track.
            intensity = noteOnEvent.Velocity / 127f;
            if (noteOnEvent.Track == (midiFile.Tracks - 1)) {
                intensity *= 0.5f;
            }

            pianoController.PlayTone(noteOnEvent.NoteName, intensity, 1f);
		}
	}
}
