/*
 * Configures the Macau map the same way as Luxembourg: a story table, the start of the arrival
 * spline, and ten collectibles built in a fixed order. It also supplies a key building upgrade
 * list that is built on first use. Unlike Luxembourg, it declares no key building table here, and
 * its collectibles give no icon path of their own, so both come from the base classes. Only
 * MacauSafeJackets can queue a character introduction; the other nine wait on key building
 * indices.
 */
using System;
using System.Collections.Generic;
using Lime;
using TravelMatch.Types;
using TravelMatch.Types.Configs;

namespace Match.ScreensAndDialogs.Map
{
	public class Macau : Map
	{
		/// <summary>
		/// Twelve entries that hide any same-named Map member, as in Luxembourg. No entry sets
		/// GoalText, so that property keeps whatever value SoConfig gives it by default.
		/// </summary>
		public new static readonly SoConfig[] SoConfigs = new SoConfig[] {
			new SoConfig {
				Title = "[14102]Macau SO1 Title",
				Description = "[14103]Macau SO1 Desc",
				Character = "MacauExperienced_ChineseChef",
				CardName = "[14104]Macau SO1 Card",
				CardImage = "5"
			},
			new SoConfig {
				Title = "[14105]Macau SO2 Title",
				Description = "[14106]Macau SO2 Desc",
				Character = "MacauDragonBoat_Team",
				CardName = "[14107]Macau SO2 Card",
				CardImage = "12"
			},
			new SoConfig {
				Title = "[14108]Macau SO3 Title",
				Description = "[14109]Macau SO3 Desc",
				Character = "MacauExperienced_ChineseChef",
				CardName = "[14110]Macau SO3 Card",
				CardImage = "28"
			},
			new SoConfig {
				Title = "[14111]Macau SO4 Title",
				Description = "[14112]Macau SO4 Desc",
				Character = "MacauDragonBoat_Team",
				CardName = "[14113]Macau SO4 Card",
				CardImage = "38"
			},
			new SoConfig {
				Title = "[14114]Macau SO5 Title",
				Description = "[14115]Macau SO5 Desc",
				Character = "MacauBusinessMan",
				CardName = "[14116]Macau SO5 Card",
				CardImage = "47"
			},
			new SoConfig {
				Title = "[14117]Macau SO6 Title",
				Description = "[14118]Macau SO6 Desc",
				Character = "MacauExperienced_ChineseChef",
				CardName = "[14119]Macau SO6 Card",
				CardImage = "53"
			},
			new SoConfig {
				Title = "[14120]Macau SO7 Title",
				Description = "[14121]Macau SO7 Desc",
				Character = "MacauDragonBoat_Team",
				CardName = "[14122]Macau SO7 Card",
				CardImage = "65"
			},
			new SoConfig {
				Title = "[14123]Macau SO8 Title",
				Description = "[14124]Macau SO8 Desc",
				Character = "MacauBusinessMan",
				CardName = "[14125]Macau SO8 Card",
				CardImage = "76"
			},
			new SoConfig {
				Title = "[14126]Macau SO9 Title",
				Description = "[14127]Macau SO9 Desc",
				Character = "MacauGirlWithPanda",
				CardName = "[14128]Macau SO9 Card",
				CardImage = "83"
			},
			new SoConfig {
				Title = "[14129]Macau SO10 Title",
				Description = "[14130]Macau SO10 Desc",
				Character = "MacauBusinessMan",
				CardName = "[14131]Macau SO10 Card",
				CardImage = "95"
			},
			new SoConfig {
				Title = "[14132]Macau SO11 Title",
				Description = "[14133]Macau SO11 Desc",
				Character = "MacauGirlWithPanda",
				CardName = "[14134]Macau SO11 Card",
				CardImage = "107"
			},
			new SoConfig {
				Title = "[14135]Macau SO12 Title",
				Description = "[14136]Macau SO12 Desc",
				Character = "MacauDragonBoat_Team",
				CardName = "[14137]Macau SO12 Card",
				CardImage = "117"
			}
		};

