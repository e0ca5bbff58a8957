/*
 * Two map types are defined here. Wellington sets its arrival curve, builds ten story collectibles
 * and publishes twelve story configs and twelve key-building configs. HarvestFestival2019 sets its
 * own arrival curve, raises the minimum map scale, creates no collectibles and publishes eight
 * key-building configs. All Wellington collectibles are nested private classes, each built with
 * the map as its owner. The first one shows an intro through a polled task and a static flag. The
 * other nine derive from AfterBuildingCollectible and are keyed by a fixed building id.
 */
using System.Collections.Generic;
using Lime;
using TravelMatch.Types.Configs;

namespace Match.ScreensAndDialogs.Map
{
	/// <summary>
	/// Map for the Wellington city: the arrival curve, the collectible set and two static config
	/// tables that are read through the public fields.
	/// </summary>
	public class Wellington : Map
	{
		/// <summary>
		/// Only the start point is given a position; the end point keeps whatever position it
		/// arrived with, and only its tangent angle is reset.
		/// </summary>
		protected override void SetupArrivalSplinePoints(SplinePoint startPoint, SplinePoint endPoint)
		{
			// Both tangent values of the start are zeroed, so the start has no tangent pull and
			// the curve leaves it according to the end point's shape alone.
			startPoint.Position = new Vector2(-2.1f, 3.5f);
			startPoint.TangentAngle = 0;
			startPoint.TangentWeight = 0;
			endPoint.TangentAngle = 0;
		}

		/// <summary>
		/// Each constructor gets this map as owner, and the instances are not stored by this
		/// method, so any link back to the map goes through that owner argument. Only the first
		/// type starts independently of key buildings; the rest are gated by building ids.
		/// </summary>
		protected override void CreateCollectibles()
		{
			new WellingtonFishes(this);
			new WellingtonTripods(this);
			new WellingtonMolecularModels(this);
			new WellingtonBandages(this);
			new WellingtonPiecesOfChalk(this);
			new WellingtonDumbbells(this);
			new WellingtonHats(this);
			new WellingtonPortablePrinters(this);
			new WellingtonMedals(this);
			new WellingtonStethoscopes(this);
		}

		/// <summary>
		/// Twelve story entries in array order. Characters repeat (for example
		/// WellingtonVeterinarian is used for entries 2, 4 and 9), and CardImage strings rise from
		/// "6" to "114". Each GoalText keeps a {0} placeholder, so the string must be formatted
		/// with a value before display.
		/// </summary>
		public static readonly SoConfig[] SoConfigs =
		[
			new SoConfig
			{
				Title = "[18033]Wellington SO1 Title",
				Description = "[18034]Wellington SO1 Desc",
				Character = "WellingtonRugbyPlayer",
				CardName = "[18035]Wellington SO1 Card",
				CardImage = "6",
				GoalText = "[18036]Wellington: Drop {0} SO1"
			},
			new SoConfig
			{
				Title = "[18037]Wellington SO2 Title",
				Description = "[18038]Wellington SO2 Desc",
				Character = "WellingtonVeterinarian",
				CardName = "[18039]Wellington SO2 Card",
				CardImage = "16",
				GoalText = "[18040]Wellington: Drop {0} SO2"
			},
			new SoConfig
			{
				Title = "[18041]Wellington SO3 Title",
				Description = "[18042]Wellington SO3 Desc",
				Character = "WellingtonPhotographer",
				CardName = "[18043]Wellington SO3 Card",
				CardImage = "26",
				GoalText = "[18044]Wellington: Drop {0} SO3"
			},
			new SoConfig
			{
				Title = "[18045]Wellington SO4 Title",
				Description = "[18046]Wellington SO4 Desc",
				Character = "WellingtonVeterinarian",
				CardName = "[18047]Wellington SO4 Card",
				CardImage = "35",
				GoalText = "[18048]Wellington: Drop {0} SO4"
			},
			new SoConfig
			{
				Title = "[18049]Wellington SO5 Title",
				Description = "[18050]Wellington SO5 Desc",
				Character = "WellingtonFisherwoman",
				CardName = "[18051]Wellington SO5 Card",
				CardImage = "47",
				GoalText = "[18052]Wellington: Drop {0} SO5"
			},
			new SoConfig
			{
				Title = "[18053]Wellington SO6 Title",
				Description = "[18054]Wellington SO6 Desc",
				Character = "WellingtonPhotographer",
				CardName = "[18055]Wellington SO6 Card",
				CardImage = "55",
				GoalText = "[18056]Wellington: Drop {0} SO6"
			},
			new SoConfig
			{
				Title = "[18057]Wellington SO7 Title",
				Description = "[18058]Wellington SO7 Desc",
				Character = "WellingtonPhysicist",
				CardName = "[18059]Wellington SO7 Card",
				CardImage = "62",
				GoalText = "[18060]Wellington: Drop {0} SO7"
			},
			new SoConfig
			{
				Title = "[18061]Wellington SO8 Title",
				Description = "[18062]Wellington SO8 Desc",
				Character = "WellingtonPhotographer",
				CardName = "[18063]Wellington SO8 Card",
				CardImage = "78",
				GoalText = "[18064]Wellington: Drop {0} SO8"
			},
			new SoConfig
			{
				Title = "[18065]Wellington SO9 Title",
				Description = "[18066]Wellington SO9 Desc",
				Character = "WellingtonVeterinarian",
				CardName = "[18067]Wellington SO9 Card",
				CardImage = "84",
				GoalText = "[18068]Wellington: Drop {0} SO9"
			},
			new SoConfig
			{
				Title = "[18069]Wellington SO10 Title",
				Description = "[18070]Wellington SO10 Desc",
				Character = "WellingtonRugbyPlayer",
				CardName = "[18071]Wellington SO10 Card",
				CardImage = "95",
				GoalText = "[18072]Wellington: Drop {0} S1O"
			},
			new SoConfig
			{
				Title = "[18073]Wellington SO11 Title",
				Description = "[18074]Wellington SO11 Desc",
				Character = "WellingtonPhysicist",
				CardName = "[18075]Wellington SO11 Card",
				CardImage = "105",
				GoalText = "[18076]Wellington: Drop {0} S11"
			},
			new SoConfig
			{
				Title = "[18077]Wellington SO12 Title",
				Description = "[18078]Wellington SO12 Desc",
				Character = "WellingtonFisherwoman",
				CardName = "[18079]Wellington SO12 Card",
				CardImage = "114",
				GoalText = "[18080]Wellington: Drop {0} S12"
			}
		];

