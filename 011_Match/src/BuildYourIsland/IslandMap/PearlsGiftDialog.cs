/*
 * Tutorial dialog that shows the configured pearl gift, waits for Claim, then flies that many
 * pearls from the dialog into the map's pearl counter. The gift label counts down to zero while
 * the counter counts up to the player's current pearls. Both use the same duration, taken from the
 * spawner for the gift amount, so they run in step. The dialog closes after both the fly and the
 * pearls removal animation finish.
 */
using System.Collections.Generic;
using Lime;

namespace Match.BuildYourIsland.IslandMap
{
	public class PearlsGiftDialog : AsyncDialog
	{
		private int GiftAmount => islandMap.Event.Config.PearlsTutorialGift;

		private IslandMapDialog islandMap;
		private ScoreUpdater pearlsGiftUpdater;

		public PearlsGiftDialog(IslandMapDialog islandMap) : base($"{islandMap.Event.GetFolderPath()}/PearlsGiftDialog", "Show")
		{
			this.islandMap = islandMap;
			StartLoading();
		}

		protected override IEnumerator<object> InitializeTask()
		{
			var pearlsText = (Widget) Root["PearlReward"];
			pearlsGiftUpdater = new ScoreUpdater(pearlsText, 0, v => { ((IText) pearlsText).SetLocalizeArguments(v.ToString()); });

			// The label shows the full gift immediately and then counts down to zero once the
			// pearls start flying.
			pearlsGiftUpdater.Set(GiftAmount, true);
			Root.Tasks.Add(MainTask);
			yield break;
		}

		private IEnumerator<object> MainTask()
		{
			yield return Root;
			yield return Task.WaitWhile(() => !((Widget) Root)["BtnClaim"].WasClicked());

			islandMap.UI.PearlCounter.ShowHideAni.Show();
			yield return Root.RunAnimation("Run", "ButtonHide");

			var predicate = islandMap.UI.PearlCounter.ResourcesFlyAni.FlyResources(Root["ResourceFlyStart"],
				GiftAmount,
				out var spawnContext);

			float duration = (float) spawnContext.Owner.CalcSpawnDuration(GiftAmount);
			yield return spawnContext.WaitFirstItemSpawned();

			// The countdown starts only after the first pearl spawns, so the label does not drop
			// before anything flies.
			pearlsGiftUpdater.Set(0, false, duration);
			yield return TaskExtensions.WaitAll(
				spawnContext.WaitFirstItemAnimationCompleted().ContinueWith(() =>
					TaskExtensions.WaitAll(predicate,
						islandMap.UI.PearlCounter.Set(islandMap.EconomyManager.Pearls, duration))),
				spawnContext.WaitSpawnCompleted().ContinueWith(() => Task.WaitForAnimation(Root["Pearls"].RunAnimation("Run", "RemoveAni"))));
			Close();
		}
	}
}
