/*
 * Configures the New Orleans city map: Events registers four offers and two spots keyed by level,
 * CreateCollectibles builds ten collectibles, and two overrides set the arrival animation name and
 * the start of the arrival spline. CollectibleValves derives from ExtendedCollectible and may
 * queue a one-time character introduction, which a static flag records across instances. The other
 * nine derive from AfterBuildingCollectible, and each fixes a key building id and a reward.
 * Metadata is looked up by a string equal to each class name.
 */
using System.Collections.Generic;
using Lime;

namespace Match.ScreensAndDialogs.Map;

public class NewOrleans : Map
{
	public class Events : CityEvents
	{
		/// <summary>
		/// The calls are grouped by kind, not by level: offers at 16, 46, 81 and 112 come first,
		/// then spots at 32 and 56, each spot with its own cutscene path.
		/// </summary>
		protected override void CreateGenericEvents()
		{
			AddOffer(16, "Level16-Offer", 1000000 * Resources.ArtUnit, new Resources(5, 0, 100000, 0));
			AddOffer(46, "Level46-Offer", new Resources(0, 500000, 1500000, 0), 250 * Resources.GoldUnit);
			AddOffer(81, "Level81-Offer", new Resources(0, 1000000, 1000000, 1000000), 600 * Resources.GoldUnit);
			AddOffer(112, "Level112-Offer", new Resources(0, 1500000, 0, 1500000), 350 * Resources.GoldUnit);
			AddSpot(32, "Level32-Spot", "Level32-Spot/CutScene", new Resources(0, 1000000, 1000000, 0));
			AddSpot(56, "Level56-Spot", "Level56-Spot/CutScene", new Resources(0, 1000000, 300000, 0));
		}
	}

	private class CollectibleBeads : AfterBuildingCollectible
	{
		/// <summary>
		/// The ids in this file are 0, 1, 2, 4, 6, 7, 8, 9 and 10, none on 3 or 5; the classes are
		/// declared in a different order from the one CreateCollectibles uses.
		/// </summary>
		private const int AppearsAfterKeyBuildingId = 0;

		protected override Resources GetRewardResources() => 40 * Resources.GreenGemUnit;

		public CollectibleBeads(Map owner) : base(owner, AppearsAfterKeyBuildingId, metadata: GetCollectibleMetadataConfigs(owner.City)["CollectibleBeads"])
		{
		}
	}

	private class CollectibleGentlemanButtons : AfterBuildingCollectible
	{
		private const int AppearsAfterKeyBuildingId = 2;

		protected override Resources GetRewardResources() => 500000 * Resources.ArtUnit;

		public CollectibleGentlemanButtons(Map owner) : base(owner, AppearsAfterKeyBuildingId, metadata: GetCollectibleMetadataConfigs(owner.City)["CollectibleGentlemanButtons"])
		{
		}
	}

	private class CollectibleChainForHours : AfterBuildingCollectible
	{
		private const int AppearsAfterKeyBuildingId = 6;

		protected override Resources GetRewardResources() => 1000 * Resources.GoldUnit;

		public CollectibleChainForHours(Map owner) : base(owner, AppearsAfterKeyBuildingId, metadata: GetCollectibleMetadataConfigs(owner.City)["CollectibleChainForHours"])
		{
		}
	}

	private class CollectibleClothBags : AfterBuildingCollectible
	{
		private const int AppearsAfterKeyBuildingId = 7;

		protected override Resources GetRewardResources() => 50 * Resources.GreenGemUnit;

		public CollectibleClothBags(Map owner) : base(owner, AppearsAfterKeyBuildingId, metadata: GetCollectibleMetadataConfigs(owner.City)["CollectibleClothBags"])
		{
		}
	}

	private class CollectibleLongPins : AfterBuildingCollectible
	{
		private const int AppearsAfterKeyBuildingId = 9;

		protected override Resources GetRewardResources() => 1000 * Resources.GoldUnit;

		public CollectibleLongPins(Map owner) : base(owner, AppearsAfterKeyBuildingId, metadata: GetCollectibleMetadataConfigs(owner.City)["CollectibleLongPins"])
		{
		}
	}

