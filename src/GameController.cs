using UnityEngine;
using GoogleMobileAds.Api;

/// <summary>
/// Game settings: language, autoplay, instrument, keyboard size and caption. All state sits in
/// static fields behind instance properties, so the fallback instances share it too.
/// </summary>
public class GameController : MonoBehaviour {

	private static string language = "en";
	private static bool isAutoPlay = false;
	private static bool isRightHandAutoplay = true;
	private static bool isLeftHandAutoplay = true;
	private static bool isLyricsAutoplay = true;
	private static string pianoType = "Piano";
	private static float resizeValue = 1.0f;
	private static int displayLabel = 0;
	private static BannerView bannerView;

	public string Language {
		get { return language; }
		set { language = value; }
	}

	public bool IsAutoPlay {
		get { return isAutoPlay; }
		set { isAutoPlay = value; }
	}

	public bool IsRightHandAutoplay {
		get { return isRightHandAutoplay; }
		set { isRightHandAutoplay = value; }
	}

	public bool IsLeftHandAutoplay {
		get { return isLeftHandAutoplay; }
		set { isLeftHandAutoplay = value; }
	}

	public bool IsLyricsAutoplay {
		get { return isLyricsAutoplay; }
		set { isLyricsAutoplay = value; }
	}

	public string PianoType {
		get { return pianoType; }
		set { pianoType = value; }
	}

	public float ResizeValue {
		get { return resizeValue; }
		set { resizeValue = value; }
	}

	public int DisplayLabel {
		get { return displayLabel; }
		set { displayLabel = value; }
	}

	void Awake() {
		// The language saved by SceneLauncher wins; with none saved it stays "en".
		string strLanguage = PlayerPrefs.GetString ("Language");
		if (strLanguage != string.Empty) {
			language = strLanguage;
		}
	}

	public Sprite LoadSprite(string p_strPath) {
		return (Sprite)Resources.Load (p_strPath, typeof(Sprite));
	}

	public void ShowBannerView() {
		// The banner is made and loaded once, then shown again on every call.
		if (bannerView == null) {
			bannerView = new BannerView ("banner", AdSize.Banner, AdPosition.Bottom);
			bannerView.LoadAd (new AdRequest.Builder ().Build ());
		}
		bannerView.Show ();
	}
}
