/*
 * Sets up the Hong Kong map by overriding two Map hooks and nesting the city's collectible and
 * event types. SetupArrivalSplinePoints fixes the start of the arrival spline, and
 * CreateCollectibles builds one instance of each of ten nested collectible classes, passing this
 * map as owner. The level-1 collectible derives from ExtendedCollectible and can queue a one-time
 * character introduction. The other nine derive from AfterBuildingCollectible and differ only in
 * key-building id, widget name, strings and reward. Events supplies level-keyed offers and spots
 * through CityEvents.
 */
using System.Collections.Generic;
using Lime;
using Yuzu;

namespace Match.ScreensAndDialogs.Map
{
	public class HongKong : Map
	{
		/// <summary>
		/// Only the start point gets a position; the end point keeps whatever position it already
		/// has, and only its tangent angle is set to zero.
		/// </summary>
		protected override void SetupArrivalSplinePoints(SplinePoint startPoint, SplinePoint endPoint)
		{
			startPoint.Position = new Vector2(0.7f, 5);
			startPoint.TangentAngle = 0;
			startPoint.TangentWeight = 0;
			endPoint.TangentAngle = 0;
		}

		/// <summary>
		/// The constructed objects are discarded here, so whatever each instance does with the map
		/// has to happen inside its own constructor chain.
		/// </summary>
		protected override void CreateCollectibles()
		{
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

		/// <summary>
		/// Unlike the other nine collectibles, this one goes through ExtendedCollectible and can
		/// schedule an introduction of its character.
		/// </summary>
		class HongKongNunchuck: ExtendedCollectible
		{
			protected override string GetCharacterRootWidgetName() => "Level01-KungFuMasterNunchucks";
			protected override string GetInitialString() => "[5813]Hong Kong: Kung Fu Master asks for Nunchucks at level 1";
			protected override string GetGoalString() => "[5794]Hong Kong: collect all nunchuck";
			protected override Resources GetRewardResources() => Resources.Parse("65000H");
			/// <summary>
			/// Static, so it is shared by every HongKongNunchuck for the life of the process; once
			/// set, later constructions pass true to the base even when cityData.Levels is empty.
			/// </summary>
			static bool characterIntroduced;

			/// <summary>
			/// The second base argument is true when cityData.Levels has any entry or the character
			/// was already introduced; a city with no levels and no earlier introduction passes
			/// false.
			/// </summary>
			public HongKongNunchuck(Map owner)
				: base(owner, owner.cityData.Levels.Count > 0 || characterIntroduced, 0, null, null, null)
			{
				// The introduction is queued only while status is NotFound; any other status skips
				// it.
				if (status == Status.NotFound) {
					m.tasks.Add(IntroduceTask());
				}
			}

			/// <summary>
			/// The loop repeats while m.IsTopDialog() is false or m.camera is non-null, yielding
			/// 1.0f each time; because it is a do-while, at least one yield happens before the
			/// first check.
			/// </summary>
			IEnumerator<object> IntroduceTask()
			{
				do {
					yield return 1.0f;
				} while (!m.IsTopDialog() || m.camera != null);
				// If m.closing is set when the wait ends, neither the flag nor the introduction
				// happens, so a later construction with status NotFound and no levels queues the
				// task again.
				if (!m.closing) {
					characterIntroduced = true;
					IntroduceCharacter();
				}
			}
		}

		/// <summary>
		/// The id pairs with the level named in the initial string as level = 10 × id + 11, so 0
		/// gives 11 and 4 gives 51.
		/// </summary>
		class HongKongDolls : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 0;
			protected override string GetCharacterRootWidgetName() => "Level11-TeenageGirlDolls";
			protected override string GetInitialString() => "[5812]Hong Kong: Teenage Girl asks for Dolls at level 11";
			protected override string GetGoalString() => "[5795]Hong Kong: collect all dolls";
			protected override Resources GetRewardResources() => Resources.Parse("4GG");

			public HongKongDolls(Map owner)
				: base(owner, AppearsAfterKeyBuildingId, null, null, null)
			{
			}
		}

		class HongKongInvestingPrograms : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 1;
			protected override string GetCharacterRootWidgetName() => "Level21-BusinessmanInvestingPrograms";
			protected override string GetInitialString() => "[5811]Hong Kong: Businessman asks for Investing Programs at level 21";
			protected override string GetGoalString() => "[5796]Hong Kong: collect all investing programs";
			protected override Resources GetRewardResources() => Resources.Parse("3GG");

			public HongKongInvestingPrograms(Map owner)
				: base(owner, AppearsAfterKeyBuildingId, null, null, null)
			{
			}
		}

