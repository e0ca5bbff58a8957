/*
 * Defines the Kazan city map: two static tables of text keys and art paths (twelve SoConfig
 * entries and twelve key buildings), the arrival spline's start settings, and ten nested
 * collectibles built when the map asks for them. CreateCollectibles constructs each collectible
 * with this map as its owner. The first, KazanAircraft, derives from ExtendedCollectible; it
 * decides its base flag from the city's level data and a static introduced flag, and when it comes
 * out Locked it queues a task that waits until the map is ready and then introduces its character.
 * The other nine derive from AfterBuildingCollectible and hand their base only a fixed
 * key-building id.
 */
using System.Collections.Generic;
using Lime;
using TravelMatch.Types.Configs;


namespace Match.ScreensAndDialogs.Map
{
	/// <summary>
	/// Declares no instance fields of its own; it supplies static tables and overrides the Map
	/// hooks for arrival and collectibles.
	/// </summary>
	public class Kazan : Map
	{
		/// <summary>
		/// Twelve entries in SO1 to SO12 order; Character values repeat (KurashWrestler at SO1 and
		/// SO4, AircraftEngineer at SO3, SO6 and SO9, TatarPerformer at SO2, SO10 and SO12), so an
		/// entry is told apart by its position, not its character. Each GoalText has a {0} slot
		/// that has to be filled before the text is shown.
		/// </summary>
		public static readonly SoConfig[] SoConfigs = new SoConfig[] {
			new SoConfig {
				Title = "[20573]Kazan SO1 Title",
				Description = "[20574]Kazan SO1 Desc",
				Character = "KazanKurashWrestler",
				CardName = "[20575]Kazan SO1 Card",
				CardImage = "3",
				GoalText = "[20576]Kazan: Drop {0} SO1",
			},
			new SoConfig {
				Title = "[20577]Kazan SO2 Title",
				Description = "[20578]Kazan SO2 Desc",
				Character = "KazanTatarPerformer",
				CardName = "[20579]Kazan SO2 Card",
				CardImage = "18",
				GoalText = "[20580]Kazan: Drop {0} SO2",
			},
			new SoConfig {
				Title = "[20581]Kazan SO3 Title",
				Description = "[20582]Kazan SO3 Desc",
				Character = "KazanAircraftEngineer",
				CardName = "[20583]Kazan SO3 Card",
				CardImage = "25",
				GoalText = "[20584]Kazan: Drop {0} SO3",
			},
			new SoConfig {
				Title = "[20585]Kazan SO4 Title",
				Description = "[20586]Kazan SO4 Desc",
				Character = "KazanKurashWrestler",
				CardName = "[20587]Kazan SO4 Card",
				CardImage = "35",
				GoalText = "[20588]Kazan: Drop {0} SO4",
			},
			new SoConfig {
				Title = "[20589]Kazan SO5 Title",
				Description = "[20590]Kazan SO5 Desc",
				Character = "KazanPuppeteer",
				CardName = "[20591]Kazan SO5 Card",
				CardImage = "47",
				GoalText = "[20592]Kazan: Drop {0} SO5",
			},
			new SoConfig {
				Title = "[20593]Kazan SO6 Title",
				Description = "[20594]Kazan SO6 Desc",
				Character = "KazanAircraftEngineer",
				CardName = "[20595]Kazan SO6 Card",
				CardImage = "55",
				GoalText = "[20596]Kazan: Drop {0} SO6",
			},
			new SoConfig {
				Title = "[20597]Kazan SO7 Title",
				Description = "[20598]Kazan SO7 Desc",
				Character = "KazanRacer",
				CardName = "[20599]Kazan SO7 Card",
				CardImage = "64",
				GoalText = "[20600]Kazan: Drop {0} SO7",
			},
			new SoConfig {
				Title = "[20601]Kazan SO8 Title",
				Description = "[20602]Kazan SO8 Desc",
				Character = "KazanPuppeteer",
				CardName = "[20603]Kazan SO8 Card",
				CardImage = "75",
				GoalText = "[20604]Kazan: Drop {0} SO8",
			},
			new SoConfig {
				Title = "[20605]Kazan SO9 Title",
				Description = "[20606]Kazan SO9 Desc",
				Character = "KazanAircraftEngineer",
				CardName = "[20607]Kazan SO9 Card",
				CardImage = "83",
				GoalText = "[20608]Kazan: Drop {0} SO9",
			},
			new SoConfig {
				Title = "[20609]Kazan SO10 Title",
				Description = "[20610]Kazan SO10 Desc",
				Character = "KazanTatarPerformer",
				CardName = "[20611]Kazan SO10 Card",
				CardImage = "94",
				GoalText = "[20612]Kazan: Drop {0} SO10",
			},
			new SoConfig {
				Title = "[20613]Kazan SO11 Title",
				Description = "[20614]Kazan SO11 Desc",
				Character = "KazanRacer",
				CardName = "[20615]Kazan SO11 Card",
				CardImage = "105",
				GoalText = "[20616]Kazan: Drop {0} SO11",
			},
			new SoConfig {
				Title = "[20617]Kazan SO12 Title",
				Description = "[20618]Kazan SO12 Desc",
				Character = "KazanTatarPerformer",
				CardName = "[20619]Kazan SO12 Card",
				CardImage = "112",
				GoalText = "[20620]Kazan: Drop {0} SO12",
			},
		};
		/// <summary>
		/// Twelve key buildings whose Image paths run KB_01 to KB_12 in array order; the
		/// AppearsAfterKeyBuildingId constants below range from 0 to 10, which all fall inside this
		/// array's zero-based indexes 0 to 11.
		/// </summary>
		public static readonly KeyBuildingConfig[] KbConfigs = new KeyBuildingConfig[] {
			new KeyBuildingConfig {
				Name = "[20537]Kazan: The Ekiyat Tatar State Puppet Theatre",
				Description = "[20538]Kazan: The Ekiyat Tatar State Puppet Theatre Description",
				HelperMessage = "[20539]Kazan: You can't unlock new levels until you've built the The Ekiyat Tatar State Puppet Theatre",
				Image = "Game/Levels/Kazan/Data/KeyBuildings/KB_01",
			},
			new KeyBuildingConfig {
				Name = "[20540]Kazan: Shamil's house",
				Description = "[20541]Kazan: Shamil's house Description",
				HelperMessage = "[20542]Kazan: You can't unlock new levels until you've built the Shamil's house",
				Image = "Game/Levels/Kazan/Data/KeyBuildings/KB_02",
			},
			new KeyBuildingConfig {
				Name = "[20543]Kazan: Tatar academic theatre named after Galiaskar Kamal",
				Description = "[20544]Kazan: Tatar academic theatre named after Galiaskar Kamal Description",
				HelperMessage = "[20545]Kazan: You can't unlock new levels until you've built the Tatar academic theatre named after Galiaskar Kamal",
				Image = "Game/Levels/Kazan/Data/KeyBuildings/KB_03",
			},
			new KeyBuildingConfig {
				Name = "[20546]Kazan: Kazan Federal University",
				Description = "[20547]Kazan: Kazan Federal University Description",
				HelperMessage = "[20548]Kazan: You can't unlock new levels until you've built the Kazan Federal University",
				Image = "Game/Levels/Kazan/Data/KeyBuildings/KB_04",
			},
			new KeyBuildingConfig {
				Name = "[20549]Kazan: State Opera & Ballet Theatre named after Musa Dzhalil",
				Description = "[20550]Kazan: State Opera & Ballet Theatre named after Musa Dzhalil Description",
				HelperMessage = "[20551]Kazan: You can't unlock new levels until you've built the State Opera & Ballet Theatre named after Musa Dzhalil",
				Image = "Game/Levels/Kazan/Data/KeyBuildings/KB_05",
			},
			new KeyBuildingConfig {
				Name = "[20552]Kazan: Alexander's passage",
				Description = "[20553]Kazan: Alexander's passage Description",
				HelperMessage = "[20554]Kazan: You can't unlock new levels until you've built the Alexander's passage",
				Image = "Game/Levels/Kazan/Data/KeyBuildings/KB_06",
			},
			new KeyBuildingConfig {
				Name = "[20555]Kazan: National Museum of the Republic of Tatarstan",
				Description = "[20556]Kazan: National Museum of the Republic of Tatarstan Description",
				HelperMessage = "[20557]Kazan: You can't unlock new levels until you've built the National Museum of the Republic of Tatarstan",
				Image = "Game/Levels/Kazan/Data/KeyBuildings/KB_07",
			},
			new KeyBuildingConfig {
				Name = "[20558]Kazan: Kazan City Hall",
				Description = "[20559]Kazan: Kazan City Hall Description",
				HelperMessage = "[20560]Kazan: You can't unlock new levels until you've built the Kazan City Hall",
				Image = "Game/Levels/Kazan/Data/KeyBuildings/KB_08",
			},
			new KeyBuildingConfig {
				Name = "[20561]Kazan: Kul-Sharif Mosque",
				Description = "[20562]Kazan: Kul-Sharif Mosque Description",
				HelperMessage = "[20563]Kazan: You can't unlock new levels until you've built the Kul-Sharif Mosque",
				Image = "Game/Levels/Kazan/Data/KeyBuildings/KB_09",
			},
			new KeyBuildingConfig {
				Name = "[20564]Kazan: Spasskaya Tower",
				Description = "[20565]Kazan: Spasskaya Tower Description",
				HelperMessage = "[20566]Kazan: You can't unlock new levels until you've built the Spasskaya Tower",
				Image = "Game/Levels/Kazan/Data/KeyBuildings/KB_10",
			},
			new KeyBuildingConfig {
				Name = "[20567]Kazan: Söyembikä Tower",
				Description = "[20568]Kazan: Söyembikä Tower Description",
				HelperMessage = "[20569]Kazan: You can't unlock new levels until you've built the Söyembikä Tower",
				Image = "Game/Levels/Kazan/Data/KeyBuildings/KB_11",
			},
			new KeyBuildingConfig {
				Name = "[20570]Kazan: Palace of farmers",
				Description = "[20571]Kazan: Palace of farmers Description",
				HelperMessage = "[20572]Kazan: You can't unlock new levels until you've built the Palace of farmers",
				Image = "Game/Levels/Kazan/Data/KeyBuildings/KB_12",
			},
		};