		/// <summary>
		/// Twelve key-building entries. Image paths use the "00" format, so the number is
		/// zero-padded to two digits: 1 gives KB_01 and 12 gives KB_12. The collectibles below use
		/// AppearsAfterKeyBuildingId values 0, 1, 2, 4, 5, 6, 8, 9 and 10. No collectible here uses
		/// 3, 7 or 11.
		/// </summary>
		public static readonly KeyBuildingConfig[] KbConfigs =
		[
			new KeyBuildingConfig
			{
				Name = "[17997]Wellington: Government House",
				Description = "[17998]Wellington: Government House Description",
				HelperMessage = "[17999]Wellington: You can't unlock new levels until you've built the Government House",
				Image = $"Game/Levels/Wellington/Data/KeyBuildings/KB_{1:00}"
			},
			new KeyBuildingConfig
			{
				Name = "[18000]Wellington: Museum of New Zealand Te Papa Tongarewa",
				Description = "[18001]Wellington: Museum of New Zealand Te Papa Tongarewa Description",
				HelperMessage = "[18002]Wellington: You can't unlock new levels until you've built the Museum of New Zealand Te Papa Tongarewa",
				Image = $"Game/Levels/Wellington/Data/KeyBuildings/KB_{2:00}"
			},
			new KeyBuildingConfig
			{
				Name = "[18003]Wellington: Wellington Town Hall",
				Description = "[18004]Wellington: Wellington Town Hall Description",
				HelperMessage = "[18005]Wellington: You can't unlock new levels until you've built the Wellington Town Hall",
				Image = $"Game/Levels/Wellington/Data/KeyBuildings/KB_{3:00}"
			},
			new KeyBuildingConfig
			{
				Name = "[18006]Wellington: City Gallery Wellington",
				Description = "[18007]Wellington: City Gallery Wellington Description",
				HelperMessage = "[18008]Wellington: You can't unlock new levels until you've built the City Gallery Wellington",
				Image = $"Game/Levels/Wellington/Data/KeyBuildings/KB_{4:00}"
			},
			new KeyBuildingConfig
			{
				Name = "[18009]Wellington: Public Trust Building",
				Description = "[18010]Wellington: Public Trust Building Description",
				HelperMessage = "[18011]Wellington: You can't unlock new levels until you've built the Public Trust Building",
				Image = $"Game/Levels/Wellington/Data/KeyBuildings/KB_{5:00}"
			},
			new KeyBuildingConfig
			{
				Name = "[18012]Wellington: Antrim House",
				Description = "[18013]Wellington: Antrim House Description",
				HelperMessage = "[18014]Wellington: You can't unlock new levels until you've built the Antrim House",
				Image = $"Game/Levels/Wellington/Data/KeyBuildings/KB_{6:00}"
			},
			new KeyBuildingConfig
			{
				Name = "[18015]Wellington: Supreme Court of New Zealand",
				Description = "[18016]Wellington: Supreme Court of New Zealand Description",
				HelperMessage = "[18017]Wellington: You can't unlock new levels until you've built the Supreme Court of New Zealand",
				Image = $"Game/Levels/Wellington/Data/KeyBuildings/KB_{7:00}"
			},
			new KeyBuildingConfig
			{
				Name = "[18018]Wellington: Wellington Railway Station",
				Description = "[18019]Wellington: Wellington Railway Station Description",
				HelperMessage = "[18020]Wellington: You can't unlock new levels until you've built the Wellington Railway Station",
				Image = $"Game/Levels/Wellington/Data/KeyBuildings/KB_{8:00}"
			},
			new KeyBuildingConfig
			{
				Name = "[18021]Wellington: Wellington Cathedral of St. Paul",
				Description = "[18022]Wellington: Wellington Cathedral of St. Paul Description",
				HelperMessage = "[18023]Wellington: You can't unlock new levels until you've built the Wellington Cathedral of St. Paul",
				Image = $"Game/Levels/Wellington/Data/KeyBuildings/KB_{9:00}"
			},
			new KeyBuildingConfig
			{
				Name = "[18024]Wellington: Beehive",
				Description = "[18025]Wellington: Beehive Description",
				HelperMessage = "[18026]Wellington: You can't unlock new levels until you've built the Beehive",
				Image = $"Game/Levels/Wellington/Data/KeyBuildings/KB_{10:00}"
			},
			new KeyBuildingConfig
			{
				Name = "[18027]Wellington: National Library of New Zealand",
				Description = "[18028]Wellington: National Library of New Zealand Description",
				HelperMessage = "[18029]Wellington: You can't unlock new levels until you've built the National Library of New Zealand",
				Image = $"Game/Levels/Wellington/Data/KeyBuildings/KB_{11:00}"
			},
			new KeyBuildingConfig
			{
				Name = "[18030]Wellington: Westpac Stadium",
				Description = "[18031]Wellington: Westpac Stadium Description",
				HelperMessage = "[18032]Wellington: You can't unlock new levels until you've built the Westpac Stadium",
				Image = $"Game/Levels/Wellington/Data/KeyBuildings/KB_{12:00}"
			}
		];

