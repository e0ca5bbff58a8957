/*
 * Defines one city map as a subclass of Map: the key-building upgrade table, how the arrival
 * spline is shaped, which collectibles exist, and two static config tables for key buildings and
 * story orders. CreateCollectibles builds ten nested collectible objects, each handed the map as
 * its owner. The first one introduces its character through a polling task once the map can show
 * it. The other nine take a fixed AppearsAfterKeyBuildingId for their base class. Most of the file
 * is per-city data: widget names, dialog markers, texture paths and localisable strings.
 */
using System;
using System.Collections.Generic;
using Lime;
using TravelMatch.Types.Configs;

namespace Match.ScreensAndDialogs.Map
{
	/// <summary>
	/// The overrides supply this city's data and behaviour to Map, and the two public static arrays
	/// expose its key-building and story-order configs without needing an instance.
	/// </summary>
	public class SaoPaulo : Map
	{
		/// <summary>
		/// Each entry pairs an upgrade name with an integer, here ("Upgrade_1", 1) and
		/// ("Upgrade_2", 10).
		/// </summary>
		protected override Tuple<string, int>[] KBUpgrades
		{
			// Every read builds a new array, so a caller that writes into the result cannot change
			// what the next caller gets.
			get { return new Tuple<string, int>[] { new Tuple<string, int>("Upgrade_1", 1), new Tuple<string, int>("Upgrade_2", 10) }; }
		}

		/// <summary>
		/// Only the start point's position and tangent are set; the end point's position is left as
		/// the caller supplied it.
		/// </summary>
		protected override void SetupArrivalSplinePoints(SplinePoint startPoint, SplinePoint endPoint)
		{
			// The start point is fixed at (6, -2.2), in whatever coordinate space the spline uses.
			startPoint.Position = new Vector2(6f, -2.2f);
			startPoint.TangentAngle = 0f;
			// A tangent weight of zero on the start point takes away any curve pull from that end,
			// so the start of the path is shaped only by the end point's tangent.
			startPoint.TangentWeight = 0f;
			// Only the end point's angle is reset; its tangent weight keeps the caller's value.
			endPoint.TangentAngle = 0f;
		}

		/// <summary>
		/// Ten collectibles are built in order, with icons SO1 to SO10 and dialog markers
		/// SaoPauloCollectible1 to SaoPauloCollectible10 following the same order.
		/// </summary>
		protected override void CreateCollectibles()
		{
			// The instances are not kept in any variable here; each constructor receives the map
			// as owner, which is the only link made to it in this method.
			new SaoPauloBowlsOfYeast(this);
			new SaoPauloHelicopterBadge(this);
			new SaoPauloScarfWithStars(this);
			new SaoPauloTheHeadset(this);
			new SaoPauloTheHandFan(this);
			new SaoPauloTheVuvuzela(this);
			new SaoPauloCheeseBuns(this);
			new SaoPauloCameraLens(this);
			new SaoPauloNecklaces(this);
			new SaoPauloTheBagWithSpray(this);
		}

