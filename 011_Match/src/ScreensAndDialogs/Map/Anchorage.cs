/*
 * Sets up the Anchorage city map: two static config tables, the camera or arrival spline start,
 * and the ten collectible quests placed on the map. CreateCollectibles builds one object of each
 * nested collectible class and passes the map in as owner. The tie quest derives from
 * ExtendedCollectible directly. It may hold back its character intro until the map is idle, using
 * a static flag that every instance shares. The other nine derive from AfterBuildingCollectible,
 * and each differs only in a key building id constant and its widget, marker, icon and text
 * strings.
 */
using System.Collections.Generic;
using Lime;
using Yuzu;
using TravelMatch.Types;
using TravelMatch.Types.Configs;

namespace Match.ScreensAndDialogs.Map
{
	/// <summary>
	/// Map subclass for one city; all city-specific behaviour here is static data plus two
	/// overrides and the nested collectible classes.
	/// </summary>
	public class Anchorage : Map
	{
		/// <summary>
		/// Twelve story entries in fixed order, with titles, card names and goal texts numbered SO1
		/// to SO12. Character names repeat (Lumberjill appears on SO5, SO7 and SO8), so Character
		/// does not identify an entry. CardImage holds strings rather than ints, and each GoalText
		/// carries a single {0} placeholder.
		/// </summary>
		public static readonly SoConfig[] SoConfigs = new[] {
			new SoConfig {
				// Every string field in these entries is a bracket-prefixed text key, not display
				// text, and should be kept with its prefix when edited.
				Title = "[18513]Anchorage SO1 Title",
				Description = "[18514]Anchorage SO1 Desc",
				Character = "AnchorageAlaskaWildlifeTrooper",
				CardName = "[18515]Anchorage SO1 Card",
				CardImage = "2",
				GoalText = "[18516]Anchorage: Drop {0} SO1",
			},
			new SoConfig {
				Title = "[18517]Anchorage SO2 Title",
				Description = "[18518]Anchorage SO2 Desc",
				Character = "AnchorageAlaskaWildlifeTrooper",
				CardName = "[18519]Anchorage SO2 Card",
				CardImage = "18",
				GoalText = "[18520]Anchorage: Drop {0} SO2",
			},
			new SoConfig {
				Title = "[18521]Anchorage SO3 Title",
				Description = "[18522]Anchorage SO3 Desc",
				Character = "AnchorageBanker",
				CardName = "[18523]Anchorage SO3 Card",
				CardImage = "27",
				GoalText = "[18524]Anchorage: Drop {0} SO3",
			},
			new SoConfig {
				Title = "[18525]Anchorage SO4 Title",
				Description = "[18526]Anchorage SO4 Desc",
				Character = "AnchorageHikingGuide",
				CardName = "[18527]Anchorage SO4 Card",
				CardImage = "32",
				GoalText = "[18528]Anchorage: Drop {0} SO4",
			},
			new SoConfig {
				Title = "[18529]Anchorage SO5 Title",
				Description = "[18530]Anchorage SO5 Desc",
				Character = "AnchorageLumberjill",
				CardName = "[18531]Anchorage SO5 Card",
				CardImage = "49",
				GoalText = "[18532]Anchorage: Drop {0} SO5",
			},
			new SoConfig {
				Title = "[18533]Anchorage SO6 Title",
				Description = "[18534]Anchorage SO6 Desc",
				Character = "AnchorageAircraftPilot",
				CardName = "[18535]Anchorage SO6 Card",
				CardImage = "57",
				GoalText = "[18536]Anchorage: Drop {0} SO6",
			},
			new SoConfig {
				Title = "[18537]Anchorage SO7 Title",
				Description = "[18538]Anchorage SO7 Desc",
				Character = "AnchorageLumberjill",
				CardName = "[18539]Anchorage SO7 Card",
				CardImage = "68",
				GoalText = "[18540]Anchorage: Drop {0} SO7",
			},
			new SoConfig {
				Title = "[18541]Anchorage SO8 Title",
				Description = "[18542]Anchorage SO8 Desc",
				Character = "AnchorageLumberjill",
				CardName = "[18543]Anchorage SO8 Card",
				CardImage = "78",
				GoalText = "[18544]Anchorage: Drop {0} SO8",
			},
			new SoConfig {
				Title = "[18545]Anchorage SO9 Title",
				Description = "[18546]Anchorage SO9 Desc",
				Character = "AnchorageAlaskaWildlifeTrooper",
				CardName = "[18547]Anchorage SO9 Card",
				CardImage = "82",
				GoalText = "[18548]Anchorage: Drop {0} SO9",
			},
			new SoConfig {
				Title = "[18549]Anchorage SO10 Title",
				Description = "[18550]Anchorage SO10 Desc",
				Character = "AnchorageBanker",
				CardName = "[18551]Anchorage SO10 Card",
				CardImage = "94",
				GoalText = "[18552]Anchorage: Drop {0} SO10",
			},
			new SoConfig {
				Title = "[18553]Anchorage SO11 Title",
				Description = "[18554]Anchorage SO11 Desc",
				Character = "AnchorageHikingGuide",
				CardName = "[18555]Anchorage SO11 Card",
				CardImage = "109",
				GoalText = "[18556]Anchorage: Drop {0} SO11",
			},
			new SoConfig {
				Title = "[18557]Anchorage SO12 Title",
				Description = "[18558]Anchorage SO12 Desc",
				Character = "AnchorageAircraftPilot",
				CardName = "[18559]Anchorage SO12 Card",
				CardImage = "114",
				GoalText = "[18560]Anchorage: Drop {0} SO12",
			}
		};