		/// <summary>
		/// First collectible; unlike the rest it is not tied to a key building and may schedule a
		/// one-time character intro when constructed.
		/// </summary>
		private class WellingtonFishes : ExtendedCollectible
		{
			/// <summary>
			/// Static, so it is shared by every WellingtonFishes instance for the life of the
			/// process and is not reset by any code here. Once true, later constructions pass true
			/// to the base even when the city has no levels yet.
			/// </summary>
			private static bool characterIntroduced;

			/// <summary>
			/// The widget name, dialog marker, icon path and both strings returned below identify
			/// this collectible's widget, marker and texts. Each of the ten types uses its own
			/// value, so copying one class to make another means changing all five.
			/// </summary>
			protected override string GetCharacterRootWidgetName() => "Level1-Collectible";

			public override string GetDialogMarkerName() => "WellingtonCollectible1";

			public override string GetIconTexturePath() => "Game/Levels/Wellington/Data/StoryAni/SO1";

			protected override string GetInitialString() => "[17977]Wellington: Fisherwoman asks for Fishes at level 1";

			protected override string GetGoalString() => "[17978]Wellington: Collect all Fishes";

			/// <summary>
			/// The second base argument is true when the city already holds at least one level or
			/// the intro has run. Example: a fresh city with 0 levels and the flag still false
			/// passes false, which lets status end up as Initialization.
			/// </summary>
			public WellingtonFishes(Map owner)
				: base(
					owner,
					owner.cityData.Levels.Count > 0 || characterIntroduced,
					0,
					null,
					null,
					null,
					10,
					false,
					null)
			{
				// Only the Initialization status schedules the intro. Any other status skips it,
				// so a restored collectible does not replay it.
				if (status == CollectibleStatus.Initialization)
				{
					// intro
					m.Root.Tasks.Add(IntroduceTask());
				}
			}

