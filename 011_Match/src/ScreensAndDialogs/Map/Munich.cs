/*
 * Defines the Munich map: the start point of its arrival spline and ten nested collectible types,
 * which CreateCollectibles builds in a fixed order with the map as owner. The first, MunichBook,
 * derives from ExtendedCollectible and queues an introduction task when its status is Active,
 * guarded by a static flag shared across the process. The other nine derive from
 * AfterBuildingCollectible and pass fixed key-building ids. Unlike Mumbai, it declares no config
 * tables and no KBUpgrades override, and its collectibles leave the dialog marker name and icon
 * path to inherited members.
 */
namespace Match.ScreensAndDialogs.Map
{


	public class Munich : Map
	{
		/// <summary>
		/// The start point goes to (0, 6.5) with zero tangent angle and weight. The end point only
		/// gets a zero tangent angle, and its position is left as passed in.
		/// </summary>
		protected override void SetupArrivalSplinePoints(Lime.SplinePoint startPoint, Lime.SplinePoint endPoint)
		{
			startPoint.Position = new Lime.Vector2(0f, 6.5f);
			startPoint.TangentAngle = 0;
			startPoint.TangentWeight = 0;
			endPoint.TangentAngle = 0;
		}

		/// <summary>
		/// Constructs ten collectibles in rising level order and discards each reference.
		/// </summary>
		protected override void CreateCollectibles()
		{
			new MunichBook(this);
			new MunichGildedApples(this);
			new MunichGoldenNuts(this);
			new MunichBunches(this);
			new MunichCherries(this);
			new MunichFirework(this);
			new MunichSoldiers(this);
			new MunichSeeds(this);
			new MunichBags(this);
			new MunichCannons(this);
		}

		/// <summary>
		/// characterIntroduced is static to this nested class. Every MunichBook in the process
		/// shares it, and it is separate from the Mumbai flag of the same name.
		/// </summary>
		class MunichBook : ExtendedCollectible
		{
			static bool characterIntroduced;

			protected override string GetCharacterRootWidgetName() { return "Level01-BaronMunchausenBook"; }

			protected override string GetInitialString() { return "[8645]Munich: Baron Munchausen asks for books at level 1"; }
			protected override string GetGoalString() { return "[8646]Munich: collect all books"; }

			/// <summary>
			/// The second base argument is true if the city has any levels or the flag is already
			/// set. IntroduceTask is queued only when status is Active.
			/// </summary>
			public MunichBook(Map owner) : base(owner, owner.cityData.Levels.Count > 0 || characterIntroduced, itemsCount: 10)
			{
				if (status == CollectibleStatus.Active) {
					m.Root.Tasks.Add(IntroduceTask);
				}
			}

			System.Collections.Generic.IEnumerator<object> IntroduceTask()
			{
				// Waits, yielding 1f per pass, until m.IsTopDialog() is true and no camera target
				// widget is set. If m.closing is true by then, the flag stays false and no
				// introduction happens.
				do yield return 1f; while (!m.IsTopDialog() || m.Camera.CameraTargetWidget != null);
				if (!m.closing) {
					characterIntroduced = true;
					IntroduceCharacter();
				}
			}

		}

		/// <summary>
		/// Uses the same ids as Mumbai (0, 1, 2, 4, 5, 6, 8, 9, 10) and the same 10 × id + 11 level
		/// in each widget name. For example, id 5 gives Level61-SternsingerFirework.
		/// </summary>
		class MunichGildedApples : AfterBuildingCollectible
		{
			protected const int AppearsAfterKeyBuildingId = 0;
			protected override string GetCharacterRootWidgetName() { return "Level11-SternsingerGildedApples"; }

			protected override string GetInitialString() { return "[8647]Munich: Sternsinger asks for gilded apples at level 11"; }
			protected override string GetGoalString() { return "[8648]Munich: collect all gilded apples"; }

			/// <summary>
			/// Every collectible in this file passes itemsCount 10; the constructor body adds
			/// nothing.
			/// </summary>
			public MunichGildedApples(Map owner) : base(owner, AppearsAfterKeyBuildingId, itemsCount: 10)
			{
			}

		}

		class MunichGoldenNuts : AfterBuildingCollectible
		{
			protected const int AppearsAfterKeyBuildingId = 1;
			protected override string GetCharacterRootWidgetName() { return "Level21-NutcrackerGoldenNuts"; }

			protected override string GetInitialString() { return "[8649]Munich: Nutcracker asks for golden nuts at level 21"; }
			protected override string GetGoalString() { return "[8650]Munich: collect all golden nuts"; }

