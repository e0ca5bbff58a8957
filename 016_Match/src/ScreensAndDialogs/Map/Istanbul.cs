/*
 * Defines the Istanbul map as a Map subclass with ten nested collectibles, each naming a character
 * widget and supplying two tagged strings and a reward through Resources.Parse. CreateCollectibles
 * builds one of each with this map as owner. SetupArrivalSplinePoints fixes where the arrival
 * spline starts, and Events registers two offers and two spots. The first collectible is an
 * ExtendedCollectible whose introduction, when still locked, waits in a coroutine on the map's
 * task list until the map is the top dialog with no camera. The other nine only pass an integer
 * constant to AfterBuildingCollectible.
 */
using System;
using System.Collections.Generic;
using GameProgression;
using GameServices;
using Lime;
using LightObject = Lime.Object;

namespace Match.ScreensAndDialogs.Map
{
	public class Istanbul : Map
	{
		/// <summary>
		/// The city's first collectible; it decides its own unlocked flag for ExtendedCollectible
		/// and passes zero as the third argument.
		/// </summary>
		private class IstanbulPiecesOfMeat : ExtendedCollectible
		{
			/// <summary>
			/// Static, so its value outlives this map instance and applies to every
			/// IstanbulPiecesOfMeat created later in the process.
			/// </summary>
			static bool characterIntroduced;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level01-ShopOwnerMeat";
			}

			protected override string GetInitialString()
			{
				return "[5084]Istanbul: collectible level 1 -  Pieces of meat";
			}

			protected override string GetGoalString()
			{
				return "[5065]Istanbul: collect all meat pieces";
			}

			protected override Resources GetRewardResources()
			{
				return Resources.Parse("50GG");
			}

			/// <summary>
			/// The flag is false only while the city has no levels and no introduction has run.
			/// Example: Levels.Count 0 with the flag unset gives false; Levels.Count 3 gives true
			/// whatever the flag holds.
			/// </summary>
			public IstanbulPiecesOfMeat(Map owner)
				: base(owner,
					   owner.cityData.Levels.Count > 0 || characterIntroduced,
					   0)
			{
				// The base constructor has already set status; the introduction task is added only
				// when that status is Locked.
				if (status == Status.Locked) {
					m.tasks.Add(IntroduceTask());
				}
			}

			/// <summary>
			/// Coroutine advanced by the map's task list. It yields 1.0f per step while waiting,
			/// then records the introduction and shows it unless the map is closing.
			/// </summary>
			IEnumerator<object> IntroduceTask()
			{
				// The first yield is unconditional. The loop exits only when, at one check,
				// IsTopDialog returns true and camera is null.
				do {
					yield return 1.0f;
				} while (!m.IsTopDialog() || m.camera != null);
				// When the map is closing, nothing is recorded, so the next construction with zero
				// levels queues the task again.
				if (!m.closing) {
					// The flag is set before IntroduceCharacter is called, so it is already true
					// even if that call does not complete.
					characterIntroduced = true;
					IntroduceCharacter();
				}
			}
		}

		/// <summary>
		/// One of nine AfterBuildingCollectible classes here that only override strings and a
		/// reward and forward a constant to the base.
		/// </summary>
		private class IstanbulSetsOfMakeup : AfterBuildingCollectible
		{
			/// <summary>
			/// The sole extra argument to the base constructor; this file uses 0, 1, 2, 4, 5, 6, 8,
			/// 9 and 10, so 3 and 7 are assigned to no collectible.
			/// </summary>
			private const int AppearsAfterKeyBuildingId = 0;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level11-MissTurkeyMakeup";
			}

			protected override string GetInitialString()
			{
				return "[5083]Istanbul: collectible level 11 -  Sets of makeup";
			}

			protected override string GetGoalString()
			{
				return "[5066]Istanbul: collect all makeup sets";
			}

			protected override Resources GetRewardResources()
			{
				return Resources.Parse("45GG");
			}

