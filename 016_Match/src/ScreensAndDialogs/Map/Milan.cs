/*
 * Sets up the Milan city map: three upgrade widgets track how many of secondary levels 1, 4 and 8
 * are activated, and ten collectibles are registered with the map. During setup, either
 * synchronous or coroutine, the first N widgets play "Shown", where N is that activated count.
 * When a card for one of those three ids is activated later, a task on Root waits, flies the
 * camera to the newest widget and plays "Show" on it. The map also pins the arrival spline's start
 * point. The first collectible starts through a character introduction; the others appear after
 * given key buildings.
 */
using System.Collections.Generic;
using System.Linq;
using Lime;

namespace Match.ScreensAndDialogs.Map
{
	public class Milan : Map
	{
		/// <summary>
		/// Each of these secondary level ids unlocks one upgrade widget once activated. Widgets are
		/// picked by how many ids are activated, not by which ones: if levels 1 and 8 are
		/// activated, the count is 2 and widgets 1 and 2 are shown.
		/// </summary>
		private int[] secondaryLevelsForKBUpgrades = new [] { 1, 4, 8 };
		/// <summary>
		/// Holds the three widgets KB_1_Upgrades_1..3, indexed 0..2. It is filled in either setup
		/// path and read by the card-activation task.
		/// </summary>
		private Widget[] kbUpgrades;

		/// <summary>
		/// Synchronous setup path. It does the same widget lookup and "Shown" pass as the coroutine
		/// variant below, so a widget name change has to be made in both.
		/// </summary>
		protected override void SetupControls()
		{
			base.SetupControls();
			kbUpgrades = new [] { Root[ "KB_1_Upgrades_1" ], Root[ "KB_1_Upgrades_2" ], Root[ "KB_1_Upgrades_3" ] };
			// The count is at most 3, one per listed id, so the index never passes the
			// three-element array.
			for (int count = CalcNumberOfUpgrades(), i = 0; i < count; i++)
				kbUpgrades[ i ].RunAnimation("Shown");
		}

		protected override IEnumerator<object> SetupControlsAsync()
		{
			// Waits for the base coroutine to finish before the widgets are looked up.
			yield return base.SetupControlsAsync();
			kbUpgrades = new [] { Root[ "KB_1_Upgrades_1" ], Root[ "KB_1_Upgrades_2" ], Root[ "KB_1_Upgrades_3" ] };
			for (int count = CalcNumberOfUpgrades(), i = 0; i < count; i++)
				kbUpgrades[ i ].RunAnimation("Shown");
		}

		/// <summary>
		/// Counts the listed ids that are both inside the bounds of cityData.SecondaryLevels and in
		/// the Activated state. An id past the end of the list is skipped rather than indexed. For
		/// example, with 5 secondary levels and 1 and 8 activated, id 8 is out of range and the
		/// result is 1.
		/// </summary>
		private int CalcNumberOfUpgrades()
		{
			var count = 0;
			foreach (var id in secondaryLevelsForKBUpgrades)
				if (id < cityData.SecondaryLevels.Count && cityData.SecondaryLevels[ id ].Status == SecondaryLevelStatus.Activated)
					count++;
			return count;
		}

		/// <summary>
		/// The work is queued as a task on Root so that the wait, the camera flight and the
		/// animation run across frames. It is queued for any id; the task itself filters the ids.
		/// </summary>
		protected override void OnCardActivated(int id, int level)
		{
			Root.Tasks.Add(AfterCardActivatedTask(id, level));
		}

		private IEnumerator<object> AfterCardActivatedTask(int id, int level)
		{
			// Only activations of ids 1, 4 or 8 lead to an upgrade animation.
			if (!secondaryLevelsForKBUpgrades.Contains(id)) yield break;
			// The widget is chosen before any wait. Index count − 1 is the widget just unlocked:
			// activating the third listed id gives a count of 3 and picks KB_1_Upgrades_3.
			var upgrade = kbUpgrades[ CalcNumberOfUpgrades() - 1 ];
			// Pauses 2 seconds before the camera is moved.
			yield return 2f;
			// Checks once per frame until popups may be shown and no other fly-to is running, so
			// this flight does not clash with one already in progress.
			while (!CanShowPopups() || flyingToViewTarget)
				yield return null;
			// The widget's position is converted into the space of the map's "Map" node before it
			// is passed as the camera target.
			ZoomAndFlyTo(upgrade.CalcPositionInSpaceOf(map["Map"]), -1, false, false, true, false, true);
			// Waits for the flight to end so the "Show" animation plays in view.
			while (flyingToViewTarget)
				yield return null;
			upgrade.RunAnimation("Show");
		}

