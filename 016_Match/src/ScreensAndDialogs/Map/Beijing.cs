/*
 * Runs the Beijing city map on top of the shared Map base. Setup plays "Shown" on one upgrade
 * widget for each activated secondary level among indices 1, 5 and 9. When one of those levels is
 * activated later, a task waits, flies the camera to the next upgrade and plays its "Show"
 * animation. Ten collectibles are registered: the first is introduced by a polling task, the rest
 * by key building id. City completion plays a departure animation inside a locking frame before
 * the base completion runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lime;

namespace Match.ScreensAndDialogs.Map
{
	public class Beijing : Map
	{
		/// <summary>
		/// Upgrade_1..3, used in the same order as secondaryLevelsForKBUpgrades. Filled only by the
		/// setup methods, so the activation task needs setup to have run first.
		/// </summary>
		private Widget[] kbUpgrades;

		protected override void SetupControls()
		{
			base.SetupControls();
			// Must work only for Beijing
			kbUpgrades = new[] { Root["Upgrade_1"], Root["Upgrade_2"], Root["Upgrade_3"] };
			// Only the count is used, not which levels are active. With levels 1 and 9 activated
			// but not 5, n is 2, so Upgrade_1 and Upgrade_2 are shown.
			int n = CalcNumberOfUpgrades();
			for (int i = 0; i < n; i++) {
				kbUpgrades[i].RunAnimation("Shown");
			}
		}
		/// <summary>
		/// Same steps as SetupControls, but only after the base setup enumerator has been yielded.
		/// </summary>
		protected override IEnumerator<object> SetupControlsAsync()
		{
			yield return base.SetupControlsAsync();
			// Must work only for Beijing
			kbUpgrades = new[] { Root["Upgrade_1"], Root["Upgrade_2"], Root["Upgrade_3"] };
			int n = CalcNumberOfUpgrades();
			for (int i = 0; i < n; i++) {
				kbUpgrades[i].RunAnimation("Shown");
			}
		}

		/// <summary>
		/// Counts the listed indices that exist in SecondaryLevels and are Activated, giving 0 to
		/// 3. An index past the end of the list counts as not activated instead of throwing.
		/// </summary>
		private int CalcNumberOfUpgrades()
		{
			int result = 0;
			foreach (int i in secondaryLevelsForKBUpgrades) {
				if (i < cityData.SecondaryLevels.Count && cityData.SecondaryLevels[i].Status == SecondaryLevelStatus.Activated) {
					result++;
				}
			}
			return result;
		}

		/// <summary>
		/// Secondary level indices that unlock upgrades; position k here pairs with kbUpgrades[k].
		/// </summary>
		private int[] secondaryLevelsForKBUpgrades = new int[] { 1, 5, 9 };

		/// <summary>
		/// Queued on Root's task list so the reaction can wait across frames instead of blocking
		/// the call.
		/// </summary>
		protected override void OnCardActivated(int id, int level)
		{
			Root.Tasks.Add(AfterCardActivatedTask(id, level));
		}

		private IEnumerator<object> AfterCardActivatedTask(int id, int level)
		{
			// Activations of any other secondary level get no upgrade animation.
			if (!secondaryLevelsForKBUpgrades.Contains(id)) {
				yield break;
			}
			// Picked at once, before any waiting, as the last counted upgrade: with two activated
			// levels this is kbUpgrades[1]. The count must already include the level just
			// activated.
			var upgrade = kbUpgrades[CalcNumberOfUpgrades() - 1];
			// In Lime tasks a yielded float is a pause in seconds, so nothing happens for two
			// seconds.
			yield return 2f;
			// Polls each frame until popups are allowed and no camera flight is running, so the
			// new flight does not start over another one.
			while (!CanShowPopups() || flyingToViewTarget) {
				yield return null;
			}
			// The upgrade position is converted into the space of the map's "Map" widget before
			// being passed to ZoomAndFlyTo.
			ZoomAndFlyTo(upgrade.CalcPositionInSpaceOf(map["Map"]));
			// The animation waits for the flight to finish so it plays in view.
			while (flyingToViewTarget) {
				yield return null;
			}
			upgrade.RunAnimation("Show");
		}

		/// <summary>
		/// Fixes the arrival spline start at (3, 6.5) with zero tangent angle and weight. The end
		/// point keeps its position; only its tangent angle is zeroed.
		/// </summary>
		protected override void SetupArrivalSplinePoints(SplinePoint startPoint, SplinePoint endPoint)
		{
			startPoint.Position = new Vector2(3, 6.5f);
			startPoint.TangentAngle = 0;
			startPoint.TangentWeight = 0;
			endPoint.TangentAngle = 0;
		}

		protected override void CreateCollectibles()
		{
			// Objects are built only for their constructors' effect on the owner; no references
			// are kept here. Later key building ids run 0, 1, 2, 4, 5, 6, 8, 9, 10.
			new BeijingStraps(this);
			new BeijingAirplaneSteeringWheels(this);
			new BeijingBallsForTheGame(this);
			new BeijingSmartWatches(this);
			new BeijingSticks(this);
			new BeijingBadges(this);
			new BeijingPingPongPrizeCups(this);
			new BeijingHeadphones(this);
			new BeijingMagneticDesigner(this);
			new BeijingVirtualRealityHeadset(this);
		}

		protected override IEnumerator<object> CityCompletionTask()
		{
			// The frame is held over Root's layer during the flight and departure animation, and
			// released before the base completion task runs.
			using (new LockingFrame(Root, Root.Layer)) {
				var ani = map["DepartureAni"];
				ZoomAndFlyTo(ani);
				while (flyingToViewTarget) {
					yield return 0;
				}
				ani.RunAnimation("Start");
				// Yields the animated widget itself so the task waits on it before leaving the
				// locking block.
				yield return ani;
			}
			yield return base.CityCompletionTask();
		}

		/// <summary>
		/// The only collectible introduced by its own task instead of by a key building.
		/// </summary>
		private class BeijingStraps : ExtendedCollectible
		{
			/// <summary>
			/// Static, so it is shared by every Beijing map for the life of the process; once set,
			/// later maps pass true to the base.
			/// </summary>
			private static bool characterIntroduced;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level1-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "BeijingCollectible1";
			}

			protected override string GetInitialString()
			{
				return "[13209]Beijing: Monk - Kung Fu Master asks for straps at level 1";
			}

			protected override string GetGoalString()
			{
				return "[13210]Beijing: Collect all straps";
			}

			/// <summary>
			/// The flag passed to the base is true once the city has any level data or the
			/// character was already introduced.
			/// </summary>
			public BeijingStraps(Map owner) : base(
				owner,
				owner.cityData.Levels.Count > 0 || characterIntroduced)
			{
				// An introduction is queued only while the collectible is still hidden.
				if (status == Status.Hidden) {
					m.tasks.Add(IntroduceTask());
				}
			}

			private IEnumerator<object> IntroduceTask()
			{
				// Waits at least one second, then checks once a second until the map is the top
				// dialog and no camera is active.
				do {
					yield return 1f;
				} while (!m.IsTopDialog() || m.camera != null);
				// If the map started closing during the wait, it exits without marking the
				// character as introduced.
				if (m.closing) {
					yield break;
				}
				// Set before IntroduceCharacter, so a map built during that call already sees it
				// as introduced.
				characterIntroduced = true;
				IntroduceCharacter();
			}
		}

		/// <summary>
		/// Tied to key building 0, the first of the key building collectibles.
		/// </summary>
		private class BeijingAirplaneSteeringWheels : AfterBuildingCollectible
		{
			/// <summary>
			/// Passed to the base constructor as the building after which this collectible appears.
			/// </summary>
			private const int AppearsAfterKeyBuildingId = 0;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level11-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "BeijingCollectible2";
			}

			protected override string GetInitialString()
			{
				return "[13211]Beijing: A boy who dreams of becoming a pilot asks for Airplane Steering Wheels at level 11";
			}

			protected override string GetGoalString()
			{
				return "[13212]Beijing: Collect all Airplane Steering Wheels";
			}

			public BeijingAirplaneSteeringWheels(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		private class BeijingBallsForTheGame : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 1;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level21-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "BeijingCollectible3";
			}

			protected override string GetInitialString()
			{
				return "[13213]Beijing: Ping-Pong sportswoman asks for balls for the game at level 21";
			}

			protected override string GetGoalString()
			{
				return "[13214]Beijing: Collect all balls for the game";
			}

			public BeijingBallsForTheGame(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		private class BeijingSmartWatches : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 2;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level31-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "BeijingCollectible4";
			}

			protected override string GetInitialString()
			{
				return "[13215]Beijing: Gadget fan asks for smart watches at level 31";
			}

			protected override string GetGoalString()
			{
				return "[13216]Beijing: Collect all smart watches";
			}

			public BeijingSmartWatches(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		/// <summary>
		/// Uses key building 4; id 3 has no collectible here.
		/// </summary>
		private class BeijingSticks : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 4;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level51-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "BeijingCollectible5";
			}

			protected override string GetInitialString()
			{
				return "[13217]Beijing: Monk - Kung Fu Master asks for sticks at level 51";
			}

			protected override string GetGoalString()
			{
				return "[13218]Beijing: Collect all sticks";
			}

			public BeijingSticks(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		private class BeijingBadges : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 5;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level61-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "BeijingCollectible6";
			}

			protected override string GetInitialString()
			{
				return "[13219]Beijing: A boy who dreams of becoming a pilot asks for badges at level 61";
			}

			protected override string GetGoalString()
			{
				return "[13220]Beijing: Collect all badges";
			}

			public BeijingBadges(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		private class BeijingPingPongPrizeCups : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 6;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level71-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "BeijingCollectible7";
			}

			protected override string GetInitialString()
			{
				return "[13221]Beijing: Ping-Pong sportswoman asks for ping-pong prize cups at level 71";
			}

			protected override string GetGoalString()
			{
				return "[13222]Beijing: Collect all ping-pong prize cups";
			}

			public BeijingPingPongPrizeCups(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		/// <summary>
		/// Uses key building 8; id 7 has no collectible here.
		/// </summary>
		private class BeijingHeadphones : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 8;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level91-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "BeijingCollectible8";
			}

			protected override string GetInitialString()
			{
				return "[13223]Beijing: Gadget fan asks for Headphones. at level 91";
			}

			protected override string GetGoalString()
			{
				return "[13224]Beijing: Collect all Headphones.";
			}

			public BeijingHeadphones(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		private class BeijingMagneticDesigner : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 9;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level101-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "BeijingCollectible9";
			}

			protected override string GetInitialString()
			{
				return "[13225]Beijing: A boy who dreams of becoming a pilot asks for magnetic designer at level 101";
			}

			protected override string GetGoalString()
			{
				return "[13226]Beijing: Collect all magnetic designer";
			}

			public BeijingMagneticDesigner(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		/// <summary>
		/// Uses the highest key building id here, 10, and the last dialog marker,
		/// BeijingCollectible10.
		/// </summary>
		private class BeijingVirtualRealityHeadset : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 10;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level111-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "BeijingCollectible10";
			}

			protected override string GetInitialString()
			{
				return "[13227]Beijing: Gadget fan asks for virtual reality headset. at level 111";
			}

			protected override string GetGoalString()
			{
				return "[13228]Beijing: Collect all virtual reality headset.";
			}

			public BeijingVirtualRealityHeadset(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}
	}
}
