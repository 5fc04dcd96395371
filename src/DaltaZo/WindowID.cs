	/*
	 * Defines integer-valued enums naming scenes and windows; WindowManager.AddWindow and
	 * GetWindow take the WindowID values. Every member has an explicit number, and the numbering
	 * has gaps.
	 */
	using UnityEngine;
	
	namespace DaltaZo 
	{
		
		public class SceneID
		{
            /// <summary>
            /// Because each number is set explicitly, inserting a member never renumbers the
            /// others. Unity serializes enum fields as integers, so changing a value retargets any
            /// serialized field holding it.
            /// </summary>
            public enum ID
            {
                None = 0,
                ApplicationLauncher = 1,
                Gameplay = 2,
                TestChallengesManager = 4,
                TestLocalizationManager = 6,
                TestPoolManager = 7,
                TestSaveGameManager = 8,
                TestWindowManager = 9,
                UIWindows = 10,
                WindowTest = 11,
                TestDevice = 13,
                TestSpriteRenderer = 15,
                TestPurchaseManager = 16,
                GooglePlayDownloader = 18,
                TestUnityBundle = 19,
                testaudio = 20,
                ShakeCamera = 21,
                TestUnityBundleLoader = 22,
                TestaudioBlend = 24,
                ExampleScene = 25,
                UIEdition = 26,
                AssetViewer = 27,
                LevelDesign = 28,
                Navigation = 29,
                ParalaxShotScene = 30,
                RuntimeShotScene = 31,
                Preloader = 32,
				PoolLoader = 33
            };
		};
	
	public class WindowID
	{
		/// <summary>
		/// Popups open themselves through these ids, e.g. AgeGatePopup.LoadPopup adds window 66.
		/// </summary>
		public enum ID
		{
			None = 0,
			HelpPopup = 1,
			PausePopup = 4,
			HUDWindow = 7,
			LevelSelectorWindow = 8,
			MainMenuWindow = 10,
			SplashWindow = 11,
			LoadingWindow = 29,
			ConfirmationPopup = 30,
			CharacterSelectorWindow = 32,
			AssetViewerWindow = 36,
			DebugWindow = 37,
			ResultWindow = 38,
			ChallengeNotificationPopup = 39,
			ChallengePopup = 40,
			ChallengePanel = 41,
			ProfileWindow = 42,
			BusyPopup = 43,
			ChangePasswordPopup = 44,
			ForgotPasswordPopup = 45,
			LoginErrorPopup = 46,
			LoginPopup = 47,
			RegisterConfirmPopup = 48,
			RegisterPopup = 49,
			RetrievePasswordPopup = 50,
			AddPlayerWindow = 51,
			RemovePlayerWindow = 52,
			BadgeUnlockedPopup = 53,
			BadgeViewPopup = 54,
			SaveMePopup = 55,
			ToyBoxWindow = 56,
			StartVideoPopup = 57,
			CountdownPopup = 58,
			BuildingParalaxWindow = 59,
			QuitConfirmationPopup = 60,
			PowerupInfoPopup = 61,
			BuyConfirmationpopup = 62,
			VideoUnlockedPopup = 63,
			TutorialPopup = 64,
			MessagePopup = 65,
			/// <summary>
			/// A new window needs a number not already used here, or two names would share one
			/// value.
			/// </summary>
			AgeGatePopup = 66,
		};
	};
}
