/*
 * Builds the Paris city map by overriding music and the arrival start point and registering ten
 * collectible quests. The nested Events class adds two offers and three cut-scene spots with fixed
 * amounts. Each collectible counts as collected when its Paris flag on The.Progress is set or when
 * the base class reports it collected. These classes do not override GiveReward, so setting a flag
 * on payout is left to the base. One quest, the mime ball, has no key building and introduces its
 * character once the map is idle.
 */
using System;
using System.Collections.Generic;
using Lime;
using Yuzu.Json;

namespace Match.ScreensAndDialogs.Map
{
	public class Paris : Match.ScreensAndDialogs.Map.Map
	{		
		public override void PlayCityMusic()
		{
			PlayMusicSafe("Paris/ParisMap");
		}

		/// <summary>
		/// Only the start point is positioned and angled; endPoint is left as received.
		/// </summary>
		protected override void SetupArrivalSplinePoints(SplinePoint startPoint, SplinePoint endPoint)
		{
			startPoint.Position = new Vector2(1.367188f, -4.578125f);
			startPoint.TangentAngle = 85.10675f;
			startPoint.TangentWeight = 0.726415f;
		}

		/// <summary>
		/// The mime ball is an ExtendedCollectible. The other nine appear after key buildings 0, 1,
		/// 2, 5, 6, 7, 8, 9 and 10.
		/// </summary>
		protected override void CreateCollectibles()
		{
			new CollectibleMimeBall(this);
			new CollectiblePaintTube(this);
			new CollectibleCollar(this);
			new CollectiblePaperFlower(this);
			new CollectibleMagazine(this);
			new CollectibleScissors(this);
			new CollectibleBubble(this);
			new CollectibleGlasses(this);
			new CollectibleChocolate(this);
			new CollectiblePetard(this);
		}

		class CollectibleBubble : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 7;
			
			/// <summary>
			/// The two nulls fill the optional parameters before metadata positionally; the quest
			/// shows ten items.
			/// </summary>
			public CollectibleBubble(Match.ScreensAndDialogs.Map.Map owner) : base(owner,
				AppearsAfterKeyBuildingId, null, null, Map.GetCollectibleMetadataConfigs(owner.City)[nameof(CollectibleBubble)], itemsCount: 10)
			{
				// Attaches the blender only in the Reward state and only when a "Char" widget
				// exists.
				if (status == Status.Reward && Root.TryFind<Widget>("Char", out var character))
				{
					Toolbox.AttachSimpleAnimationBlender(character, 7);
				}
			}
			
			protected override bool IsRewardCollected()
			{
				// The OR means either the Paris flag or the base state is enough to treat the
				// reward as taken.
				return The.Progress.ParisBubbleRewardCollected || base.IsRewardCollected();
			}

			protected override Resources GetRewardResources()
			{
				// Science reward read from config, scaled by the science unit.
				return The.Config.ParisBubbleRewardSci * Resources.ScienceUnit;
			}
		}

		class CollectibleChocolate : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 9;
			
			public CollectibleChocolate(Match.ScreensAndDialogs.Map.Map owner) : base(owner, AppearsAfterKeyBuildingId,
				null, null, Map.GetCollectibleMetadataConfigs(owner.City)[nameof(CollectibleChocolate)], itemsCount: 10)
			{
				if (status == Status.Reward && Root.TryFind<Widget>("Char", out var character))
				{
					Toolbox.AttachSimpleAnimationBlender(character, 7);
				}
			}

			protected override bool IsRewardCollected()
			{
				return The.Progress.ParisChocolateRewardCollected || base.IsRewardCollected();
			}