		class HongKongFightingFans : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 2;
			protected override string GetCharacterRootWidgetName() => "Level31-KungFuGirlFightingFans";
			protected override string GetInitialString() => "[5810]Hong Kong: Kung Fu Girl asks for Fighting Fans at level 31";
			protected override string GetGoalString() => "[5797]Hong Kong: collect all fighting fans";
			protected override Resources GetRewardResources() => Resources.Parse("10GG");

			public HongKongFightingFans(Map owner)
				: base(owner, AppearsAfterKeyBuildingId, null, null, null)
			{
			}
		}

		class HongKongThrowingStars : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 4;
			protected override string GetCharacterRootWidgetName() => "Level51-KungFuMasterThrowingStars";
			protected override string GetInitialString() => "[5809]Hong Kong: Kung Fu Master asks for Throwing Stars at level 51";
			protected override string GetGoalString() => "[5798]Hong Kong: collect all throwing stars";
			protected override Resources GetRewardResources() => Resources.Parse("5GG");

			public HongKongThrowingStars(Map owner)
				: base(owner, AppearsAfterKeyBuildingId, null, null, null)
			{
			}
		}

		class HongKongSmartphones : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 5;
			protected override string GetCharacterRootWidgetName() => "Level61-TeenageGirlSmartphones";
			protected override string GetInitialString() => "[5808]Hong Kong: Teenage Girl asks for Smartphones at level 61";
			protected override string GetGoalString() => "[5799]Hong Kong: collect all smartphones";
			protected override Resources GetRewardResources() => Resources.Parse("80000D");

			public HongKongSmartphones(Map owner)
				: base(owner, AppearsAfterKeyBuildingId, null, null, null)
			{
			}
		}

		class HongKongCommercialCompanies : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 6;
			protected override string GetCharacterRootWidgetName() => "Level71-BusinessmanCommercialCompanies";
			protected override string GetInitialString() => "[5807]Hong Kong: Businessman asks for Commercial Companies at level 71";
			protected override string GetGoalString() => "[5800]Hong Kong: collect all commercial companies";
			protected override Resources GetRewardResources() => Resources.Parse("150C");

			public HongKongCommercialCompanies(Map owner)
				: base(owner, AppearsAfterKeyBuildingId, null, null, null)
			{
			}
		}

		class HongKongSabers : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 8;
			protected override string GetCharacterRootWidgetName() => "Level91-KungFuGirlSabers";
			protected override string GetInitialString() => "[5806]Hong Kong: Kung Fu Girl asks for Sabers at level 91";
			protected override string GetGoalString() => "[5801]Hong Kong: collect all sabers";
			protected override Resources GetRewardResources() => Resources.Parse("3GG");

			public HongKongSabers(Map owner)
				: base(owner, AppearsAfterKeyBuildingId, null, null, null)
			{
			}
		}

		class HongKongPadComputers : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 9;
			protected override string GetCharacterRootWidgetName() => "Level101-TeenageGirlPadComputers";
			protected override string GetInitialString() => "[5805]Hong Kong: Teenage Girl asks for Pad Computers at level 101";
			protected override string GetGoalString() => "[5802]Hong Kong: collect all pad computers";
			protected override Resources GetRewardResources() => Resources.Parse("180C");

			public HongKongPadComputers(Map owner)
				: base(owner, AppearsAfterKeyBuildingId, null, null, null)
			{
			}
		}

		class HongKongElectronicTranslators : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 10;
			protected override string GetCharacterRootWidgetName() => "Level111-BusinessmanElectronicTranslators";
			protected override string GetInitialString() => "[5804]Hong Kong: Businessman asks for Electronic Translators at level 111";
			protected override string GetGoalString() => "[5803]Hong Kong: collect all electronic translators";
			protected override Resources GetRewardResources() => Resources.Parse("3GG");

			public HongKongElectronicTranslators(Map owner)
				: base(owner, AppearsAfterKeyBuildingId, null, null, null)
			{
			}
		}

		/// <summary>
		/// In each call the first argument equals the level number in the name that follows it, for
		/// example 13 with "Level13Offer".
		/// </summary>
		public class Events : CityEvents
		{
			protected override void CreateGenericEvents()
			{
				AddOffer(13, "Level13Offer", "125000D", "150C");
				// A comma in a string argument, as in "180000B,2GG", joins more than one entry in
				// the same number-and-letter form as the reward strings.
				AddOffer(97, "Level97Offer", "180000B,2GG", "220C");
				// AddSpot takes an animation name between the widget name and the string; the New
				// Delhi events reuse both of these animation names.
				AddSpot(42, "Level42-Spot", "Level46_PlaneAni", "100000B,2GG");
				AddSpot(89, "Level89Spot", "Level84_ChopperAni", "140000H,4GG");
			}
		}
	}
}
