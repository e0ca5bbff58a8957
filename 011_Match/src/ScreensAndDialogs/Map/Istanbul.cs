/*
 * Sets up the Istanbul city map: where the arrival spline starts, the ten collectibles it creates,
 * and the offers and spots its events add. CreateCollectibles builds each collectible with this
 * map as owner. The first collectible gets a flag that is true once the city has any level entries
 * or its character has been introduced. The other nine each get a key-building id. Every
 * collectible looks up its metadata in the city's collectible configs by a string key. Rewards are
 * fixed resource strings, parsed on each request.
 */
using System.Collections.Generic;
using Lime;
using TravelMatch.Types.Configs;

namespace Match.ScreensAndDialogs.Map
{
	public class Istanbul : Map
	{
		/// <summary>
		/// Only the start point is moved, to (3.5, 2), and its tangent angle and weight are set to
		/// zero. The end point keeps its position and only gets a zero tangent angle.
		/// </summary>
		protected override void SetupArrivalSplinePoints(SplinePoint startPoint, SplinePoint endPoint)
		{
			startPoint.Position = new Vector2(3.5f, 2);
			startPoint.TangentAngle = 0;
			startPoint.TangentWeight = 0;
			endPoint.TangentAngle = 0;
		}

		/// <summary>
		/// The new objects are not stored here. They take effect only through what their
		/// constructors do with the owner passed in.
		/// </summary>
		protected override void CreateCollectibles()
		{
			new IstanbulPiecesOfMeat(this);
			new IstanbulSetsOfMakeup(this);
			new IstanbulBooks(this);
			new IstanbulChocolates(this);
			new IstanbulKnives(this);
			new IstanbulCylinders(this);
			new IstanbulTinSoldiers(this);
			new IstanbulRhinestones(this);
			new IstanbulWatch(this);
			new IstanbulInterestingTales(this);
		}

		class IstanbulPiecesOfMeat : ExtendedCollectible
		{
			/// <summary>
			/// This is static, so it is shared by every instance and outlives this map. Once it is
			/// set, later constructions pass true even when the city has no level entries.
			/// </summary>
			static bool characterIntroduced;

			protected override Resources GetRewardResources()
			{
				return Resources.Parse("50GG");
			}

			/// <summary>
			/// The flag is false only when Levels is empty and no earlier intro has run. The
			/// metadata key is a string literal that matches the class name, but the two are not
			/// linked by code.
			/// </summary>
			public IstanbulPiecesOfMeat(Map owner) : base(owner, owner.cityData.Levels.Count > 0 || characterIntroduced, 0, null, null, GetCollectibleMetadataConfigs(owner.City)["IstanbulPiecesOfMeat"])
			{
				// The intro task is added to the map root only if status, read after the base
				// constructor has run, is NeedToIntroduceCharacter.
				if (status == CollectibleStatus.NeedToIntroduceCharacter) {
					m.Root.Tasks.Add(IntroduceTask);
				}
			}

			IEnumerator<object> IntroduceTask()
			{
				// Yielding 1f re-tests the condition after that delay rather than every frame. The
				// loop waits until m.IsTopDialog() is true and the camera has no target widget, so
				// the intro does not start over another dialog or a camera target.
				do {
					yield return 1f;
				} while (!m.IsTopDialog() || m.Camera.CameraTargetWidget != null);
				// If m.closing is set by the time the wait ends, the intro is skipped and the
				// static flag stays false. A later construction can then schedule the intro again.
				if (!m.closing) {
					characterIntroduced = true;
					IntroduceCharacter();
				}
			}
		}

		class IstanbulSetsOfMakeup : AfterBuildingCollectible
		{
			/// <summary>
			/// This id is passed to the base as the key building the collectible waits on. Across
			/// this map the ids are 0, 1, 2, 4, 5, 6, 8, 9 and 10.
			/// </summary>
			const int AppearsAfterKeyBuildingId = 0;

