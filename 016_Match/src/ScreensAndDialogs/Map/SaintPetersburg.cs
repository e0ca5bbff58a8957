/*
 * Sets up the Saint Petersburg city map with ten collectibles, an Events set, a greeting clip and
 * the arrival curve's start. The cakes collectible derives from ExtendedCollectible. It can show
 * once the city has level data or a static flag is set, and a task introduces it once the map is
 * the top dialog with no camera set. The other nine derive from AfterBuildingCollectible and pass
 * the base only a key building index. Rewards and event prices here are text strings read by
 * Resources.Parse, not config values.
 */
using System.Collections;
using System.Collections.Generic;
using Lime;
using Square;

namespace Match.ScreensAndDialogs.Map
{
	public class SaintPetersburg : Map
	{
		/// <summary>
		/// Level-0 collectible, the only one in this city not tied to a key building.
		/// </summary>
		private class SaintPetersburgCakes : ExtendedCollectible
		{
			/// <summary>
			/// Static, so once set, later SaintPetersburg maps in the same run pass true to the
			/// base even with no city levels.
			/// </summary>
			private static bool characterIntroduced;
			protected override string GetCharacterRootWidgetName()
			{
				return "Level1-Rasputin";
			}
			protected override string GetInitialString()
			{
				return "[3209]Rasputin Cakes Bubble text";
			}

			protected override string GetGoalString()
			{
				return "[3190]Saint-Petersburg: collect all cakes";
			}
			protected override Resources GetRewardResources()
			{
				// Parsed from a fixed string on every call rather than read from config.
				return Resources.Parse("50GG");
			}
			/// <summary>
			/// When the status is not Appeared, nothing else is done to the map.
			/// </summary>
			public SaintPetersburgCakes(Map owner) : base(owner, owner.cityData.Levels.Count > 0 || characterIntroduced, 0)
			{
				if (status == Status.Appeared) {
					m.tasks.Add(IntroduceTask());
				}
			}
			/// <summary>
			/// Waits one yielded 1f step at a time until the map is the top dialog and m.camera is
			/// null. If the map is closing by then, the flag stays false and the character is not
			/// introduced.
			/// </summary>
			private IEnumerator<object> IntroduceTask()
			{
				do {
					yield return 1f;
				} while (!m.IsTopDialog() || m.camera != null);
				if (!m.closing) {
					characterIntroduced = true;
					IntroduceCharacter();
				}
			}
		}
		/// <summary>
		/// Key building 0. This class only supplies the character widget name, the strings and the
		/// parsed reward; the index goes straight to the base.
		/// </summary>
		private class SaintPetersburgRibbons : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 0;
			protected override string GetCharacterRootWidgetName()
			{
				return "Level11-RussianGirl";
			}
			protected override string GetInitialString()
			{
				return "[3208]Russiam Girl Ribbon bubble text";
			}
			protected override string GetGoalString()
			{
				return "[3191]Saint-Petersburg: collect all ribbons";
			}
			protected override Resources GetRewardResources()
			{
				return Resources.Parse("2 000 000D");
			}
			public SaintPetersburgRibbons(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}
		/// <summary>
		/// Key building 1, with the sailor widget at level 21.
		/// </summary>
		private class SaintPetersburgRopes : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 1;
			protected override string GetCharacterRootWidgetName()
			{
				return "Level21-Sailor";
			}
			protected override string GetInitialString()
			{
				return "[3207]Sailor Ropes bubble text";
			}
			protected override string GetGoalString()
			{
				return "[3192]Saint-Petersburg: collect all ropes";
			}
			protected override Resources GetRewardResources()
			{
				return Resources.Parse("2 000 000H");
			}
			public SaintPetersburgRopes(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}
		/// <summary>
		/// Key building 2, with the Rasputin widget at level 31.
		/// </summary>
		private class SaintPetersburgSamovars : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 2;
			protected override string GetCharacterRootWidgetName()
			{
				return "Level31-Rasputin";
			}
			protected override string GetInitialString()
			{
				return "[3206]Rasputin Samovar bubble text";
			}
			protected override string GetGoalString()
			{
				return "[3193]Saint-Petersburg: collect all samovars";
			}
			protected override Resources GetRewardResources()
			{
				return Resources.Parse("45GG");
			}
			public SaintPetersburgSamovars(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}
		/// <summary>
		/// Key building 4, with the ballet dancer widget at level 51.
		/// </summary>
		private class SaintPetersburgBalletShoes : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 4;
			protected override string GetCharacterRootWidgetName()
			{
				return "Level51-BalletDancer";
			}
			protected override string GetInitialString()
			{
				return "[3205]Ballet Dancer Shoes bubble text";
			}
			protected override string GetGoalString()
			{
				return "[3194]Saint-Petersburg: collect all ballet shoes";
			}
			protected override Resources GetRewardResources()
			{
				return Resources.Parse("50GG");
			}
			public SaintPetersburgBalletShoes(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}
		/// <summary>
		/// Key building 5, with the sailor widget at level 61.
		/// </summary>
		private class SaintPetersburgShipsBells : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 5;
			protected override string GetCharacterRootWidgetName()
			{
				return "Level61-Sailor";
			}
			protected override string GetInitialString()
			{
				return "[3204]Sailor Bells bubble text";
			}
			protected override string GetGoalString()
			{
				return "[3195]Saint-Petersburg: collect all ship's bells";
			}
			protected override Resources GetRewardResources()
			{
				return Resources.Parse("1 000 000D");
			}
			public SaintPetersburgShipsBells(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}
		/// <summary>
		/// Key building 6, with the Rasputin widget at level 71.
		/// </summary>
		private class SaintPetersburgBalalaikas : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 6;
			protected override string GetCharacterRootWidgetName()
			{
				return "Level71-Rasputin";
			}
			protected override string GetInitialString()
			{
				return "[3203]Rasputin Balalaikas bubble text";
			}
			protected override string GetGoalString()
			{
				return "[3196]Saint-Petersburg: collect all balalaikas";
			}
			protected override Resources GetRewardResources()
			{
				return Resources.Parse("2 000 000H");
			}
			public SaintPetersburgBalalaikas(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}
		/// <summary>
		/// Key building 8, with the girl widget at level 91.
		/// </summary>
		private class SaintPetersburgNeckHandkerchiefs : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 8;
			protected override string GetCharacterRootWidgetName()
			{
				return "Level91-RussianGirl";
			}
			protected override string GetInitialString()
			{
				return "[3202]Russiam Girl Handkerchiefs bubble text";
			}
			protected override string GetGoalString()
			{
				return "[3197]Saint-Petersburg: collect all neck handkerchiefs";
			}
			protected override Resources GetRewardResources()
			{
				return Resources.Parse("55GG");
			}
			public SaintPetersburgNeckHandkerchiefs(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}
		/// <summary>
		/// Key building 9, with the ballet dancer widget at level 101.
		/// </summary>
		private class SaintPetersburgBalletSkirts : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 9;
			protected override string GetCharacterRootWidgetName()
			{
				return "Level101-BalletDancer";
			}
			protected override string GetInitialString()
			{
				return "[3201]Ballet Dancer Skirts bubble text";
			}
			protected override string GetGoalString()
			{
				return "[3198]Saint-Petersburg: collect all ballet skirts";
			}
			protected override Resources GetRewardResources()
			{
				return Resources.Parse("600C");
			}
			public SaintPetersburgBalletSkirts(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}
		/// <summary>
		/// Key building 10, with the sailor widget at level 111.
		/// </summary>
		private class SaintPetersburgProps : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 10;
			protected override string GetCharacterRootWidgetName()
			{
				return "Level111-Sailor";
			}
			protected override string GetInitialString()
			{
				return "[3200]Sailor Props bubble text";
			}

