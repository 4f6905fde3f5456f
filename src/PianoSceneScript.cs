/*
 * Runs the piano scene's menus and layout. Start loads stored settings into the sliders and
 * toggles, shows the active song title, and sets up either favorites for a song with an ID or free
 * mode, which uses the full keyboard and hides the song icons. Each overlay panel opens together
 * with pnlCover and closes with it. Mode buttons either resize the keyboard and toggle the sheet
 * music, or set SongController.PianoScene and PianoSceneSub before loading another scene. Slider
 * and toggle handlers write straight back to GameController and SongController, which Awake takes
 * from this same GameObject, so every handler depends on both being present.
 */
using UnityEngine;
using UnityEngine.UI;


public class PianoSceneScript : MonoBehaviour {

	public Text titleText = null;
	public Text songtitleText = null;
	public Text songText = null;
	
	public GameObject pnlCover = null;
	public GameObject pnlSongText = null;
	public GameObject pnlSpeed = null;
	public GameObject pnlSettings = null;
	public GameObject pnlMode = null;
	public GameObject pnlGame = null;
	
	public GameObject objPiano;
	public Animator animQuit = null;

	public Image imgFavorite = null;
	public Image imgStart = null;
	public Image imgStop = null;

	public Slider speedSlider = null;
	public Slider resizeSlider = null;
	public Text speedText = null;
	public Text resizeText = null;
	 
	public GameObject objPianoWhite;
	public GameObject objPianoBlack;
	public GameObject objBackTop;
	public GameObject objKeyboard;
	public GameObject objSheetMusic;

	//page settings
	private GameController gameController = null;
	private SongController songController = null;
	
	//toggle settings
	public Toggle tgl_RightHand = null;	
	public Toggle tgl_LeftHand = null;
	public Toggle tgl_Lyrics = null;
	public Toggle tgl_Caption1 = null;
	public Toggle tgl_Caption2 = null;
	public Toggle tgl_Caption3 = null;
	public Toggle tgl_Caption4 = null;

	private void Awake() {
		gameController = GetComponent<GameController>();
		songController = GetComponent<SongController>();
	}
	
	private void Start () {
		LoadSettings();
		songtitleText.text = songController.ActiveSong.Title;
		
		if (songController.ActiveSong.Description != string.Empty){
			// The combined "Title [Description]" stays on one line if it has at most 35
			// characters. Otherwise the description goes on a second line, so a 30-character title
			// with a 10-character description (43 characters) takes two lines.
			string strText = songController.ActiveSong.Title + " [" + songController.ActiveSong.Description + "]";
			if (strText.Length > 35){
				songtitleText.text += "\r\n" + "[" + songController.ActiveSong.Description + "]";
			}
			else{
				songtitleText.text = strText;
			}
		}
		
		// A song with an ID, outside "Original" mode, hides the lyric panel when lyrics autoplay
		// is off or the song has no content.
		if (songController.ActiveSong.ID != string.Empty && songController.PianoSceneSub != "Original"){
			if (!gameController.IsLyricsAutoplay || songController.ActiveSong.Content == string.Empty){
				pnlSongText.SetActive(false);
			}
		
			DisplayFavorite (songController.ActiveSong.ID);
		}
		else{  //free mode
			// Free mode switches to the full keyboard, then blanks and hides the favorite, start
			// and stop icons.
			Button_ModeFullButton_Click();
			imgFavorite.sprite = gameController.LoadSprite("Pictures/Icons/icon-empty");
			imgFavorite.gameObject.SetActive(false);
			imgStart.sprite = gameController.LoadSprite("Pictures/Icons/icon-empty");
			imgStart.gameObject.SetActive(false);
			imgStop.sprite = gameController.LoadSprite("Pictures/Icons/icon-empty");
			imgStop.gameObject.SetActive(false);
		}
		
		songText.text = string.Empty;
	}
	
	public void Button_Playlist_Click(){
		songController.PianoScene = "PianoScene";	//from home
		Application.LoadLevel ("PlaylistScene");
	}
	
	private void DisplayFavorite (string p_strId){
		if (songController.IsFavorite (p_strId)){
			imgFavorite.sprite = gameController.LoadSprite("Buttons/btnFavorite");
		}
		else{
			imgFavorite.sprite = gameController.LoadSprite("Buttons/btnFavoriteBlack");
		}
	}
	
	/// <summary>
	/// Toggles the stored favorite. The black sprite means not a favorite.
	/// </summary>
	public void Button_Favorite_Click(){
		string strId = songController.ActiveSong.ID;
		if (songController.IsFavorite (strId)){
			imgFavorite.sprite = gameController.LoadSprite("Buttons/btnFavoriteBlack");
			songController.RemoveFavorite (strId);
		}
		else{
			imgFavorite.sprite = gameController.LoadSprite("Buttons/btnFavorite");
			songController.AddFavorite (strId);
		}
	}
	
