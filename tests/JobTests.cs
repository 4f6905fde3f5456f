/*
 * Walks through each job of the game as a player would. Every test opens a level with Game.Start,
 * feeds commands such as send, call, key, click, set, wait and show, and checks the printed text
 * along with PlayerPrefs and the shared Songs and Settings state. In show output, a name followed
 * by a bare newline is an active object, " (inactive)" marks a hidden one, and children are
 * indented by two spaces. Switch is the playlist's tab handler, with a category or filter code
 * appended.
 */
using UnityEngine;
using Xunit;

/// <summary>One test a job of shared/jobs.md, through the player's scenes and commands.</summary>
public class JobTests {
	const string Switch = "call PlaylistSceneScript.Button_Page_Switcher_Click ";

	[Fact]
	public void Job01_LanguageButtonsStoreTheLanguageAndTheDispatcherFollowsIt() {
		Game.Start(0);
		Assert.Contains("scene: PlaylistScene", Game.Run("send Indonesian OnMouseDown"));
		Assert.Equal("id", PlayerPrefs.GetString("Language"));
		// Escape goes back from the list to the start screen, and its Start button opens the free
		// keyboard scene.
		Assert.Contains("scene: PianoPlayScene", Game.Run("key Escape", "send Start OnMouseDown"));
		Assert.Contains("scene: PlaylistScene", Game.Run("call PianoSceneScript.Button_Playlist_Click", "key Escape", "send English OnMouseDown"));
		Assert.Equal("en", PlayerPrefs.GetString("Language"));
		Assert.Contains("scene: PlaylistScene", Game.Run("key Escape", "send Start OnMouseDown"));
		// A stored language read on a fresh start must not change where the Start button leads.
		PlayerPrefs.SetString("Language", "id");
		Player.Start(0);
		Assert.Contains("scene: PianoPlayScene", Game.Run("send Start OnMouseDown"));
	}

	[Fact]
	public void Job02_SongListShowsTheCategorysRowsAndTheGroupChooser() {
		Game.Start(1);
		string list = Game.Show("Canvas");
		// The regex requires C_02 to be printed before C_01.
		Assert.Matches("C_02(.|\n)*C_01", list);
		Assert.Contains("Title \"Ode to Joy [Symphony No. 9]\"", list);
		Assert.Contains("Img_Difficulty sprite=Pictures/Icons/icon-easy", list);
		Assert.Contains("Img_Lyrics sprite=Pictures/Icons/icon-lyrics", list);
		Assert.Contains("txtGroupLabel \"Classic\"", list);
		Assert.Contains("btnClassic color=yellow", list);
		Assert.Contains("btnEnglish (inactive)", list);
		// The trailing newline, with no "(inactive)" after the name, means the group chooser
		// starts open.
		Assert.Contains("categoryPanel\n", list);
		Game.Run("key Escape", "send English OnMouseDown");
		// Going home and choosing English again still leaves all seven songs, the same count
		// RuleTests reads.
		Assert.Equal(7, SongController.SongList.Count);
	}

	[Fact]
	public void Job03_GroupChooserAndCategoryTabs() {
		Game.Start(1);
		Assert.Contains("categoryPanel (inactive)", Game.Run("call PlaylistSceneScript.Button_GroupCategoryClose_Click", "show categoryPanel"));
		Assert.Contains("categoryPanel\n", Game.Run("call PlaylistSceneScript.Button_GroupCategory_Click", "show categoryPanel"));
		// GE is the group code for English; both the label and the rows change with it.
		string english = Game.Run("call PlaylistSceneScript.Button_GroupCategoryOk_Click GE", "show Canvas");
		Assert.Contains("txtGroupLabel \"English\"", english);
		Assert.Contains("E_01", english);
		Assert.DoesNotContain("C_01", english);
		string kids = Game.Run(Switch + "K", "show contentPanel");
		Assert.Contains("K_01", kids);
		Assert.DoesNotContain("E_01", kids);
		// Pressing the active tab again clears it, so the list returns to search results that
		// include C_01.
		string cleared = Game.Run(Switch + "K", "show Canvas");
		Assert.Contains("Label \"Search Results\"", cleared);
		Assert.Contains("C_01", cleared);
		// A song is loaded first so the test can show that the switcher with no code returns home
		// and clears it.
		Game.Songs.LoadSong("C_01");
		Assert.Contains("scene: HomeScene", Game.Run(Switch));
		Assert.Equal(string.Empty, Game.Songs.ActiveSong.ID);
	}