		/// <summary>
		/// Only the start point gets a new position, (-2.6, 4.3); the end point keeps whatever
		/// position it already had and only has its tangent angle set. The start tangent uses angle
		/// -90 with weight 2, the end tangent angle 0.
		/// </summary>
		protected override void SetupArrivalSplinePoints(SplinePoint startPoint, SplinePoint endPoint)
		{
			startPoint.Position = new Vector2(-2.6f, 4.3f);
			startPoint.TangentAngle = -90;
			startPoint.TangentWeight = 2;
			endPoint.TangentAngle = 0;
		}

		/// <summary>
		/// Construction order follows the levels named in the widget names: 1, 11, 21, 31, 51, 61,
		/// 71, 91, 101, 111. The new objects are not stored in a variable here; each one receives
		/// this map as owner through its constructor.
		/// </summary>
		protected override void CreateCollectibles()
		{
			new KazanAircraft(this);
			new KazanTubeteika(this);
			new KazanHelmet(this);
			new KazanCat(this);
			new KazanKubyz(this);
			new KazanGrandpa(this);
			new KazanPastry(this);
			new KazanHedgehog(this);
			new KazanBelt(this);
			new KazanBlueprints(this);
		}

		/// <summary>
		/// The level-1 collectible; instead of a key-building id it hands its base a computed flag
		/// and 0, and it may queue its own introduction task.
		/// </summary>
		class KazanAircraft : ExtendedCollectible
		{
			/// <summary>
			/// Static, so one value is shared by every KazanAircraft instance and outlives any
			/// single map instance for the life of the process; once it is true, later constructors
			/// pass true to the base even when the city has no levels yet.
			/// </summary>
			static bool characterIntroduced;

