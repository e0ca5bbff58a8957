/*
 * Sets up the Philadelphia map. It defines twelve key-building configs and twelve story configs as
 * static tables, adjusts the arrival spline and creates ten collectible objects, each given this
 * map as its owner. One collectible appears when the map first loads and waits in a polling task
 * to introduce its character. The other nine each pass a fixed building id to
 * AfterBuildingCollectible. The collectible objects are not kept in any field of this class.
 */
using System.Collections.Generic;
using Lime;
using TravelMatch;
using TravelMatch.Types.Configs;

namespace Match.ScreensAndDialogs.Map
{
	/// <summary>
	/// Holds only static config tables and overrides of Map hooks. Other per-map state comes from
	/// the base class, such as the cityData that the first collectible reads.
	/// </summary>
	public class Philadelphia : Map
	{
		/// <summary>
		/// Twelve key-building entries in a fixed order. Each Image path ends in KB_01 through
		/// KB_12, matching the entry's position, so reordering entries also moves their images.
		/// Every text field starts with a bracketed number and is kept exactly as written.
		/// </summary>
		public static readonly KeyBuildingConfig[] KbConfigs =
		{
			new KeyBuildingConfig() { Name = "[17041]Philadelphia: Franklin Institute", Description = "[17042]Philadelphia: Franklin Institute Description", HelperMessage = "[17043]Philadelphia: You can't unlock new levels until you've built the Franklin Institute", Image = "Game/Levels/Philadelphia/Data/KeyBuildings/KB_01"},
			
			new KeyBuildingConfig() { Name = "[17044]Philadelphia: Philadelphia Art Museum", Description = "[17045]Philadelphia: Philadelphia Art Museum Description", HelperMessage = "[17046]Philadelphia: You can't unlock new levels until you've built the Philadelphia Art Museum", Image = "Game/Levels/Philadelphia/Data/KeyBuildings/KB_02"},

			new KeyBuildingConfig() { Name = "[17047]Philadelphia: Fairmount Park's famed\u00A0Water Works", Description = "[17048]Philadelphia: Fairmount Park's famed\u00A0Water Works Description", HelperMessage = "[17049]Philadelphia: You can't unlock new levels until you've built the Fairmount Park's famed\u00A0Water Works", Image = "Game/Levels/Philadelphia/Data/KeyBuildings/KB_03"},

			new KeyBuildingConfig() { Name = "[17050]Philadelphia: Barnes Foundation", Description = "[17051]Philadelphia: Barnes Foundation Description", HelperMessage = "[17052]Philadelphia: You can't unlock new levels until you've built the Barnes Foundation", Image = "Game/Levels/Philadelphia/Data/KeyBuildings/KB_04"},

			new KeyBuildingConfig() { Name = "[17053]Philadelphia: Cathedral Basilica of Saint Peter and Paul", Description = "[17054]Philadelphia: Cathedral Basilica of Saint Peter and Paul Description", HelperMessage = "[17055]Philadelphia: You can't unlock new levels until you've built the Cathedral Basilica of Saint Peter and Paul", Image = "Game/Levels/Philadelphia/Data/KeyBuildings/KB_05"},

			new KeyBuildingConfig() { Name = "[17056]Philadelphia: Penn Center", Description = "[17057]Philadelphia: Penn Center Description", HelperMessage = "[17058]Philadelphia: You can't unlock new levels until you've built the Penn Center", Image = "Game/Levels/Philadelphia/Data/KeyBuildings/KB_06"},

			new KeyBuildingConfig() { Name = "[17059]Philadelphia: Pennsylvania Academy of the Fine Arts", Description = "[17060]Philadelphia: Pennsylvania Academy of the Fine Arts Description", HelperMessage = "[17061]Philadelphia: You can't unlock new levels until you've built the Pennsylvania Academy of the Fine Arts", Image = "Game/Levels/Philadelphia/Data/KeyBuildings/KB_07"},

			new KeyBuildingConfig() { Name = "[17062]Philadelphia: Philadelphia City Hall", Description = "[17063]Philadelphia: Philadelphia City Hall Description", HelperMessage = "[17064]Philadelphia: You can't unlock new levels until you've built the Philadelphia City Hall", Image = "Game/Levels/Philadelphia/Data/KeyBuildings/KB_08"},

			new KeyBuildingConfig() { Name = "[17065]Philadelphia: The Library Company of Philadelphia", Description = "[17066]Philadelphia: The Library Company of Philadelphia Description", HelperMessage = "[17067]Philadelphia: You can't unlock new levels until you've built the The Library Company of Philadelphia", Image = "Game/Levels/Philadelphia/Data/KeyBuildings/KB_09"},

			new KeyBuildingConfig() { Name = "[17068]Philadelphia: Independence Hall", Description = "[17069]Philadelphia: Independence Hall Description", HelperMessage = "[17070]Philadelphia: You can't unlock new levels until you've built the Independence Hall", Image = "Game/Levels/Philadelphia/Data/KeyBuildings/KB_10"},

			new KeyBuildingConfig() { Name = "[17071]Philadelphia: Wanamaker Building", Description = "[17072]Philadelphia: Wanamaker Building Description", HelperMessage = "[17073]Philadelphia: You can't unlock new levels until you've built the Wanamaker Building", Image = "Game/Levels/Philadelphia/Data/KeyBuildings/KB_11"},

			new KeyBuildingConfig() { Name = "[17074]Philadelphia: US Mint", Description = "[17075]Philadelphia: US Mint Description", HelperMessage = "[17076]Philadelphia: You can't unlock new levels until you've built the US Mint", Image = "Game/Levels/Philadelphia/Data/KeyBuildings/KB_12"}
		};

