/*
 * Async-asset start-level dialog for city-map levels; it differs from the base only by plugging in
 * CityMapStartLevelDialogInitializer.
 */
using JetBrains.Annotations;
using Lime;

namespace Match.ScreensAndDialogs.StartLevelDialog
{
	public class CityMapStartLevelPreloadedAsyncAssetDialog : StartLevelPreloadedAsyncAssetDialog
	{
		protected override StartLevelDialogInitializer StartLevelDialogInitializer { get; set; } =
			new CityMapStartLevelDialogInitializer();

		public CityMapStartLevelPreloadedAsyncAssetDialog(StartLevelDialogData data, bool shouldShade = true) : base(data, shouldShade)
		{
		}
	}
}