			protected override string GetCharacterRootWidgetName()
			{
				// In every collectible here, the number in the widget name matches the level in
				// its initial string, e.g. Level1 here and level 1 below.
				return "Level1-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "KazanCollectible1";
			}

			public override string GetIconTexturePath()
			{
				// Icon numbers follow the dialog marker numbers: KazanCollectible1 uses SO1, and
				// so on up to KazanCollectible10 with SO10.
				return "Game/Levels/Kazan/Data/StoryAni/SO1";
			}

			protected override string GetInitialString()
			{
				return "[20517]Kazan: AircraftEngineer asks for Aircraft at level 1";
			}

			protected override string GetGoalString()
			{
				return "[20518]Kazan: Collect all Aircraft";
			}

			/// <summary>
			/// The second base argument is true when the city already has at least one level entry
			/// or the character was introduced earlier. For example, a first visit with
			/// Levels.Count == 0 passes false, while a city with 3 levels passes true. The intro
			/// task is queued only if the resulting status is Locked.
			/// </summary>
			public KazanAircraft(Map owner) : base(owner, owner.cityData.Levels.Count > 0 || characterIntroduced, 0)
			{
				if (status == AfterBuildingCollectible.Status.Locked)
				{
					// IntroduceTask() is called here, so what gets added is the iterator object;
					// by C# iterator rules none of its body runs until it is first advanced.
					m.Root.Tasks.Add(IntroduceTask());
				}
			}

