/*
 * Defines the Ulaanbaatar city map as a Map subclass. Two public static tables hold twelve
 * key-building configs and twelve story configs. The arrival-spline override fixes where the entry
 * curve begins, and CreateCollectibles builds ten nested collectible types in a fixed order. The
 * first collectible derives from ExtendedCollectible: when its status says it should be collected,
 * it schedules a polling task that waits until m.IsTopDialog() is true and the camera has no
 * target widget, then introduces its character and records that in a static flag. The other nine
 * derive from AfterBuildingCollectible and differ only in the strings, paths and key-building
 * index they hand to their base.
 */
using System.Collections.Generic;
using Lime;
using TravelMatch.Types;
using TravelMatch.Types.Configs;

namespace Match.ScreensAndDialogs.Map
{
	public class Ulaanbaatar : Map
	{
		/// <summary>
		/// Twelve key-building entries. Each pairs a name, a description and a helper message
		/// saying new levels stay locked until the building is built, plus an image under
		/// KeyBuildings/KB_01 to KB_12 in array order. Every text field here and in SoConfigs has
		/// the same form: a bracketed number, then English text. The field is readonly only as a
		/// reference, so the array's elements and their properties can still be changed at runtime.
		/// The AppearsAfterKeyBuildingId constants below use values from 0 to 10, all within this
		/// array's twelve positions.
		/// </summary>
		public static readonly KeyBuildingConfig[] KbConfigs = {
			new KeyBuildingConfig
			{
				Name        = "[15280]Ulaanbaatar: Buyant Ukhaa Sports Palace",
				Description = "[15281]Ulaanbaatar: Buyant Ukhaa Sports Palace Description",
				HelperMessage = "[15282]Ulaanbaatar: You can't unlock new levels until you've built the Buyant Ukhaa Sports Palace",
				Image       = "Game/Levels/Ulaanbaatar/Data/KeyBuildings/KB_01"
			},
			new KeyBuildingConfig
			{
				Name        = "[15283]Ulaanbaatar: Market Naran-tuul",
				Description = "[15284]Ulaanbaatar: Market Naran-tuul Description",
				HelperMessage = "[15285]Ulaanbaatar: You can't unlock new levels until you've built the Market Naran-tuul",
				Image       = "Game/Levels/Ulaanbaatar/Data/KeyBuildings/KB_02"
			},
			new KeyBuildingConfig
			{
				Name        = "[15286]Ulaanbaatar: Choijin Lama Museum",
				Description = "[15287]Ulaanbaatar: Choijin Lama Museum Description",
				HelperMessage = "[15288]Ulaanbaatar: You can't unlock new levels until you've built the Choijin Lama Museum",
				Image       = "Game/Levels/Ulaanbaatar/Data/KeyBuildings/KB_03"
			},
			new KeyBuildingConfig
			{
				Name        = "[15289]Ulaanbaatar: Hotel Blue Sky",
				Description = "[15290]Ulaanbaatar: Hotel Blue Sky Description",
				HelperMessage = "[15291]Ulaanbaatar: You can't unlock new levels until you've built the Hotel Blue Sky",
				Image       = "Game/Levels/Ulaanbaatar/Data/KeyBuildings/KB_04"
			},
			new KeyBuildingConfig
			{
				Name        = "[15292]Ulaanbaatar: National Library of Mongolia",
				Description = "[15293]Ulaanbaatar: National Library of Mongolia Description",
				HelperMessage = "[15294]Ulaanbaatar: You can't unlock new levels until you've built the National Library of Mongolia",
				Image       = "Game/Levels/Ulaanbaatar/Data/KeyBuildings/KB_05"
			},
			new KeyBuildingConfig
			{
				Name        = "[15295]Ulaanbaatar: Goverment Palace",
				Description = "[15296]Ulaanbaatar: Goverment Palace Description",
				HelperMessage = "[15297]Ulaanbaatar: You can't unlock new levels until you've built the Goverment Palace",
				Image       = "Game/Levels/Ulaanbaatar/Data/KeyBuildings/KB_06"
			},
			new KeyBuildingConfig
			{
				Name        = "[15298]Ulaanbaatar: State Drama Theatre of Mongolia",
				Description = "[15299]Ulaanbaatar: State Drama Theatre of Mongolia Description",
				HelperMessage = "[15300]Ulaanbaatar: You can't unlock new levels until you've built the State Drama Theatre of Mongolia",
				Image       = "Game/Levels/Ulaanbaatar/Data/KeyBuildings/KB_07"
			},
			new KeyBuildingConfig
			{
				Name        = "[15301]Ulaanbaatar: Museum Of Natural History",
				Description = "[15302]Ulaanbaatar: Museum Of Natural History Description",
				HelperMessage = "[15303]Ulaanbaatar: You can't unlock new levels until you've built the Museum Of Natural History",
				Image       = "Game/Levels/Ulaanbaatar/Data/KeyBuildings/KB_08"
			},
			new KeyBuildingConfig
			{
				Name        = "[15304]Ulaanbaatar: Museum of fIne art named Zanabazar",
				Description = "[15305]Ulaanbaatar: Museum of fIne art named Zanabazar Description",
				HelperMessage = "[15306]Ulaanbaatar: You can't unlock new levels until you've built the Museum of fIne art named Zanabazar",
				Image       = "Game/Levels/Ulaanbaatar/Data/KeyBuildings/KB_09"
			},
			new KeyBuildingConfig
			{
				Name        = "[15307]Ulaanbaatar: Bogd Khan Palace Museum",
				Description = "[15308]Ulaanbaatar: Bogd Khan Palace Museum Description",
				HelperMessage = "[15309]Ulaanbaatar: You can't unlock new levels until you've built the Bogd Khan Palace Museum",
				Image       = "Game/Levels/Ulaanbaatar/Data/KeyBuildings/KB_10"
			},
			new KeyBuildingConfig
			{
				Name        = "[15310]Ulaanbaatar: Buddhist monastery Gandan",
				Description = "[15311]Ulaanbaatar: Buddhist monastery Gandan Description",
				HelperMessage = "[15312]Ulaanbaatar: You can't unlock new levels until you've built the Buddhist monastery Gandan",
				Image       = "Game/Levels/Ulaanbaatar/Data/KeyBuildings/KB_11"
			},
			new KeyBuildingConfig
			{
                Name        = "[15313]Ulaanbaatar: Aryabal meditation temple",
				Description = "[15314]Ulaanbaatar: Aryabal meditation temple Description",
				HelperMessage = "[15315]Ulaanbaatar: You can't unlock new levels until you've built the Aryabal meditation temple",
				Image       = "Game/Levels/Ulaanbaatar/Data/KeyBuildings/KB_12"
			}
		};