		/// <summary>
		/// Twelve entries, and position i uses image KB_(i+1), so index 0 is KB_01 and index 11 is
		/// KB_12. The AppearsAfterKeyBuildingId values used below run from 0 to 10, which fall
		/// inside this 0 to 11 index range.
		/// </summary>
		public static readonly KeyBuildingConfig[] KbConfigs = new KeyBuildingConfig[] {
			new KeyBuildingConfig {
				// Each Name, Description and HelperMessage keeps its bracketed numeric prefix as
				// part of the string literal, so an edit must keep the prefix intact.
				Name = "[14925]SaoPaulo: Cathedral of Sao Paulo",
				Description = "[14926]SaoPaulo: Cathedral of Sao Paulo Description",
				HelperMessage = "[14927]SaoPaulo: You can't unlock new levels until you've built the Cathedral of Sao Paulo",
				Image = @"Game/Levels/SaoPaulo/Data/KeyBuildings/KB_01",
			},
			new KeyBuildingConfig {
				Name = "[14928]SaoPaulo: Municipal Market of São Paulo",
				Description = "[14929]SaoPaulo: Municipal Market of São Paulo Description",
				HelperMessage = "[14930]SaoPaulo: You can't unlock new levels until you've built the Municipal Market of São Paulo",
				Image = @"Game/Levels/SaoPaulo/Data/KeyBuildings/KB_02",
			},
			new KeyBuildingConfig {
				Name = "[14931]SaoPaulo: Luz Station",
				Description = "[14932]SaoPaulo: Luz Station Description",
				HelperMessage = "[14933]SaoPaulo: You can't unlock new levels until you've built the Luz Station",
				Image = @"Game/Levels/SaoPaulo/Data/KeyBuildings/KB_03",
			},
			new KeyBuildingConfig {
				Name = "[14934]SaoPaulo: Skyscraper Edificio Italia",
				Description = "[14935]SaoPaulo: Skyscraper Edificio Italia Description",
				HelperMessage = "[14936]SaoPaulo: You can't unlock new levels until you've built the Skyscraper Edificio Italia",
				Image = @"Game/Levels/SaoPaulo/Data/KeyBuildings/KB_04",
			},
			new KeyBuildingConfig {
				Name = "[14937]SaoPaulo: Sesc Pompéia",
				Description = "[14938]SaoPaulo: Sesc Pompéia Description",
				HelperMessage = "[14939]SaoPaulo: You can't unlock new levels until you've built the Sesc Pompéia",
				Image = @"Game/Levels/SaoPaulo/Data/KeyBuildings/KB_05",
			},
			new KeyBuildingConfig {
				Name = "[14940]SaoPaulo: Instituto Tomie Ohtake",
				Description = "[14941]SaoPaulo: Instituto Tomie Ohtake Description",
				HelperMessage = "[14942]SaoPaulo: You can't unlock new levels until you've built the Instituto Tomie Ohtake",
				Image = @"Game/Levels/SaoPaulo/Data/KeyBuildings/KB_06",
			},
			new KeyBuildingConfig {
				Name = "[14943]SaoPaulo: Our Lady of Brazil Church",
				Description = "[14944]SaoPaulo: Our Lady of Brazil Church Description",
				HelperMessage = "[14945]SaoPaulo: You can't unlock new levels until you've built the Our Lady of Brazil Church",
				Image = @"Game/Levels/SaoPaulo/Data/KeyBuildings/KB_07",
			},
			new KeyBuildingConfig {
				Name = "[14946]SaoPaulo: Edifício Copan",
				Description = "[14947]SaoPaulo: Edifício Copan Description",
				HelperMessage = "[14948]SaoPaulo: You can't unlock new levels until you've built the Edifício Copan",
				Image = @"Game/Levels/SaoPaulo/Data/KeyBuildings/KB_08",
			},
			new KeyBuildingConfig {
				Name = "[14949]SaoPaulo: São Paulo Museum of Art",
				Description = "[14950]SaoPaulo: São Paulo Museum of Art Description",
				HelperMessage = "[14951]SaoPaulo: You can't unlock new levels until you've built the São Paulo Museum of Art",
				Image = @"Game/Levels/SaoPaulo/Data/KeyBuildings/KB_09",
			},
			new KeyBuildingConfig {
				Name = "[14952]SaoPaulo: Hotel unique",
				Description = "[14953]SaoPaulo: Hotel unique Description",
				HelperMessage = "[14954]SaoPaulo: You can't unlock new levels until you've built the Hotel unique",
				Image = @"Game/Levels/SaoPaulo/Data/KeyBuildings/KB_10",
			},
			new KeyBuildingConfig {
				Name = "[14955]SaoPaulo: Octavio Frias de Oliveira bridge",
				Description = "[14956]SaoPaulo: Octavio Frias de Oliveira bridge Description",
				HelperMessage = "[14957]SaoPaulo: You can't unlock new levels until you've built the Octavio Frias de Oliveira bridge",
				Image = @"Game/Levels/SaoPaulo/Data/KeyBuildings/KB_11",
			},
			new KeyBuildingConfig {
				Name = "[14958]SaoPaulo: Instituto Butantan",
				Description = "[14959]SaoPaulo: Instituto Butantan Description",
				HelperMessage = "[14960]SaoPaulo: You can't unlock new levels until you've built the Instituto Butantan",
				Image = @"Game/Levels/SaoPaulo/Data/KeyBuildings/KB_12",
			},
		};

