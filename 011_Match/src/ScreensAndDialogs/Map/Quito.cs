/*
 * Builds the Quito map as a Map subclass that sets the shape of the arrival spline, creates ten
 * story collectibles, and exposes two static tables: twelve story-objective configs and twelve
 * key-building configs. CreateCollectibles constructs one nested class per collectible and passes
 * the map as owner. Each collectible hands its widget name, dialog marker, icon path and two text
 * strings back to its base class through overrides. When its base marks it active, the first
 * collectible waits for a clear screen before introducing its character. The other nine each name
 * a key building id after which they appear.
 */
using Lime;
using System.Collections.Generic;
using Yuzu;
using TravelMatch.Types.Configs;

namespace Match.ScreensAndDialogs.Map
{
	public class Quito : Map
	{
		/// <summary>
		/// Only the start point is fully set: it moves to (7, 7) and both its tangent angle and
		/// tangent weight become 0. The end point keeps whatever position and tangent weight the
		/// caller gave it, and only its tangent angle is forced to 0.
		/// </summary>
		protected override void SetupArrivalSplinePoints(SplinePoint startPoint, SplinePoint endPoint)
		{
			startPoint.Position = new Vector2(7f, 7f);
			startPoint.TangentAngle = 0f;
			startPoint.TangentWeight = 0f;
			endPoint.TangentAngle = 0f;
		}

		/// <summary>
		/// The ten objects are created and then dropped, since no reference is kept here. Any link
		/// to this map must therefore come from their constructors, through the owner argument.
		/// They are built in the order of their dialog markers, QuitoCollectible1 through
		/// QuitoCollectible10.
		/// </summary>
		protected override void CreateCollectibles()
		{
			new QuitoGoPros(this);
			new QuitoPencils(this);
			new QuitoHeadGear(this);
			new QuitoDrumsticks(this);
			new QuitoHats(this);
			new QuitoHikingPoles(this);
			new QuitoFlutes(this);
			new QuitoBelts(this);
			new QuitoMasks(this);
			new QuitoBaskets(this);
		}

		/// <summary>
		/// Twelve story-objective entries with no id field, so their position in the array is what
		/// tells them apart. Inserting or reordering an entry shifts every entry after it. readonly
		/// fixes only the array reference, so the elements and their fields can still be changed at
		/// run time. Each GoalText holds one composite-format {0} slot, so code that formats it
		/// must pass at least one argument. Characters repeat across entries; for example,
		/// QuitoGuard appears at positions 4, 7 and 12.
		/// </summary>
		public static readonly SoConfig[] SoConfigs = new SoConfig[]
		{
			new SoConfig
			{
				Title = "[18207]Quito SO1 Title",
				Description = "[18208]Quito SO1 Desc",
				Character = "QuitoStreetMusician", 
				CardName = "[18209]Quito SO1 Card",
				CardImage = "4",
				GoalText = "[18210]Quito: Drop {0} SO1"
			},
			new SoConfig
			{
				Title = "[18211]Quito SO2 Title",
				Description = "[18212]Quito SO2 Desc",
				Character = "QuitoFlowerSeller", 
				CardName = "[18213]Quito SO2 Card",
				CardImage = "13",
				GoalText = "[18214]Quito: Drop {0} SO2"
			},
			new SoConfig
			{
				Title = "[18215]Quito SO3 Title",
				Description = "[18216]Quito SO3 Desc",
				Character = "QuitoWoodCarver", 
				CardName = "[18217]Quito SO3 Card",
				CardImage = "28",
				GoalText = "[18218]Quito: Drop {0} SO3"
			},
			new SoConfig
			{
				Title = "[18219]Quito SO4 Title",
				Description = "[18220]Quito SO4 Desc",
				Character = "QuitoGuard", 
				CardName = "[18221]Quito SO4 Card",
				CardImage = "34",
				GoalText = "[18222]Quito: Grow {0} SO4"
			},
			new SoConfig
			{
				Title = "[18223]Quito SO5 Title",
				Description = "[18224]Quito SO5 Desc",
				Character = "QuitoHikingTourist", 
				CardName = "[18225]Quito SO5 Card",
				CardImage = "48",
				GoalText = "[18226]Quito: Drop {0} SO5"
			},
			new SoConfig
			{
				Title = "[18227]Quito SO6 Title",
				Description = "[18228]Quito SO6 Desc",
				Character = "QuitoWoodCarver", 
				CardName = "[18229]Quito SO6 Card",
				CardImage = "54",
				GoalText = "[18230]Quito: Drop {0} SO6"
			},
			new SoConfig
			{
				Title = "[18231]Quito SO7 Title",
				Description = "[18232]Quito SO7 Desc",
				Character = "QuitoGuard", 
				CardName = "[18233]Quito SO7 Card",
				CardImage = "64",
				GoalText = "[18234]Quito: Drop {0} SO7"
			},
			new SoConfig
			{
				Title = "[18235]Quito SO8 Title",
				Description = "[18236]Quito SO8 Desc",
				Character = "QuitoStreetMusician", 
				CardName = "[18237]Quito SO8 Card",
				CardImage = "77",
				GoalText = "[18238]Quito: Drop {0} SO8"
			},
			new SoConfig
			{
				Title = "[18239]Quito SO9 Title",
				Description = "[18240]Quito SO9 Desc",
				Character = "QuitoHikingTourist", 
				CardName = "[18241]Quito SO9 Card",
				CardImage = "82",
				GoalText = "[18242]Quito: Drop {0} SO9"
			},
			new SoConfig
			{
				Title = "[18243]Quito SO10 Title",
				Description = "[18244]Quito SO10 Desc",
				Character = "QuitoFlowerSeller", 
				CardName = "[18245]Quito SO10 Card",
				CardImage = "94",
				GoalText = "[18246]Quito: Drop {0} SO10"
			},
			new SoConfig
			{
				Title = "[18247]Quito SO11 Title",
				Description = "[18248]Quito SO11 Desc",
				Character = "QuitoStreetMusician", 
				CardName = "[18249]Quito SO11 Card",
				CardImage = "105",
				GoalText = "[18250]Quito: Drop {0} SO11"
			},
			new SoConfig
			{
				Title = "[18251]Quito SO12 Title",
				Description = "[18252]Quito SO12 Desc",
				Character = "QuitoGuard", 
				CardName = "[18253]Quito SO12 Card",
				CardImage = "113",
				GoalText = "[18254]Quito: Drop {0} SO12"
			}
		};

