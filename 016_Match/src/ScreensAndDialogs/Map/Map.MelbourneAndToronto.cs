/*
 * Defines two city map screens, Melbourne and Toronto, and a small holder class for button data.
 * Each map sets where its arrival path starts and creates ten collectibles when asked. In each
 * map, the first collectible takes a boolean into its base constructor and may queue a task that
 * introduces its character once the map is the top dialog and no camera is set. The other nine
 * collectibles each name a key building id for their base class. Toronto also shows one upgrade
 * widget for each activated secondary level among 4, 7 and 8, and plays an animation after a
 * matching card is activated.
 */
using System;
using Lime;
using System.Collections.Generic;
using System.Linq;
using Node = Lime.Node;
using System.Runtime.ExceptionServices;
using System.Security;
using System.Security.Permissions;


namespace Match.ScreensAndDialogs.Map
{
	/// <summary>
	/// City map whose overrides supply Melbourne's arrival spline start and its ten collectibles.
	/// </summary>
	public class Melbourne : Map
	{
		/// <summary>
		/// Only the start point is moved, to (2, 7); the end point keeps its position. Both tangent
		/// angles and the start tangent weight are set to zero.
		/// </summary>
		protected override void SetupArrivalSplinePoints(SplinePoint startPoint, SplinePoint endPoint)
		{
			startPoint.Position = new Vector2(2f, 7f);
			startPoint.TangentAngle = 0;
			startPoint.TangentWeight = 0;
			endPoint.TangentAngle = 0;
		}

		/// <summary>
		/// Each collectible receives this map in its constructor and is not stored here. The base
		/// classes must register or track the collectible, because the created objects are
		/// discarded.
		/// </summary>
		protected override void CreateCollectibles()
		{
			new MelbourneTapeMeasure(this);
			new MelbournePureover(this);
			new MelbourneAustralianAborigines(this);
			new MelbourneTennisCap(this);
			new MelbourneRollOfFabrique(this);
			new MelbourneTennisBalls(this);
			new MelbourneShoes(this);
			new MelbourneBooksOfPoetry(this);
			new MelbourneColoredMarkers(this);
			new MelbournePens(this);
		}

		/// <summary>
		/// First Melbourne collectible. It is the only one here that can run its own character
		/// introduction.
		/// </summary>
		private class MelbourneTapeMeasure : ExtendedCollectible
		{
			/// <summary>
			/// Static, so one flag is shared by every MelbourneTapeMeasure instance for the life of
			/// the process. Once it is set, later Melbourne maps pass true to the base even when
			/// the city has no levels.
			/// </summary>
			static bool characterIntroduced = false;
			protected override string GetCharacterRootWidgetName() { return "Level1-Collectible"; }
			public override string GetDialogMarkerName() { return "MelbourneCollectible1"; }
			protected override string GetInitialString() { return "[12696]Melbourne: Fashion Designer asks for Tape measure at level 1"; }
			protected override string GetGoalString() { return "[12697]Melbourne: Collect all Tape measure"; }

			/// <summary>
			/// The base receives true when the city already has at least one level or the character
			/// was introduced earlier. For example, a first visit with zero levels and the flag
			/// unset passes false.
			/// </summary>
			public MelbourneTapeMeasure(Map owner) : base(
				owner, (owner.cityData.Levels.Count > 0) || characterIntroduced)
			{
				// The status comes from the base constructor. The introduction is queued only when
				// the collectible is still New, so it is not replayed once that status changes.
				if (status == CollectibleStatus.New)
				{
					m.tasks.Add(IntroduceTask());
				}
			}

			/// <summary>
			/// The do-while yields before the first check, so the introduction never fires on the
			/// same tick the task is queued. It then yields 1f between each re-check of the
			/// conditions.
			/// </summary>
			IEnumerator<object> IntroduceTask()
			{
				// Keeps waiting while another dialog is above the map or a camera object is set.
				// Both conditions must clear together before the loop ends.
				do
				{
					yield return 1f;
				} while (!m.IsTopDialog() || m.camera != null);
				// If the map started closing while the task waited, nothing happens and the static
				// flag stays false. A later construction with zero levels can then queue the
				// introduction again.
				if (!m.closing)
				{
					// The flag is set before IntroduceCharacter runs, so a map created after this
					// point passes true to the base even if the introduction is still playing.
					characterIntroduced = true;
					IntroduceCharacter();
				}

			}
		}

