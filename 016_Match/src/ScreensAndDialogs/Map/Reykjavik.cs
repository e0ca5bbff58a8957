/*
 * Defines the Reykjavik map as a subclass of Map. It holds static tables of twelve SoConfig and
 * twelve KeyBuildingConfig entries, two named upgrade thresholds, the tangents of the arrival
 * spline, and the ten collectible kinds the map builds. CreateCollectibles makes one instance of
 * each nested collectible and passes the map as owner. ReykjavikClipboards decides at construction
 * whether its character still needs an introduction; if so, it queues a task that waits until the
 * map allows it. The other nine derive from AfterBuildingCollectible and differ only in texts,
 * asset paths and the key building id they pass to the base.
 */
using System.Collections.Generic;
using Lime;

namespace Match.ScreensAndDialogs.Map
{
	public class Reykjavik : Map
	{
		/// <summary>
		/// Public constant, so code outside this class can use the same title text for building
		/// info.
		/// </summary>
		public const string BuildingInfoTitle = "[15062]Reykjavik Building Info Title";

		/// <summary>
		/// Twelve story entries, each pairing title, description and card texts with a character
		/// name and a card image number. The field is static readonly, so every Reykjavik map
		/// shares one array and the reference can't be reassigned, but the array's slots can still
		/// be overwritten.
		/// </summary>
		public static readonly SoConfig[] SoConfigs = new SoConfig[]
		{
			new SoConfig
			{
				Title = "[15119]Reykjavik SO1 Title",
				Description = "[15120]Reykjavik SO1 Desc",
				Character = "ReykjavikPowerlifter",
				CardName = "[15121]Reykjavik SO1 Card",
				CardImage = "5"
			},
			new SoConfig
			{
				Title = "[15122]Reykjavik SO2 Title",
				Description = "[15123]Reykjavik SO2 Desc",
				Character = "ReykjavikHandballPlayer",
				CardName = "[15124]Reykjavik SO2 Card",
				CardImage = "14"
			},
			new SoConfig
			{
				Title = "[15125]Reykjavik SO3 Title",
				Description = "[15126]Reykjavik SO3 Desc",
				Character = "ReykjavikSupervisor",
				CardName = "[15127]Reykjavik SO3 Card",
				CardImage = "28"
			},
			new SoConfig
			{
				Title = "[15128]Reykjavik SO4 Title",
				Description = "[15129]Reykjavik SO4 Desc",
				Character = "ReykjavikYoungWoman",
				CardName = "[15130]Reykjavik SO4 Card",
				CardImage = "36"
			},
			new SoConfig
			{
				Title = "[15131]Reykjavik SO5 Title",
				Description = "[15132]Reykjavik SO5 Desc",
				Character = "ReykjavikFather",
				CardName = "[15133]Reykjavik SO5 Card",
				CardImage = "44"
			},
			new SoConfig
			{
				Title = "[15134]Reykjavik SO6 Title",
				Description = "[15135]Reykjavik SO6 Desc",
				Character = "ReykjavikYoungWoman",
				CardName = "[15136]Reykjavik SO6 Card",
				CardImage = "53"
			},
			new SoConfig
			{
				Title = "[15137]Reykjavik SO7 Title",
				Description = "[15138]Reykjavik SO7 Desc",
				Character = "ReykjavikHandballPlayer",
				CardName = "[15139]Reykjavik SO7 Card",
				CardImage = "63"
			},
			new SoConfig
			{
				Title = "[15140]Reykjavik SO8 Title",
				Description = "[15141]Reykjavik SO8 Desc",
				Character = "ReykjavikSupervisor",
				CardName = "[15142]Reykjavik SO8 Card",
				CardImage = "72"
			},
			new SoConfig
			{
				Title = "[15143]Reykjavik SO9 Title",
				Description = "[15144]Reykjavik SO9 Desc",
				Character = "ReykjavikPowerlifter",
				CardName = "[15145]Reykjavik SO9 Card",
				CardImage = "83"
			},
			new SoConfig
			{
				Title = "[15146]Reykjavik SO10 Title",
				Description = "[15147]Reykjavik SO10 Desc",
				Character = "ReykjavikFather",
				CardName = "[15148]Reykjavik SO10 Card",
				CardImage = "97"
			},
			new SoConfig
			{
				Title = "[15149]Reykjavik SO11 Title",
				Description = "[15150]Reykjavik SO11 Desc",
				Character = "ReykjavikYoungWoman",
				CardName = "[15151]Reykjavik SO11 Card",
				CardImage = "106"
			},
			new SoConfig
			{
				Title = "[15152]Reykjavik SO12 Title",
				Description = "[15153]Reykjavik SO12 Desc",
				Character = "ReykjavikSupervisor",
				CardName = "[15154]Reykjavik SO12 Card",
				CardImage = "113"
			}
		};