		/// <summary>
		/// Twelve story entries, SO1 to SO12 in title order. Character names repeat across entries:
		/// the curator and the cook appear three times each, and the other characters twice. Each
		/// GoalText holds a {0} placeholder, so it must be run through a format call with at least
		/// one argument before it is shown.
		/// </summary>
		public static readonly SoConfig[] SoConfigs =
		{
			new SoConfig { Title = "[17077]Philadelphia SO1 Title", Description = "[17078]Philadelphia SO1 Desc", Character = "PhiladelphiaYoungSkaterKid", CardName = "[17079]Philadelphia SO1 Card", CardImage = "9", GoalText = "[17125]Philadelphia: {0} SO1" },
			new SoConfig { Title = "[17080]Philadelphia SO2 Title", Description = "[17081]Philadelphia SO2 Desc", Character = "PhiladelphiaMuseumCurator", CardName = "[17082]Philadelphia SO2 Card", CardImage = "15", GoalText = "[17126]Philadelphia: {0} SO2" },
			new SoConfig { Title = "[17083]Philadelphia SO3 Title", Description = "[17084]Philadelphia SO3 Desc", Character = "PhiladelphiaCook", CardName = "[17085]Philadelphia SO3 Card", CardImage = "27", GoalText = "[17127]Philadelphia: {0} SO3" },
			new SoConfig { Title = "[17086]Philadelphia SO4 Title", Description = "[17087]Philadelphia SO4 Desc", Character = "PhiladelphiaMuseumCurator", CardName = "[17088]Philadelphia SO4 Card", CardImage = "38", GoalText = "[17128]Philadelphia: {0} SO4" },
			new SoConfig { Title = "[17089]Philadelphia SO5 Title", Description = "[17090]Philadelphia SO5 Desc", Character = "PhiladelphiaCook", CardName = "[17091]Philadelphia SO5 Card", CardImage = "42", GoalText = "[17129]Philadelphia: {0} SO5" },
			new SoConfig { Title = "[17092]Philadelphia SO6 Title", Description = "[17093]Philadelphia SO6 Desc", Character = "PhiladelphiaPediatrician", CardName = "[17094]Philadelphia SO6 Card", CardImage = "57", GoalText = "[17130]Philadelphia: {0} SO6" },
			new SoConfig { Title = "[17095]Philadelphia SO7 Title", Description = "[17096]Philadelphia SO7 Desc", Character = "PhiladelphiaJazzMusician", CardName = "[17097]Philadelphia SO7 Card", CardImage = "63", GoalText = "[17131]Philadelphia: {0} SO7" },
			new SoConfig { Title = "[17098]Philadelphia SO8 Title", Description = "[17099]Philadelphia SO8 Desc", Character = "PhiladelphiaMuseumCurator", CardName = "[17100]Philadelphia SO8 Card", CardImage = "76", GoalText = "[17132]Philadelphia: {0} SO8" },
			new SoConfig { Title = "[17101]Philadelphia SO9 Title", Description = "[17102]Philadelphia SO9 Desc", Character = "PhiladelphiaCook", CardName = "[17103]Philadelphia SO9 Card", CardImage = "82", GoalText = "[17133]Philadelphia: {0} SO9" },
			new SoConfig { Title = "[17104]Philadelphia SO10 Title", Description = "[17105]Philadelphia SO10 Desc", Character = "PhiladelphiaPediatrician", CardName = "[17106]Philadelphia SO10 Card", CardImage = "96", GoalText = "[17134]Philadelphia: {0} S1O" },
			new SoConfig { Title = "[17107]Philadelphia SO11 Title", Description = "[17108]Philadelphia SO11 Desc", Character = "PhiladelphiaYoungSkaterKid", CardName = "[17109]Philadelphia SO11 Card", CardImage = "104", GoalText = "[17135]Philadelphia: {0} S11" },
			new SoConfig { Title = "[17110]Philadelphia SO12 Title", Description = "[17111]Philadelphia SO12 Desc", Character = "PhiladelphiaJazzMusician", CardName = "[17112]Philadelphia SO12 Card", CardImage = "116", GoalText = "[17136]Philadelphia: {0} S12" }
		};