		/// <summary>
		/// The arrival spline starts at the fixed point (-12, -2) with zero tangent angle and
		/// weight. The end point keeps its position and only has its tangent angle zeroed.
		/// </summary>
		protected override void SetupArrivalSplinePoints(SplinePoint startPoint, SplinePoint endPoint)
		{
			startPoint.Position = new Vector2(-12, -2);
			startPoint.TangentAngle = 0.0f;
			startPoint.TangentWeight = 0.0f;
			endPoint.TangentAngle = 0;
		}

		/// <summary>
		/// The new objects are not stored here, so any registration with the map has to happen
		/// inside their constructors.
		/// </summary>
		protected override void CreateCollectibles()
		{
			new MilanFabricBolts(this);
			new MilanVariants(this);
			new MilanShoeLasts(this);
			new MilanDesignSketches(this);
			new MilanBunchesOfFlowers(this);
			new MilanFashionShoes(this);
			new MilanGlasses(this);
			new MilanHairClips(this);
			new MilanToolKits(this);
			new MilanShoppingBags(this);
		}

		class MilanFabricBolts : ExtendedCollectible
		{
			/// <summary>
			/// Static, so it is shared by every instance in the process. Once the introduction has
			/// run, a later Milan map passes true to the base constructor even when no levels are
			/// recorded.
			/// </summary>
			static bool characterIntroduced;

			protected override string GetCharacterRootWidgetName() => "Level1-Collectible";
			public override string GetDialogMarkerName() => "MilanCollectible1";
			protected override string GetInitialString() => "[13401]Milan: Clothes Designer asks for fabric bolts at level 1";
			protected override string GetGoalString() => "[13402]Milan: Collect all fabric bolts";

			/// <summary>
			/// The base receives true when the city already has level data or the character was
			/// introduced earlier.
			/// </summary>
			public MilanFabricBolts(Map owner) : base(owner, owner.cityData.Levels.Count > 0 || characterIntroduced)
			{
				// The introduction is queued only when the base leaves the status at NotStarted.
				if (status == Status.NotStarted)
					m.tasks.Add(IntroduceTask());
			}

			private IEnumerator<object> IntroduceTask()
			{
				// Waits at least one second, then rechecks every second until the map is the top
				// dialog and no camera is active.
				do yield return 1f; while (!m.IsTopDialog() || m.camera != null);
				// If the map is closing, the flag stays false, so the introduction can be queued
				// again when the map is next created.
				if (!m.closing)
				{
					characterIntroduced = true;
					IntroduceCharacter();
				}
			}
		}

		class MilanVariants : AfterBuildingCollectible
		{
			protected override string GetCharacterRootWidgetName() => "Level11-Collectible";
			public override string GetDialogMarkerName() => "MilanCollectible2";
			protected override string GetInitialString() => "[13403]Milan: Shopaholic asks for variants at level 11";
			protected override string GetGoalString() => "[13404]Milan: Collect all variants";

			/// <summary>
			/// Passed to the base as the key building after which this collectible appears.
			/// </summary>
			private const int AppearsAfterKeyBuildingId = 0;

			public MilanVariants(Map owner) : base(owner, AppearsAfterKeyBuildingId) { }
		}

		class MilanShoeLasts : AfterBuildingCollectible
		{
			protected override string GetCharacterRootWidgetName() => "Level21-Collectible";
			public override string GetDialogMarkerName() => "MilanCollectible3";
			protected override string GetInitialString() => "[13405]Milan: Cordwainer asks for shoe lasts at level 21";
			protected override string GetGoalString() => "[13406]Milan: Collect all shoe lasts";

			private const int AppearsAfterKeyBuildingId = 1;

			public MilanShoeLasts(Map owner) : base(owner, AppearsAfterKeyBuildingId) { }
		}

