// Stand-in for the mobile ad plug-in (GoogleMobileAds.Api): not the real service. It serves no
// ad; a banner says so when it is shown.
namespace GoogleMobileAds.Api {
	public class AdRequest {
		public class Builder {
			public AdRequest Build() {
				return new AdRequest();
			}
		}
	}

	public class AdSize {
		public static readonly AdSize Banner = new AdSize();
	}

	public enum AdPosition {
		Bottom
	}

	public class AdFailedToLoadEventArgs : EventArgs {
	}

	public class CustomNativeEventArgs : EventArgs {
	}

	public class BannerView {
		public BannerView(string adUnitId, AdSize adSize, AdPosition position) {
		}

		public void LoadAd(AdRequest request) {
		}

		public void Show() {
			Console.WriteLine("ad: banner shown (stand-in, no ad served)");
		}
	}
}