	public void Button_Clock_Click(){
		songController.IsClocked = !songController.IsClocked;
	}
	
	public void Button_Game_Click(){
		pnlCover.SetActive(true);
		pnlGame.SetActive(true);
	}
	
	public void Button_GameClose_Click(){
		pnlGame.SetActive(false);
		pnlCover.SetActive(false);
	}
	
	/// <summary>
	/// Closes the game panel without doing anything else.
	/// </summary>
	public void Button_GameMagicNotes_Click(){
		Button_GameClose_Click();
	}
	
	/// <summary>
	/// Closes the game panel without doing anything else.
	/// </summary>
	public void Button_GamePianoTiles_Click(){
		Button_GameClose_Click();
	}
	
	public void Button_ModeClose_Click(){
		pnlMode.SetActive(false);
		pnlCover.SetActive(false);
	}

	public void Button_Mode_Click(){
		pnlCover.SetActive(true);
		pnlMode.SetActive(true);
	}

	/// <summary>
	/// Sets the keyboard's top and bottom edges both to p_top, and gives the back strip a 6-unit
	/// band ending at p_top. The white keys get only their top edge moved, while the black keys
	/// span from p_bottom to p_top.
	/// </summary>
	private void SetPianoSize (int p_top, int p_bottom){
		RectTransform rtrKeyboard = objKeyboard.GetComponent<RectTransform>();
		rtrKeyboard.offsetMax = new Vector2(rtrKeyboard.offsetMax.x, p_top);
		rtrKeyboard.offsetMin = new Vector2(rtrKeyboard.offsetMin.x, p_top);
		
		RectTransform rtrBackTop = objBackTop.GetComponent<RectTransform>();
		rtrBackTop.offsetMax = new Vector2(rtrBackTop.offsetMax.x, p_top);
		rtrBackTop.offsetMin = new Vector2(rtrBackTop.offsetMin.x, p_top - 6);

		RectTransform rtrWhite = objPianoWhite.GetComponent<RectTransform>();
		rtrWhite.offsetMax = new Vector2(rtrWhite.offsetMax.x, p_top);
		
		RectTransform rtrBlack = objPianoBlack.GetComponent<RectTransform>();
		rtrBlack.offsetMax = new Vector2(rtrBlack.offsetMax.x, p_top);
		rtrBlack.offsetMin = new Vector2(rtrBlack.offsetMin.x, p_bottom);
	}
	
	public void Button_ModeFullButton_Click(){
		songController.PianoSceneSub = "Original";
		if (songController.ActiveSong.Content == string.Empty){
			pnlSongText.SetActive(false);
			songText.text = string.Empty;
		}
		
		// Full mode uses top 190 and bottom 50. A song without content gets top 225.
		int iTopY = 190;
		int iBottomY = 50;
		if (songController.ActiveSong.Content == string.Empty){ //no lyrics
			iTopY += 35;
		}
		objSheetMusic.SetActive(false);
		SetPianoSize(iTopY, iBottomY);
		
		Button_ModeClose_Click();
	}
	
	/// <summary>
	/// Scrolling mode hides the sheet music and sets both edges to 0.
	/// </summary>
	public void Button_ModeScrollingBar_Click(){
		songController.PianoSceneSub = "Scrolling";
		if (songController.ActiveSong.Content == string.Empty){
			pnlSongText.SetActive(false);
			songText.text = string.Empty;
		}
		
		objSheetMusic.SetActive(false);
		SetPianoSize(0, 0);
		
		Button_ModeClose_Click();
	}
	
	/// <summary>
	/// PianoPlayer checks for PianoScene "MagicScene" and turns notes red there.
	/// </summary>
	public void Button_ModeMagicStars_Click(){	//MagicScene
		songController.PianoScene = "MagicScene";
		songController.PianoSceneSub = "Stars";
		Application.LoadLevel(songController.PianoScene);
	}
	
	public void Button_ModeTextLyrics_Click(){	//MagicScene
		songController.PianoScene = "MagicScene";
		songController.PianoSceneSub = "Lyrics";
		Application.LoadLevel(songController.PianoScene);
	}

	/// <summary>
	/// Leaves PianoSceneSub unchanged. For a song with no lyrics, the lyric panel shows a caption
	/// instead.
	/// </summary>
	public void Button_ModeSheetMusic_Click(){
		if (songController.ActiveSong.Content == string.Empty){	//no lyrics
			pnlSongText.SetActive(true);
			songText.text = "Piano Sheet Music";
		}

		objSheetMusic.SetActive(true);
		SetPianoSize(0, 0);
		
		Button_ModeClose_Click();
	}
	
