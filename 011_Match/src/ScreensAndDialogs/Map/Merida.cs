/*
 * Defines the Merida city map: where the arrival spline starts, ten story collectibles, and two
 * static tables of twelve key-building configs and twelve SO configs. CreateCollectibles builds
 * every collectible with this map as owner. The first one, MeridaCaps, may queue a task that waits
 * until m reports the top dialog and has no camera target widget, and then introduces its
 * character. The other nine pass a fixed key-building id to AfterBuildingCollectible. A static
 * flag in MeridaCaps persists across map instances, so once the introduction has run, a later
 * MeridaCaps passes true to its base even before the city has level data.
 */
using TravelMatch.Types.Configs;
using System;
using System.Collections.Generic;
using Lime;
using Yuzu;

namespace Match.ScreensAndDialogs.Map
{
	using static System.FormattableString;

	public class Merida : Map
	{
		/// <summary>
		/// Sets the start point's position and both tangent values. The end point keeps the
		/// position and tangent weight it was passed in with, and only its tangent angle is forced
		/// to 0.
		/// </summary>
		protected override void SetupArrivalSplinePoints(SplinePoint startPoint, SplinePoint endPoint)
		{
			startPoint.Position = new Vector2(4.2f, 4.1f);
			startPoint.TangentAngle = -40;
			startPoint.TangentWeight = 3f;
            endPoint.TangentAngle = 0;
        }

		/// <summary>
		/// Each collectible gets this map as owner and is not stored here, so anything that ties it
		/// to the map happens in the base constructors. The construction order follows the marker
		/// numbering, MeridaCollectible1 through MeridaCollectible10.
		/// </summary>
		protected override void CreateCollectibles()
		{
			new MeridaCaps(this);
			new MeridaHeadlamps(this);
			new MeridaBalls(this);
			new MeridaMugs(this);
			new MeridaHats(this);
			new MeridaPapers(this);
			new MeridaFlowers(this);
			new MeridaShawls(this);
			new MeridaMicrophones(this);
			new MeridaTamales(this);
		}

		/// <summary>
		/// The first collectible. Unlike the others, it is not tied to a key building, and it can
		/// start a deferred character introduction from its constructor.
		/// </summary>
		private class MeridaCaps : ExtendedCollectible
		{
			/// <summary>
			/// This flag is static, so it is shared by every MeridaCaps and survives the map being
			/// rebuilt. It is set only after an introduction has actually started, never on a
			/// closing exit.
			/// </summary>
			private static bool characterIntroduced;

			/// <summary>
			/// Every string getter here returns a literal unchanged. The bracketed number at the
			/// front of each text string is part of the returned value.
			/// </summary>
			protected override string GetCharacterRootWidgetName() => "Level1-Collectible";
			public override string GetDialogMarkerName() => "MeridaCollectible1";
			public override string GetIconTexturePath() => "Game/Levels/Merida/Data/StoryAni/SO1";
			protected override string GetInitialString() => "[16752]Merida: Mayan Ball Player asks for Caps at level 1";
			protected override string GetGoalString() => "[16753]Merida: Collect all Caps";

			/// <summary>
			/// The second base argument is true if the city already has at least one level or the
			/// introduction ran earlier. For example, on a fresh city with zero levels and the flag
			/// false, false is passed. The third argument is a constant 0.
			/// </summary>
			public MeridaCaps(Map owner) : base(owner,
				owner.cityData.Levels.Count > 0 || characterIntroduced, 0)
			{
				// The task is queued only when the base constructor has left the status Inactive.
				// Any other status skips the introduction entirely.
				if (status == CollectibleStatus.Inactive)
				{
					// The task is added to m.Root.Tasks rather than run inline, so the constructor
					// returns at once and the waiting happens over later updates.
					m.Root.Tasks.Add(IntroduceTask);
				}
			}

