/*
 * Sets up the Chicago city map by overriding a few Map hooks and exposing two static data tables.
 * KbConfigs and SoConfigs are public static arrays of twelve entries each, so they can be read
 * without a map instance. SetupArrivalSplinePoints adjusts the arrival spline. CreateCollectibles
 * builds ten collectible quests against this map. ChicagoJars derives from ExtendedCollectible and
 * introduces its character through a polling task. The other nine derive from
 * AfterBuildingCollectible and differ only in the key-building index they pass and the names,
 * paths and text keys they return.
 */
#nullable enable
using Lime;
using static Match.Camera;
using System.Collections.Generic;
using TravelMatch.Types.Configs;

namespace Match.ScreensAndDialogs.Map
{
	public class Chicago : Map
	{
		/// <summary>
		/// Entries pair three text keys with an image path and are ordered KB_01 to KB_12, so the
		/// image number is the array position plus one. The field is readonly, but only the array
		/// reference is fixed; individual slots can still be reassigned at run time.
		/// </summary>
		public static readonly KeyBuildingConfig[] KbConfigs = [
			new () {
				Name = "[15431]Chicago: kb1",
				Description = "[15432]Chicago: KB1 Description",
				HelperMessage = "[15433]Chicago: You can't unlock new levels until you've built the KB1",
				Image = "Game/Levels/Chicago/Data/KeyBuildings/KB_01"
			},
			new () {
				Name = "[15494]Chicago: KB2 ",
				Description = "[15495]Chicago:  Description KB2",
				HelperMessage = "[15496]Chicago: You can't unlock new levels until you've built the 2 ",
				Image = "Game/Levels/Chicago/Data/KeyBuildings/KB_02"
			},
			new () {
				Name = "[15497]Chicago: 3 ",
				Description = "[15498]Chicago:  Description 3",
				HelperMessage = "[15499]Chicago: You can't unlock new levels until you've built the 3 ",
				Image = "Game/Levels/Chicago/Data/KeyBuildings/KB_03"
			},
			new () {
				Name = "[15500]Chicago: 4 ",
				Description = "[15501]Chicago:  Description 4",
				HelperMessage = "[15502]Chicago: You can't unlock new levels until you've built the 4",
				Image = "Game/Levels/Chicago/Data/KeyBuildings/KB_04"
			},
			new () {
				Name = "[15503]Chicago: 5 ",
				Description = "[15504]Chicago:  Description 5",
				HelperMessage = "[15505]Chicago: You can't unlock new levels until you've built the 5",
				Image = "Game/Levels/Chicago/Data/KeyBuildings/KB_05"
			},
			new () {
				Name = "[15506]Chicago: 6",
				Description = "[15507]Chicago:  Description 6",
				HelperMessage = "[15508]Chicago: You can't unlock new levels until you've built the 6",
				Image = "Game/Levels/Chicago/Data/KeyBuildings/KB_06"
			},
			new () {
				Name = "[15509]Chicago: 7 ",
				Description = "[15510]Chicago:  Description 7",
				HelperMessage = "[15511]Chicago: You can't unlock new levels until you've built the 7",
				Image = "Game/Levels/Chicago/Data/KeyBuildings/KB_07"
			},
			new () {
				Name = "[15512]Chicago: 8 ",
				Description = "[15513]Chicago:  Description 8",
				HelperMessage = "[15514]Chicago: You can't unlock new levels until you've built the 8 ",
				Image = "Game/Levels/Chicago/Data/KeyBuildings/KB_08"
			},
			new () {
				Name = "[15515]Chicago: 9 ",
				Description = "[15516]Chicago:  Description 9",
				HelperMessage = "[15517]Chicago: You can't unlock new levels until you've built the 9 ",
				Image = "Game/Levels/Chicago/Data/KeyBuildings/KB_09"
			},
			new () {
				Name = "[15518]Chicago: 10",
				Description = "[15519]Chicago:  Description 10",
				HelperMessage = "[15520]Chicago: You can't unlock new levels until you've built the 10 ",
				Image = "Game/Levels/Chicago/Data/KeyBuildings/KB_10"
			},
			new () {
				Name = "[15521]Chicago: 11 ",
				Description = "[15522]Chicago:  Description 11",
				HelperMessage = "[15523]Chicago: You can't unlock new levels until you've built the 11",
				Image = "Game/Levels/Chicago/Data/KeyBuildings/KB_11"
			},
			new () {
				Name = "[15524]Chicago: 12",
				Description = "[15525]Chicago:  Description 12",
				HelperMessage = "[15526]Chicago: You can't unlock new levels until you've built the 12",
				Image = "Game/Levels/Chicago/Data/KeyBuildings/KB_12"
			}
		];