	[Fact]
	public void Job04_FavouritePopularAndNewFilters() {
		Game.Start(1);
		// Favourites are stored as IDs, each followed by a semicolon.
		PlayerPrefs.SetString("Favorites", "E_01;");
		// With no category set, picking a filter falls back to English and stores that choice.
		Game.Songs.SongCategory = string.Empty;
		string favorites = Game.Run(Switch + "FF", "show Canvas");
		Assert.Equal("E", PlayerPrefs.GetString("SongCategory"));
		Assert.Contains("btnFavorite color=yellow", favorites);
		Assert.Contains("E_01", favorites);
		Assert.DoesNotContain("E_02", favorites);
		// A second press on the same filter turns it off, and E_02 comes back.
		Assert.Contains("E_02", Game.Run(Switch + "FF", "show contentPanel"));
		string popular = Game.Run(Switch + "FP", "show contentPanel");
		Assert.Contains("E_01", popular);
		Assert.DoesNotContain("E_02", popular);
		Assert.Contains("btnNew color=yellow", Game.Run(Switch + "FN", "show btnNew"));
	}

	[Fact]
	public void Job05_SearchInTheCategoryOrInAllSongs() {
		Game.Start(1);
		Game.Run("call PlaylistSceneScript.Button_GroupCategoryOk_Click GE");
		Assert.Contains("searchPanel\n", Game.Run("call PlaylistSceneScript.Button_Search_Click", "show searchPanel"));
		Assert.Contains("searchPanel (inactive)", Game.Run("call PlaylistSceneScript.Button_SearchClose_Click", "show searchPanel"));
		// Without the all-songs toggle, the search stays within the English group, so Leaves finds
		// only E_02.
		string found = Game.Run("set inputField Leaves", "call PlaylistSceneScript.Button_SearchOk_Click", "show contentPanel");
		Assert.Contains("E_02", found);
		Assert.DoesNotContain("E_01", found);
		// With toggleAll on, every song is searched, so beethoven brings up C_01 and none of the
		// E_ songs.
		string all = Game.Run("set inputField beethoven", "set toggleAll true", "call PlaylistSceneScript.Button_SearchOk_Click", "show contentPanel");
		Assert.Contains("C_01", all);
		Assert.DoesNotContain("E_0", all);
		// Opening the search again restores the group's own rows.
		string back = Game.Run("call PlaylistSceneScript.Button_Search_Click", "show contentPanel");
		Assert.Contains("E_01", back);
		Assert.DoesNotContain("C_01", back);
		// A set with no value empties the field, and searching for nothing clears FilterCategory.
		Game.Run("set inputField Leaves", "call PlaylistSceneScript.Button_SearchOk_Click", "set inputField", "call PlaylistSceneScript.Button_SearchOk_Click");
		Assert.Equal(string.Empty, Game.Songs.FilterCategory);
	}

	[Fact]
	public void Job06_ChoosingASongLoadsItAndOpensItsScene() {
		string output = Game.Start(2, "C_02");
		// C_02 has no lyrics file, which gives only a warning; the scene still opens.
		Assert.Contains("warning: Lyrics file is not found!", output);
		Assert.Contains("scene: PianoScene", output);
		// Choosing a song moves the piano screen from Original, the value Start set, to Scrolling.
		Assert.Equal("Scrolling", Game.Songs.PianoSceneSub);
		Assert.Equal(3, Game.Songs.midiFile.Tracks);
		// Level 3 set PianoScene to MagicScene, so the same selection path ends there instead.
		Assert.Contains("scene: MagicScene", Game.Start(3, "C_01"));
		// Four lyric lines, matching the four counters RuleTests reads for C_01.
		Assert.Equal(4, Game.Songs.ActiveSong.lyrics.Count);
	}