			/// <summary>
			/// Polling coroutine. The do-while yields once before the first check, then repeats
			/// while m.IsTopDialog() is false or m.Camera.CameraTargetWidget is non-null. The intro
			/// therefore waits until both conditions clear together.
			/// </summary>
			private IEnumerator<object> IntroduceTask()
			{
				do
				{
					// Yields 1f on each pass, so the condition is rechecked once per resumption
					// instead of spinning.
					yield return 1f;
				}
				while (!m.IsTopDialog() || m.Camera.CameraTargetWidget != null);
				// If m.closing is set when the wait ends, the flag stays false and no intro is
				// shown. A later construction with zero levels will then schedule the intro again.
				if (!m.closing)
				{
					// The flag is set before IntroduceCharacter runs, so any WellingtonFishes
					// built from here on passes true to the base even if the intro is still
					// playing.
					characterIntroduced = true;
					IntroduceCharacter();
				}
			}
		}

		/// <summary>
		/// Like the nine types after it, this passes its building id and the same trailing
		/// arguments to AfterBuildingCollectible (null, null, null, 10, false, null). Only the id
		/// and the string overrides differ between them.
		/// </summary>
		private class WellingtonTripods : AfterBuildingCollectible
		{
			/// <summary>
			/// Id 0 is the lowest building id used, so this is the earliest of the building-gated
			/// collectibles.
			/// </summary>
			private const int AppearsAfterKeyBuildingId = 0;

			protected override string GetCharacterRootWidgetName() => "Level11-Collectible";

			public override string GetDialogMarkerName() => "WellingtonCollectible2";

			public override string GetIconTexturePath() => "Game/Levels/Wellington/Data/StoryAni/SO2";

			protected override string GetInitialString() => "[17979]Wellington: Photographer asks for Tripods at level 11";

			protected override string GetGoalString() => "[17980]Wellington: Collect all Tripods";

			public WellingtonTripods(Map owner)
				: base(owner, AppearsAfterKeyBuildingId, null, null, null, 10, false, null) { }
		}

		private class WellingtonMolecularModels : AfterBuildingCollectible
		{
			/// <summary>
			/// Id 1 follows the Tripods' id 0 directly.
			/// </summary>
			private const int AppearsAfterKeyBuildingId = 1;

			protected override string GetCharacterRootWidgetName() => "Level21-Collectible";

			public override string GetDialogMarkerName() => "WellingtonCollectible3";

			public override string GetIconTexturePath() => "Game/Levels/Wellington/Data/StoryAni/SO3";

			protected override string GetInitialString() => "[17981]Wellington: Physicist asks for Molecular models at level 21";

			protected override string GetGoalString() => "[17982]Wellington: Collect all Molecular models";

			public WellingtonMolecularModels(Map owner)
				: base(owner, AppearsAfterKeyBuildingId, null, null, null, 10, false, null) { }
		}

		private class WellingtonBandages : AfterBuildingCollectible
		{
			/// <summary>
			/// Id 2; the next type jumps to 4, so no collectible here is keyed to id 3.
			/// </summary>
			private const int AppearsAfterKeyBuildingId = 2;

			protected override string GetCharacterRootWidgetName() => "Level31-Collectible";

			public override string GetDialogMarkerName() => "WellingtonCollectible4";

			public override string GetIconTexturePath() => "Game/Levels/Wellington/Data/StoryAni/SO4";

			protected override string GetInitialString() => "[17983]Wellington: Veterinarian asks for Bandages at level 31";

			protected override string GetGoalString() => "[17984]Wellington: Collect all Bandages";

			public WellingtonBandages(Map owner)
				: base(owner, AppearsAfterKeyBuildingId, null, null, null, 10, false, null) { }
		}

		private class WellingtonPiecesOfChalk : AfterBuildingCollectible
		{
			/// <summary>
			/// Id 4; ids 2 and 4 are used but 3 is skipped.
			/// </summary>
			private const int AppearsAfterKeyBuildingId = 4;

			protected override string GetCharacterRootWidgetName() => "Level51-Collectible";

			public override string GetDialogMarkerName() => "WellingtonCollectible5";

			public override string GetIconTexturePath() => "Game/Levels/Wellington/Data/StoryAni/SO5";

			protected override string GetInitialString() => "[17985]Wellington: Physicist asks for Pieces of chalk at level 51";