			/// <summary>
			/// Polls until the map is the top dialog and the camera has no target widget, then
			/// introduces the character once.
			/// </summary>
			IEnumerator<object> IntroduceTask()
			{
				// Because this is a do-while, the first advance only yields 1f, and the condition
				// is checked on the following advances; the loop keeps going while either the map
				// is not top or a camera target is set.
				do
				{
					yield return 1f;
				} while (!m.IsTopDialog() || m.Camera.CameraTargetWidget != null);

				// If the map started closing while the task waited, nothing is shown and the flag
				// stays false, so the next construction again passes false unless the city has
				// levels by then.
				if (!m.closing)
				{
					// The flag is set before IntroduceCharacter runs, so it stays true even if
					// that call throws.
					characterIntroduced = true;
					IntroduceCharacter();
				}
			}
		}

		/// <summary>
		/// Nine AfterBuildingCollectible subclasses follow, each passing one constant to its base:
		/// ids 0, 1, 2, 4, 5, 6, 8, 9 and 10. No collectible in this class passes 3, 7 or 11. In
		/// each, id n goes with level 10n + 11 in its strings, e.g. id 0 with level 11 and id 4
		/// with level 51.
		/// </summary>
		class KazanTubeteika : AfterBuildingCollectible
		{
			/// <summary>
			/// Besides the owner, this is the only value the base constructor receives, so changing
			/// it changes which key-building id this collectible is linked to.
			/// </summary>
			private const int AppearsAfterKeyBuildingId = 0;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level11-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "KazanCollectible2";
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/Kazan/Data/StoryAni/SO2";
			}

			protected override string GetInitialString()
			{
				return "[20519]Kazan: TatarPerformer asks for Tubeteika at level 11";
			}

			protected override string GetGoalString()
			{
				return "[20520]Kazan: Collect all Tubeteika";
			}

