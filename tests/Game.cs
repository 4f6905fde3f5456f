/*
 * Drives the game for the tests. Start puts PlayerPrefs and the shared Songs and Settings fields
 * back to fixed values, then opens a level, and Run feeds player commands in order. Each of them
 * first points Console output at a fresh StringWriter, so the text returned holds only what that
 * call printed.
 */
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the player's scenes from a known state and runs the player's commands,
/// returning what they print.</summary>
static class Game {
	public static readonly SongController Songs = new SongController();
	public static readonly GameController Settings = new GameController();

	/// <summary>The state of a new run, then the level, with a song chosen where one is given.</summary>
	public static string Start(int level, string songId = null) {
		foreach (string key in new[] { "Language", "SongCategory", "Favorites" })
			PlayerPrefs.SetString(key, string.Empty);
		Songs.SongCategory = "C";
		Songs.FilterCategory = Songs.Keyword = Songs.PrevCategory = string.Empty;
		Songs.PianoSceneSub = "Original";
		Songs.PlayingSpeed = 100;
		Songs.IsClocked = false;
		Songs.LoadEmptySong();
		Settings.Language = "en";
		Settings.IsRightHandAutoplay = Settings.IsLeftHandAutoplay = Settings.IsLyricsAutoplay = true;
		Settings.PianoType = "Piano";
		Settings.ResizeValue = 1f;
		// Level 3 only changes which piano screen a chosen song will open; levels 2 and 3
		// otherwise start the same way.
		Songs.PianoScene = level == 3 ? "MagicScene" : "PianoScene";
		StringWriter output = Capture();
		// With a song given, the run opens level 1 and selects the song there, so the level only
		// mattered for PianoScene above.
		Player.Start(songId == null ? level : 1);
		if (songId != null)
			Player.Run("call PlaylistSceneScript.Button_SelectSong_Click " + songId);
		return output.ToString();
	}

	public static string Run(params string[] commands) {
		StringWriter output = Capture();
		foreach (string command in commands)
			Player.Run(command);
		return output.ToString();
	}

	public static string Show(string name) {
		return Run("show " + name);
	}

	public static RectTransform Rect(string name) {
		return (RectTransform)Player.Find(name).transform;
	}

	public static int Count(string text, string part) {
		// Pieces minus one is the number of occurrences: "a;b;" split on ";" gives three pieces,
		// so the count is 2.
		return text.Split(part).Length - 1;
	}

	static StringWriter Capture() {
		StringWriter output = new StringWriter();
		Console.SetOut(output);
		return output;
	}
}
