/*
 * Defines the Reykjavik city map: public static tables for its twelve key buildings and twelve
 * story entries, a list of key building upgrades, the start of the arrival spline and its ten
 * collectibles. The tables are static, so they can be read without a map instance. The
 * collectibles are created per map in CreateCollectibles, and each is given that map. The first
 * derives from ExtendedCollectible and may queue a delayed character introduction. The other nine
 * derive from AfterBuildingCollectible and are each tied to a key building id. Every collectible
 * also returns a dialog marker name and an icon path, numbered 1 to 10 in construction order.
 */
using System.Collections.Generic;
using Lime;
using TravelMatch.Types.Configs;

namespace Match.ScreensAndDialogs.Map
{
	public class Reykjavik : Map
	{
		/// <summary>
		/// Twelve entries with images KB_01 to KB_12 in order. Each pairs a name, a description and
		/// a helper message string with an image path. readonly fixes only the array reference, so
		/// any code that reads the field can still replace elements or change their properties.
		/// </summary>
		public static readonly KeyBuildingConfig[] KbConfigs = new KeyBuildingConfig[]
		{
			new KeyBuildingConfig()
			{
				Name = "[15083]Reykjavik: Blue Lagoon",
				Description = "[15084]Reykjavik: Blue Lagoon Description",
				HelperMessage = "[15085]Reykjavik: You can't unlock new levels until you've built the Blue Lagoon",
				Image = "Game/Levels/Reykjavik/Data/KeyBuildings/KB_01",
			},
			new KeyBuildingConfig()
			{
				Name = "[15086]Reykjavik: Open-air museum Arbaejarsafn",
				Description = "[15087]Reykjavik: Open-air museum Arbaejarsafn Description",
				HelperMessage = "[15088]Reykjavik: You can't unlock new levels until you've built the Open-air museum Arbaejarsafn",
				Image = "Game/Levels/Reykjavik/Data/KeyBuildings/KB_02",
			},
			new KeyBuildingConfig()
			{
				Name = "[15089]Reykjavik: Perlan",
				Description = "[15090]Reykjavik: Perlan Description",
				HelperMessage = "[15091]Reykjavik: You can't unlock new levels until you've built the Perlan",
				Image = "Game/Levels/Reykjavik/Data/KeyBuildings/KB_03",
			},
			new KeyBuildingConfig()
			{
				Name = "[15092]Reykjavik: Hallgrimskirkja",
				Description = "[15093]Reykjavik: Hallgrimskirkja Description",
				HelperMessage = "[15094]Reykjavik: You can't unlock new levels until you've built the Hallgrimskirkja",
				Image = "Game/Levels/Reykjavik/Data/KeyBuildings/KB_04",
			},
			new KeyBuildingConfig()
			{
				Name = "[15095]Reykjavik: Church Hateigskirkja",
				Description = "[15096]Reykjavik: Church Hateigskirkja Description",
				HelperMessage = "[15097]Reykjavik: You can't unlock new levels until you've built the Church Hateigskirkja",
				Image = "Game/Levels/Reykjavik/Data/KeyBuildings/KB_05",
			},
			new KeyBuildingConfig()
			{
				Name = "[15098]Reykjavik: Reykjavík Art Museum Ásmundarsafn",
				Description = "[15099]Reykjavik: Reykjavík Art Museum Ásmundarsafn Description",
				HelperMessage = "[15100]Reykjavik: You can't unlock new levels until you've built the Reykjavík Art Museum Ásmundarsafn",
				Image = "Game/Levels/Reykjavik/Data/KeyBuildings/KB_06",
			},
			new KeyBuildingConfig()
			{
				Name = "[15101]Reykjavik: Hofdi House",
				Description = "[15102]Reykjavik: Hofdi House Description",
				HelperMessage = "[15103]Reykjavik: You can't unlock new levels until you've built the Hofdi House",
				Image = "Game/Levels/Reykjavik/Data/KeyBuildings/KB_07",
			},
			new KeyBuildingConfig()
			{
				Name = "[15104]Reykjavik: Harpa concert hall",
				Description = "[15105]Reykjavik: Harpa concert hall Description",
				HelperMessage = "[15106]Reykjavik: You can't unlock new levels until you've built the Harpa concert hall",
				Image = "Game/Levels/Reykjavik/Data/KeyBuildings/KB_08",
			},
			new KeyBuildingConfig()
			{
				Name = "[15107]Reykjavik: Althingi parliament",
				Description = "[15108]Reykjavik: Althingi parliament Description",
				HelperMessage = "[15109]Reykjavik: You can't unlock new levels until you've built the Althingi parliament",
				Image = "Game/Levels/Reykjavik/Data/KeyBuildings/KB_09",
			},
			new KeyBuildingConfig()
			{
				Name = "[15110]Reykjavik: National Museum of Iceland",
				Description = "[15111]Reykjavik: National Museum of Iceland Description",
				HelperMessage = "[15112]Reykjavik: You can't unlock new levels until you've built the National Museum of Iceland",
				Image = "Game/Levels/Reykjavik/Data/KeyBuildings/KB_10",
			},
			new KeyBuildingConfig()
			{
				Name = "[15113]Reykjavik: Landakotskirkya",
				Description = "[15114]Reykjavik: Landakotskirkya Description",
				HelperMessage = "[15115]Reykjavik: You can't unlock new levels until you've built the Landakotskirkya",
				Image = "Game/Levels/Reykjavik/Data/KeyBuildings/KB_11",
			},
			new KeyBuildingConfig()
			{
				Name = "[15116]Reykjavik: Vikin Maritime Museum",
				Description = "[15117]Reykjavik: Vikin Maritime Museum Description",
				HelperMessage = "[15118]Reykjavik: You can't unlock new levels until you've built the Vikin Maritime Museum",
				Image = "Game/Levels/Reykjavik/Data/KeyBuildings/KB_12",
			},
		};