			public KazanTubeteika(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		class KazanHelmet : AfterBuildingCollectible
		{
			/// <summary>
			/// Id 1 pairs with level 21 (10 × 1 + 11).
			/// </summary>
			private const int AppearsAfterKeyBuildingId = 1;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level21-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "KazanCollectible3";
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/Kazan/Data/StoryAni/SO3";
			}

			protected override string GetInitialString()
			{
				return "[20521]Kazan: Racer asks for Helmet at level 21";
			}

			protected override string GetGoalString()
			{
				return "[20522]Kazan: Collect all Helmet";
			}

			public KazanHelmet(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		class KazanCat : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 2;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level31-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "KazanCollectible4";
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/Kazan/Data/StoryAni/SO4";
			}

			protected override string GetInitialString()
			{
				return "[20523]Kazan: KurashWrestler asks for Cat at level 31";
			}

			protected override string GetGoalString()
			{
				return "[20524]Kazan: Collect all Cat";
			}

			public KazanCat(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		class KazanKubyz : AfterBuildingCollectible
		{
			/// <summary>
			/// The ids jump from 2 to 4 here, matching the jump in levels from 31 to 51.
			/// </summary>
			const int AppearsAfterKeyBuildingId = 4;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level51-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "KazanCollectible5";
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/Kazan/Data/StoryAni/SO5";
			}

			protected override string GetInitialString()
			{
				return "[20525]Kazan: TatarPerformer asks for Kubyz at level 51";
			}

			protected override string GetGoalString()
			{
				return "[20526]Kazan: Collect all Kubyz";
			}

			public KazanKubyz(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		class KazanGrandpa : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 5;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level61-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "KazanCollectible6";
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/Kazan/Data/StoryAni/SO6";
			}

			protected override string GetInitialString()
			{
				return "[20527]Kazan: Puppeteer asks for Grandpa at level 61";
			}

			protected override string GetGoalString()
			{
				return "[20528]Kazan: Collect all Grandpa";
			}

			public KazanGrandpa(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		class KazanPastry : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 6;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level71-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "KazanCollectible7";
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/Kazan/Data/StoryAni/SO7";
			}

			protected override string GetInitialString()
			{
				return "[20529]Kazan: Racer asks for Pastry at level 71";
			}

			protected override string GetGoalString()
			{
				return "[20530]Kazan: Collect all Pastry";
			}

			public KazanPastry(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		class KazanHedgehog : AfterBuildingCollectible
		{
			/// <summary>
			/// The ids jump from 6 to 8, matching the jump in levels from 71 to 91.
			/// </summary>
			const int AppearsAfterKeyBuildingId = 8;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level91-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "KazanCollectible8";
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/Kazan/Data/StoryAni/SO8";
			}

			protected override string GetInitialString()
			{
				return "[20531]Kazan: Puppeteer asks for Hedgehog at level 91";
			}

			protected override string GetGoalString()
			{
				return "[20532]Kazan: Collect all Hedgehog";
			}

			public KazanHedgehog(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		class KazanBelt : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 9;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level101-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "KazanCollectible9";
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/Kazan/Data/StoryAni/SO9";
			}

			protected override string GetInitialString()
			{
				return "[20533]Kazan: KurashWrestler asks for Belt at level 101";
			}

			protected override string GetGoalString()
			{
				return "[20534]Kazan: Collect all Belt";
			}

			public KazanBelt(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		class KazanBlueprints : AfterBuildingCollectible
		{
			/// <summary>
			/// Id 10 is the highest used here; by the 10n + 11 pattern it pairs with level 111.
			/// </summary>
			private const int AppearsAfterKeyBuildingId = 10;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level111-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "KazanCollectible10";
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/Kazan/Data/StoryAni/SO10";
			}

			protected override string GetInitialString()
			{
				return "[20535]Kazan: AircraftEngineer asks for Blueprints at level 111";
			}

			protected override string GetGoalString()
			{
				return "[20536]Kazan: Collect all Blueprints";
			}

			public KazanBlueprints(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}
	}
}