		/// <summary>
		/// Twelve key-building entries, with images numbered KB_01 to KB_12 in array order.
		/// HelperMessage repeats the building named in Name, so renaming a building means editing
		/// both texts. The AppearsAfterKeyBuildingId values in the nested collectibles range from 0
		/// to 10 and skip 3 and 7.
		/// </summary>
		public static readonly KeyBuildingConfig[] KbConfigs = new KeyBuildingConfig[]
		{
			new KeyBuildingConfig
			{
				Name = "[18171]Quito: Universidad internacional del ecuador",
				Description = "[18172]Quito: Universidad internacional del ecuador Description",
				HelperMessage = "[18173]Quito: You can't unlock new levels until you've built the Universidad internacional del ecuador",
				Image = "Game/Levels/Quito/Data/KeyBuildings/KB_01"
			},
			new KeyBuildingConfig
			{
				Name = "[18174]Quito: San Francisco Church",
				Description = "[18175]Quito: San Francisco Church Description",
				HelperMessage = "[18176]Quito: You can't unlock new levels until you've built the San Francisco Church",
				Image = "Game/Levels/Quito/Data/KeyBuildings/KB_02"
			},
			new KeyBuildingConfig
			{
				Name = "[18177]Quito: Metropolitan Cultural Center",
				Description = "[18178]Quito: Metropolitan Cultural Center Description",
				HelperMessage = "[18179]Quito: You can't unlock new levels until you've built the Metropolitan Cultural Center",
				Image = "Game/Levels/Quito/Data/KeyBuildings/KB_03"
			},
			new KeyBuildingConfig
			{
				Name = "[18180]Quito: Parque Itchimbia",
				Description = "[18181]Quito: Parque Itchimbia Description",
				HelperMessage = "[18182]Quito: You can't unlock new levels until you've built the Parque Itchimbia",
				Image = "Game/Levels/Quito/Data/KeyBuildings/KB_04"
			},
			new KeyBuildingConfig
			{
				Name = "[18183]Quito: Quito Observatory",
				Description = "[18184]Quito: Quito Observatory Description",
				HelperMessage = "[18185]Quito: You can't unlock new levels until you've built the Quito Observatory",
				Image = "Game/Levels/Quito/Data/KeyBuildings/KB_05"
			},
			new KeyBuildingConfig
			{
				Name = "[18186]Quito: Cima de la Libertad",
				Description = "[18187]Quito: Cima de la Libertad Description",
				HelperMessage = "[18188]Quito: You can't unlock new levels until you've built the Cima de la Libertad",
				Image = "Game/Levels/Quito/Data/KeyBuildings/KB_06"
			},
			new KeyBuildingConfig
			{
				Name = "[18189]Quito: Carondelet Palace",
				Description = "[18190]Quito: Carondelet Palace Description",
				HelperMessage = "[18191]Quito: You can't unlock new levels until you've built the Carondelet Palace",
				Image = "Game/Levels/Quito/Data/KeyBuildings/KB_07"
			},
			new KeyBuildingConfig
			{
				Name = "[18192]Quito: Basílica del Voto Nacional",
				Description = "[18193]Quito: Basílica del Voto Nacional Description",
				HelperMessage = "[18194]Quito: You can't unlock new levels until you've built the Basílica del Voto Nacional",
				Image = "Game/Levels/Quito/Data/KeyBuildings/KB_08"
			},
			new KeyBuildingConfig
			{
				Name = "[18195]Quito: Pontificia Universidad Católica del Ecuador",
				Description = "[18196]Quito: Pontificia Universidad Católica del Ecuador Description",
				HelperMessage = "[18197]Quito: You can't unlock new levels until you've built the Pontificia Universidad Católica del Ecuador",
				Image = "Game/Levels/Quito/Data/KeyBuildings/KB_09"
			},
			new KeyBuildingConfig
			{
				Name = "[18198]Quito: Centro de Arte Contemporáneo quito",
				Description = "[18199]Quito: Centro de Arte Contemporáneo quito Description",
				HelperMessage = "[18200]Quito: You can't unlock new levels until you've built the Centro de Arte Contemporáneo quito",
				Image = "Game/Levels/Quito/Data/KeyBuildings/KB_10"
			},
			new KeyBuildingConfig
			{
				Name = "[18201]Quito: Capilla del Hombre",
				Description = "[18202]Quito: Capilla del Hombre Description",
				HelperMessage = "[18203]Quito: You can't unlock new levels until you've built the Capilla del Hombre",
				Image = "Game/Levels/Quito/Data/KeyBuildings/KB_11"
			},
			new KeyBuildingConfig
			{
				Name = "[18204]Quito: Museo Templo del Sol Pintor Cristobal Ortega Maila",
				Description = "[18205]Quito: Museo Templo del Sol Pintor Cristobal Ortega Maila Description",
				HelperMessage = "[18206]Quito: You can't unlock new levels until you've built the Museo Templo del Sol Pintor Cristobal Ortega Maila",
				Image = "Game/Levels/Quito/Data/KeyBuildings/KB_12"
			}
		};