		/// <summary>
		/// Each story-objective entry names a collectible character, card text keys and a CardImage
		/// value stored as a string. Characters repeat across entries, with ChicagoRestaurantWorker
		/// used four times, so Character cannot serve as a unique key. CardImage values rise from
		/// "5" to "112" in entry order.
		/// </summary>
		public static readonly SoConfig[] SoConfigs = [
			new () {
				Title = "[15434]Chicago SO1 Title",
				Description = "[15435]Chicago SO1 Desc",
				Character = CollectibleCharactersNames.ChicagoRestaurantWorker,
				CardName = "[15436]Chicago SO1 Card",
				CardImage = "5",
			},
			new () {
				Title = "[15437]Chicago SO2 Title",
				Description = "[15438]Chicago SO2 Desc",
				Character = CollectibleCharactersNames.ChicagoSportsFan,
				CardName = "[15439]Chicago SO2 Card",
				CardImage = "15",
			},
			new () {
				Title = "[15440]Chicago SO3 Title",
				Description = "[15441]Chicago SO3 Desc",
				Character = CollectibleCharactersNames.ChicagoRestaurantWorker,
				CardName = "[15442]Chicago SO3 Card",
				CardImage = "26",
			},
			new () {
				Title = "[15443]Chicago SO4 Title",
				Description = "[15444]Chicago SO4 Desc",
				Character = CollectibleCharactersNames.ChicagoRestaurantWorker,
				CardName = "[15445]Chicago SO4 Card",
				CardImage = "37",
			},
			new () {
				Title = "[15446]Chicago SO5 Title",
				Description = "[15447]Chicago SO5 Desc",
				Character = CollectibleCharactersNames.ChicagoComedian,
				CardName = "[15448]Chicago SO5 Card",
				CardImage = "44",
			},
			new () {
				Title = "[15449]Chicago SO6 Title",
				Description = "[15450]Chicago SO6 Desc",
				Character = CollectibleCharactersNames.ChicagoComedian,
				CardName = "[15451]Chicago SO6 Card",
				CardImage = "54",
			},
			new () {
				Title = "[15452]Chicago SO7 Title",
				Description = "[15453]Chicago SO7 Desc",
				Character = CollectibleCharactersNames.ChicagoArtist,
				CardName = "[15454]Chicago SO7 Card",
				CardImage = "66",
			},
			new () {
				Title = "[15455]Chicago SO8 Title",
				Description = "[15456]Chicago SO8 Desc",
				Character = CollectibleCharactersNames.ChicagoSportsFan,
				CardName = "[15457]Chicago SO8 Card",
				CardImage = "75",
			},
			new () {
				Title = "[15458]Chicago SO9 Title",
				Description = "[15459]Chicago SO9 Desc",
				Character = CollectibleCharactersNames.ChicagoRestaurantWorker,
				CardName = "[15460]Chicago SO9 Card",
				CardImage = "85",
			},
			new () {
				Title = "[15461]Chicago SO10 Title",
				Description = "[15462]Chicago SO10 Desc",
				Character = CollectibleCharactersNames.ChicagoSportsFan,
				CardName = "[15463]Chicago SO10 Card",
				CardImage = "94",
			},
			new () {
				Title = "[15464]Chicago SO11 Title",
				Description = "[15465]Chicago SO11 Desc",
				Character = CollectibleCharactersNames.ChicagoArtist,
				CardName = "[15466]Chicago SO11 Card",
				CardImage = "104",
			},
			new () {
				Title = "[15467]Chicago SO12 Title",
				Description = "[15468]Chicago SO12 Desc",
				Character = CollectibleCharactersNames.ChicagoArtist,
				CardName = "[15469]Chicago SO12 Card",
				CardImage = "112",
			}
		];