		/// <summary>
		/// Collectible that passes key building id 0 to its base. The remaining Melbourne
		/// collectibles follow the same pattern and differ only in their id, widget name and text.
		/// </summary>
		private class MelbournePureover : AfterBuildingCollectible
		{
			/// <summary>
			/// Key building ids across this map run 0, 1, 2, 4, 5, 6, 8, 9, 10. The level number in
			/// each widget name grows by ten per id step, for example id 4 with Level51.
			/// </summary>
			const int AppearsAfterKeyBuildingId = 0;
			protected override string GetCharacterRootWidgetName() { return "Level11-Collectible"; }
			public override string GetDialogMarkerName() { return "MelbourneCollectible2"; }
			protected override string GetInitialString() { return "[12698]Melbourne: Coffee house woman asks for Pureover at level 11"; }
			protected override string GetGoalString() { return "[12699]Melbourne: Collect all Pureover"; }
			public MelbournePureover(Map owner) : base(owner, AppearsAfterKeyBuildingId) { }
		}

		private class MelbourneAustralianAborigines : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 1;
			protected override string GetCharacterRootWidgetName() { return "Level21-Collectible"; }
			public override string GetDialogMarkerName() { return "MelbourneCollectible3"; }
			protected override string GetInitialString() { return "[12700]Melbourne: Australian aborigines asks for Australian aborigines at level 21"; }
			protected override string GetGoalString() { return "[12701]Melbourne: Collect all Australian aborigines"; }
			public MelbourneAustralianAborigines(Map owner) : base(owner, AppearsAfterKeyBuildingId) { }
		}

