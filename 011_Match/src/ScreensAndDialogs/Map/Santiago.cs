/*
 * Configures the Santiago map: it shapes the arrival spline, creates ten story collectibles, and
 * publishes twelve SoConfig entries and twelve key-building configs as static arrays. Map calls
 * the two protected overrides, and the static arrays are read without an instance. The first
 * collectible is gated by a static flag plus whether the city has any levels. It introduces its
 * character through a task that waits until m.IsTopDialog() holds and m.Camera has no target
 * widget. The other nine each pass their base class a fixed key-building id and otherwise supply
 * only widget, marker, texture and text strings.
 */
using System.Collections.Generic;
using Lime;
using TravelMatch.Types.Configs;

namespace Match.ScreensAndDialogs.Map
{
	/// <summary>
	/// Santiago's own members are the two overrides and the two static arrays. The collectible
	/// classes are nested without an access modifier, so they are private and nothing outside
	/// Santiago can construct them.
	/// </summary>
	public class Santiago : Map
	{
		/// <summary>
		/// Only four values are set: the start point's position, tangent angle and tangent weight,
		/// and the end point's tangent angle. The end point's position and weight keep whatever
		/// values the caller gave them.
		/// </summary>
		protected override void SetupArrivalSplinePoints(SplinePoint startPoint, SplinePoint endPoint)
		{
			// These values are fixed per map; StateFair sets the same fields to (-1.9, -2.2),
			// angle 0 and weight 0.
			startPoint.Position = new Vector2(-5f, 0);
			startPoint.TangentAngle = 120f;
			startPoint.TangentWeight = -3;
			endPoint.TangentAngle = 0;
		}

		/// <summary>
		/// No instance is stored here, so whatever keeps a collectible alive and active has to be
		/// set up by its own constructor from the map passed in. SantiagoCompletos, for example,
		/// adds its intro task to m.Root.Tasks.
		/// </summary>
		protected override void CreateCollectibles()
		{
			// Construction order matches the marker numbering, from SantiagoCollectible1 first
			// through SantiagoCollectible10 last.
			new SantiagoCompletos(this);
			new SantiagoEarrings(this);
			new SantiagoEmbroideredFigurines(this);
			new SantiagoBooks(this);
			new SantiagoModelsOfTheSolarSystem(this);
			new SantiagoHats(this);
			new SantiagoCanisterWithGasoline(this);
			new SantiagoTelescopes(this);
			new SantiagoPiggyBank(this);
			new SantiagoShawls(this);
		}