			public IstanbulSetsOfMakeup(Map owner)
				: base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		private class IstanbulBooks : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 1;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level21-GirlBooks";
			}

			protected override string GetInitialString()
			{
				return "[5082]Istanbul: collectible level 21 -  Books";
			}

			protected override string GetGoalString()
			{
				return "[5067]Istanbul: collect all books";
			}

			protected override Resources GetRewardResources()
			{
				return Resources.Parse("3000000D");
			}

			public IstanbulBooks(Map owner)
				: base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		private class IstanbulChocolates : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 2;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level31-TurkishBoyChocolates";
			}

			protected override string GetInitialString()
			{
				return "[5081]Istanbul: collectible level 31 -  Chocolates";
			}

			protected override string GetGoalString()
			{
				return "[5068]Istanbul: collect all chocolates";
			}

			protected override Resources GetRewardResources()
			{
				return Resources.Parse("3000000H");
			}

			public IstanbulChocolates(Map owner)
				: base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		private class IstanbulKnives : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 4;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level51-ShopOwnerKnives";
			}

			protected override string GetInitialString()
			{
				return "[5080]Istanbul: collectible level 51 -  Knives";
			}

			protected override string GetGoalString()
			{
				return "[5069]Istanbul: collect all knives";
			}

			protected override Resources GetRewardResources()
			{
				return Resources.Parse("45GG");
			}

			public IstanbulKnives(Map owner)
				: base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		private class IstanbulCylinders : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 5;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level61-MissTurkeyCylinders";
			}

			protected override string GetInitialString()
			{
				return "[5079]Istanbul: collectible level 61 -  Cylinders";
			}

			protected override string GetGoalString()
			{
				return "[5070]Istanbul: collect all cylinders";
			}

			protected override Resources GetRewardResources()
			{
				return Resources.Parse("50GG");
			}

			public IstanbulCylinders(Map owner)
				: base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		private class IstanbulTinSoldiers : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 6;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level71-TurkishBoySoldiers";
			}

			protected override string GetInitialString()
			{
				return "[5078]Istanbul: collectible level 71 -  Tin soldiers";
			}

			protected override string GetGoalString()
			{
				return "[5071]Istanbul: collect all tin soldiers";
			}

			protected override Resources GetRewardResources()
			{
				return Resources.Parse("3000000B");
			}

			public IstanbulTinSoldiers(Map owner)
				: base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		private class IstanbulRhinestones : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 8;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level91-MissTurkeyRhinestone";
			}

			protected override string GetInitialString()
			{
				return "[5077]Istanbul: collectible level 91 -  Rhinestones";
			}

			protected override string GetGoalString()
			{
				return "[5072]Istanbul: collect all rhinestones";
			}

			protected override Resources GetRewardResources()
			{
				return Resources.Parse("60GG");
			}

			public IstanbulRhinestones(Map owner)
				: base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		private class IstanbulWatch : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 9;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level101-GirlWatch";
			}

			protected override string GetInitialString()
			{
				return "[5076]Istanbul: collectible level 101 -  Watch";
			}

			protected override string GetGoalString()
			{
				return "[5073]Istanbul: collect all watches";
			}

			protected override Resources GetRewardResources()
			{
				return Resources.Parse("3000000D");
			}

			public IstanbulWatch(Map owner)
				: base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		private class IstanbulInterestingTales : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 10;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level111-TurkishBoyBook";
			}

			protected override string GetInitialString()
			{
				return "[5075]Istanbul: collectible level 111 -  Interesting tales";
			}

			protected override string GetGoalString()
			{
				return "[5074]Istanbul: collect all interesting tales";
			}

			protected override Resources GetRewardResources()
			{
				return Resources.Parse("50GG");
			}

			public IstanbulInterestingTales(Map owner)
				: base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		/// <summary>
		/// Moves the spline start to (3.5, 2) with a zero tangent angle and weight. The end point's
		/// position is left as passed in and only its tangent angle is zeroed.
		/// </summary>
		protected override void SetupArrivalSplinePoints(SplinePoint startPoint, SplinePoint endPoint)
		{
			startPoint.Position = new Vector2(3.5f, 2);
			startPoint.TangentAngle = 0;
			startPoint.TangentWeight = 0;
			endPoint.TangentAngle = 0;
		}

		/// <summary>
		/// Each collectible is constructed with this map as owner and the reference is not kept in
		/// this method.
		/// </summary>
		protected override void CreateCollectibles()
		{
			new IstanbulPiecesOfMeat(this);
			new IstanbulSetsOfMakeup(this);
			new IstanbulBooks(this);
			new IstanbulChocolates(this);
			new IstanbulKnives(this);
			new IstanbulCylinders(this);
			new IstanbulTinSoldiers(this);
			new IstanbulRhinestones(this);
			new IstanbulWatch(this);
			new IstanbulInterestingTales(this);
		}

		/// <summary>
		/// Adds two offers and two spots, each starting with an integer and a name and followed by
		/// comma-separated amount strings in the same style as the rewards.
		/// </summary>
		public class Events : CityEvents
		{
			protected override void CreateGenericEvents()
			{
				AddOffer(9, "Level09Offer", "1200000H", "200C");
				AddOffer(105, "Level105Offer", "2500000H,1000000D", "350C");
				AddSpot(46, "Level46-Spot", "Level46_PlaneAni", "1650000H,15GG");
				AddSpot(84, "Level84Spot", "Level84_ChopperAni", "2500000H,25GG");
			}
		}
	}
}