		/// <summary>
		/// Twelve entries, SO1 to SO12. Character values repeat: ReykjavikYoungWoman is used by
		/// SO4, SO6 and SO11, and ReykjavikSupervisor by SO3, SO8 and SO12, so Character is not a
		/// unique key. CardImage is a string whose values rise from "5" to "113" in entry order.
		/// </summary>
		public static readonly SoConfig[] SoConfigs = new SoConfig[]
		{
			new SoConfig()
			{
				Title = "[15119]Reykjavik SO1 Title",
				Description = "[15120]Reykjavik SO1 Desc",
				Character = "ReykjavikPowerlifter",
				CardName = "[15121]Reykjavik SO1 Card",
				CardImage = "5",
			},
			new SoConfig()
			{
				Title = "[15122]Reykjavik SO2 Title",
				Description = "[15123]Reykjavik SO2 Desc",
				Character = "ReykjavikHandballPlayer",
				CardName = "[15124]Reykjavik SO2 Card",
				CardImage = "14",
			},
			new SoConfig()
			{
				Title = "[15125]Reykjavik SO3 Title",
				Description = "[15126]Reykjavik SO3 Desc",
				Character = "ReykjavikSupervisor",
				CardName = "[15127]Reykjavik SO3 Card",
				CardImage = "28",
			},
			new SoConfig()
			{
				Title = "[15128]Reykjavik SO4 Title",
				Description = "[15129]Reykjavik SO4 Desc",
				Character = "ReykjavikYoungWoman",
				CardName = "[15130]Reykjavik SO4 Card",
				CardImage = "36",
			},
			new SoConfig()
			{
				Title = "[15131]Reykjavik SO5 Title",
				Description = "[15132]Reykjavik SO5 Desc",
				Character = "ReykjavikFather",
				CardName = "[15133]Reykjavik SO5 Card",
				CardImage = "44",
			},
			new SoConfig()
			{
				Title = "[15134]Reykjavik SO6 Title",
				Description = "[15135]Reykjavik SO6 Desc",
				Character = "ReykjavikYoungWoman",
				CardName = "[15136]Reykjavik SO6 Card",
				CardImage = "53",
			},
			new SoConfig()
			{
				Title = "[15137]Reykjavik SO7 Title",
				Description = "[15138]Reykjavik SO7 Desc",
				Character = "ReykjavikHandballPlayer",
				CardName = "[15139]Reykjavik SO7 Card",
				CardImage = "63",
			},
			new SoConfig()
			{
				Title = "[15140]Reykjavik SO8 Title",
				Description = "[15141]Reykjavik SO8 Desc",
				Character = "ReykjavikSupervisor",
				CardName = "[15142]Reykjavik SO8 Card",
				CardImage = "72",
			},
			new SoConfig()
			{
				Title = "[15143]Reykjavik SO9 Title",
				Description = "[15144]Reykjavik SO9 Desc",
				Character = "ReykjavikPowerlifter",
				CardName = "[15145]Reykjavik SO9 Card",
				CardImage = "83",
			},
			new SoConfig()
			{
				Title = "[15146]Reykjavik SO10 Title",
				Description = "[15147]Reykjavik SO10 Desc",
				Character = "ReykjavikFather",
				CardName = "[15148]Reykjavik SO10 Card",
				CardImage = "97",
			},
			new SoConfig()
			{
				Title = "[15149]Reykjavik SO11 Title",
				Description = "[15150]Reykjavik SO11 Desc",
				Character = "ReykjavikYoungWoman",
				CardName = "[15151]Reykjavik SO11 Card",
				CardImage = "106",
			},
			new SoConfig()
			{
				Title = "[15152]Reykjavik SO12 Title",
				Description = "[15153]Reykjavik SO12 Desc",
				Character = "ReykjavikSupervisor",
				CardName = "[15154]Reykjavik SO12 Card",
				CardImage = "113",
			},
		};

