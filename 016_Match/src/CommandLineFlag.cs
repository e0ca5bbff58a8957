using Lime;
using Application = Lime.Application;

namespace Match
{
	/// <summary>
	/// The flags that can be passed from the command line
	/// </summary>
	public enum CommandLineFlag
	{
		/// <summary>
		/// Displays all friends as stuck friends.
		/// (i.e. they need fix at the map)
		/// </summary>
		ShowAllFriendsAsStuck,
		/// <summary>
		/// These names are matched against command line arguments, so renaming one changes the flag
		/// that has to be typed.
		/// </summary>
		ShowLotteryEachRun,
		AllowToAskForResourcesAnyTime,
		ShowTutorialsEveryTime,
		EnableLasVegas,
		TestFast,
		TestLocal,
		DoNotCreateWindow,
		GenerateCityConfigsLight,
		UseLocalCfgServer,
		DisableAlertOnMissingTexture,
	}
}