		/// <summary>
		/// Twelve story configs whose Title, Desc and Card strings carry SO1 to SO12 in array
		/// order, so entry SOn sits at index n − 1. Character strings repeat across entries:
		/// Archer, Shaman, MorinKhuurPlayer, Herder and Archeologist each appear more than once.
		/// CardImage is a numeric string that rises with entry order, from "4" to "112". Like
		/// KbConfigs, the array itself can still be modified despite readonly.
		/// </summary>
		public static readonly SoConfig[] SoConfigs = {
			new SoConfig
			{
				Title       = "[15316]Ulaanbaatar SO1 Title",
				Description = "[15317]Ulaanbaatar SO1 Desc",
				Character   = "UlaanbaatarArcher",
				CardName    = "[15318]Ulaanbaatar SO1 Card",
				CardImage   = "4",
			},
			new SoConfig
			{
				Title       = "[15319]Ulaanbaatar SO2 Title",
				Description = "[15320]Ulaanbaatar SO2 Desc",
				Character   = "UlaanbaatarShaman",
				CardName    = "[15321]Ulaanbaatar SO2 Card",
				CardImage   = "12",
			},
			new SoConfig
			{
				Title       = "[15322]Ulaanbaatar SO3 Title",
				Description = "[15323]Ulaanbaatar SO3 Desc",
				Character   = "UlaanbaatarArcher",
				CardName    = "[15324]Ulaanbaatar SO3 Card",
				CardImage   = "27",
			},
			new SoConfig
			{
				Title       = "[15325]Ulaanbaatar SO4 Title",
				Description = "[15326]Ulaanbaatar SO4 Desc",
				Character   = "UlaanbaatarMorinKhuurPlayer",
				CardName    = "[15327]Ulaanbaatar SO4 Card",
				CardImage   = "35",
			},
			new SoConfig
			{
				Title       = "[15328]Ulaanbaatar SO5 Title",
				Description = "[15329]Ulaanbaatar SO5 Desc",
				Character   = "UlaanbaatarShaman",
				CardName    = "[15330]Ulaanbaatar SO5 Card",
				CardImage   = "46",
			},
			new SoConfig()
			{
				Title       = "[15331]Ulaanbaatar SO6 Title",
				Description = "[15332]Ulaanbaatar SO6 Desc",
				Character   = "UlaanbaatarMorinKhuurPlayer",
				CardName    = "[15333]Ulaanbaatar SO6 Card",
				CardImage   = "52",
			},
			new SoConfig
			{
				Title       = "[15334]Ulaanbaatar SO7 Title",
				Description = "[15335]Ulaanbaatar SO7 Desc",
				Character   = "UlaanbaatarHerder",
				CardName    = "[15336]Ulaanbaatar SO7 Card",
				CardImage   = "67",
			},
			new SoConfig
			{
				Title       = "[15337]Ulaanbaatar SO8 Title",
				Description = "[15338]Ulaanbaatar SO8 Desc",
				Character   = "UlaanbaatarArcheologist",
				CardName    = "[15339]Ulaanbaatar SO8 Card",
				CardImage   = "76",
			},
			new SoConfig
			{
				Title       = "[15340]Ulaanbaatar SO9 Title",
				Description = "[15341]Ulaanbaatar SO9 Desc",
				Character   = "UlaanbaatarHerder",
				CardName    = "[15342]Ulaanbaatar SO9 Card",
				CardImage   = "84",
			},
			new SoConfig
			{
				Title       = "[15343]Ulaanbaatar SO10 Title",
				Description = "[15344]Ulaanbaatar SO10 Desc",
				Character   = "UlaanbaatarArcheologist",
				CardName    = "[15345]Ulaanbaatar SO10 Card",
				CardImage   = "95",
			},
			new SoConfig
			{
				Title       = "[15346]Ulaanbaatar SO11 Title",
				Description = "[15347]Ulaanbaatar SO11 Desc",
				Character   = "UlaanbaatarHerder",
				CardName    = "[15348]Ulaanbaatar SO11 Card",
				CardImage   = "102",
			},
			new SoConfig
			{
				Title       = "[15349]Ulaanbaatar SO12 Title",
				Description = "[15350]Ulaanbaatar SO12 Desc",
				Character   = "UlaanbaatarMorinKhuurPlayer",
				CardName    = "[15351]Ulaanbaatar SO12 Card",
				CardImage   = "112",
			}
		};

