/*
 * Defines the Cape Town map: ten nested collectibles, level events, a greeting sound and the
 * arrival spline setup. Each collectible passes the entry from
 * GetCollectibleMetadataConfigs(owner.City) stored under its own class name to the base. It
 * overrides only its reward, given as a string for Resources.Parse. The first collectible carries
 * the introduction logic, and the rest appear after key buildings 0 to 10, skipping 3 and 7.
 */
using System.Collections;
using System.Collections.Generic;
using Lime;
using TravelMatch.Types;
using TravelMatch.Types.Configs;

namespace Match.ScreensAndDialogs.Map
{
	public class CapeTown : Map
	{

		class CapeTownRareBeetles : ExtendedCollectible
		{
			/// <summary>
			/// Shared by all instances. Once the introduction has run, later constructions pass
			/// true to the base even with no level data.
			/// </summary>
			static bool characterIntroduced;
			protected override Resources GetRewardResources()
			{
				return Resources.Parse("50GG");
			}

			/// <summary>
			/// The config key is a string literal equal to the class name, so renaming the class
			/// leaves the key unchanged.
			/// </summary>
			public CapeTownRareBeetles(Map owner)
				: base(owner, owner.cityData.Levels.Count > 0 || characterIntroduced, 0, null, null, GetCollectibleMetadataConfigs(owner.City)["CapeTownRareBeetles"])
			{
				if (status == CollectibleStatus.New) {
					m.Root.Tasks.Add(IntroduceTask);
				}
			}

			/// <summary>
			/// Yields 1.0f per pass until the map is the top dialog and the camera has no target
			/// widget. It then introduces the character, unless the map is closing.
			/// </summary>
			IEnumerator<object> IntroduceTask()
			{
				do {
					yield return 1.0f;
				} while (!m.IsTopDialog() || (m.Camera.CameraTargetWidget != null));
				if (!m.closing) {
					characterIntroduced = true;
					IntroduceCharacter();
				}
			}
		}

		class CapeTownBooks : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 0;

			protected override Resources GetRewardResources()
			{
				return Resources.Parse("3000000D");
			}

			/// <summary>
			/// Passes null for the two middle arguments and this class's metadata entry last; every
			/// sibling below follows the same shape with its own key.
			/// </summary>
			public CapeTownBooks(Map owner)
				: base(owner, AppearsAfterKeyBuildingId, null, null, GetCollectibleMetadataConfigs(owner.City)["CapeTownBooks"])
			{
			}
		}

		class CapeTownCrayons : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 1;
			protected override Resources GetRewardResources()
			{
				return Resources.Parse("45GG");
			}
			public CapeTownCrayons(Map owner)
				: base(owner, AppearsAfterKeyBuildingId, null, null, GetCollectibleMetadataConfigs(owner.City)["CapeTownCrayons"])
			{
			}
		}

		class CapeTownMagnifyingGlasses : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 2;
			protected override Resources GetRewardResources()
			{
				return Resources.Parse("2500000D");
			}
			public CapeTownMagnifyingGlasses(Map owner)
				: base(owner, AppearsAfterKeyBuildingId, null, null, GetCollectibleMetadataConfigs(owner.City)["CapeTownMagnifyingGlasses"])
			{
			}
		}

		class CapeTownRollsOfFilm : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 4;
			protected override Resources GetRewardResources()
			{
				return Resources.Parse("3000000D");
			}
			public CapeTownRollsOfFilm(Map owner)
				: base(owner, AppearsAfterKeyBuildingId, null, null, GetCollectibleMetadataConfigs(owner.City)["CapeTownRollsOfFilm"])
			{
			}
		}

		class CapeTownMelodies : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 5;
			protected override Resources GetRewardResources()
			{
				return Resources.Parse("600C");
			}
			public CapeTownMelodies(Map owner)
				: base(owner, AppearsAfterKeyBuildingId, null, null, GetCollectibleMetadataConfigs(owner.City)["CapeTownMelodies"])
			{
			}
		}

		class CapeTownNotebooks : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 6;
			protected override Resources GetRewardResources()
			{
				return Resources.Parse("45GG");
			}
			public CapeTownNotebooks(Map owner)
				: base(owner, AppearsAfterKeyBuildingId, null, null, GetCollectibleMetadataConfigs(owner.City)["CapeTownNotebooks"])
			{
			}
		}

		class CapeTownBoats : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 8;
			protected override Resources GetRewardResources()
			{
				return Resources.Parse("47GG");
			}
			public CapeTownBoats(Map owner)
				: base(owner, AppearsAfterKeyBuildingId, null, null, GetCollectibleMetadataConfigs(owner.City)["CapeTownBoats"])
			{
			}
		}

		class CapeTownBubbleGums : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 9;
			protected override Resources GetRewardResources()
			{
				return Resources.Parse("2500000B");
			}
			public CapeTownBubbleGums(Map owner)
				: base(owner, AppearsAfterKeyBuildingId, null, null, GetCollectibleMetadataConfigs(owner.City)["CapeTownBubbleGums"])
			{
			}
		}

		class CapeTownShells : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 10;
			protected override Resources GetRewardResources()
			{
				return Resources.Parse("45GG");
			}
			public CapeTownShells(Map owner)
				: base(owner, AppearsAfterKeyBuildingId, null, null, GetCollectibleMetadataConfigs(owner.City)["CapeTownShells"])
			{
			}
		}

		/// <summary>
		/// Each event's number matches the number inside its widget name: offers at 26 and 92,
		/// spots at 43 and 89. A resource string may list several amounts separated by commas, as
		/// in both spots and the level 92 offer.
		/// </summary>
		public class Events : CityEvents
		{
			protected override void CreateGenericEvents()
			{
				AddOffer(26, "Level26-Offer", "1800000B", "300C");

				AddSpot(43, "Level43-Spot", "Level43-Spot/CutScene",
					"1600000B, 30GG"
				);

				AddSpot(89, "Level89-Spot", "Level89-Spot/CutScene",
					"1500000B, 55GG"
				);

				AddOffer(92, "Level92-Offer", "1500000B, 1750000D", "350C");
			}
		}

		public CapeTown()
		{
		}

		/// <summary>
		/// Returns the Sound produced by Toolbox.PlayRandomVOFromFolder for the "Capetown/Welcome"
		/// folder, whose spelling differs from the class name.
		/// </summary>
		protected override Sound PlayGreetings()
		{
			return Toolbox.PlayRandomVOFromFolder("Capetown/Welcome");
		}

		/// <summary>
		/// Starts at (-1, 8) with tangent angle 0 and zero weight. The end point keeps its position
		/// but gets tangent angle 165, whereas Cannes and Casablanca use 0.
		/// </summary>
		protected override void SetupArrivalSplinePoints(SplinePoint startPoint, SplinePoint endPoint)
		{
			startPoint.Position = new Vector2(-1, 8f);
			startPoint.TangentAngle = 0f;
			startPoint.TangentWeight = 0;
			endPoint.TangentAngle = 165f;
		}

		/// <summary>
		/// Builds one of each collectible, with the introducing collectible first so its task is
		/// queued before the others exist.
		/// </summary>
		protected override void CreateCollectibles()
		{
			new CapeTownRareBeetles(this);
			new CapeTownBooks(this);
			new CapeTownCrayons(this);
			new CapeTownMagnifyingGlasses(this);
			new CapeTownRollsOfFilm(this);
			new CapeTownMelodies(this);
			new CapeTownNotebooks(this);
			new CapeTownBoats(this);
			new CapeTownBubbleGums(this);
			new CapeTownShells(this);
		}
	}
}