	[Fact]
	public void Job07_PianoScreenShowsTheSongOrTheFreeKeyboard() {
		Game.Start(2, "E_02");
		string screen = Game.Show("Canvas");
		// Title and subtitle are printed joined by " / ".
		Assert.Contains("songtitleText \"Autumn Leaves Over The River / [Original Soundtrack Version]\"", screen);
		Assert.Contains("imgFavorite sprite=Buttons/btnFavoriteBlack", screen);
		Assert.Contains("pnlSongText\n", screen);
		// Level 4 is the keyboard with no song: favourite, start and stop are hidden, and the
		// keyboard offsets are 225.
		Game.Start(4);
		screen = Game.Show("Canvas");
		Assert.Contains("imgFavorite (inactive)", screen);
		Assert.Contains("imgStart (inactive)", screen);
		Assert.Contains("imgStop (inactive)", screen);
		Assert.Contains("objKeyboard offsetMin=(0, 225) offsetMax=(0, 225)", screen);
	}

	[Fact]
	public void Job08_FavouriteButtonAddsAndRemovesTheSong() {
		Game.Start(2, "C_01");
		// The first press on a song that is not a favourite adds it and turns btnFavoriteBlack
		// into btnFavorite.
		Assert.Equal("imgFavorite sprite=Buttons/btnFavorite\n", Game.Run("call PianoSceneScript.Button_Favorite_Click", "show imgFavorite"));
		Assert.Equal("C_01;", PlayerPrefs.GetString("Favorites"));
		// After going back, the list row for C_01 shows the favourite icon.
		Assert.Contains("btnFavorite", Game.Run("call PianoSceneScript.Button_Playlist_Click", "show C_01/Img_Favorite"));
		string favorites = Game.Run(Switch + "FF", "show contentPanel");
		Assert.Contains("C_01", favorites);
		Assert.DoesNotContain("C_02", favorites);
		// Setting PianoScene directly makes the row click open the magic screen, whose own
		// favourite button removes the song again.
		Game.Songs.PianoScene = "MagicScene";
		Assert.Contains("btnFavoriteBlack", Game.Run("click C_01", "call MagicPianoScript.Button_Favorite_Click", "show imgFavorite"));
		Assert.Equal(string.Empty, PlayerPrefs.GetString("Favorites"));
	}

	[Fact]
	public void Job09_PlayingASongDropsBarsThatSoundAndLightTheirKeys() {
		Game.Start(2, "E_01");
		// At 0.1 s the bars are on screen: C4 at half height, and C2 at double height in green.
		string bars = Game.Run("wait 0.1", "show scrollingParent/C4", "show scrollingParent/C2");
		Assert.Contains("  C4 scale=(1, 0.5, 1)", bars);
		Assert.Contains("  C2 color=green scale=(1, 2, 1)", bars);
		// By 2.3 s both notes have sounded at their volumes, C4's key is grey, and the first lyric
		// lines are shown.
		string reached = Game.Run("wait 2.2", "show objPianoWhite/C4", "show pnlSongText");
		Assert.Contains("sound: Sounds/Piano/C4 0.79", reached);
		Assert.Contains("sound: Sounds/Piano/C2 0.28", reached);
		Assert.Contains("C4 color=grey", reached);
		Assert.Contains("songText \"Wake up to the morning\"", reached);
		Assert.Contains("songText2 \"Light upon the sea / Every day", reached);
		// At 6.5 s the song has ended: the start image is the play sprite again and IsPlaying is
		// false.
		Assert.Contains("imgStart sprite=Buttons/btnPlay", Game.Run("wait 4.2", "show imgStart"));
		Assert.False(Game.Songs.IsPlaying);
		// A key's OnDestroyAnimation message sounds its note at full volume.
		Assert.Contains("sound: Sounds/Piano/C4 1", Game.Run("send objPianoWhite/C4 OnDestroyAnimation"));
	}

	[Fact]
	public void Job10_PausePlayAndStop() {
		Game.Start(2, "E_01");
		// Pressing Play mid-song pauses it and shows the play sprite; the next three seconds stay
		// silent.
		Assert.Contains("btnPlay", Game.Run("wait 0.5", "call ScrollingController.Button_Play_Click", "show imgStart"));
		Assert.DoesNotContain("sound:", Game.Run("wait 3"));
		// A second press resumes, and C4 sounds within 1.6 s.
		Assert.Contains("sound: Sounds/Piano/C4", Game.Run("call ScrollingController.Button_Play_Click", "wait 1.6"));
		// Stop clears the bars, so showing G4 prints only its bare name, and rewinds CurrentIndex
		// to 0.
		Assert.Equal("G4\n", Game.Run("call ScrollingController.Button_Stop_Click", "show scrollingParent/G4"));
		Assert.Equal(0, Game.Songs.CurrentIndex);
		Game.Start(4);
		// With no song loaded, Play sends the player back to the list.
		Assert.Contains("scene: PlaylistScene", Game.Run("call ScrollingController.Button_Play_Click"));
	}

