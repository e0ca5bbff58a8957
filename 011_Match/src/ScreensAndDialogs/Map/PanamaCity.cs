/*
 * Defines the Panama City map: where the arrival spline starts, which ten collectible quests the
 * map creates, and two static tables of story-order and key-building data. CreateCollectibles
 * builds one nested collectible per quest, passing this map to each. Each nested class fills in
 * the same set of overrides: a character widget name, a dialog marker, an icon texture path, and
 * an initial and goal string. The first quest derives from ExtendedCollectible and runs its own
 * introduction coroutine. The other nine derive from AfterBuildingCollectible and pass the base
 * class a key-building id.
 */
#pragma warning disable 0109
using System.Collections.Generic;
using TravelMatch.Types.Configs;

using Lime;
using Yuzu;


namespace Match.ScreensAndDialogs.Map
{
	public class PanamaCity : Map
	{
		/// <summary>
		/// Places the spline start at (3, 3) and sets its tangent angle and weight to zero. Only
		/// the end point's tangent angle is set here, so the end position and tangent weight keep
		/// whatever the caller gave them.
		/// </summary>
		protected override void SetupArrivalSplinePoints(SplinePoint startPoint, SplinePoint endPoint)
		{
			startPoint.Position = new Vector2(3f, 3f);
			startPoint.TangentAngle = 0f;
			startPoint.TangentWeight = 0f;
			endPoint.TangentAngle = 0f;
		}
			
		/// <summary>
		/// Each collectible is built only for what its constructor does. None of the created
		/// objects is stored in this method, and every one receives this map as its owner.
		/// </summary>
		protected override void CreateCollectibles()
		{
			new PanamaCityWeldingElectrodes(this);
			new PanamaCityNotepads(this);
			new PanamaCityCups(this);
			new PanamaCitySnickers(this);
			new PanamaCityAquariums(this);
			new PanamaCityBags(this);
			new PanamaCityHats(this);
			new PanamaCityBalls(this);
			new PanamaCityDivingGlasses(this);
			new PanamaCityGloves(this);
		}
			
		/// <summary>
		/// Welder quest for the first level. It is the one collectible here built on
		/// ExtendedCollectible rather than tied to a key-building id, and it schedules its own
		/// character introduction.
		/// </summary>
		private class PanamaCityWeldingElectrodes : ExtendedCollectible
		{
			/// <summary>
			/// Because this flag is static on the nested class, it is shared by every PanamaCity
			/// instance for the life of the process. Once IntroduceTask sets it, later
			/// constructions pass true to the base.
			/// </summary>
			private static bool characterIntroduced;
				
			protected override string GetCharacterRootWidgetName()
			{
				// The widget name numbers follow the quest's level: "Level1" here, then 11, 21 and
				// so on in the later quests.
				return "Level1-Collectible";
			}
				
			public override string GetDialogMarkerName()
			{
				return "PanamaCityCollectible1";
			}
				
			public override string GetIconTexturePath()
			{
				return "Game/Levels/PanamaCity/Data/StoryAni/SO1";
			}
				
			protected override string GetInitialString()
			{
				return "[17667]PanamaCity: Welder asks for Welding electrodes at level 1";
			}
				
			protected override string GetGoalString()
			{
				return "[17668]PanamaCity: Collect all Welding electrodes";
			}
				
			/// <summary>
			/// The second base argument is true when the city already has at least one level or the
			/// character has been introduced. For example, a fresh city with Levels.Count of 0 and
			/// the flag still false passes false; after one level it passes true. The remaining
			/// arguments are passed as literal values.
			/// </summary>
			public PanamaCityWeldingElectrodes(Map owner) : base(owner, owner.cityData.Levels.Count > 0 || characterIntroduced, 0, null, null, null, 10, false, null)
			{
				// The introduction task is queued only while the status is Initial. A collectible
				// constructed in any other status never adds it and never sets
				// characterIntroduced.
				if (status == Status.Initial)
				{
					m.Root.Tasks.Add(IntroduceTask);
				}
			}
				