		/// <summary>
		/// Changes only the start point's position, both start tangent values and the end tangent
		/// angle. The end point's position is left as it arrives.
		/// </summary>
		protected override void SetupArrivalSplinePoints(SplinePoint startPoint, SplinePoint endPoint)
		{
			// Moves the start point to x = 0, y = 6.5 in the spline's coordinates.
			startPoint.Position = new Lime.Vector2(0f, 6.5f);
			startPoint.TangentAngle = 0f;
			// A zero start weight and zero angles at both ends leave no tangent bend at the start
			// and a flat angle at the end.
			startPoint.TangentWeight = 0f;
			endPoint.TangentAngle = 0f;
		}

		/// <summary>
		/// Creates ten collectibles, but the constructor results are not stored, so nothing here
		/// refers to them again. Only the first type is built on ExtendedCollectible; the other
		/// nine use AfterBuildingCollectible.
		/// </summary>
		protected override void CreateCollectibles()
		{
			new PhiladelphiaPotatoCandies(this);
			new PhiladelphiaStethoscopes(this);
			new PhiladelphiaHats(this);
			new PhiladelphiaHoagies(this);
			new PhiladelphiaMicrophones(this);
			new PhiladelphiaSkateboards(this);
			new PhiladelphiaBells(this);
			new PhiladelphiaSaxophoneMutes(this);
			new PhiladelphiaBreadRolls(this);
			new PhiladelphiaMedicalHats(this);
		}

		/// <summary>
		/// The only collectible built on ExtendedCollectible, with its visibility argument worked
		/// out in the constructor. When its status is NotObtained, it schedules its own character
		/// introduction.
		/// </summary>
		private class PhiladelphiaPotatoCandies : ExtendedCollectible
		{
			/// <summary>
			/// Static, so one value is shared by every PhiladelphiaPotatoCandies instance for the
			/// life of the process, not per map. It starts false and is set to true only inside
			/// IntroduceTask, just before IntroduceCharacter is called.
			/// </summary>
			private static bool characterIntroduced = false;

			protected override string GetCharacterRootWidgetName()
			{
				// Each collectible returns a widget name that pairs with the level in its initial
				// string: level 1 here, and Level11, Level21 and so on in the classes below.
				return "Level1-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "PhiladelphiaCollectible1";
			}

			public override string GetIconTexturePath()
			{
				// Icon paths follow the pattern StoryAni/SO1 to SO10, one per collectible class in
				// the order they are created.
				return "Game/Levels/Philadelphia/Data/StoryAni/SO1";
			}

			protected override string GetInitialString()
			{
				return "[17021]Philadelphia: Cook asks for Potato candies at level 1";
			}

			protected override string GetGoalString()
			{
				return "[17022]Philadelphia: Collect all Potato candies";
			}

			/// <summary>
			/// The second base argument is true if cityData.Levels has at least one entry or an
			/// earlier instance already ran the introduction. Example: a fresh city with
			/// Levels.Count == 0 and the flag still false passes false; after one introduction has
			/// finished, later instances pass true even with zero levels.
			/// </summary>
			public PhiladelphiaPotatoCandies(Map owner) : base(
				owner,
				owner.cityData.Levels.Count > 0 || characterIntroduced
			)
			{
				// status is read after the base constructor has run, so its value comes from the
				// base class. Any status other than NotObtained schedules nothing, and the flag
				// stays unchanged.
				if (status == CollectibleStatus.NotObtained)
				{
					// Adds IntroduceTask as a method group to m.Root.Tasks. From then on, the task
					// list drives the loop below, not this constructor.
					m.Root.Tasks.Add(IntroduceTask);
				}
			}

