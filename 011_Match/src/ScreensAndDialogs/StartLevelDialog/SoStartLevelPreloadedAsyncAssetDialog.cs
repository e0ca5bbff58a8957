using JetBrains.Annotations;
using Lime;

namespace Match.ScreensAndDialogs.StartLevelDialog
{
	/// <summary>
	/// Class representing the special StartLevelPreloadedAsyncAssetDialog version for SpecialOccasion.
	/// The reason for the creation of the new class is that SO dialog doesn't inherit from City.
	/// </summary>
	public class SoStartLevelPreloadedAsyncAssetDialog : StartLevelPreloadedAsyncAssetDialog
	{
		/// <summary>
		/// Gives this dialog the special-occasion initializer in place of the city-map one.
		/// </summary>
		protected override StartLevelDialogInitializer StartLevelDialogInitializer { get; set; } =
			new SoStartLevelDialogInitializer();

		public SoStartLevelPreloadedAsyncAssetDialog(StartLevelDialogData data) : base(data, true)
		{
		}
	}
}