			/// <summary>
			/// The do-while yields 1f before the first check, so the introduction never runs in the
			/// same step as the constructor. It keeps yielding while m.IsTopDialog() is false or
			/// m.Camera.CameraTargetWidget is non-null, so both conditions must clear together
			/// before it continues.
			/// </summary>
			private IEnumerator<object> IntroduceTask()
			{
				do
				{
					yield return 1f;
				} while (!m.IsTopDialog() || m.Camera.CameraTargetWidget != null);
					
				// If m.closing is set when the wait ends, the task finishes without introducing
				// the character. The static flag then stays unchanged, so a later construction in
				// Initial status queues the task again.
				if (!m.closing)
				{
					// The flag is set before IntroduceCharacter is called. Any
					// PanamaCityWeldingElectrodes constructed after this point passes true to the
					// base even if it is built during the introduction.
					characterIntroduced = true;
					IntroduceCharacter();
				}
			}
		}
			
		private class PanamaCityNotepads : AfterBuildingCollectible
		{
			/// <summary>
			/// Key-building id 0 gates this quest. Across the nine building-gated quests the ids
			/// are 0, 1, 2, 4, 5, 6, 8, 9 and 10, skipping 3 and 7.
			/// </summary>
			private const int AppearsAfterKeyBuildingId = 0;
				
			protected override string GetCharacterRootWidgetName()
			{
				// For the building-gated quests, the widget level equals ten times the id plus
				// eleven. For example, id 0 gives Level11 and id 4 gives Level51.
				return "Level11-Collectible";
			}
				
			public override string GetDialogMarkerName()
			{
				return "PanamaCityCollectible2";
			}
				
			public override string GetIconTexturePath()
			{
				return "Game/Levels/PanamaCity/Data/StoryAni/SO2";
			}
				
			protected override string GetInitialString()
			{
				return "[17669]PanamaCity: Guide asks for Notepads at level 11";
			}
				
			protected override string GetGoalString()
			{
				return "[17670]PanamaCity: Collect all Notepads";
			}
				
			/// <summary>
			/// This constructor adds nothing of its own. All setup comes from the base constructor,
			/// given the owner and the id constant.
			/// </summary>
			public PanamaCityNotepads(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}
			
		private class PanamaCityCups : AfterBuildingCollectible
		{
			/// <summary>
			/// Id 1 pairs with the "Level21" widget and the third dialog marker and icon.
			/// </summary>
			private const int AppearsAfterKeyBuildingId = 1;
				
			protected override string GetCharacterRootWidgetName()
			{
				return "Level21-Collectible";
			}
				
			public override string GetDialogMarkerName()
			{
				return "PanamaCityCollectible3";
			}
				
			public override string GetIconTexturePath()
			{
				return "Game/Levels/PanamaCity/Data/StoryAni/SO3";
			}
				
			protected override string GetInitialString()
			{
				return "[17671]PanamaCity: Philanthropist asks for Cups at level 21";
			}
				
			protected override string GetGoalString()
			{
				return "[17672]PanamaCity: Collect all Cups";
			}
				
			public PanamaCityCups(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}
			
		private class PanamaCitySnickers : AfterBuildingCollectible
		{
			/// <summary>
			/// Id 2 pairs with "Level31". The next id used is 4, so no quest here uses "Level41".
			/// </summary>
			private const int AppearsAfterKeyBuildingId = 2;
				
			protected override string GetCharacterRootWidgetName()
			{
				return "Level31-Collectible";
			}
				
			public override string GetDialogMarkerName()
			{
				return "PanamaCityCollectible4";
			}
				
			public override string GetIconTexturePath()
			{
				return "Game/Levels/PanamaCity/Data/StoryAni/SO4";
			}
				
			protected override string GetInitialString()
			{
				return "[17673]PanamaCity: Soccer player asks for Snickers at level 31";
			}
				
			protected override string GetGoalString()
			{
				return "[17674]PanamaCity: Collect all Snickers";
			}
				