			/// <summary>
			/// Because this is a do-while loop, it always yields at least once before its first
			/// check. It keeps yielding 1f until m.IsTopDialog() is true and
			/// m.Camera.CameraTargetWidget is null. If either condition never holds, the task never
			/// finishes.
			/// </summary>
			private IEnumerator<object> IntroduceTask()
			{
				do
				{
					yield return 1f;
				}
				while (!m.IsTopDialog() || m.Camera.CameraTargetWidget != null);
				// If m is closing when the wait ends, the task simply ends. The flag stays false,
				// so the next MeridaCaps built on a city without levels can queue the introduction
				// again.
				if (!m.closing)
				{
					// The flag is set before IntroduceCharacter runs, so any MeridaCaps
					// constructed after this point passes true to its base.
					characterIntroduced = true;
					IntroduceCharacter();
				}
			}
		}

		/// <summary>
		/// Each AfterBuildingCollectible below passes only the owner and its constant id to the
		/// base. Across the nine classes, the ids are 0, 1, 2, 4, 5, 6, 8, 9 and 10, in
		/// construction order.
		/// </summary>
		private class MeridaHeadlamps : AfterBuildingCollectible
		{
			/// <summary>
			/// Passed to the base constructor as given. No other code in this class reads it.
			/// </summary>
			private const int AppearsAfterKeyBuildingId = 0;

			protected override string GetCharacterRootWidgetName() => "Level11-Collectible";
			public override string GetDialogMarkerName() => "MeridaCollectible2";
			public override string GetIconTexturePath() => "Game/Levels/Merida/Data/StoryAni/SO2";
			protected override string GetInitialString() => "[16754]Merida: Archeologist asks for Headlamps at level 11";
			protected override string GetGoalString() => "[16755]Merida: Collect all Headlamps";

			public MeridaHeadlamps(Map owner) : base(owner, AppearsAfterKeyBuildingId) { }
		}

		private class MeridaBalls : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 1;

			protected override string GetCharacterRootWidgetName() => "Level21-Collectible";
			public override string GetDialogMarkerName() => "MeridaCollectible3";
			public override string GetIconTexturePath() => "Game/Levels/Merida/Data/StoryAni/SO3";
			protected override string GetInitialString() => "[16756]Merida: Mayan Ball Player asks for Balls at level 21";
			protected override string GetGoalString() => "[16757]Merida: Collect all Balls";

			public MeridaBalls(Map owner) : base(owner, AppearsAfterKeyBuildingId) { }
		}

		private class MeridaMugs : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 2;

			protected override string GetCharacterRootWidgetName() => "Level31-Collectible";
			public override string GetDialogMarkerName() => "MeridaCollectible4";
			public override string GetIconTexturePath() => "Game/Levels/Merida/Data/StoryAni/SO4";
			protected override string GetInitialString() => "[16758]Merida: Chef asks for Mugs at level 31";
			protected override string GetGoalString() => "[16759]Merida: Collect all Mugs";