		/// <summary>
		/// Moves the start of the arrival curve to (-4.5, 4.3) and zeroes its tangent angle and
		/// weight. The end point only has its tangent angle zeroed, so it keeps the position it was
		/// given before this call.
		/// </summary>
		protected override void SetupArrivalSplinePoints(SplinePoint startPoint, SplinePoint endPoint)
		{
			startPoint.Position = new Vector2(-4.5f, 4.3f);
			startPoint.TangentAngle = 0;
			startPoint.TangentWeight = 0;
			endPoint.TangentAngle = 0;
		}

		/// <summary>
		/// Constructs the collectibles in story order, 1 to 10. None of the new objects is stored
		/// in a local or field here, so anything that must outlive this call is retained only
		/// through the constructors the base classes run with this map as owner.
		/// </summary>
		protected override void CreateCollectibles()
		{
			// Only this first type carries its own introduction logic; the nine after it rely
			// entirely on AfterBuildingCollectible.
			new UlaanbaatarPiecesOfFabric(this);
			new UlaanbaatarLeatherWaterBottles(this);
			new UlaanbaatarDinosaurFossils(this);
			new UlaanbaatarRopes(this);
			new UlaanbaatarBowStrings(this);
			new UlaanbaatarBow(this);
			new UlaanbaatarArrows(this);
			new UlaanbaatarDrums(this);
			new UlaanbaatarDolls(this);
			new UlaanbaatarHats(this);
		}

