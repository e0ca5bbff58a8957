/*
 * Configures the Dubai city map: the arrival spline endpoints, the ten collectibles built when the
 * map sets them up, and the city's offers and spots. CreateCollectibles constructs one instance of
 * each nested collectible class with the map as owner. DubaiMap derives from ExtendedCollectible
 * and can queue an intro coroutine that waits for the map to be the top dialog and have no camera.
 * The other nine derive from AfterBuildingCollectible and pass a fixed key-building index. Rewards
 * are built either with Resources.Parse or with the four-argument Resources constructor.
 */
using System.Collections.Generic;

namespace Match.ScreensAndDialogs.Map
{
	public class Dubai : Map
	{
		/// <summary>
		/// Same shape as the other cities' arrival setup, but the start point is at (1.75, 3)
		/// rather than (2, -2); the end point's position is left as passed in.
		/// </summary>
		protected override void SetupArrivalSplinePoints(Lime.SplinePoint startPoint, Lime.SplinePoint endPoint)
		{
			startPoint.Position = new Lime.Vector2(1.75f, 3f);
			startPoint.TangentAngle = 0;
			startPoint.TangentWeight = 0;
			endPoint.TangentAngle = 100f;
		}

		/// <summary>
		/// Construction order follows the level numbers in the widget names, 1 through 111.
		/// References are discarded here, so building each object is the whole of this method's
		/// work.
		/// </summary>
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

		class DubaiMap : ExtendedCollectible
		{
			/// <summary>
			/// Static and shared by all DubaiMap instances, so after one successful introduction,
			/// every later DubaiMap passes true to the base regardless of cityData.Levels.
			/// </summary>
			static bool characterIntroduced;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level01-MailmanMaps";
			}

			protected override string GetInitialString()
			{
				// The level range in the text (1-10) covers the ten levels starting at the widget
				// name's Level01; the other classes follow the same pattern, for example 11-20 for
				// Level11.
				return "[4577]Dubai Mailman Maps 1-10";
			}

			protected override string GetGoalString()
			{
				return "[4558]Dubai: collect all maps 1-10";
			}

			protected override Resources GetRewardResources()
			{
				// Positional constructor: 35 fills the first slot and the other three are zero.
				// Moving a value to another argument changes which component of Resources is set.
				return new Resources(35, 0, 0, 0);
			}

			/// <summary>
			/// The base flag is true when cityData.Levels is non-empty or the static flag is set.
			/// The intro is queued only if the base leaves status at NotReady.
			/// </summary>
			public DubaiMap(Map owner)
				: base(owner, owner.cityData.Levels.Count > 0 || characterIntroduced)
			{
				if (status == Status.NotReady) {
					m.tasks.Add(IntroduceTask());
				}
			}

			/// <summary>
			/// Polls by yielding 1f until both conditions hold: m.IsTopDialog() returns true and
			/// m.camera is null. The flag is set and IntroduceCharacter runs only if m.closing is
			/// false at that point; otherwise the flag stays false.
			/// </summary>
			IEnumerator<object> IntroduceTask()
			{
				do {
					yield return 1f;
				} while(!m.IsTopDialog() || m.camera != null);
				if (!m.closing) {
					characterIntroduced = true;
					IntroduceCharacter();
				}
			}
		}

		class DubaiGolfClub : AfterBuildingCollectible
		{
			/// <summary>
			/// The indices run 0, 1, 2, 4, 5, 6, 8, 9, 10, skipping 3 and 7. Each matches its
			/// widget level as 10 × index + 11, for example 2 → Level31.
			/// </summary>
			const int AppearsAfterKeyBuildingId = 0;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level11-DubaianClubs";
			}

			protected override string GetInitialString()
			{
				return "[4576]Dubai Golf Clubs 11-20";
			}

			protected override string GetGoalString()
			{
				return "[4559]Dubai: collect all golf clubs 11-20";
			}

			protected override Resources GetRewardResources()
			{
				return Resources.Parse("30GG");
			}

