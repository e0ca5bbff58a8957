/*
 * Defines the Florence city map: twelve story-objective configs, the arrival spline start and ten
 * collectible quests. CreateCollectibles builds each quest with the map as its owner. The first
 * quest, FlorenceChisels, is an ExtendedCollectible that introduces its character by itself on a
 * timer. The other nine are AfterBuildingCollectible quests. Each is keyed to a key building id
 * and differs only in that id, its widget, dialog marker and text keys. Every quest is created
 * with ten items.
 */
using System.Collections.Generic;
using Lime;
using Match.Bullets;
using TravelMatch.Types.Configs;

namespace Match.ScreensAndDialogs.Map
{
	public class Florence : Map
	{
		/// <summary>
		/// Twelve entries, numbered SO1 to SO12 in their texts; several characters appear more than
		/// once.
		/// </summary>
		public static readonly SoConfig[] SoConfigs = new[] {
			new SoConfig {
				Title = "[14639]Florence SO1 Title",
				Description = "[14640]Florence SO1 Desc",
				Character = "FlorenceStyleYoungMan",
				CardName = "[14641]Florence SO1 Card",
				CardImage = "9"
			},
			new SoConfig {
				Title = "[14642]Florence SO2 Title",
				Description = "[14643]Florence SO2 Desc",
				Character = "FlorenceRestorer",
				CardName = "[14644]Florence SO2 Card",
				CardImage = "12"
			},
			new SoConfig {
				Title = "[14645]Florence SO3 Title",
				Description = "[14646]Florence SO3 Desc",
				Character = "FlorenceShopOwner",
				CardName = "[14647]Florence SO3 Card",
				CardImage = "28"
			},
			new SoConfig {
				Title = "[14648]Florence SO4 Title",
				Description = "[14649]Florence SO4 Desc",
				Character = "FlorenceStyleYoungMan",
				CardName = "[14650]Florence SO4 Card",
				CardImage = "34"
			},
			new SoConfig {
				Title = "[14651]Florence SO5 Title",
				Description = "[14652]Florence SO5 Desc",
				Character = "FlorenceSculptor",
				CardName = "[14653]Florence SO5 Card",
				CardImage = "45"
			},
			new SoConfig {
				Title = "[14654]Florence SO6 Title",
				Description = "[14655]Florence SO6 Desc",
				Character = "FlorenceShopOwner",
				CardName = "[14656]Florence SO6 Card",
				CardImage = "56"
			},
			new SoConfig {
				Title = "[14657]Florence SO7 Title",
				Description = "[14658]Florence SO7 Desc",
				Character = "FlorenceRestorer",
				CardName = "[14659]Florence SO7 Card",
				CardImage = "69"
			},
			new SoConfig {
				Title = "[14660]Florence SO8 Title",
				Description = "[14661]Florence SO8 Desc",
				Character = "FlorenceShopOwner",
				CardName = "[14662]Florence SO8 Card",
				CardImage = "75"
			},
			new SoConfig {
				Title = "[14663]Florence SO9 Title",
				Description = "[14664]Florence SO9 Desc",
				Character = "FlorenceSculptor",
				CardName = "[14665]Florence SO9 Card",
				CardImage = "85"
			},
			new SoConfig {
				Title = "[14666]Florence SO10 Title",
				Description = "[14667]Florence SO10 Desc",
				Character = "FlorenceGirlWithIceCream",
				CardName = "[14668]Florence SO10 Card",
				CardImage = "92"
			},
			new SoConfig {
				Title = "[14669]Florence SO11 Title",
				Description = "[14670]Florence SO11 Desc",
				Character = "FlorenceGirlWithIceCream",
				CardName = "[14671]Florence SO11 Card",
				CardImage = "107"
			},
			new SoConfig {
				Title = "[14672]Florence SO12 Title",
				Description = "[14673]Florence SO12 Desc",
				Character = "FlorenceRestorer",
				CardName = "[14674]Florence SO12 Card",
				CardImage = "115"
			},
		};