		/// <summary>
		/// The only collectible derived from ExtendedCollectible. Instead of a key building id it
		/// passes a flag and a 0, followed by the same trailing arguments the other nine pass after
		/// their id.
		/// </summary>
		private class QuitoGoPros : ExtendedCollectible
		{
			/// <summary>
			/// Static, so it is shared by every QuitoGoPros instance for the life of the process,
			/// and this class does not save it. It starts false and is set to true only inside
			/// IntroduceTask.
			/// </summary>
			private static bool characterIntroduced;

			/// <summary>
			/// The flag passed to the base is true when the city data already lists any level, or
			/// when the character was introduced earlier in this process. For example, a city with
			/// Levels.Count 0 on the first construction passes false.
			/// </summary>
			public QuitoGoPros(Map owner) : base(owner, owner.cityData.Levels.Count > 0 || characterIntroduced, 0, null, null, null, 10, false, null)
			{
				// status is read after the base constructor has run, so the base decides whether
				// the task is queued. Nothing else in this class starts the introduction.
				if (status == CollectibleStatus.Active)
					m.Root.Tasks.Add(IntroduceTask);
			}

			/// <summary>
			/// Coroutine run from m.Root.Tasks. The do-while yields 1f before its first check, so
			/// the introduction never happens in the same step it was queued. It keeps waiting
			/// while another dialog is on top or the camera still has a target widget. Both
			/// conditions must clear in the same check for the loop to end.
			/// </summary>
			private IEnumerator<object> IntroduceTask()
			{
				do {
					yield return 1f;
				} while (!m.IsTopDialog() || m.Camera.CameraTargetWidget != null);
				// If the map is closing by then, the task ends without setting the flag, so a
				// later QuitoGoPros built with an active status queues the introduction again. The
				// flag is set before IntroduceCharacter runs, so it stays true even if that call
				// fails.
				if (!m.closing) {
					characterIntroduced = true;
					IntroduceCharacter();
				}
			}

