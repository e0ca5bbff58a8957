/*
 * Configures the Barcelona city map: Events registers four level-keyed offers, CreateCollectibles
 * builds ten collectibles, and the other overrides pick the greeting voice-over folder and move
 * the start of the arrival spline. One collectible derives from ExtendedCollectible and can queue
 * a one-time character introduction. The other nine derive from AfterBuildingCollectible, and each
 * passes its key building id and a fixed reward. Every collectible looks up its metadata with a
 * string equal to its class name, from GetCollectibleMetadataConfigs(owner.City).
 */
using System.Collections.Generic;
using Lime;

namespace Match.ScreensAndDialogs.Map;

public class Barcelona : Map
{
	public class Events : CityEvents
	{
		/// <summary>
		/// Each call passes a level number (6, 37, 66, 106), a name string and two Resources
		/// values, built either with the Resources constructor or as a count times a unit.
		/// </summary>
		protected override void CreateGenericEvents()
		{
			AddOffer(6, "Level6-Offer", new Resources(0, 0, 1500000, 2000000), 1500000 * Resources.TechUnit);
			AddOffer(37, "Level37-Offer", new Resources(20, 0, 0, 1000000), 400 * Resources.GoldUnit);
			AddOffer(66, "Level66-Offer", new Resources(20, 2000000, 0, 0), 600 * Resources.GoldUnit);
			AddOffer(106, "Level106-Offer", new Resources(10, 1000000, 0, 0), 1000000 * Resources.ArtUnit);
		}
	}

	private class BarcelonaCollectibleBall : ExtendedCollectible
	{
		/// <summary>
		/// Static, so it is shared by every instance in the process: after one introduction, later
		/// Barcelona maps pass true to the base even when cityData.Levels is empty.
		/// </summary>
		private static bool characterIntroduced;

		protected override Resources GetRewardResources() => 30 * Resources.GreenGemUnit;

		/// <summary>
		/// The second base argument is true once the city has any level data or the introduction
		/// has already run, and the introduction task is queued only if status is still Locked
		/// after the base constructor.
		/// </summary>
		public BarcelonaCollectibleBall(Map owner) : base(owner, owner.cityData.Levels.Count > 0 || characterIntroduced, metadata: GetCollectibleMetadataConfigs(owner.City)["BarcelonaCollectibleBall"])
		{
			if (status == Status.Locked) {
				m.Root.Tasks.Add(IntroduceTask);
			}
		}

		/// <summary>
		/// The do-while yields 1f before its first check, then keeps waiting while m.IsTopDialog()
		/// is false or m.Camera still has a CameraTargetWidget. If m.closing is set by then, it
		/// ends without setting the flag, so a later instance queues the introduction again.
		/// </summary>
		private IEnumerator<object> IntroduceTask()
		{
			do {
				yield return 1f;
			} while (!m.IsTopDialog() || m.Camera.CameraTargetWidget != null);

			if (m.closing) {
				yield break;
			}

			// The flag is set before IntroduceCharacter so that any collectible built afterwards
			// already sees it.
			characterIntroduced = true;
			IntroduceCharacter();
		}
	}

	private class BarcelonaCollectibleBlower : AfterBuildingCollectible
	{
		/// <summary>
		/// This id goes to the base; across this file the ids used are 0, 1, 2, 4, 5, 6, 8, 9 and
		/// 10, with none on 3 or 7.
		/// </summary>
		private const int AppearsAfterKeyBuildingId = 0;

		protected override Resources GetRewardResources() => 500 * Resources.GoldUnit;

		public BarcelonaCollectibleBlower(Map owner) : base(owner, AppearsAfterKeyBuildingId, metadata: GetCollectibleMetadataConfigs(owner.City)["BarcelonaCollectibleBlower"])
		{
		}
	}

	private class BarcelonaCollectibleBrushes : AfterBuildingCollectible
	{
		private const int AppearsAfterKeyBuildingId = 2;

		protected override Resources GetRewardResources() => 500 * Resources.GoldUnit;

