/*
 * Fills the EoC tournament start-level dialog. It swaps the level's resources for marbles and
 * zeroes resource goals, adds event badges, hides unused buttons, and shows the tournament page
 * with a star count that falls with each attempt before calling the base initializer. After show,
 * it shows at most one of two one-time tutorials. TournamentResourcesReplacingException is
 * recorded when not enough free marbles exist for the swap.
 */
using System;
using System.Globalization;
using System.Linq;
using Lime;
using Match.Tutorial;
using TravelMatch.Types.Sam;
using Match.ScreensAndDialogs.Map;

namespace Match.ScreensAndDialogs.StartLevelDialog
{
	public class EocTournamentStartLevelDialogInitializer : StartLevelDialogInitializer
	{
		public override void Initialize(StartLevelDialogData data)
		{
			this.data = data;
			data.EventIconList = new EventIconsPanel(data.Root["MultiBadgePreLevel"]);

			ReplaceResourcesWithMarbles();

			// Tournament booster purchases send only the gold event, with no prelevel power-up
			// tracking.
			data.SendDataTrackingBoosterPurchaseEvent = (dataTrackingName, numItems, price) =>
			{
				SendPurchasedForGoldEvent(dataTrackingName);
			};

			var badges = new System.Collections.Generic.List<IStartLevelEvent>();
			badges.Add(Backpack.GetSuitableBackpack(data.City));
			badges.Add(The.EventManager.BuildingRush);
			badges.Add(The.EventManager.ActualBingo);
			badges.Add(The.EventManager.TeamTournament);

			foreach (var badge in badges)
			{
				if (badge.IsActiveOnStartLevelDialog(data))
				{
					data.EventIconList.AddIcon(badge.GetStartLevelInfoIcon(data));
				}
			}

			data.Root["FBRotation"].Visible = false;
			data.Root["BtnMovieGroup"].Visible = false;
			data.Root["LVLRotation/Tier"].RunAnimation("EoCTournament");
			data.Root["LVLRotation/Tier/LevelNum"].Text = "[333]Level".Localize() + " " + (data.LevelIndex + 1);

			data.Root["RightPage/EoCTournament"].Visible = true;
			data.Root["RightPage/EoCTournament"].RunAnimation("Start");
			// The star animation is 3 minus the current attempt, with a floor of 1: attempt 0
			// gives 3, attempt 1 gives 2, and attempt 4 gives 1. The invariant culture keeps the
			// animation name free of locale formatting.
			data.Root["RightPage/EoCTournament/CupGroup/StarGroup"].RunAnimation(
				Mathf.Max(3f - The.EventManager.EoCTournament.Progress.TournamentData
					.EoCCurrentAttempt, 1f).ToString(CultureInfo.InvariantCulture)
			);

			Toolbox.ApplyEoCTournamentDecoration(data.Root);
			data.EventIconList.SetColorScheme("EoCTournament");

			base.Initialize(data);
		}

		public override void AfterShow()
		{
			TryShowEoCStartLevelDialogTutorial();
		}

