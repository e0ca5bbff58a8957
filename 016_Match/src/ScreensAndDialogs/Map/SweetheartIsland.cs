/*
 * Sets up the SweetheartIsland event map, which builds on EventCityMap. On top of the base setup
 * it starts the ribbon animation on signs, places the arrival spline start and creates four
 * collectible quests. The first quest introduces its character through a coroutine queued on the
 * map's tasks. The other three quests wait on key building ids 0 to 2.
 */
using System.Collections.Generic;
using Lime;

namespace Match.ScreensAndDialogs.Map
{
	public class SweetheartIsland : EventCityMap
	{
		/// <summary>
		/// Both the synchronous and the asynchronous setup start the same animation after the base
		/// setup, so either path leaves the ribbons running.
		/// </summary>
		protected override void SetupControls()
		{
			base.SetupControls();
			this.Root["RibbonsOnSigns"].RunAnimation("Start");
		}
		
		protected override IEnumerator<object> SetupControlsAsync()
		{
			// The base enumerator is yielded first, so the animation starts only after the base's
			// asynchronous setup has been waited on.
			yield return base.SetupControlsAsync();
			this.Root["RibbonsOnSigns"].RunAnimation("Start");			
		}

		protected override void SetupArrivalSplinePoints(SplinePoint startPoint, SplinePoint endPoint)
		{
			// Only the start position differs from the other maps; the end point keeps its own
			// position.
			startPoint.Position = new Vector2(4, -0.5f);
			startPoint.TangentAngle = 0;
			startPoint.TangentWeight = 0;
			endPoint.TangentAngle = 0;
		}
		
		/// <summary>
		/// There are four quests here instead of ten. Their ids stay consecutive from 0 to 2, with
		/// widgets at levels 11, 21 and 31.
		/// </summary>
		protected override void CreateCollectibles()
		{
			new SweetheartIslandFlowers(this);
			new SweetheartIslandCocoaBeans(this);
			new SweetheartIslandGloves(this);
			new SweetheartIslandDiamonds(this);
		}

		class SweetheartIslandFlowers : ExtendedCollectible
		{
			protected override string GetCharacterRootWidgetName() => "Level1-Collectible";
			public override string GetDialogMarkerName() => "SweetheartIslandCollectible1";
			protected override string GetInitialString() => "[13137]SweetheartIsland: Perfume Maker asks for Flowers at level 1";
			protected override string GetGoalString() => "[13138]SweetheartIsland: Collect all Flowers";
			
			/// <summary>
			/// Each nested class has its own static flag, so this one is independent of the
			/// first-quest flags on the other maps.
			/// </summary>
			static bool characterIntroduced;

			public SweetheartIslandFlowers(Map owner) :
				base(owner, owner.cityData.Levels.Count > 0 || characterIntroduced)
			{
				if (status == Status.Hidden)
					m.tasks.Add(IntroduceTask());
			}
			
			/// <summary>
			/// This uses the same wait as the other maps: it polls until the map is the top dialog
			/// with no camera. If the map is closing, it stops without marking the character as
			/// introduced.
			/// </summary>
			IEnumerator<object> IntroduceTask ()
			{
				do {
					yield return 1.0f;
				} while (!m.IsTopDialog() || m.camera != null);
				if (m.closing) yield break;
				characterIntroduced = true;
				IntroduceCharacter();
			}
		}

		class SweetheartIslandCocoaBeans : AfterBuildingCollectible
		{
			protected override string GetCharacterRootWidgetName() => "Level11-Collectible";
			const int AppearsAfterKeyBuildingId = 0;
			public override string GetDialogMarkerName() => "SweetheartIslandCollectible2";
			protected override string GetInitialString() => "[13139]SweetheartIsland: Chocolate Maker asks for Cocoa beans at level 11";
			protected override string GetGoalString() => "[13140]SweetheartIsland: Collect all Cocoa beans";

			public SweetheartIslandCocoaBeans(Map owner) :
				base(owner, AppearsAfterKeyBuildingId) { }
		}

		class SweetheartIslandGloves : AfterBuildingCollectible
		{
			protected override string GetCharacterRootWidgetName() => "Level21-Collectible";
			const int AppearsAfterKeyBuildingId = 1;
			public override string GetDialogMarkerName() => "SweetheartIslandCollectible3";
			protected override string GetInitialString() => "[13141]SweetheartIsland: Rose Gardener asks for Gloves at level 21";
			protected override string GetGoalString() => "[13142]SweetheartIsland: Collect all Gloves";

			public SweetheartIslandGloves(Map owner) :
				base(owner, AppearsAfterKeyBuildingId) { }
		}

		/// <summary>
		/// This is the last quest, and its id 2 is the highest key building id this map uses.
		/// </summary>
		class SweetheartIslandDiamonds : AfterBuildingCollectible
		{
			protected override string GetCharacterRootWidgetName() => "Level31-Collectible";
			const int AppearsAfterKeyBuildingId = 2;
			public override string GetDialogMarkerName() => "SweetheartIslandCollectible4";
			protected override string GetInitialString() => "[13143]SweetheartIsland: Glamorous Jeweler asks for Diamonds at level 31";
			protected override string GetGoalString() => "[13144]SweetheartIsland: Collect all Diamonds";

			public SweetheartIslandDiamonds(Map owner) :
				base(owner, AppearsAfterKeyBuildingId) { }
		}
	}
}
