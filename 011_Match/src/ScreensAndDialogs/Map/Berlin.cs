/*
 * Configures the Berlin city map: Events registers offers and spots keyed by level,
 * CreateCollectibles builds ten collectibles, and SetupArrivalSplinePoints moves the start of the
 * arrival spline. CollectibleSlippers is the only ExtendedCollectible, and it may queue a
 * character introduction that is remembered in a static flag. The other nine are
 * AfterBuildingCollectible subclasses, and each one pairs a key building id with a fixed reward.
 * Each metadata lookup uses the class name as its string key.
 */
using System.Collections.Generic;
using Lime;

namespace Match.ScreensAndDialogs.Map;

public class Berlin : Map
{
	public class Events : CityEvents
	{
		/// <summary>
		/// Offers and spots alternate by level (6, 48, 73, 92, 103); an AddSpot call also names a
		/// cutscene path under its spot name and takes one Resources value, and one call here uses
		/// the five-argument constructor.
		/// </summary>
		protected override void CreateGenericEvents()
		{
			AddOffer(6, "Level6-Offer", 1500000 * Resources.TechUnit, 1000000 * Resources.ArtUnit);
			AddSpot(48, "Level48-Spot", "Level48-Spot/CutScene", new Resources(0, 500000, 0, 0, 500));
			AddOffer(73, "Level73-Offer", 1500000 * Resources.ScienceUnit, 1000000 * Resources.TechUnit);
			AddSpot(92, "Level92-Spot", "Level92-Spot/CutScene", new Resources(7, 0, 1000000, 0));
			AddOffer(103, "Level103-Offer", new Resources(15, 0, 1500000, 0), 550 * Resources.GoldUnit);
		}
	}

	private class CollectibleSlippers : ExtendedCollectible
	{
		/// <summary>
		/// Static, so the value survives into later Berlin map instances for as long as the process
		/// runs.
		/// </summary>
		private static bool characterIntroduced;

		protected override Resources GetRewardResources() => 10 * Resources.GreenGemUnit;

		/// <summary>
		/// The constructor queues IntroduceTask only when status is still Locked after the base has
		/// received the level-data-or-introduced flag.
		/// </summary>
		public CollectibleSlippers(Map owner) : base(owner, owner.cityData.Levels.Count > 0 || characterIntroduced, metadata: GetCollectibleMetadataConfigs(owner.City)["CollectibleSlippers"])
		{
			if (status == Status.Locked) {
				m.Root.Tasks.Add(IntroduceTask);
			}
		}

		/// <summary>
		/// The loop yields 1f between checks until m.IsTopDialog() is true and no camera target
		/// widget is set. If the task ends early on m.closing, the static flag stays false and a
		/// later map instance will queue it again.
		/// </summary>
		private IEnumerator<object> IntroduceTask()
		{
			do {
				yield return 1f;
			} while (!m.IsTopDialog() || m.Camera.CameraTargetWidget != null);

			if (m.closing) {
				yield break;
			}

			characterIntroduced = true;
			IntroduceCharacter();
		}
	}

	private class CollectibleEarplugs : AfterBuildingCollectible
	{
		/// <summary>
		/// The base receives this key building id; the ids used in this file are 0, 1, 2, 4, 5, 7,
		/// 8, 9 and 10.
		/// </summary>
		private const int AppearsAfterKeyBuildingId = 0;

		protected override Resources GetRewardResources() => 500 * Resources.GoldUnit;

		/// <summary>
		/// The string key must stay in step with the class name, because the lookup uses it exactly
		/// as written.
		/// </summary>
		public CollectibleEarplugs(Map owner) : base(owner, AppearsAfterKeyBuildingId, metadata: GetCollectibleMetadataConfigs(owner.City)["CollectibleEarplugs"])
		{
		}
	}

	private class CollectibleShoulderStraps : AfterBuildingCollectible
	{
		private const int AppearsAfterKeyBuildingId = 1;

		protected override Resources GetRewardResources() => 15 * Resources.GreenGemUnit;