			public DubaiGolfClub(Map owner) : base(owner, AppearsAfterKeyBuildingId) {}
		}

		class DubaiBook : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 1;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level21-FemaleBooks";
			}

			protected override string GetInitialString()
			{
				return "[4575]Dubai Female Books 21-30";
			}

			protected override string GetGoalString()
			{
				return "[4560]Dubai: collect all books 21-30";
			}

			protected override Resources GetRewardResources()
			{
				return new Resources(45, 0, 0, 0);
			}

			public DubaiBook(Map owner) : base(owner, AppearsAfterKeyBuildingId) {}
		}

		class DubaiBag : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 2;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level31-MilmanBags";
			}

			protected override string GetInitialString()
			{
				return "[4574]Dubai Mailman Bags 31-40";
			}

			protected override string GetGoalString()
			{
				return "[4561]Dubai: collect all bags 31-40";
			}

			protected override Resources GetRewardResources()
			{
				// Only the third argument is non-zero here, while DubaiLetter sets only the fourth
				// and most other constructor calls set only the first.
				return new Resources(0, 0, 1500000, 0);
			}

			public DubaiBag(Map owner) : base(owner, AppearsAfterKeyBuildingId) {}
		}

		class DubaiCocktail : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 4;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level51-DubanianCocktail";
			}

			protected override string GetInitialString()
			{
				return "[4573]Dubai Cocktails 51-60";
			}

			protected override string GetGoalString()
			{
				return "[4562]Dubai: collect all cocktails 51-60";
			}

			protected override Resources GetRewardResources()
			{
				return Resources.Parse("40GG");
			}

			public DubaiCocktail(Map owner) : base(owner, AppearsAfterKeyBuildingId) {}
		}

		class DubaiJournal : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 5;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level61-FemaleJournal";
			}

			protected override string GetInitialString()
			{
				return "[4572]Dubai Female Journal 61-70";
			}

			protected override string GetGoalString()
			{
				return "[4563]Dubai: collect all journals 61-70";
			}

			protected override Resources GetRewardResources()
			{
				return new Resources(50, 0, 0, 0);
			}

			public DubaiJournal(Map owner) : base(owner, AppearsAfterKeyBuildingId) {}
		}

		class DubaiLetter : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 6;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level71-MailmanLetters";
			}

			protected override string GetInitialString()
			{
				return "[4571]Dubai Mailman Letters 71-80";
			}

			protected override string GetGoalString()
			{
				return "[4564]Dubai: collect all letters 71-80";
			}

			protected override Resources GetRewardResources()
			{
				return new Resources(0, 0, 0, 2500000);
			}

			public DubaiLetter(Map owner) : base(owner, AppearsAfterKeyBuildingId) {}
		}

		class DubaiCricketBat : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 8;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level91-CricketPlayerBats";
			}

			protected override string GetInitialString()
			{
				return "[4570]Dubai Cricket Player Bats 91-100";
			}

			protected override string GetGoalString()
			{
				return "[4565]Dubai: collect all cricket bats 91-100";
			}

			protected override Resources GetRewardResources()
			{
				return new Resources(47, 0, 0, 0);
			}

			public DubaiCricketBat(Map owner) : base(owner, AppearsAfterKeyBuildingId) {}
		}

		class DubaiPen : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 9;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level101-FemalePens";
			}

			protected override string GetInitialString()
			{
				return "[4569]Dubai Female Pens 101-110";
			}

			protected override string GetGoalString()
			{
				return "[4566]Dubai: collect all pens 101-110";
			}

			protected override Resources GetRewardResources()
			{
				return Resources.Parse("45GG");
			}

			public DubaiPen(Map owner) : base(owner, AppearsAfterKeyBuildingId) {}
		}

		class DubaiCricketBall : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 10;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level111-CricketPlayerBalls";
			}

			protected override string GetInitialString()
			{
				return "[4568]Dubai Cricket Player Balls 111-120";
			}

			protected override string GetGoalString()
			{
				return "[4567]Dubai: collect all cricket balls 111-120";
			}

			protected override Resources GetRewardResources()
			{
				return new Resources(50, 0, 0, 0);
			}

			public DubaiCricketBall(Map owner) : base(owner, AppearsAfterKeyBuildingId) {}
		}

		/// <summary>
		/// Same four calls as the other cities, with the same event numbers and names as Cairo but
		/// different reward strings.
		/// </summary>
		public class Events : CityEvents
		{
			protected override void CreateGenericEvents()
			{
				// The fourth argument here is a single entry rather than a comma-separated pair.
				AddOffer(26, "Level26Offer", "500000H,700000D", "200C");
				AddOffer(92, "Level92Offer", "2000000H,2000000D", "15GG");
				// A spot's reward string can mix forms, as here, where a suffix-D or suffix-H
				// amount sits beside a GG entry in one list.
				AddSpot(43, "Level43Spot", "Level43_ChopperAni", "1500000H,35GG");
				AddSpot(89, "Level89-Spot", "Level89_PlaneAni", "1450000D,25GG");
			}
		}
	}
}