		/// <summary>
		/// Expression-bodied, so every read builds a new array and new tuples, and a caller that
		/// changes the result affects only its own copy. Each pair holds a name and an int: 2 for
		/// Upgrade_1 and 7 for Upgrade_2.
		/// </summary>
		protected override System.Tuple<string, int>[] KBUpgrades => new System.Tuple<string, int>[]
		{
			new System.Tuple<string, int>("Upgrade_1", 2),
			new System.Tuple<string, int>("Upgrade_2", 7),
		};

		/// <summary>
		/// Only the start point is moved, to (0, 6), with its tangent angle and weight set to 0.
		/// The end point keeps its given position, and only its tangent angle becomes 0.
		/// </summary>
		protected override void SetupArrivalSplinePoints(SplinePoint startPoint, SplinePoint endPoint)
		{
			startPoint.Position = new Vector2(0, 6);
			startPoint.TangentAngle = 0.0f;
			startPoint.TangentWeight = 0.0f;
			endPoint.TangentAngle = 0.0f;
		}

		/// <summary>
		/// Constructs the ten collectibles in the order of their marker numbers, 1 to 10, and keeps
		/// none of them here. Unlike Queenstown, no CustomBuiltKeyBuildingSetup handler is added,
		/// so no key building gets a custom built animation from this class.
		/// </summary>
		protected override void CreateCollectibles()
		{
			new ReykjavikClipboards(this);
			new ReykjavikScarfs(this);
			new ReykjavikBelts(this);
			new ReykjavikBalls(this);
			new ReykjavikHeadbands(this);
			new ReykjavikWraps(this);
			new ReykjavikFlowers(this);
			new ReykjavikPuppets(this);
			new ReykjavikBottles(this);
			new ReykjavikKettlebells(this);
		}

		/// <summary>
		/// The static characterIntroduced flag is shared by all instances of this class in the
		/// process. After one introduction, later constructions with an empty cityData.Levels still
		/// pass true as the second base argument.
		/// </summary>
		private class ReykjavikClipboards : ExtendedCollectible
		{
			private static bool characterIntroduced;
			protected override string GetCharacterRootWidgetName()
			{
				return "Level1-Collectible";
			}
			/// <summary>
			/// Marker and icon are both numbered 1, matching this being the first collectible
			/// constructed.
			/// </summary>
			public override string GetDialogMarkerName() => "ReykjavikCollectible1";
			public override string GetIconTexturePath() => "Game/Levels/Reykjavik/Data/StoryAni/SO1";
			protected override string GetInitialString()
			{
				return "[15063]Reykjavik: Supervisor asks for Clipboards at level 1";
			}
			protected override string GetGoalString()
			{
				return "[15064]Reykjavik: Collect all Clipboards";
			}