		/// <summary>
		/// Twelve key building entries whose image paths run from KB_01 to KB_12 in array order.
		/// The AppearsAfterKeyBuildingId values used by the collectibles below range from 0 to 10,
		/// which stays within this array's twelve slots.
		/// </summary>
		public static readonly KeyBuildingConfig[] KbConfigs = new KeyBuildingConfig[]
		{
			new KeyBuildingConfig
			{
				Name = "[15083]Reykjavik: Blue Lagoon",
				Description = "[15084]Reykjavik: Blue Lagoon Description",
				HelperMessage = "[15085]Reykjavik: You can't unlock new levels until you've built the Blue Lagoon",
				Image = "Game/Levels/Reykjavik/Data/KeyBuildings/KB_01",
			},
			new KeyBuildingConfig
			{
				Name = "[15086]Reykjavik: Open-air museum Arbaejarsafn",
				Description = "[15087]Reykjavik: Open-air museum Arbaejarsafn Description",
				HelperMessage = "[15088]Reykjavik: You can't unlock new levels until you've built the Open-air museum Arbaejarsafn",
				Image = "Game/Levels/Reykjavik/Data/KeyBuildings/KB_02",
			},
			new KeyBuildingConfig
			{
				Name = "[15089]Reykjavik: Perlan",
				Description = "[15090]Reykjavik: Perlan Description",
				HelperMessage = "[15091]Reykjavik: You can't unlock new levels until you've built the Perlan",
				Image = "Game/Levels/Reykjavik/Data/KeyBuildings/KB_03",
			},
			new KeyBuildingConfig
			{
				Name = "[15092]Reykjavik: Hallgrimskirkja",
				Description = "[15093]Reykjavik: Hallgrimskirkja Description",
				HelperMessage = "[15094]Reykjavik: You can't unlock new levels until you've built the Hallgrimskirkja",
				Image = "Game/Levels/Reykjavik/Data/KeyBuildings/KB_04",
			},
			new KeyBuildingConfig
			{
				Name = "[15095]Reykjavik: Church Hateigskirkja",
				Description = "[15096]Reykjavik: Church Hateigskirkja Description",
				HelperMessage = "[15097]Reykjavik: You can't unlock new levels until you've built the Church Hateigskirkja",
				Image = "Game/Levels/Reykjavik/Data/KeyBuildings/KB_05",
			},
			new KeyBuildingConfig
			{
				Name = "[15098]Reykjavik: Reykjavík Art Museum Ásmundarsafn",
				Description = "[15099]Reykjavik: Reykjavík Art Museum Ásmundarsafn Description",
				HelperMessage = "[15100]Reykjavik: You can't unlock new levels until you've built the Reykjavík Art Museum Ásmundarsafn",
				Image = "Game/Levels/Reykjavik/Data/KeyBuildings/KB_06",
			},
			new KeyBuildingConfig
			{
				Name = "[15101]Reykjavik: Hofdi House",
				Description = "[15102]Reykjavik: Hofdi House Description",
				HelperMessage = "[15103]Reykjavik: You can't unlock new levels until you've built the Hofdi House",
				Image = "Game/Levels/Reykjavik/Data/KeyBuildings/KB_07",
			},
			new KeyBuildingConfig
			{
				Name = "[15104]Reykjavik: Harpa concert hall",
				Description = "[15105]Reykjavik: Harpa concert hall Description",
				HelperMessage = "[15106]Reykjavik: You can't unlock new levels until you've built the Harpa concert hall",
				Image = "Game/Levels/Reykjavik/Data/KeyBuildings/KB_08",
			},
			new KeyBuildingConfig
			{
				Name = "[15107]Reykjavik: Althingi parliament",
				Description = "[15108]Reykjavik: Althingi parliament Description",
				HelperMessage = "[15109]Reykjavik: You can't unlock new levels until you've built the Althingi parliament",
				Image = "Game/Levels/Reykjavik/Data/KeyBuildings/KB_09",
			},
			new KeyBuildingConfig
			{
				Name = "[15110]Reykjavik: National Museum of Iceland",
				Description = "[15111]Reykjavik: National Museum of Iceland Description",
				HelperMessage = "[15112]Reykjavik: You can't unlock new levels until you've built the National Museum of Iceland",
				Image = "Game/Levels/Reykjavik/Data/KeyBuildings/KB_10",
			},
			new KeyBuildingConfig
			{
				Name = "[15113]Reykjavik: Landakotskirkya",
				Description = "[15114]Reykjavik: Landakotskirkya Description",
				HelperMessage = "[15115]Reykjavik: You can't unlock new levels until you've built the Landakotskirkya",
				Image = "Game/Levels/Reykjavik/Data/KeyBuildings/KB_11",
			},
			new KeyBuildingConfig
			{
				Name = "[15116]Reykjavik: Vikin Maritime Museum",
				Description = "[15117]Reykjavik: Vikin Maritime Museum Description",
				HelperMessage = "[15118]Reykjavik: You can't unlock new levels until you've built the Vikin Maritime Museum",
				Image = "Game/Levels/Reykjavik/Data/KeyBuildings/KB_12",
			}
		};

