/*
 * Sets up the Dubai city map: it sets the arrival spline, registers ten collectibles and declares
 * the city's events. Each collectible reads its metadata from Map.GetCollectibleMetadataConfigs
 * for this city, using a key equal to its class name, and overrides only its reward. DubaiMap is
 * the ExtendedCollectible that introduces its character; the other nine are
 * AfterBuildingCollectible tied to key building ids. Events registers two offers and two spots by
 * level number.
 */
using System.Collections.Generic;
using Lime;
using Yuzu;
using TravelMatch.Types.Configs;

namespace Match.ScreensAndDialogs.Map
{
	public class Dubai : Map
	{
		/// <summary>
		/// The end tangent angle here is 100, whereas Copenhagen and Dublin use 0. The start point
		/// has zero tangent angle and weight.
		/// </summary>
		protected override void SetupArrivalSplinePoints(SplinePoint startPoint, SplinePoint endPoint)
		{
			startPoint.Position = new Vector2(1.75f, 3.0f);
			startPoint.TangentAngle = 0;
			startPoint.TangentWeight = 0;
			endPoint.TangentAngle = 100;
		}

		protected override void CreateCollectibles()
		{
			new DubaiMap(this);
			new DubaiGolfClub(this);
			new DubaiBook(this);
			new DubaiBag(this);
			new DubaiCocktail(this);
			new DubaiJournal(this);
			new DubaiLetter(this);
			new DubaiCricketBat(this);
			new DubaiPen(this);
			new DubaiCricketBall(this);
		}

		/// <summary>
		/// Whether an intro is still owed depends on a static flag together with the city's level
		/// data. A polling task runs the intro once the map is idle.
		/// </summary>
		private class DubaiMap : ExtendedCollectible
		{
			private static bool characterIntroduced;
			
			protected override Resources GetRewardResources()
			{
				// Rewards are built either with the four-argument constructor or with
				// Resources.Parse on a string. This one sets only the first component, to 35.
				return new Resources(1 * 35, 0, 0, 0);
			}

			public DubaiMap(Map owner) :
				base(owner, 
					owner.cityData.Levels.Count > 0 || characterIntroduced, 
					0, null, null, Map.GetCollectibleMetadataConfigs(owner.City)["DubaiMap"], 
					10)
			{
				// The introduction is scheduled only while the status is still Future.
				if (status == Status.Future)
					m.Root.Tasks.Add(IntroduceTask);
			}

			/// <summary>
			/// Waits in one-second steps until this map is the top dialog and the camera has no
			/// target widget. It then marks the character as introduced and introduces it, unless
			/// the map is closing.
			/// </summary>
			private IEnumerator<object> IntroduceTask()
			{
				do
				{
					yield return 1.0f;
				} while (!m.IsTopDialog() || m.Camera.CameraTargetWidget != null);
			
				if(!m.closing)
				{
					characterIntroduced = true;
					IntroduceCharacter();
				}
			}
		}
		
		private class DubaiGolfClub : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 0;

			protected override Resources GetRewardResources()
			{
				return Resources.Parse("30GG");
			}

			/// <summary>
			/// Passes a literal 0, which equals AppearsAfterKeyBuildingId. Across these classes the
			/// key building ids skip 3 and 7.
			/// </summary>
			public DubaiGolfClub(Map owner) :
				base(owner, 0, null, null, Map.GetCollectibleMetadataConfigs(owner.City)["DubaiGolfClub"], 10)
			{
			}
		}
		
		private class DubaiBook : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 1;

			protected override Resources GetRewardResources()
			{
				return new Resources(1 * 45, 0, 0, 0);
			}

			public DubaiBook(Map owner) :
				base(owner, AppearsAfterKeyBuildingId, null, null, Map.GetCollectibleMetadataConfigs(owner.City)["DubaiBook"], 10)
			{
			}
		}

		private class DubaiBag : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 2;

			protected override Resources GetRewardResources()
			{
				// Only the third component is set, to 1,500,000; DubaiLetter below sets only the
				// fourth.
				return new Resources(0, 0, 1 * 1500000, 0);
			}

			public DubaiBag(Map owner) :
				base(owner, AppearsAfterKeyBuildingId, null, null, Map.GetCollectibleMetadataConfigs(owner.City)["DubaiBag"], 10)
			{
			}
		}

		private class DubaiCocktail : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 4;

			protected override Resources GetRewardResources()
			{
				return Resources.Parse("40GG");
			}

			public DubaiCocktail(Map owner) :
				base(owner, AppearsAfterKeyBuildingId, null, null, Map.GetCollectibleMetadataConfigs(owner.City)["DubaiCocktail"], 10)
			{
			}
		}

		private class DubaiJournal : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 5;

			protected override Resources GetRewardResources()
			{
				return new Resources(1 * 50, 0, 0, 0);
			}

			public DubaiJournal(Map owner) :
				base(owner, AppearsAfterKeyBuildingId, null, null, Map.GetCollectibleMetadataConfigs(owner.City)["DubaiJournal"], 10)
			{
			}
		}

		private class DubaiLetter : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 6;

			protected override Resources GetRewardResources()
			{
				return new Resources(0, 0, 0, 1 * 2500000);
			}
			
			public DubaiLetter(Map owner) :
				base(owner, AppearsAfterKeyBuildingId, null, null, Map.GetCollectibleMetadataConfigs(owner.City)["DubaiLetter"], 10)
			{
			}
		}

		private class DubaiCricketBat : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 8;
			
			protected override Resources GetRewardResources()
			{
				return new Resources(1 * 47, 0, 0, 0);
			}
			
			public DubaiCricketBat(Map owner) :
				base(owner, AppearsAfterKeyBuildingId, null, null, Map.GetCollectibleMetadataConfigs(owner.City)["DubaiCricketBat"], 10)
			{
			}
		}

		private class DubaiPen : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 9;
			
			protected override Resources GetRewardResources()
			{
				return Resources.Parse("45GG");
			}
			
			public DubaiPen(Map owner) :
				base(owner, AppearsAfterKeyBuildingId, null, null, Map.GetCollectibleMetadataConfigs(owner.City)["DubaiPen"], 10)
			{
			}
		}

		private class DubaiCricketBall : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 10;
			
			protected override Resources GetRewardResources()
			{
				return new Resources(1 * 50, 0, 0, 0);
			}
			
			public DubaiCricketBall(Map owner) :
				base(owner, AppearsAfterKeyBuildingId, null, null, Map.GetCollectibleMetadataConfigs(owner.City)["DubaiCricketBall"], 10)
			{
			}
		}

		/// <summary>
		/// Each call gives a level number first, then a widget name containing that same number,
		/// then one or two resource strings. A spot also names the path of its CutScene child under
		/// the spot widget.
		/// </summary>
		public class Events : CityEvents
		{
			protected override void CreateGenericEvents()
			{
				AddOffer(26, "Level26-Offer", "500000H,700000D", "200C");
				AddOffer(92, "Level92-Offer", "2000000H,2000000D", "15GG");

				// Spots at levels 43 and 89 each take a single resource string with two
				// comma-separated parts.
				AddSpot(43, "Level43-Spot", "Level43-Spot/CutScene", "1500000H,35GG");
				AddSpot(89, "Level89-Spot", "Level89-Spot/CutScene", "1450000D,25GG");
			}
		}
	}
}