			/// <summary>
			/// The second argument is true if cityData.Levels has any entry or the introduction
			/// already ran. With zero levels and no introduction yet, it is false. The introduction
			/// task is queued only when status is InProgress after the base constructor.
			/// </summary>
			public ReykjavikClipboards(Map owner) : base(owner, owner.cityData.Levels.Count > 0 || characterIntroduced, 10)
			{
				if (status == Status.InProgress) {
					m.Root.Tasks.Add(IntroduceTask);
				}
			}

			/// <summary>
			/// Re-checks after each yielded 1.0f and exits only when both checks pass in the same
			/// round. If closing is set at that point, the flag stays false and IntroduceCharacter
			/// is not called, so the next construction can queue the introduction again.
			/// </summary>
			IEnumerator<object> IntroduceTask()
			{
				for (;;) {
					yield return 1.0f;
					if (m.IsTopDialog() && m.Camera.CameraTargetWidget == null) {
						break;
					}
				}
				if (!m.closing) {
					characterIntroduced = true;
					IntroduceCharacter();
				}
			}
		}

		/// <summary>
		/// In these literals, the widget's level number is 10 × id + 11, so id 0 gives
		/// Level11-Collectible. The nine classes pass ids 0, 1, 2, 4, 5, 6, 8, 9 and 10.
		/// </summary>
		private class ReykjavikScarfs : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 0;
			protected override string GetCharacterRootWidgetName()
			{
				return "Level11-Collectible";
			}
			/// <summary>
			/// Marker and icon carry number 2, one above the first collectible, even though the key
			/// building id is 0.
			/// </summary>
			public override string GetDialogMarkerName() => "ReykjavikCollectible2";
			public override string GetIconTexturePath() => "Game/Levels/Reykjavik/Data/StoryAni/SO2";
			protected override string GetInitialString()
			{
				return "[15065]Reykjavik: YoungWoman asks for Scarfs at level 11";
			}
			protected override string GetGoalString()
			{
				return "[15066]Reykjavik: Collect all Scarfs";
			}