			public PanamaCitySnickers(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}
			
		private class PanamaCityAquariums : AfterBuildingCollectible
		{
			/// <summary>
			/// Id 4 gives 4 × 10 + 11 = 51, which matches the "Level51-Collectible" widget below.
			/// </summary>
			private const int AppearsAfterKeyBuildingId = 4;
				
			protected override string GetCharacterRootWidgetName()
			{
				return "Level51-Collectible";
			}
				
			public override string GetDialogMarkerName()
			{
				return "PanamaCityCollectible5";
			}
				
			public override string GetIconTexturePath()
			{
				return "Game/Levels/PanamaCity/Data/StoryAni/SO5";
			}
				
			protected override string GetInitialString()
			{
				return "[17675]PanamaCity: Marine biologist asks for Aquariums at level 51";
			}
				
			protected override string GetGoalString()
			{
				return "[17676]PanamaCity: Collect all Aquariums";
			}
				
			public PanamaCityAquariums(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}
			
		private class PanamaCityBags : AfterBuildingCollectible
		{
			/// <summary>
			/// Id 5 gives 61, matching "Level61-Collectible" and the sixth marker and icon.
			/// </summary>
			private const int AppearsAfterKeyBuildingId = 5;
				
			protected override string GetCharacterRootWidgetName()
			{
				return "Level61-Collectible";
			}
				
			public override string GetDialogMarkerName()
			{
				return "PanamaCityCollectible6";
			}
				
			public override string GetIconTexturePath()
			{
				return "Game/Levels/PanamaCity/Data/StoryAni/SO6";
			}
				
			protected override string GetInitialString()
			{
				return "[17677]PanamaCity: Guide asks for Bags at level 61";
			}
				
			protected override string GetGoalString()
			{
				return "[17678]PanamaCity: Collect all Bags";
			}
				
			public PanamaCityBags(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}
			
		private class PanamaCityHats : AfterBuildingCollectible
		{
			/// <summary>
			/// Id 6 gives 71. The next quest jumps to id 8, so no quest here uses "Level81".
			/// </summary>
			private const int AppearsAfterKeyBuildingId = 6;
				
			protected override string GetCharacterRootWidgetName()
			{
				return "Level71-Collectible";
			}
				
			public override string GetDialogMarkerName()
			{
				return "PanamaCityCollectible7";
			}
				
			public override string GetIconTexturePath()
			{
				return "Game/Levels/PanamaCity/Data/StoryAni/SO7";
			}
				
			protected override string GetInitialString()
			{
				return "[17679]PanamaCity: Philanthropist asks for Hats at level 71";
			}
				
			protected override string GetGoalString()
			{
				return "[17680]PanamaCity: Collect all Hats";
			}
				
			public PanamaCityHats(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}
			
		private class PanamaCityBalls : AfterBuildingCollectible
		{
			/// <summary>
			/// Id 8 gives 8 × 10 + 11 = 91, matching "Level91-Collectible".
			/// </summary>
			private const int AppearsAfterKeyBuildingId = 8;
				
			protected override string GetCharacterRootWidgetName()
			{
				return "Level91-Collectible";
			}
				
			public override string GetDialogMarkerName()
			{
				return "PanamaCityCollectible8";
			}
				
			public override string GetIconTexturePath()
			{
				return "Game/Levels/PanamaCity/Data/StoryAni/SO8";
			}
				
			protected override string GetInitialString()
			{
				return "[17681]PanamaCity: Soccer player asks for Balls at level 91";
			}
				
			protected override string GetGoalString()
			{
				return "[17682]PanamaCity: Collect all Balls";
			}
				
			public PanamaCityBalls(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}
			
		private class PanamaCityDivingGlasses : AfterBuildingCollectible
		{
			/// <summary>
			/// Id 9 gives 101, matching "Level101-Collectible" and the ninth marker and icon.
			/// </summary>
			private const int AppearsAfterKeyBuildingId = 9;
				