		/// <summary>
		/// Twelve story-order entries. Characters repeat across entries: SaoPauloJapaneseGuy
		/// appears at SO1, SO3 and SO7, and SaoPauloBaker at SO4 and SO10. Their CardImage values
		/// are numeric strings that rise from "4" to "114" down the list.
		/// </summary>
		public static readonly SoConfig[] SoConfigs = new SoConfig[] {
			new SoConfig {
				// Title, Description and CardName carry the same bracketed-number prefix style as
				// the key-building strings, and the numbers continue on from the last key-building
				// string.
				Title = "[14961]SaoPaulo SO1 Title",
				Description = "[14962]SaoPaulo SO1 Desc",
				Character = "SaoPauloJapaneseGuy",
				CardName = "[14963]SaoPaulo SO1 Card",
				CardImage = "4"
			},
			new SoConfig {
				Title = "[14964]SaoPaulo SO2 Title",
				Description = "[14965]SaoPaulo SO2 Desc",
				Character = "SaoPauloWomaninethnicclothes",
				CardName = "[14966]SaoPaulo SO2 Card",
				CardImage = "13"
			},
			new SoConfig {
				Title = "[14967]SaoPaulo SO3 Title",
				Description = "[14968]SaoPaulo SO3 Desc",
				Character = "SaoPauloJapaneseGuy",
				CardName = "[14969]SaoPaulo SO3 Card",
				CardImage = "28"
			},
			new SoConfig {
				Title = "[14970]SaoPaulo SO4 Title",
				Description = "[14971]SaoPaulo SO4 Desc",
				Character = "SaoPauloBaker",
				CardName = "[14972]SaoPaulo SO4 Card",
				CardImage = "33"
			},
			new SoConfig {
				Title = "[14973]SaoPaulo SO5 Title",
				Description = "[14974]SaoPaulo SO5 Desc",
				Character = "SaoPauloStreetArtist",
				CardName = "[14975]SaoPaulo SO5 Card",
				CardImage = "45"
			},
			new SoConfig {
				Title = "[14976]SaoPaulo SO6 Title",
				Description = "[14977]SaoPaulo SO6 Desc",
				Character = "SaoPauloFlyingtaxipilot",
				CardName = "[14978]SaoPaulo SO6 Card",
				CardImage = "56"
			},
			new SoConfig {
				Title = "[14979]SaoPaulo SO7 Title",
				Description = "[14980]SaoPaulo SO7 Desc",
				Character = "SaoPauloJapaneseGuy",
				CardName = "[14981]SaoPaulo SO7 Card",
				CardImage = "62"
			},
			new SoConfig {
				Title = "[14982]SaoPaulo SO8 Title",
				Description = "[14983]SaoPaulo SO8 Desc",
				Character = "SaoPauloStreetArtist",
				CardName = "[14984]SaoPaulo SO8 Card",
				CardImage = "78"
			},
			new SoConfig {
				Title = "[14985]SaoPaulo SO9 Title",
				Description = "[14986]SaoPaulo SO9 Desc",
				Character = "SaoPauloSoccerFan",
				CardName = "[14987]SaoPaulo SO9 Card",
				CardImage = "84"
			},
			new SoConfig {
				Title = "[14988]SaoPaulo SO10 Title",
				Description = "[14989]SaoPaulo SO10 Desc",
				Character = "SaoPauloBaker",
				CardName = "[14990]SaoPaulo SO10 Card",
				CardImage = "93"
			},
			new SoConfig {
				Title = "[14991]SaoPaulo SO11 Title",
				Description = "[14992]SaoPaulo SO11 Desc",
				Character = "SaoPauloWomaninethnicclothes",
				CardName = "[14993]SaoPaulo SO11 Card",
				CardImage = "108"
			},
			new SoConfig {
				Title = "[14994]SaoPaulo SO12 Title",
				Description = "[14995]SaoPaulo SO12 Desc",
				Character = "SaoPauloFlyingtaxipilot",
				CardName = "[14996]SaoPaulo SO12 Card",
				CardImage = "114"
			},
		};

		/// <summary>
		/// This is the only collectible built on ExtendedCollectible rather than
		/// AfterBuildingCollectible, and the only one that schedules its own character
		/// introduction.
		/// </summary>
		private class SaoPauloBowlsOfYeast : ExtendedCollectible
		{
			/// <summary>
			/// Because the flag is static, it is shared by every instance of this class for the
			/// life of the process. Once one instance has introduced the character, later instances
			/// pass true to the base constructor even when the city has no levels yet.
			/// </summary>
			private static bool characterIntroduced;
			protected override string GetCharacterRootWidgetName() { return "Level1-Collectible"; }
			public override string GetDialogMarkerName() { return "SaoPauloCollectible1"; }
			public override string GetIconTexturePath() { return @"Game/Levels/SaoPaulo/Data/StoryAni/SO1"; }
			protected override string GetInitialString() { return "[14905]SaoPaulo: Baker asks for bowls of yeast at level 1"; }
			protected override string GetGoalString() { return "[14906]SaoPaulo: Collect all bowls of yeast"; }

