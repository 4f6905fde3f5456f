/*
 * Checks the rules the job tests rest on, one area at a time: playlist and lyrics reading,
 * filtering and search, favourites, MIDI parsing, playback timing and layout. Game.Start resets
 * the shared state, but songs added straight to the static SongList are removed in a finally block
 * so that later tests still see seven.
 */
using Midi;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The rules, branches and error paths that the jobs rest on.</summary>
public class RuleTests {
	[Fact]
	public void SongControllerReadsThePlaylistAndTheLyricsCounters() {
		Game.Start(0);
		List<Song> songs = SongController.SongList;
		Assert.Equal(7, songs.Count);
		// O_01 never makes the list, and the rows come back sorted by title.
		Assert.DoesNotContain(songs, s => s.ID == "O_01");
		Assert.Equal("Ode to Joy", songs.Single(s => s.ID == "C_01").Title);
		Assert.Equal(songs.Select(s => s.Title).OrderBy(t => t), songs.Select(s => s.Title));
		Game.Songs.LoadSong("C_01");
		// Loading the same song twice still returns the empty string that means success.
		Assert.Equal(string.Empty, Game.Songs.LoadSong("C_01"));
		Assert.Equal(new[] { 480, 1440, 1460, 2400 }, Game.Songs.ActiveSong.lyrics.Select(l => l.Counter));
		Assert.Equal("Lyrics file is not found!", Game.Songs.LoadSong("C_02"));
		// T_01 and T_02 are added by hand to reach test lyrics files; the group GT is what the
		// cleanup removes.
		songs.Add(new Song("GT", "T", "T_01", "EN", "2020", "3", "E", "1", "Y", "Test", "", "Tester"));
		songs.Add(new Song("GT", "T", "T_02", "EN", "2020", "3", "E", "1", "Y", "Test", "", "Tester"));
		try {
			Assert.Equal(string.Empty, Game.Songs.LoadSong("T_01"));
			// Equal counters are kept, not merged.
			Assert.Equal(new[] { 480, 500, 500 }, Game.Songs.ActiveSong.lyrics.Select(l => l.Counter));
			Assert.Equal("Invalid lyrics file format!", Game.Songs.LoadSong("T_02"));
		} finally {
			songs.RemoveAll(s => s.Group == "GT");
		}
	}

	[Fact]
	public void SongControllerFiltersSearchesAndKeepsFavourites() {
		Game.Start(0);
		int year = DateTime.Now.Year;
		// The years are this year, two back, three back and next year; the sixth argument
		// alternates 4 and 5; only T_2 carries Night Rain and only T_1 River Band.
		Game.Songs.SetFilteredList(new[] { year, year - 2, year - 3, year + 1 }.Select((y, i) => new Song("GT", "T", "T_" + i, "EN", y.ToString(), (4 + i % 2).ToString(), "E", "1", "N", "Title " + i, i == 2 ? "Night Rain" : "", i == 1 ? "River Band" : "Band")).ToList());
		// New keeps this year and two years back, and drops three years back and next year.
		Assert.Equal(new[] { "T_0", "T_1" }, Game.Songs.FilterNewSongs(true).Select(s => s.ID));
		// Popular keeps T_1 and T_3, the songs with 5.
		Assert.Equal(new[] { "T_1", "T_3" }, Game.Songs.FilterPopularSongs(true).Select(s => s.ID));
		// Search ignores case and matches the title, the River Band field and Night Rain alike.
		Assert.Equal("T_3", Game.Songs.SearchInSongList("title 3", true).Single().ID);
		Assert.Equal("T_1", Game.Songs.SearchInSongList("river", true).Single().ID);
		Assert.Equal("T_2", Game.Songs.SearchInSongList("rain", true).Single().ID);
		// Without true, the search runs over the whole playlist, in list order.
		Assert.Equal(new[] { "C_02", "C_01" }, Game.Songs.SearchInSongList("beethoven").Select(s => s.ID));
		// Filter codes and the empty string are not categories; KR is.
		Assert.All(new[] { "FF", "FP", "FN", "FS", "" }, c => Assert.False(Game.Songs.IsSongCategory(c)));
		Assert.True(Game.Songs.IsSongCategory("KR"));
		foreach (string id in new[] { "A_1", "B_2", "A_1", "C_3" })
			Game.Songs.AddFavorite(id);
		// The repeated A_1 is stored only once.
		Assert.Equal("A_1;B_2;C_3;", Game.Songs.GetFavorites());
		Game.Songs.RemoveFavorite("B_2");
		Assert.Equal("A_1;C_3;", Game.Songs.GetFavorites());
	}