		public BarcelonaCollectibleBrushes(Map owner) : base(owner, AppearsAfterKeyBuildingId, metadata: GetCollectibleMetadataConfigs(owner.City)["BarcelonaCollectibleBrushes"])
		{
		}
	}

	private class BarcelonaCollectibleBanderillas : AfterBuildingCollectible
	{
		private const int AppearsAfterKeyBuildingId = 1;

		protected override Resources GetRewardResources() => 500000 * Resources.ArtUnit;

		public BarcelonaCollectibleBanderillas(Map owner) : base(owner, AppearsAfterKeyBuildingId, metadata: GetCollectibleMetadataConfigs(owner.City)["BarcelonaCollectibleBanderillas"])
		{
		}
	}

	private class BarcelonaCollectibleFlowers : AfterBuildingCollectible
	{
		private const int AppearsAfterKeyBuildingId = 4;

		protected override Resources GetRewardResources() => 50 * Resources.GreenGemUnit;

		public BarcelonaCollectibleFlowers(Map owner) : base(owner, AppearsAfterKeyBuildingId, metadata: GetCollectibleMetadataConfigs(owner.City)["BarcelonaCollectibleFlowers"])
		{
		}
	}

	private class BarcelonaCollectibleTickets : AfterBuildingCollectible
	{
		private const int AppearsAfterKeyBuildingId = 5;

		protected override Resources GetRewardResources() => 500 * Resources.GoldUnit;

		public BarcelonaCollectibleTickets(Map owner) : base(owner, AppearsAfterKeyBuildingId, metadata: GetCollectibleMetadataConfigs(owner.City)["BarcelonaCollectibleTickets"])
		{
		}
	}

	private class BarcelonaCollectibleBlanckets : AfterBuildingCollectible
	{
		private const int AppearsAfterKeyBuildingId = 6;

		protected override Resources GetRewardResources() => 1000000 * Resources.ArtUnit;

		public BarcelonaCollectibleBlanckets(Map owner) : base(owner, AppearsAfterKeyBuildingId, metadata: GetCollectibleMetadataConfigs(owner.City)["BarcelonaCollectibleBlanckets"])
		{
		}
	}

	private class BarcelonaCollectiblePaintTubes : AfterBuildingCollectible
	{
		private const int AppearsAfterKeyBuildingId = 8;

		protected override Resources GetRewardResources() => 40 * Resources.GreenGemUnit;

		public BarcelonaCollectiblePaintTubes(Map owner) : base(owner, AppearsAfterKeyBuildingId, metadata: GetCollectibleMetadataConfigs(owner.City)["BarcelonaCollectiblePaintTubes"])
		{
		}
	}

	private class BarcelonaCollectiblePearls : AfterBuildingCollectible
	{
		private const int AppearsAfterKeyBuildingId = 9;

		protected override Resources GetRewardResources() => 2000000 * Resources.ArtUnit;

		public BarcelonaCollectiblePearls(Map owner) : base(owner, AppearsAfterKeyBuildingId, metadata: GetCollectibleMetadataConfigs(owner.City)["BarcelonaCollectiblePearls"])
		{
		}
	}

	private class BarcelonaCollectibleHats : AfterBuildingCollectible
	{
		private const int AppearsAfterKeyBuildingId = 10;

		protected override Resources GetRewardResources() => 1000 * Resources.GoldUnit;

		public BarcelonaCollectibleHats(Map owner) : base(owner, AppearsAfterKeyBuildingId, metadata: GetCollectibleMetadataConfigs(owner.City)["BarcelonaCollectibleHats"])
		{
		}
	}

	protected override Sound PlayGreetings() => Toolbox.PlayRandomVOFromFolder("Barselona/Welcome");

	protected override void SetupArrivalSplinePoints(SplinePoint startPoint, SplinePoint endPoint)
	{
		// Only the start point is changed; endPoint keeps whatever the caller passed in.
		startPoint.Position = new Vector2(9, 0);
		startPoint.TangentAngle = 23;
		startPoint.TangentWeight = 1.5f;
	}

	protected override void CreateCollectibles()
	{
		// The objects are not stored in any variable here; each receives this map through its
		// constructor, and any registration happens there.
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
}