		/// <summary>
		/// Twelve key building entries whose Image paths run KB_01 to KB_12 in array order, so
		/// index 0 uses KB_01 and index 11 uses KB_12. The AppearsAfterKeyBuildingId constants
		/// below run from 0 to 10, all inside these twelve positions. Reordering entries would
		/// change which building each id lines up with.
		/// </summary>
		public static readonly KeyBuildingConfig[] KbConfigs = new[] {
			new KeyBuildingConfig {
				// HelperMessage is the text for the blocked case, when new levels stay locked
				// until this building is built.
				Name = "[18477]Anchorage: Alaska Native Heritage Center",
				Description = "[18478]Anchorage: Alaska Native Heritage Center Description",
				HelperMessage = "[18479]Anchorage: You can't unlock new levels until you've built the Alaska Native Heritage Center",
				Image = "Game/Levels/Anchorage/Data/KeyBuildings/KB_01"
			},
			new KeyBuildingConfig {
				Name = "[18480]Anchorage: Sullivan Arena",
				Description = "[18481]Anchorage: Sullivan Arena Description",
				HelperMessage = "[18482]Anchorage: You can't unlock new levels until you've built the Sullivan Arena",
				Image = "Game/Levels/Anchorage/Data/KeyBuildings/KB_02"
			},
			new KeyBuildingConfig {
				Name = "[18483]Anchorage: Old Anchorage City Hall",
				Description = "[18484]Anchorage: Old Anchorage City Hall Description",
				HelperMessage = "[18485]Anchorage: You can't unlock new levels until you've built the Old Anchorage City Hall",
				Image = "Game/Levels/Anchorage/Data/KeyBuildings/KB_03"
			},
			new KeyBuildingConfig {
				Name = "[18486]Anchorage: McKinley Tower Apartments",
				Description = "[18487]Anchorage: McKinley Tower Apartments Description",
				HelperMessage = "[18488]Anchorage: You can't unlock new levels until you've built the McKinley Tower Apartments",
				Image = "Game/Levels/Anchorage/Data/KeyBuildings/KB_04"
			},
			new KeyBuildingConfig {
				Name = "[18489]Anchorage: Railroad depot anchorage",
				Description = "[18490]Anchorage: Railroad depot anchorage Description",
				HelperMessage = "[18491]Anchorage: You can't unlock new levels until you've built the Railroad depot anchorage",
				Image = "Game/Levels/Anchorage/Data/KeyBuildings/KB_05"
			},
			new KeyBuildingConfig {
				Name = "[18492]Anchorage: Oscar Anderson House Museum",
				Description = "[18493]Anchorage: Oscar Anderson House Museum Description",
				HelperMessage = "[18494]Anchorage: You can't unlock new levels until you've built the Oscar Anderson House Museum",
				Image = "Game/Levels/Anchorage/Data/KeyBuildings/KB_06"
			},
			new KeyBuildingConfig {
				Name = "[18495]Anchorage: Alaska Center for the Performing Arts",
				Description = "[18496]Anchorage: Alaska Center for the Performing Arts Description",
				HelperMessage = "[18497]Anchorage: You can't unlock new levels until you've built the Alaska Center for the Performing Arts",
				Image = "Game/Levels/Anchorage/Data/KeyBuildings/KB_07"
			},
			new KeyBuildingConfig {
				Name = "[18498]Anchorage: Alaska Aviation Museum",
				Description = "[18499]Anchorage: Alaska Aviation Museum Description",
				HelperMessage = "[18500]Anchorage: You can't unlock new levels until you've built the Alaska Aviation Museum",
				Image = "Game/Levels/Anchorage/Data/KeyBuildings/KB_08"
			},
			new KeyBuildingConfig {
				Name = "[18501]Anchorage: Anchorage Museum",
				Description = "[18502]Anchorage: Anchorage Museum Description",
				HelperMessage = "[18503]Anchorage: You can't unlock new levels until you've built the Anchorage Museum",
				Image = "Game/Levels/Anchorage/Data/KeyBuildings/KB_09"
			},
			new KeyBuildingConfig {
				Name = "[18504]Anchorage: Wells Fargo Museum",
				Description = "[18505]Anchorage: Wells Fargo Museum Description",
				HelperMessage = "[18506]Anchorage: You can't unlock new levels until you've built the Wells Fargo Museum",
				Image = "Game/Levels/Anchorage/Data/KeyBuildings/KB_10"
			},
			new KeyBuildingConfig {
				Name = "[18507]Anchorage: University of Alaska Anchorage",
				Description = "[18508]Anchorage: University of Alaska Anchorage Description",
				HelperMessage = "[18509]Anchorage: You can't unlock new levels until you've built the University of Alaska Anchorage",
				Image = "Game/Levels/Anchorage/Data/KeyBuildings/KB_11"
			},
			new KeyBuildingConfig {
				Name = "[18510]Anchorage: Alyeska Resort & Hotel Alyeska",
				Description = "[18511]Anchorage: Alyeska Resort & Hotel Alyeska Description",
				HelperMessage = "[18512]Anchorage: You can't unlock new levels until you've built the Alyeska Resort & Hotel Alyeska",
				Image = "Game/Levels/Anchorage/Data/KeyBuildings/KB_12"
			}
		};