	/// <summary>
	/// Loads an empty song, then reloads the play scene.
	/// </summary>
	public void Button_FreePlay_Click(){
		songController.LoadEmptySong();
		Application.LoadLevel("PianoPlayScene");
	}
	
	public void Button_InstrumentClose_Click(){
		pnlSpeed.SetActive(false);
		pnlCover.SetActive(false);
	}
	
	public void Button_Instrument_Click(){
		pnlCover.SetActive(true);
		pnlSpeed.SetActive(true);
	}
	
	public void Button_SwitchInstrument_Click(string strPianoType){
		gameController.PianoType = strPianoType;
		
		Button_InstrumentClose_Click();
	}
	
	/// <summary>
	/// The slider value is cut to a whole percent, so 87.6 becomes 87, and that number is shown and
	/// stored as PlayingSpeed.
	/// </summary>
	public void Button_OnSpeedChanged(){
		int iValue;
		iValue = (int) speedSlider.value;
		speedText.text = "Song Speed = " + iValue.ToString() + "%";
		
		songController.PlayingSpeed = iValue;
	}
	
	public void Button_Settings_Click(){
		pnlCover.SetActive(true);
		pnlSettings.SetActive(true);
	}
	
	public void Button_SettingsClose_Click(){
		pnlSettings.SetActive(false);
		pnlCover.SetActive(false);
	}
	
	/// <summary>
	/// The slider percent sets the piano's horizontal scale only. At 80 the scale is 0.8, and 0.8
	/// is stored as ResizeValue.
	/// </summary>
	public void Button_OnResizeChanged(){
		float fltValue;
		fltValue = resizeSlider.value;
		resizeText.text = "Piano Size = " + ((int) fltValue).ToString() + "%";
		objPiano.transform.localScale = new Vector3(fltValue / 100.0f, 1.0f, 1.0f);
		
		gameController.ResizeValue = fltValue / 100.0f;
	}
	
	private void LoadSettings(){
		speedSlider.value = songController.PlayingSpeed;
		// The stored scale is applied only when it differs from 1.0. Otherwise the slider and
		// piano keep their scene values.
		if (gameController.ResizeValue != 1.0f){
			resizeSlider.value = gameController.ResizeValue * 100;
			objPiano.transform.localScale = new Vector3(gameController.ResizeValue, 1.0f, 1.0f);
		}
		
		tgl_RightHand.isOn = gameController.IsRightHandAutoplay;
		tgl_LeftHand.isOn = gameController.IsLeftHandAutoplay;
		tgl_Lyrics.isOn = gameController.IsLyricsAutoplay;
		
		// DisplayLabel values 1 to 3 select the matching caption toggle, and any other value
		// selects the fourth.
		switch (gameController.DisplayLabel){
			case 1:
				tgl_Caption1.isOn = true;
				break;
			case 2:
				tgl_Caption2.isOn = true;
				break;
			case 3:
				tgl_Caption3.isOn = true;
				break;
			default:
				tgl_Caption4.isOn = true;
				break;
		}
	}
	
	/// <summary>
	/// 1 sets right-hand autoplay and 2 left-hand. Any other value sets lyrics autoplay and shows
	/// or hides the lyric panel to match.
	/// </summary>
	public void Button_SetAutoplay(int value){
		switch (value){
			case 1:
				gameController.IsRightHandAutoplay = tgl_RightHand.isOn;
				break;
			case 2:
				gameController.IsLeftHandAutoplay = tgl_LeftHand.isOn;
				break;
			default:
				gameController.IsLyricsAutoplay = tgl_Lyrics.isOn;
				pnlSongText.SetActive (gameController.IsLyricsAutoplay);
				break;
		}
	}
	
	public void Button_Quit_Click(){
		pnlCover.SetActive(true);
		animQuit.SetBool("isHidden", false);
	}

	public void Button_QuitYes_Click(){
		Application.Quit();
	}
	
	public void Button_QuitNo_Click(){
		animQuit.SetBool("isHidden", true);
		pnlCover.SetActive(false);
	}
	
	/// <summary>
	/// Escape toggles the quit dialog, using the animator's "isHidden" flag as its current state.
	/// </summary>
	private void Update () {
		if (Input.GetKeyDown(KeyCode.Escape)) {
			if (!animQuit.GetBool("isHidden")){
				Button_QuitNo_Click();
			}
			else{
				Button_Quit_Click();
			}		
		}
	}
}
