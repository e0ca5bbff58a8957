/*
 * Sets up the Phnom Penh city map. Two static tables hold twelve SoConfig entries and twelve
 * key-building entries. An override places the start point of the arrival spline.
 * CreateCollectibles builds ten nested collectible types, each returning fixed widget,
 * dialog-marker, icon and text strings through overrides. The first collectible is enabled by a
 * level-count check or a static flag. While it is active, it queues a coroutine on m.tasks that
 * waits for the dialog and camera state before introducing its character. The other nine only pass
 * the index of the key building after which they appear.
 */
using System.Collections.Generic;
using Lime;

namespace Match.ScreensAndDialogs.Map
{
	public class PhnomPenh : Map
	{
		/// <summary>
		/// A public const, so its value is compiled into any code that references it; changing it
		/// means rebuilding that code too.
		/// </summary>
		public const string BuildingInfoTitle = "[16069]PhnomPenh Building Info Title";

		/// <summary>
		/// Twelve entries in order of SO number 1 to 12. Because the field is static readonly, the
		/// array reference is fixed but its elements can still be replaced at run time. Character
		/// names repeat across entries, so they cannot serve as unique keys. CardImage values are
		/// strings, not numbers, rising from "7" to "118". Each GoalText keeps a {0} slot for a
		/// caller to fill through a format call.
		/// </summary>
		public static readonly SoConfig[] SoConfigs = new SoConfig[]
		{
			new SoConfig
			{
				Title = "[16126]PhnomPenh SO1 Title",
				Description = "[16127]PhnomPenh SO1 Desc",
				Character = "PhnomPenhDrummer",
				CardName = "[16128]PhnomPenh SO1 Card",
				CardImage = "7",
				GoalText = "[16129]PhnomPenh: Drop {0} SO1"
			},
			new SoConfig
			{
				Title = "[16130]PhnomPenh SO2 Title",
				Description = "[16131]PhnomPenh SO2 Desc",
				Character = "PhnomPenhFortuneTeller",
				CardName = "[16132]PhnomPenh SO2 Card",
				CardImage = "16",
				GoalText = "[16133]PhnomPenh: Drop {0} SO2"
			},
			new SoConfig
			{
				Title = "[16134]PhnomPenh SO3 Title",
				Description = "[16135]PhnomPenh SO3 Desc",
				Character = "PhnomPenhFortuneTeller",
				CardName = "[16136]PhnomPenh SO3 Card",
				CardImage = "25",
				GoalText = "[16137]PhnomPenh: Drop {0} SO3"
			},
			new SoConfig
			{
				Title = "[16138]PhnomPenh SO4 Title",
				Description = "[16139]PhnomPenh SO4 Desc",
				Character = "PhnomPenhSepakTakrawGirl",
				CardName = "[16140]PhnomPenh SO4 Card",
				CardImage = "33",
				GoalText = "[16141]PhnomPenh: Drop {0} SO4"
			},
			new SoConfig
			{
				Title = "[16142]PhnomPenh SO5 Title",
				Description = "[16143]PhnomPenh SO5 Desc",
				Character = "PhnomPenhApsara",
				CardName = "[16144]PhnomPenh SO5 Card",
				CardImage = "47",
				GoalText = "[16145]PhnomPenh: Drop {0} SO5"
			},
			new SoConfig
			{
				Title = "[16146]PhnomPenh SO6 Title",
				Description = "[16147]PhnomPenh SO6 Desc",
				Character = "PhnomPenhParrotSeller",
				CardName = "[16148]PhnomPenh SO6 Card",
				CardImage = "55",
				GoalText = "[16149]PhnomPenh: Drop {0} SO6"
			},
			new SoConfig
			{
				Title = "[16150]PhnomPenh SO7 Title",
				Description = "[16151]PhnomPenh SO7 Desc",
				Character = "PhnomPenhFortuneTeller",
				CardName = "[16152]PhnomPenh SO7 Card",
				CardImage = "62",
				GoalText = "[16153]PhnomPenh: Drop {0} SO7"
			},
			new SoConfig
			{
				Title = "[16154]PhnomPenh SO8 Title",
				Description = "[16155]PhnomPenh SO8 Desc",
				Character = "PhnomPenhApsara",
				CardName = "[16156]PhnomPenh SO8 Card",
				CardImage = "75",
				GoalText = "[16157]PhnomPenh: Drop {0} SO8"
			},
			new SoConfig
			{
				Title = "[16158]PhnomPenh SO9 Title",
				Description = "[16159]PhnomPenh SO9 Desc",
				Character = "PhnomPenhDrummer",
				CardName = "[16160]PhnomPenh SO9 Card",
				CardImage = "84",
				GoalText = "[16161]PhnomPenh: Drop {0} SO9"
			},
			new SoConfig
			{
				Title = "[16162]PhnomPenh SO10 Title",
				Description = "[16163]PhnomPenh SO10 Desc",
				Character = "PhnomPenhSepakTakrawGirl",
				CardName = "[16164]PhnomPenh SO10 Card",
				CardImage = "96",
				GoalText = "[16165]PhnomPenh: Drop {0} SO10"
			},
			new SoConfig
			{
				Title = "[16166]PhnomPenh SO11 Title",
				Description = "[16167]PhnomPenh SO11 Desc",
				Character = "PhnomPenhApsara",
				CardName = "[16168]PhnomPenh SO11 Card",
				CardImage = "105",
				GoalText = "[16169]PhnomPenh: Drop {0} SO11"
			},
			new SoConfig
			{
				Title = "[16170]PhnomPenh SO12 Title",
				Description = "[16171]PhnomPenh SO12 Desc",
				Character = "PhnomPenhDrummer",
				CardName = "[16172]PhnomPenh SO12 Card",
				CardImage = "118",
				GoalText = "[16173]PhnomPenh: Drop {0} SO12"
			}
		};