		/// <summary>
		/// Only the start point is fully placed. It gets position (1, -1) and a zero tangent angle
		/// and weight. The end point keeps whatever position and weight the caller gave it; only
		/// its tangent angle is forced to zero.
		/// </summary>
		protected override void SetupArrivalSplinePoints(SplinePoint startPoint, SplinePoint endPoint)
		{
			// Fixed coordinate for this city; the same pair is used every time the map is created.
			startPoint.Position = new Vector2(1.0f, -1.0f);
			startPoint.TangentAngle = 0.0f;
			// Zero weight on the start tangent, while the end point's weight is left untouched.
			startPoint.TangentWeight = 0.0f;
			endPoint.TangentAngle = 0.0f;
		}

		/// <summary>
		/// The new objects are not stored in any local or field here. Any link back to the map has
		/// to be made inside their constructors, as AnchorageTies does by adding its task to
		/// m.Root.Tasks. Calls run in ascending key building order, matching the level numbers in
		/// the widget names.
		/// </summary>
		protected override void CreateCollectibles()
		{
			// Level 1 quest, which works differently from the rest: it does not wait on a key
			// building.
			new AnchorageTies(this);
			// Remaining quests, each tied to a key building id: 0, 1, 2, 4, 5, 6, 8, 9 and 10 in
			// call order.
			new AnchorageAntiNoiseHeadphones(this);
			new AnchoragePilotHats(this);
			new AnchorageHats(this);
			new AnchorageBackpacks(this);
			new AnchoragePileOfPapers(this);
			new AnchorageGlasses(this);
			new AnchorageScarfs(this);
			new AnchorageWoodenLogs(this);
			new AnchorageLittleBears(this);
		}

		/// <summary>
		/// First quest of the city, built on ExtendedCollectible so its visibility can depend on
		/// progress and on whether its intro has already run.
		/// </summary>
		class AnchorageTies : ExtendedCollectible
		{
			/// <summary>
			/// Static, so it is shared by every AnchorageTies instance and survives when the map is
			/// rebuilt. It is set only after an intro really starts and is never reset here.
			/// </summary>
			static bool characterIntroduced;

			protected override string GetCharacterRootWidgetName() { return "Level1-Collectible"; }
			public override string GetDialogMarkerName() { return "AnchorageCollectible1"; }
			public override string GetIconTexturePath() { return "Game/Levels/Anchorage/Data/StoryAni/SO1"; }
			protected override string GetInitialString() { return "[18457]Anchorage: Banker asks for Ties at level 1"; }
			protected override string GetGoalString() { return "[18458]Anchorage: Collect all Ties"; }

