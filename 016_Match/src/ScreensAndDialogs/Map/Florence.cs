/*
 * Defines one city map: a table of twelve SoConfig records, the starting shape of the arrival
 * spline, and ten collectibles that CreateCollectibles builds in a fixed order. The first
 * collectible, FlorenceChisels, derives from ExtendedCollectible. It may queue a polling task on
 * the map's task list, and that task introduces its character once the map is the top dialog and
 * has no active camera. The other nine derive from AfterBuildingCollectible. They differ only in
 * their widget, marker and text strings and in the key building id they pass to the base
 * constructor. A static flag on FlorenceChisels is the only state kept across map instances.
 */
using System.Collections.Generic;
using Lime;

namespace Match.ScreensAndDialogs.Map
{
	public class Florence : Map
	{
		/// <summary>
		/// Twelve records, in order from SO1 to SO12. The readonly modifier fixes only the array
		/// reference, so any code that reaches this public field can still change the entries.
		/// Character names repeat across entries, and the CardImage values rise with entry order,
		/// from "9" to "115".
		/// </summary>
		public static readonly SoConfig[] SoConfigs = {
			new SoConfig { Title = "[14639]Florence SO1 Title", Description = "[14640]Florence SO1 Desc", Character = "FlorenceStyleYoungMan", CardName = "[14641]Florence SO1 Card", CardImage = "9" },
			new SoConfig { Title = "[14642]Florence SO2 Title", Description = "[14643]Florence SO2 Desc", Character = "FlorenceRestorer", CardName = "[14644]Florence SO2 Card", CardImage = "12" },
			new SoConfig { Title = "[14645]Florence SO3 Title", Description = "[14646]Florence SO3 Desc", Character = "FlorenceShopOwner", CardName = "[14647]Florence SO3 Card", CardImage = "28" },
			new SoConfig { Title = "[14648]Florence SO4 Title", Description = "[14649]Florence SO4 Desc", Character = "FlorenceStyleYoungMan", CardName = "[14650]Florence SO4 Card", CardImage = "34" },
			new SoConfig { Title = "[14651]Florence SO5 Title", Description = "[14652]Florence SO5 Desc", Character = "FlorenceSculptor", CardName = "[14653]Florence SO5 Card", CardImage = "45" },
			new SoConfig { Title = "[14654]Florence SO6 Title", Description = "[14655]Florence SO6 Desc", Character = "FlorenceShopOwner", CardName = "[14656]Florence SO6 Card", CardImage = "56" },
			new SoConfig { Title = "[14657]Florence SO7 Title", Description = "[14658]Florence SO7 Desc", Character = "FlorenceRestorer", CardName = "[14659]Florence SO7 Card", CardImage = "69" },
			new SoConfig { Title = "[14660]Florence SO8 Title", Description = "[14661]Florence SO8 Desc", Character = "FlorenceShopOwner", CardName = "[14662]Florence SO8 Card", CardImage = "75" },
			new SoConfig { Title = "[14663]Florence SO9 Title", Description = "[14664]Florence SO9 Desc", Character = "FlorenceSculptor", CardName = "[14665]Florence SO9 Card", CardImage = "85" },
			new SoConfig { Title = "[14666]Florence SO10 Title", Description = "[14667]Florence SO10 Desc", Character = "FlorenceGirlWithIceCream", CardName = "[14668]Florence SO10 Card", CardImage = "92" },
			new SoConfig { Title = "[14669]Florence SO11 Title", Description = "[14670]Florence SO11 Desc", Character = "FlorenceGirlWithIceCream", CardName = "[14671]Florence SO11 Card", CardImage = "107" },
			new SoConfig { Title = "[14672]Florence SO12 Title", Description = "[14673]Florence SO12 Desc", Character = "FlorenceRestorer", CardName = "[14674]Florence SO12 Card", CardImage = "115" },
		};

		/// <summary>
		/// Only the start point's position is replaced; the end point keeps the position it was
		/// given. The start has its tangent angle and weight both zeroed, and the end has only its
		/// tangent angle set to 0.
		/// </summary>
		protected override void SetupArrivalSplinePoints(SplinePoint startPoint, SplinePoint endPoint)
		{
			startPoint.Position = new Vector2(5.5f, 3.5f);
			startPoint.TangentAngle = 0f;
			startPoint.TangentWeight = 0f;
			endPoint.TangentAngle = 0f;
		}

		private class FlorenceChisels : ExtendedCollectible
		{
			/// <summary>
			/// This flag is static, so every FlorenceChisels instance shares it and it outlives a
			/// closed map. Once IntroduceTask sets it, later constructions pass true to the base
			/// even when cityData.Levels is still empty. Nothing in this class resets it.
			/// </summary>
			static bool characterIntroduced = false;
			protected override string GetCharacterRootWidgetName() => "Level1-Collectible";
			public override string GetDialogMarkerName() => "FlorenceCollectible1";
			protected override string GetInitialString() => "[14619]Florence: Sculptor asks for Chisels at level 1";
			protected override string GetGoalString() => "[14620]Florence: Collect all Chisels";

			/// <summary>
			/// The second base argument is true when the city already has at least one level entry
			/// or the introduction has already run in this process. For example, a fresh city with
			/// Levels.Count == 0 and no earlier intro passes false.
			/// </summary>
			public FlorenceChisels(Map owner) : base(owner,
				owner.cityData.Levels.Count > 0 || characterIntroduced)
			{
				// status is read after the base constructor has run, so it holds the base's result
				// for the flag above. Only the Appeared case schedules the introduction.
				if (status == CollectibleStatus.Appeared) {
					m.tasks.Add(IntroduceTask());
				}
			}