		/// <summary>
		/// Level-1 collectible. It supplies widget, marker, icon and text hooks and adds a deferred
		/// character introduction that the later collectibles do not have.
		/// </summary>
		private class UlaanbaatarPiecesOfFabric : ExtendedCollectible
		{
			/// <summary>
			/// Static, so a single value is shared by every instance and kept for the life of the
			/// process across map reloads. It starts false and is set only inside IntroduceTask,
			/// once the introduction actually runs.
			/// </summary>
			private static bool characterIntroduced;
			
			protected override string GetCharacterRootWidgetName()
			{
				return "Level1-Collectible";
			}
	
			/// <summary>
			/// Marker names run from UlaanbaatarCollectible1 to UlaanbaatarCollectible10 in the
			/// same order the collectibles are constructed.
			/// </summary>
			public override string GetDialogMarkerName()
			{
				return "UlaanbaatarCollectible1";
			}
			
			public override string GetIconTexturePath()
			{
				// Icon textures follow StoryAni/SO1 to SO10 in construction order, matching the
				// marker numbering.
				return "Game/Levels/Ulaanbaatar/Data/StoryAni/SO1";
			}

			protected override string GetInitialString()
			{
				return "[15260]Ulaanbaatar: Morin Khuur player asks for Pieces of fabric at level 1";
			}

			protected override string GetGoalString()
			{
				return "[15261]Ulaanbaatar: Collect all Pieces of fabric";
			}

			/// <summary>
			/// The flag passed to the base is true when the city's Levels collection already has
			/// any entry, or when the character was introduced earlier in this process. For
			/// example, a fresh start with Levels.Count 0 and characterIntroduced false passes
			/// false. Whatever the base does with that flag, the introduction is scheduled only if
			/// status comes out as CollectibleStatus.ShouldBeCollected; any other status returns
			/// early and adds no task.
			/// </summary>
			public UlaanbaatarPiecesOfFabric(Map owner) : base(owner, owner.cityData.Levels.Count > 0 || characterIntroduced)
			{
				if (status != CollectibleStatus.ShouldBeCollected)
				{
					return;
				}
				// Hands the introduction to m.Root.Tasks instead of introducing at once, because
				// the conditions it waits for are checked over later updates rather than inside
				// the constructor.
				m.Root.Tasks.Add(IntroduceTask);
			}

			/// <summary>
			/// The do-while yields 1.0f before its first check, then keeps yielding while
			/// m.IsTopDialog() is false or m.Camera.CameraTargetWidget is non-null. Once both
			/// conditions clear, it sets the flag and calls IntroduceCharacter, but only if
			/// m.closing is false. If m.closing is true at that point, the task ends with
			/// characterIntroduced still false, so later constructions still see the character as
			/// not introduced.
			/// </summary>
			IEnumerator<object> IntroduceTask()
			{
				do
				{
					yield return 1.0f;
				} while (!m.IsTopDialog() || m.Camera.CameraTargetWidget != null);

				if (!m.closing)
				{
					// Because the flag is set before IntroduceCharacter runs, it stays true even
					// if that call fails partway.
					characterIntroduced = true;
					IntroduceCharacter();
				}
			}
		}