	[Fact]
	public void Job11_TouchingAKeySoundsItAndShowsItPressed() {
		Game.Start(4);
		// A touched key sounds at full volume, stays grey while held and turns black again on
		// exit.
		Assert.Contains("sound: Sounds/Piano/C#4 1", Game.Run("send objPianoBlack/C#4 OnTouchEnter"));
		Assert.Contains("C#4 color=grey", Game.Run("wait 0.5", "show objPianoBlack/C#4"));
		Assert.Contains("C#4 color=black", Game.Run("send objPianoBlack/C#4 OnTouchExit", "show objPianoBlack/C#4"));
	}

	[Fact]
	public void Job12_DisplayModes() {
		Game.Start(2, "C_02");
		// Each mode button hides the mode panel and changes which panels show; after magic stars,
		// the next calls go to the magic screen's script, whose full-button choice returns to
		// PianoScene with PianoSceneSub back at Original.
		Assert.Contains("pnlMode\n", Game.Run("call PianoSceneScript.Button_Mode_Click", "show pnlMode"));
		string sheet = Game.Run("call PianoSceneScript.Button_ModeSheetMusic_Click", "show Canvas");
		Assert.Contains("objSheetMusic\n", sheet);
		Assert.Contains("songText \"Piano Sheet Music\"", sheet);
		Assert.Contains("pnlMode (inactive)", sheet);
		Assert.Contains("(inactive)", Game.Run("call PianoSceneScript.Button_ModeScrollingBar_Click", "show objSheetMusic"));
		Assert.Contains("pnlSongText (inactive)", Game.Run("call PianoSceneScript.Button_ModeFullButton_Click", "show pnlSongText"));
		Assert.Contains("pnlLyrics (inactive)", Game.Run("call PianoSceneScript.Button_ModeMagicStars_Click", "show pnlLyrics"));
		Assert.Contains("pnlLyrics\n", Game.Run("call MagicPianoScript.Button_ModeTextLyrics_Click", "show pnlLyrics"));
		Assert.Contains("scene: PianoScene", Game.Run("call MagicPianoScript.Button_ModeFullButton_Click"));
		Assert.Equal("Original", Game.Songs.PianoSceneSub);
	}

	[Fact]
	public void Job13_SettingsAreSetAndShownAgain() {
		Game.Start(2, "C_01");
		Assert.Contains("pnlSettings\n", Game.Run("call PianoSceneScript.Button_Settings_Click", "show pnlSettings"));
		// 87.9 is stored as 87, and a resize value of 150 scales the piano by 1.5 on x.
		string changed = Game.Run("set speedSlider 87.9", "call PianoSceneScript.Button_OnSpeedChanged",
			"set resizeSlider 150", "call PianoSceneScript.Button_OnResizeChanged",
			"set tgl_RightHand false", "call PianoSceneScript.Button_SetAutoplay 1",
			"set tgl_LeftHand false", "call PianoSceneScript.Button_SetAutoplay 2",
			"set tgl_Lyrics false", "call PianoSceneScript.Button_SetAutoplay 3",
			"call PianoSceneScript.Button_SettingsClose_Click", "show Canvas");
		Assert.Equal(87, Game.Songs.PlayingSpeed);
		Assert.Contains("speedText \"Song Speed = 87%\"", changed);
		Assert.Contains("objPiano scale=(1.5, 1, 1)", changed);
		Assert.Contains("pnlSettings (inactive)", changed);
		// Turning lyrics autoplay off hides the song text panel.
		Assert.Contains("pnlSongText (inactive)", changed);
		Assert.False(Game.Settings.IsRightHandAutoplay);
		Assert.False(Game.Settings.IsLeftHandAutoplay);
		// Leaving and reopening the song reads the stored settings back into the sliders and
		// toggles.
		string shown = Game.Run("call PianoSceneScript.Button_Playlist_Click", "click C_01", "show Canvas");
		Assert.Contains("speedSlider value=87", shown);
		Assert.Contains("resizeSlider value=150", shown);
		Assert.Contains("objPiano scale=(1.5, 1, 1)", shown);
		Assert.Contains("tgl_RightHand isOn=False", shown);
		Assert.Contains("tgl_LeftHand isOn=False", shown);
		Assert.Contains("tgl_Lyrics isOn=False", shown);
	}