		/// <summary>
		/// Expression-bodied, so each access builds a fresh two-element array and no caller can
		/// alter a stored copy. Each pair is an upgrade name and an integer: 2 for Upgrade_1, 7 for
		/// Upgrade_2.
		/// </summary>
		protected override System.Tuple<string, int>[] KBUpgrades =>
			new[]
			{
				new System.Tuple<string, int>("Upgrade_1", 2),
				new System.Tuple<string, int>("Upgrade_2", 7),
			};

		/// <summary>
		/// Adjusts the points the caller passes in rather than creating new ones. Only the start
		/// point gets a position and a tangent weight, so the end point keeps the position and
		/// weight the caller gave it and only its angle is forced to 0.
		/// </summary>
		protected override void SetupArrivalSplinePoints(SplinePoint startPoint, SplinePoint endPoint)
		{
			startPoint.Position = new Vector2(0, 6);
			startPoint.TangentAngle = 0;
			startPoint.TangentWeight = 0;
			endPoint.TangentAngle = 0;
		}

		/// <summary>
		/// Builds the collectibles in the order of their icons SO1 to SO10. This method stores none
		/// of the created objects, so anything that keeps them reachable happens inside their
		/// constructors or base classes; ReykjavikClipboards, for one, adds its task to m.tasks.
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
		/// The first collectible. Unlike the other nine, it passes no key building id to its base
		/// and instead runs its own character introduction.
		/// </summary>
		private class ReykjavikClipboards : ExtendedCollectible
		{
			/// <summary>
			/// Static, so once set it stays true for every later ReykjavikClipboards in the same
			/// process, including ones built for a new Reykjavik map.
			/// </summary>
			private static bool characterIntroduced;

			/// <summary>
			/// Level1 is outside the 10 × id + 11 pattern the other widget names follow, since this
			/// kind has no building id.
			/// </summary>
			protected override string GetCharacterRootWidgetName() => "Level1-Collectible";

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
			/// The base gets true when the city already has levels or the introduction has already
			/// run. For example, Levels.Count 0 with the flag false passes false, while
			/// Levels.Count 3 passes true whatever the flag holds.
			/// </summary>
			public ReykjavikClipboards(Map owner) : base(owner, owner.cityData.Levels.Count > 0 || characterIntroduced)
			{
				// If the base left status at Introducing, the introduction is deferred to a task
				// instead of running inside the constructor.
				if (status == Status.Introducing) {
					m.tasks.Add(IntroduceTask());
				}
			}

			/// <summary>
			/// A do-while loop, so the task yields at least once before it checks anything. It
			/// keeps yielding 1f while m.IsTopDialog() is false or m.camera is non-null, and goes
			/// on only when both hold: top dialog and null camera.
			/// </summary>
			private IEnumerator<object> IntroduceTask()
			{
				do {
					yield return 1f;
				} while (!m.IsTopDialog() || m.camera != null);

				// If m.closing is true by then, the task ends without setting the flag, so a later
				// instance can still introduce the character.
				if (!(m.closing)) {
					// The flag is set before IntroduceCharacter runs, so later instances pass true
					// to the base even if that call does not finish.
					characterIntroduced = true;
					IntroduceCharacter();
				}
			}
		}