		/// <summary>
		/// Backing field for KBUpgrades; it stays null until the getter first runs.
		/// </summary>
		private Tuple<string, int>[] kbUpgrades;
		protected override Tuple<string, int>[] KBUpgrades
		{
			get
			{
				// Built on the first read and reused afterwards, so every caller gets the same
				// array, and changes made through it persist for this map instance.
				if (kbUpgrades == null) {
					// Two pairs of a name and a number, ("Upgrade_1", 1) and ("Upgrade_2", 3);
					// what the numbers mean is decided by whatever reads KBUpgrades.
					kbUpgrades = new Tuple<string, int>[] {
						new Tuple<string, int>("Upgrade_1", 1),
						new Tuple<string, int>("Upgrade_2", 3)
					};
				}

				return kbUpgrades;
			}
		}

		/// <summary>
		/// Same steps as the Luxembourg version; only the start y differs, -2 here against 5.5
		/// there.
		/// </summary>
		protected override void SetupArrivalSplinePoints(SplinePoint startPoint, SplinePoint endPoint)
		{
			startPoint.Position = new Vector2(0f, -2f);
			startPoint.TangentAngle = 0f;
			startPoint.TangentWeight = 0f;
			endPoint.TangentAngle = 0f;
		}

		/// <summary>
		/// Construction order is the order shown; as in Luxembourg, no instance is kept here.
		/// </summary>
		protected override void CreateCollectibles()
		{
			new MacauSafeJackets(this);
			new MacauSharpKnifes(this);
			new MacauVests(this);
			new MacauPiecesOfSoap(this);
			new MacauRolls(this);
			new MacauBambooBoxes(this);
			new MacauPacksOfCards(this);
			new MacauDrums(this);
			new MacauApples(this);
			new MacauWoodMushrooms(this);
		}

		/// <summary>
		/// The ungated first collectible. Its base call and its introduction task mirror
		/// LuxembourgUmbrellas step for step, including the same hard-coded 0 and 10 arguments.
		/// </summary>
		private class MacauSafeJackets : ExtendedCollectible
		{
			/// <summary>
			/// Shared by all MacauSafeJackets instances for the life of the process, and separate
			/// from the Luxembourg flag.
			/// </summary>
			private static bool characterIntroduced;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level1-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "MacauCollectible1";
			}

			protected override string GetInitialString()
			{
				return "[14082]Macau: Dragon boat rowing team asks for safe jackets at level 1";
			}

			protected override string GetGoalString()
			{
				return "[14083]Macau: Collect all safe jackets";
			}

			/// <summary>
			/// Passes true when the city already has levels or the character was introduced
			/// earlier; a first visit with no levels and the flag unset passes false.
			/// </summary>
			public MacauSafeJackets(Map owner)
				: base(owner, owner.cityData.Levels.Count > 0 || characterIntroduced, 0, null, null, null, 10)
			{
				// If the base constructor left the collectible Reached, the introduction is queued
				// as a task on the map root instead of running now.
				if (status == CollectibleStatus.Reached) {
					m.Root.Tasks.Add(IntroduceTask);
				}
			}

			/// <summary>
			/// Yields 1f per pass, and always at least once, until the map is the top dialog and no
			/// camera target widget is set, so the introduction does not start under another
			/// dialog.
			/// </summary>
			private IEnumerator<object> IntroduceTask()
			{
				do {
					yield return 1f;
				} while (!m.IsTopDialog() || m.Camera.CameraTargetWidget != null);
				// If the map closed while waiting, the introduction is skipped and the flag stays
				// false for the next construction.
				if (!m.closing) {
					characterIntroduced = true;
					IntroduceCharacter();
				}
				yield break;
			}
		}

		private class MacauSharpKnifes : AfterBuildingCollectible
		{
			/// <summary>
			/// Index 0 gates the level 11 collectible; here too, the gated levels follow 10 × index
			/// + 11.
			/// </summary>
			private const int AppearsAfterKeyBuildingId = 0;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level11-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "MacauCollectible2";
			}

			protected override string GetInitialString()
			{
				return "[14084]Macau: Experienced Chinese chef asks for sharp knifes at level 11";
			}

			protected override string GetGoalString()
			{
				return "[14085]Macau: Collect all sharp knifes";
			}