			protected override string GetGoalString() => "[17986]Wellington: Collect all Pieces of chalk";

			public WellingtonPiecesOfChalk(Map owner)
				: base(owner, AppearsAfterKeyBuildingId, null, null, null, 10, false, null) { }
		}

		private class WellingtonDumbbells : AfterBuildingCollectible
		{
			/// <summary>
			/// Id 5, next in sequence after the chalk collectible's 4.
			/// </summary>
			private const int AppearsAfterKeyBuildingId = 5;

			protected override string GetCharacterRootWidgetName() => "Level61-Collectible";

			public override string GetDialogMarkerName() => "WellingtonCollectible6";

			public override string GetIconTexturePath() => "Game/Levels/Wellington/Data/StoryAni/SO6";

			protected override string GetInitialString() => "[17987]Wellington: Rugby player asks for Dumbbells at level 61";

			protected override string GetGoalString() => "[17988]Wellington: Collect all Dumbbells";

			public WellingtonDumbbells(Map owner)
				: base(owner, AppearsAfterKeyBuildingId, null, null, null, 10, false, null) { }
		}

		private class WellingtonHats : AfterBuildingCollectible
		{
			/// <summary>
			/// Id 6; the next type uses 8, so no collectible here is keyed to id 7.
			/// </summary>
			private const int AppearsAfterKeyBuildingId = 6;

			protected override string GetCharacterRootWidgetName() => "Level71-Collectible";

			public override string GetDialogMarkerName() => "WellingtonCollectible7";

			public override string GetIconTexturePath() => "Game/Levels/Wellington/Data/StoryAni/SO7";

			protected override string GetInitialString() => "[17989]Wellington: Fisherwoman asks for Hats at level 71";

			protected override string GetGoalString() => "[17990]Wellington: Collect all Hats";

			public WellingtonHats(Map owner)
				: base(owner, AppearsAfterKeyBuildingId, null, null, null, 10, false, null) { }
		}

		private class WellingtonPortablePrinters : AfterBuildingCollectible
		{
			/// <summary>
			/// Id 8, after the gap left at 7.
			/// </summary>
			private const int AppearsAfterKeyBuildingId = 8;

			protected override string GetCharacterRootWidgetName() => "Level91-Collectible";

			public override string GetDialogMarkerName() => "WellingtonCollectible8";

			public override string GetIconTexturePath() => "Game/Levels/Wellington/Data/StoryAni/SO8";

			protected override string GetInitialString() => "[17991]Wellington: Photographer asks for Portable printers at level 91";

			protected override string GetGoalString() => "[17992]Wellington: Collect all Portable printers";

			public WellingtonPortablePrinters(Map owner)
				: base(owner, AppearsAfterKeyBuildingId, null, null, null, 10, false, null) { }
		}

		private class WellingtonMedals : AfterBuildingCollectible
		{
			/// <summary>
			/// Id 9, one above the printers' 8.
			/// </summary>
			private const int AppearsAfterKeyBuildingId = 9;

			protected override string GetCharacterRootWidgetName() => "Level101-Collectible";

			public override string GetDialogMarkerName() => "WellingtonCollectible9";

			public override string GetIconTexturePath() => "Game/Levels/Wellington/Data/StoryAni/SO9";

			protected override string GetInitialString() => "[17993]Wellington: Rugby player asks for Medals at level 101";

			protected override string GetGoalString() => "[17994]Wellington: Collect all Medals";

			public WellingtonMedals(Map owner)
				: base(owner, AppearsAfterKeyBuildingId, null, null, null, 10, false, null) { }
		}

		private class WellingtonStethoscopes : AfterBuildingCollectible
		{
			/// <summary>
			/// Id 10 is the highest id used by any collectible here, so of the twelve key-building
			/// entries the last one, index 11, has no collectible keyed to it.
			/// </summary>
			private const int AppearsAfterKeyBuildingId = 10;

			protected override string GetCharacterRootWidgetName() => "Level111-Collectible";

			public override string GetDialogMarkerName() => "WellingtonCollectible10";

			public override string GetIconTexturePath() => "Game/Levels/Wellington/Data/StoryAni/SO10";

			protected override string GetInitialString() => "[17995]Wellington: Veterinarian asks for Stethoscopes at level 111";

			protected override string GetGoalString() => "[17996]Wellington: Collect all Stethoscopes";