		/// <summary>
		/// Entry order matches the number in each Image path: index 0 is KB_01 and index 11 is
		/// KB_12. Keep that pairing when inserting or reordering entries.
		/// </summary>
		public static readonly KeyBuildingConfig[] KbConfigs = new KeyBuildingConfig[]
		{
			new KeyBuildingConfig
			{
				// The HelperMessage text states the unlock rule, but nothing in this class checks
				// whether a building is built.
				Name = "[16090]PhnomPenh: Independence Monument",
				Description = "[16091]PhnomPenh: Independence Monument Description",
				HelperMessage = "[16092]PhnomPenh: You can't unlock new levels until you've built the Independence Monument",
				Image = "Game/Levels/PhnomPenh/Data/KeyBuildings/KB_01"
			},
			new KeyBuildingConfig
			{
				Name = "[16093]PhnomPenh: Silver Pagoda",
				Description = "[16094]PhnomPenh: Silver Pagoda Description",
				HelperMessage = "[16095]PhnomPenh: You can't unlock new levels until you've built the Silver Pagoda",
				Image = "Game/Levels/PhnomPenh/Data/KeyBuildings/KB_02"
			},
			new KeyBuildingConfig
			{
				Name = "[16096]PhnomPenh: Royal Palace",
				Description = "[16097]PhnomPenh: Royal Palace Description",
				HelperMessage = "[16098]PhnomPenh: You can't unlock new levels until you've built the Royal Palace",
				Image = "Game/Levels/PhnomPenh/Data/KeyBuildings/KB_03"
			},
			new KeyBuildingConfig
			{
				Name = "[16099]PhnomPenh: Wat Ounalom",
				Description = "[16100]PhnomPenh: Wat Ounalom Description",
				HelperMessage = "[16101]PhnomPenh: You can't unlock new levels until you've built the Wat Ounalom",
				Image = "Game/Levels/PhnomPenh/Data/KeyBuildings/KB_04"
			},
			new KeyBuildingConfig
			{
				Name = "[16102]PhnomPenh: Wat Botum",
				Description = "[16103]PhnomPenh: Wat Botum Description",
				HelperMessage = "[16104]PhnomPenh: You can't unlock new levels until you've built the Wat Botum",
				Image = "Game/Levels/PhnomPenh/Data/KeyBuildings/KB_05"
			},
			new KeyBuildingConfig
			{
				Name = "[16105]PhnomPenh: Central Market Phnom Penh",
				Description = "[16106]PhnomPenh: Central Market Phnom Penh Description",
				HelperMessage = "[16107]PhnomPenh: You can't unlock new levels until you've built the Central Market Phnom Penh",
				Image = "Game/Levels/PhnomPenh/Data/KeyBuildings/KB_06"
			},
			new KeyBuildingConfig
			{
				Name = "[16108]PhnomPenh: Cambodia Post Office",
				Description = "[16109]PhnomPenh: Cambodia Post Office Description",
				HelperMessage = "[16110]PhnomPenh: You can't unlock new levels until you've built the Cambodia Post Office",
				Image = "Game/Levels/PhnomPenh/Data/KeyBuildings/KB_07"
			},
			new KeyBuildingConfig
			{
				Name = "[16111]PhnomPenh: Wat Phnom",
				Description = "[16112]PhnomPenh: Wat Phnom Description",
				HelperMessage = "[16113]PhnomPenh: You can't unlock new levels until you've built the Wat Phnom",
				Image = "Game/Levels/PhnomPenh/Data/KeyBuildings/KB_08"
			},
			new KeyBuildingConfig
			{
				Name = "[16114]PhnomPenh: Phnom Penh Tower",
				Description = "[16115]PhnomPenh: Phnom Penh Tower Description",
				HelperMessage = "[16116]PhnomPenh: You can't unlock new levels until you've built the Phnom Penh Tower",
				Image = "Game/Levels/PhnomPenh/Data/KeyBuildings/KB_09"
			},
			new KeyBuildingConfig
			{
				Name = "[16117]PhnomPenh: Royal Railway Station",
				Description = "[16118]PhnomPenh: Royal Railway Station Description",
				HelperMessage = "[16119]PhnomPenh: You can't unlock new levels until you've built the Royal Railway Station",
				Image = "Game/Levels/PhnomPenh/Data/KeyBuildings/KB_10"
			},
			new KeyBuildingConfig
			{
				Name = "[16120]PhnomPenh: National Library of Cambodia",
				Description = "[16121]PhnomPenh: National Library of Cambodia Description",
				HelperMessage = "[16122]PhnomPenh: You can't unlock new levels until you've built the National Library of Cambodia",
				Image = "Game/Levels/PhnomPenh/Data/KeyBuildings/KB_11"
			},
			new KeyBuildingConfig
			{
				Name = "[16123]PhnomPenh: Phnom Baset",
				Description = "[16124]PhnomPenh: Phnom Baset Description",
				HelperMessage = "[16125]PhnomPenh: You can't unlock new levels until you've built the Phnom Baset",
				Image = "Game/Levels/PhnomPenh/Data/KeyBuildings/KB_12"
			}
		};