		/// <summary>
		/// Tied to key building id 0 through the base constructor. This and the eight classes after
		/// it follow the same pattern and differ only in widget name, marker name, icon path, texts
		/// and id.
		/// </summary>
		private class ReykjavikScarfs : AfterBuildingCollectible
		{
			/// <summary>
			/// The widget level is 10 × id + 11 for every building-tied kind here: id 0 gives
			/// Level11, and the same rule holds through id 10 and Level111.
			/// </summary>
			private const int AppearsAfterKeyBuildingId = 0;

			protected override string GetCharacterRootWidgetName() => "Level11-Collectible";

			public override string GetDialogMarkerName() => "ReykjavikCollectible2";

			public override string GetIconTexturePath() => "Game/Levels/Reykjavik/Data/StoryAni/SO2";
			/// <summary>
			/// The SO number in each icon path counts up by class order, SO2 here to SO10 in the
			/// last class, regardless of gaps in the ids.
			/// </summary>
			protected override string GetInitialString()
			{
				return "[15065]Reykjavik: YoungWoman asks for Scarfs at level 11";
			}

			protected override string GetGoalString()
			{
				return "[15066]Reykjavik: Collect all Scarfs";
			}

			public ReykjavikScarfs(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{ }
		}

		private class ReykjavikBelts : AfterBuildingCollectible
		{
			/// <summary>
			/// Id 1 gives 10 × 1 + 11 = 21, matching Level21-Collectible and the level named in its
			/// initial text.
			/// </summary>
			private const int AppearsAfterKeyBuildingId = 1;

			protected override string GetCharacterRootWidgetName() => "Level21-Collectible";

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
			{ }
		}

		private class ReykjavikBalls : AfterBuildingCollectible
		{
			/// <summary>
			/// Id 2 gives 10 × 2 + 11 = 31, matching Level31-Collectible.
			/// </summary>
			private const int AppearsAfterKeyBuildingId = 2;

			protected override string GetCharacterRootWidgetName() => "Level31-Collectible";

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
			{ }
		}

		private class ReykjavikHeadbands : AfterBuildingCollectible
		{
			/// <summary>
			/// Id 4 follows 2, so id 3 is not used by any collectible here; 10 × 4 + 11 = 51
			/// matches Level51-Collectible.
			/// </summary>
			private const int AppearsAfterKeyBuildingId = 4;

			protected override string GetCharacterRootWidgetName() => "Level51-Collectible";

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
			{ }
		}

		private class ReykjavikWraps : AfterBuildingCollectible
		{
			/// <summary>
			/// Id 5 gives 10 × 5 + 11 = 61, matching Level61-Collectible.
			/// </summary>
			private const int AppearsAfterKeyBuildingId = 5;

			protected override string GetCharacterRootWidgetName() => "Level61-Collectible";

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
			{ }
		}

		private class ReykjavikFlowers : AfterBuildingCollectible
		{
			/// <summary>
			/// Id 6 gives 10 × 6 + 11 = 71, matching Level71-Collectible.
			/// </summary>
			private const int AppearsAfterKeyBuildingId = 6;

			protected override string GetCharacterRootWidgetName() => "Level71-Collectible";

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
			{ }
		}

		private class ReykjavikPuppets : AfterBuildingCollectible
		{
			/// <summary>
			/// Id 8 follows 6, so id 7 is not used by any collectible here; 10 × 8 + 11 = 91
			/// matches Level91-Collectible.
			/// </summary>
			private const int AppearsAfterKeyBuildingId = 8;

			protected override string GetCharacterRootWidgetName() => "Level91-Collectible";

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
			{ }
		}

		private class ReykjavikBottles : AfterBuildingCollectible
		{
			/// <summary>
			/// Id 9 gives 10 × 9 + 11 = 101, matching Level101-Collectible.
			/// </summary>
			private const int AppearsAfterKeyBuildingId = 9;

			protected override string GetCharacterRootWidgetName() => "Level101-Collectible";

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
			{ }
		}

		private class ReykjavikKettlebells : AfterBuildingCollectible
		{
			/// <summary>
			/// Id 10 is the highest used, still inside the twelve KbConfigs entries; 10 × 10 + 11 =
			/// 111 matches Level111-Collectible.
			/// </summary>
			private const int AppearsAfterKeyBuildingId = 10;

			protected override string GetCharacterRootWidgetName() => "Level111-Collectible";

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
			{ }
		}
	}
}
