using System.Collections.Generic;
using System.Linq;
using Lime;
using Logger = Lime.Logger;
using Task = Lime.Task;

namespace Match.BuildYourIsland.IslandMap
{
	public class PreviewIslandMapDialog: BasicIslandMapDialog
	{
		public PreviewIslandMapDialog(BuildYourIsland @event, ModelStorage modelStorage, EconomyManager economyManager, bool showManually = false, bool runMusicOnShow = false) : base(@event, modelStorage, economyManager, showManually, runMusicOnShow)
		{
			StartLoading();
		}
		
		protected override IEnumerator<object> InitializeTask()
		{
			// The base must run first: GetCurrentArea and ZoomAndFlyTo need the areas and Camera
			// that it creates.
			yield return base.InitializeTask();

			// Replace the map UI with the preview UI.
			yield return new NodeAssetLoader<Widget>(Event.GetFolderPath() + "/PreviewIslandUI", out var loadResult).LoadAsyncTask();
			Root["UI"].ReplaceContentSafe(loadResult.Asset);
			
			// Fly to the current area
			ZoomAndFlyTo(GetCurrentArea(), instant: true);
			
			// Set up the transient UI elements
			Root["BtnClose"].Clicked = Close;
			ActivateGlowAnimation();
		}
		
		// Displays the preview text describing the skins.
		public void SetupSeasonalOffer(string previewMessage) {
			Root["UI/TitleText"].Text = previewMessage;
		}

		// When we enter the preview island dialog, we want to glow the skins belonging to the event.
		private void ActivateGlowAnimation() {
			var spotSkins = Areas
				.SelectMany(a => a
					.Spots
					.Where(s => s.IsBuilt)
					.SelectMany(s => s.AvailiableSkins)
					.Where(s => s.Model.IsPremium && s.Model.PremiumPackName == Event.SeasonalSpecialOffer.PackId)).ToArray();

			var upgrades = Areas.SelectMany(a => a
				.Upgrades
				.Where(u => u.Model.IsPremium && u.Model.PremiumPackName == Event.SeasonalSpecialOffer.PackId && u.Model.IsBuilt)).ToArray();

			foreach (var spotSkin in spotSkins) {
				spotSkin.Spot.GlowAni.Enable(false);
			}
			
			foreach (var upgrade in upgrades) {
				upgrade.GlowAni.Enable(false);
			}
		}
		
		/// <summary>
		/// Returns true so the back press is treated as handled and goes no further.
		/// </summary>
		protected override bool HandleAndroidBackButton()
		{
			Close();
			return true;
		}
	}
}
