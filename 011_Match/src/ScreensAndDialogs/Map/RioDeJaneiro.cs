/*
 * Sets up the RioDeJaneiro map: where the arrival spline starts, which map skin is used, the ten
 * collectibles created for the city, and a set of city events. CreateCollectibles constructs one
 * object of each nested collectible class with this map as owner and does not store the results.
 * Each collectible reads its metadata from Map.GetCollectibleMetadataConfigs(owner.City), using
 * its own class name as the key, so those keys must match the names used here. The first
 * collectible may add a task that waits on the map before introducing its character. The others
 * take a key building index.
 */
using System.Collections.Generic;
using Lime;
using TravelMatch;
using TravelMatch.Types.Configs;
using Yuzu;

namespace Match.ScreensAndDialogs.Map
{
	public class RioDeJaneiro : Map
	{
		public RioDeJaneiro()
		{
		}

		/// <summary>
		/// Only the start point gets a position, tangent angle and tangent weight; endPoint keeps
		/// whatever values the caller passed in.
		/// </summary>
		protected override void SetupArrivalSplinePoints(SplinePoint startPoint, SplinePoint endPoint)
		{
			startPoint.Position = new Vector2(3.3f, -0.4f);
			startPoint.TangentAngle = 85.10675f;
			startPoint.TangentWeight = 0.726415f;
		}

		/// <summary>
		/// Each constructor receives this map as owner, and the objects run in the order of the
		/// calls below; none of them is kept in a field or returned here.
		/// </summary>
		protected override void CreateCollectibles()
		{
			new RioPlasticBottles(this);
			new RioCooperCoins(this);
			new RioFeathers(this);
			new RioSmallDrums(this);
			new RioGuitars(this);
			new RioDrumSticks(this);
			new RioDivingItems(this);
			new RioSoccerBoots(this);
			new RioFlippers(this);
			new RioSoccerBalls(this);
		}

		/// <summary>
		/// The Carnival skin folder is used only when Toolbox reports that skin as enabled; in
		/// every other case the base Map skin logic runs instead.
		/// </summary>
		protected override void ApplyMapSkin()
		{
			if (Toolbox.IsSkinEnabled(TravelMatch.Types.Skins.Carnival))
				this.SetupMapSkin("Shell/Skins/CarnivalSkin");
			else
				base.ApplyMapSkin();
		}

		/// <summary>
		/// The new modifier hides the Events member inherited from Map with this city-specific
		/// CityEvents subclass.
		/// </summary>
		public new class Events : CityEvents
		{
			/// <summary>
			/// In each call the leading integer equals the level number inside its name string: 2,
			/// 51 and 112 for the offers, 34 for the spot. The remaining strings are passed through
			/// unparsed.
			/// </summary>
			protected override void CreateGenericEvents()
			{
				AddOffer(2, "Level2-Offer", "1 500 000H", "300C");
				AddOffer(51, "Level51-Offer", "2 000 000D, 25GG", "400C");
				AddOffer(112, "Level112-Offer", "3 000 000B, 15GG", "400C");

                AddSpot(34, "Level34-Spot", "Level34-Spot/CutScene", "3 000 000H");
            }
		}

		/// <summary>
		/// First collectible of the city; unlike the others it has no key building index and can
		/// introduce its character through a task.
		/// </summary>
		class RioPlasticBottles : ExtendedCollectible
		{
			protected override Resources GetRewardResources()
			{
				return Resources.Parse("40GG");
			}

			/// <summary>
			/// The flag is true when the city already has level data or when an earlier
			/// introduction set the static flag in this process. For example, a city with zero
			/// levels and no prior introduction passes false.
			/// </summary>
			public RioPlasticBottles(Map owner) : base(owner, owner.cityData.Levels.Count > 0 || characterIntroduced, 0, null, null, Map.GetCollectibleMetadataConfigs(owner.City)["RioPlasticBottles"])
			{
				// The base constructor sets status; only a Locked collectible schedules the
				// introduction, and every other status ends construction here.
				if (status != BasicCollectible.Status.Locked)
				{
					return;
				}

				m.Root.Tasks.Add(IntroduceTask);
			}

			/// <summary>
			/// The do-while yields 1f before its first check. It keeps yielding while
			/// m.IsTopDialog() is false or m.Camera.CameraTargetWidget is non-null, so both
			/// conditions must hold at the same check to leave the loop.
			/// </summary>
			IEnumerator<object> IntroduceTask()
			{
				do
				{
					yield return 1f;
				} while (!m.IsTopDialog() || m.Camera.CameraTargetWidget != null);
				// If m.closing is set, the introduction is skipped and the flag stays false, so a
				// later construction with no level data passes false again.
				if (!m.closing)
				{
					// Set before IntroduceCharacter so the static flag is already true for any
					// collectible built after this point.
					characterIntroduced = true;
					IntroduceCharacter();
				}
			}

