// Stand-in for the game's scene files, which are not written: the player builds each scene in
// code with the game's real classes, as its scene file would hold it.
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class Scenes {
	/// <summary>The scenes in build order.</summary>
	public static void Register() {
		if (Engine.Scenes.Count > 0)
			return;
		Engine.Scenes.Add(("HomeScene", Home));
		Engine.Scenes.Add(("PlaylistScene", Playlist));
		Engine.Scenes.Add(("PianoScene", Piano));
		Engine.Scenes.Add(("MagicScene", Magic));
		Engine.Scenes.Add(("PianoPlayScene", Piano));
	}

	static void Home() {
		Controllers();
		Launcher("English", false, true, "PlaylistScene", string.Empty);
		Launcher("Indonesian", false, false, string.Empty, "PlaylistScene");
		Launcher("Start", true, true, "PlaylistScene", "PianoPlayScene");
	}

	static void Playlist() {
		PlaylistSceneScript playlist = Controllers().AddComponent<PlaylistSceneScript>();
		Transform canvas = Obj("Canvas", null).transform;
		GameObject row = Obj("SongButton", null);
		playlist.songButtonPrefab = row.AddComponent<Button>();
		Wire(row.AddComponent<SongButton>(), row.transform);
		Engine.MakePrefab(row);
		playlist.searchPanel = Obj("searchPanel", canvas);
		playlist.inputField = Add<InputField>("inputField", playlist.searchPanel.transform);
		playlist.toggleAll = Add<Toggle>("toggleAll", playlist.searchPanel.transform);
		playlist.btnSearchResult = Add<Image>("btnSearchResult", canvas);
		Add<Text>("Label", playlist.btnSearchResult.transform);
		Wire(playlist, canvas);
		Hide(playlist.searchPanel, playlist.coverPanel, playlist.categoryPanel);
	}

	static void Piano() {
		GameObject controller = Controllers();
		PianoSceneScript piano = controller.AddComponent<PianoSceneScript>();
		Transform canvas = Obj("Canvas", null).transform;
		piano.objPiano = Obj("objPiano", canvas);
		piano.objKeyboard = Obj("objKeyboard", piano.objPiano.transform);
		Keyboard(controller, piano.objKeyboard.transform, out piano.objPianoWhite, out piano.objPianoBlack);
		piano.pnlSongText = Obj("pnlSongText", canvas);
		piano.songText = Lyric("songText", piano.pnlSongText);
		Text songText1 = Lyric("songText1", piano.pnlSongText), songText2 = Lyric("songText2", piano.pnlSongText);
		piano.imgStart = PlayButton(canvas);
		piano.animQuit = QuitPrompt(canvas);
		piano.resizeSlider = Add<Slider>("resizeSlider", canvas);
		piano.resizeSlider.value = 100f;
		Wire(piano, canvas);
		Hide(piano.pnlCover, piano.pnlSpeed, piano.pnlSettings, piano.pnlMode, piano.pnlGame, piano.objSheetMusic);
		Scrolling(canvas, Enumerable.Range(21, 88).Select(Tone), piano.songText, songText1, songText2);
	}

	static void Magic() {
		GameObject controller = Controllers();
		MagicPianoScript magic = controller.AddComponent<MagicPianoScript>();
		Transform canvas = Obj("Canvas", null).transform;
		magic.objPiano = Obj("objPiano", canvas);
		Keyboard(controller, magic.objPiano.transform, out magic.objPianoWhite, out magic.objPianoBlack);
		magic.pnlSongText = Obj("pnlSongText", canvas);
		magic.songText = Lyric("songText", magic.pnlSongText);
		magic.pnlLyrics = Obj("pnlLyrics", canvas);
		magic.songText1 = Lyric("songText1", magic.pnlLyrics);
		magic.songText2 = Lyric("songText2", magic.pnlLyrics);
		magic.imgStart = PlayButton(canvas);
		magic.animQuit = QuitPrompt(canvas);
		Wire(magic, canvas);
		Hide(magic.pnlCover, magic.pnlMode);
		Scrolling(canvas, Enumerable.Range(0, 16).Select(i => i.ToString()).Append("A0"), magic.songText, magic.songText1, magic.songText2);
	}

	/// <summary>The object tagged GameController with the controllers, made first, and a camera.</summary>
	static GameObject Controllers() {
		GameObject controller = new GameObject("GameController") { tag = "GameController" };
		controller.AddComponent<GameController>();
		controller.AddComponent<SongController>();
		controller.AddComponent<PianoController>();
		Add<Camera>("Main Camera", null);
		return controller;
	}

	static void Launcher(string name, bool isDispatcher, bool isEnglish, string sceneName1, string sceneName2) {
		SceneLauncher launcher = Add<SceneLauncher>(name, null);
		launcher.isDispatcher = isDispatcher;
		launcher.isEnglish = isEnglish;
		launcher.sceneName1 = sceneName1;
		launcher.sceneName2 = sceneName2;
	}

	/// <summary>88 keys, A0 to C8, each named by its tone: white keys under one object, black under
	/// the other, which the PianoController is given too.</summary>
	static void Keyboard(GameObject controller, Transform parent, out GameObject white, out GameObject black) {
		PianoController pianoController = controller.GetComponent<PianoController>();
		white = pianoController.objPianoWhite = Obj("objPianoWhite", parent);
		black = pianoController.objPianoBlack = Obj("objPianoBlack", parent);
		foreach (string tone in Enumerable.Range(21, 88).Select(Tone)) {
			bool isBlack = tone.Contains('#');
			GameObject key = Obj(tone, (isBlack ? black : white).transform);
			key.AddComponent<Image>().color = isBlack ? Color.black : Color.white;
			key.AddComponent<PianoPlayer>().pianoTone = tone;
		}
	}

	/// <summary>The tone's name as the game names a note's bar, so keys, columns and bars agree.</summary>
	static string Tone(int noteNumber) {
		return new Midi.NoteOnEvent(0, noteNumber, 0, 0, 0).NoteName;
	}

	/// <summary>The columns the bars fall on, the bar prefab and the metronome's click.</summary>
	static void Scrolling(Transform canvas, IEnumerable<string> columns, Text songText, Text songText1, Text songText2) {
		ScrollingController scrolling = Add<ScrollingController>("ScrollingController", canvas);
		scrolling.gameObject.AddComponent<AudioSource>().clip = (AudioClip)Resources.Load("Sounds/Click", typeof(AudioClip));
		scrolling.scrollingParent = Obj("scrollingParent", canvas);
		scrolling.scrollingParent.AddComponent<HorizontalLayoutGroup>();
		foreach (string column in columns)
			Obj(column, scrolling.scrollingParent.transform);
		scrolling.scrollingButton = Bar();
		scrolling.songText = songText;
		scrolling.songText1 = songText1;
		scrolling.songText2 = songText2;
		PianoController pianoController = GameObject.FindWithTag("GameController").GetComponent<PianoController>();
		scrolling.whitePiano = pianoController.objPianoWhite;
		scrolling.blackPiano = pianoController.objPianoBlack;
	}

	/// <summary>A falling bar: its Animator's clip sends OnDestroyAnimation when the bar reaches the
	/// keys, 2 s after it appears.</summary>
	static GameObject Bar() {
		GameObject bar = new GameObject("Bar") { tag = "Animation" };
		bar.AddComponent<Image>();
		bar.AddComponent<NoteButton>();
		bar.AddComponent<PianoPlayer>();
		bar.AddComponent<ScrollingScript>();
		bar.AddComponent<Animation>();
		// Unity's Animator has no AddEvent method, since there an event belongs to the animation
		// clip; this stub sets the event at 2 s on the Animator itself.
		bar.AddComponent<Animator>().AddEvent(2f, "OnDestroyAnimation");
		Engine.MakePrefab(bar);
		return bar;
	}

	/// <summary>A lyrics Text, tagged by its name: songText1 gets the tag SongText1.</summary>
	static Text Lyric(string name, GameObject panel) {
		Text text = Add<Text>(name, panel.transform);
		text.tag = "S" + name.Substring(1);
		return text;
	}

	static Image PlayButton(Transform canvas) {
		Image image = Add<Image>("imgStart", canvas);
		image.tag = "Player";
		return image;
	}

	static Animator QuitPrompt(Transform canvas) {
		Animator animator = Add<Animator>("animQuit", canvas);
		animator.SetBool("isHidden", true);
		return animator;
	}

	static void Hide(params GameObject[] panels) {
		foreach (GameObject panel in panels)
			panel.SetActive(false);
	}

	static GameObject Obj(string name, Transform parent) {
		GameObject gameObject = new GameObject(name);
		gameObject.transform.SetParent(parent);
		return gameObject;
	}

	static T Add<T>(string name, Transform parent) where T : Component {
		return Obj(name, parent).AddComponent<T>();
	}

	/// <summary>Fills each public field still empty with an object of its own, named after the field.</summary>
	static void Wire(Component script, Transform parent) {
		// A real scene file can leave a reference field empty, but here every public GameObject or
		// Component field that is still null gets a fresh object of its own. After Wire none of
		// those fields is null, while private and non-Component fields stay as they were.
		foreach (FieldInfo field in script.GetType().GetFields()) {
			if (field.GetValue(script) != null || (field.FieldType != typeof(GameObject) && !field.FieldType.IsSubclassOf(typeof(Component))))
				continue;
			GameObject holder = Obj(field.Name, parent);
			field.SetValue(script, field.FieldType == typeof(GameObject) ? holder : holder.AddComponent(field.FieldType));
		}
	}
}
