/*
 * Sets up the Toronto city map on top of the shared Map base. After the base controls load, it
 * shows one upgrade widget for each activated secondary level among indices 4, 7 and 8. When a
 * card whose id is one of those indices is activated, it queues a task that waits for popups to be
 * allowed, flies the camera to an upgrade widget and plays that widget's "Show" animation.
 * CreateCollectibles builds ten nested collectibles: one is available from the start and each of
 * the others is tied to a key building index. kbUpgrades is filled in SetupControlsAsync, which
 * has to have run before AfterCardActivatedTask indexes it.
 */
using System.Collections.Generic;
using System.Linq;
using Lime;
using TravelMatch.Types.Configs;
using Yuzu;

namespace Match.ScreensAndDialogs.Map
{
	public class Toronto : ScreensAndDialogs.Map.Map
	{
		/// <summary>
		/// Secondary level indices that unlock key-building upgrades. Only how many of them are
		/// activated matters, not which ones, because that count decides how many widgets from the
		/// front of kbUpgrades are shown.
		/// </summary>
		private readonly int[] secondaryLevelsForKBUpgrades = { 4, 7, 8 };
		/// <summary>
		/// Upgrade widgets in display order. This stays null until SetupControlsAsync has looked
		/// them up.
		/// </summary>
		Widget[] kbUpgrades;

		protected override IEnumerator<object> SetupControlsAsync()
		{
			// Base setup runs first so that Root holds the loaded scene before the upgrade widgets
			// are looked up by name.
			yield return base.SetupControlsAsync();

			kbUpgrades = new Widget[]
			{
				this.Root["Upgrade_1"],
				this.Root["Upgrade_2"],
				this.Root["Upgrade_3"]
			};
			
			// Upgrades already earned are shown at once. For example, with levels 4 and 8
			// activated and 7 not, the count is 2, so Upgrade_1 and Upgrade_2 run "Shown".
			int numberOfUpgrades = CalcNumberOfUpgrades();
			for (int i = 0; i < numberOfUpgrades; ++i)
				kbUpgrades[i].RunAnimation("Shown");
		}

		/// <summary>
		/// Counts the listed secondary levels whose status is Activated and skips any index past
		/// the end of SecondaryLevels. With only 8 secondary levels, index 8 is skipped. The result
		/// is always between 0 and 3.
		/// </summary>
		int CalcNumberOfUpgrades()
		{
			int numberOfUpgrades = 0;
			foreach (int level in secondaryLevelsForKBUpgrades)
			{
				if (level < cityData.SecondaryLevels.Count && cityData.SecondaryLevels[level].Status == SecondaryLevelStatus.Activated)
					++numberOfUpgrades;
			}
			return numberOfUpgrades;
		}
		
		/// <summary>
		/// Only the card id and level are passed on; isFree is not used. The work is queued on
		/// Root's tasks so it can wait across frames.
		/// </summary>
		protected override void OnCardActivated(int id, int level, bool isFree)
		{
			Root.Tasks.Add(AfterCardActivatedTask(id, level));
		}

		/// <summary>
		/// Does nothing unless the card id is one of the listed secondary level indices. The widget
		/// is picked by the current activated count minus one, so a count of 2 selects
		/// kbUpgrades[1].
		/// </summary>
		IEnumerator<object> AfterCardActivatedTask(int id, int level)
		{
			if (!secondaryLevelsForKBUpgrades.Contains(id))
				yield break;

			var upgrade = kbUpgrades[CalcNumberOfUpgrades() - 1];
			// A fixed two-second pause, then a poll every frame until popups are allowed and no
			// camera flight is running, so this flight does not start while another is in
			// progress.
			yield return 2f;
			while (!CanShowPopups() || IsCameraFlyingToViewTarget)
				yield return null;

			// The target is the upgrade widget's position expressed in the coordinate space of the
			// "Map" widget.
			ZoomAndFlyTo(
				upgrade.CalcPositionInSpaceOf(map["Map"]),
				-1f,
				false,
				false,
				true,
				false,
				true
			);

			// Waits for the flight to end so the reveal animation plays with the widget in view.
			while (IsCameraFlyingToViewTarget)
				yield return null;

			upgrade.RunAnimation("Show");
		}