			/// <summary>
			/// The boolean passed to the base is true when cityData already lists at least one
			/// level or when an earlier instance set characterIntroduced. With zero levels and the
			/// flag unset, it is false.
			/// </summary>
			public SaoPauloBowlsOfYeast(Map owner) : base(owner, owner.cityData.Levels.Count > 0 || characterIntroduced)
			{
				// The task is queued only while status is still NoIntroduced, so a collectible
				// whose introduction is already recorded does not start a second wait.
				if(status == CollectibleStatus.NoIntroduced) {
					m.Root.Tasks.Add(IntroduceTask);
				}
			}

			/// <summary>
			/// This is a coroutine on the map root's task list. It waits until the map is the top
			/// dialog and the camera has no target widget, then shows the character unless the map
			/// is closing.
			/// </summary>
			private IEnumerator<object> IntroduceTask()
			{
				// With do-while, the task yields at least once before it checks any condition, so
				// the introduction never fires in the same update that queued it.
				do {
					// The coroutine yields 1f on each pass, handing control back to the task
					// runner between checks.
					yield return 1f;
				} while(!m.IsTopDialog() || m.Camera.CameraTargetWidget != null);
				// If the map began closing while the task waited, the introduction is skipped and
				// the static flag stays false, so a later instance can try again.
				if(!m.closing) {
					// The flag is set before IntroduceCharacter runs, so any instance built during
					// or after that call already sees it as true.
					characterIntroduced = true;
					IntroduceCharacter();
				}
			}
		}

		/// <summary>
		/// Only AppearsAfterKeyBuildingId differs in what is passed to the base; the rest are
		/// per-collectible resource names and strings. Across these classes the widget level number
		/// equals 10 × (id + 1) + 1; for example, id 0 gives Level11 and id 2 gives Level31.
		/// </summary>
		private class SaoPauloHelicopterBadge : AfterBuildingCollectible
		{
			/// <summary>
			/// Zero is the lowest id in use and is the first entry of the KbConfigs index range.
			/// </summary>
			private const int AppearsAfterKeyBuildingId = 0;
			protected override string GetCharacterRootWidgetName() { return "Level11-Collectible"; }
			public override string GetDialogMarkerName() { return "SaoPauloCollectible2"; }
			public override string GetIconTexturePath() { return @"Game/Levels/SaoPaulo/Data/StoryAni/SO2"; }
			protected override string GetInitialString() { return "[14907]SaoPaulo: Flying taxi pilot asks for helicopter badge at level 11"; }
			protected override string GetGoalString() { return "[14908]SaoPaulo: Collect all helicopter badge"; }

			public SaoPauloHelicopterBadge(Map owner)
				: base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		/// <summary>
		/// Id 1 maps to widget Level21-Collectible, which fits 10 × (1 + 1) + 1 = 21.
		/// </summary>
		private class SaoPauloScarfWithStars : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 1;
			protected override string GetCharacterRootWidgetName() { return "Level21-Collectible"; }
			public override string GetDialogMarkerName() { return "SaoPauloCollectible3"; }
			public override string GetIconTexturePath() { return @"Game/Levels/SaoPaulo/Data/StoryAni/SO3"; }
			protected override string GetInitialString() { return "[14909]SaoPaulo: Soccer fan asks for scarf with stars at level 21"; }
			protected override string GetGoalString() { return "[14910]SaoPaulo: Collect all scarf with stars"; }

			public SaoPauloScarfWithStars(Map owner)
				: base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		/// <summary>
		/// Id 2 maps to widget Level31-Collectible.
		/// </summary>
		private class SaoPauloTheHeadset : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 2;
			protected override string GetCharacterRootWidgetName() { return "Level31-Collectible"; }
			public override string GetDialogMarkerName() { return "SaoPauloCollectible4"; }
			public override string GetIconTexturePath() { return @"Game/Levels/SaoPaulo/Data/StoryAni/SO4"; }
			protected override string GetInitialString() { return "[14911]SaoPaulo: Flying taxi pilot asks for the headset at level 31"; }
			protected override string GetGoalString() { return "[14912]SaoPaulo: Collect all the headset"; }