			public WellingtonStethoscopes(Map owner)
				: base(owner, AppearsAfterKeyBuildingId, null, null, null, 10, false, null) { }
		}
	}

	/// <summary>
	/// Event map built on TimedGatesCityMap. It sets its arrival start, scales the minimum map
	/// scale, suppresses collectibles and supplies its own key-building table.
	/// </summary>
	public class HarvestFestival2019 : TimedGatesCityMap
	{
		/// <summary>
		/// As in Wellington, only the start position and the tangents change. Here the start sits
		/// at (13, -5.5) and the end point's position is untouched.
		/// </summary>
		protected override void SetupArrivalSplinePoints(SplinePoint startPoint, SplinePoint endPoint)
		{
			startPoint.Position = new Vector2(13 , -5.5f);
			startPoint.TangentAngle = 0;
			startPoint.TangentWeight = 0;
			endPoint.TangentAngle = 0;
		}

		/// <summary>
		/// Multiplies the base minimum by 1.5, so a base value of 0.4 becomes 0.6. Any change to
		/// the base value carries through, scaled.
		/// </summary>
		public override float MapScaleMin => base.MapScaleMin * 1.5f;

		/// <summary>
		/// Empty override, so whatever the base CreateCollectibles would do is not run and this map
		/// has no collectibles.
		/// </summary>
		protected override void CreateCollectibles() { }

		/// <summary>
		/// Eight entries with zero-padded image numbers KB_01 through KB_08 under the
		/// HarvestFestival2019 folder. The first helper message is a full sentence, while entries 2
		/// to 8 carry placeholder-style texts.
		/// </summary>
		public static readonly KeyBuildingConfig[] KbConfigs =
		[
			new KeyBuildingConfig
			{
				Name = "[18108]Birthday5: kb 1 name",
				Description = "[18109]Birthday5: kb 1 desc",
				HelperMessage = "[18110]Welcome to 5 years anniversary party! Get the prizes all over the way!",
				Image = $"Game/Levels/HarvestFestival2019/Data/KeyBuildings/KB_{1:00}"
			},
			new KeyBuildingConfig
			{
				Name = "[18111]Birthday5: kb 2 name",
				Description = "[18112]Birthday5: kb 2 desc",
				HelperMessage = "[18113]Birthday5: kb 2 helper message",
				Image = $"Game/Levels/HarvestFestival2019/Data/KeyBuildings/KB_{2:00}"
			},
			new KeyBuildingConfig
			{
				Name = "[18114]Birthday5: kb 3 name",
				Description = "[18115]Birthday5: kb 3 desc",
				HelperMessage = "[18116]Birthday5: kb 3 helper message",
				Image = $"Game/Levels/HarvestFestival2019/Data/KeyBuildings/KB_{3:00}"
			},
			new KeyBuildingConfig
			{
				Name = "[18117]Birthday5: kb 4 name",
				Description = "[18118]Birthday5: kb 4 desc",
				HelperMessage = "[18119]Birthday5: kb 4 helper message",
				Image = $"Game/Levels/HarvestFestival2019/Data/KeyBuildings/KB_{4:00}"
			},
			new KeyBuildingConfig
			{
				Name = "[18120]Birthday5: kb 5 name",
				Description = "[18121]Birthday5: kb 5 desc",
				HelperMessage = "[18122]Birthday5: kb 5 helper message",
				Image = $"Game/Levels/HarvestFestival2019/Data/KeyBuildings/KB_{5:00}"
			},
			new KeyBuildingConfig
			{
				Name = "[18123]Birthday5: kb 6 name",
				Description = "[18124]Birthday5: kb 6 desc",
				HelperMessage = "[18125]Birthday5: kb 6 helper message",
				Image = $"Game/Levels/HarvestFestival2019/Data/KeyBuildings/KB_{6:00}"
			},
			new KeyBuildingConfig
			{
				Name = "[18126]Birthday5: kb 7 name",
				Description = "[18127]Birthday5: kb 7 desc",
				HelperMessage = "[18128]Birthday5: kb 7 helper message",
				Image = $"Game/Levels/HarvestFestival2019/Data/KeyBuildings/KB_{7:00}"
			},
			new KeyBuildingConfig
			{
				Name = "[18129]Birthday5: kb 8 name",
				Description = "[18130]Birthday5: kb 8 desc",
				HelperMessage = "[18131]Birthday5: kb 8 helper message",
				Image = $"Game/Levels/HarvestFestival2019/Data/KeyBuildings/KB_{8:00}"
			}
		];
	}
}