			protected override string GetCharacterRootWidgetName()
			{
				return "Level101-Collectible";
			}
				
			public override string GetDialogMarkerName()
			{
				return "PanamaCityCollectible9";
			}
				
			public override string GetIconTexturePath()
			{
				return "Game/Levels/PanamaCity/Data/StoryAni/SO9";
			}
				
			protected override string GetInitialString()
			{
				return "[17683]PanamaCity: Marine biologist asks for Diving glasses at level 101";
			}
				
			protected override string GetGoalString()
			{
				return "[17684]PanamaCity: Collect all Diving glasses";
			}
				
			public PanamaCityDivingGlasses(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}
			
		private class PanamaCityGloves : AfterBuildingCollectible
		{
			/// <summary>
			/// Id 10 gives 111, the highest widget level in this map. This quest is paired with the
			/// tenth dialog marker and icon.
			/// </summary>
			private const int AppearsAfterKeyBuildingId = 10;
				
			protected override string GetCharacterRootWidgetName()
			{
				return "Level111-Collectible";
			}
				
			public override string GetDialogMarkerName()
			{
				// The marker and icon suffixes run 1 to 10 in creation order, so they count quests
				// rather than follow the key-building id.
				return "PanamaCityCollectible10";
			}
				
			public override string GetIconTexturePath()
			{
				return "Game/Levels/PanamaCity/Data/StoryAni/SO10";
			}
				
			protected override string GetInitialString()
			{
				return "[17685]PanamaCity: Welder asks for Gloves at level 111";
			}
				
			protected override string GetGoalString()
			{
				return "[17686]PanamaCity: Collect all Gloves";
			}
				
			public PanamaCityGloves(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}
		