		/// <summary>
		/// The arrival path starts from a fixed point, with zero tangent angle and weight at the
		/// start and zero angle at the end.
		/// </summary>
		protected override void SetupArrivalSplinePoints(SplinePoint startPoint, SplinePoint endPoint)
		{
			startPoint.Position = new Vector2(5.5f, 3.5f);
			startPoint.TangentAngle = startPoint.TangentWeight = 0;
			endPoint.TangentAngle = 0;
		}

		/// <summary>
		/// The quest objects are not stored here; each gets the map as owner. Ten are created.
		/// </summary>
		protected override void CreateCollectibles()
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

		private class FlorenceChisels : ExtendedCollectible
		{
			/// <summary>
			/// Static, so it is shared by every FlorenceChisels instance in the process. Once the
			/// introduction has run, later maps pass true to the base even with no level recorded.
			/// </summary>
			static bool characterIntroduced;

			protected override string GetCharacterRootWidgetName() => "Level1-Collectible";

			public override string GetDialogMarkerName() => "FlorenceCollectible1";

			protected override string GetInitialString() => "[14619]Florence: Sculptor asks for Chisels at level 1";

			protected override string GetGoalString() => "[14620]Florence: Collect all Chisels";

			/// <summary>
			/// The base receives true if any city level is recorded or the character was already
			/// introduced. The intro task is queued only while status is still Hidden.
			/// </summary>
			public FlorenceChisels(Map owner) : base(owner, owner.cityData.Levels.Count > 0 || characterIntroduced, 0, itemsCount: 10)
			{
				if (status == Status.Hidden) {
					m.Root.Tasks.Add(IntroduceTask);
				}
			}

			IEnumerator<object> IntroduceTask()
			{
				// Polls once per second until the map is the top dialog and the camera has no
				// target, so the introduction does not interrupt a cutscene.
				do {
					yield return 1f;
				} while (!m.IsTopDialog() || m.Camera.CameraTargetWidget != null);

				// If the map is closing, nothing happens and the flag stays false, so a later map
				// will try again.
				if (!m.closing) {
					characterIntroduced = true;
					IntroduceCharacter();
				}
			}
		}

		/// <summary>
		/// First building-gated quest, tied to key building 0 and widget "Level11-Collectible".
		/// </summary>
		private class FlorenceDrawingAccessories : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 0;

			protected override string GetCharacterRootWidgetName() => "Level11-Collectible";

			public override string GetDialogMarkerName() => "FlorenceCollectible2";

			protected override string GetInitialString() => "[14621]Florence: Student-Architect asks for Drawing Accessories at level 11";

			protected override string GetGoalString() => "[14622]Florence: Collect all Drawing Accessories";

			public FlorenceDrawingAccessories(Map owner) : base(owner, AppearsAfterKeyBuildingId, itemsCount: 10)
			{
			}
		}

		/// <summary>
		/// Tied to key building 1; apart from its names and texts it matches
		/// FlorenceDrawingAccessories.
		/// </summary>
		private class FlorenceHammers : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 1;

			protected override string GetCharacterRootWidgetName() => "Level21-Collectible";

			public override string GetDialogMarkerName() => "FlorenceCollectible3";

			protected override string GetInitialString() => "[14623]Florence: Sculptor asks for Hammers at level 21";

			protected override string GetGoalString() => "[14624]Florence: Collect all Hammers";