		/// <summary>
		/// Like the eight classes after it, this type only supplies strings and paths and passes
		/// its key-building index to the base constructor, leaving the timing of its appearance to
		/// AfterBuildingCollectible.
		/// </summary>
		private class UlaanbaatarLeatherWaterBottles : AfterBuildingCollectible
		{
			public override string GetDialogMarkerName()
			{
				return "UlaanbaatarCollectible2";
			}
			
			/// <summary>
			/// Index 0 pairs with root widget Level11-Collectible. Across these classes the widget
			/// level is 10 × id + 11: id 4 gives Level51 and id 10 gives Level111. Ids 3 and 7 are
			/// not used, so levels 41 and 81 have no collectible.
			/// </summary>
			private const int AppearsAfterKeyBuildingId = 0;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level11-Collectible";
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/Ulaanbaatar/Data/StoryAni/SO2";
			}

			protected override string GetInitialString()
			{
				return "[15262]Ulaanbaatar: Herder asks for Leather water bottles at level 11";
			}

			protected override string GetGoalString()
			{
				return "[15263]Ulaanbaatar: Collect all Leather water bottles";
			}

			/// <summary>
			/// Passes the constant straight through; the constructor body adds nothing of its own.
			/// </summary>
			public UlaanbaatarLeatherWaterBottles(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}
		
		private class UlaanbaatarDinosaurFossils : AfterBuildingCollectible
		{
			public override string GetDialogMarkerName()
			{
				return "UlaanbaatarCollectible3";
			}
			
			/// <summary>
			/// Index 1 gives 10 × 1 + 11 = 21, matching Level21-Collectible and the level named in
			/// the initial string.
			/// </summary>
			private const int AppearsAfterKeyBuildingId = 1;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level21-Collectible";
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/Ulaanbaatar/Data/StoryAni/SO3";
			}

			protected override string GetInitialString()
			{
				return "[15264]Ulaanbaatar: Archeologist asks for Dinosaur fossils at level 21";
			}

			protected override string GetGoalString()
			{
				return "[15265]Ulaanbaatar: Collect all Dinosaur fossils";
			}

			public UlaanbaatarDinosaurFossils(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}
		
		private class UlaanbaatarRopes : AfterBuildingCollectible
		{
			public override string GetDialogMarkerName()
			{
				return "UlaanbaatarCollectible4";
			}
			
			/// <summary>
			/// Index 2 gives 10 × 2 + 11 = 31, matching Level31-Collectible.
			/// </summary>
			private const int AppearsAfterKeyBuildingId = 2;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level31-Collectible";
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/Ulaanbaatar/Data/StoryAni/SO4";
			}

			protected override string GetInitialString()
			{
				return "[15266]Ulaanbaatar: Herder asks for Ropes at level 31";
			}

			protected override string GetGoalString()
			{
				return "[15267]Ulaanbaatar: Collect all Ropes";
			}

			public UlaanbaatarRopes(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}
		
		private class UlaanbaatarBowStrings : AfterBuildingCollectible
		{
			public override string GetDialogMarkerName()
			{
				return "UlaanbaatarCollectible5";
			}
			
			/// <summary>
			/// Index 4, skipping 3: 10 × 4 + 11 = 51, matching Level51-Collectible.
			/// </summary>
			private const int AppearsAfterKeyBuildingId = 4;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level51-Collectible";
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/Ulaanbaatar/Data/StoryAni/SO5";
			}

			protected override string GetInitialString()
			{
				return "[15268]Ulaanbaatar: Archer asks for Bow strings at level 51";
			}