		/// <summary>
		/// Holds twelve story-order entries in a fixed order from SO1 to SO12. Each entry has
		/// bracket-prefixed title, description, card and goal strings, one character name and a
		/// CardImage string. The readonly modifier fixes only the array reference; code holding it
		/// can still replace elements or change their properties.
		/// </summary>
		public static readonly SoConfig[] SoConfigs = new SoConfig[]
		{
			new SoConfig
			{
				// Every GoalText holds one {0} placeholder, so whatever formats it must supply at
				// least one argument. Entry 2 says "Grow" where the other eleven say "Drop", and
				// character names repeat across entries.
				Title = "[17723]PanamaCity SO1 Title",
				Description = "[17724]PanamaCity SO1 Desc",
				Character = "PanamaCityPhilantropist",
				CardName = "[17725]PanamaCity SO1 Card",
				CardImage = "9",
				GoalText = "[17726]PanamaCity: Drop {0} SO1"
			},

			new SoConfig
			{
				Title = "[17727]PanamaCity SO2 Title",
				Description = "[17728]PanamaCity SO2 Desc",
				Character = "PanamaCityMarineBiologist",
				CardName = "[17729]PanamaCity SO2 Card",
				CardImage = "18",
				GoalText = "[17730]PanamaCity: Grow {0} SO2"
			},

			new SoConfig
			{
				Title = "[17731]PanamaCity SO3 Title",
				Description = "[17732]PanamaCity SO3 Desc",
				Character = "PanamaCitySoccerPlayer",
				CardName = "[17733]PanamaCity SO3 Card",
				CardImage = "25",
				GoalText = "[17734]PanamaCity: Drop {0} SO3"
			},

			new SoConfig
			{
				Title = "[17735]PanamaCity SO4 Title",
				Description = "[17736]PanamaCity SO4 Desc",
				Character = "PanamaCityMarineBiologist",
				CardName = "[17737]PanamaCity SO4 Card",
				CardImage = "34",
				GoalText = "[17738]PanamaCity: Drop {0} SO4"
			},

			new SoConfig
			{
				Title = "[17739]PanamaCity SO5 Title",
				Description = "[17740]PanamaCity SO5 Desc",
				Character = "PanamaCityPhilantropist",
				CardName = "[17741]PanamaCity SO5 Card",
				CardImage = "49",
				GoalText = "[17742]PanamaCity: Drop {0} SO5"
			},

			new SoConfig
			{
				Title = "[17743]PanamaCity SO6 Title",
				Description = "[17744]PanamaCity SO6 Desc",
				Character = "PanamaCityGuide",
				CardName = "[17745]PanamaCity SO6 Card",
				CardImage = "52",
				GoalText = "[17746]PanamaCity: Drop {0} SO6"
			},

			new SoConfig
			{
				Title = "[17747]PanamaCity SO7 Title",
				Description = "[17748]PanamaCity SO7 Desc",
				Character = "PanamaCitySoccerPlayer",
				CardName = "[17749]PanamaCity SO7 Card",
				CardImage = "69",
				GoalText = "[17750]PanamaCity: Drop {0} SO7"
			},

			new SoConfig
			{
				Title = "[17751]PanamaCity SO8 Title",
				Description = "[17752]PanamaCity SO8 Desc",
				Character = "PanamaCityMarineBiologist",
				CardName = "[17753]PanamaCity SO8 Card",
				CardImage = "72",
				GoalText = "[17754]PanamaCity: Drop {0} SO8"
			},

			new SoConfig
			{
				Title = "[17755]PanamaCity SO9 Title",
				Description = "[17756]PanamaCity SO9 Desc",
				Character = "PanamaCityMarineBiologist",
				CardName = "[17757]PanamaCity SO9 Card",
				CardImage = "84",
				GoalText = "[17758]PanamaCity: Drop {0} SO9"
			},

			new SoConfig
			{
				Title = "[17759]PanamaCity SO10 Title",
				Description = "[17760]PanamaCity SO10 Desc",
				Character = "PanamaCityGuide",
				CardName = "[17761]PanamaCity SO10 Card",
				CardImage = "98",
				GoalText = "[17762]PanamaCity: Drop {0} SO10"
			},

			new SoConfig
			{
				Title = "[17763]PanamaCity SO11 Title",
				Description = "[17764]PanamaCity SO11 Desc",
				Character = "PanamaCityGuide",
				CardName = "[17765]PanamaCity SO11 Card",
				CardImage = "106",
				GoalText = "[17766]PanamaCity: Drop {0} SO11"
			},

			new SoConfig
			{
				Title = "[17767]PanamaCity SO12 Title",
				Description = "[17768]PanamaCity SO12 Desc",
				Character = "PanamaCitySoccerPlayer",
				CardName = "[17769]PanamaCity SO12 Card",
				CardImage = "112",
				GoalText = "[17770]PanamaCity: Drop {0} SO12"
			}
		};
		
