/*
 * Sets up the Bogota city map: an arrival path with a fixed start point and ten collectibles. Five
 * of them derive from an abstract base that also upgrades the key building they follow. Once the
 * reward is given it flies the camera to that building's animation widget and plays "Upgrade". On
 * later loads, if the reward is already collected, it sets the widget to "Normal". Four others are
 * plain after-building collectibles, and the first is introduced by a polling task when not yet
 * introduced.
 */
using System.Collections.Generic;
using Lime;
using Match.RewardDialogs;
using TravelMatch;

namespace Match.ScreensAndDialogs.Map
{
	public class Bogota : Map
	{
		protected override void SetupArrivalSplinePoints(SplinePoint startPoint, SplinePoint endPoint)
		{
			startPoint.Position = new Vector2(3, 0);
			startPoint.TangentAngle = 0;
			startPoint.TangentWeight = 0;
			endPoint.TangentAngle = 0;
		}
	
		protected override void CreateCollectibles()
		{
			new BogotaSportsFood(this);
			new BogotaTracksForRollerCoaster(this);
			new BogotaCups(this);
			new BogotaChainsForRainbowCarousel(this);
			new BogotaOuncesOfGoldenSend(this);
			new BogotaWeightsToBeat(this);
			new BogotaBallsForGlobos(this);
			new BogotaEmeralds(this);
			new BogotaElastics(this);
			new BogotaCounterbalances(this);
		}
	
		/// <summary>
		/// Adds a key-building upgrade to an after-building collectible; kbId is both the building
		/// the collectible follows and the building that gets upgraded.
		/// </summary>
		abstract class BogotaAfterBuildingCollectibleWithKbUpgrade : AfterBuildingCollectible
		{
			/// <summary>
			/// Kept so GetKbAnimRoot can locate this building's animation widget.
			/// </summary>
			private int kbId;
			private bool upgradesKb;

			public BogotaAfterBuildingCollectibleWithKbUpgrade(Map owner, int kbId) 
				: base(owner, kbId) 
			{
				this.kbId = kbId;
			}

			/// <summary>
			/// With the reward already collected, the building is put straight into "Normal" so the
			/// upgrade shows without replaying it.
			/// </summary>
			public override void OnMapLoaded()
			{
				base.OnMapLoaded();
				if (IsRewardCollected()) {
					GetKbAnimRoot().RunAnimation("Normal");
				}
			}

			/// <summary>
			/// The base reward is given first, then the upgrade sequence is queued on the map's
			/// root tasks.
			/// </summary>
			protected override void GiveReward()
			{
				base.GiveReward();
				m.Root.Tasks.Add(UpgradeTask);
			}

			/// <summary>
			/// Dragging is locked for the whole sequence. The finally block unlocks it even if the
			/// task is stopped early, since disposing the iterator runs it.
			/// </summary>
			IEnumerator<object> UpgradeTask()
			{
				m.Camera.LockDragging();
				try {
					// Waits on the character widget, then half a second, before the camera moves
					// to the building.
					yield return characterRoot;
					yield return 0.5f;
					var ani = GetKbAnimRoot();
					m.ZoomAndFlyTo(ani, -1, false, false, true);
					while (m.IsCameraFlyingToViewTarget) yield return 0;
					// "Upgrade" plays only after the camera flight has ended.
					ani.RunAnimation("Upgrade");
				} finally {
					m.Camera.UnlockDragging();
				}
			}
			
			Widget GetKbAnimRoot()
			{
				// The widget name uses a 1-based number: kbId 0 gives "Building_1Ani" and kbId 9
				// gives "Building_10Ani".
				return map["Building_{0}Ani", kbId + 1];
			}
		}
	
		/// <summary>
		/// The first collectible, on the Level1 widget. It has its own static flag, separate from
		/// any other city's.
		/// </summary>
		class BogotaSportsFood : ExtendedCollectible
		{
			static protected bool characterIntroduced = false;
			protected override string GetCharacterRootWidgetName()
			{
				return "Level1-Collectible";
			}
	