			public MacauSharpKnifes(Map owner) : base(owner, AppearsAfterKeyBuildingId, null, null)
			{
			}
		}

		private class MacauVests : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 1;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level21-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "MacauCollectible3";
			}

			protected override string GetInitialString()
			{
				return "[14086]Macau: Casino Worker - please do not show images of actual gambling asks for vests at level 21";
			}

			protected override string GetGoalString()
			{
				return "[14087]Macau: Collect all vests";
			}

			public MacauVests(Map owner) : base(owner, AppearsAfterKeyBuildingId, null, null)
			{
			}
		}

		private class MacauPiecesOfSoap : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 2;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level31-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "MacauCollectible4";
			}

			protected override string GetInitialString()
			{
				return "[14088]Macau: Girl with red panda asks for pieces of soap at level 31";
			}

			protected override string GetGoalString()
			{
				return "[14089]Macau: Collect all pieces of soap";
			}

			public MacauPiecesOfSoap(Map owner) : base(owner, AppearsAfterKeyBuildingId, null, null)
			{
			}
		}

		private class MacauRolls : AfterBuildingCollectible
		{
			/// <summary>
			/// No collectible uses index 3, so the sequence jumps from Level31 to Level51.
			/// </summary>
			private const int AppearsAfterKeyBuildingId = 4;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level51-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "MacauCollectible5";
			}

			protected override string GetInitialString()
			{
				return "[14090]Macau: Dragon boat rowing team asks for rolls at level 51";
			}

			protected override string GetGoalString()
			{
				return "[14091]Macau: Collect all rolls";
			}

			public MacauRolls(Map owner) : base(owner, AppearsAfterKeyBuildingId, null, null)
			{
			}
		}

		private class MacauBambooBoxes : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 5;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level61-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "MacauCollectible6";
			}

			protected override string GetInitialString()
			{
				return "[14092]Macau: Experienced Chinese chef asks for bamboo boxes at level 61";
			}

			protected override string GetGoalString()
			{
				return "[14093]Macau: Collect all bamboo boxes";
			}

			public MacauBambooBoxes(Map owner) : base(owner, AppearsAfterKeyBuildingId, null, null)
			{
			}
		}

		private class MacauPacksOfCards : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 6;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level71-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "MacauCollectible7";
			}

			protected override string GetInitialString()
			{
				return "[14094]Macau: Casino Worker - please do not show images of actual gambling asks for packs of cards at level 71";
			}

			protected override string GetGoalString()
			{
				return "[14095]Macau: Collect all packs of cards";
			}

			public MacauPacksOfCards(Map owner) : base(owner, AppearsAfterKeyBuildingId, null, null)
			{
			}
		}

		private class MacauDrums : AfterBuildingCollectible
		{
			/// <summary>
			/// Index 7 is skipped the same way, going from Level71 to Level91.
			/// </summary>
			private const int AppearsAfterKeyBuildingId = 8;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level91-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "MacauCollectible8";
			}

			protected override string GetInitialString()
			{
				return "[14096]Macau: Dragon boat rowing team asks for drums at level 91";
			}

			protected override string GetGoalString()
			{
				return "[14097]Macau: Collect all drums";
			}

			public MacauDrums(Map owner) : base(owner, AppearsAfterKeyBuildingId, null, null)
			{
			}
		}

		private class MacauApples : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 9;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level101-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "MacauCollectible9";
			}

			protected override string GetInitialString()
			{
				return "[14098]Macau: Girl with red panda asks for apples at level 101";
			}

			protected override string GetGoalString()
			{
				return "[14099]Macau: Collect all apples";
			}

			public MacauApples(Map owner) : base(owner, AppearsAfterKeyBuildingId, null, null)
			{
			}
		}

		private class MacauWoodMushrooms : AfterBuildingCollectible
		{
			/// <summary>
			/// The highest index used here is 10.
			/// </summary>
			private const int AppearsAfterKeyBuildingId = 10;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level111-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "MacauCollectible10";
			}

			protected override string GetInitialString()
			{
				return "[14100]Macau: Experienced Chinese chef asks for wood mushrooms at level 111";
			}

			protected override string GetGoalString()
			{
				return "[14101]Macau: Collect all wood mushrooms";
			}

			public MacauWoodMushrooms(Map owner) : base(owner, AppearsAfterKeyBuildingId, null, null)
			{
			}
		}
	}
}