		protected void TryShowEoCStartLevelDialogTutorial()
		{
			// At most one tutorial shows per call. The first-visit tutorial sets this flag and so
			// blocks the lost-stars one, which waits for a later visit with at least one attempt
			// used.
			var shown = false;
			if (!TutorialType.EoCTournamentStartLevelDialog.IsShown())
			{
				var tutorialInfo = new TutorialInfo
				{
					Text = "[21882] If you win a level with a single try, you'll get MAX stars PLACEHOLDER",
					Highlight = TutorialHighlight.None,
					CalcTargetPoints = () => new[]
					{
						data.Root["RightPage/EoCTournament/CupGroup"].CalcCenterInSpaceOf(The.World)
					},
					CloseMode = TutorialCloseMode.TapAnywhere,
					Accent = TutorialAccent.Circle,
					DimMode = TutorialBackgroundDim.Medium,
					UpdateHighlightEveryFrame = true,
					ForcePlacement = TutorialPlacement.Auto
				};

				var scene = new TutorialScene(tutorialInfo, Layer.Default + 5,
					samSkin: SamSkin.EoCTournament);
				scene.ReloadFrame();
				// Saved with the flag, so later visits skip this tutorial.
				TutorialType.EoCTournamentStartLevelDialog.SetAsShown(save: true);
				shown = true;
			}

			if (shown || TutorialType.EoCTournamentStartLevelDialogLostStars.IsShown() ||
			    The.EventManager.EoCTournament.Progress.TournamentData.EoCCurrentAttempt <= 0)
			{
				return;
			}
			{
				var tutorialInfo = new TutorialInfo
				{
					Text = "[21883] If you lose a level, the number of stars for completing will decrease PLACEHOLDER",
					Highlight = TutorialHighlight.None,
					CalcTargetPoints = () => new[]
					{
						data.Root["RightPage/EoCTournament/CupGroup"].CalcCenterInSpaceOf(The.World)
					},
					CloseMode = TutorialCloseMode.TapAnywhere,
					Accent = TutorialAccent.Circle,
					DimMode = TutorialBackgroundDim.Medium,
					UpdateHighlightEveryFrame = true,
					ForcePlacement = TutorialPlacement.Auto
				};

				var scene = new TutorialScene(tutorialInfo, Layer.Default + 5,
					samSkin: SamSkin.EoCTournament);
				scene.ReloadFrame();
				TutorialType.EoCTournamentStartLevelDialogLostStars.SetAsShown(save: true);
			}
		}

		/// <summary>
		/// Every resource kind in the level must end up as a marble. Event target items come first,
		/// and those already present as marbles lower the count still needed; template marbles fill
		/// the gap. For example, 3 resource kinds and 1 event item already a marble need 2 items,
		/// so one template marble is added.
		/// </summary>
		private void ReplaceResourcesWithMarbles()
		{
			const string marblesTemplates = "45678àáâ";
			var itemsToReplace = new System.Collections.Generic.List<ItemKind>();
			var resourcesReplacedByMarble = 0;
			foreach (var eventManager in The.EventManager.GetBoardOverriderEvents())
			{
				if (eventManager.ShouldReplaceItems(data.Info, data.NormalLevelTier) &&
				    eventManager.TryGetTargetItem(out var targetItem))
				{
					itemsToReplace.Add(targetItem);
					if (data.Info.ContainsMarble(targetItem))
					{
						resourcesReplacedByMarble++;
					}
				}
			}

			var resourcesCount = data.Info.GetResourcesKinds();
			var resourcesCountNotReplacedByMarble = resourcesCount.Count - resourcesReplacedByMarble;
			int marbleIdx = 0;
			while (itemsToReplace.Count < resourcesCountNotReplacedByMarble)
			{
				// Running out of template characters records a non-fatal exception and stops short
				// of the needed count, but goals are still zeroed below.
				if (marbleIdx >= marblesTemplates.Length)
				{
					Crashlytics.RecordException(new TournamentResourcesReplacingException(
						$"[EocTournament][Level Hash: {data.Info.Hash}] Unable to convert resources to marbles: not enough unused marbles."));
					break;
				}

				var item = LevelInfo.CharToItem(marblesTemplates[marbleIdx]);
				// Templates already in the level as marbles or already queued are skipped, and the
				// index still advances.
				if (!data.Info.ContainsMarble(item) && !itemsToReplace.Contains(item)) itemsToReplace.Add(item);
				marbleIdx++;
			}

			if (!itemsToReplace.IsNullOrEmpty())
				data.Info.ReplaceMarbles(itemsToReplace, true);

			// Runs even when nothing was replaced, so the level has zero resource goals either
			// way.
			data.Info.SetResourceGoalsToZero();
		}
	}
	
	public class TournamentResourcesReplacingException : Exception
	{
		public TournamentResourcesReplacingException(string message) : base(message)
		{
		}
	}
}