			/// <summary>
			/// The reward is parsed again from the same fixed string on every call; nothing is
			/// cached.
			/// </summary>
			protected override Resources GetRewardResources()
			{
				return Resources.Parse("45GG");
			}

			public IstanbulSetsOfMakeup(Map owner) : base(owner, AppearsAfterKeyBuildingId, null, null, GetCollectibleMetadataConfigs(owner.City)["IstanbulSetsOfMakeup"])
			{
			}
		}

		class IstanbulBooks : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 1;

			protected override Resources GetRewardResources()
			{
				return Resources.Parse("3000000D");
			}

			public IstanbulBooks(Map owner) : base(owner, AppearsAfterKeyBuildingId, null, null, GetCollectibleMetadataConfigs(owner.City)["IstanbulBooks"])
			{
			}
		}

		class IstanbulChocolates : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 2;

			protected override Resources GetRewardResources()
			{
				return Resources.Parse("3000000H");
			}

			public IstanbulChocolates(Map owner) : base(owner, AppearsAfterKeyBuildingId, null, null, GetCollectibleMetadataConfigs(owner.City)["IstanbulChocolates"])
			{
			}
		}

		class IstanbulKnives : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 4;

			protected override Resources GetRewardResources()
			{
				return Resources.Parse("45GG");
			}

			public IstanbulKnives(Map owner) : base(owner, AppearsAfterKeyBuildingId, null, null, GetCollectibleMetadataConfigs(owner.City)["IstanbulKnives"])
			{
			}
		}

		class IstanbulCylinders : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 5;

			protected override Resources GetRewardResources()
			{
				return Resources.Parse("50GG");
			}

			public IstanbulCylinders(Map owner) : base(owner, AppearsAfterKeyBuildingId, null, null, GetCollectibleMetadataConfigs(owner.City)["IstanbulCylinders"])
			{
			}
		}

		class IstanbulTinSoldiers : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 6;

			protected override Resources GetRewardResources()
			{
				return Resources.Parse("3000000B");
			}

			public IstanbulTinSoldiers(Map owner) : base(owner, AppearsAfterKeyBuildingId, null, null, GetCollectibleMetadataConfigs(owner.City)["IstanbulTinSoldiers"])
			{
			}
		}

		class IstanbulRhinestones : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 8;

			protected override Resources GetRewardResources()
			{
				return Resources.Parse("60GG");
			}

			public IstanbulRhinestones(Map owner) : base(owner, AppearsAfterKeyBuildingId, null, null, GetCollectibleMetadataConfigs(owner.City)["IstanbulRhinestones"])
			{
			}
		}

		class IstanbulWatch : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 9;

			protected override Resources GetRewardResources()
			{
				return Resources.Parse("3000000D");
			}

			public IstanbulWatch(Map owner) : base(owner, AppearsAfterKeyBuildingId, null, null, GetCollectibleMetadataConfigs(owner.City)["IstanbulWatch"])
			{
			}
		}

		class IstanbulInterestingTales : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 10;

			protected override Resources GetRewardResources()
			{
				return Resources.Parse("50GG");
			}

			public IstanbulInterestingTales(Map owner) : base(owner, AppearsAfterKeyBuildingId, null, null, GetCollectibleMetadataConfigs(owner.City)["IstanbulInterestingTales"])
			{
			}
		}

		public class Events : CityEvents
		{
			protected override void CreateGenericEvents()
			{
				// The first argument matches the number in each name string, for example 105 with
				// Level105-Offer. The reward and price arguments are passed as unparsed resource
				// strings.
				AddOffer(9, "Level09-Offer", "1200000H", "200C");
				AddOffer(105, "Level105-Offer", "2500000H,1000000D", "350C");
				// Spot names pair with a cut-scene path under the same name, for example
				// Level46-Spot and Level46-Spot/CutScene.
				AddSpot(46, "Level46-Spot", "Level46-Spot/CutScene", "1650000H,15GG");
				AddSpot(84, "Level84-Spot", "Level84-Spot/CutScene", "2500000H,25GG");
			}
		}
	}
}