			public FlorenceHammers(Map owner) : base(owner, AppearsAfterKeyBuildingId, itemsCount: 10)
			{
			}
		}

		/// <summary>
		/// Tied to key building 2 and the "Level31" widget.
		/// </summary>
		private class FlorenceIceCreams : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 2;

			protected override string GetCharacterRootWidgetName() => "Level31-Collectible";

			public override string GetDialogMarkerName() => "FlorenceCollectible4";

			protected override string GetInitialString() => "[14625]Florence: Girl With IceCream asks for Ice Creams at level 31";

			protected override string GetGoalString() => "[14626]Florence: Collect all Ice Creams";

			public FlorenceIceCreams(Map owner) : base(owner, AppearsAfterKeyBuildingId, itemsCount: 10)
			{
			}
		}

		/// <summary>
		/// The key building id jumps from 2 to 4 here, and the widget from Level31 to Level51; no
		/// quest in this file uses building 3.
		/// </summary>
		private class FlorenceTortillas : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 4;

			protected override string GetCharacterRootWidgetName() => "Level51-Collectible";

			public override string GetDialogMarkerName() => "FlorenceCollectible5";

			protected override string GetInitialString() => "[14627]Florence: Shop Owner asks for Tortillas at level 51";

			protected override string GetGoalString() => "[14628]Florence: Collect all Tortillas";

			public FlorenceTortillas(Map owner) : base(owner, AppearsAfterKeyBuildingId, itemsCount: 10)
			{
			}
		}

		/// <summary>
		/// Tied to key building 5 and the "Level61" widget.
		/// </summary>
		private class FlorenceDrawings : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 5;

			protected override string GetCharacterRootWidgetName() => "Level61-Collectible";

			public override string GetDialogMarkerName() => "FlorenceCollectible6";

			protected override string GetInitialString() => "[14629]Florence: Student-Architect asks for Drawings at level 61";

			protected override string GetGoalString() => "[14630]Florence: Collect all Drawings";

			public FlorenceDrawings(Map owner) : base(owner, AppearsAfterKeyBuildingId, itemsCount: 10)
			{
			}
		}

		/// <summary>
		/// Tied to key building 6 and the "Level71" widget.
		/// </summary>
		private class FlorencePaintedPlates : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 6;

			protected override string GetCharacterRootWidgetName() => "Level71-Collectible";

			public override string GetDialogMarkerName() => "FlorenceCollectible7";

			protected override string GetInitialString() => "[14631]Florence: Girl With IceCream asks for Painted plates at level 71";

			protected override string GetGoalString() => "[14632]Florence: Collect all Painted plates";

			public FlorencePaintedPlates(Map owner) : base(owner, AppearsAfterKeyBuildingId, itemsCount: 10)
			{
			}
		}

		/// <summary>
		/// The id jumps from 6 to 8 and the widget from Level71 to Level91; no quest in this file
		/// uses building 7.
		/// </summary>
		private class FlorenceCheeses : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 8;

			protected override string GetCharacterRootWidgetName() => "Level91-Collectible";

			public override string GetDialogMarkerName() => "FlorenceCollectible8";

			protected override string GetInitialString() => "[14633]Florence: Shop Owner asks for Cheeses at level 91";

			protected override string GetGoalString() => "[14634]Florence: Collect all Cheeses";

			public FlorenceCheeses(Map owner) : base(owner, AppearsAfterKeyBuildingId, itemsCount: 10)
			{
			}
		}

		/// <summary>
		/// Tied to key building 9 and the "Level101" widget.
		/// </summary>
		private class FlorenceSpatulas : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 9;

			protected override string GetCharacterRootWidgetName() => "Level101-Collectible";

			public override string GetDialogMarkerName() => "FlorenceCollectible9";

			protected override string GetInitialString() => "[14635]Florence: Sculptor asks for Spatulas at level 101";

			protected override string GetGoalString() => "[14636]Florence: Collect all Spatulas";

			public FlorenceSpatulas(Map owner) : base(owner, AppearsAfterKeyBuildingId, itemsCount: 10)
			{
			}
		}

		/// <summary>
		/// Last quest, tied to key building 10 and the "Level111" widget.
		/// </summary>
		private class FlorenceProsciuttos : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 10;

			protected override string GetCharacterRootWidgetName() => "Level111-Collectible";

			public override string GetDialogMarkerName() => "FlorenceCollectible10";

			protected override string GetInitialString() => "[14637]Florence: Shop Owner asks for Prosciuttos at level 111";

			protected override string GetGoalString() => "[14638]Florence: Collect all Prosciuttos";

			public FlorenceProsciuttos(Map owner) : base(owner, AppearsAfterKeyBuildingId, itemsCount: 10)
			{
			}
		}
	}
}