			public ReykjavikScarfs(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		/// <summary>
		/// Id 1 gives Level21-Collectible by the 10 × id + 11 pattern. Its marker and icon are
		/// number 3.
		/// </summary>
		private class ReykjavikBelts : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 1;
			protected override string GetCharacterRootWidgetName()
			{
				return "Level21-Collectible";
			}
			public override string GetDialogMarkerName() => "ReykjavikCollectible3";
			public override string GetIconTexturePath() => "Game/Levels/Reykjavik/Data/StoryAni/SO3";
			protected override string GetInitialString()
			{
				return "[15067]Reykjavik: Powerlifter asks for Belts at level 21";
			}
			protected override string GetGoalString()
			{
				return "[15068]Reykjavik: Collect all Belts";
			}

			public ReykjavikBelts(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		/// <summary>
		/// Id 2 gives Level31-Collectible. Its marker and icon are number 4.
		/// </summary>
		private class ReykjavikBalls : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 2;
			protected override string GetCharacterRootWidgetName()
			{
				return "Level31-Collectible";
			}
			public override string GetDialogMarkerName() => "ReykjavikCollectible4";
			public override string GetIconTexturePath() => "Game/Levels/Reykjavik/Data/StoryAni/SO4";
			protected override string GetInitialString()
			{
				return "[15069]Reykjavik: HandballPlayer asks for Balls at level 31";
			}
			protected override string GetGoalString()
			{
				return "[15070]Reykjavik: Collect all Balls";
			}

			public ReykjavikBalls(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		/// <summary>
		/// The id jumps from 2 to 4 here, while the marker and icon number only steps from 4 to 5.
		/// Id 4 gives Level51-Collectible.
		/// </summary>
		private class ReykjavikHeadbands : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 4;
			protected override string GetCharacterRootWidgetName()
			{
				return "Level51-Collectible";
			}
			public override string GetDialogMarkerName() => "ReykjavikCollectible5";
			public override string GetIconTexturePath() => "Game/Levels/Reykjavik/Data/StoryAni/SO5";
			protected override string GetInitialString()
			{
				return "[15071]Reykjavik: HandballPlayer asks for Headbands at level 51";
			}
			protected override string GetGoalString()
			{
				return "[15072]Reykjavik: Collect all Headbands";
			}

			public ReykjavikHeadbands(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		/// <summary>
		/// Id 5 gives Level61-Collectible. Its marker and icon are number 6.
		/// </summary>
		private class ReykjavikWraps : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 5;
			protected override string GetCharacterRootWidgetName()
			{
				return "Level61-Collectible";
			}
			public override string GetDialogMarkerName() => "ReykjavikCollectible6";
			public override string GetIconTexturePath() => "Game/Levels/Reykjavik/Data/StoryAni/SO6";
			protected override string GetInitialString()
			{
				return "[15073]Reykjavik: Powerlifter asks for Wraps at level 61";
			}
			protected override string GetGoalString()
			{
				return "[15074]Reykjavik: Collect all Wraps";
			}

			public ReykjavikWraps(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		/// <summary>
		/// Id 6 gives Level71-Collectible. Its marker and icon are number 7.
		/// </summary>
		private class ReykjavikFlowers : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 6;
			protected override string GetCharacterRootWidgetName()
			{
				return "Level71-Collectible";
			}
			public override string GetDialogMarkerName() => "ReykjavikCollectible7";
			public override string GetIconTexturePath() => "Game/Levels/Reykjavik/Data/StoryAni/SO7";
			protected override string GetInitialString()
			{
				return "[15075]Reykjavik: YoungWoman asks for Flowers at level 71";
			}
			protected override string GetGoalString()
			{
				return "[15076]Reykjavik: Collect all Flowers";
			}

			public ReykjavikFlowers(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		/// <summary>
		/// The id jumps from 6 to 8, while the marker and icon number steps from 7 to 8. Id 8 gives
		/// Level91-Collectible.
		/// </summary>
		private class ReykjavikPuppets : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 8;
			protected override string GetCharacterRootWidgetName()
			{
				return "Level91-Collectible";
			}
			public override string GetDialogMarkerName() => "ReykjavikCollectible8";
			public override string GetIconTexturePath() => "Game/Levels/Reykjavik/Data/StoryAni/SO8";
			protected override string GetInitialString()
			{
				return "[15077]Reykjavik: Father asks for Puppets at level 91";
			}
			protected override string GetGoalString()
			{
				return "[15078]Reykjavik: Collect all Puppets";
			}

			public ReykjavikPuppets(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		/// <summary>
		/// Id 9 gives Level101-Collectible. Its marker and icon are number 9.
		/// </summary>
		private class ReykjavikBottles : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 9;
			protected override string GetCharacterRootWidgetName()
			{
				return "Level101-Collectible";
			}
			public override string GetDialogMarkerName() => "ReykjavikCollectible9";
			public override string GetIconTexturePath() => "Game/Levels/Reykjavik/Data/StoryAni/SO9";
			protected override string GetInitialString()
			{
				return "[15079]Reykjavik: Father asks for Bottles at level 101";
			}
			protected override string GetGoalString()
			{
				return "[15080]Reykjavik: Collect all Bottles";
			}

			public ReykjavikBottles(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		/// <summary>
		/// Highest id passed here, 10, giving Level111-Collectible. Its marker and icon are number
		/// 10, the last of the ten created in CreateCollectibles.
		/// </summary>
		private class ReykjavikKettlebells : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 10;
			protected override string GetCharacterRootWidgetName()
			{
				return "Level111-Collectible";
			}
			public override string GetDialogMarkerName() => "ReykjavikCollectible10";
			public override string GetIconTexturePath() => "Game/Levels/Reykjavik/Data/StoryAni/SO10";
			protected override string GetInitialString()
			{
				return "[15081]Reykjavik: Powerlifter asks for Kettlebells at level 111";
			}
			protected override string GetGoalString()
			{
				return "[15082]Reykjavik: Collect all Kettlebells";
			}

			public ReykjavikKettlebells(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}
	}
}