	[Fact]
	public void MidiFileNamesNotesAndReadsLengthsAndTempo() {
		// Note 22 is named A#0 and carries its track number.
		Assert.Contains(new MidiFile("Songs/Midi/I/I_01").Events[2].OfType<NoteOnEvent>(), n => n.NoteNumber == 22 && n.NoteName == "A#0" && n.Track == 2);
		MidiFile file = new MidiFile("Songs/Midi/E/E_01");
		List<NoteOnEvent> notes = file.Events[1].OfType<NoteOnEvent>().ToList();
		Assert.Equal(6, notes.Count);
		// The first note is C4 at velocity 100, with a length of 480.
		Assert.Equal(("C4", 100, 480), (notes[0].NoteName, notes[0].Velocity, notes[0].NoteLength));
		// Note-offs sit between the note-ons in a track's event list.
		Assert.Equal(MidiCommandCode.NoteOff, file.Events[1][1].CommandCode);
		Assert.Equal(3840, file.MaxAbsoluteTime);
		Assert.Equal(120, new MidiFile("Songs/Midi/C/C_01").Tempo);
		Assert.Equal(120, new MidiFile("Songs/Midi/T/T_01").Tempo);
	}

	[Fact]
	public void ScrollingControllerPlaysFilesOfOneTwoAndThreeTracks() {
		// K_01 and KR_01 each sound their seven notes at 0.79 within 7 s.
		foreach (string id in new[] { "K_01", "KR_01" }) {
			Game.Start(2, id);
			string played = Game.Run("wait 7");
			Assert.Equal(7, Game.Count(played, "sound: "));
			Assert.Equal(7, Game.Count(played, " 0.79\n"));
		}
		Game.Start(2, "KR_01");
		// With the first lyric forced to counter 0, the displayed-lyrics index reaches 2 by 5.5 s.
		Game.Songs.ActiveSong.lyrics[0].Counter = 0;
		Game.Run("wait 5.5");
		Assert.Equal(2, Game.Songs.IdxDisplayedLyrics);
		Assert.Equal(1, Game.Count(Game.Show("scrollingParent/A0"), "END"));
		Game.Start(2, "C_01");
		Game.Songs.PlayingSpeed = 50;
		Game.Run("wait 1");
		// At half speed and tempo 120, CurrentIndex moves 480 in one second, which fits 480 ticks
		// a beat: 120/60*480*0.5 = 480.
		Assert.Equal(480, Game.Songs.CurrentIndex);
		Game.Songs.PlayingSpeed = 100;
		Game.Run("wait 1.6");
		// C_01 changes tempo to 80 partway through; one second at full speed then advances 640,
		// which is 80/60*480.
		Assert.Equal(80, Game.Songs.midiFile.Tempo);
		long before = Game.Songs.CurrentIndex;
		Game.Run("wait 1");
		Assert.Equal(640, Game.Songs.CurrentIndex - before);
		HorizontalLayoutGroup columns = Player.Find("scrollingParent").GetComponent<HorizontalLayoutGroup>();
		// Column spacing is 3.6 at the starting aspect and 2.0 after a 1.5 aspect and a fresh
		// Start.
		Assert.Equal(3.6f, columns.spacing);
		Camera.main.aspect = 1.5f;
		Game.Run("send ScrollingController Start");
		Assert.Equal(2.0f, columns.spacing);
	}

	[Fact]
	public void PianoPlayerLightsKeysAndAutoplaysTheRightOrLeftHand() {
		Game.Start(2, "C_02");
		// E5's key is grey at 2.15 s and cleared by 2.25 s.
		Assert.Contains("color=grey", Game.Run("wait 2.15", "show objPianoWhite/E5"));
		Assert.DoesNotContain("color", Game.Run("wait 0.1", "show objPianoWhite/E5"));
		Game.Start(2, "E_01");
		Game.Settings.IsRightHandAutoplay = false;
		// With right-hand autoplay off, C4 stays silent and its bar waits on screen while C2 still
		// sounds; two seconds later the bar is gone.
		string played = Game.Run("wait 2.35", "show objPianoWhite/C4", "show scrollingParent/C4");
		Assert.DoesNotContain("Sounds/Piano/C4", played);
		Assert.Contains("sound: Sounds/Piano/C2", played);
		Assert.Contains("  C4 scale", played);
		Assert.EndsWith("\nC4\n", Game.Run("wait 2", "show scrollingParent/C4"));
		Game.Settings.IsRightHandAutoplay = true;
		Game.Start(2, "E_01");
		// With autoplay back on, C4's key lights and clears as E5's did.
		Assert.Contains("color=grey", Game.Run("wait 2.35", "show objPianoWhite/C4"));
		Assert.DoesNotContain("color", Game.Run("wait 0.1", "show objPianoWhite/C4"));
	}

