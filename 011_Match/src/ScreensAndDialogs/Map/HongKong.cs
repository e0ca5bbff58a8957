/*
 * Sets up the Hong Kong city map: offers and spots tied to levels, ten collectible sets with their
 * character widgets, request and goal strings and rewards, and the arrival spline.
 * CreateGenericEvents registers the events, CreateCollectibles builds every collectible with this
 * map as owner, and SetupArrivalSplinePoints shapes both ends of the spline. HongKongNunchuck is
 * introduced by a task that waits until the map is idle. Each other set passes a key building id
 * to its base. All of them pass null for the metadata config argument and supply their widget name
 * and strings through overrides.
 */
using System.Collections.Generic;
using Lime;
using TravelMatch;
using TravelMatch.Types.Configs;

namespace Match.ScreensAndDialogs.Map
{
	public class HongKong : Map
	{
		public class Events : CityEvents
		{
			protected override void CreateGenericEvents()
			{
				// Offers sit at levels 13 and 97, spots at 42 and 89. Each spot's cutscene path is
				// its name plus "/CutScene".
				AddOffer(13, "Level13-Offer", "125000D", "150C");
				AddOffer(97, "Level97-Offer", "180000B,2GG", "220C");
				AddSpot(42, "Level42-Spot", "Level42-Spot/CutScene", "100000B,2GG");
				AddSpot(89, "Level89-Spot", "Level89-Spot/CutScene", "140000H,4GG");
			}
		}

		class HongKongNunchuck : ExtendedCollectible
		{
			/// <summary>
			/// The flag is static, so one successful introduction counts for every later
			/// HongKongNunchuck, even if cityData.Levels is then empty.
			/// </summary>
			static bool characterIntroduced;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level01-KungFuMasterNunchucks";
			}

			protected override string GetInitialString()
			{
				// The string is returned exactly as written, bracketed prefix included.
				return "[5813]Hong Kong: Kung Fu Master asks for Nunchucks at level 1";
			}

			protected override string GetGoalString()
			{
				return "[5794]Hong Kong: collect all nunchuck";
			}

			protected override Resources GetRewardResources()
			{
				return Resources.Parse("65000H");
			}

			/// <summary>
			/// The second base argument combines existing level data with the static flag, so it is
			/// false only when both are absent. While status is Closed after the base constructor,
			/// the introduction is queued on the map root's tasks.
			/// </summary>
			public HongKongNunchuck(Map owner)
				: base(owner, owner.cityData.Levels.Count > 0 || characterIntroduced, 0, null, null,null,10, false, null)
			{
				if (status == Status.Closed) {
					m.Root.Tasks.Add(() => IntroduceTask());
				}
			}

			/// <summary>
			/// Yields 1f per pass and loops while the map is not the top dialog or a camera target
			/// widget is set. If the map is closing when the loop ends, the character is not
			/// introduced and the flag stays false.
			/// </summary>
			IEnumerator<object> IntroduceTask() {
				do {
					yield return 1f;
				} while (!m.IsTopDialog() || m.Camera.CameraTargetWidget != null);
				if (!m.closing) {
					characterIntroduced = true;
					IntroduceCharacter();
				}
			}
		}

		class HongKongDolls : AfterBuildingCollectible
		{
			/// <summary>
			/// Key building id handed to the base. The ids here are 0, 1, 2, 4, 5, 6, 8, 9 and 10.
			/// </summary>
			const int AppearsAfterKeyBuildingId = 0;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level11-TeenageGirlDolls";
			}

			protected override string GetInitialString()
			{
				return "[5812]Hong Kong: Teenage Girl asks for Dolls at level 11";
			}

			protected override string GetGoalString()
			{
				return "[5795]Hong Kong: collect all dolls";
			}

			protected override Resources GetRewardResources()
			{
				return Resources.Parse("4GG");
			}