		/// <summary>
		/// Twelve entries, keyed SO1 to SO12 in their text strings. Character names repeat across
		/// entries, so Character is not a unique key; SantiagoArtisan, for example, appears in the
		/// first, seventh and twelfth. readonly fixes only the array reference, and the elements
		/// and their properties stay writable.
		/// </summary>
		public static readonly SoConfig[] SoConfigs = {
			new SoConfig {
				// GoalText is the only field in each entry with a {0} format slot; Title,
				// Description and CardName carry none.
				Title = "[20108]Santiago SO1 Title",
				Description = "[20109]Santiago SO1 Desc",
				Character = "SantiagoArtisan",
				CardName = "[20110]Santiago SO1 Card",
				CardImage = "7",
				GoalText = "[20111]Santiago: Drop {0} SO1"
			},
			new SoConfig {
				Title = "[20112]Santiago SO2 Title",
				Description = "[20113]Santiago SO2 Desc",
				Character = "SantiagoPlanetariumEmployee",
				CardName = "[20114]Santiago SO2 Card",
				CardImage = "12",
				GoalText = "[20115]Santiago: Drop {0} SO2"
			},
			new SoConfig {
				Title = "[20116]Santiago SO3 Title",
				Description = "[20117]Santiago SO3 Desc",
				Character = "SantiagoOperaSinger",
				CardName = "[20118]Santiago SO3 Card",
				CardImage = "26",
				GoalText = "[20119]Santiago: Drop {0} SO3"
			},
			new SoConfig {
				Title = "[20120]Santiago SO4 Title",
				Description = "[20121]Santiago SO4 Desc",
				Character = "SantiagoPlanetariumEmployee",
				CardName = "[20122]Santiago SO4 Card",
				CardImage = "35",
				GoalText = "[20123]Santiago: Drop {0} SO4"
			},
			new SoConfig {
				Title = "[20124]Santiago SO5 Title",
				Description = "[20125]Santiago SO5 Desc",
				Character = "SantiagoPoet",
				CardName = "[20126]Santiago SO5 Card",
				CardImage = "49",
				GoalText = "[20127]Santiago: Drop {0} SO5"
			},
			new SoConfig {
				Title = "[20128]Santiago SO6 Title",
				Description = "[20129]Santiago SO6 Desc",
				Character = "SantiagoOperaSinger",
				CardName = "[20130]Santiago SO6 Card",
				CardImage = "58",
				GoalText = "[20131]Santiago: Drop {0} SO6"
			},
			new SoConfig {
				Title = "[20132]Santiago SO7 Title",
				Description = "[20133]Santiago SO7 Desc",
				Character = "SantiagoArtisan",
				CardName = "[20134]Santiago SO7 Card",
				CardImage = "68",
				GoalText = "[20135]Santiago: Drop {0} SO7"
			},
			new SoConfig {
				Title = "[20136]Santiago SO8 Title",
				Description = "[20137]Santiago SO8 Desc",
				Character = "SantiagoPoet",
				CardName = "[20138]Santiago SO8 Card",
				CardImage = "72",
				GoalText = "[20139]Santiago: Drop {0} SO8"
			},
			new SoConfig {
				Title = "[20140]Santiago SO9 Title",
				Description = "[20141]Santiago SO9 Desc",
				Character = "SantiagoOperaSinger",
				CardName = "[20142]Santiago SO9 Card",
				CardImage = "82",
				GoalText = "[20143]Santiago: Drop {0} SO9"
			},
			new SoConfig {
				Title = "[20144]Santiago SO10 Title",
				Description = "[20145]Santiago SO10 Desc",
				Character = "SantiagoPoet",
				CardName = "[20146]Santiago SO10 Card",
				CardImage = "92",
				GoalText = "[20147]Santiago: Drop {0} SO10"
			},
			new SoConfig {
				Title = "[20148]Santiago SO11 Title",
				Description = "[20149]Santiago SO11 Desc",
				Character = "SantiagoTrucker",
				CardName = "[20150]Santiago SO11 Card",
				CardImage = "103",
				GoalText = "[20151]Santiago: Drop {0} SO11"
			},
			new SoConfig {
				Title = "[20152]Santiago SO12 Title",
				Description = "[20153]Santiago SO12 Desc",
				Character = "SantiagoArtisan",
				CardName = "[20154]Santiago SO12 Card",
				CardImage = "115",
				GoalText = "[20155]Santiago: Drop {0} SO12"
			}
		};