	[Fact]
	public void Job14_ChosenInstrumentSoundsTheTones() {
		Game.Start(4);
		Assert.Contains("pnlSpeed\n", Game.Run("call PianoSceneScript.Button_Instrument_Click", "show pnlSpeed"));
		// Choosing Organ closes the panel, and later notes come from the Organ sound folder.
		Assert.Contains("pnlSpeed (inactive)", Game.Run("call PianoSceneScript.Button_SwitchInstrument_Click Organ", "show pnlSpeed"));
		Assert.Contains("sound: Sounds/Organ/C4 1", Game.Run("send objPianoWhite/C4 OnTouchEnter"));
	}

	[Fact]
	public void Job15_MetronomeClicksOnceASecond() {
		Game.Start(4);
		// At one click a second, two clicks fall within 2.1 s; pressing again stops them.
		Assert.Equal(2, Game.Count(Game.Run("call PianoSceneScript.Button_Clock_Click", "wait 2.1"), "sound: Sounds/Click 1"));
		Assert.DoesNotContain("sound:", Game.Run("call PianoSceneScript.Button_Clock_Click", "wait 2"));
	}

	[Fact]
	public void Job16_MagicScreenDropsNotesOnNumberedColumns() {
		Game.Start(3, "E_01");
		string screen = Game.Show("Canvas");
		Assert.Contains("songtitleText \"Morning Light [Movie OST]\"", screen);
		Assert.Contains("imgFavorite sprite=Buttons/btnFavoriteBlack", screen);
		Assert.Contains("pnlLyrics (inactive)", screen);
		string bars = Game.Run("wait 2.1", "show scrollingParent");
		// Magic-screen bars sit under numbered columns 0 to 4, with C4 drawn red and C2 clear.
		Assert.Matches("\n  [0-4]\n    C4 color=red\n", bars);
		Assert.Contains("C2 color=clear", bars);
		// The lyrics panel, hidden at first, shows the current line and the next once opened.
		string lyrics = Game.Run("wait 0.3", "call MagicPianoScript.Button_ModeTextLyrics_Click", "show pnlLyrics");
		Assert.Contains("songText1 \"Wake up to the morning\"", lyrics);
		Assert.Contains("songText2 \"Light upon the sea / Every day\"", lyrics);
	}

	[Fact]
	public void Job17_FreePlayClearsTheSong() {
		Game.Start(2, "C_01");
		// Free play leaves for the keyboard scene, sets the free-play title and clears the active
		// song; the magic screen has the same button.
		string output = Game.Run("call PianoSceneScript.Button_FreePlay_Click", "show songtitleText");
		Assert.Contains("scene: PianoPlayScene", output);
		Assert.Contains("songtitleText \"Free Play - Piano Music\"", output);
		Assert.Equal(string.Empty, Game.Songs.ActiveSong.ID);
		Game.Start(3, "C_01");
		Assert.Contains("scene: PianoPlayScene", Game.Run("call MagicPianoScript.Button_FreePlay_Click"));
	}

	[Fact]
	public void Job18_QuitPrompt() {
		Game.Start(2, "C_01");
		Animator prompt = Player.Find("animQuit").GetComponent<Animator>();
		// The first Escape shows the cover with isHidden false, and the second hides it.
		Assert.Contains("pnlCover\n", Game.Run("key Escape", "show pnlCover"));
		Assert.False(prompt.GetBool("isHidden"));
		Assert.Contains("pnlCover (inactive)", Game.Run("key Escape", "show pnlCover"));
		// No hides the prompt again; Yes prints quit and sets Engine.QuitRequested.
		Game.Run("call PianoSceneScript.Button_Quit_Click", "call PianoSceneScript.Button_QuitNo_Click");
		Assert.True(prompt.GetBool("isHidden"));
		Assert.Contains("quit", Game.Run("call PianoSceneScript.Button_QuitYes_Click"));
		Assert.True(Engine.QuitRequested);
		Game.Start(1);
		// On the list, Escape goes to HomeScene instead of prompting.
		Assert.Contains("scene: HomeScene", Game.Run("key Escape"));
	}