		public CollectibleShoulderStraps(Map owner) : base(owner, AppearsAfterKeyBuildingId, metadata: GetCollectibleMetadataConfigs(owner.City)["CollectibleShoulderStraps"])
		{
		}
	}

	private class CollectiblePrograms : AfterBuildingCollectible
	{
		private const int AppearsAfterKeyBuildingId = 2;

		protected override Resources GetRewardResources() => 1000 * Resources.GoldUnit;

		public CollectiblePrograms(Map owner) : base(owner, AppearsAfterKeyBuildingId, metadata: GetCollectibleMetadataConfigs(owner.City)["CollectiblePrograms"])
		{
		}
	}

	private class CollectibleGloves : AfterBuildingCollectible
	{
		private const int AppearsAfterKeyBuildingId = 4;

		protected override Resources GetRewardResources() => 600 * Resources.GoldUnit;

		public CollectibleGloves(Map owner) : base(owner, AppearsAfterKeyBuildingId, metadata: GetCollectibleMetadataConfigs(owner.City)["CollectibleGloves"])
		{
		}
	}

	private class CollectibleTies : AfterBuildingCollectible
	{
		private const int AppearsAfterKeyBuildingId = 5;

		protected override Resources GetRewardResources() => 40 * Resources.GreenGemUnit;

		public CollectibleTies(Map owner) : base(owner, AppearsAfterKeyBuildingId, metadata: GetCollectibleMetadataConfigs(owner.City)["CollectibleTies"])
		{
		}
	}

	private class CollectibleGoggles : AfterBuildingCollectible
	{
		private const int AppearsAfterKeyBuildingId = 7;

		protected override Resources GetRewardResources() => 1000000 * Resources.ArtUnit;

		public CollectibleGoggles(Map owner) : base(owner, AppearsAfterKeyBuildingId, metadata: GetCollectibleMetadataConfigs(owner.City)["CollectibleGoggles"])
		{
		}
	}

	private class CollectibleBooklets : AfterBuildingCollectible
	{
		private const int AppearsAfterKeyBuildingId = 8;

		protected override Resources GetRewardResources() => 5 * Resources.GreenGemUnit;

		public CollectibleBooklets(Map owner) : base(owner, AppearsAfterKeyBuildingId, metadata: GetCollectibleMetadataConfigs(owner.City)["CollectibleBooklets"])
		{
		}
	}

	private class CollectibleGauzeMasks : AfterBuildingCollectible
	{
		private const int AppearsAfterKeyBuildingId = 9;

		protected override Resources GetRewardResources() => 1000 * Resources.GoldUnit;

		public CollectibleGauzeMasks(Map owner) : base(owner, AppearsAfterKeyBuildingId, metadata: GetCollectibleMetadataConfigs(owner.City)["CollectibleGauzeMasks"])
		{
		}
	}

	private class CollectiblePlasticShields : AfterBuildingCollectible
	{
		private const int AppearsAfterKeyBuildingId = 10;

		protected override Resources GetRewardResources() => 15 * Resources.GreenGemUnit;

		public CollectiblePlasticShields(Map owner) : base(owner, AppearsAfterKeyBuildingId, metadata: GetCollectibleMetadataConfigs(owner.City)["CollectiblePlasticShields"])
		{
		}
	}

	protected override void SetupArrivalSplinePoints(SplinePoint startPoint, SplinePoint endPoint)
	{
		// Only the start point is changed; its angle and weight are the same as New Orleans uses.
		startPoint.Position = new Vector2(1, 0);
		startPoint.TangentAngle = 85.10675f;
		startPoint.TangentWeight = 0.726415f;
	}

	protected override void CreateCollectibles()
	{
		// The created objects are not kept in a variable here, so any tracking happens inside each
		// constructor through the map passed in.
		new CollectibleSlippers(this);
		new CollectibleEarplugs(this);
		new CollectibleShoulderStraps(this);
		new CollectiblePrograms(this);
		new CollectibleGloves(this);
		new CollectibleTies(this);
		new CollectibleGoggles(this);
		new CollectibleBooklets(this);
		new CollectibleGauzeMasks(this);
		new CollectiblePlasticShields(this);
	}
}