		/// <summary>
		/// Twelve entries whose images run KB_01 to KB_12 in order. Each HelperMessage names the
		/// same building as its Name.
		/// </summary>
		public static readonly KeyBuildingConfig[] KbConfigs = {
			new KeyBuildingConfig {
				// Image is a path without a file extension, in the same form as the icon paths the
				// collectibles return.
				Name = "[20072]Santiago: Palacio Cousino",
				Description = "[20073]Santiago: Palacio Cousino Description",
				HelperMessage = "[20074]Santiago: You can't unlock new levels until you've built the Palacio Cousino",
				Image = "Game/Levels/Santiago/Data/KeyBuildings/KB_01"
			},
			new KeyBuildingConfig {
				Name = "[20075]Santiago: Torre Entel",
				Description = "[20076]Santiago: Torre Entel Description",
				HelperMessage = "[20077]Santiago: You can't unlock new levels until you've built the Torre Entel",
				Image = "Game/Levels/Santiago/Data/KeyBuildings/KB_02"
			},
			new KeyBuildingConfig {
				Name = "[20078]Santiago: University of Chile",
				Description = "[20079]Santiago: University of Chile Description",
				HelperMessage = "[20080]Santiago: You can't unlock new levels until you've built the University of Chile",
				Image = "Game/Levels/Santiago/Data/KeyBuildings/KB_03"
			},
			new KeyBuildingConfig {
				Name = "[20081]Santiago: Biblioteca Nacional de Chile",
				Description = "[20082]Santiago: Biblioteca Nacional de Chile Description",
				HelperMessage = "[20083]Santiago: You can't unlock new levels until you've built the Biblioteca Nacional de Chile",
				Image = "Game/Levels/Santiago/Data/KeyBuildings/KB_04"
			},
			new KeyBuildingConfig {
				Name = "[20084]Santiago: Centro Cultural Gabriela Mistral",
				Description = "[20085]Santiago: Centro Cultural Gabriela Mistral Description",
				HelperMessage = "[20086]Santiago: You can't unlock new levels until you've built the Centro Cultural Gabriela Mistral",
				Image = "Game/Levels/Santiago/Data/KeyBuildings/KB_05"
			},
			new KeyBuildingConfig {
				Name = "[20087]Santiago: Chilean National Museum of Fine Arts",
				Description = "[20088]Santiago: Chilean National Museum of Fine Arts Description",
				HelperMessage = "[20089]Santiago: You can't unlock new levels until you've built the Chilean National Museum of Fine Arts",
				Image = "Game/Levels/Santiago/Data/KeyBuildings/KB_06"
			},
			new KeyBuildingConfig {
				Name = "[20090]Santiago: Municipal Theatre of Santiago",
				Description = "[20091]Santiago: Municipal Theatre of Santiago Description",
				HelperMessage = "[20092]Santiago: You can't unlock new levels until you've built the Municipal Theatre of Santiago",
				Image = "Game/Levels/Santiago/Data/KeyBuildings/KB_07"
			},
			new KeyBuildingConfig {
				Name = "[20093]Santiago: Santiago Metropolitan Cathedral",
				Description = "[20094]Santiago: Santiago Metropolitan Cathedral Description",
				HelperMessage = "[20095]Santiago: You can't unlock new levels until you've built the Santiago Metropolitan Cathedral",
				Image = "Game/Levels/Santiago/Data/KeyBuildings/KB_08"
			},
			new KeyBuildingConfig {
				Name = "[20096]Santiago: Museo Chileno de Arte Precolombino",
				Description = "[20097]Santiago: Museo Chileno de Arte Precolombino Description",
				HelperMessage = "[20098]Santiago: You can't unlock new levels until you've built the Museo Chileno de Arte Precolombino",
				Image = "Game/Levels/Santiago/Data/KeyBuildings/KB_09"
			},
			new KeyBuildingConfig {
				Name = "[20099]Santiago: La Moneda Palace",
				Description = "[20100]Santiago: La Moneda Palace Description",
				HelperMessage = "[20101]Santiago: You can't unlock new levels until you've built the La Moneda Palace",
				Image = "Game/Levels/Santiago/Data/KeyBuildings/KB_10"
			},
			new KeyBuildingConfig {
				Name = "[20102]Santiago: MAC Quinta Normal",
				Description = "[20103]Santiago: MAC Quinta Normal Description",
				HelperMessage = "[20104]Santiago: You can't unlock new levels until you've built the MAC Quinta Normal",
				Image = "Game/Levels/Santiago/Data/KeyBuildings/KB_11"
			},
			new KeyBuildingConfig {
				Name = "[20105]Santiago: The Planetarium Chile",
				Description = "[20106]Santiago: The Planetarium Chile Description",
				HelperMessage = "[20107]Santiago: You can't unlock new levels until you've built the The Planetarium Chile",
				Image = "Game/Levels/Santiago/Data/KeyBuildings/KB_12"
			}
		};

