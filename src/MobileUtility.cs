/// <summary>
/// Questions about the phone the game runs on. Here there is no Android package manager to ask,
/// so no app counts as installed.
/// </summary>
public static class MobileUtility {

	/// <summary>
	/// The package of the Google Play Store app.
	/// </summary>
	private const string googleStorePackage = "com.android.vending";

	/// <summary>
	/// True when the Google Play Store app is installed.
	/// </summary>
	public static bool GoogleStoreInstalled () {
		return IsAppInstalled(googleStorePackage);
	}

	/// <summary>
	/// True when the app with the given package name (bundle id) is installed. Without a package
	/// manager the answer is always false.
	/// </summary>
	public static bool IsAppInstalled (string bundleId) {
		return false;
	}
}
