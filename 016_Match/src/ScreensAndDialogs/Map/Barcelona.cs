/*
 * Defines the Barcelona map: ten nested collectible types, a table of four offers, and the map's
 * arrival curve and greeting sound. CreateCollectibles constructs every collectible against this
 * map. The ball is bound to levelId 0; the other nine are tied to a key building id through
 * AfterBuildingCollectible. Apart from the ball's constructor, the collectibles only override
 * getters for widget names, text keys and rewards. The ball alone queues its own introduction
 * coroutine, which waits on the map's state before showing the character and then records this in
 * a static flag.
 */
using System.Collections.Generic;
using Lime;

namespace Match.ScreensAndDialogs.Map
{
	public class Barcelona : Map
	{
		/// <summary>
		/// Unlike the other nine collectibles, this one is given no key building id and queues its
		/// own introduction task.
		/// </summary>
		class BarcelonaCollectibleBall : ExtendedCollectible
		{
			/// <summary>
			/// Static, so it outlives any one map instance and is shared by every
			/// BarcelonaCollectibleBall. Once IntroduceTask sets it, later constructions pass true
			/// to the base even if cityData.Levels is still empty.
			/// </summary>
			static bool characterIntroduced = false;

			protected override string GetCharacterRootWidgetName() => "Level01-FootballBoy";

			protected override string GetFlyingItemRootWidgetName() => "Level01-FootballBoyFlying";

			public override string GetDialogMarkerName() => "BarcelonaBall";

			protected override string GetInitialString() => "[2247]Barcelona collectible at level 1 bubble text";

			protected override string GetGoalString() => "[2228]Collect all balls";

			protected override Resources GetRewardResources() => 30 * Resources.GreenGemUnit;

			/// <summary>
			/// The second base argument is true when cityData.Levels has at least one entry or the
			/// character was already introduced in this process. For example, Levels.Count 0 with
			/// the flag false passes false, while Levels.Count 3 passes true regardless of the
			/// flag.
			/// </summary>
			public BarcelonaCollectibleBall(Map owner) : base(owner, owner.cityData.Levels.Count > 0 || characterIntroduced, levelId: 0)
			{
				// The task is queued only when the status after base construction is
				// NotIntroduced; any other status adds no task, so IntroduceCharacter is not
				// reached from here.
				if (status == CollectibleStatus.NotIntroduced)
					m.tasks.Add(IntroduceTask());
			}

			IEnumerator<object> IntroduceTask()
			{
				// This is a do-while, so one 1f is always yielded before the first check. The loop
				// keeps going while m.IsTopDialog() is false or m.camera is non-null, and ends
				// only when both conditions hold together.
				do { yield return 1f; } while (!(m.IsTopDialog() && m.camera == null));
				// If m.closing is set, the task ends without setting the flag, so a later
				// construction with empty Levels passes false to the base again.
				if (!m.closing) {
					characterIntroduced = true;
					IntroduceCharacter();
				}
			}
		}

		/// <summary>
		/// Shown through AfterBuildingCollectible with key building id 1. Its bubble text key names
		/// KB2: every after-building class here pairs its id with the KB number one above it.
		/// </summary>
		class BarcelonaCollectibleBanderillas : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 1;

			protected override string GetCharacterRootWidgetName() => "Level21-BullFigther";

			protected override string GetFlyingItemRootWidgetName() => "Level21-BullFigtherFlying";

			public override string GetDialogMarkerName() => "BarcelonaBanderillas";

			protected override string GetInitialString() => "[2245]Barcelona collectible after KB2 bubble text";

			protected override string GetGoalString() => "[2229]Barcelona: Collect all banderillas";

			protected override Resources GetRewardResources() => 500_000 * Resources.ArtUnit;
			
			public BarcelonaCollectibleBanderillas(Map owner) : base(owner, keyBuildingId: AppearsAfterKeyBuildingId)
			{ }
		}

		class BarcelonaCollectibleBlanckets : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 6;

			protected override string GetCharacterRootWidgetName() => "Level71-BullFigther";

			protected override string GetFlyingItemRootWidgetName() => "Level71-BullFigtherFlying";