			/// <summary>
			/// Names the widget the character is placed under. Its Level1 prefix matches the level
			/// 1 named in GetInitialString.
			/// </summary>
			protected override string GetCharacterRootWidgetName()
			{
				return "Level1-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "QuitoCollectible1";
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/Quito/Data/StoryAni/SO1";
			}

			protected override string GetInitialString()
			{
				return "[18151]Quito: Hiking tourist asks for GoPros at level 1";
			}

			protected override string GetGoalString()
			{
				return "[18152]Quito: Collect all GoPros";
			}
		}

		/// <summary>
		/// The nine classes from here on share one shape: an AfterBuildingCollectible given a key
		/// building id, then five overrides that return constants. Their widget names follow level
		/// = id × 10 + 11, so id 0 gives Level11 and id 4 gives Level51. Marker and icon numbers
		/// run on without gaps, from QuitoCollectible2 to 10 and from SO2 to SO10.
		/// </summary>
		private class QuitoPencils : AfterBuildingCollectible
		{
			/// <summary>
			/// Changing this id without also changing the Level widget name and the level in
			/// GetInitialString breaks the id × 10 + 11 pairing.
			/// </summary>
			private const int AppearsAfterKeyBuildingId = 0;

			public QuitoPencils(Map owner) : base(owner, AppearsAfterKeyBuildingId, null, null, null, 10, false, null)
			{
			}

			protected override string GetCharacterRootWidgetName()
			{
				return "Level11-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "QuitoCollectible2";
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/Quito/Data/StoryAni/SO2";
			}

			protected override string GetInitialString()
			{
				return "[18153]Quito: Wood carver asks for Pencils at level 11";
			}

			protected override string GetGoalString()
			{
				return "[18154]Quito: Collect all Pencils";
			}
		}

		private class QuitoHeadGear : AfterBuildingCollectible
		{
			/// <summary>
			/// Id 1 gives Level21 under the same rule; the marker number is 3.
			/// </summary>
			private const int AppearsAfterKeyBuildingId = 1;

			public QuitoHeadGear(Map owner) : base(owner, AppearsAfterKeyBuildingId, null, null, null, 10, false, null)
			{
			}

			protected override string GetCharacterRootWidgetName()
			{
				return "Level21-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "QuitoCollectible3";
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/Quito/Data/StoryAni/SO3";
			}

			protected override string GetInitialString()
			{
				return "[18155]Quito: Guard asks for HeadGear at level 21";
			}

			protected override string GetGoalString()
			{
				return "[18156]Quito: Collect all HeadGear";
			}
		}

		private class QuitoDrumsticks : AfterBuildingCollectible
		{
			/// <summary>
			/// Id 2 gives Level31, the last widget name before the gap left by the unused id 3.
			/// </summary>
			private const int AppearsAfterKeyBuildingId = 2;

			public QuitoDrumsticks(Map owner) : base(owner, AppearsAfterKeyBuildingId, null, null, null, 10, false, null)
			{
			}

			protected override string GetCharacterRootWidgetName()
			{
				return "Level31-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "QuitoCollectible4";
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/Quito/Data/StoryAni/SO4";
			}

			protected override string GetInitialString()
			{
				return "[18157]Quito: Street musician asks for Drumsticks at level 31";
			}

			protected override string GetGoalString()
			{
				return "[18158]Quito: Collect all Drumsticks";
			}
		}

		private class QuitoHats : AfterBuildingCollectible
		{
			/// <summary>
			/// No Quito collectible uses id 3, so 4 follows 2 here and the widget goes from Level31
			/// to Level51. The marker still steps only from 4 to 5.
			/// </summary>
			private const int AppearsAfterKeyBuildingId = 4;

			public QuitoHats(Map owner) : base(owner, AppearsAfterKeyBuildingId, null, null, null, 10, false, null)
			{
			}

			protected override string GetCharacterRootWidgetName()
			{
				return "Level51-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "QuitoCollectible5";
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/Quito/Data/StoryAni/SO5";
			}