		/// <summary>
		/// Only the start point gets a new position, (-0.5, -2); the end point keeps the position
		/// it already has, and only its tangent angle is set. The start point's tangent angle and
		/// weight are both set to zero.
		/// </summary>
		protected override void SetupArrivalSplinePoints (SplinePoint startPoint, SplinePoint endPoint)
		{
			startPoint.Position = new Vector2(-0.5f, -2f);
			startPoint.TangentAngle = 0f;
			startPoint.TangentWeight = 0f;
			endPoint.TangentAngle = 0f;
		}

		/// <summary>
		/// The created objects are not stored here. The calls run in the order shown, so the
		/// ChicagoJars constructor, which may queue its introduction task, runs before the other
		/// nine.
		/// </summary>
		protected override void CreateCollectibles ()
		{
			new ChicagoJars (this);
			new ChicagoSunglasses (this);
			new ChicagoPrograms (this);
			new ChicagoFanHands (this);
			new ChicagoHats (this);
			new ChicagoMicrophones (this);
			new ChicagoBottles (this);
			new ChicagoCanvases (this);
			new ChicagoAprons (this);
			new ChicagoTies (this);
		}

		/// <summary>
		/// Unlike the other nine quests, this one takes no key-building index. Its second base
		/// argument depends on the city's level count and on a flag that survives across instances.
		/// </summary>
		private class ChicagoJars : ExtendedCollectible
		{
			/// <summary>
			/// The field is static, so every ChicagoJars instance shares it, and it keeps its value
			/// when a map is rebuilt. Only IntroduceTask sets it, and nothing in this file resets
			/// it.
			/// </summary>
			private static bool characterIntroduced = false;

			/// <summary>
			/// The second argument is Levels.Count &gt; 0 || characterIntroduced. With 0 levels and
			/// no earlier introduction it is false; with 3 levels it is true whatever the flag
			/// holds. itemsCount is fixed at 10, and the remaining arguments are left at default.
			/// </summary>
			public ChicagoJars (Map owner) : base (
				owner: owner,
				owner.cityData.Levels.Count > 0 || characterIntroduced,
				0,
				default,
				default,
				metadata:default,
				itemsCount: 10,
				default,
				default)
			{
				// status is read after the base constructor has run. Only NotStarted schedules the
				// introduction; any other status schedules nothing, so the introduction is not
				// replayed.
				if (status == Status.NotStarted) {
					// The task goes onto m.Root's task list instead of being run inline, so that
					// list drives the introduction rather than this constructor.
					m.Root.Tasks.Add (IntroduceTask);
				}
			}

			/// <summary>
			/// The widget name, marker name and icon path all carry this quest's number: Level1,
			/// ChicagoCollectible1 and SO1. The classes below step each of these to their own
			/// values.
			/// </summary>
			protected override string GetCharacterRootWidgetName () => "Level1-Collectible";

			public override string GetDialogMarkerName () => "ChicagoCollectible1";

			public override string GetIconTexturePath () => "Game/Levels/Chicago/Data/StoryAni/SO1";

			protected override string GetInitialString () => "[15411]Chicago: Artist asks for Jars at level 1";

			protected override string GetGoalString () => "[15412]Chicago: Collect all Jars";
				
			/// <summary>
			/// The loop is a do-while, so the task always yields 1f at least once before checking.
			/// It keeps waiting while the map is not the top dialog or while the camera still has a
			/// target widget.
			/// </summary>
			private IEnumerator<object> IntroduceTask ()
			{
				do {
					yield return 1f;
				} while (!m.IsTopDialog () || m.Camera.CameraTargetWidget != null);

				// If the map began closing during the wait, nothing is shown and the flag stays
				// false. A later ChicagoJars built with NotStarted status then queues the
				// introduction again.
				if (!m.closing) {
					ChicagoJars.characterIntroduced = true;
					IntroduceCharacter ();
				}
			}
		}