	[Fact]
	public void Job19_GamePanel() {
		Game.Start(4);
		Assert.Contains("pnlGame\n", Game.Run("call PianoSceneScript.Button_Game_Click", "show pnlGame"));
		Assert.Contains("pnlGame (inactive)", Game.Run("call PianoSceneScript.Button_GameClose_Click", "show pnlGame"));
		// Either game choice closes the panel as well.
		Assert.Contains("pnlGame (inactive)", Game.Run("call PianoSceneScript.Button_Game_Click", "call PianoSceneScript.Button_GameMagicNotes_Click", "show pnlGame"));
		Assert.Contains("pnlGame (inactive)", Game.Run("call PianoSceneScript.Button_Game_Click", "call PianoSceneScript.Button_GamePianoTiles_Click", "show pnlGame"));
	}

	[Fact]
	public void Job20_BackToTheListRemembersTheScreen() {
		Game.Start(3, "C_01");
		// The list reopens a song on the screen it was last played on: first the magic screen,
		// then PianoScene after switching to scrolling bars.
		Assert.Contains("scene: PlaylistScene", Game.Run("call MagicPianoScript.Button_Playlist_Click"));
		Assert.Contains("scene: MagicScene", Game.Run("click C_01"));
		Assert.Contains("scene: PianoScene", Game.Run("call MagicPianoScript.Button_ModeScrollingBar_Click", "call PianoSceneScript.Button_Playlist_Click", "click C_01"));
	}

	[Fact]
	public void Job21_LinksOpenTheirPages() {
		Game.Start(1);
		string output = Game.Run("call PlaylistSceneScript.Button_Store_Click", "call PlaylistSceneScript.Button_Social_Click", "call PlaylistSceneScript.Button_Logo_Click");
		// Each of the three buttons prints one open line for a web address.
		Assert.Equal(3, Game.Count(output, "open: http"));
	}

	[Fact]
	public void Job22_SongListShowsTheBanner() {
		// The banner message is printed while Start opens the list.
		Assert.Contains("ad: banner shown (stand-in, no ad served)", Game.Start(1));
	}

	[Fact]
	public void Job23_PlayMidiFileSoundsEachNoteOnce() {
		Game.Start(0);
		// Played from level 0, each note sounds exactly once, and C5 comes within 3.1 s.
		string played = Game.Run("call SongController.PlayMidiFile E_01", "wait 3.1");
		Assert.Equal(1, Game.Count(played, "sound: Sounds/Piano/C4 0.79"));
		Assert.Equal(1, Game.Count(played, "sound: Sounds/Piano/C2 0.28"));
		Assert.Contains("sound: Sounds/Piano/C5 0.79", played);
		Game.Songs.PlayingSpeed = 200;
		// At speed 200, C5 comes within 1.6 s of a new call.
		Assert.Contains("sound: Sounds/Piano/C5 0.79", Game.Run("wait 1", "call SongController.PlayMidiFile E_01", "wait 1.6"));
	}

	[Fact]
	public void Job24_BarAnimationEvents() {
		Game.Start(2, "E_01");
		// DestroyAnimation removes D4's bar, leaving its column bare, and PauseAnimation holds
		// C4's bar.
		Assert.EndsWith("\nD4\n", Game.Run("wait 0.6", "send scrollingParent/D4/D4 DestroyAnimation", "send scrollingParent/C4/C4 PauseAnimation", "show scrollingParent/D4"));
		// Neither held C4 nor removed D4 sounds; once resumed, C4 does.
		string held = Game.Run("wait 2");
		Assert.DoesNotContain("Sounds/Piano/C4", held);
		Assert.DoesNotContain("Sounds/Piano/D4", held);
		Assert.Contains("Sounds/Piano/C4", Game.Run("send scrollingParent/C4/C4 ResumeAnimation", "wait 1.6"));
	}
}