			/// <summary>
			/// Passes null for the metadata config argument. The other arguments are the same
			/// across the after-building sets.
			/// </summary>
			public HongKongDolls(Map owner)
				: base(owner, AppearsAfterKeyBuildingId, null, null, null, 10, false, null)
			{
			}
		}

		class HongKongInvestingPrograms : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 1;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level21-BusinessmanInvestingPrograms";
			}

			protected override string GetInitialString()
			{
				return "[5811]Hong Kong: Businessman asks for Investing Programs at level 21";
			}

			protected override string GetGoalString()
			{
				return "[5796]Hong Kong: collect all investing programs";
			}

			protected override Resources GetRewardResources()
			{
				return Resources.Parse("3GG");
			}

			public HongKongInvestingPrograms(Map owner)
				: base(owner, AppearsAfterKeyBuildingId, null, null, null, 10, false, null)
			{
			}
		}

		class HongKongFightingFans : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 2;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level31-KungFuGirlFightingFans";
			}

			protected override string GetInitialString()
			{
				return "[5810]Hong Kong: Kung Fu Girl asks for Fighting Fans at level 31";
			}

			protected override string GetGoalString()
			{
				return "[5797]Hong Kong: collect all fighting fans";
			}

			protected override Resources GetRewardResources()
			{
				return Resources.Parse("10GG");
			}

			public HongKongFightingFans(Map owner)
				: base(owner, AppearsAfterKeyBuildingId, null, null, null, 10, false, null)
			{
			}
		}

		class HongKongThrowingStars : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 4;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level51-KungFuMasterThrowingStars";
			}

			protected override string GetInitialString()
			{
				return "[5809]Hong Kong: Kung Fu Master asks for Throwing Stars at level 51";
			}

			protected override string GetGoalString()
			{
				return "[5798]Hong Kong: collect all throwing stars";
			}

			protected override Resources GetRewardResources()
			{
				return Resources.Parse("5GG");
			}

			public HongKongThrowingStars(Map owner)
				: base(owner, AppearsAfterKeyBuildingId, null, null, null, 10, false, null)
			{
			}
		}

		class HongKongSmartphones : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 5;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level61-TeenageGirlSmartphones";
			}

			protected override string GetInitialString()
			{
				return "[5808]Hong Kong: Teenage Girl asks for Smartphones at level 61";
			}

			protected override string GetGoalString()
			{
				return "[5799]Hong Kong: collect all smartphones";
			}

			protected override Resources GetRewardResources()
			{
				return Resources.Parse("80000D");
			}

			public HongKongSmartphones(Map owner)
				: base(owner, AppearsAfterKeyBuildingId, null, null, null, 10, false, null)
			{
			}
		}

		class HongKongCommercialCompanies : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 6;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level71-BusinessmanCommercialCompanies";
			}

			protected override string GetInitialString()
			{
				return "[5807]Hong Kong: Businessman asks for Commercial Companies at level 71";
			}

			protected override string GetGoalString()
			{
				return "[5800]Hong Kong: collect all commercial companies";
			}

			protected override Resources GetRewardResources()
			{
				return Resources.Parse("150C");
			}

			public HongKongCommercialCompanies(Map owner)
				: base(owner, AppearsAfterKeyBuildingId, null, null, null, 10, false, null)
			{
			}
		}

		class HongKongSabers : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 8;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level91-KungFuGirlSabers";
			}

			protected override string GetInitialString()
			{
				return "[5806]Hong Kong: Kung Fu Girl asks for Sabers at level 91";
			}

			protected override string GetGoalString()
			{
				return "[5801]Hong Kong: collect all sabers";
			}

			protected override Resources GetRewardResources()
			{
				return Resources.Parse("3GG");
			}

			public HongKongSabers(Map owner)
				: base(owner, AppearsAfterKeyBuildingId, null, null, null, 10, false, null)
			{
			}
		}

		class HongKongPadComputers : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 9;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level101-TeenageGirlPadComputers";
			}

			protected override string GetInitialString()
			{
				return "[5805]Hong Kong: Teenage Girl asks for Pad Computers at level 101";
			}

			protected override string GetGoalString()
			{
				return "[5802]Hong Kong: collect all pad computers";
			}

			protected override Resources GetRewardResources()
			{
				return Resources.Parse("180C");
			}

			public HongKongPadComputers(Map owner)
				: base(owner, AppearsAfterKeyBuildingId, null, null, null, 10, false, null)
			{
			}
		}

		class HongKongElectronicTranslators : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 10;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level111-BusinessmanElectronicTranslators";
			}

			protected override string GetInitialString()
			{
				return "[5804]Hong Kong: Businessman asks for Electronic Translators at level 111";
			}

			protected override string GetGoalString()
			{
				return "[5803]Hong Kong: collect all electronic translators";
			}

			protected override Resources GetRewardResources()
			{
				return Resources.Parse("3GG");
			}

			public HongKongElectronicTranslators(Map owner)
				: base(owner, AppearsAfterKeyBuildingId, null, null, null, 10, false, null)
			{
			}
		}

		protected override void SetupArrivalSplinePoints(SplinePoint startPoint, SplinePoint endPoint)
		{
			// Sets the start point to (0.7, 5.0) and zeroes its tangent angle and weight. Only the
			// end point's tangent angle is set.
			startPoint.Position = new Vector2(0.7f, 5.0f);
			startPoint.TangentAngle = 0.0f;
			startPoint.TangentWeight = 0.0f;
			endPoint.TangentAngle = 0.0f;
		}

		/// <summary>
		/// No handler is added to CustomBuiltKeyBuildingSetup here, so key buildings get no custom
		/// built animation from this map.
		/// </summary>
		protected override void CreateCollectibles()
		{
			// The instances are not stored. The nunchuck set is built first, then the others in
			// ascending key building id.
			new HongKongNunchuck(this);
			new HongKongDolls(this);
			new HongKongInvestingPrograms(this);
			new HongKongFightingFans(this);
			new HongKongThrowingStars(this);
			new HongKongSmartphones(this);
			new HongKongCommercialCompanies(this);
			new HongKongSabers(this);
			new HongKongPadComputers(this);
			new HongKongElectronicTranslators(this);
		}
	}
}