	private class CollectibleMusicSheets : AfterBuildingCollectible
	{
		private const int AppearsAfterKeyBuildingId = 4;

		protected override Resources GetRewardResources() => 500000 * Resources.ArtUnit;

		public CollectibleMusicSheets(Map owner) : base(owner, AppearsAfterKeyBuildingId, metadata: GetCollectibleMetadataConfigs(owner.City)["CollectibleMusicSheets"])
		{
		}
	}

	private class CollectibleNails : AfterBuildingCollectible
	{
		private const int AppearsAfterKeyBuildingId = 1;

		protected override Resources GetRewardResources() => 1000 * Resources.GoldUnit;

		public CollectibleNails(Map owner) : base(owner, AppearsAfterKeyBuildingId, metadata: GetCollectibleMetadataConfigs(owner.City)["CollectibleNails"])
		{
		}
	}

	private class CollectibleSaxPlayerCoins : AfterBuildingCollectible
	{
		private const int AppearsAfterKeyBuildingId = 8;

		protected override Resources GetRewardResources() => 1000000 * Resources.ScienceUnit;

		public CollectibleSaxPlayerCoins(Map owner) : base(owner, AppearsAfterKeyBuildingId, metadata: GetCollectibleMetadataConfigs(owner.City)["CollectibleSaxPlayerCoins"])
		{
		}
	}

	private class CollectibleValves : ExtendedCollectible
	{
		/// <summary>
		/// Static, so once the introduction runs, every later CollectibleValves gets true for the
		/// second base argument, even if cityData.Levels is empty.
		/// </summary>
		private static bool characterIntroduced;

		protected override Resources GetRewardResources() => 5 * Resources.GreenGemUnit;

		/// <summary>
		/// IntroduceTask is queued only if the base constructor leaves status Locked.
		/// </summary>
		public CollectibleValves(Map owner) : base(owner, owner.cityData.Levels.Count > 0 || characterIntroduced, metadata: GetCollectibleMetadataConfigs(owner.City)["CollectibleValves"])
		{
			if (status == Status.Locked) {
				m.Root.Tasks.Add(IntroduceTask);
			}
		}

		/// <summary>
		/// Yields 1f at least once, then waits while m.IsTopDialog() is false or a camera target
		/// widget is set. An early exit on m.closing leaves the flag unset, so the introduction is
		/// retried later; the flag is set before IntroduceCharacter so that instances built
		/// afterwards see it.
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

	private class CollectibleVampirePackets : AfterBuildingCollectible
	{
		private const int AppearsAfterKeyBuildingId = 10;

		protected override Resources GetRewardResources() => 20 * Resources.GreenGemUnit;

		public CollectibleVampirePackets(Map owner) : base(owner, AppearsAfterKeyBuildingId, metadata: GetCollectibleMetadataConfigs(owner.City)["CollectibleVampirePackets"])
		{
		}
	}

	/// <summary>
	/// Overrides the arrival animation name with "ShipAni", which only this city does among these
	/// three.
	/// </summary>
	public override string ArrivalAnimationName => "ShipAni";

	protected override void SetupArrivalSplinePoints(SplinePoint startPoint, SplinePoint endPoint)
	{
		// Only the start point moves, and unlike the other two cities its Y is nonzero (0.2);
		// endPoint is left as received.
		startPoint.Position = new Vector2(4.5f, 0.2f);
		startPoint.TangentAngle = 85.10675f;
		startPoint.TangentWeight = 0.726415f;
	}

	protected override void CreateCollectibles()
	{
		// CollectibleValves is created first, and no instance is kept here; each constructor
		// receives this map and does any registration itself.
		new CollectibleValves(this);
		new CollectibleBeads(this);
		new CollectibleNails(this);
		new CollectibleGentlemanButtons(this);
		new CollectibleMusicSheets(this);
		new CollectibleChainForHours(this);
		new CollectibleClothBags(this);
		new CollectibleSaxPlayerCoins(this);
		new CollectibleLongPins(this);
		new CollectibleVampirePackets(this);
	}
}
