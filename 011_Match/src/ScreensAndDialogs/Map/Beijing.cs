/*
 * Drives the Beijing city map. After base setup it shows one upgrade widget for each activated
 * secondary level among indices 1, 5 and 9. When a card for one of those levels is activated
 * later, a task waits, flies the camera to the newest upgrade and plays its reveal.
 * CreateCollectibles builds ten collectibles with the map as owner: the first may be introduced by
 * a polling task, and the others each appear after a given key building. On city completion it
 * plays a departure animation inside a locking frame, then hands over to the base completion flow.
 */
using System.Collections.Generic;
using System.Linq;
using Lime;
using Match.RewardDialogs;
using TravelMatch;
 
namespace Match.ScreensAndDialogs.Map
{
	public class Beijing : Map
	{
		/// <summary>
		/// Upgrade widgets in unlock order: index n is shown once n + 1 of the levels in
		/// secondaryLevelsForKBUpgrades are activated. It is filled in SetupControlsAsync, so it is
		/// null until that runs.
		/// </summary>
		private Widget[] kbUpgrades;
		/// <summary>
		/// Secondary level indices whose activation unlocks an upgrade. It has three entries, one
		/// per widget in kbUpgrades, and card ids are compared against it in
		/// AfterCardActivatedTask.
		/// </summary>
		private int[] secondaryLevelsForKBUpgrades = new [] { 1, 5, 9 };

		protected override IEnumerator<object> SetupControlsAsync()
		{
			// The base setup is awaited first; the upgrade widgets are looked up on Root only
			// after it completes.
			yield return base.SetupControlsAsync();
			kbUpgrades = new [] { Root["Upgrade_1"], Root["Upgrade_2"], Root["Upgrade_3"] };
			// Only the count matters, not which levels are active. If levels 1 and 9 are activated
			// but 5 is not, the count is 2 and Upgrade_1 and Upgrade_2 get the static "Shown"
			// state, with no reveal animation.
			var kbUpgradesCount = CalcNumberOfUpgrades();
			for (var kbUpgradeIndex = 0; kbUpgradeIndex < kbUpgradesCount; ++kbUpgradeIndex)
				kbUpgrades[kbUpgradeIndex].RunAnimation("Shown");
		}

		/// <summary>
		/// Returns 0 to 3. An index is counted only if it lies within SecondaryLevels and that
		/// level is Activated. A city with six secondary levels can therefore count only indices 1
		/// and 5, giving at most 2.
		/// </summary>
		int CalcNumberOfUpgrades()
		{
			var result = 0;
			foreach (int i in secondaryLevelsForKBUpgrades) {
				if (i < cityData.SecondaryLevels.Count && cityData.SecondaryLevels[i].Status == SecondaryLevelStatus.Activated) result++;
			}
			return result;
		}

		protected override void OnCardActivated(int id, int level, bool isFree)
		{
			// Runs as a root task so the delay and camera waits happen over later frames instead
			// of inside the activation callback.
			Root.Tasks.Add(AfterCardActivatedTask(id, level));
		}

		IEnumerator<object> AfterCardActivatedTask(int id, int level)
		{
			// The card id is treated as a secondary level index; any id other than 1, 5 or 9 ends
			// the task with nothing shown.
			if (!secondaryLevelsForKBUpgrades.Contains(id))
				yield break;
			// The widget is chosen from the count taken now, so the newly activated level must
			// already be marked Activated. Activating the second of these levels gives a count of
			// 2 and selects Upgrade_2; a count of 0 would index -1.
			var upgrade = kbUpgrades[CalcNumberOfUpgrades() - 1];
			// Waits two seconds, then polls every frame until popups may be shown and no other
			// camera flight is running, so the fly-to does not interrupt another camera move.
			yield return 2F;
			while (!CanShowPopups() || IsCameraFlyingToViewTarget) yield return null;
			// The upgrade's position is converted into the space of the "Map" widget before the
			// camera zooms and flies there.
			ZoomAndFlyTo(upgrade.CalcPositionInSpaceOf(map["Map"]));
			while (IsCameraFlyingToViewTarget) yield return null;
			// "Show" plays only after the camera has arrived, so the reveal happens on screen.
			upgrade.RunAnimation("Show");
		}

		/// <summary>
		/// Sets the start position and flat zero tangents for the arrival path; the end point's
		/// position is not changed here.
		/// </summary>
		protected override void SetupArrivalSplinePoints(SplinePoint startPoint, SplinePoint endPoint)
		{
			startPoint.Position = new Vector2(3, 6.5f);
			startPoint.TangentAngle = 0;
			startPoint.TangentWeight = 0;
			endPoint.TangentAngle = 0;
		}
	