		/// <summary>
		/// Only the start point gets a position, here (5, 1). Both angles are set to 0. The start
		/// point's TangentWeight is also set to 0, while the end point's weight and position stay
		/// as they were passed in.
		/// </summary>
		protected override void SetupArrivalSplinePoints(SplinePoint startPoint, SplinePoint endPoint)
		{
			startPoint.Position = new Vector2(5f, 1f);
			startPoint.TangentAngle = 0;
			startPoint.TangentWeight = 0;

			endPoint.TangentAngle = 0;
		}

		/// <summary>
		/// The new objects are not stored here, so each constructor runs for what it does with the
		/// Map passed in. Construction follows the level numbers in the widget names: 1, 11, 21,
		/// 31, then 51, 61, 71, 91, then 101, 111.
		/// </summary>
		protected override void CreateCollectibles()
		{
			new PhnomPenhFlowers(this);
			new PhnomPenhBalls(this);
			new PhnomPenhParrots(this);
			new PhnomPenhStrings(this);

			new PhnomPenhCloth(this);
			new PhnomPenhHats(this);
			new PhnomPenhFans(this);
			new PhnomPenhBracelets(this);

			new PhnomPenhCards(this);
			new PhnomPenhHairScrunchies(this);
		}

		/// <summary>
		/// The first collectible, using widget Level1-Collectible and icon SO1. It derives from
		/// ExtendedCollectible rather than AfterBuildingCollectible, so it passes its base a bool
		/// instead of a key building index.
		/// </summary>
		private class PhnomPenhFlowers : ExtendedCollectible
		{
			/// <summary>
			/// Static, so one value is shared by every PhnomPenhFlowers instance for the life of
			/// the process. Once IntroduceTask sets it, every later construction passes true to the
			/// base, even when the city has no levels.
			/// </summary>
			private static bool characterIntroduced = false;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level1-Collectible";
			}

			/// <summary>
			/// Dialog marker names run PhnomPenhCollectible1 to PhnomPenhCollectible10, in the same
			/// order as the SO icon numbers and the construction order in CreateCollectibles.
			/// </summary>
			public override string GetDialogMarkerName()
			{
				return "PhnomPenhCollectible1";
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/PhnomPenh/Data/StoryAni/SO1";
			}