			/// <summary>
			/// Polling coroutine. It yields 1f, then checks both conditions, and repeats until they
			/// hold together. The first check therefore happens only after the first yield. If the
			/// conditions never hold, the loop keeps running for as long as the task list runs it.
			/// </summary>
			IEnumerator<object> IntroduceTask()
			{
				while (true)
				{
					yield return 1f;

					// Both conditions must be true in the same check: m.IsTopDialog() returns
					// true, and CameraTargetWidget is null. If either fails, the loop yields
					// again.
					if (m.IsTopDialog() && this.m.Camera.CameraTargetWidget is null)
					{
						break;
					}
				}

				// Once the loop exits, the introduction runs only if m.closing is false. If
				// closing is set, the flag stays false, so a later constructor can still pass
				// false and schedule the introduction again.
				if (!m.closing)
				{
					// The flag is set before IntroduceCharacter runs. Any instance constructed
					// after this point sees true, even while the introduction is still in
					// progress.
					characterIntroduced = true;
					this.IntroduceCharacter();
				}
			}
		}

		/// <summary>
		/// AfterBuildingCollectible type whose constant id is passed straight to the base
		/// constructor. The nine classes of this kind use ids 0, 1, 2, 4, 5, 6, 8, 9 and 10; ids 3
		/// and 7 are not used.
		/// </summary>
		private class PhiladelphiaStethoscopes : AfterBuildingCollectible
		{
			/// <summary>
			/// Id 0 is the lowest in the sequence. Its initial string refers to level 11, and each
			/// later id pairs with a higher level number.
			/// </summary>
			const int AppearsAfterKeyBuildingId = 0;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level11-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "PhiladelphiaCollectible2";
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/Philadelphia/Data/StoryAni/SO2";
			}

			protected override string GetInitialString()
			{
				return "[17023]Philadelphia: Pediatrician asks for Stethoscopes at level 11";
			}

			protected override string GetGoalString()
			{
				return "[17024]Philadelphia: Collect all Stethoscopes";
			}

			/// <summary>
			/// The constructor body is empty; everything depends on the owner and the id handed to
			/// the base.
			/// </summary>
			public PhiladelphiaStethoscopes(Map owner) : base(
				owner,
				AppearsAfterKeyBuildingId
			)
			{
			}
		}

		private class PhiladelphiaHats : AfterBuildingCollectible
		{
			/// <summary>
			/// Id 1 pairs with the level 21 widget and request string.
			/// </summary>
			const int AppearsAfterKeyBuildingId = 1;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level21-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "PhiladelphiaCollectible3";
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/Philadelphia/Data/StoryAni/SO3";
			}

			protected override string GetInitialString()
			{
				return "[17025]Philadelphia: Museum curator asks for Hats at level 21";
			}

			protected override string GetGoalString()
			{
				return "[17026]Philadelphia: Collect all Hats";
			}