		/// <summary>
		/// Unlike the other nine, this collectible derives from ExtendedCollectible and has no
		/// key-building id. Instead it decides at construction whether its character still needs an
		/// introduction.
		/// </summary>
		class SantiagoCompletos : ExtendedCollectible
		{
			protected override string GetCharacterRootWidgetName()
			{
				return "Level1-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "SantiagoCollectible1";
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/Santiago/Data/StoryAni/SO1";
			}

			protected override string GetInitialString()
			{
				return "[20052]Santiago: Trucker asks for Completos at level 1";
			}

			protected override string GetGoalString()
			{
				return "[20053]Santiago: Collect all Completos";
			}

			/// <summary>
			/// The flag is static, so every SantiagoCompletos shares it and it outlives any single
			/// map instance in the process. Once it is set, later constructions pass true to the
			/// base even when the city has no levels.
			/// </summary>
			static bool characterIntroduced = false;

			/// <summary>
			/// The second base argument is true when the city already has at least one level or the
			/// intro has already run. Example: a city with Levels.Count 0 and the flag false gives
			/// false. After IntroduceTask sets the flag, a new instance on the same empty city
			/// gives true.
			/// </summary>
			public SantiagoCompletos(Map owner) : base(owner, owner.cityData.Levels.Count > 0 || characterIntroduced, 0)
			{
				// status is read after the base constructor has run, so it reflects what the base
				// derived from the arguments. The intro is scheduled only in the Hidden case.
				if (status == Status.Hidden) {
					m.Root.Tasks.Add(IntroduceTask());
				}
			}

			/// <summary>
			/// Coroutine run from m.Root.Tasks. It refers to this collectible's members, so the
			/// instance stays reachable while the task is pending.
			/// </summary>
			IEnumerator<object> IntroduceTask()
			{
				// Because this is a do-while, 1f is yielded before the first check, so the intro
				// never fires in the step it was scheduled. The loop goes on while m.IsTopDialog()
				// is false or m.Camera.CameraTargetWidget is non-null, and ends only when both
				// conditions clear.
				do {
					yield return 1f;
				} while (!m.IsTopDialog() || m.Camera.CameraTargetWidget != null);
				// If m.closing is set when the wait ends, the task finishes without introducing
				// anything and the flag stays false. The next construction on a city with no
				// levels then schedules the intro again.
				if (!m.closing) {
					// The flag is set first, so it is already true by the time IntroduceCharacter
					// runs.
					characterIntroduced = true;
					IntroduceCharacter();
				}
			}
		}

		/// <summary>
		/// Like the eight classes after it, this collectible only supplies strings and a
		/// key-building id. All behaviour beyond those comes from AfterBuildingCollectible.
		/// </summary>
		class SantiagoEarrings : AfterBuildingCollectible
		{
			/// <summary>
			/// This id is passed to the base constructor. Across the nine classes the ids are 0, 1,
			/// 2, 4, 5, 6, 8, 9 and 10, so no collectible here uses 3, 7 or 11.
			/// </summary>
			const int AppearsAfterKeyBuildingId = 0;

			/// <summary>
			/// All five overrides return fixed strings. Across the nine classes the root widget
			/// names go Level11, Level21, Level31, Level51 and so on, while the marker and icon
			/// numbers run from 2 to 10 without gaps.
			/// </summary>
			protected override string GetCharacterRootWidgetName()
			{
				return "Level11-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "SantiagoCollectible2";
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/Santiago/Data/StoryAni/SO2";
			}

			protected override string GetInitialString()
			{
				return "[20054]Santiago: Opera singer asks for Earrings at level 11";
			}

			protected override string GetGoalString()
			{
				return "[20055]Santiago: Collect all Earrings";
			}