			protected override string GetInitialString()
			{
				// The initial and goal strings are returned whole, bracketed prefix included;
				// nothing in this class formats or splits them.
				return "[16070]PhnomPenh: Apsara asks for Flowers at level 1";
			}

			protected override string GetGoalString()
			{
				return "[16071]PhnomPenh: Collect all Flowers";
			}

			/// <summary>
			/// The base gets true when cityData.Levels holds at least one entry, or when the
			/// character was already introduced. For example, a count of 0 with the flag false
			/// passes false, while a count of 3 passes true whatever the flag holds.
			/// </summary>
			public PhnomPenhFlowers(Map owner)
				: base(owner, (owner.cityData.Levels.Count > 0) || characterIntroduced)
			{
				// The introduction task is queued only while status is Active. In any other
				// status, no task is added and the static flag is left unchanged.
				if (status == Status.Active)
				{
					m.tasks.Add(IntroduceTask());
				}
			}

			/// <summary>
			/// A polling coroutine driven from m.tasks. The do-while yields 1f before its first
			/// check, so at least one step always passes. It keeps looping while m.IsTopDialog()
			/// returns false or m.camera is non-null, and exits only once both conditions clear
			/// together.
			/// </summary>
			private IEnumerator<object> IntroduceTask()
			{
				do
				{
					yield return 1f;
				}
				while (!m.IsTopDialog() || (m.camera != null));

				// If m.closing is set when the wait ends, the task finishes without setting the
				// flag, so a later construction can queue the introduction again.
				if (!m.closing)
				{
					// The flag is set before IntroduceCharacter is called, so it already reads
					// true even if that call throws.
					characterIntroduced = true;
					IntroduceCharacter();
				}
			}
		}

		/// <summary>
		/// Appears after key building 0. Like the eight AfterBuildingCollectible types below, it
		/// only supplies strings and a constant index; its constructor has no body of its own.
		/// </summary>
		private class PhnomPenhBalls : AfterBuildingCollectible
		{
			/// <summary>
			/// Across the nine subclasses the indexes passed are 0, 1, 2, 4, 5, 6, 8, 9 and 10; no
			/// collectible here uses 3, 7 or 11.
			/// </summary>
			private const int AppearsAfterKeyBuildingId = 0;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level11-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "PhnomPenhCollectible2";
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/PhnomPenh/Data/StoryAni/SO2";
			}

			protected override string GetInitialString()
			{
				return "[16072]PhnomPenh: Sepak Takraw Player asks for Balls at level 11";
			}

			protected override string GetGoalString()
			{
				return "[16073]PhnomPenh: Collect all Balls";
			}

			public PhnomPenhBalls(Map owner)
				: base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		private class PhnomPenhParrots : AfterBuildingCollectible
		{
			/// <summary>
			/// Index 1, one step after PhnomPenhBalls; the widget level number rises by ten to 21.
			/// </summary>
			private const int AppearsAfterKeyBuildingId = 1;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level21-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "PhnomPenhCollectible3";
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/PhnomPenh/Data/StoryAni/SO3";
			}

			protected override string GetInitialString()
			{
				// The initial string names level 21, matching the Level21 widget name returned
				// above.
				return "[16074]PhnomPenh: Parrot Seller asks for Parrots at level 21";
			}

			protected override string GetGoalString()
			{
				return "[16075]PhnomPenh: Collect all Parrots";
			}

			public PhnomPenhParrots(Map owner)
				: base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		private class PhnomPenhStrings : AfterBuildingCollectible
		{
			/// <summary>
			/// Index 2, the last of the first construction group in CreateCollectibles.
			/// </summary>
			private const int AppearsAfterKeyBuildingId = 2;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level31-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "PhnomPenhCollectible4";
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/PhnomPenh/Data/StoryAni/SO4";
			}

			protected override string GetInitialString()
			{
				return "[16076]PhnomPenh: Guy with Skor Chhaiyam asks for Strings at level 31";
			}

			protected override string GetGoalString()
			{
				return "[16077]PhnomPenh: Collect all Strings";
			}