		class MilanBunchesOfFlowers : AfterBuildingCollectible
		{
			protected override string GetCharacterRootWidgetName() => "Level31-Collectible";
			public override string GetDialogMarkerName() => "MilanCollectible4";
			protected override string GetInitialString() => "[13407]Milan: Clothes Designer asks for design sketches at level 31";
			protected override string GetGoalString() => "[13408]Milan: Collect all design sketches";

			private const int AppearsAfterKeyBuildingId = 2;

			public MilanBunchesOfFlowers(Map owner) : base(owner, AppearsAfterKeyBuildingId) { }
		}

		class MilanDesignSketches : AfterBuildingCollectible
		{
			protected override string GetCharacterRootWidgetName() => "Level51-Collectible";
			public override string GetDialogMarkerName() => "MilanCollectible5";
			protected override string GetInitialString() => "[13409]Milan: Opera diva asks for bunches of flowers at level 51";
			protected override string GetGoalString() => "[13410]Milan: Collect all bunches of flowers";

			/// <summary>
			/// Passed to the base; this value is 4, and the lists of ids across these classes are
			/// not consecutive.
			/// </summary>
			private const int AppearsAfterKeyBuildingId = 4;

			public MilanDesignSketches(Map owner) : base(owner, AppearsAfterKeyBuildingId) { }
		}

		class MilanFashionShoes : AfterBuildingCollectible
		{
			protected override string GetCharacterRootWidgetName() => "Level61-Collectible";
			public override string GetDialogMarkerName() => "MilanCollectible6";
			protected override string GetInitialString() => "[13411]Milan: Shopaholic asks for fashion shoes at level 61";
			protected override string GetGoalString() => "[13412]Milan: Collect all fashion shoes";

			private const int AppearsAfterKeyBuildingId = 5;

			public MilanFashionShoes(Map owner) : base(owner, AppearsAfterKeyBuildingId) { }
		}

		class MilanGlasses : AfterBuildingCollectible
		{
			protected override string GetCharacterRootWidgetName() => "Level71-Collectible";
			public override string GetDialogMarkerName() => "MilanCollectible7";
			protected override string GetInitialString() => "[13413]Milan: Cordwainer asks for glasses at level 71";
			protected override string GetGoalString() => "[13414]Milan: Collect all glasses";

			private const int AppearsAfterKeyBuildingId = 6;

			public MilanGlasses(Map owner) : base(owner, AppearsAfterKeyBuildingId) { }
		}

		class MilanHairClips : AfterBuildingCollectible
		{
			protected override string GetCharacterRootWidgetName() => "Level91-Collectible";
			public override string GetDialogMarkerName() => "MilanCollectible8";
			protected override string GetInitialString() => "[13415]Milan: Opera diva asks for hair clips at level 91";
			protected override string GetGoalString() => "[13416]Milan: Collect all hair clips";

			private const int AppearsAfterKeyBuildingId = 8;

			public MilanHairClips(Map owner) : base(owner, AppearsAfterKeyBuildingId) { }
		}

		class MilanToolKits : AfterBuildingCollectible
		{
			protected override string GetCharacterRootWidgetName() => "Level101-Collectible";
			public override string GetDialogMarkerName() => "MilanCollectible9";
			protected override string GetInitialString() => "[13417]Milan: Cordwainer asks for tool kits at level 101";
			protected override string GetGoalString() => "[13418]Milan: Collect all tool kits";

			private const int AppearsAfterKeyBuildingId = 9;

			public MilanToolKits(Map owner) : base(owner, AppearsAfterKeyBuildingId) { }
		}

		class MilanShoppingBags : AfterBuildingCollectible
		{
			protected override string GetCharacterRootWidgetName() => "Level111-Collectible";
			public override string GetDialogMarkerName() => "MilanCollectible10";
			protected override string GetInitialString() => "[13419]Milan: Shopaholic asks for shopping bags at level 111";
			protected override string GetGoalString() => "[13420]Milan: Collect all shopping bags";

			private const int AppearsAfterKeyBuildingId = 10;

			public MilanShoppingBags(Map owner) : base(owner, AppearsAfterKeyBuildingId) { }
		}
	}
}