		/// <summary>
		/// The const AppearsAfterKeyBuildingId is passed to the base as the key-building index,
		/// along with 10 as the item count; the other arguments are null or default. The eight
		/// classes below repeat this pattern. In every one, the level number in the widget name
		/// equals index * 10 + 11; here that is 0 * 10 + 11 = 11.
		/// </summary>
		private class ChicagoSunglasses (Map owner) : AfterBuildingCollectible (owner, AppearsAfterKeyBuildingId, null, null, default, 10, default, default)
		{
			/// <summary>
			/// Across the nine gated classes the indices are 0, 1, 2, 4, 5, 6, 8, 9 and 10.
			/// </summary>
			private const int AppearsAfterKeyBuildingId = 0;

			protected override string GetCharacterRootWidgetName () => "Level11-Collectible";

			public override string GetDialogMarkerName () => "ChicagoCollectible2";

			public override string GetIconTexturePath () => "Game/Levels/Chicago/Data/StoryAni/SO2";

			protected override string GetInitialString () => "[15413]Chicago: Blues Musician asks for Sunglasses at level 11";

			protected override string GetGoalString () => "[15414]Chicago: Collect all Sunglasses";
		}

		private class ChicagoPrograms (Map owner) : AfterBuildingCollectible (owner, AppearsAfterKeyBuildingId, null, null, default, 10, default, default)
		{
			/// <summary>
			/// Index 1 gives 1 * 10 + 11 = 21, matching Level21-Collectible and the SO3 icon.
			/// </summary>
			private const int AppearsAfterKeyBuildingId = 1;

			protected override string GetCharacterRootWidgetName () => "Level21-Collectible";

			public override string GetDialogMarkerName () => "ChicagoCollectible3";

			public override string GetIconTexturePath () => "Game/Levels/Chicago/Data/StoryAni/SO3";

			protected override string GetInitialString () => "[15415]Chicago: Theater Usher asks for Programs at level 21";

			protected override string GetGoalString () => "[15416]Chicago: Collect all Programs";
		}

		private class ChicagoFanHands (Map owner) : AfterBuildingCollectible (owner, AppearsAfterKeyBuildingId, null, null, default, 10, default, default)
		{
			/// <summary>
			/// Index 2 gives 2 * 10 + 11 = 31, matching Level31-Collectible.
			/// </summary>
			private const int AppearsAfterKeyBuildingId = 2;

			protected override string GetCharacterRootWidgetName () => "Level31-Collectible";

			public override string GetDialogMarkerName () => "ChicagoCollectible4";

			public override string GetIconTexturePath () => "Game/Levels/Chicago/Data/StoryAni/SO4";

			protected override string GetInitialString () => "[15417]Chicago: Sports Fan asks for Fan hands at level 31";

			protected override string GetGoalString () => "[15418]Chicago: Collect all Fan hands";
		}

		private class ChicagoHats (Map owner) : AfterBuildingCollectible (owner, AppearsAfterKeyBuildingId, null, null, default, 10, default, default)
		{
			/// <summary>
			/// Index 4 gives 4 * 10 + 11 = 51. The marker and icon numbers continue at 5, one after
			/// the previous class, even though the index skips 3.
			/// </summary>
			private const int AppearsAfterKeyBuildingId = 4;

			protected override string GetCharacterRootWidgetName () => "Level51-Collectible";

			public override string GetDialogMarkerName () => "ChicagoCollectible5";

			public override string GetIconTexturePath () => "Game/Levels/Chicago/Data/StoryAni/SO5";

			protected override string GetInitialString () => "[15419]Chicago: Theater Usher asks for Hats at level 51";

			protected override string GetGoalString () => "[15420]Chicago: Collect all Hats";
		}

