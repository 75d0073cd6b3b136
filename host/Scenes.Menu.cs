/*
 * Builds the menu scene as plain objects: a few root objects, then a GUI root whose
 * MobileMenuManager and SelfAdsManager are shared by every button handler. All eleven panels are
 * made first and start inactive. Buttons are then attached to them and wired to lambdas that
 * capture these panel variables, so any panel a handler opens must be declared above that handler.
 * Leaving the main menu hides the background scene, and returning to main shows it again.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace EvacGameHost {
	public static partial class Scenes {
		/// <summary>The level cards of the selector, 0 to 8, as MobileMenuManager counts them.</summary>
		private const int menuLevelCards = 9;

		/// <summary>
		/// The menu scene: the background scene ("Scene", MenuBackSceneManager), the button sound, the fade and, under
		/// GUI (MobileMenuManager and SelfAdsManager), the menus MobileMenuManager shows with the widgets it reads,
		/// the level cards (Level_0i/Base/{Unlocked, Locked}, the touch panel on Unlocked), the loading menu, the
		/// promotion panel and the game service button. Each menu's buttons call the handlers the scripts offer.
		/// </summary>
		private static void BuildMenu() {
			// Session.Tap and Session.Set select the clicked widget through EventSystem.current,
			// which this object provides.
			Make("EventSystem", null, true, typeof(EventSystem));
			Make("ButtonSound", null, true, typeof(AudioSource), typeof(PlayEffect));
			Make("Fade", null, true, typeof(Image), typeof(FadeInOut));
			// This reference is captured by the navigation lambdas below and handed to the menu
			// manager.
			var back = Make("Scene", null, true, typeof(MenuBackSceneManager)).GetComponent<MenuBackSceneManager>();
			Make("Airplane", back.transform);
			Transform gui = Make("GUI", null, true, typeof(RectTransform), typeof(MobileMenuManager), typeof(SelfAdsManager)).transform;
			var menu = gui.GetComponent<MobileMenuManager>();
			var ads = gui.GetComponent<SelfAdsManager>();
			menu.myMenuBackSceneManager = back;

			// Six panels go into the manager's fields. The other five, from Controls to AdsPanel,
			// are reached only through the button lambdas that capture them.
			MobileMenu main = menu.mainMenu = MakeMobileMenuPanel("Main", gui);
			MobileMenu settings = menu.settingsMenu = MakeMobileMenuPanel("Settings", gui);
			MobileMenu levels = menu.levelMenu = MakeMobileMenuPanel("Levels", gui);
			MobileMenu loading = menu.loadingMenu = MakeMobileMenuPanel("Loading", gui);
			MobileMenu terms = menu.termsMenu = MakeMobileMenuPanel("Terms", gui);
			MobileMenu warning = menu.graphicsWarningMenu = MakeMobileMenuPanel("QualityWarning", gui);
			MobileMenu controls = MakeMobileMenuPanel("Controls", gui);
			MobileMenu graphics = MakeMobileMenuPanel("Graphics", gui);
			MobileMenu audio = MakeMobileMenuPanel("Audio", gui);
			MobileMenu about = MakeMobileMenuPanel("About", gui);
			MobileMenu adsPanel = MakeMobileMenuPanel("AdsPanel", gui);

			// Main: the promotion, the levels, the settings and the game services.
			foreach (MobileMenu withNews in new[] { main, levels })
				Make("Text", MakeButton("NewsButton", withNews.transform, () => { back.Hide(); menu.ShowMenu(adsPanel); }).transform, true, typeof(Text));
			// Every way out of main calls back.Hide() before ShowMenu, matching the back.Show() on
			// each button that returns to main.
			MakeButton("PlayButton", main.transform, () => { back.Hide(); menu.ShowMenu(levels); });
			MakeButton("SettingsButton", main.transform, () => { back.Hide(); menu.ShowMenu(settings); });
			// The service button has two child groups. Active starts inactive and holds the
			// achievements and leaderboard buttons, while Deactive starts active and holds
			// sign-in.
			Transform service = Make("GameServiceButton", main.transform, true, typeof(RectTransform), typeof(GameServiceButton)).transform;
			var serviceButton = service.GetComponent<GameServiceButton>();
			Make("ButtonImage", service, true, typeof(Image));
			Transform signedIn = Make("Active", service, false, typeof(RectTransform)).transform;
			MakeButton("AchievementsButton", signedIn, serviceButton.ShowAchievementsUI);
			MakeButton("LeaderboardButton", signedIn, serviceButton.ShowLeaderboardUI);
			MakeButton("SignInButton", Make("Deactive", service, true, typeof(RectTransform)).transform, serviceButton.AuthenticateGameService);

			// The promotion panel SelfAdsManager fills.
			Make("AdsImage", adsPanel.transform, true, typeof(Image));
			MakeButton("StoreButton", adsPanel.transform, ads.OpenStore);
			MakeButton("BackButton", adsPanel.transform, ads.AdsBack);

			// Settings and its pages.
			MakeButton("ControlsButton", settings.transform, () => menu.ShowMenu(controls));
			MakeButton("GraphicsButton", settings.transform, () => menu.ShowMenu(graphics));
			MakeButton("AudioButton", settings.transform, () => menu.ShowMenu(audio));
			MakeButton("AboutButton", settings.transform, () => menu.ShowMenu(about));
			MakeButton("TermsButton", settings.transform, () => menu.ShowMenu(terms));
			// Only the Settings back button restores the background. The sub-pages return to
			// Settings, where the background stays hidden.
			MakeButton("BackButton", settings.transform, () => { back.Show(); menu.ShowMenu(main); });
			// Each page gets its own BackButton, and all of them lead back to the same settings
			// panel.
			foreach (MobileMenu page in new[] { controls, graphics, audio, about, terms })
				MakeButton("BackButton", page.transform, () => menu.ShowMenu(settings));
			Transform controlsBase = Make("Base", controls.transform, true, typeof(RectTransform)).transform;
			// The slider's new value is discarded, since SetSensitivity is called with no
			// argument.
			Make("Slider", controlsBase, true, typeof(Slider)).GetComponent<Slider>().onValueChanged.AddListener(value => menu.SetSensitivity());
			Make("Perc", controlsBase, true, typeof(Text));
			MakeButton("Toggle_X", controlsBase, menu.SetInvertHAxis).gameObject.AddComponent<Image>();
			MakeButton("Toggle_Y", controlsBase, menu.SetInvertVAxis).gameObject.AddComponent<Image>();
			Transform graphicsBase = Make("Base", graphics.transform, true, typeof(RectTransform)).transform;
			// SetQualityLevel takes 1 for the High toggle and 0 for the Low toggle.
			MakeButton("Toggle_High", graphicsBase, () => menu.SetQualityLevel(1)).gameObject.AddComponent<Image>();
			MakeButton("Toggle_Low", graphicsBase, () => menu.SetQualityLevel(0)).gameObject.AddComponent<Image>();
			Transform audioBase = Make("Base", audio.transform, true, typeof(RectTransform)).transform;
			// SetSubtitles takes 1 for Enabled and 0 for Disabled, the same codes the pause menu's
			// subtitle toggles pass.
			MakeButton("Toggle_Enabled", audioBase, () => menu.SetSubtitles(1)).gameObject.AddComponent<Image>();
			MakeButton("Toggle_Disabled", audioBase, () => menu.SetSubtitles(0)).gameObject.AddComponent<Image>();
			MakeButton("SiteButton", about.transform, menu.OpenSite);
			MakeButton("FacebookButton", about.transform, menu.OpenFacebook);
			MakeButton("TwitterButton", about.transform, menu.OpenTwitter);
			MakeButton("YouTubeButton", about.transform, menu.OpenYouTube);
			MakeButton("PrivacyButton", terms.transform, menu.OpenMoreGames);
			MakeButton("OkButton", warning.transform, () => menu.ShowMenu(main));
			// The quality warning can lead into the graphics page, and it hides the background the
			// same way leaving main does.
			MakeButton("GraphicsButton", warning.transform, () => { back.Hide(); menu.ShowMenu(graphics); });

			// The level selector: the cards on their panel, the points under them, a bobbing swipe hint.
			Transform levelPanel = Make("LevelPanel", levels.transform, true, typeof(RectTransform)).transform;
			Transform points = Make("PointsPanel", levels.transform, true, typeof(RectTransform)).transform;
			// One card and one point button are built per level, 0 to 8.
			for (int i = 0; i < menuLevelCards; i++) {
				// The copy is needed because a C# for variable is shared by every iteration. A
				// lambda capturing i would read its final value, 9, so each Point button would
				// call GoToLevel(9). With the copy, Point3 calls GoToLevel(3).
				int level = i;
				// Each card nests as Level_0i/Base. With nine cards the names run from Level_00 to
				// Level_08.
				Transform card = Make("Base", Make("Level_0" + i, levelPanel, true, typeof(RectTransform)).transform, true, typeof(RectTransform)).transform;
				Transform unlocked = Make("Unlocked", card, true, typeof(RectTransform), typeof(EGTouchPanel)).transform;
				// This is assigned at once rather than captured, so i is safe to use here.
				unlocked.GetComponent<EGTouchPanel>().myLevel = i;
				foreach (string label in new[] { "Label_Description1", "Label_Description2", "Label_BestScore", "Label_Trophy", "Label_Score" })
					Make(label, unlocked, true, typeof(Text));
				Make("Badge", unlocked, true, typeof(Image));
				// Locked starts inactive beside the active Unlocked, so every card first appears
				// unlocked.
				Make("Locked", card, false, typeof(RectTransform));
				MakeButton("Point" + i, points, () => menu.GoToLevel(level)).gameObject.AddComponent<Image>();
			}
			Make("SwipeHint", levels.transform, true, typeof(Image), typeof(ImageGuiAnim)).GetComponent<ImageGuiAnim>().distance = 20f;
			MakeButton("BackButton", levels.transform, () => { back.Show(); menu.ShowMenu(main); });

			// The loading menu: the map markers and images, the texts, and a touch anywhere to start.
			Transform loadingBase = Make("Base", loading.transform, true, typeof(RectTransform)).transform;
			// This makes seven map markers, Here0 to Here6.
			for (int i = 0; i < 7; i++)
				Make("Here" + i, loadingBase, true, typeof(Image));
			foreach (string map in new[] { "MapImage320", "MapImage777", "MapImage145" })
				Make(map, loadingBase, true, typeof(Image));
			Make("LevelDescriptionText", loadingBase, true, typeof(Text));
			Make("PlaneText", loading.transform, true, typeof(Text));
			Make("LoadingText", loading.transform, true, typeof(Text));
			// TouchToStartButton starts hidden. The active TouchArea below is the only control
			// that calls ContinueToScene.
			Make("TouchToStartButton", loading.transform, false, typeof(Image));
			MakeButton("TouchArea", loading.transform, menu.ContinueToScene);
		}
	}
}