			public SaoPauloTheHeadset(Map owner)
				: base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		/// <summary>
		/// The ids go from 2 straight to 4, so no collectible here uses id 3. Id 4 maps to widget
		/// Level51-Collectible, since 10 × 5 + 1 = 51.
		/// </summary>
		private class SaoPauloTheHandFan : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 4;
			protected override string GetCharacterRootWidgetName() { return "Level51-Collectible"; }
			public override string GetDialogMarkerName() { return "SaoPauloCollectible5"; }
			public override string GetIconTexturePath() { return @"Game/Levels/SaoPaulo/Data/StoryAni/SO5"; }
			protected override string GetInitialString() { return "[14913]SaoPaulo: Woman in ethnic clothes asks for the hand fan at level 51"; }
			protected override string GetGoalString() { return "[14914]SaoPaulo: Collect all the hand fan"; }

			public SaoPauloTheHandFan(Map owner)
				: base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		/// <summary>
		/// Id 5 maps to widget Level61-Collectible.
		/// </summary>
		private class SaoPauloTheVuvuzela : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 5;
			protected override string GetCharacterRootWidgetName() { return "Level61-Collectible"; }
			public override string GetDialogMarkerName() { return "SaoPauloCollectible6"; }
			public override string GetIconTexturePath() { return @"Game/Levels/SaoPaulo/Data/StoryAni/SO6"; }
			protected override string GetInitialString() { return "[14915]SaoPaulo: Soccer fan asks for the vuvuzela at level 61"; }
			protected override string GetGoalString() { return "[14916]SaoPaulo: Collect all the vuvuzela"; }

			public SaoPauloTheVuvuzela(Map owner)
				: base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		/// <summary>
		/// Id 6 maps to widget Level71-Collectible.
		/// </summary>
		private class SaoPauloCheeseBuns : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 6;
			protected override string GetCharacterRootWidgetName() { return "Level71-Collectible"; }
			public override string GetDialogMarkerName() { return "SaoPauloCollectible7"; }
			public override string GetIconTexturePath() { return @"Game/Levels/SaoPaulo/Data/StoryAni/SO7"; }
			protected override string GetInitialString() { return "[14917]SaoPaulo: Baker asks for cheese buns at level 71"; }
			protected override string GetGoalString() { return "[14918]SaoPaulo: Collect all cheese buns"; }

			public SaoPauloCheeseBuns(Map owner)
				: base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		/// <summary>
		/// The ids go from 6 straight to 8, so no collectible here uses id 7. Id 8 maps to widget
		/// Level91-Collectible, since 10 × 9 + 1 = 91.
		/// </summary>
		private class SaoPauloCameraLens : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 8;
			protected override string GetCharacterRootWidgetName() { return "Level91-Collectible"; }
			public override string GetDialogMarkerName() { return "SaoPauloCollectible8"; }
			public override string GetIconTexturePath() { return @"Game/Levels/SaoPaulo/Data/StoryAni/SO8"; }
			protected override string GetInitialString() { return "[14919]SaoPaulo: Japanese guy asks for camera lens at level 91"; }
			protected override string GetGoalString() { return "[14920]SaoPaulo: Collect all camera lens"; }

			public SaoPauloCameraLens(Map owner)
				: base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		/// <summary>
		/// Id 9 maps to widget Level101-Collectible.
		/// </summary>
		private class SaoPauloNecklaces : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 9;
			protected override string GetCharacterRootWidgetName() { return "Level101-Collectible"; }
			public override string GetDialogMarkerName() { return "SaoPauloCollectible9"; }
			public override string GetIconTexturePath() { return @"Game/Levels/SaoPaulo/Data/StoryAni/SO9"; }
			protected override string GetInitialString() { return "[14921]SaoPaulo: Woman in ethnic clothes asks for necklaces at level 101"; }
			protected override string GetGoalString() { return "[14922]SaoPaulo: Collect all necklaces"; }

			public SaoPauloNecklaces(Map owner)
				: base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}
		
		/// <summary>
		/// Id 10 is the highest id used here and maps to widget Level111-Collectible, since 10 × 11
		/// + 1 = 111. This is the last collectible that CreateCollectibles builds.
		/// </summary>
		private class SaoPauloTheBagWithSpray : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 10;
			protected override string GetCharacterRootWidgetName() { return "Level111-Collectible"; }
			public override string GetDialogMarkerName() { return "SaoPauloCollectible10"; }
			public override string GetIconTexturePath() { return @"Game/Levels/SaoPaulo/Data/StoryAni/SO10"; }
			protected override string GetInitialString() { return "[14923]SaoPaulo: Street artist asks for the bag with spray at level 111"; }
			protected override string GetGoalString() { return "[14924]SaoPaulo: Collect all the bag with spray"; }

			public SaoPauloTheBagWithSpray(Map owner)
				: base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}
	}
}
