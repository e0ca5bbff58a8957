namespace Match
{
	/// <summary>
	/// Ordered layers for screens, dialogs and overlays; the names and values suggest a larger
	/// value is drawn above a smaller one.
	/// </summary>
	public enum Layer
	{
		CityMapInner = 1,
		CityBulletLayer = 2,
		CityMapText = 3,
		CityMapResourceIco = 4,
		CityMapOver = 5,
		CityMapBulletAvatar = 6,
		CityMapBulletAvatarFriendName = 7,
		CityMapKbBuildBtnAni = 8,

		CityMapSpotCutScene = 9,
		CityMapCharacterBubbles = 10,
		CityMapPlane = 11,

		/// <summary>
		/// From Screen upward the layers cover game screens, dialogs, alerts and debug overlays.
		/// </summary>
		Screen = 12,
		DialogUnderGameScreen = 13,
		GameScreen = 14,
		GameScreenSOHighlight = 15,
		GameScreenPupHelper = 16,
		GameScreenOverPupHelper = 17,
		ScreenOverlay = 18,
		DialogWithResBar = 19,
		ResBar = 20,
		ScreenTutorial = 21,
		CityTransition = 22,
		Dialog = 23,
		ShopCoinEffect = 24,
		DialogTutorial = 25,
		Options = 26,
		PurchaseWheelOfFortune = 27,
		Alert = 28,
		OverInterface = 29,
		Browser = 30,
		TransitionScreen = 31,
		VideoEncoder = 32,
		CheatLayer = 33,
		Debug = 34,
		/// <summary>
		/// Other names for the layers above, by the screens that use them.
		/// </summary>
		Default = 0,
		CityBuilding = CityMapInner,
		// A layer of its own, above Debug: dialogs there leave the input scope alone (Dialog.Show), those of Dialog don't.
		Minigames = 35,
		MoscowBook = Dialog,
		Tutorial1 = DialogTutorial,
		Tutorial2 = OverInterface,
		BingoTutorial = Tutorial1,
		ExitConfirmationBubbleBingoTutorial = Tutorial2,
		LoadingCrossfade = TransitionScreen,
		Overlay = Debug,
		Overhead = Debug,
		/// <summary>
		/// LockingLayer is 99, well above every other layer.
		/// </summary>
		LockingLayer = 99,
	}
}