			protected override string GetGoalString()
			{
				return "[15269]Ulaanbaatar: Collect all Bow strings";
			}

			public UlaanbaatarBowStrings(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}
		
		private class UlaanbaatarBow : AfterBuildingCollectible
		{
			public override string GetDialogMarkerName()
			{
				return "UlaanbaatarCollectible6";
			}
			
			/// <summary>
			/// Index 5 gives 61, matching Level61-Collectible.
			/// </summary>
			private const int AppearsAfterKeyBuildingId = 5;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level61-Collectible";
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/Ulaanbaatar/Data/StoryAni/SO6";
			}

			protected override string GetInitialString()
			{
				return "[15270]Ulaanbaatar: Morin Khuur player asks for Bow at level 61";
			}

			protected override string GetGoalString()
			{
				return "[15271]Ulaanbaatar: Collect all Bow";
			}

			public UlaanbaatarBow(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}
		
		private class UlaanbaatarArrows : AfterBuildingCollectible
		{
			public override string GetDialogMarkerName()
			{
				return "UlaanbaatarCollectible7";
			}
			
			/// <summary>
			/// Index 6 gives 71, matching Level71-Collectible.
			/// </summary>
			private const int AppearsAfterKeyBuildingId = 6;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level71-Collectible";
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/Ulaanbaatar/Data/StoryAni/SO7";
			}

			protected override string GetInitialString()
			{
				return "[15272]Ulaanbaatar: Archer asks for Arrows at level 71";
			}

			protected override string GetGoalString()
			{
				return "[15273]Ulaanbaatar: Collect all Arrows";
			}

			public UlaanbaatarArrows(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}
		
		private class UlaanbaatarDrums : AfterBuildingCollectible
		{
			public override string GetDialogMarkerName()
			{
				return "UlaanbaatarCollectible8";
			}
			
			/// <summary>
			/// Index 8, skipping 7: 10 × 8 + 11 = 91, matching Level91-Collectible.
			/// </summary>
			private const int AppearsAfterKeyBuildingId = 8;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level91-Collectible";
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/Ulaanbaatar/Data/StoryAni/SO8";
			}

			protected override string GetInitialString()
			{
				return "[15274]Ulaanbaatar: Shaman asks for Drums at level 91";
			}

			protected override string GetGoalString()
			{
				return "[15275]Ulaanbaatar: Collect all Drums";
			}

			public UlaanbaatarDrums(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}
		
		private class UlaanbaatarDolls : AfterBuildingCollectible
		{
			public override string GetDialogMarkerName()
			{
				return "UlaanbaatarCollectible9";
			}
			
			/// <summary>
			/// Index 9 gives 101, matching Level101-Collectible.
			/// </summary>
			private const int AppearsAfterKeyBuildingId = 9;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level101-Collectible";
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/Ulaanbaatar/Data/StoryAni/SO9";
			}

			protected override string GetInitialString()
			{
				return "[15276]Ulaanbaatar: Archer asks for Dolls at level 101";
			}

			protected override string GetGoalString()
			{
				return "[15277]Ulaanbaatar: Collect all Dolls";
			}

			public UlaanbaatarDolls(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}
		
		private class UlaanbaatarHats : AfterBuildingCollectible
		{
			public override string GetDialogMarkerName()
			{
				return "UlaanbaatarCollectible10";
			}
			
			/// <summary>
			/// Index 10 gives 111, the highest id and level among the ten collectibles.
			/// </summary>
			private const int AppearsAfterKeyBuildingId = 10;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level111-Collectible";
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/Ulaanbaatar/Data/StoryAni/SO10";
			}

			protected override string GetInitialString()
			{
				return "[15278]Ulaanbaatar: Shaman asks for Hats at level 111";
			}

			protected override string GetGoalString()
			{
				return "[15279]Ulaanbaatar: Collect all Hats";
			}

			public UlaanbaatarHats(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}
	}
}