		/// <summary>
		/// The arrival curve starts at (-2, 0) with zero tangent angle and weight. Only the end
		/// point's tangent angle is set here.
		/// </summary>
		protected override void SetupArrivalSplinePoints(SplinePoint startPoint, SplinePoint endPoint)
		{
			startPoint.Position = new Vector2(-2f, 0f);
			startPoint.TangentAngle = 0f;
			startPoint.TangentWeight = 0f;

			endPoint.TangentAngle = 0f;
		}

		/// <summary>
		/// The constructed objects are not stored here, so anything each collectible needs from the
		/// map happens inside its constructor.
		/// </summary>
		protected override void CreateCollectibles()
		{
			new TorontoTickets(this);
			new TorontoCups(this);
			new TorontoMarshmallow(this);
			new TorontoCollectMegaphones(this);
			new TorontoGuitars(this);
			new TorontoWalkieTalkie(this);
			new TorontoCoolHats(this);
			new TorontoTambourines(this);
			new TorontoTunnelMaps(this);
			new TorontoFlashlights(this);
		}

		/// <summary>
		/// First collectible, which is available from the start instead of waiting for a key
		/// building.
		/// </summary>
		class TorontoTickets : ExtendedCollectible
		{
			protected override string GetCharacterRootWidgetName()
			{
				return "Level1-Collectible";
			}
			public override string GetDialogMarkerName()
			{
				return "TorontoCollectible1";
			}
			protected override string GetInitialString()
			{
				return "[12855]Toronto: CN Tour Guide asks for tickets at level 1";
			}
			protected override string GetGoalString()
			{
				return "[12856]Toronto: Collect all tickets";
			}
			
			/// <summary>
			/// Static, so the flag is shared by every TorontoTickets instance and stays set when
			/// the map is built again.
			/// </summary>
			static bool characterIntroduced;
			