		/// <summary>
		/// The objects are created only for what their constructors do with the owner map; none of
		/// the references are kept here.
		/// </summary>
		protected override void CreateCollectibles()
		{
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
	
		/// <summary>
		/// The first collectible, placed on the Level1 widget and not tied to any key building.
		/// </summary>
		class BeijingStraps : ExtendedCollectible
		{
			/// <summary>
			/// Static, so the flag outlives a single map instance and a later Beijing map will not
			/// introduce the character again. It is set only after the introduction actually
			/// starts.
			/// </summary>
			static protected bool characterIntroduced = false;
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
			/// The base receives true once the city has any levels or the character was already
			/// introduced, which presumably lets it skip the NotIntroduced state.
			/// </summary>
			public BeijingStraps(Map owner) : base(
				owner, 
				owner.cityData.Levels.Count > 0 || characterIntroduced) 
			{
				// Only a collectible still NotIntroduced schedules the introduction.
				if (status == Status.NotIntroduced)
					m.Root.Tasks.Add(IntroduceTask);
			}
		
			IEnumerator<object> IntroduceTask()
			{
				// The do-while waits at least one second, then checks again each second until the
				// map is the top dialog and the camera has no target widget.
				do {
					yield return 1F;
				}
				while (!m.IsTopDialog() || m.Camera.CameraTargetWidget != null);
				// If the map began closing while waiting, nothing happens and the flag stays
				// false, so a later instance tries again.
				if (!m.closing) {
					characterIntroduced = true;
					IntroduceCharacter();
				}
			}
		}
	
		/// <summary>
		/// Each AfterBuildingCollectible below passes its key building id to the base. Across this
		/// file the ids are 0, 1, 2, 4, 5, 6, 8, 9 and 10.
		/// </summary>
		class BeijingAirplaneSteeringWheels : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 0;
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
	
			public BeijingAirplaneSteeringWheels(Map owner) 
				: base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}
	
		class BeijingBallsForTheGame : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 1;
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
	
			public BeijingBallsForTheGame(Map owner) 
				: base(owner, AppearsAfterKeyBuildingId) 
			{
			}
		}
	
		class BeijingSmartWatches : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 2;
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
	
			public BeijingSmartWatches(Map owner) 
				: base(owner, AppearsAfterKeyBuildingId) 
			{
			}
		}
	
		/// <summary>
		/// Key building 3 is skipped; this one follows building 4.
		/// </summary>
		class BeijingSticks : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 4;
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
	
			public BeijingSticks(Map owner) 
				: base(owner, AppearsAfterKeyBuildingId) 
			{
			}	
		}
	
		class BeijingBadges : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 5;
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
	
			public BeijingBadges(Map owner) 
				: base(owner, AppearsAfterKeyBuildingId) 
			{
			}	
		}

		class BeijingPingPongPrizeCups : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 6;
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
	
			public BeijingPingPongPrizeCups(Map owner) 
				: base(owner, AppearsAfterKeyBuildingId) 
			{
			}	
		}
	
		class BeijingHeadphones : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 8;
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
	
			public BeijingHeadphones(Map owner) 
				: base(owner, AppearsAfterKeyBuildingId) 
			{
			}	
		}
	
		class BeijingMagneticDesigner : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 9;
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
	
			public BeijingMagneticDesigner(Map owner) 
				: base(owner, AppearsAfterKeyBuildingId) 
			{
			}	
		}
	
		class BeijingVirtualRealityHeadset : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 10;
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
	
			public BeijingVirtualRealityHeadset(Map owner) 
				: base(owner, AppearsAfterKeyBuildingId) 
			{
			}	
		}

		/// <summary>
		/// Preloads the global map first so it can load during the departure animation.
		/// </summary>
		protected override IEnumerator<object> CityCompletionTask()
		{
			TryPreloadGlobalMap();
			// The locking frame covers the camera flight and the departure animation, and is
			// released before the base completion flow runs.
			using (new LockingFrame(Root, Root.Layer)) {
				var ani = map["DepartureAni"];
				ZoomAndFlyTo(ani);
				while (IsCameraFlyingToViewTarget)
					yield return 0;
				ani.RunAnimation("Start");
				// Yields the animation widget, so the task waits on it before leaving the locked
				// block.
				yield return ani;
			}
			yield return base.CityCompletionTask();
		}
	}
}