			public override string GetDialogMarkerName()
			{
				return "BogotaCollectible1";
			}
	
			protected override string GetInitialString()
			{
				return "[10480]Bogota: Athlete female asks for Sports food at level 1";
			}
	
			protected override string GetGoalString()
			{
				return "[10481]Bogota: Collect all Sports food";
			}
			
			public BogotaSportsFood(Map owner) : base(
				owner, 
				owner.cityData.Levels.Count > 0 || characterIntroduced) 
			{
				// Only a NotIntroduced collectible schedules the introduction; the task polls each
				// second until the map is top and the camera has no target.
				if (status == Status.NotIntroduced)
					m.Root.Tasks.Add(IntroduceTask);
			}
		
			IEnumerator<object> IntroduceTask()
			{
				do {
					yield return 1F;
				}
				while (!m.IsTopDialog() || m.Camera.CameraTargetWidget != null);
				// Skips the introduction if the map is closing, leaving the flag false for a later
				// instance.
				if (!m.closing) {
					characterIntroduced = true;
					IntroduceCharacter();
				}
			}
		}
	
		class BogotaTracksForRollerCoaster : BogotaAfterBuildingCollectibleWithKbUpgrade
		{
			const int AppearsAfterKeyBuildingId = 0;
			protected override string GetCharacterRootWidgetName()
			{
				return "Level11-Collectible";
			}
	
			public override string GetDialogMarkerName()
			{
				return "BogotaCollectible2";
			}
	
			protected override string GetInitialString()
			{
				return "[10482]Bogota: Animator 1 asks for Tracks for roller coaster at level 11";
			}
	
			protected override string GetGoalString()
			{
				return "[10483]Bogota: Collect all Tracks for roller coaster";
			}
	
			public BogotaTracksForRollerCoaster(Map owner) 
				: base(owner, AppearsAfterKeyBuildingId) 
			{
			}
		}
	
		class BogotaCups : BogotaAfterBuildingCollectibleWithKbUpgrade
		{
			const int AppearsAfterKeyBuildingId = 1;
			protected override string GetCharacterRootWidgetName()
			{
				return "Level21-Collectible";
			}
	
			public override string GetDialogMarkerName()
			{
				return "BogotaCollectible3";
			}
	
			protected override string GetInitialString()
			{
				return "[10484]Bogota: Animator 1 asks for Cups at level 21";
			}
	
			protected override string GetGoalString()
			{
				return "[10485]Bogota: Collect all Cups";
			}
	
			public BogotaCups(Map owner) 
				: base(owner, AppearsAfterKeyBuildingId) 
			{
			}
		}
	
		class BogotaChainsForRainbowCarousel : BogotaAfterBuildingCollectibleWithKbUpgrade
		{
			const int AppearsAfterKeyBuildingId = 2;
			protected override string GetCharacterRootWidgetName()
			{
				return "Level31-Collectible";
			}
	
			public override string GetDialogMarkerName()
			{
				return "BogotaCollectible4";
			}
	
			protected override string GetInitialString()
			{
				return "[10486]Bogota: Animator 2 asks for chains for Rainbow Carousel at level 31";
			}
	
			protected override string GetGoalString()
			{
				return "[10487]Bogota: Collect all chains for Rainbow Carousel";
			}
	
			public BogotaChainsForRainbowCarousel(Map owner) 
				: base(owner, AppearsAfterKeyBuildingId) 
			{
			}
		}
	
		/// <summary>
		/// Derives from the plain base, so collecting this reward does not upgrade key building 4.
		/// </summary>
		class BogotaOuncesOfGoldenSend : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 4;
			protected override string GetCharacterRootWidgetName()
			{
				return "Level51-Collectible";
			}
	
			public override string GetDialogMarkerName()
			{
				return "BogotaCollectible5";
			}
	
