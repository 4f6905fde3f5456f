/*
 * Builds the song list screen: it reads the saved song category, shows that category's group of
 * tabs, picks songs by category and then by the active filter (favorites, popular, new or keyword
 * search), and creates one button per song under the content panel. Tab, search and group buttons
 * change the category, filter or keyword on the shared SongController, save the category and
 * filter to PlayerPrefs and reload the scene, so each change is shown by PopulateList running
 * again. A song button loads its song and opens the scene the controller names.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class PlaylistSceneScript : MonoBehaviour {
	/// <summary>
	/// Parent of the generated song buttons.
	/// </summary>
	public Transform contentPanel; 
	public Button songButtonPrefab; 
	public GameObject searchPanel;
	/// <summary>
	/// Shown and hidden together with either the search panel or the category panel.
	/// </summary>
	public GameObject coverPanel;
	public GameObject categoryPanel;
	public InputField inputField;
	/// <summary>
	/// When on at search time, the search covers all categories instead of only the current one.
	/// </summary>
	public Toggle toggleAll;

	public Text txtGroupLabel;

	/// <summary>
	/// Tab images; PopulateList tints the active category tab and filter tab yellow.
	/// </summary>
	public Image btnFavorite;
	public Image btnPopular;
	public Image btnNew;
	public Image btnSearch;
	public Image btnClassic;
	public Image btnEnglish;
	public Image btnKids;
	public Image btnCartoon;
	public Image btnKorean;
	public Image btnChinese;
	public Image btnJapanese;
	public Image btnIndian;
	public Image btnSearchResult;
	public Image btnIndonesian;
	public Image btnLaguNasional;
	public Image btnLaguDaerah;
	public Image btnLaguAnak;

	/// <summary>
	/// Songs to show this time; stays null when no category is set and the keyword search has no
	/// keyword, and then no buttons are made.
	/// </summary>
	private List<Song> mySongList;
	
	private GameController gameController;
	private SongController songController;

	void Awake() {
		// Uses the controllers on the object tagged GameController; without one, new controller
		// instances are made here.
		GameObject pGameObject = GameObject.FindWithTag ("GameController");
		if (pGameObject != null) {
			this.gameController = pGameObject.GetComponent<GameController>();
			this.songController = pGameObject.GetComponent<SongController>();
		}else{
			this.gameController = new GameController();
			this.songController = new SongController();
		}
		gameController.ShowBannerView();
	}

	// Use this for initialization
	void Start () {
		PopulateList ();
	}

	void PopulateList() {
		bool isPlaylist = false;
		// An empty saved category opens the group picker so the user chooses one first.
		string strCategory = PlayerPrefs.GetString ("SongCategory");
		if (strCategory != string.Empty) {
			songController.SongCategory =strCategory;
		}else{
			DisplayGroupCategoryPanel (true);
		}
		// Runs even when the category is empty, which shows only the search-results tab.
		SetGroupCategory (songController.SongCategory);
		// With a category, its songs become the controller's filtered list and the filters below
		// work within it (isPlaylist true); without one, the filtered list is emptied and
		// isPlaylist stays false.
		if (songController.SongCategory != string.Empty) {
			mySongList = songController.GetSongListByCategory (songController.SongCategory);
			songController.SetFilteredList(mySongList);
			isPlaylist = true;
		}else{
			songController.SetFilteredList(new List<Song>());
		}
		switch (songController.SongCategory) {
		case "C": btnClassic.color = Color.yellow; break;
		case "E": btnEnglish.color = Color.yellow; break;
		case "K": btnKids.color =  Color.yellow; break;
		case "O": btnCartoon.color = Color.yellow; break;
		case "KR": btnKorean.color = Color.yellow; break;
		case "CH": btnChinese.color = Color.yellow; break;
		case "IN": btnIndian.color = Color.yellow; break;
		case "JP": btnJapanese.color = Color.yellow; break;
		case "S": btnSearchResult.color = Color.yellow; break;
		case "I": btnIndonesian.color = Color.yellow; break;
		case "N": btnLaguNasional.color = Color.yellow; break;
		case "D": btnLaguDaerah.color = Color.yellow; break;
		case "L": btnLaguAnak.color = Color.yellow; break;
		}
		// The filter code is read from songController, not from PlayerPrefs. For keyword search
		// (FS) with an empty keyword, mySongList keeps the category list from above, or stays null
		// when there is no category.
		switch (songController.FilterCategory) {
		case "FF": 
			mySongList = songController.FilterFavoriteSongs(isPlaylist);
			btnFavorite.color = Color.yellow;
			break;
		case "FP": 
			mySongList = songController.SearchOST(isPlaylist);
			btnPopular.color = Color.yellow;
			break;
		case "FN": 
			mySongList = songController.FilterNewSongs(isPlaylist);
			btnNew.color = Color.yellow;
			break;
		case "FS": 
			if (songController.Keyword != string.Empty) {
				mySongList = songController.SearchInSongList(songController.Keyword,isPlaylist);
			}
			btnSearch.color = Color.yellow;
			break;
		default: 
			mySongList = songController.GetSongListByCategory(songController.SongCategory);
			break;
		}
		if (mySongList != null) {
			foreach (Song s in mySongList) {
				// Each button is named by the song ID; the click handler below reads that name
				// back.
				Button newButton = Instantiate (songButtonPrefab) as Button; 
				newButton.name = s.ID;
				SongButton eaSongButton = newButton.gameObject.GetComponent<SongButton> ();
				eaSongButton.ID = s.ID;
				eaSongButton.Artist.text = s.Artist;
				eaSongButton.Title.text = s.Title;
				// Example: title "Song" with description "Live" is shown as "Song [Live]".
				if (s.Description != string.Empty) {
					eaSongButton.Title.text += " [" + s.Description + "]";
				}
				string strKey = string.Empty;
				string strTitleKey = string.Empty;
				// Difficulty "E" and "N" pick the easy and normal icons; any other code, empty
				// included, gets the hard icons.
				switch (s.Difficulty) {
				case "E" : strKey = "Pictures/Icons/icon-easy"; strTitleKey = "Pictures/Icons/icon-music1"; break;
				case "N" : strKey = "Pictures/Icons/icon-normal"; strTitleKey = "Pictures/Icons/icon-music2"; break;
				default  : strKey = "Pictures/Icons/icon-hard"; strTitleKey = "Pictures/Icons/icon-music3"; break;
				}
				eaSongButton.Img_Difficulty.sprite = gameController.LoadSprite (strKey);
				eaSongButton.Img_Title.sprite = gameController.LoadSprite (strTitleKey);
				// PersonNo 1 to 8 picks a specific singer icon; any other number falls back to the
				// third group icon.
				switch (s.PersonNo) {
				case 1 : strKey = "Pictures/Icons/icon-man1"; break;
				case 2 : strKey = "Pictures/Icons/icon-man2"; break;
				case 3 : strKey = "Pictures/Icons/icon-man3"; break;
				case 4 : strKey = "Pictures/Icons/icon-woman1"; break;
				case 5 : strKey = "Pictures/Icons/icon-woman2"; break;
				case 6 : strKey = "Pictures/Icons/icon-woman3"; break;
				case 7 : strKey = "Pictures/Icons/icon-people1"; break;
				case 8 : strKey = "Pictures/Icons/icon-people2"; break;
				default: strKey = "Pictures/Icons/icon-people3"; break;
				}
				eaSongButton.Img_Artist.sprite = gameController.LoadSprite (strKey);
				// Only "Y" shows the lyrics icon; any other value shows the empty icon.
				switch (s.HasLyrics) {
				case "Y" : strKey = "Pictures/Icons/icon-lyrics"; break;
				default  : strKey = "Pictures/Icons/icon-empty"; break;
				}
				eaSongButton.Img_Lyrics.sprite = gameController.LoadSprite (strKey);
				if (songController.IsFavorite(s.ID)) {
					strKey = "Buttons/btnFavorite";
				}else{
					strKey = "Pictures/Icons/icon-empty";
				}
				eaSongButton.Img_Favorite.sprite = gameController.LoadSprite (strKey);
				// The lambda captures newButton, so each button passes its own ID when clicked.
				newButton.onClick.AddListener(() => Button_SelectSong_Click(newButton.name));
				// Passing false keeps the prefab's local layout values instead of its world
				// position.
				newButton.transform.SetParent (contentPanel, false);
			}
		}
	}

	/// <summary>
	/// An empty category goes home after clearing the song. Choosing the current category or filter
	/// again clears it (toggle). Note that PlayerPrefs still stores the filter code that was pressed.
	/// </summary>
	public void Button_Page_Switcher_Click(string p_strCategory) {
		if (p_strCategory == string.Empty) {
			songController.LoadEmptySong();
			this.Button_Home_Click();
		}else{
			// IsSongCategory decides whether the code is a category tab or a filter tab such as
			// FF.
			if (songController.IsSongCategory(p_strCategory)) {
				if (songController.SongCategory == p_strCategory) {
					songController.SongCategory = string.Empty;
				}else{
					songController.SongCategory = p_strCategory;
				}
				PlayerPrefs.SetString ("SongCategory", songController.SongCategory);
			}else{
				if (songController.FilterCategory == p_strCategory) {
					songController.FilterCategory = string.Empty;
				} else {
					// Favorite, new and popular filters need a category, so with none they fall
					// back to "E" and save it.
					if (p_strCategory == "FF" || p_strCategory == "FN" || p_strCategory == "FP") {
						if (songController.SongCategory == string.Empty) {
							PlayerPrefs.SetString ("SongCategory", songController.SongCategory = "E");
						}
					}
					songController.FilterCategory = p_strCategory;
				}
				PlayerPrefs.SetString ("FilterCategory", p_strCategory);
			}
			// Reloading the current scene rebuilds the list through Start and PopulateList.
			Application.LoadLevel(Application.loadedLevel);
		}
	}

	private void DisplaySearchPanel(bool isActive) {
		coverPanel.SetActive (isActive);
		searchPanel.SetActive (isActive);
	}

	/// <summary>
	/// While a keyword search is active this button clears it instead of opening the panel: keyword
	/// and filter are emptied and, if the search covered all categories, the category kept in
	/// PrevCategory is restored before the reload.
	/// </summary>
	public void Button_Search_Click() {
		if (songController.Keyword != string.Empty) {
			songController.Keyword = string.Empty;
			songController.FilterCategory = string.Empty;
			PlayerPrefs.SetString ("FilterCategory", string.Empty);
			if (songController.PrevCategory != string.Empty) {
				PlayerPrefs.SetString ("SongCategory", songController.SongCategory = songController.PrevCategory);
			}
			Application.LoadLevel(Application.loadedLevel);
		}else{
			this.DisplaySearchPanel(true);
		}
	}

	public void Button_SearchClose_Click() {
		this.DisplaySearchPanel(false);
	}

	public void Button_SearchOk_Click() {
		// Keywords are lowercased before they are stored.
		songController.Keyword = inputField.text.ToLower();
		if (songController.Keyword != string.Empty) {
			// Searching all categories clears the category, so PopulateList shows the
			// search-results tab and searches with isPlaylist false; the old category is kept in
			// PrevCategory for Button_Search_Click to restore.
			if (toggleAll.isOn) {
				songController.PrevCategory = songController.SongCategory;
				songController.SongCategory = string.Empty;
				PlayerPrefs.SetString ("SongCategory", string.Empty);
			}else{
				// Cleared so that ending a search within one category keeps that category.
				songController.PrevCategory = string.Empty;
			}
			songController.FilterCategory = "FS";
			PlayerPrefs.SetString ("FilterCategory", "FS");
		}else{
			// An empty keyword ends any filter instead of searching.
			songController.FilterCategory = string.Empty;
			PlayerPrefs.SetString ("FilterCategory", string.Empty);
		}
		Application.LoadLevel(Application.loadedLevel);
	}

	private void DisplayGroupCategoryPanel(bool isActive) {
		coverPanel.SetActive (isActive);
		categoryPanel.SetActive (isActive);
	}

	public void Button_GroupCategory_Click() {
		this.DisplayGroupCategoryPanel (true);
	}

	public void Button_GroupCategoryClose_Click() {
		this.DisplayGroupCategoryPanel (false);
	}

	/// <summary>
	/// Maps a category code to its group and shows only that group's tabs. Example: "JP" gives
	/// "GA", so the Korean, Chinese, Japanese and Indian tabs appear and the label reads Asian. An
	/// empty or unknown code gives "GS", which shows only the search-results tab and leaves the
	/// group label unchanged.
	/// </summary>
	private void SetGroupCategory(string strCategory) {
		string strGroup;
		switch (strCategory) {
		case "C": strGroup = "GC"; txtGroupLabel.text = "Classic"; break;
		case "E": 
		case "K": 
		case "O": strGroup = "GE"; txtGroupLabel.text = "English"; break;
		case "KR": 
		case "CH": 
		case "JP": 
		case "IN": 
		case "A": strGroup = "GA"; txtGroupLabel.text = "Asian"; break;
		case "I": 
		case "N": 
		case "D":
		case "L": strGroup = "GI"; txtGroupLabel.text = "Indonesia"; break;
		default: strGroup = "GS"; btnSearchResult.GetComponentInChildren<Text>().text = "Search Results"; break;
		}
		btnSearchResult.gameObject.SetActive (strGroup == "GS");
		btnClassic.gameObject.SetActive (strGroup == "GC");
		btnEnglish.gameObject.SetActive (strGroup == "GE");
		btnKids.gameObject.SetActive (strGroup == "GE");
		btnCartoon.gameObject.SetActive (strGroup == "GE");
		btnKorean.gameObject.SetActive (strGroup == "GA");
		btnChinese.gameObject.SetActive (strGroup == "GA");
		btnJapanese.gameObject.SetActive (strGroup == "GA");
		btnIndian.gameObject.SetActive (strGroup == "GA");
		btnIndonesian.gameObject.SetActive (strGroup == "GI");
		btnLaguNasional.gameObject.SetActive (strGroup == "GI");
		btnLaguDaerah.gameObject.SetActive (strGroup == "GI");
		btnLaguAnak.gameObject.SetActive (strGroup == "GI");
	}

	/// <summary>
	/// Opening a group selects its first category: GE gives "E", GA gives "KR", GI gives "I", and
	/// any other group, GC included, gives "C"; the choice is saved and the scene reloaded.
	/// </summary>
	public void Button_GroupCategoryOk_Click(string strGroup) {
		songController.GroupCategory = strGroup;
		this.DisplayGroupCategoryPanel (false);
		switch (strGroup) {
		case "GE": songController.SongCategory = "E"; break;
		case "GA": songController.SongCategory = "KR"; break;
		case "GI": songController.SongCategory = "I"; break;
		default: songController.SongCategory = "C"; break;
		}
		PlayerPrefs.SetString ("SongCategory", songController.SongCategory); 
		Application.LoadLevel (Application.loadedLevel);
	}

	/// <summary>
	/// A load error is only logged; the target scene opens anyway. The standard piano scene is
	/// switched to its scrolling mode before loading.
	/// </summary>
	public void Button_SelectSong_Click(string p_strID) {
		string strError = songController.LoadSong(p_strID);
		if (strError != string.Empty) {
			Debug.LogWarning(strError);
		}
		if (songController.PianoScene == "PianoScene") {
			songController.PianoSceneSub = "Scrolling";
		}
		Application.LoadLevel(songController.PianoScene); 
	}

	public void Button_Store_Click() {
		Application.OpenURL ("https://play.google.com/store/apps/developer?id=Nimbus+Apps");
	}
	
	public void Button_Social_Click() {
		Application.OpenURL ("https://www.facebook.com/nimbus.apps");
	}

	public void Button_Logo_Click() {
		Application.OpenURL ("http://www.nimbusapps.example");
	}

	public void Button_Home_Click() {
		// Scene index 0 is the first scene in the build settings.
		Application.LoadLevel (0); 
	}

	void Update () {
		// On Android the back button is reported as Escape, so it also returns home.
		if (Input.GetKeyDown(KeyCode.Escape)){
			this.Button_Home_Click();
		}
	}
}