			/// <summary>
			/// Static, so every RioPlasticBottles instance shares it for the life of the process;
			/// nothing in this class resets it.
			/// </summary>
			static bool characterIntroduced = false;
		}

		class RioCooperCoins : AfterBuildingCollectible
		{
			protected override Resources GetRewardResources()
			{
				return Resources.Parse("2 000 000D");
			}

			public RioCooperCoins(Map owner) : base(owner, AppearsAfterKeyBuildingId, null, null, Map.GetCollectibleMetadataConfigs(owner.City)["RioCooperCoins"])
			{
			}

			/// <summary>
			/// Key building indices in this file run 0, 1, 2, 4, 5, 6, 8, 9, 10 in creation order;
			/// no collectible here uses 3 or 7.
			/// </summary>
			const int AppearsAfterKeyBuildingId = 0;
		}

		class RioFeathers : AfterBuildingCollectible
		{
			protected override Resources GetRewardResources()
			{
				return Resources.Parse("3 000 000H");
			}

			public RioFeathers(Map owner) : base(owner, AppearsAfterKeyBuildingId, null, null, Map.GetCollectibleMetadataConfigs(owner.City)["RioFeathers"])
			{
			}

			const int AppearsAfterKeyBuildingId = 1;
		}

		class RioSmallDrums : AfterBuildingCollectible
		{
			protected override Resources GetRewardResources()
			{
				return Resources.Parse("50GG");
			}

			public RioSmallDrums(Map owner) : base(owner, AppearsAfterKeyBuildingId, null, null, Map.GetCollectibleMetadataConfigs(owner.City)["RioSmallDrums"])
			{
			}

			const int AppearsAfterKeyBuildingId = 2;
		}

		class RioGuitars : AfterBuildingCollectible
		{
			protected override Resources GetRewardResources()
			{
				return Resources.Parse("1 000C");
			}

			public RioGuitars(Map owner) : base(owner, AppearsAfterKeyBuildingId, null, null, Map.GetCollectibleMetadataConfigs(owner.City)["RioGuitars"])
			{
			}

			/// <summary>
			/// Follows index 2 directly in creation order; nothing in this file uses index 3.
			/// </summary>
			const int AppearsAfterKeyBuildingId = 4;
		}

		class RioDrumSticks : AfterBuildingCollectible
		{
			protected override Resources GetRewardResources()
			{
				return Resources.Parse("45GG");
			}

			public RioDrumSticks(Map owner) : base(owner, AppearsAfterKeyBuildingId, null, null, Map.GetCollectibleMetadataConfigs(owner.City)["RioDrumSticks"])
			{
			}

			const int AppearsAfterKeyBuildingId = 5;
		}

		class RioDivingItems : AfterBuildingCollectible
		{
			protected override Resources GetRewardResources()
			{
				return Resources.Parse("1 000 000D");
			}

			public RioDivingItems(Map owner) : base(owner, AppearsAfterKeyBuildingId, null, null, Map.GetCollectibleMetadataConfigs(owner.City)["RioDivingItems"])
			{
			}

			const int AppearsAfterKeyBuildingId = 6;
		}

		class RioSoccerBoots : AfterBuildingCollectible
		{
			protected override Resources GetRewardResources()
			{
				return Resources.Parse("50GG");
			}

			public RioSoccerBoots(Map owner) : base(owner, AppearsAfterKeyBuildingId, null, null, Map.GetCollectibleMetadataConfigs(owner.City)["RioSoccerBoots"])
			{
			}

			/// <summary>
			/// Follows index 6 in creation order; nothing in this file uses index 7.
			/// </summary>
			const int AppearsAfterKeyBuildingId = 8;
		}

		class RioFlippers : AfterBuildingCollectible
		{
			protected override Resources GetRewardResources()
			{
				return Resources.Parse("3 000 000D");
			}

			public RioFlippers(Map owner) : base(owner, AppearsAfterKeyBuildingId, null, null, Map.GetCollectibleMetadataConfigs(owner.City)["RioFlippers"])
			{
			}

			const int AppearsAfterKeyBuildingId = 9;
		}

		class RioSoccerBalls : AfterBuildingCollectible
		{
			protected override Resources GetRewardResources()
			{
				return Resources.Parse("40GG");
			}

			public RioSoccerBalls(Map owner) : base(owner, AppearsAfterKeyBuildingId, null, null, Map.GetCollectibleMetadataConfigs(owner.City)["RioSoccerBalls"])
			{
			}

			/// <summary>
			/// Highest index in this file, used by the last collectible created.
			/// </summary>
			const int AppearsAfterKeyBuildingId = 10;
		}
	}
}