			protected override string GetInitialString()
			{
				return "[10488]Bogota: El dorado asks for Ounces of Golden Send at level 51";
			}
	
			protected override string GetGoalString()
			{
				return "[10489]Bogota: Collect all Ounces of Golden Send";
			}
	
			public BogotaOuncesOfGoldenSend(Map owner) 
				: base(owner, AppearsAfterKeyBuildingId) 
			{
			}	
		}
	
		class BogotaWeightsToBeat : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 5;
			protected override string GetCharacterRootWidgetName()
			{
				return "Level61-Collectible";
			}
	
			public override string GetDialogMarkerName()
			{
				return "BogotaCollectible6";
			}
	
			protected override string GetInitialString()
			{
				return "[10490]Bogota: Athlete female asks for Weights to Beat at level 61";
			}
	
			protected override string GetGoalString()
			{
				return "[10491]Bogota: Collect all Weights to Beat";
			}
	
			public BogotaWeightsToBeat(Map owner) 
				: base(owner, AppearsAfterKeyBuildingId) 
			{
			}	
		}
	
		class BogotaBallsForGlobos : BogotaAfterBuildingCollectibleWithKbUpgrade
		{
			const int AppearsAfterKeyBuildingId = 6;
			protected override string GetCharacterRootWidgetName()
			{
				return "Level71-Collectible";
			}
	
			public override string GetDialogMarkerName()
			{
				return "BogotaCollectible7";
			}
	
			protected override string GetInitialString()
			{
				return "[10492]Bogota: Anomator 2 asks for balls for Globos at level 71";
			}
	
			protected override string GetGoalString()
			{
				return "[10493]Bogota: Collect all balls for Globos";
			}
	
			public BogotaBallsForGlobos(Map owner) 
				: base(owner, AppearsAfterKeyBuildingId) 
			{
			}
		}
	
		class BogotaEmeralds : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 8;
			protected override string GetCharacterRootWidgetName()
			{
				return "Level91-Collectible";
			}
	
			public override string GetDialogMarkerName()
			{
				return "BogotaCollectible8";
			}
	
			protected override string GetInitialString()
			{
				return "[10494]Bogota: El dorado asks for Emeralds at level 91";
			}
	
			protected override string GetGoalString()
			{
				return "[10495]Bogota: Collect all Emeralds";
			}
	
			public BogotaEmeralds(Map owner) 
				: base(owner, AppearsAfterKeyBuildingId) 
			{
			}	
		}
	
		class BogotaElastics : BogotaAfterBuildingCollectibleWithKbUpgrade
		{
			const int AppearsAfterKeyBuildingId = 9;
			protected override string GetCharacterRootWidgetName()
			{
				return "Level101-Collectible";
			}
	
			public override string GetDialogMarkerName()
			{
				return "BogotaCollectible9";
			}
	
			protected override string GetInitialString()
			{
				return "[10496]Bogota: Animator 1 asks for elastics at level 101";
			}
	
			protected override string GetGoalString()
			{
				return "[10497]Bogota: Collect all elastics";
			}
	
			public BogotaElastics(Map owner) 
				: base(owner, AppearsAfterKeyBuildingId) 
			{
			}	
		}
	
		/// <summary>
		/// Also plain, so key building 10 gets no upgrade animation.
		/// </summary>
		class BogotaCounterbalances : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 10;
			protected override string GetCharacterRootWidgetName()
			{
				return "Level111-Collectible";
			}
	
			public override string GetDialogMarkerName()
			{
				return "BogotaCollectible10";
			}
	
			protected override string GetInitialString()
			{
				return "[10498]Bogota: Animator 2 asks for counterbalances at level 111";
			}
	
			protected override string GetGoalString()
			{
				return "[10499]Bogota: Collect all counterbalances";
			}
	
			public BogotaCounterbalances(Map owner) 
				: base(owner, AppearsAfterKeyBuildingId) 
			{
			}	
		}
	}
}