			/// <summary>
			/// The second base argument is true once the city has any level entry or the intro has
			/// already run. For example, a fresh city with Levels.Count 0 and the flag still false
			/// passes false. After a completed intro, even an empty city passes true. The remaining
			/// arguments are fixed.
			/// </summary>
			public AnchorageTies(Map owner) : base(owner, owner.cityData.Levels.Count > 0 || characterIntroduced, 0, null, null, null, 10)
			{
				// The intro task is queued only while the base constructor has left the quest
				// Hidden. A quest that is already visible never schedules it.
				if (status == Status.Hidden) {
					// Added to the map root's task list, so it lives and is updated with the map's
					// root widget rather than with this object.
					m.Root.Tasks.Add(IntroduceTask);
				}
			}

			/// <summary>
			/// Coroutine that polls until the map can show the intro, then starts it at most once
			/// per run.
			/// </summary>
			IEnumerator<object> IntroduceTask()
			{
				// Loops with no exit condition of its own; only the break below ends the wait.
				for (; ; ) {
					// Yielding a float from a Lime task waits that many seconds, so the condition
					// is checked about once a second and not on every frame.
					yield return 1.0f;
					// Waits until no other dialog covers the map and the camera has no target
					// widget. This keeps the intro from starting while the camera is still moving
					// or another dialog is open.
					if (m.IsTopDialog() && m.Camera.CameraTargetWidget == null) {
						break;
					}
				}
				// If the map began closing during the wait, the flag stays false. The next map
				// built in the same run then passes false again and retries the intro.
				if (!m.closing) {
					// Set before IntroduceCharacter, so the flag is already true while the intro
					// runs.
					characterIntroduced = true;
					IntroduceCharacter();
				}
			}
		}

		/// <summary>
		/// Each remaining class follows one pattern: a key building id passed to
		/// AfterBuildingCollectible, plus string overrides. The level in the widget name equals 10
		/// × id + 11; id 0 gives Level11-Collectible.
		/// </summary>
		class AnchorageAntiNoiseHeadphones : AfterBuildingCollectible
		{
			/// <summary>
			/// Id 0 is the first key building; with the rule above it gives level 11, matching the
			/// widget name.
			/// </summary>
			const int AppearsAfterKeyBuildingId = 0;
			protected override string GetCharacterRootWidgetName() { return "Level11-Collectible"; }
			public override string GetDialogMarkerName() { return "AnchorageCollectible2"; }
			public override string GetIconTexturePath() { return "Game/Levels/Anchorage/Data/StoryAni/SO2"; }
			protected override string GetInitialString() { return "[18459]Anchorage: Lumberjill asks for Anti-noise headphones at level 11"; }
			protected override string GetGoalString() { return "[18460]Anchorage: Collect all Anti-noise headphones"; }