			public override string GetDialogMarkerName() => "BarcelonaBlankets";

			protected override string GetInitialString() => "[2241]Barcelona collectible after KB7 bubble text";

			protected override string GetGoalString() => "[2230]Barcelona: Collect all blankets";

			protected override Resources GetRewardResources() => 1000_000 * Resources.ArtUnit;

			public BarcelonaCollectibleBlanckets(Map owner) : base(owner, keyBuildingId: AppearsAfterKeyBuildingId)
			{ }
		}

		class BarcelonaCollectibleBlower : AfterBuildingCollectible
		{
			/// <summary>
			/// Id 0 is the lowest used in this file, and no Barcelona collectible uses key building
			/// 3 or 7.
			/// </summary>
			const int AppearsAfterKeyBuildingId = 0;
			
			protected override string GetCharacterRootWidgetName() => "Level11-Dancer";

			protected override string GetFlyingItemRootWidgetName() => "Level11-DancerFlying";

			public override string GetDialogMarkerName() => "BarcelonaBlowers";

			protected override string GetInitialString() => "[2246]Barcelona collectible after KB1 bubble text";

			protected override string GetGoalString() => "[2231]Barcelona: Collect all blowers";

			protected override Resources GetRewardResources() => 500 * Resources.GoldUnit;

			public BarcelonaCollectibleBlower(Map owner) : base(owner, keyBuildingId: AppearsAfterKeyBuildingId)
			{ }
		}

		class BarcelonaCollectibleBrushes : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 2;

			protected override string GetCharacterRootWidgetName() => "Level31-Picasso";

			protected override string GetFlyingItemRootWidgetName() => "Level31-PicassoFlying";

			public override string GetDialogMarkerName() => "BarcelonaBrushes";

			protected override string GetInitialString() => "[2244]Barcelona collectible after KB3 bubble text";

			protected override string GetGoalString() => "[2232]Barcelona: Collect all brushes";

			protected override Resources GetRewardResources() => 500 * Resources.GoldUnit;

			public BarcelonaCollectibleBrushes(Map owner) : base(owner, keyBuildingId: AppearsAfterKeyBuildingId)
			{ }
		}

		class BarcelonaCollectibleFlowers : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 4;

			protected override string GetCharacterRootWidgetName() => "Level51-Dancer";

			protected override string GetFlyingItemRootWidgetName() => "Level51-DancerFlying";

			public override string GetDialogMarkerName() => "BarcelonaFlowers";

			protected override string GetInitialString() => "[2243]Barcelona collectible after KB5 bubble text";

			protected override string GetGoalString() => "[2233]Barcelona: Collect all flowers";

			protected override Resources GetRewardResources() => 50 * Resources.GreenGemUnit;

			public BarcelonaCollectibleFlowers(Map owner) : base(owner, keyBuildingId: AppearsAfterKeyBuildingId)
			{ }
		}

		class BarcelonaCollectibleHats : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 10;

			protected override string GetCharacterRootWidgetName() => "Level111-BullFigther";

			protected override string GetFlyingItemRootWidgetName() => "Level111-BullFigtherFlying";

			public override string GetDialogMarkerName() => "BarcelonaHats";

			protected override string GetInitialString() => "[2238]Barcelona collectible after KB11 bubble text";

			protected override string GetGoalString() => "[2234]Barcelona: Collect all hats";

			protected override Resources GetRewardResources() => 1000 * Resources.GoldUnit;

			public BarcelonaCollectibleHats(Map owner) : base(owner, keyBuildingId: AppearsAfterKeyBuildingId)
			{ }
		}

		class BarcelonaCollectiblePaintTubes : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 8;
			
			protected override string GetCharacterRootWidgetName() => "Level91-Picasso";

			protected override string GetFlyingItemRootWidgetName() => "Level91-PicassoFlying";

			public override string GetDialogMarkerName() => "BarcelonaPaintTubes";

			protected override string GetInitialString() => "[2240]Barcelona collectible after KB9 bubble text";

			protected override string GetGoalString() => "[2235]Barcelona: Collect all paint tubes";

			protected override Resources GetRewardResources() => 40 * Resources.GreenGemUnit;

			public BarcelonaCollectiblePaintTubes(Map owner) : base(owner, keyBuildingId: AppearsAfterKeyBuildingId)
			{ }
		}

		class BarcelonaCollectiblePearls : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 9;
			
			protected override string GetCharacterRootWidgetName() => "Level101-Dancer";

			protected override string GetFlyingItemRootWidgetName() => "Level101-DancerFlying";

			public override string GetDialogMarkerName() => "BarcelonaPearls";

			protected override string GetInitialString() => "[2239]Barcelona collectible after KB10 bubble text";

			protected override string GetGoalString() => "[2236]Barcelona: Collect all pearls";

			protected override Resources GetRewardResources() => 2000_000 * Resources.ArtUnit;

			public BarcelonaCollectiblePearls(Map owner) : base(owner, keyBuildingId: AppearsAfterKeyBuildingId)
			{ }
		}

		class BarcelonaCollectibleTickets : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 5;

			protected override string GetCharacterRootWidgetName() => "Level61-FootballBoy";

			protected override string GetFlyingItemRootWidgetName() => "Level61-FootballBoyFlying";

			public override string GetDialogMarkerName() => "BarcelonaTickets";

			protected override string GetInitialString() => "[2242]Barcelona collectible after KB6 bubble text";

			protected override string GetGoalString() => "[2237]Barcelona: Collect all tickets";

			protected override Resources GetRewardResources() => 500 * Resources.GoldUnit;

			public BarcelonaCollectibleTickets(Map owner) : base(owner, keyBuildingId: AppearsAfterKeyBuildingId) { }
		}

		/// <summary>
		/// CreateGenericEvents registers this city's four offers through AddOffer.
		/// </summary>
		public class Events : CityEvents
		{
			protected override void CreateGenericEvents()
			{
				// Each call pairs a number with a widget name carrying the same number (6 with
				// Level6-Offer, 37 with Level37-Offer, and so on), followed by two Resources
				// values.
				AddOffer(6, "Level6-Offer",
					new Resources(0, 0, 1500000, 2000000),
					1500000 * Resources.TechUnit
				);
				AddOffer(37, "Level37-Offer",
					new Resources(20, 0, 0, 1000000),
					400 * Resources.GoldUnit
				);
				AddOffer(66, "Level66-Offer",
					new Resources(20, 2000000, 0, 0),
					600 * Resources.GoldUnit
				);
				AddOffer(106, "Level106-Offer",
					new Resources(10, 1000000, 0, 0),
					1000000 * Resources.ArtUnit
				);
			}
		}

		/// <summary>
		/// Only startPoint is changed: it is placed at (9, 0) with tangent angle 23 and weight 1.5.
		/// endPoint keeps whatever values it had on entry.
		/// </summary>
		protected override void SetupArrivalSplinePoints(SplinePoint startPoint, SplinePoint endPoint)
		{
			startPoint.Position = new Vector2(9, 0);
			startPoint.TangentAngle = 23;
			startPoint.TangentWeight = 1.5f;
		}

		/// <summary>
		/// The new objects are not stored, so their constructors' side effects are all that remain.
		/// After the level-0 ball, the order follows key building ids 0, 1, 2, 4, 5, 6, 8, 9, 10.
		/// </summary>
		protected override void CreateCollectibles()
		{
			new BarcelonaCollectibleBall(this);
			new BarcelonaCollectibleBlower(this);
			new BarcelonaCollectibleBanderillas(this);
			new BarcelonaCollectibleBrushes(this);
			new BarcelonaCollectibleFlowers(this);
			new BarcelonaCollectibleTickets(this);
			new BarcelonaCollectibleBlanckets(this);
			new BarcelonaCollectiblePaintTubes(this);
			new BarcelonaCollectiblePearls(this);
			new BarcelonaCollectibleHats(this);
		}
		
		/// <summary>
		/// Delegates to Toolbox.PlayRandomVOFromFolder with the Barselona/Welcome folder and
		/// returns the Sound it gives.
		/// </summary>
		protected override Sound PlayGreetings() => Toolbox.PlayRandomVOFromFolder("Barselona/Welcome");
	}
}
