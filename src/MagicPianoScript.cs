/*
 * Drives the magic piano scene's UI. On Start it builds the title from the active song held by a
 * SongController on the same object, hides the favorite, start and stop icons when the song has no
 * ID, and fills the lyrics text. Mode buttons either store a sub-mode on the SongController and
 * load PianoScene, or stay in this scene and toggle the lyrics panel. The quit dialog is shown
 * through the cover panel and the animator's isHidden bool, and Escape toggles it. Both
 * controllers must be fetched in Awake before Start reads them.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class MagicPianoScript : MonoBehaviour {

	public Text titleText, songtitleText, songText;
	public GameObject pnlCover, pnlSongText, pnlMode, pnlLyrics, objPiano;
	public Animator animQuit;
	public Image imgFavorite, imgStart, imgStop;

	public GameObject objPianoWhite, objPianoBlack, objBackTop;

	GameController gameController;
	SongController songController;

	public Text songText1, songText2;

	/// <summary>
	/// Awake runs before any Start, so both controllers are set before Start and the button
	/// handlers use them. If a component is missing, its field stays null.
	/// </summary>
	void Awake() {
		gameController = GetComponent<GameController> ();
		songController = GetComponent<SongController> ();
	}

	void Start () {
		songtitleText.text = songController.ActiveSong.Title;
		if (songController.ActiveSong.Description!=String.Empty) {
			String songTitleDesc = songController.ActiveSong.Title + " [" + songController.ActiveSong.Description + "]";
			// The one-line form is used only up to 35 characters. For example, a 30-character
			// title with a 10-character description gives 30+2+10+1 = 43 characters, so the
			// description goes on its own second line instead.
			if(songTitleDesc.Length>35){
				songtitleText.text += "\r\n[" + songController.ActiveSong.Description + "]";
			}else{
				songtitleText.text = songTitleDesc;
			}

		}


		if (songController.ActiveSong.ID != String.Empty) {
	
			// The song-text panel stays visible only when lyrics autoplay is on and the song has
			// content.
			if(!gameController.IsLyricsAutoplay || songController.ActiveSong.Content == String.Empty)
			{		
				pnlSongText.SetActive(false);
			}
			DisplayFavorite(songController.ActiveSong.ID);


		} else {
			imgFavorite.sprite = gameController.LoadSprite("Pictures/Icons/icon-empty");
			imgFavorite.gameObject.SetActive(false);

			imgStart.sprite = gameController.LoadSprite("Pictures/Icons/icon-empty");
			imgStart.gameObject.SetActive(false);
			
			imgStop.sprite = gameController.LoadSprite("Pictures/Icons/icon-empty");
			imgStop.gameObject.SetActive(false);
		}
		songText.text = string.Empty;
		// The lyrics panel shows only when the stored sub-mode is "Lyrics", which
		// Button_ModeTextLyrics_Click sets.
		pnlLyrics.SetActive (songController.PianoSceneSub == "Lyrics");


		ResetLyrics ();
	}
	
		void ResetLyrics()
		{
			songText1.text = string.Empty;
			songText2.text = string.Empty;
			
			// Every lyric line is prefixed with a line break, so the resulting text begins with an
			// empty line.
			for (int i = 0; i < songController.ActiveSong.lyrics.Count; i++) {
				songText2.text += "\r\n"+songController.ActiveSong.lyrics[i].Text;
			}
		}

	public void Button_Playlist_Click() {
		songController.PianoScene = "MagicScene";
		Application.LoadLevel ("PlaylistScene");
	}

	void DisplayFavorite(string p_strId)
	{
		if (songController.IsFavorite(p_strId)) {
			imgFavorite.sprite = gameController.LoadSprite ("Buttons/btnFavorite");
		} else {
			imgFavorite.sprite = gameController.LoadSprite ("Buttons/btnFavoriteBlack");		
		}	
	}

	public void Button_Favorite_Click() {
		string songId = songController.ActiveSong.ID;
		if (songController.IsFavorite(songId)) {
			imgFavorite.sprite = gameController.LoadSprite ("Buttons/btnFavoriteBlack");		
			songController.RemoveFavorite(songId);
		} else {
			imgFavorite.sprite = gameController.LoadSprite ("Buttons/btnFavorite");				
			songController.AddFavorite(songId);
		}	
	}

	public void Button_ModeClose_Click(){
		pnlMode.SetActive (false);
		pnlCover.SetActive (false);
	}

	public void Button_Mode_Click() {
		pnlCover.SetActive (true);
		pnlMode.SetActive (true);
	}

	public void Button_ModeFullButton_Click(){
		songController.PianoScene = "PianoScene";
		songController.PianoSceneSub = "Original";
		Application.LoadLevel(songController.PianoScene);
	}

	public void Button_ModeScrollingBar_Click(){
		songController.PianoScene = "PianoScene";
		songController.PianoSceneSub = "Scrolling";
		Application.LoadLevel(songController.PianoScene);
	}

	public void Button_ModeMagicStars_Click(){
		songController.PianoScene = "MagicScene";
		songController.PianoSceneSub = "Stars";
		pnlLyrics.SetActive (false);

		// Reuses the close handler to hide both the mode panel and the cover.
		Button_ModeClose_Click ();
	}

	public void Button_ModeTextLyrics_Click(){
		songController.PianoScene = "MagicScene";
		songController.PianoSceneSub = "Lyrics";

		pnlLyrics.SetActive (true);

		Button_ModeClose_Click ();


		// songText1 copies whatever songText currently shows, which Start clears to empty.
		if (songText1 != null) {
			songText1.text = songText.text;
		}

		if (songText2 != null) {
			songText2.text = String.Empty;
			// Starts at IdxDisplayedLyrics, so lines already displayed are skipped. Breaks are
			// added only between lines, so unlike ResetLyrics there is no leading empty line.
			for (int i = songController.IdxDisplayedLyrics; i < songController.ActiveSong.lyrics.Count; i++) {
				if (songText2.text != String.Empty)
					songText2.text += "\r\n";
				songText2.text += songController.ActiveSong.lyrics [i].Text;
			}
		}

	}


	public void Button_Clock_Click() {
		songController.IsClocked = !songController.IsClocked;
	}


	public void Button_FreePlay_Click() {
		// Replaces the active song with an empty one before switching to the free-play scene.
		songController.LoadEmptySong ();
		Application.LoadLevel ("PianoPlayScene");
	}

	public void Button_Quit_Click() {
		pnlCover.SetActive(true);
		animQuit.SetBool ("isHidden", false);
	}

	public void Button_QuitYes_Click() {
		Application.Quit ();
	}

	public void Button_QuitNo_Click() {
		animQuit.SetBool ("isHidden", true);
		pnlCover.SetActive(false);
	}	

	void Update () {
		if (Input.GetKeyDown (KeyCode.Escape)) {
			// Escape closes the quit dialog when it is visible and opens it otherwise, using the
			// animator's isHidden bool as the visibility state.
			if (!animQuit.GetBool("isHidden"))
				Button_QuitNo_Click();
			else
				Button_Quit_Click();
		}
	}
}