		private class ChicagoMicrophones (Map owner) : AfterBuildingCollectible (owner, AppearsAfterKeyBuildingId, null, null, default, 10, default, default)
		{
			/// <summary>
			/// Index 5 gives 5 * 10 + 11 = 61, matching Level61-Collectible and the SO6 icon.
			/// </summary>
			private const int AppearsAfterKeyBuildingId = 5;

			protected override string GetCharacterRootWidgetName () => "Level61-Collectible";

			public override string GetDialogMarkerName () => "ChicagoCollectible6";

			public override string GetIconTexturePath () => "Game/Levels/Chicago/Data/StoryAni/SO6";

			protected override string GetInitialString () => "[15421]Chicago: Comedian asks for Microphones at level 61";

			protected override string GetGoalString () => "[15422]Chicago: Collect all Microphones";
		}

		private class ChicagoBottles (Map owner) : AfterBuildingCollectible (owner, AppearsAfterKeyBuildingId, null, null, default, 10, default, default)
		{
			/// <summary>
			/// Index 6 gives 6 * 10 + 11 = 71, matching Level71-Collectible.
			/// </summary>
			private const int AppearsAfterKeyBuildingId = 6;

			protected override string GetCharacterRootWidgetName () => "Level71-Collectible";

			public override string GetDialogMarkerName () => "ChicagoCollectible7";

			public override string GetIconTexturePath () => "Game/Levels/Chicago/Data/StoryAni/SO7";

			protected override string GetInitialString () => "[15423]Chicago: Restaurant Worker asks for Bottles at level 71";

			protected override string GetGoalString () => "[15424]Chicago: Collect all Bottles";
		}

		private class ChicagoCanvases (Map owner) : AfterBuildingCollectible (owner, AppearsAfterKeyBuildingId, null, null, default, 10, default, default)
		{
			/// <summary>
			/// Index 8 gives 8 * 10 + 11 = 91. The marker and icon continue at 8, even though the
			/// index skips 7.
			/// </summary>
			private const int AppearsAfterKeyBuildingId = 8;

			protected override string GetCharacterRootWidgetName () => "Level91-Collectible";

			public override string GetDialogMarkerName () => "ChicagoCollectible8";

			public override string GetIconTexturePath () => "Game/Levels/Chicago/Data/StoryAni/SO8";

			protected override string GetInitialString () => "[15425]Chicago: Artist asks for Canvases at level 91";

			protected override string GetGoalString () => "[15426]Chicago: Collect all Canvases";
		}

		private class ChicagoAprons (Map owner) : AfterBuildingCollectible (owner, AppearsAfterKeyBuildingId, null, null, default, 10, default, default)
		{
			/// <summary>
			/// Index 9 gives 9 * 10 + 11 = 101, matching Level101-Collectible and the SO9 icon.
			/// </summary>
			private const int AppearsAfterKeyBuildingId = 9;

			protected override string GetCharacterRootWidgetName () => "Level101-Collectible";

			public override string GetDialogMarkerName () => "ChicagoCollectible9";

			public override string GetIconTexturePath () => "Game/Levels/Chicago/Data/StoryAni/SO9";

			protected override string GetInitialString () => "[15427]Chicago: Restaurant Worker asks for Aprons at level 101";

			protected override string GetGoalString () => "[15428]Chicago: Collect all Aprons";
		}

		private class ChicagoTies (Map owner) : AfterBuildingCollectible (owner, AppearsAfterKeyBuildingId, null, null, default, 10, default, default)
		{
			/// <summary>
			/// Index 10 is the highest used and gives 10 * 10 + 11 = 111, matching
			/// Level111-Collectible.
			/// </summary>
			private const int AppearsAfterKeyBuildingId = 10;

			protected override string GetCharacterRootWidgetName () => "Level111-Collectible";

			public override string GetDialogMarkerName () => "ChicagoCollectible10";

			public override string GetIconTexturePath () => "Game/Levels/Chicago/Data/StoryAni/SO10";

			protected override string GetInitialString () => "[15429]Chicago: Blues Musician asks for Ties at level 111";

			protected override string GetGoalString () => "[15430]Chicago: Collect all Ties";
		}
	}
}
