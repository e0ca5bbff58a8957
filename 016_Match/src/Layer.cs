using System.Linq;

namespace Match
{
	/// <summary>
	/// The values are explicit, so a new layer can be added without renumbering. The existing
	/// comments describe higher numbers as drawn over lower ones.
	/// </summary>
	public enum Layer {
		CityMapInner = 1,
		CityBulletLayer = 2,
		CityMapText = 3,
		CityMapResourceIco = 4,
		CityMapOver = 5,
		CityMapBulletAvatar = 6,
		CiryMapBulletAvatarFriendName = 7,
		CityMapKbBuildBtnAni = 8,
		CityMapCharacterBubbles = 9,
		CityMapPlane = 10,
		Screen = 11,
		DialogUnderGameScreen = 12,
		GameScreen = 13,
		GameScreenSOHighlight = 14,
		GameScreenPupHelper = 15,
		GameScreenOverPupHelper = 16,
		ScreenOverlay = 17,
		DialogWithResBar = 18, // Dialogs having the resource bar at screen
		ResBar = 19,
		ScreenTutorial = 20,
		CityTransition = 21,
		Dialog = 22,
		ShopCoinEffect = 23, // Shop coins pour effect over Dialogs and res bar.
		DialogTutorial = 24,
		Options = 25, // Options panel in GameScreen
		PurchaseWheelOfFortune = 26, // Out of CompositeDialog of PurchaseWheelOfFortune after win
		Alert = 27, // Alerts to use from each scenes above
		OverInterface = 28, // Layer over all interface widgets between dialogs and system
		Crossfade = 29,
		VideoEncoder = 30, // Layer allowing to capture scene
		CheatLayer = 31,

		/// <summary>
		/// This value is set well apart from the others so that new layers can be added below it.
		/// </summary>
		LockingLayer = 98, // Separate layer for locking dialog and other things
	}
}