			protected override string GetGoalString()
			{
				return "[3199]Saint-Petersburg: collect all props to repair the ships";
			}
			protected override Resources GetRewardResources()
			{
				return Resources.Parse("45GG");
			}
			public SaintPetersburgProps(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}
		/// <summary>
		/// Uses the string overloads of AddOffer and AddSpot. Amounts are written as text in the
		/// same form that GetRewardResources passes to Resources.Parse.
		/// </summary>
		public class Events : CityEvents
		{
			protected override void CreateGenericEvents()
			{
				// Each offer gets a level number, a marker widget name and two amount strings. The
				// calls are not in level order.
				AddOffer(18, "Level18-Offer", "1 500 000B, 35GG", "350C");
				AddOffer(51, "Level51-Offer", "1 250 000H", "300C");
				AddOffer(119, "Level119-Offer", "1 500 000D", "250C");
				// The spot at level 69 takes a marker name, an animation name and one amount
				// string.
				AddSpot(69, "Level69-Spot", "Level_69_ChopperAni", "1 500 000B");
			}
		}
		public SaintPetersburg()
		{
		}
		/// <summary>
		/// Picks a random voice-over clip from the SPB/Welcome folder and returns its Sound.
		/// </summary>
		protected override Sound PlayGreetings()
		{
			return Toolbox.PlayRandomVOFromFolder("SPB/Welcome");
		}
		/// <summary>
		/// The start x is 5f here, against 4 in Rome. endPoint is not changed.
		/// </summary>
		protected override void SetupArrivalSplinePoints(SplinePoint startPoint, SplinePoint endPoint)
		{
			startPoint.Position = new Vector2(5f, 0);
			startPoint.TangentAngle = 85.10675f;
			startPoint.TangentWeight = 0.726415f;
		}
		/// <summary>
		/// Constructs one of each collectible and keeps no reference to them.
		/// </summary>
		protected override void CreateCollectibles()
		{
			new SaintPetersburgCakes(this);
			new SaintPetersburgRibbons(this);
			new SaintPetersburgRopes(this);
			new SaintPetersburgSamovars(this);
			new SaintPetersburgBalletShoes(this);
			new SaintPetersburgShipsBells(this);
			new SaintPetersburgBalalaikas(this);
			new SaintPetersburgNeckHandkerchiefs(this);
			new SaintPetersburgBalletSkirts(this);
			new SaintPetersburgProps(this);
		}
	}
}
