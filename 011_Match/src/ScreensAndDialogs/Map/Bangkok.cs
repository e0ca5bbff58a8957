/*
 * Configures a city map whose building-gated collectibles each look up their metadata in
 * Map.GetCollectibleMetadataConfigs(owner.City) under their own class name and override only the
 * reward. Each reward is a resource string that Resources.Parse converts on every call.
 * CreateCollectibles builds ten collectibles: one that may queue a polling introduction task and
 * nine that pass fixed key-building ids. The nested Events class registers offers and spots at
 * fixed levels through AddOffer and AddSpot.
 */
using System.Collections.Generic;
using Lime;
using TravelMatch;

namespace Match.ScreensAndDialogs.Map
{
	public class Bangkok : Map
	{
		protected override void SetupArrivalSplinePoints(SplinePoint startPoint, SplinePoint endPoint)
		{
			startPoint.Position = new Vector2(-1f, 3f);
			startPoint.TangentAngle = 0;
			startPoint.TangentWeight = 0;
			// The end point's tangent angle is set to 100, while the start point's is 0.
			endPoint.TangentAngle = 100;
		}

		class BangkokHeadband : ExtendedCollectible
		{
			static bool characterIntroduced;

			/// <summary>
			/// The metadata key is the string "BangkokHeadband", which matches the class name.
			/// Renaming the class does not change the key it looks up.
			/// </summary>
			public BangkokHeadband(Map owner) : base(owner, owner.cityData.Levels.Count > 0 || characterIntroduced, 0, null, null, Map.GetCollectibleMetadataConfigs(owner.City)["BangkokHeadband"], 10, false)
			{
				// As in the other ExtendedCollectible subclasses, the task is queued only while
				// status is Absent, and the static flag is shared by all instances of this class.
				if (status == CollectibleStatus.Absent) {
					m.Root.Tasks.Add(IntroduceTask);
				}
			}

			protected override Resources GetRewardResources()
			{
				// The reward string is parsed anew on each call; nothing here caches the result.
				return Resources.Parse("50GG");
			}

			IEnumerator<object> IntroduceTask()
			{
				do {
					yield return 1f;
				} while (!(m.IsTopDialog() && m.Camera.CameraTargetWidget == null));
				// If closing is set by then, the flag stays false and a later instance may queue
				// the task again.
				if (!m.closing) {
					characterIntroduced = true;
					IntroduceCharacter();
				}
			}
		}

		class BangkokHeadwear : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 0;

			/// <summary>
			/// Key-building id 0. The two null arguments and the metadata entry are passed to the
			/// base unchanged, and the same pattern repeats in the eight classes that follow.
			/// </summary>
			public BangkokHeadwear(Map owner) : base(owner, AppearsAfterKeyBuildingId, null, null, Map.GetCollectibleMetadataConfigs(owner.City)["BangkokHeadwear"])
			{
			}

			protected override Resources GetRewardResources()
			{
				return Resources.Parse("2000000D");
			}
		}

		class BangkokWing : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 1;

			public BangkokWing(Map owner) : base(owner, AppearsAfterKeyBuildingId, null, null, Map.GetCollectibleMetadataConfigs(owner.City)["BangkokWing"])
			{
			}

			protected override Resources GetRewardResources()
			{
				return Resources.Parse("40GG");
			}
		}

		class BangkokHandband : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 2;

			public BangkokHandband(Map owner) : base(owner, AppearsAfterKeyBuildingId, null, null, Map.GetCollectibleMetadataConfigs(owner.City)["BangkokHandband"])
			{
			}

			protected override Resources GetRewardResources()
			{
				return Resources.Parse("45GG");
			}
		}

		/// <summary>
		/// The ids used here skip 3 and 7; the same skip appears in the later classes at 8, 9 and
		/// 10.
		/// </summary>
		class BangkokKnife : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 4;

			public BangkokKnife(Map owner) : base(owner, AppearsAfterKeyBuildingId, null, null, Map.GetCollectibleMetadataConfigs(owner.City)["BangkokKnife"])
			{
			}

			protected override Resources GetRewardResources()
			{
				return Resources.Parse("55GG");
			}
		}

		class BangkokBoxergloves : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 5;

			public BangkokBoxergloves(Map owner) : base(owner, AppearsAfterKeyBuildingId, null, null, Map.GetCollectibleMetadataConfigs(owner.City)["BangkokBoxergloves"])
			{
			}

			protected override Resources GetRewardResources()
			{
				return Resources.Parse("3000000H");
			}
		}

		class BangkokCookboards : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 6;

			public BangkokCookboards(Map owner) : base(owner, AppearsAfterKeyBuildingId, null, null, Map.GetCollectibleMetadataConfigs(owner.City)["BangkokCookboards"])
			{
			}

			protected override Resources GetRewardResources()
			{
				return Resources.Parse("50GG");
			}
		}

		class BangkokLute : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 8;

			public BangkokLute(Map owner) : base(owner, AppearsAfterKeyBuildingId, null, null, Map.GetCollectibleMetadataConfigs(owner.City)["BangkokLute"])
			{
			}

			protected override Resources GetRewardResources()
			{
				return Resources.Parse("3000000B");
			}
		}

		class BangkokHanddecorations : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 9;

			public BangkokHanddecorations(Map owner) : base(owner, AppearsAfterKeyBuildingId, null, null, Map.GetCollectibleMetadataConfigs(owner.City)["BangkokHanddecorations"])
			{
			}

			protected override Resources GetRewardResources()
			{
				return Resources.Parse("25GG");
			}
		}

		class BangkokEggplant : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 10;

			public BangkokEggplant(Map owner) : base(owner, AppearsAfterKeyBuildingId, null, null, Map.GetCollectibleMetadataConfigs(owner.City)["BangkokEggplant"])
			{
			}

			protected override Resources GetRewardResources()
			{
				return Resources.Parse("3000000D");
			}
		}

		/// <summary>
		/// The objects are not stored here. Each metadata lookup uses a fixed key string that the
		/// city's metadata is expected to hold.
		/// </summary>
		protected override void CreateCollectibles()
		{
			new BangkokHeadband(this);
			new BangkokHeadwear(this);
			new BangkokWing(this);
			new BangkokHandband(this);
			new BangkokKnife(this);
			new BangkokBoxergloves(this);
			new BangkokCookboards(this);
			new BangkokLute(this);
			new BangkokHanddecorations(this);
			new BangkokEggplant(this);
		}
		public class Events : CityEvents
		{
			protected override void CreateGenericEvents()
			{
				// The first argument matches the number in the widget name, as in 8 and
				// Level08-Offer. The two following strings are comma-separated resource lists.
				AddOffer(8, "Level08-Offer", "1000000H,1000000D", "200C");
				AddOffer(103, "Level103-Offer", "1850000H,2000000D", "200C");
				// Each spot passes a level, its widget name, a CutScene path under that widget,
				// and one comma-separated resource list.
				AddSpot(49, "Level49-Spot", "Level49-Spot/CutScene", "2000000B,35GG");
				AddSpot(83, "Level83-Spot", "Level83-Spot/CutScene", "2500000B,2500000H");
			}
		}
	}
}
