/*
 * Stamp for a puzzle that has not been activated. When the city's arrival has been shown it
 * displays collected-piece progress, and otherwise a plain "Unfinished" stamp. A click always
 * opens the activation offer dialog, without checking the bundle. After a purchase it plays the
 * city if the bundle is installed, or else returns to the globe and starts the download there.
 */
using System;
using System.Collections.Generic;
using Lime;
using Match.PuzzleEvent;
using TravelMatch.Types.Sam;

namespace Match.Passport.Slots
{
	public class UnfinishedPuzzleSlot : PuzzleStampSlot
	{
		private readonly Action onPuzzleClicked;

		public UnfinishedPuzzleSlot(Widget root, PassportController passport, PuzzleInfo puzzle, Action onPuzzleClicked = null) : base(root, passport, puzzle)
		{
			this.onPuzzleClicked = onPuzzleClicked;
			if (puzzle.CityData.ArrivalShown)
			{
				EventGroup.TryRunAnimation("UnfinishedProgress", "StampType");
				int piecesTotal = PuzzleEventCollectionsConfig.GetPuzzlePiecesTotal(puzzle);
				int piecesCollected = PuzzleEventCollectionsConfig.GetPuzzlePiecesCollected(puzzle);
				float progressFraction = (float)piecesCollected / piecesTotal;
				Toolbox.SetProgressBar(EventGroup["StateProgress"], "Start", "End", progressFraction);
			}
			else
			{
				EventGroup.TryRunAnimation("Unfinished", "StampType");
			}
		}
		
		protected override void OnClicked()
		{
			purchaseDialog = new PuzzleOfferDialog(Puzzle.City, PuzzleOfferDialog.Type.Activation);
			purchaseDialog.Closed += OnPurchaseClosed;
			// Calls the badge-hiding path directly, skipping the bundle check in the base
			// OnClicked.
			base.OnClickedWithReadyBundle();
			onPuzzleClicked?.Invoke();
		}
		
		private PuzzleOfferDialog purchaseDialog;

		private void OnPurchaseClosed()
		{
			if (purchaseDialog == null)
			{
				return;
			}
			// Unsubscribes first, so each dialog's Closed is handled only once.
			purchaseDialog.Closed -= OnPurchaseClosed;
			if (!purchaseDialog.IsPurchased)
			{
				return;
			}
			if (!Bundle.Installed)
			{
				LoadGlobe();
				return;
			}
			PlayCity();
		}
		
		private void LoadGlobe()
		{
			TransitionScreen.Transit(LoadGlobeTask());
		}
		
		private IEnumerator<object> LoadGlobeTask()
		{
			Passport.Close?.SafeInvoke();
			GlobalMap gm = GlobalMap.Create(false, true, false);
			yield return gm.WaitTillLoaded();
			// The download starts only after the passport has closed and the globe has loaded.
			Bundle.StartDownload(false, true);
			gm.SelectCity(new ActualCityInfo(The.Progress.GetCurrentCity()), true, false ,true, true);
		}
		
		public override void Dispose()
		{
			base.Dispose();
		}
	}
}