		/// <summary>
		/// Holds twelve key-building entries in array order, each with a name, a description, a
		/// helper message and an image path. The images run from KB_01 to KB_12 in the same order,
		/// so reordering the entries also changes which image sits at each index.
		/// </summary>
		public static readonly KeyBuildingConfig[] KbConfigs = new KeyBuildingConfig[]
		{
			new KeyBuildingConfig
			{
				// Each HelperMessage names the same building as its Name string, so editing one
				// without the other makes the two disagree.
				Name = "[17687]PanamaCity: Biomuseo",
				Description = "[17688]PanamaCity: Biomuseo Description",
				HelperMessage = "[17689]PanamaCity: You can't unlock new levels until you've built the Biomuseo",
				Image = "Game/Levels/PanamaCity/Data/KeyBuildings/KB_01"
			},

			new KeyBuildingConfig
			{
				Name = "[17690]PanamaCity: Panama Canal Museum",
				Description = "[17691]PanamaCity: Panama Canal Museum Description",
				HelperMessage = "[17692]PanamaCity: You can't unlock new levels until you've built the Panama Canal Museum",
				Image = "Game/Levels/PanamaCity/Data/KeyBuildings/KB_02"
			},

			new KeyBuildingConfig
			{
				Name = "[17693]PanamaCity: The National Institute of Culture Building",
				Description = "[17694]PanamaCity: The National Institute of Culture Building Description",
				HelperMessage = "[17695]PanamaCity: You can't unlock new levels until you've built the The National Institute of Culture Building",
				Image = "Game/Levels/PanamaCity/Data/KeyBuildings/KB_03"
			},

			new KeyBuildingConfig
			{
				Name = "[17696]PanamaCity: National Theatre of Panama",
				Description = "[17697]PanamaCity: National Theatre of Panama Description",
				HelperMessage = "[17698]PanamaCity: You can't unlock new levels until you've built the National Theatre of Panama",
				Image = "Game/Levels/PanamaCity/Data/KeyBuildings/KB_04"
			},

			new KeyBuildingConfig
			{
				Name = "[17699]PanamaCity: Palacio de las Garzas",
				Description = "[17700]PanamaCity: Palacio de las Garzas Description",
				HelperMessage = "[17701]PanamaCity: You can't unlock new levels until you've built the Palacio de las Garzas",
				Image = "Game/Levels/PanamaCity/Data/KeyBuildings/KB_05"
			},

			new KeyBuildingConfig
			{
				Name = "[17702]PanamaCity: Cathedral Basilica of St. Mary",
				Description = "[17703]PanamaCity: Cathedral Basilica of St. Mary Description",
				HelperMessage = "[17704]PanamaCity: You can't unlock new levels until you've built the Cathedral Basilica of St. Mary",
				Image = "Game/Levels/PanamaCity/Data/KeyBuildings/KB_06"
			},

			new KeyBuildingConfig
			{
				Name = "[17705]PanamaCity: Instituto Conmemorativo Gorgas de Estudios de la Salud",
				Description = "[17706]PanamaCity: Instituto Conmemorativo Gorgas de Estudios de la Salud Description",
				HelperMessage = "[17707]PanamaCity: You can't unlock new levels until you've built the Instituto Conmemorativo Gorgas de Estudios de la Salud",
				Image = "Game/Levels/PanamaCity/Data/KeyBuildings/KB_07"
			},

			new KeyBuildingConfig
			{
				Name = "[17708]PanamaCity: JW Marriott Panama",
				Description = "[17709]PanamaCity: JW Marriott Panama Description",
				HelperMessage = "[17710]PanamaCity: You can't unlock new levels until you've built the JW Marriott Panama",
				Image = "Game/Levels/PanamaCity/Data/KeyBuildings/KB_08"
			},

			new KeyBuildingConfig
			{
				Name = "[17711]PanamaCity: Basilica Menor Don Bosco",
				Description = "[17712]PanamaCity: Basilica Menor Don Bosco Description",
				HelperMessage = "[17713]PanamaCity: You can't unlock new levels until you've built the Basilica Menor Don Bosco",
				Image = "Game/Levels/PanamaCity/Data/KeyBuildings/KB_09"
			},

			new KeyBuildingConfig
			{
				Name = "[17714]PanamaCity: F&F Tower",
				Description = "[17715]PanamaCity: F&F Tower Description",
				HelperMessage = "[17716]PanamaCity: You can't unlock new levels until you've built the F&F Tower",
				Image = "Game/Levels/PanamaCity/Data/KeyBuildings/KB_10"
			},

			new KeyBuildingConfig
			{
				Name = "[17717]PanamaCity: Bahai Temple",
				Description = "[17718]PanamaCity: Bahai Temple Description",
				HelperMessage = "[17719]PanamaCity: You can't unlock new levels until you've built the Bahai Temple",
				Image = "Game/Levels/PanamaCity/Data/KeyBuildings/KB_11"
			},

			new KeyBuildingConfig
			{
				Name = "[17720]PanamaCity: Panama Canal",
				Description = "[17721]PanamaCity: Panama Canal Description",
				HelperMessage = "[17722]PanamaCity: You can't unlock new levels until you've built the Panama Canal",
				Image = "Game/Levels/PanamaCity/Data/KeyBuildings/KB_12"
			}
		};
	}
}