			protected override Resources GetRewardResources()
			{
				// A fixed single green gem, not read from config.
				return 1 * Resources.GreenGemUnit;
			}
		}

		class CollectibleCollar : AfterBuildingCollectible
		{	
			const int AppearsAfterKeyBuildingId = 1;
			
			public CollectibleCollar(Match.ScreensAndDialogs.Map.Map owner) : base(owner, AppearsAfterKeyBuildingId,
				null, null, Map.GetCollectibleMetadataConfigs(owner.City)[nameof(CollectibleCollar)], itemsCount: 10)
			{
				if (status == Status.Reward && Root.TryFind<Widget>("Char", out var character))
				{
					Toolbox.AttachSimpleAnimationBlender(character, 7);
				}
			}
			
			protected override bool IsRewardCollected()
			{
				return The.Progress.ParisCollarRewardCollected || base.IsRewardCollected();
			}

			protected override Resources GetRewardResources()
			{
				// Art reward read from config, scaled by the art unit.
				return The.Config.ParisCollarRewardArts * Resources.ArtUnit;
			}
		}

		class CollectibleGlasses : AfterBuildingCollectible
		{		
			const int AppearsAfterKeyBuildingId = 8;
			
			public CollectibleGlasses(Match.ScreensAndDialogs.Map.Map owner) : base(owner,
				AppearsAfterKeyBuildingId, null, null, Map.GetCollectibleMetadataConfigs(owner.City)[nameof(CollectibleGlasses)], itemsCount: 10)
			{
				if (status == Status.Reward && Root.TryFind<Widget>("Char", out var character))
				{
					Toolbox.AttachSimpleAnimationBlender(character, 7);
				}
			}
			
			protected override bool IsRewardCollected()
			{
				return The.Progress.ParisGlassesRewardCollected || base.IsRewardCollected();
			}

			protected override Resources GetRewardResources()
			{
				return The.Config.ParisGlassesRewardArts * Resources.ArtUnit;
			}
		}

		class CollectibleMagazine : AfterBuildingCollectible
		{			
			const int AppearsAfterKeyBuildingId = 5;
			
			public CollectibleMagazine(Match.ScreensAndDialogs.Map.Map owner) : base(owner,
				AppearsAfterKeyBuildingId, null, null, Map.GetCollectibleMetadataConfigs(owner.City)[nameof(CollectibleMagazine)], itemsCount: 10)
			{
				if (status == Status.Reward && Root.TryFind<Widget>("Char", out var character))
				{
					Toolbox.AttachSimpleAnimationBlender(character, 7);
				}
			}
			
			protected override bool IsRewardCollected()
			{
				return The.Progress.ParisMagazineRewardCollected || base.IsRewardCollected();
			}

			protected override Resources GetRewardResources()
			{
				return The.Config.ParisMagazineRewardArts * Resources.ArtUnit;
			}
		}

		class CollectibleMimeBall : ExtendedCollectible
		{
			/// <summary>
			/// Static and shared across instances for the process lifetime. After the intro, later
			/// maps pass true to the base even with no levels loaded.
			/// </summary>
			static bool characterIntroduced;

			public CollectibleMimeBall(Match.ScreensAndDialogs.Map.Map owner)
				: base(owner, owner.cityData.Levels.Count > 0 || characterIntroduced, baseLevel: 0,
					metadata: Map.GetCollectibleMetadataConfigs(owner.City)[nameof(CollectibleMimeBall)], itemsCount: 10)
			{
				// In the Introduce state a polling task is queued. In the Reward state the "Char"
				// widget, if present, gets a blender.
				if (status == Status.Introduce)
				{
					m.Root.Tasks.Add(IntroduceTask());
				}
				else if (status == Status.Reward && Root.TryFind<Widget>("Char", out var character))
				{
					Toolbox.AttachSimpleAnimationBlender(character, 7);
				}
			}

			/// <summary>
			/// Polls once per second until the map is the top dialog and the camera has no target
			/// widget. It does nothing if the map is closing by then.
			/// </summary>
			IEnumerator<object> IntroduceTask()
			{
				do
				{
					yield return 1.0f;
				} while (!(m.IsTopDialog() && m.Camera.CameraTargetWidget == null));
				
				if (!m.closing)
				{
					characterIntroduced = true;
					IntroduceCharacter();
				}
			}

			protected override bool IsRewardCollected()
			{
				// Either the Paris flag or the base state marks the reward as collected.
				return The.Progress.ParisMimeBallRewardCollected || base.IsRewardCollected();
			}

			protected override Resources GetRewardResources()
			{
				return The.Config.ParisMimeBallRewardGold * Resources.GoldUnit;
			}
		}

		class CollectiblePaintTube : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 0;

			public CollectiblePaintTube(Match.ScreensAndDialogs.Map.Map owner) : base(owner,
				AppearsAfterKeyBuildingId, null, null, Map.GetCollectibleMetadataConfigs(owner.City)[nameof(CollectiblePaintTube)], itemsCount: 10)
			{
				if (status == Status.Reward && Root.TryFind<Widget>("Char", out var character))
				{
					Toolbox.AttachSimpleAnimationBlender(character, 7);
				}
			}
			
			protected override bool IsRewardCollected()
			{
				return The.Progress.ParisPaintTubeRewardCollected || base.IsRewardCollected();
			}

			protected override Resources GetRewardResources()
			{
				return The.Config.ParisPaintTubeRewardGold * Resources.GoldUnit;
			}
		}

		class CollectiblePaperFlower : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 2;
			
			public CollectiblePaperFlower(Match.ScreensAndDialogs.Map.Map owner) : base(owner,
				AppearsAfterKeyBuildingId, null, null, Map.GetCollectibleMetadataConfigs(owner.City)[nameof(CollectiblePaperFlower)], itemsCount: 10)
			{
				if (status == Status.Reward && Root.TryFind<Widget>("Char", out var character))
				{
					Toolbox.AttachSimpleAnimationBlender(character, 7);
				}
			}
			
			protected override bool IsRewardCollected()
			{
				return The.Progress.ParisPaperFlowerRewardCollected || base.IsRewardCollected();
			}

			protected override Resources GetRewardResources()
			{
				// A fixed single green gem, not read from config.
				return 1 * Resources.GreenGemUnit;
			}
		}

		class CollectiblePetard : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 10;
			
			public CollectiblePetard(Match.ScreensAndDialogs.Map.Map owner) : base(owner,
				AppearsAfterKeyBuildingId, null, null, Map.GetCollectibleMetadataConfigs(owner.City)[nameof(CollectiblePetard)], itemsCount: 10)
			{
				if (status == Status.Reward && Root.TryFind<Widget>("Char", out var character))
				{
					Toolbox.AttachSimpleAnimationBlender(character, 7);
				}
			}
			
			protected override bool IsRewardCollected()
			{
				return The.Progress.ParisPetardRewardCollected || base.IsRewardCollected();
			}

			protected override Resources GetRewardResources()
			{
				// Tech reward read from config, scaled by the tech unit.
				return The.Config.ParisPetardRewardBricks * Resources.TechUnit;
			}
		}

		class CollectibleScissors : AfterBuildingCollectible
		{		
			const int AppearsAfterKeyBuildingId = 6;
			
			public CollectibleScissors(Match.ScreensAndDialogs.Map.Map owner) : base(owner,
				AppearsAfterKeyBuildingId, null, null, Map.GetCollectibleMetadataConfigs(owner.City)[nameof(CollectibleScissors)], itemsCount: 10)
			{
				if (status == Status.Reward && Root.TryFind<Widget>("Char", out var character))
				{
					Toolbox.AttachSimpleAnimationBlender(character, 7);
				}
			}
			
			protected override bool IsRewardCollected()
			{
				return The.Progress.ParisScissorsRewardCollected || base.IsRewardCollected();
			}

			protected override Resources GetRewardResources()
			{
				return The.Config.ParisScissorsRewardBricks * Resources.TechUnit;
			}
		}

		public class Events : CityEvents
		{
			protected override void CreateGenericEvents()
			{
				// Offers here use fixed amounts with no config lookup, unlike New York's
				// AddOfferAuto.
				AddOffer(73, "Level73-Offer", new Resources(2, 0, 500000, 0), 300 * Resources.GoldUnit);
				AddOffer(103, "Level103-Offer", new Resources(1, 500000, 0, 0), 300 * Resources.GoldUnit);
				// Each spot names its root node and the cut scene under it; levels 8, 48 and 92
				// get spots.
				AddSpot(8, "Level8-Spot", "Level8-Spot/CutScene", 500000 * Resources.TechUnit);
				AddSpot(48, "Level48-Spot", "Level48-Spot/CutScene", new Resources(0, 1500000, 0, 0, 500));
				AddSpot(92, "Level92-Spot", "Level92-Spot/CutScene", new Resources(0, 0, 1000000, 0, 500));
			}
		}
	}
}