			/// <summary>
			/// The do-while yields at least once before its first check. It then keeps yielding 1f
			/// until the map is the top dialog and m.camera is null; if either condition fails, it
			/// loops again. If the map has started closing by then, the flag stays false and
			/// nothing is shown, so a later construction with an empty level list passes false
			/// again.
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
		/// AppearsAfterKeyBuildingId is the key building id handed to the base. Across this file,
		/// the widgets Level11 to Level111 pair with ids 0, 1, 2, 4, 5, 6, 8, 9 and 10, so no
		/// collectible here uses ids 3 or 7.
		/// </summary>
		private class FlorenceDrawingAccessories : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 0;

			protected override string GetCharacterRootWidgetName() => "Level11-Collectible";
			public override string GetDialogMarkerName() => "FlorenceCollectible2";
			protected override string GetInitialString() => "[14621]Florence: Student-Architect asks for Drawing Accessories at level 11";
			protected override string GetGoalString() => "[14622]Florence: Collect all Drawing Accessories";

			public FlorenceDrawingAccessories(Map owner) : base(owner, AppearsAfterKeyBuildingId) { }
		}

		private class FlorenceHammers : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 1;

			protected override string GetCharacterRootWidgetName() => "Level21-Collectible";
			public override string GetDialogMarkerName() => "FlorenceCollectible3";
			protected override string GetInitialString() => "[14623]Florence: Sculptor asks for Hammers at level 21";
			protected override string GetGoalString() => "[14624]Florence: Collect all Hammers";

			public FlorenceHammers(Map owner) : base(owner, AppearsAfterKeyBuildingId) { }
		}

		private class FlorenceIceCreams : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 2;

			protected override string GetCharacterRootWidgetName() => "Level31-Collectible";
			public override string GetDialogMarkerName() => "FlorenceCollectible4";
			protected override string GetInitialString() => "[14625]Florence: Girl With IceCream asks for Ice Creams at level 31";
			protected override string GetGoalString() => "[14626]Florence: Collect all Ice Creams";

			public FlorenceIceCreams(Map owner) : base(owner, AppearsAfterKeyBuildingId) { }
		}

		private class FlorenceTortillas : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 4;

			protected override string GetCharacterRootWidgetName() => "Level51-Collectible";
			public override string GetDialogMarkerName() => "FlorenceCollectible5";
			protected override string GetInitialString() => "[14627]Florence: Shop Owner asks for Tortillas at level 51";
			protected override string GetGoalString() => "[14628]Florence: Collect all Tortillas";

			public FlorenceTortillas(Map owner) : base(owner, AppearsAfterKeyBuildingId) { }
		}

		private class FlorenceDrawings : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 5;

			protected override string GetCharacterRootWidgetName() => "Level61-Collectible";
			public override string GetDialogMarkerName() => "FlorenceCollectible6";
			protected override string GetInitialString() => "[14629]Florence: Student-Architect asks for Drawings at level 61";
			protected override string GetGoalString() => "[14630]Florence: Collect all Drawings";

			public FlorenceDrawings(Map owner) : base(owner, AppearsAfterKeyBuildingId) { }
		}

		private class FlorencePaintedPlates : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 6;

			protected override string GetCharacterRootWidgetName() => "Level71-Collectible";
			public override string GetDialogMarkerName() => "FlorenceCollectible7";
			protected override string GetInitialString() => "[14631]Florence: Girl With IceCream asks for Painted plates at level 71";
			protected override string GetGoalString() => "[14632]Florence: Collect all Painted plates";

			public FlorencePaintedPlates(Map owner) : base(owner, AppearsAfterKeyBuildingId) { }
		}

		private class FlorenceCheeses : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 8;

			protected override string GetCharacterRootWidgetName() => "Level91-Collectible";
			public override string GetDialogMarkerName() => "FlorenceCollectible8";
			protected override string GetInitialString() => "[14633]Florence: Shop Owner asks for Cheeses at level 91";
			protected override string GetGoalString() => "[14634]Florence: Collect all Cheeses";

			public FlorenceCheeses(Map owner) : base(owner, AppearsAfterKeyBuildingId) { }
		}

		private class FlorenceSpatulas : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 9;

			protected override string GetCharacterRootWidgetName() => "Level101-Collectible";
			public override string GetDialogMarkerName() => "FlorenceCollectible9";
			protected override string GetInitialString() => "[14635]Florence: Sculptor asks for Spatulas at level 101";
			protected override string GetGoalString() => "[14636]Florence: Collect all Spatulas";

			public FlorenceSpatulas(Map owner) : base(owner, AppearsAfterKeyBuildingId) { }
		}

		private class FlorenceProsciuttos : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 10;

			protected override string GetCharacterRootWidgetName() => "Level111-Collectible";
			public override string GetDialogMarkerName() => "FlorenceCollectible10";
			protected override string GetInitialString() => "[14637]Florence: Shop Owner asks for Prosciuttos at level 111";
			protected override string GetGoalString() => "[14638]Florence: Collect all Prosciuttos";

			public FlorenceProsciuttos(Map owner) : base(owner, AppearsAfterKeyBuildingId) { }
		}

		/// <summary>
		/// Builds all ten collectibles in order. The objects are neither stored nor returned, so
		/// each one is created only for the effects of its constructor. FlorenceChisels comes
		/// first, and its constructor is the only one in this file that may add a task to m.tasks.
		/// </summary>
		override protected void CreateCollectibles()
		{
			new FlorenceChisels(this);
			new FlorenceDrawingAccessories(this);
			new FlorenceHammers(this);
			new FlorenceIceCreams(this);
			new FlorenceTortillas(this);
			new FlorenceDrawings(this);
			new FlorencePaintedPlates(this);
			new FlorenceCheeses(this);
			new FlorenceSpatulas(this);
			new FlorenceProsciuttos(this);
		}
	}
}