	[Fact]
	public void PianoAndMagicScreensPlaceTheTitleAndTheKeyboard() {
		Game.Start(2, "C_01");
		Assert.Contains("\"Ode to Joy [Symphony No. 9]\"", Game.Show("songtitleText"));
		Game.Run("call PianoSceneScript.Button_ModeFullButton_Click");
		// Full-button mode lifts the keyboard and keys to these offsets; the other two modes put
		// them back at 0.
		Assert.Equal((190f, 190f, 50f, 184f), (Game.Rect("objKeyboard").offsetMin.y, Game.Rect("objPianoWhite").offsetMax.y, Game.Rect("objPianoBlack").offsetMin.y, Game.Rect("objBackTop").offsetMin.y));
		Game.Run("call PianoSceneScript.Button_ModeScrollingBar_Click");
		Assert.Equal((0f, 0f), (Game.Rect("objKeyboard").offsetMax.y, Game.Rect("objPianoBlack").offsetMin.y));
		Game.Run("call PianoSceneScript.Button_ModeFullButton_Click", "call PianoSceneScript.Button_ModeSheetMusic_Click");
		Assert.Equal((0f, 0f), (Game.Rect("objKeyboard").offsetMax.y, Game.Rect("objPianoBlack").offsetMin.y));
		Game.Start(2, "C_02");
		Game.Run("call PianoSceneScript.Button_ModeFullButton_Click");
		// For C_02, the same mode places the keyboard at 225.
		Assert.Equal(225f, Game.Rect("objKeyboard").offsetMax.y);
		Game.Start(3, "C_01");
		Assert.Contains("\"Ode to Joy [Symphony No. 9]\"", Game.Show("songtitleText"));
		Game.Start(3, "E_02");
		Assert.Contains("\"Autumn Leaves Over The River / [Original Soundtrack Version]\"", Game.Show("songtitleText"));
	}

	[Fact]
	public void PlaylistShowsIconsAndFallsBackToEnglishForFilters() {
		Game.Start(1);
		Game.Run("call PlaylistSceneScript.Button_Page_Switcher_Click C");
		// Each row holds the song ID, then the expected difficulty, title and artist icon names.
		string[] rows = { "C_02 hard music3 people3", "K_01 easy music1 people3", "E_01 normal music2 woman1", "E_02 hard music3 people1", "I_01 hard music3 people2", "KR_01 normal music2 man2", "C_01 easy music1 man1" };
		foreach (string[] row in rows.Select(r => r.Split(' '))) {
			string shown = Game.Show(row[0]);
			Assert.Contains("Img_Difficulty sprite=Pictures/Icons/icon-" + row[1], shown);
			Assert.Contains("Img_Title sprite=Pictures/Icons/icon-" + row[2], shown);
			Assert.Contains("Img_Artist sprite=Pictures/Icons/icon-" + row[3], shown);
		}
		// K_01's artist is shown as Anonymous, and C_02, which has no lyrics file, gets the empty
		// lyrics icon.
		Assert.Contains("Artist \"Anonymous\"", Game.Show("K_01"));
		Assert.Contains("icon-empty", Game.Show("C_02/Img_Lyrics"));
		foreach (string filter in new[] { "FF", "FN", "FP" }) {
			Game.Start(1);
			Game.Songs.SongCategory = string.Empty;
			Game.Run("call PlaylistSceneScript.Button_Page_Switcher_Click " + filter);
			// With no category set, each filter falls back to E in both the field and PlayerPrefs
			// and records its own code.
			Assert.Equal(("E", "E", filter), (Game.Songs.SongCategory, PlayerPrefs.GetString("SongCategory"), Game.Songs.FilterCategory));
		}
	}
}