			/// <summary>
			/// The constructor body is empty; its only contribution to the base is the id constant.
			/// </summary>
			public SantiagoEarrings(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		class SantiagoEmbroideredFigurines : AfterBuildingCollectible
		{
			/// <summary>
			/// Id 1, one after SantiagoEarrings.
			/// </summary>
			const int AppearsAfterKeyBuildingId = 1;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level21-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "SantiagoCollectible3";
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/Santiago/Data/StoryAni/SO3";
			}

			protected override string GetInitialString()
			{
				return "[20056]Santiago: Artisan asks for Embroidered figurines at level 21";
			}

			protected override string GetGoalString()
			{
				return "[20057]Santiago: Collect all Embroidered figurines";
			}

			public SantiagoEmbroideredFigurines(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		class SantiagoBooks : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 2;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level31-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "SantiagoCollectible4";
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/Santiago/Data/StoryAni/SO4";
			}

			protected override string GetInitialString()
			{
				return "[20058]Santiago: Poet asks for Books at level 31";
			}

			protected override string GetGoalString()
			{
				return "[20059]Santiago: Collect all Books";
			}

			public SantiagoBooks(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		class SantiagoModelsOfTheSolarSystem : AfterBuildingCollectible
		{
			/// <summary>
			/// The id jumps from 2 to 4 here, just as the widget name jumps from Level31 to
			/// Level51.
			/// </summary>
			const int AppearsAfterKeyBuildingId = 4;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level51-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "SantiagoCollectible5";
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/Santiago/Data/StoryAni/SO5";
			}

			protected override string GetInitialString()
			{
				return "[20060]Santiago: Planetarium employee asks for Models of the solar system at level 51";
			}

			protected override string GetGoalString()
			{
				return "[20061]Santiago: Collect all Models of the solar system";
			}

			public SantiagoModelsOfTheSolarSystem(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		class SantiagoHats : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 5;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level61-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "SantiagoCollectible6";
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/Santiago/Data/StoryAni/SO6";
			}

			protected override string GetInitialString()
			{
				return "[20062]Santiago: Poet asks for Hats at level 61";
			}

			protected override string GetGoalString()
			{
				return "[20063]Santiago: Collect all Hats";
			}

			public SantiagoHats(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		class SantiagoCanisterWithGasoline : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 6;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level71-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "SantiagoCollectible7";
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/Santiago/Data/StoryAni/SO7";
			}

			protected override string GetInitialString()
			{
				return "[20064]Santiago: Trucker asks for Canister with gasoline at level 71";
			}

			protected override string GetGoalString()
			{
				return "[20065]Santiago: Collect all Canister with gasoline";
			}

			public SantiagoCanisterWithGasoline(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		class SantiagoTelescopes : AfterBuildingCollectible
		{
			/// <summary>
			/// The id jumps from 6 to 8 here, just as the widget name jumps from Level71 to
			/// Level91.
			/// </summary>
			const int AppearsAfterKeyBuildingId = 8;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level91-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "SantiagoCollectible8";
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/Santiago/Data/StoryAni/SO8";
			}

			protected override string GetInitialString()
			{
				return "[20066]Santiago: Planetarium employee asks for Telescopes at level 91";
			}

			protected override string GetGoalString()
			{
				return "[20067]Santiago: Collect all Telescopes";
			}

			public SantiagoTelescopes(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		class SantiagoPiggyBank : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 9;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level101-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "SantiagoCollectible9";
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/Santiago/Data/StoryAni/SO9";
			}

			protected override string GetInitialString()
			{
				return "[20068]Santiago: Artisan asks for Piggy bank at level 101";
			}

			protected override string GetGoalString()
			{
				return "[20069]Santiago: Collect all Piggy bank";
			}

			public SantiagoPiggyBank(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		class SantiagoShawls : AfterBuildingCollectible
		{
			/// <summary>
			/// Id 10 is the highest used among these classes.
			/// </summary>
			const int AppearsAfterKeyBuildingId = 10;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level111-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "SantiagoCollectible10";
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/Santiago/Data/StoryAni/SO10";
			}

			protected override string GetInitialString()
			{
				return "[20070]Santiago: Opera singer asks for Shawls at level 111";
			}

			protected override string GetGoalString()
			{
				return "[20071]Santiago: Collect all Shawls";
			}

			public SantiagoShawls(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}
	}
}