			public PhnomPenhStrings(Map owner)
				: base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		private class PhnomPenhCloth : AfterBuildingCollectible
		{
			/// <summary>
			/// Index 4 follows index 2 from PhnomPenhStrings; index 3 is passed by no collectible.
			/// </summary>
			private const int AppearsAfterKeyBuildingId = 4;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level51-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "PhnomPenhCollectible5";
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/PhnomPenh/Data/StoryAni/SO5";
			}

			protected override string GetInitialString()
			{
				// This string's wording names the same character as PhnomPenhStrings, but it is a
				// separate text entry.
				return "[16078]PhnomPenh: Guy with Skor Chhaiyam asks for Cloth at level 51";
			}

			protected override string GetGoalString()
			{
				return "[16079]PhnomPenh: Collect all Cloth";
			}

			public PhnomPenhCloth(Map owner)
				: base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		private class PhnomPenhHats : AfterBuildingCollectible
		{
			/// <summary>
			/// Index 5, while the widget level number rises to 61.
			/// </summary>
			private const int AppearsAfterKeyBuildingId = 5;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level61-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "PhnomPenhCollectible6";
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/PhnomPenh/Data/StoryAni/SO6";
			}

			protected override string GetInitialString()
			{
				return "[16080]PhnomPenh: Parrot Seller asks for Hats at level 61";
			}

			protected override string GetGoalString()
			{
				return "[16081]PhnomPenh: Collect all Hats";
			}

			public PhnomPenhHats(Map owner)
				: base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		private class PhnomPenhFans : AfterBuildingCollectible
		{
			/// <summary>
			/// Index 6, the last index before the next gap.
			/// </summary>
			private const int AppearsAfterKeyBuildingId = 6;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level71-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "PhnomPenhCollectible7";
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/PhnomPenh/Data/StoryAni/SO7";
			}

			protected override string GetInitialString()
			{
				return "[16082]PhnomPenh: Fortune Teller asks for Fans at level 71";
			}

			protected override string GetGoalString()
			{
				return "[16083]PhnomPenh: Collect all Fans";
			}

			public PhnomPenhFans(Map owner)
				: base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		private class PhnomPenhBracelets : AfterBuildingCollectible
		{
			/// <summary>
			/// Index 8 follows index 6 from PhnomPenhFans, and the widget level jumps from 71 to
			/// 91.
			/// </summary>
			private const int AppearsAfterKeyBuildingId = 8;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level91-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "PhnomPenhCollectible8";
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/PhnomPenh/Data/StoryAni/SO8";
			}

			protected override string GetInitialString()
			{
				return "[16084]PhnomPenh: Apsara asks for Bracelets at level 91";
			}

			protected override string GetGoalString()
			{
				return "[16085]PhnomPenh: Collect all Bracelets";
			}

			public PhnomPenhBracelets(Map owner)
				: base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		private class PhnomPenhCards : AfterBuildingCollectible
		{
			/// <summary>
			/// Index 9, the first of the last construction group.
			/// </summary>
			private const int AppearsAfterKeyBuildingId = 9;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level101-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "PhnomPenhCollectible9";
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/PhnomPenh/Data/StoryAni/SO9";
			}

			protected override string GetInitialString()
			{
				return "[16086]PhnomPenh: Fortune Teller asks for Cards at level 101";
			}

			protected override string GetGoalString()
			{
				return "[16087]PhnomPenh: Collect all Cards";
			}

			public PhnomPenhCards(Map owner)
				: base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		private class PhnomPenhHairScrunchies : AfterBuildingCollectible
		{
			/// <summary>
			/// Index 10, the highest index passed by any collectible in this class.
			/// </summary>
			private const int AppearsAfterKeyBuildingId = 10;

			protected override string GetCharacterRootWidgetName()
			{
				// The highest widget level number used, 111, which is also the number in this
				// collectible's initial string.
				return "Level111-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "PhnomPenhCollectible10";
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/PhnomPenh/Data/StoryAni/SO10";
			}

			protected override string GetInitialString()
			{
				return "[16088]PhnomPenh: Sepak Takraw Player asks for Hair scrunchies at level 111";
			}

			protected override string GetGoalString()
			{
				return "[16089]PhnomPenh: Collect all Hair scrunchies";
			}

			/// <summary>
			/// Passes only the owner and the constant index, so any behaviour beyond the string
			/// overrides comes from AfterBuildingCollectible.
			/// </summary>
			public PhnomPenhHairScrunchies(Map owner)
				: base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}
	}
}