		private class MelbourneTennisCap : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 2;
			protected override string GetCharacterRootWidgetName() { return "Level31-Collectible"; }
			public override string GetDialogMarkerName() { return "MelbourneCollectible4"; }
			protected override string GetInitialString() { return "[12702]Melbourne: Tennis player asks for Tennis Cap at level 31"; }
			protected override string GetGoalString() { return "[12703]Melbourne: Collect all Tennis Cap"; }
			public MelbourneTennisCap(Map owner) : base(owner, AppearsAfterKeyBuildingId) { }
		}

		private class MelbourneRollOfFabrique : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 4;
			protected override string GetCharacterRootWidgetName() { return "Level51-Collectible"; }
			public override string GetDialogMarkerName() { return "MelbourneCollectible5"; }
			protected override string GetInitialString() { return "[12704]Melbourne: Fashion Designer asks for Roll of fabrique at level 51"; }
			protected override string GetGoalString() { return "[12705]Melbourne: Collect all Roll of fabrique"; }
			public MelbourneRollOfFabrique(Map owner) : base(owner, AppearsAfterKeyBuildingId) { }
		}

		private class MelbourneTennisBalls : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 5;
			protected override string GetCharacterRootWidgetName() { return "Level61-Collectible"; }
			public override string GetDialogMarkerName() { return "MelbourneCollectible6"; }
			protected override string GetInitialString() { return "[12706]Melbourne: Tennis player asks for Tennis balls at level 61"; }
			protected override string GetGoalString() { return "[12707]Melbourne: Collect all Tennis balls"; }
			public MelbourneTennisBalls(Map owner) : base(owner, AppearsAfterKeyBuildingId) { }
		}

		private class MelbourneShoes : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 6;
			protected override string GetCharacterRootWidgetName() { return "Level71-Collectible"; }
			public override string GetDialogMarkerName() { return "MelbourneCollectible7"; }
			protected override string GetInitialString() { return "[12708]Melbourne: Australian aborigines asks for shoes at level 71"; }
			protected override string GetGoalString() { return "[12709]Melbourne: Collect all shoes"; }
			public MelbourneShoes(Map owner) : base(owner, AppearsAfterKeyBuildingId) { }
		}

		private class MelbourneBooksOfPoetry : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 8;
			protected override string GetCharacterRootWidgetName() { return "Level91-Collectible"; }
			public override string GetDialogMarkerName() { return "MelbourneCollectible8"; }
			protected override string GetInitialString() { return "[12710]Melbourne: Poet asks for books of poetry at level 91"; }
			protected override string GetGoalString() { return "[12711]Melbourne: Collect all books of poetry"; }
			public MelbourneBooksOfPoetry(Map owner) : base(owner, AppearsAfterKeyBuildingId) { }
		}

		private class MelbourneColoredMarkers : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 9;
			protected override string GetCharacterRootWidgetName() { return "Level101-Collectible"; }
			public override string GetDialogMarkerName() { return "MelbourneCollectible9"; }
			protected override string GetInitialString() { return "[12712]Melbourne: Fashion Designer asks for Colored markers at level 101"; }
			protected override string GetGoalString() { return "[12713]Melbourne: Collect all Colored markers"; }
			public MelbourneColoredMarkers(Map owner) : base(owner, AppearsAfterKeyBuildingId) { }
		}

		private class MelbournePens : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 10;
			protected override string GetCharacterRootWidgetName() { return "Level111-Collectible"; }
			public override string GetDialogMarkerName() { return "MelbourneCollectible10"; }
			protected override string GetInitialString() { return "[12714]Melbourne: Poet asks for pens at level 111"; }
			protected override string GetGoalString() { return "[12715]Melbourne: Collect all pens"; }
			public MelbournePens(Map owner) : base(owner, AppearsAfterKeyBuildingId) { }
		}
	}

	/// <summary>
	/// City map with the same collectible setup as Melbourne, plus three upgrade widgets whose
	/// visibility depends on the status of certain secondary levels.
	/// </summary>
	public class Toronto : Map
	{
		/// <summary>
		/// Secondary level ids that each unlock one upgrade. The number of activated ids decides
		/// how many widgets are shown, not which ones.
		/// </summary>
		private int[] secondaryLevelsForKBUpgrades = new[] { 4, 7, 8 };
		/// <summary>
		/// Must be filled by SetupControls or SetupControlsAsync before AfterCardActivatedTask
		/// indexes it.
		/// </summary>
		Widget[] kbUpgrades;

		/// <summary>
		/// Synchronous setup path. It looks up the widgets only after base setup, so Root is ready
		/// to be indexed.
		/// </summary>
		protected override void SetupControls()
		{
			base.SetupControls();
			// The order here maps a count to a widget: a count of n shows the first n entries.
			kbUpgrades = new[] {
				Root["Upgrade_1"],
				Root["Upgrade_2"],
				Root["Upgrade_3"],
			};
			// Example: if only secondary level 7 is activated, the count is 1 and Upgrade_1 is
			// shown, even though level 4 is not active.
			int numberOfUpgrades = CalcNumberOfUpgrades();
			for (int i = 0; i < numberOfUpgrades; i++)
			{
				kbUpgrades[i].RunAnimation("Shown");
			}
		}

		/// <summary>
		/// Asynchronous twin of SetupControls. It waits for the base coroutine to finish before it
		/// looks up the same widgets and runs the same "Shown" loop.
		/// </summary>
		protected override IEnumerator<object> SetupControlsAsync()
		{
			yield return base.SetupControlsAsync();
			kbUpgrades = new[] {
				Root["Upgrade_1"],
				Root["Upgrade_2"],
				Root["Upgrade_3"],
			};
			int numberOfUpgrades = CalcNumberOfUpgrades();
			for (int i = 0; i < numberOfUpgrades; i++)
			{
				kbUpgrades[i].RunAnimation("Shown");
			}
		}

		/// <summary>
		/// Counts the activated entries of secondarySlotsForKBUpgrades in the city's secondary
		/// level list. The result is between 0 and 3.
		/// </summary>
		private int CalcNumberOfUpgrades()
		{
			int numberOfUpgrades = 0;
			foreach (var levelId in secondaryLevelsForKBUpgrades)
			{
				// The bounds check comes first, so a shorter list just skips the missing ids. For
				// example, with 8 secondary levels, id 8 is skipped and only ids 4 and 7 can
				// count.
				if (levelId < cityData.SecondaryLevels.Count && cityData.SecondaryLevels[levelId].Status == SecondaryLevelStatus.Activated)
				{
					numberOfUpgrades++;
				}
			}
			return numberOfUpgrades;
		}

		/// <summary>
		/// Does no work itself. It hands the follow-up to a coroutine on Root's task list so the
		/// camera waits can span frames.
		/// </summary>
		protected override void OnCardActivated(int id, int level)
		{
			Root.Tasks.Add(AfterCardActivatedTask(id, level));
		}

		/// <summary>
		/// Runs after a card activation. For an upgrade id, it flies the camera to the newest
		/// upgrade widget and plays its "Show" animation there.
		/// </summary>
		IEnumerator<object> AfterCardActivatedTask(int id, int level)
		{
			// Activations of any other secondary level end the task at once, with no camera
			// movement.
			if (!secondaryLevelsForKBUpgrades.Contains(id))
				yield break;

			// The widget is chosen by the current count before any waiting. Example: after ids 4
			// and 7 are activated, the count is 2, so Upgrade_2 is used.
			var upgrade = kbUpgrades[CalcNumberOfUpgrades() - 1];

			// A single yield of 2f happens before polling starts.
			yield return 2f;
			// Polls every tick until popups are allowed and no earlier camera flight is running,
			// so this flight does not overlap another one.
			while (!CanShowPopups() || flyingToViewTarget)
			{
				yield return null;
			}
			// The upgrade's position is converted into the space of the "Map" node, the space
			// ZoomAndFlyTo is given here.
			var position = upgrade.CalcPositionInSpaceOf(map["Map"]);
			ZoomAndFlyTo(position, -1, false);
			// "Show" must wait until the flight ends, so it plays while the widget is in view.
			while (flyingToViewTarget)
			{
				yield return null;
			}
			// Plays "Show" here, while setup plays "Shown" for upgrades that were already
			// unlocked.
			upgrade.RunAnimation("Show");
		}

		/// <summary>
		/// Same as Melbourne's setup, except the start point is placed at (-2, 0).
		/// </summary>
		protected override void SetupArrivalSplinePoints(SplinePoint startPoint, SplinePoint endPoint)
		{
			startPoint.Position = new Vector2(-2f, 0f);
			startPoint.TangentAngle = 0;
			startPoint.TangentWeight = 0;
			endPoint.TangentAngle = 0;
		}

		/// <summary>
		/// Ten collectibles built in the same way as Melbourne's, each taking this map as its
		/// owner.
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
		/// Toronto's first collectible, with the same introduction logic as MelbourneTapeMeasure.
		/// </summary>
		private class TorontoTickets : ExtendedCollectible
		{
			/// <summary>
			/// Has its own static flag, separate from Melbourne's, because it belongs to a
			/// different class.
			/// </summary>
			static bool characterIntroduced = false;
			protected override string GetCharacterRootWidgetName() { return "Level1-Collectible"; }
			public override string GetDialogMarkerName() { return "TorontoCollectible1"; }
			protected override string GetInitialString() { return "[12855]Toronto: CN Tour Guide asks for tickets at level 1"; }
			protected override string GetGoalString() { return "[12856]Toronto: Collect all tickets"; }

			/// <summary>
			/// Passes true when the city has levels or this class already introduced its character,
			/// the same rule as in Melbourne.
			/// </summary>
			public TorontoTickets(Map owner) : base(
				owner, (owner.cityData.Levels.Count > 0) || characterIntroduced)
			{
				if (status == CollectibleStatus.New)
				{
					m.tasks.Add(IntroduceTask());
				}
			}

			/// <summary>
			/// Same wait-then-introduce sequence as in Melbourne. It checks m.closing again after
			/// waiting, so a closing map never shows the introduction.
			/// </summary>
			IEnumerator<object> IntroduceTask()
			{
				do
				{
					yield return 1f;
				} while (!m.IsTopDialog() || m.camera != null);
				if (!m.closing)
				{
					characterIntroduced = true;
					IntroduceCharacter();
				}

			}
		}

		/// <summary>
		/// Uses key building id 0. The remaining Toronto collectibles use the same id sequence and
		/// widget names as Melbourne's.
		/// </summary>
		private class TorontoCups : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 0;
			protected override string GetCharacterRootWidgetName() { return "Level11-Collectible"; }
			public override string GetDialogMarkerName() { return "TorontoCollectible2"; }
			protected override string GetInitialString() { return "[12857]Toronto: Hockey Player asks for cups at level 11"; }
			protected override string GetGoalString() { return "[12858]Toronto: Collect all cups"; }
			public TorontoCups(Map owner) : base(owner, AppearsAfterKeyBuildingId) { }
		}

		private class TorontoMarshmallow : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 1;
			protected override string GetCharacterRootWidgetName() { return "Level21-Collectible"; }
			public override string GetDialogMarkerName() { return "TorontoCollectible3"; }
			protected override string GetInitialString() { return "[12859]Toronto: Bookshop Owner asks for marshmallow at level 21"; }
			protected override string GetGoalString() { return "[12860]Toronto: Collect all marshmallow"; }
			public TorontoMarshmallow(Map owner) : base(owner, AppearsAfterKeyBuildingId) { }
		}

		private class TorontoCollectMegaphones : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 2;
			protected override string GetCharacterRootWidgetName() { return "Level31-Collectible"; }
			public override string GetDialogMarkerName() { return "TorontoCollectible4"; }
			protected override string GetInitialString() { return "[12861]Toronto: CN Tour Guide asks for Collect Megaphones at level 31"; }
			protected override string GetGoalString() { return "[12862]Toronto: Collect all Collect Megaphones"; }
			public TorontoCollectMegaphones(Map owner) : base(owner, AppearsAfterKeyBuildingId) { }
		}

		private class TorontoGuitars : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 4;
			protected override string GetCharacterRootWidgetName() { return "Level51-Collectible"; }
			public override string GetDialogMarkerName() { return "TorontoCollectible5"; }
			protected override string GetInitialString() { return "[12863]Toronto: Musician asks for guitars at level 51"; }
			protected override string GetGoalString() { return "[12864]Toronto: Collect all guitars"; }
			public TorontoGuitars(Map owner) : base(owner, AppearsAfterKeyBuildingId) { }
		}

		private class TorontoWalkieTalkie : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 5;
			protected override string GetCharacterRootWidgetName() { return "Level61-Collectible"; }
			public override string GetDialogMarkerName() { return "TorontoCollectible6"; }
			protected override string GetInitialString() { return "[12865]Toronto: Worker asks for walkie-talkie at level 61"; }
			protected override string GetGoalString() { return "[12866]Toronto: Collect all walkie-talkie"; }
			public TorontoWalkieTalkie(Map owner) : base(owner, AppearsAfterKeyBuildingId) { }
		}

		private class TorontoCoolHats : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 6;
			protected override string GetCharacterRootWidgetName() { return "Level71-Collectible"; }
			public override string GetDialogMarkerName() { return "TorontoCollectible7"; }
			protected override string GetInitialString() { return "[12867]Toronto: Fashion Forward woman asks for cool hats at level 71"; }
			protected override string GetGoalString() { return "[12868]Toronto: Collect all cool hats"; }
			public TorontoCoolHats(Map owner) : base(owner, AppearsAfterKeyBuildingId) { }
		}

		private class TorontoTambourines : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 8;
			protected override string GetCharacterRootWidgetName() { return "Level91-Collectible"; }
			public override string GetDialogMarkerName() { return "TorontoCollectible8"; }
			protected override string GetInitialString() { return "[12869]Toronto: Musician asks for tambourines at level 91"; }
			protected override string GetGoalString() { return "[12870]Toronto: Collect all tambourines"; }
			public TorontoTambourines(Map owner) : base(owner, AppearsAfterKeyBuildingId) { }
		}

		private class TorontoTunnelMaps : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 9;
			protected override string GetCharacterRootWidgetName() { return "Level101-Collectible"; }
			public override string GetDialogMarkerName() { return "TorontoCollectible9"; }
			protected override string GetInitialString() { return "[12871]Toronto: Worker asks for tunnel maps at level 101"; }
			protected override string GetGoalString() { return "[12872]Toronto: Collect all tunnel maps"; }
			public TorontoTunnelMaps(Map owner) : base(owner, AppearsAfterKeyBuildingId) { }
		}

		private class TorontoFlashlights : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 10;
			protected override string GetCharacterRootWidgetName() { return "Level111-Collectible"; }
			public override string GetDialogMarkerName() { return "TorontoCollectible10"; }
			protected override string GetInitialString() { return "[12873]Toronto: Worker asks for flashlights at level 111"; }
			protected override string GetGoalString() { return "[12874]Toronto: Collect all flashlights"; }
			public TorontoFlashlights(Map owner) : base(owner, AppearsAfterKeyBuildingId) { }
		}
	}

    /// <summary>
    /// Holds an exclusive button together with a dictionary of per-button boolean locks. Both
    /// properties have private setters, so they are fixed after construction.
    /// </summary>
    public class ExclusiveButtonData
    {
        public Dictionary<Button, bool> ButtonLocks { get; private set; }
        public Button ExclusiveButton { get; private set; }

        /// <summary>
        /// Stores the given dictionary reference directly, so changes the caller makes to it later
        /// are visible through ButtonLocks.
        /// </summary>
        public ExclusiveButtonData(Button exclusiveButton, Dictionary<Button, bool> buttonLocks)
        {
            ButtonLocks = buttonLocks;
            ExclusiveButton = exclusiveButton;
        }
    }
}