			/// <summary>
			/// Passes true to the base when any level data exists or the character was already
			/// introduced. If the status is still Unavailable afterwards, an introduction task is
			/// queued.
			/// </summary>
			public TorontoTickets(ScreensAndDialogs.Map.Map owner) : base(owner, owner.cityData.Levels.Count > 0 || characterIntroduced)
			{
				if (status == CollectibleStatus.Unavailable)
					m.Root.Tasks.Add(IntroduceTask);
			}
			/// <summary>
			/// Checks once per second until the map is the top dialog and the camera has no target
			/// widget. If the map began closing in the meantime, it stops without setting the flag.
			/// </summary>
			IEnumerator<object> IntroduceTask()
			{
				do
					yield return 1f;
				while (!m.IsTopDialog() || m.Camera.CameraTargetWidget != null);
				if (m.closing) yield break;
				characterIntroduced = true;
				IntroduceCharacter();
			}
		}
		/// <summary>
		/// Appears after key building 0. The following classes repeat this pattern, each with its
		/// own building index.
		/// </summary>
		class TorontoCups : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 0;
			protected override string GetCharacterRootWidgetName()
			{
				return "Level11-Collectible";
			}
			public override string GetDialogMarkerName()
			{
				return "TorontoCollectible2";
			}
			protected override string GetInitialString()
			{
				return "[12857]Toronto: Hockey Player asks for cups at level 11";
			}
			protected override string GetGoalString()
			{
				return "[12858]Toronto: Collect all cups";
			}
			public TorontoCups(ScreensAndDialogs.Map.Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}
		class TorontoMarshmallow : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 1;
			protected override string GetCharacterRootWidgetName()
			{
				return "Level21-Collectible";
			}
			public override string GetDialogMarkerName()
			{
				return "TorontoCollectible3";
			}
			protected override string GetInitialString()
			{
				return "[12859]Toronto: Bookshop Owner asks for marshmallow at level 21";
			}
			protected override string GetGoalString()
			{
				return "[12860]Toronto: Collect all marshmallow";
			}
			public TorontoMarshmallow(ScreensAndDialogs.Map.Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}
		class TorontoCollectMegaphones : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 2;
			protected override string GetCharacterRootWidgetName()
			{
				return "Level31-Collectible";
			}
			public override string GetDialogMarkerName()
			{
				return "TorontoCollectible4";
			}
			protected override string GetInitialString()
			{
				return "[12861]Toronto: CN Tour Guide asks for Collect Megaphones at level 31";
			}
			protected override string GetGoalString()
			{
				return "[12862]Toronto: Collect all Collect Megaphones";
			}
			public TorontoCollectMegaphones(ScreensAndDialogs.Map.Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}
		/// <summary>
		/// No collectible here uses key building 3, so this one follows building 4.
		/// </summary>
		class TorontoGuitars : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 4;
			protected override string GetCharacterRootWidgetName()
			{
				return "Level51-Collectible";
			}
			public override string GetDialogMarkerName()
			{
				return "TorontoCollectible5";
			}
			protected override string GetInitialString()
			{
				return "[12863]Toronto: Musician asks for guitars at level 51";
			}
			protected override string GetGoalString()
			{
				return "[12864]Toronto: Collect all guitars";
			}
			public TorontoGuitars(ScreensAndDialogs.Map.Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}
		class TorontoWalkieTalkie : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 5;
			protected override string GetCharacterRootWidgetName()
			{
				return "Level61-Collectible";
			}
			public override string GetDialogMarkerName()
			{
				return "TorontoCollectible6";
			}
			protected override string GetInitialString()
			{
				return "[12865]Toronto: Worker asks for walkie-talkie at level 61";
			}
			protected override string GetGoalString()
			{
				return "[12866]Toronto: Collect all walkie-talkie";
			}
			public TorontoWalkieTalkie(ScreensAndDialogs.Map.Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}
		class TorontoCoolHats : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 6;
			protected override string GetCharacterRootWidgetName()
			{
				return "Level71-Collectible";
			}
			public override string GetDialogMarkerName()
			{
				return "TorontoCollectible7";
			}
			protected override string GetInitialString()
			{
				return "[12867]Toronto: Fashion Forward woman asks for cool hats at level 71";
			}
			protected override string GetGoalString()
			{
				return "[12868]Toronto: Collect all cool hats";
			}
			public TorontoCoolHats(ScreensAndDialogs.Map.Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}
		/// <summary>
		/// Key building 7 is also skipped, so this one follows building 8.
		/// </summary>
		class TorontoTambourines : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 8;
			protected override string GetCharacterRootWidgetName()
			{
				return "Level91-Collectible";
			}
			public override string GetDialogMarkerName()
			{
				return "TorontoCollectible8";
			}
			protected override string GetInitialString()
			{
				return "[12869]Toronto: Musician asks for tambourines at level 91";
			}
			protected override string GetGoalString()
			{
				return "[12870]Toronto: Collect all tambourines";
			}
			public TorontoTambourines(ScreensAndDialogs.Map.Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}
		class TorontoTunnelMaps : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 9;
			protected override string GetCharacterRootWidgetName()
			{
				return "Level101-Collectible";
			}
			public override string GetDialogMarkerName()
			{
				return "TorontoCollectible9";
			}
			protected override string GetInitialString()
			{
				return "[12871]Toronto: Worker asks for tunnel maps at level 101";
			}
			protected override string GetGoalString()
			{
				return "[12872]Toronto: Collect all tunnel maps";
			}
			public TorontoTunnelMaps(ScreensAndDialogs.Map.Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}
		class TorontoFlashlights : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 10;
			protected override string GetCharacterRootWidgetName()
			{
				return "Level111-Collectible";
			}
			public override string GetDialogMarkerName()
			{
				return "TorontoCollectible10";
			}
			protected override string GetInitialString()
			{
				return "[12873]Toronto: Worker asks for flashlights at level 111";
			}
			protected override string GetGoalString()
			{
				return "[12874]Toronto: Collect all flashlights";
			}
			public TorontoFlashlights(ScreensAndDialogs.Map.Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}
	}
}