			public PhiladelphiaHats(Map owner) : base(
				owner,
				AppearsAfterKeyBuildingId
			)
			{
			}
		}

		private class PhiladelphiaHoagies : AfterBuildingCollectible
		{
			/// <summary>
			/// Id 2 pairs with level 31. Its string names the young skater kid, while SoConfigs
			/// entry four lists the curator; the two tables are not tied to each other in this
			/// class.
			/// </summary>
			const int AppearsAfterKeyBuildingId = 2;
			
			protected override string GetCharacterRootWidgetName()
			{
				return "Level31-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "PhiladelphiaCollectible4";
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/Philadelphia/Data/StoryAni/SO4";
			}

			protected override string GetInitialString()
			{
				return "[17027]Philadelphia: Young skater kid asks for Hoagies at level 31";
			}

			protected override string GetGoalString()
			{
				return "[17028]Philadelphia: Collect all Hoagies";
			}

			public PhiladelphiaHoagies(Map owner) : base(
				owner,
				AppearsAfterKeyBuildingId
			)
			{
			}
		}

		private class PhiladelphiaMicrophones : AfterBuildingCollectible
		{
			/// <summary>
			/// Id jumps from 2 to 4 here. This collectible pairs with level 51, and no level 41
			/// collectible is defined.
			/// </summary>
			const int AppearsAfterKeyBuildingId = 4;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level51-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "PhiladelphiaCollectible5";
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/Philadelphia/Data/StoryAni/SO5";
			}

			protected override string GetInitialString()
			{
				return "[17029]Philadelphia: Jazz musician asks for Microphones at level 51";
			}

			protected override string GetGoalString()
			{
				return "[17030]Philadelphia: Collect all Microphones";
			}

			public PhiladelphiaMicrophones(Map owner) : base(
				owner,
				AppearsAfterKeyBuildingId
			)
			{
			}
		}

		private class PhiladelphiaSkateboards : AfterBuildingCollectible
		{
			/// <summary>
			/// Id 5 pairs with level 61.
			/// </summary>
			const int AppearsAfterKeyBuildingId = 5;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level61-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "PhiladelphiaCollectible6";
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/Philadelphia/Data/StoryAni/SO6";
			}

			protected override string GetInitialString()
			{
				return "[17031]Philadelphia: Young skater kid asks for Skateboards at level 61";
			}

			protected override string GetGoalString()
			{
				return "[17032]Philadelphia: Collect all Skateboards";
			}

			public PhiladelphiaSkateboards(Map owner) : base(
				owner,
				AppearsAfterKeyBuildingId
			)
			{
			}
		}

		private class PhiladelphiaBells : AfterBuildingCollectible
		{
			/// <summary>
			/// Id 6 pairs with level 71.
			/// </summary>
			const int AppearsAfterKeyBuildingId = 6;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level71-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "PhiladelphiaCollectible7";
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/Philadelphia/Data/StoryAni/SO7";
			}

			protected override string GetInitialString()
			{
				return "[17033]Philadelphia: Museum curator asks for Bells at level 71";
			}

			protected override string GetGoalString()
			{
				return "[17034]Philadelphia: Collect all Bells";
			}

			public PhiladelphiaBells(Map owner) : base(
				owner,
				AppearsAfterKeyBuildingId
			)
			{
			}
		}

		private class PhiladelphiaSaxophoneMutes : AfterBuildingCollectible
		{
			/// <summary>
			/// Id jumps from 6 to 8 here. This collectible pairs with level 91, and no level 81
			/// collectible is defined.
			/// </summary>
			const int AppearsAfterKeyBuildingId = 8;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level91-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "PhiladelphiaCollectible8";
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/Philadelphia/Data/StoryAni/SO8";
			}

			protected override string GetInitialString()
			{
				return "[17035]Philadelphia: Jazz musician asks for Saxophone Mutes at level 91";
			}

			protected override string GetGoalString()
			{
				return "[17036]Philadelphia: Collect all Saxophone Mutes";
			}

			public PhiladelphiaSaxophoneMutes(Map owner) : base(
				owner,
				AppearsAfterKeyBuildingId
			)
			{
			}
		}
		
		private class PhiladelphiaBreadRolls : AfterBuildingCollectible
		{
			/// <summary>
			/// Id 9 pairs with level 101.
			/// </summary>
			const int AppearsAfterKeyBuildingId = 9;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level101-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "PhiladelphiaCollectible9";
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/Philadelphia/Data/StoryAni/SO9";
			}

			protected override string GetInitialString()
			{
				return "[17037]Philadelphia: Cook asks for Bread rolls at level 101";
			}

			protected override string GetGoalString()
			{
				return "[17038]Philadelphia: Collect all Bread rolls";
			}

			public PhiladelphiaBreadRolls(Map owner) : base(
				owner,
				AppearsAfterKeyBuildingId
			)
			{
			}
		}

		private class PhiladelphiaMedicalHats : AfterBuildingCollectible
		{
			/// <summary>
			/// Id 10 is the highest id used. It pairs with level 111, the last of the ten
			/// collectibles.
			/// </summary>
			const int AppearsAfterKeyBuildingId = 10;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level111-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "PhiladelphiaCollectible10";
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/Philadelphia/Data/StoryAni/SO10";
			}

			protected override string GetInitialString()
			{
				return "[17039]Philadelphia: Pediatrician asks for Medical hats at level 111";
			}

			protected override string GetGoalString()
			{
				return "[17040]Philadelphia: Collect all Medical hats";
			}

			public PhiladelphiaMedicalHats(Map owner) : base(
				owner,
				AppearsAfterKeyBuildingId
			)
			{
			}
		}
	}
}