			/// <summary>
			/// All appearance logic lives in the base class; this constructor only forwards the
			/// owner and the id.
			/// </summary>
			public AnchorageAntiNoiseHeadphones(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		/// <summary>
		/// Second after-building quest: id 1, level 21 (10 × 1 + 11).
		/// </summary>
		class AnchoragePilotHats : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 1;
			protected override string GetCharacterRootWidgetName() { return "Level21-Collectible"; }
			public override string GetDialogMarkerName() { return "AnchorageCollectible3"; }
			public override string GetIconTexturePath() { return "Game/Levels/Anchorage/Data/StoryAni/SO3"; }
			protected override string GetInitialString() { return "[18461]Anchorage: Aircraft pilot asks for Pilot hats at level 21"; }
			protected override string GetGoalString() { return "[18462]Anchorage: Collect all Pilot hats"; }

			public AnchoragePilotHats(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		/// <summary>
		/// Id 2, level 31. Id 3 has no quest, so no Level41 widget is named in this file.
		/// </summary>
		class AnchorageHats : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 2;
			protected override string GetCharacterRootWidgetName() { return "Level31-Collectible"; }
			public override string GetDialogMarkerName() { return "AnchorageCollectible4"; }
			public override string GetIconTexturePath() { return "Game/Levels/Anchorage/Data/StoryAni/SO4"; }
			protected override string GetInitialString() { return "[18463]Anchorage: Alaska Wildlife Trooper asks for Hats at level 31"; }
			protected override string GetGoalString() { return "[18464]Anchorage: Collect all Hats"; }

			public AnchorageHats(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		/// <summary>
		/// Id 4, level 51. Marker and icon numbers stay sequential (Collectible5, SO5) even though
		/// the ids skip 3, so marker numbers do not equal id + 1 from here on.
		/// </summary>
		class AnchorageBackpacks : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 4;
			protected override string GetCharacterRootWidgetName() { return "Level51-Collectible"; }
			public override string GetDialogMarkerName() { return "AnchorageCollectible5"; }
			public override string GetIconTexturePath() { return "Game/Levels/Anchorage/Data/StoryAni/SO5"; }
			protected override string GetInitialString() { return "[18465]Anchorage: Hiking guide asks for Backpacks at level 51"; }
			protected override string GetGoalString() { return "[18466]Anchorage: Collect all Backpacks"; }

			public AnchorageBackpacks(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		/// <summary>
		/// Id 5, level 61; marker AnchorageCollectible6 and icon SO6.
		/// </summary>
		class AnchoragePileOfPapers : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 5;
			protected override string GetCharacterRootWidgetName() { return "Level61-Collectible"; }
			public override string GetDialogMarkerName() { return "AnchorageCollectible6"; }
			public override string GetIconTexturePath() { return "Game/Levels/Anchorage/Data/StoryAni/SO6"; }
			protected override string GetInitialString() { return "[18467]Anchorage: Banker asks for Pile of papers at level 61"; }
			protected override string GetGoalString() { return "[18468]Anchorage: Collect all Pile of papers"; }

			public AnchoragePileOfPapers(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		/// <summary>
		/// Id 6, level 71; marker 7. Id 7 has no quest, so no Level81 widget is used.
		/// </summary>
		class AnchorageGlasses : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 6;
			protected override string GetCharacterRootWidgetName() { return "Level71-Collectible"; }
			public override string GetDialogMarkerName() { return "AnchorageCollectible7"; }
			public override string GetIconTexturePath() { return "Game/Levels/Anchorage/Data/StoryAni/SO7"; }
			protected override string GetInitialString() { return "[18469]Anchorage: Aircraft pilot asks for Glasses at level 71"; }
			protected override string GetGoalString() { return "[18470]Anchorage: Collect all Glasses"; }

			public AnchorageGlasses(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		/// <summary>
		/// Id 8, level 91 (10 × 8 + 11), while the marker and icon number is 8. Changing the id
		/// alone would leave the widget name pointing at the old level.
		/// </summary>
		class AnchorageScarfs : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 8;
			protected override string GetCharacterRootWidgetName() { return "Level91-Collectible"; }
			public override string GetDialogMarkerName() { return "AnchorageCollectible8"; }
			public override string GetIconTexturePath() { return "Game/Levels/Anchorage/Data/StoryAni/SO8"; }
			protected override string GetInitialString() { return "[18471]Anchorage: Hiking guide asks for Scarfs at level 91"; }
			protected override string GetGoalString() { return "[18472]Anchorage: Collect all Scarfs"; }

			public AnchorageScarfs(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		/// <summary>
		/// Id 9, level 101; marker and icon number 9.
		/// </summary>
		class AnchorageWoodenLogs : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 9;
			protected override string GetCharacterRootWidgetName() { return "Level101-Collectible"; }
			public override string GetDialogMarkerName() { return "AnchorageCollectible9"; }
			public override string GetIconTexturePath() { return "Game/Levels/Anchorage/Data/StoryAni/SO9"; }
			protected override string GetInitialString() { return "[18473]Anchorage: Lumberjill asks for Wooden logs at level 101"; }
			protected override string GetGoalString() { return "[18474]Anchorage: Collect all Wooden logs"; }

			public AnchorageWoodenLogs(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		/// <summary>
		/// Last quest, id 10, level 111. It uses the eleventh of the twelve key building entries,
		/// and no quest uses the twelfth.
		/// </summary>
		class AnchorageLittleBears : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 10;
			protected override string GetCharacterRootWidgetName() { return "Level111-Collectible"; }
			public override string GetDialogMarkerName() { return "AnchorageCollectible10"; }
			public override string GetIconTexturePath() { return "Game/Levels/Anchorage/Data/StoryAni/SO10"; }
			protected override string GetInitialString() { return "[18475]Anchorage: Alaska Wildlife Trooper asks for Little bears at level 111"; }
			protected override string GetGoalString() { return "[18476]Anchorage: Collect all Little bears"; }

			/// <summary>
			/// Same pass-through constructor as the other after-building quests; the key building
			/// id constant is the only value it supplies.
			/// </summary>
			public AnchorageLittleBears(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}
	}
}