			public MeridaMugs(Map owner) : base(owner, AppearsAfterKeyBuildingId) { }
		}

		private class MeridaHats : AfterBuildingCollectible
		{
			/// <summary>
			/// The ids jump from 2 to 4 here, so no collectible in this file passes id 3.
			/// </summary>
			private const int AppearsAfterKeyBuildingId = 4;

			protected override string GetCharacterRootWidgetName() => "Level51-Collectible";
			public override string GetDialogMarkerName() => "MeridaCollectible5";
			public override string GetIconTexturePath() => "Game/Levels/Merida/Data/StoryAni/SO5";
			protected override string GetInitialString() => "[16760]Merida: Archeologist asks for Hats at level 51";
			protected override string GetGoalString() => "[16761]Merida: Collect all Hats";

			public MeridaHats(Map owner) : base(owner, AppearsAfterKeyBuildingId) { }
		}

		private class MeridaPapers : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 5;

			protected override string GetCharacterRootWidgetName() => "Level61-Collectible";
			public override string GetDialogMarkerName() => "MeridaCollectible6";
			public override string GetIconTexturePath() => "Game/Levels/Merida/Data/StoryAni/SO6";
			protected override string GetInitialString() => "[16762]Merida: Professional Woman asks for Papers at level 61";
			protected override string GetGoalString() => "[16763]Merida: Collect all Papers";

			public MeridaPapers(Map owner) : base(owner, AppearsAfterKeyBuildingId) { }
		}

		private class MeridaFlowers : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 6;

			protected override string GetCharacterRootWidgetName() => "Level71-Collectible";
			public override string GetDialogMarkerName() => "MeridaCollectible7";
			public override string GetIconTexturePath() => "Game/Levels/Merida/Data/StoryAni/SO7";
			protected override string GetInitialString() => "[16764]Merida: Traditional Mayan Woman asks for Flowers at level 71";
			protected override string GetGoalString() => "[16765]Merida: Collect all Flowers";

			public MeridaFlowers(Map owner) : base(owner, AppearsAfterKeyBuildingId) { }
		}

		private class MeridaShawls : AfterBuildingCollectible
		{
			/// <summary>
			/// The ids jump from 6 to 8 here, so no collectible in this file passes id 7.
			/// </summary>
			private const int AppearsAfterKeyBuildingId = 8;

			protected override string GetCharacterRootWidgetName() => "Level91-Collectible";
			public override string GetDialogMarkerName() => "MeridaCollectible8";
			public override string GetIconTexturePath() => "Game/Levels/Merida/Data/StoryAni/SO8";
			protected override string GetInitialString() => "[16766]Merida: Traditional Mayan Woman asks for Shawls at level 91";
			protected override string GetGoalString() => "[16767]Merida: Collect all Shawls";

			public MeridaShawls(Map owner) : base(owner, AppearsAfterKeyBuildingId) { }
		}

		private class MeridaMicrophones : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 9;

			protected override string GetCharacterRootWidgetName() => "Level101-Collectible";
			public override string GetDialogMarkerName() => "MeridaCollectible9";
			public override string GetIconTexturePath() => "Game/Levels/Merida/Data/StoryAni/SO9";
			protected override string GetInitialString() => "[16768]Merida: Professional Woman asks for Microphones at level 101";
			protected override string GetGoalString() => "[16769]Merida: Collect all Microphones";

			public MeridaMicrophones(Map owner) : base(owner, AppearsAfterKeyBuildingId) { }
		}

		private class MeridaTamales : AfterBuildingCollectible
		{
			/// <summary>
			/// This is the highest id passed in this file. KbConfigs has twelve entries, numbered 0
			/// to 11.
			/// </summary>
			private const int AppearsAfterKeyBuildingId = 10;

			protected override string GetCharacterRootWidgetName() => "Level111-Collectible";
			public override string GetDialogMarkerName() => "MeridaCollectible10";
			public override string GetIconTexturePath() => "Game/Levels/Merida/Data/StoryAni/SO10";
			protected override string GetInitialString() => "[16770]Merida: Chef asks for Tamales at level 111";
			protected override string GetGoalString() => "[16771]Merida: Collect all Tamales";

			public MeridaTamales(Map owner) : base(owner, AppearsAfterKeyBuildingId) { }
		}

		/// <summary>
		/// The field is readonly, but that only stops it from being reassigned. Code with access to
		/// the array can still replace its elements or change the properties of the config objects.
		/// There are twelve entries, with images KB_01 to KB_12 in order.
		/// </summary>
		public static readonly KeyBuildingConfig[] KbConfigs =
		{
			new KeyBuildingConfig
			{
				// Within each entry, Name, Description and HelperMessage all start with the same
				// building text and run on consecutive bracketed numbers.
				Name = "[16772]Merida: San Cristobal Church, Merida",
				Description = "[16773]Merida: San Cristobal Church, Merida Description",
				HelperMessage = "[16774]Merida: You can't unlock new levels until you've built the San Cristobal Church, Merida",
				Image = "Game/Levels/Merida/Data/KeyBuildings/KB_01"
			},
			new KeyBuildingConfig
			{
				Name = "[16775]Merida: Ermita De Santa Isabel",
				Description = "[16776]Merida: Ermita De Santa Isabel Description",
				HelperMessage = "[16777]Merida: You can't unlock new levels until you've built the Ermita De Santa Isabel",
				Image = "Game/Levels/Merida/Data/KeyBuildings/KB_02"
			},
			new KeyBuildingConfig
			{
				Name = "[16778]Merida: Church of Jesús",
				Description = "[16779]Merida: Church of Jesús Description",
				HelperMessage = "[16780]Merida: You can't unlock new levels until you've built the Church of Jesús",
				Image = "Game/Levels/Merida/Data/KeyBuildings/KB_03"
			},
			new KeyBuildingConfig
			{
				Name = "[16781]Merida: municipal market Lucas de Gálvez",
				Description = "[16782]Merida: municipal market Lucas de Gálvez Description",
				HelperMessage = "[16783]Merida: You can't unlock new levels until you've built the municipal market Lucas de Gálvez",
				Image = "Game/Levels/Merida/Data/KeyBuildings/KB_04"
			},
			new KeyBuildingConfig
			{
				Name = "[16784]Merida: El Palacio de Gobierno",
				Description = "[16785]Merida: El Palacio de Gobierno Description",
				HelperMessage = "[16786]Merida: You can't unlock new levels until you've built the El Palacio de Gobierno",
				Image = "Game/Levels/Merida/Data/KeyBuildings/KB_05"
			},
			new KeyBuildingConfig
			{
				Name = "[16787]Merida: Casa de Montejo",
				Description = "[16788]Merida: Casa de Montejo Description",
				HelperMessage = "[16789]Merida: You can't unlock new levels until you've built the Casa de Montejo",
				Image = "Game/Levels/Merida/Data/KeyBuildings/KB_06"
			},
			new KeyBuildingConfig
			{
				Name = "[16790]Merida: Ateneo Peninsular",
				Description = "[16791]Merida: Ateneo Peninsular Description",
				HelperMessage = "[16792]Merida: You can't unlock new levels until you've built the Ateneo Peninsular",
				Image = "Game/Levels/Merida/Data/KeyBuildings/KB_07"
			},
			new KeyBuildingConfig
			{
				Name = "[16793]Merida: Parque de la Madre",
				Description = "[16794]Merida: Parque de la Madre Description",
				HelperMessage = "[16795]Merida: You can't unlock new levels until you've built the Parque de la Madre",
				Image = "Game/Levels/Merida/Data/KeyBuildings/KB_08"
			},
			new KeyBuildingConfig
			{
				Name = "[16796]Merida: Palacio Cantón",
				Description = "[16797]Merida: Palacio Cantón Description",
				HelperMessage = "[16798]Merida: You can't unlock new levels until you've built the Palacio Cantón",
				Image = "Game/Levels/Merida/Data/KeyBuildings/KB_09"
			},
			new KeyBuildingConfig
			{
				Name = "[16799]Merida: Palacio Municipal",
				Description = "[16800]Merida: Palacio Municipal Description",
				HelperMessage = "[16801]Merida: You can't unlock new levels until you've built the Palacio Municipal",
				Image = "Game/Levels/Merida/Data/KeyBuildings/KB_10"
			},
			new KeyBuildingConfig
			{
				Name = "[16802]Merida: Parque de las Americas",
				Description = "[16803]Merida: Parque de las Americas Description",
				HelperMessage = "[16804]Merida: You can't unlock new levels until you've built the Parque de las Americas",
				Image = "Game/Levels/Merida/Data/KeyBuildings/KB_11"
			},
			new KeyBuildingConfig
			{
				Name = "[16805]Merida: Gran Museo del Mundo Maya",
				Description = "[16806]Merida: Gran Museo del Mundo Maya Description",
				HelperMessage = "[16807]Merida: You can't unlock new levels until you've built the Gran Museo del Mundo Maya",
				Image = "Game/Levels/Merida/Data/KeyBuildings/KB_12"
			},
		};

		/// <summary>
		/// Twelve entries in SO1 to SO12 order. Character values repeat (four entries name
		/// MeridaArcheologist and three name MeridaMayanBallPlayer), so a character name does not
		/// identify an entry on its own.
		/// </summary>
		public static readonly SoConfig[] SoConfigs =
		{
			new SoConfig
			{
				// Every GoalText holds the composite format item {0}. Formatting it with
				// string.Format and no arguments throws a FormatException, so whoever formats it
				// must supply at least one value.
				Title = "[16808]Merida SO1 Title",
				Description = "[16809]Merida SO1 Desc",
				Character = "MeridaProfessionalWoman",
				CardName = "[16810]Merida SO1 Card",
				CardImage = "5",
				GoalText = "[16874]Merida: {0} SO1",
			},
			new SoConfig
			{
				Title = "[16811]Merida SO2 Title",
				Description = "[16812]Merida SO2 Desc",
				Character = "MeridaTraditionalMayanWoman",
				CardName = "[16813]Merida SO2 Card",
				CardImage = "15",
				GoalText = "[16875]Merida: {0} SO2",
			},
			new SoConfig
			{
				Title = "[16814]Merida SO3 Title",
				Description = "[16815]Merida SO3 Desc",
				Character = "MeridaArcheologist",
				CardName = "[16816]Merida SO3 Card",
				CardImage = "25",
				GoalText = "[16876]Merida: {0} SO3",
			},
			new SoConfig
			{
				Title = "[16817]Merida SO4 Title",
				Description = "[16818]Merida SO4 Desc",
				Character = "MeridaChef",
				CardName = "[16819]Merida SO4 Card",
				CardImage = "36",
				GoalText = "[16877]Merida: {0} SO4",
			},
			new SoConfig
			{
				Title = "[16820]Merida SO5 Title",
				Description = "[16821]Merida SO5 Desc",
				Character = "MeridaMayanBallPlayer",
				CardName = "[16822]Merida SO5 Card",
				CardImage = "46",
				GoalText = "[16878]Merida: {0} SO5",
			},
			new SoConfig
			{
				Title = "[16823]Merida SO6 Title",
				Description = "[16824]Merida SO6 Desc",
				Character = "MeridaProfessionalWoman",
				CardName = "[16825]Merida SO6 Card",
				CardImage = "55",
				GoalText = "[16879]Merida: {0} SO6",
			},
			new SoConfig
			{
				Title = "[16826]Merida SO7 Title",
				Description = "[16827]Merida SO7 Desc",
				Character = "MeridaArcheologist",
				CardName = "[16828]Merida SO7 Card",
				CardImage = "64",
				GoalText = "[16880]Merida: {0} SO7",
			},
			new SoConfig
			{
				Title = "[16829]Merida SO8 Title",
				Description = "[16830]Merida SO8 Desc",
				Character = "MeridaMayanBallPlayer",
				CardName = "[16831]Merida SO8 Card",
				CardImage = "75",
				GoalText = "[16881]Merida: {0} SO8"
			},
			new SoConfig
			{
				Title = "[16832]Merida SO9 Title",
				Description = "[16833]Merida SO9 Desc",
				Character = "MeridaArcheologist",
				CardName = "[16834]Merida SO9 Card",
				CardImage = "83",
				GoalText = "[16882]Merida: {0} SO9",
			},
			new SoConfig
			{
				Title = "[16835]Merida SO10 Title",
				Description = "[16836]Merida SO10 Desc",
				Character = "MeridaChef",
				CardName = "[16837]Merida SO10 Card",
				CardImage = "92",
				GoalText = "[16883]Merida: {0} S1O",
			},
			new SoConfig
			{
				Title = "[16838]Merida SO11 Title",
				Description = "[16839]Merida SO11 Desc",
				Character = "MeridaArcheologist",
				CardName = "[16840]Merida SO11 Card",
				CardImage = "105",
				GoalText = "[16884]Merida: {0} S11",
			},
			new SoConfig
			{
				Title = "[16841]Merida SO12 Title",
				Description = "[16842]Merida SO12 Desc",
				Character = "MeridaMayanBallPlayer",
				CardName = "[16843]Merida SO12 Card",
				CardImage = "115",
				GoalText = "[16885]Merida: {0} S12",
			},
		};
	}
}
