/*
 * Sets up the Seoul city map. It hides the Tanker widget when the arrival animation begins, sets
 * only the start of the arrival spline, creates ten collectibles, and declares offers and spots
 * through the nested Events class. Unlike Seattle, the collectibles override no text or widget
 * getters. Each one instead passes a metadata config looked up by a string equal to its class
 * name, and overrides GetRewardResources with a parsed amount string. The first collectible uses
 * the same wait-then-introduce task as the other maps, guarded by a static flag.
 */
using System.Collections.Generic;
using Lime;

namespace Match.ScreensAndDialogs.Map
{
	public class Seoul : Map
	{
		/// <summary>
		/// Nothing in this class makes Tanker visible again once it has been hidden here.
		/// </summary>
		protected override void ArrivalAnimationBegun()
		{
			map["Tanker"].Visible = false;
		}

		/// <summary>
		/// The end point is left untouched, and the start tangent is non-zero, with angle 85.10675
		/// and weight 0.726415, unlike the zeroed tangents of the other two maps.
		/// </summary>
		protected override void SetupArrivalSplinePoints(SplinePoint startPoint, SplinePoint endPoint)
		{
			startPoint.Position = new Vector2(-2.5f, 2.5f);
			startPoint.TangentAngle = 85.10675f;
			startPoint.TangentWeight = 0.726415f;
		}

		protected override void CreateCollectibles()
		{
			new SeoulBooks(this);
			new SeoulMagnets(this);
			new SeoulFlutes(this);
			new SeoulChips(this);
			new SeoulGreetingCards(this);
			new SeoulBergstocks(this);
			new SeoulGlasses(this);
			new SeoulClimberHelmets(this);
			new SeoulScarves(this);
			new SeoulDoves(this);
		}

		public class Events : CityEvents
		{
			protected override void CreateGenericEvents()
			{
				// The first argument is a level number that matches the number in the widget name,
				// for example 3 with Level03-Offer. Amounts use the same string form as the
				// Resources.Parse arguments below.
				AddOffer(3, "Level03-Offer", "1 500 000B, 1 500 000H", "150C");
				AddOffer(64, "Level64-Offer", "25GG, 2 000 000D", "400C");
				// The cut-scene path sits under the spot's own widget name, so renaming
				// Level56-Spot means changing both strings.
				AddSpot(56, "Level56-Spot", "Level56-Spot/CutScene", "1 000 000B");
				AddSpot(113, "Level113-Spot", "Level113-Spot/CutScene", "2 000 000D");
			}

		}

		private class SeoulBooks : ExtendedCollectible
		{
			private static bool characterIntroduced;

			/// <summary>
			/// The amount string is parsed again on every call rather than stored.
			/// </summary>
			protected override Resources GetRewardResources()
			{
				return Resources.Parse("2 000 000D");
			}

			/// <summary>
			/// The lookup key is the class name written as a literal, so renaming the class does
			/// not update it. The config fills the argument position where Seattle passes null.
			/// </summary>
			public SeoulBooks(Map owner) : base(owner, owner.cityData.Levels.Count > 0 || characterIntroduced, 0, null, null, Map.GetCollectibleMetadataConfigs(owner.City)["SeoulBooks"], 10, false, null)
			{
				if(status == Status.Introduce) {
					m.Root.Tasks.Add(IntroduceTask);
				}
			}

			/// <summary>
			/// This follows the same sequence as the other maps: it yields 1.0f between checks
			/// until the map is the top dialog with no camera target, then sets the flag and
			/// introduces the character unless the map is closing.
			/// </summary>
			private IEnumerator<object> IntroduceTask()
			{
				for(;;) {
					yield return 1.0f;
					if(m.IsTopDialog() && m.Camera.CameraTargetWidget == null) {
						break;
					}
				}

				if(!m.closing) {
					characterIntroduced = true;
					IntroduceCharacter();
				}
			}
		}

		private class SeoulMagnets : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 0;

			protected override Resources GetRewardResources()
			{
				return Resources.Parse("500C");
			}

			/// <summary>
			/// The numbers passed across Seoul are 0, 1, 2, 4, 5, 6, 8, 9 and 10, the same set as
			/// Seattle. Each literal repeats its class's constant.
			/// </summary>
			public SeoulMagnets(Map owner) : base(owner, 0, null, null, Map.GetCollectibleMetadataConfigs(owner.City)["SeoulMagnets"], 10, false, null)
			{
			}
		}

		private class SeoulFlutes : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 1;

			protected override Resources GetRewardResources()
			{
				return Resources.Parse("50GG");
			}

			public SeoulFlutes(Map owner) : base(owner, 1, null, null, Map.GetCollectibleMetadataConfigs(owner.City)["SeoulFlutes"], 10, false, null)
			{
			}
		}

		private class SeoulChips : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 2;

			protected override Resources GetRewardResources()
			{
				return Resources.Parse("2 000 000H");
			}

			public SeoulChips(Map owner) : base(owner, 2, null, null, Map.GetCollectibleMetadataConfigs(owner.City)["SeoulChips"], 10, false, null)
			{
			}
		}

		private class SeoulGreetingCards : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 4;

			protected override Resources GetRewardResources()
			{
				return Resources.Parse("50GG");
			}

			public SeoulGreetingCards(Map owner) : base(owner, 4, null, null, Map.GetCollectibleMetadataConfigs(owner.City)["SeoulGreetingCards"], 10, false, null)
			{
			}
		}

		private class SeoulBergstocks : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 5;

			protected override Resources GetRewardResources()
			{
				return Resources.Parse("2 000 000H");
			}

			public SeoulBergstocks(Map owner) : base(owner, 5, null, null, Map.GetCollectibleMetadataConfigs(owner.City)["SeoulBergstocks"], 10, false, null)
			{
			}
		}

		private class SeoulGlasses : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 6;

			protected override Resources GetRewardResources()
			{
				return Resources.Parse("500C");
			}

			public SeoulGlasses(Map owner) : base(owner, 6, null, null, Map.GetCollectibleMetadataConfigs(owner.City)["SeoulGlasses"], 10, false, null)
			{
			}
		}

		private class SeoulClimberHelmets : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 8;

			protected override Resources GetRewardResources()
			{
				return Resources.Parse("30GG");
			}

			public SeoulClimberHelmets(Map owner) : base(owner, 8, null, null, Map.GetCollectibleMetadataConfigs(owner.City)["SeoulClimberHelmets"], 10, false, null)
			{
			}
		}

		private class SeoulScarves : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 9;

			protected override Resources GetRewardResources()
			{
				return Resources.Parse("3 000 000B");
			}

			public SeoulScarves(Map owner) : base(owner, 9, null, null, Map.GetCollectibleMetadataConfigs(owner.City)["SeoulScarves"], 10, false, null)
			{
			}
		}

		private class SeoulDoves : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 10;

			protected override Resources GetRewardResources()
			{
				return Resources.Parse("45GG");
			}

			public SeoulDoves(Map owner) : base(owner, 10, null, null, Map.GetCollectibleMetadataConfigs(owner.City)["SeoulDoves"], 10, false, null)
			{
			}
		}
	}
}