			protected override string GetInitialString()
			{
				return "[18159]Quito: Flower seller asks for Hats at level 51";
			}

			protected override string GetGoalString()
			{
				return "[18160]Quito: Collect all Hats";
			}
		}

		private class QuitoHikingPoles : AfterBuildingCollectible
		{
			/// <summary>
			/// Id 5 gives Level61, matching the level 61 named in GetInitialString.
			/// </summary>
			private const int AppearsAfterKeyBuildingId = 5;

			public QuitoHikingPoles(Map owner) : base(owner, AppearsAfterKeyBuildingId, null, null, null, 10, false, null)
			{
			}

			protected override string GetCharacterRootWidgetName()
			{
				return "Level61-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "QuitoCollectible6";
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/Quito/Data/StoryAni/SO6";
			}

			protected override string GetInitialString()
			{
				return "[18161]Quito: Hiking tourist asks for Hiking poles at level 61";
			}

			protected override string GetGoalString()
			{
				return "[18162]Quito: Collect all Hiking poles";
			}
		}

		private class QuitoFlutes : AfterBuildingCollectible
		{
			/// <summary>
			/// Id 6 gives Level71; id 7 is unused, so the next class starts at 8.
			/// </summary>
			private const int AppearsAfterKeyBuildingId = 6;

			public QuitoFlutes(Map owner) : base(owner, AppearsAfterKeyBuildingId, null, null, null, 10, false, null)
			{
			}

			protected override string GetCharacterRootWidgetName()
			{
				return "Level71-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "QuitoCollectible7";
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/Quito/Data/StoryAni/SO7";
			}

			protected override string GetInitialString()
			{
				return "[18163]Quito: Street musician asks for Flutes at level 71";
			}

			protected override string GetGoalString()
			{
				return "[18164]Quito: Collect all Flutes";
			}
		}

		private class QuitoBelts : AfterBuildingCollectible
		{
			/// <summary>
			/// Id 8 follows 6, giving Level91 after Level71, while the marker number still steps
			/// from 7 to 8.
			/// </summary>
			private const int AppearsAfterKeyBuildingId = 8;

			public QuitoBelts(Map owner) : base(owner, AppearsAfterKeyBuildingId, null, null, null, 10, false, null)
			{
			}

			protected override string GetCharacterRootWidgetName()
			{
				return "Level91-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "QuitoCollectible8";
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/Quito/Data/StoryAni/SO8";
			}

			protected override string GetInitialString()
			{
				return "[18165]Quito: Guard asks for Belts at level 91";
			}

			protected override string GetGoalString()
			{
				return "[18166]Quito: Collect all Belts";
			}
		}

		private class QuitoMasks : AfterBuildingCollectible
		{
			/// <summary>
			/// Id 9 gives Level101; the widget name gains a third digit but keeps the same rule.
			/// </summary>
			private const int AppearsAfterKeyBuildingId = 9;

			public QuitoMasks(Map owner) : base(owner, AppearsAfterKeyBuildingId, null, null, null, 10, false, null)
			{
			}

			protected override string GetCharacterRootWidgetName()
			{
				return "Level101-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "QuitoCollectible9";
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/Quito/Data/StoryAni/SO9";
			}

			protected override string GetInitialString()
			{
				return "[18167]Quito: Wood carver asks for Masks at level 101";
			}

			protected override string GetGoalString()
			{
				return "[18168]Quito: Collect all Masks";
			}
		}

		private class QuitoBaskets : AfterBuildingCollectible
		{
			/// <summary>
			/// The highest id used here, 10, pairs with Level111. Key building id 11 has no
			/// collectible in this map.
			/// </summary>
			private const int AppearsAfterKeyBuildingId = 10;

			public QuitoBaskets(Map owner) : base(owner, AppearsAfterKeyBuildingId, null, null, null, 10, false, null)
			{
			}

			protected override string GetCharacterRootWidgetName()
			{
				return "Level111-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				// QuitoCollectible10 and SO10 end the sequence that QuitoGoPros starts with
				// QuitoCollectible1 and SO1.
				return "QuitoCollectible10";
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/Quito/Data/StoryAni/SO10";
			}

			protected override string GetInitialString()
			{
				return "[18169]Quito: Flower seller asks for Baskets at level 111";
			}

			protected override string GetGoalString()
			{
				return "[18170]Quito: Collect all Baskets";
			}
		}
	}
}