			public MunichGoldenNuts(Map owner) : base(owner, AppearsAfterKeyBuildingId, itemsCount: 10)
			{
			}

		}

		class MunichBunches : AfterBuildingCollectible
		{
			protected const int AppearsAfterKeyBuildingId = 2;
			protected override string GetCharacterRootWidgetName() { return "Level31-SnowWhiteBunches"; }

			protected override string GetInitialString() { return "[8651]Munich: Snow White asks for bunches at level 31"; }
			protected override string GetGoalString() { return "[8652]Munich: collect all bunches"; }

			public MunichBunches(Map owner) : base(owner, AppearsAfterKeyBuildingId, itemsCount: 10)
			{
			}

		}

		class MunichCherries : AfterBuildingCollectible
		{
			/// <summary>
			/// Jumps from id 2 to id 4, so no class uses id 3 or level 41.
			/// </summary>
			protected const int AppearsAfterKeyBuildingId = 4;
			protected override string GetCharacterRootWidgetName() { return "Level51-BaronMunchausenCherries"; }

			protected override string GetInitialString() { return "[8653]Munich: Baron Munchausen asks for cherries at level 51"; }
			protected override string GetGoalString() { return "[8654]Munich: collect all cherries"; }

			public MunichCherries(Map owner) : base(owner, AppearsAfterKeyBuildingId, itemsCount: 10)
			{
			}

		}

		class MunichFirework : AfterBuildingCollectible
		{
			protected const int AppearsAfterKeyBuildingId = 5;
			protected override string GetCharacterRootWidgetName() { return "Level61-SternsingerFirework"; }

			protected override string GetInitialString() { return "[8655]Munich: Sternsinger asks for fireworks at level 61"; }
			protected override string GetGoalString() { return "[8656]Munich: collect all fireworks"; }

			public MunichFirework(Map owner) : base(owner, AppearsAfterKeyBuildingId, itemsCount: 10)
			{
			}

		}

		class MunichSoldiers : AfterBuildingCollectible
		{
			protected const int AppearsAfterKeyBuildingId = 6;
			protected override string GetCharacterRootWidgetName() { return "Level71-NutcrackerSoldiers"; }

			protected override string GetInitialString() { return "[8657]Munich: Nutcracker asks for soldiers at level 71"; }
			protected override string GetGoalString() { return "[8658]Munich: collect all soldiers"; }

			public MunichSoldiers(Map owner) : base(owner, AppearsAfterKeyBuildingId, itemsCount: 10)
			{
			}

		}

		class MunichSeeds : AfterBuildingCollectible
		{
			/// <summary>
			/// Jumps from id 6 to id 8, so no class uses id 7 or level 81; Level91 equals 10 × 8 +
			/// 11.
			/// </summary>
			protected const int AppearsAfterKeyBuildingId = 8;
			protected override string GetCharacterRootWidgetName() { return "Level91-SnowWhiteSeeds"; }

			protected override string GetInitialString() { return "[8659]Munich: Snow White asks for seeds at level 91"; }
			protected override string GetGoalString() { return "[8660]Munich: collect all seeds"; }

			public MunichSeeds(Map owner) : base(owner, AppearsAfterKeyBuildingId, itemsCount: 10)
			{
			}

		}

		class MunichBags : AfterBuildingCollectible
		{
			protected const int AppearsAfterKeyBuildingId = 9;
			protected override string GetCharacterRootWidgetName() { return "Level101-BaronMunchausenBags"; }

			protected override string GetInitialString() { return "[8661]Munich: Baron Munchausen asks for bags at level 101"; }
			protected override string GetGoalString() { return "[8662]Munich: collect all bags"; }

			public MunichBags(Map owner) : base(owner, AppearsAfterKeyBuildingId, itemsCount: 10)
			{
			}

		}

		class MunichCannons : AfterBuildingCollectible
		{
			/// <summary>
			/// The highest id here; Level111 equals 10 × 10 + 11.
			/// </summary>
			protected const int AppearsAfterKeyBuildingId = 10;
			protected override string GetCharacterRootWidgetName() { return "Level111-NutcrackerCannons"; }

			protected override string GetInitialString() { return "[8663]Munich: Nutcracker asks for cannons at level 111"; }
			protected override string GetGoalString() { return "[8664]Munich: collect all cannons"; }

			public MunichCannons(Map owner) : base(owner, AppearsAfterKeyBuildingId, itemsCount: 10)
			{
			}

		}

	}

}
