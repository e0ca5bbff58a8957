/*
 * Defines the Chengdu map as static content tables plus a few overrides: twelve key-building
 * configs, twelve story configs, the arrival spline's start point, and ten nested collectible
 * types. CreateCollectibles builds one instance of each nested type and discards it, so each
 * object matters only through what its base constructor does with the owner map. The first type,
 * for hair accessories, is an ExtendedCollectible that queues a polling coroutine to introduce its
 * character. The other nine derive from AfterBuildingCollectible and differ only in strings, asset
 * paths and the key-building id they hand to the base.
 */
using System.Collections.Generic;
using Lime;
using TravelMatch.Types.Configs;

namespace Match.ScreensAndDialogs.Map;

/// <summary>
/// Each nested collectible reads the owner through its base type, so this class is the only one
/// that builds them.
/// </summary>
public class Chengdu : Map {
	/// <summary>
	/// Twelve entries in order, each image path numbered one above its index, so index 0 uses KB_01
	/// and index 11 uses KB_12. The collectibles below use key-building ids 0, 1, 2, 4, 5, 6, 8, 9
	/// and 10, so ids 3, 7 and 11 have no collectible tied to them in this class.
	/// </summary>
	public static readonly KeyBuildingConfig[] KbConfigs = [
		new () {
			// Every text field keeps its bracketed numeric prefix exactly as written. Name,
			// Description and HelperMessage share one prefix sequence that runs three numbers per
			// entry.
			Name = "[16228]Chengdu: Century City Crystal Tower",
			Description = "[16229]Chengdu: Century City Crystal Tower Description",
			HelperMessage = "[16230]Chengdu: You can't unlock new levels until you've built the Century City Crystal Tower",
			Image = "Game/Levels/Chengdu/Data/KeyBuildings/KB_01",
		},
		new () {
			Name = "[16231]Chengdu: The New Century Global Center",
			Description = "[16232]Chengdu: The New Century Global Center Description",
			HelperMessage = "[16233]Chengdu: You can't unlock new levels until you've built the The New Century Global Center",
			Image = "Game/Levels/Chengdu/Data/KeyBuildings/KB_02",
		},
		new () {
			Name = "[16234]Chengdu: West Pearl Tower",
			Description = "[16235]Chengdu: West Pearl Tower Description",
			HelperMessage = "[16236]Chengdu: You can't unlock new levels until you've built the West Pearl Tower",
			Image = "Game/Levels/Chengdu/Data/KeyBuildings/KB_03",
		},
		new () {
			Name = "[16237]Chengdu: Sichuan University",
			Description = "[16238]Chengdu: Sichuan University Description",
			HelperMessage = "[16239]Chengdu: You can't unlock new levels until you've built the Sichuan University",
			Image = "Game/Levels/Chengdu/Data/KeyBuildings/KB_04",
		},
		new () {
			Name = "[16240]Chengdu: Sichuan Science and Technology Museum",
			Description = "[16241]Chengdu: Sichuan Science and Technology Museum Description",
			HelperMessage = "[16242]Chengdu: You can't unlock new levels until you've built the Sichuan Science and Technology Museum",
			Image = "Game/Levels/Chengdu/Data/KeyBuildings/KB_05",
		},
		new () {
			Name = "[16243]Chengdu: Huangcheng Mosque",
			Description = "[16244]Chengdu: Huangcheng Mosque Description",
			HelperMessage = "[16245]Chengdu: You can't unlock new levels until you've built the Huangcheng Mosque",
			Image = "Game/Levels/Chengdu/Data/KeyBuildings/KB_06",
		},
		new () {
			Name = "[16246]Chengdu: Jianchuan Museum",
			Description = "[16247]Chengdu: Jianchuan Museum Description",
			HelperMessage = "[16248]Chengdu: You can't unlock new levels until you've built the Jianchuan Museum",
			Image = "Game/Levels/Chengdu/Data/KeyBuildings/KB_07",
		},
		new () {
			Name = "[16249]Chengdu: Daci Temple",
			Description = "[16250]Chengdu: Daci Temple Description",
			HelperMessage = "[16251]Chengdu: You can't unlock new levels until you've built the Daci Temple",
			Image = "Game/Levels/Chengdu/Data/KeyBuildings/KB_08",
		},
		new () {
			Name = "[16252]Chengdu: Wenshu Yuan Monastery",
			Description = "[16253]Chengdu: Wenshu Yuan Monastery Description",
			HelperMessage = "[16254]Chengdu: You can't unlock new levels until you've built the Wenshu Yuan Monastery",
			Image = "Game/Levels/Chengdu/Data/KeyBuildings/KB_09",
		},
		new () {
			Name = "[16255]Chengdu: Baoguang Temple of Chengdu",
			Description = "[16256]Chengdu: Baoguang Temple of Chengdu Description",
			HelperMessage = "[16257]Chengdu: You can't unlock new levels until you've built the Baoguang Temple of Chengdu",
			Image = "Game/Levels/Chengdu/Data/KeyBuildings/KB_10",
		},
		new () {
			Name = "[16258]Chengdu: Green Ram Temple",
			Description = "[16259]Chengdu: Green Ram Temple Description",
			HelperMessage = "[16260]Chengdu: You can't unlock new levels until you've built the Green Ram Temple",
			Image = "Game/Levels/Chengdu/Data/KeyBuildings/KB_11",
		},
		new () {
			Name = "[16261]Chengdu: Jiutian Tower",
			Description = "[16262]Chengdu: Jiutian Tower Description",
			HelperMessage = "[16263]Chengdu: You can't unlock new levels until you've built the Jiutian Tower",
			Image = "Game/Levels/Chengdu/Data/KeyBuildings/KB_12",
		},
	];
	/// <summary>
	/// Twelve story configs whose prefixes continue the key-building sequence, four numbers per
	/// entry. Only SO1 to SO10 have icon paths among the nested collectibles, so SO11 and SO12 are
	/// not referred to by any type here. Character names repeat across entries; the performer, for
	/// example, appears at SO1, SO4 and SO7.
	/// </summary>
	public static readonly SoConfig[] SoConfigs = [
		new () {
			// GoalText holds a {0} placeholder for a count, filled by standard string formatting.
			// SO8 and SO10 say Grow where the others say Drop, so the wording is not uniform
			// across entries.
			Title = "[16264]Chengdu SO1 Title",
			Description = "[16265]Chengdu SO1 Desc",
			Character = "ChengduPerformer",
			CardName = "[16266]Chengdu SO1 Card",
			CardImage = "4",
			GoalText = "[16267]Chengdu: Drop {0} SO1"
		},
		new () {
			Title = "[16268]Chengdu SO2 Title",
			Description = "[16269]Chengdu SO2 Desc",
			Character = "ChengduTeahouseWaiter",
			CardName = "[16270]Chengdu SO2 Card",
			CardImage = "18",
			GoalText = "[16271]Chengdu: Drop {0} SO2"
		},
		new () {
			Title = "[16272]Chengdu SO3 Title",
			Description = "[16273]Chengdu SO3 Desc",
			Character = "ChengduPandasFan",
			CardName = "[16274]Chengdu SO3 Card",
			CardImage = "25",
			GoalText = "[16275]Chengdu: Drop {0} SO3"
		},
		new () {
			Title = "[16276]Chengdu SO4 Title",
			Description = "[16277]Chengdu SO4 Desc",
			Character = "ChengduPerformer",
			CardName = "[16278]Chengdu SO4 Card",
			CardImage = "33",
			GoalText = "[16279]Chengdu: Drop {0} SO4"
		},
		new () {
			Title = "[16280]Chengdu SO5 Title",
			Description = "[16281]Chengdu SO5 Desc",
			Character = "ChengduFashionDesigner",
			CardName = "[16282]Chengdu SO5 Card",
			CardImage = "44",
			GoalText = "[16283]Chengdu: Drop {0} SO5"
		},
		new () {
			Title = "[16284]Chengdu SO6 Title",
			Description = "[16285]Chengdu SO6 Desc",
			Character = "ChengduFashionDesigner",
			CardName = "[16286]Chengdu SO6 Card",
			CardImage = "55",
			GoalText = "[16287]Chengdu: Drop {0} SO6"
		},
		new () {
			Title = "[16288]Chengdu SO7 Title",
			Description = "[16289]Chengdu SO7 Desc",
			Character = "ChengduPerformer",
			CardName = "[16290]Chengdu SO7 Card",
			CardImage = "69",
			GoalText = "[16291]Chengdu: Drop {0} SO7"
		},
		new () {
			Title = "[16292]Chengdu SO8 Title",
			Description = "[16293]Chengdu SO8 Desc",
			Character = "ChengduPandasFan",
			CardName = "[16294]Chengdu SO8 Card",
			CardImage = "73",
			GoalText = "[16295]Chengdu: Grow {0} SO8"
		},
		new () {
			Title = "[16296]Chengdu SO9 Title",
			Description = "[16297]Chengdu SO9 Desc",
			Character = "ChengduStreetChef",
			CardName = "[16298]Chengdu SO9 Card",
			CardImage = "83",
			GoalText = "[16299]Chengdu: Drop {0} SO9"
		},
		new () {
			Title = "[16300]Chengdu SO10 Title",
			Description = "[16301]Chengdu SO10 Desc",
			Character = "ChengduPandasFan",
			CardName = "[16302]Chengdu SO10 Card",
			CardImage = "95",
			GoalText = "[16303]Chengdu: Grow {0} SO10"
		},
		new () {
			Title = "[16304]Chengdu SO11 Title",
			Description = "[16305]Chengdu SO11 Desc",
			Character = "ChengduTeahouseWaiter",
			CardName = "[16306]Chengdu SO11 Card",
			CardImage = "108",
			GoalText = "[16307]Chengdu: Drop {0} SO11"
		},
		new () {
			Title = "[16308]Chengdu SO12 Title",
			Description = "[16309]Chengdu SO12 Desc",
			Character = "ChengduFashionDesigner",
			CardName = "[16310]Chengdu SO12 Card",
			CardImage = "115",
			GoalText = "[16311]Chengdu: Drop {0} SO12"
		},
	];

	/// <summary>
	/// Only the start point gets a position, (-3, 4.5), while its tangent angle and weight are
	/// zeroed. The end point keeps the position and weight it arrives with, and only its tangent
	/// angle is set to 0.
	/// </summary>
	protected override void SetupArrivalSplinePoints(SplinePoint startPoint, SplinePoint endPoint) {
		startPoint.Position = new Vector2(-3f, 4.5f);
		startPoint.TangentAngle = 0;
		startPoint.TangentWeight = 0;
		endPoint.TangentAngle = 0;
	}

	/// <summary>
	/// The order of construction is the order the collectibles are handed to their base
	/// constructors with this map. None of the new objects are kept in a local or field.
	/// </summary>
	protected override void CreateCollectibles() {
		new ChengduHairAccessories(this);
		new ChengduCaps(this);
		new ChengduFans(this);
		new ChengduBackpacks(this);
		new ChengduSkewers(this);
		new ChengduTeapots(this);
		new ChengduTeacups(this);
		new ChengduPurses(this);
		new ChengduCloaks(this);
		new ChengduPeppers(this);
	}

	/// <summary>
	/// The only collectible here built on ExtendedCollectible, and the only one with no
	/// key-building id. Its constructor passes a third base argument of 0 instead.
	/// </summary>
	class ChengduHairAccessories : ExtendedCollectible {
		/// <summary>
		/// A static flag, so it is shared by every instance and outlives any single map. Once
		/// IntroduceTask sets it, later constructions pass true to the base even when the city has
		/// no levels yet.
		/// </summary>
		static bool characterIntroduced;

		/// <summary>
		/// Each collectible's widget name follows one pattern: Level1 here, then Level11, Level21
		/// and so on. These match the level number quoted in its initial string.
		/// </summary>
		protected override string GetCharacterRootWidgetName() => "Level1-Collectible";

		public override string GetDialogMarkerName() => "ChengduCollectible1";
		
		public override string GetIconTexturePath() => "Game/Levels/Chengdu/Data/StoryAni/SO1";

		protected override string GetInitialString() => "[16208]Chengdu: Fashion Designer asks for Hair accessories at level 1";

		protected override string GetGoalString() => "[16209]Chengdu: Collect all Hair accessories";

		/// <summary>
		/// The second base argument is true if the city already has any level or the character was
		/// introduced before. For a fresh city with Levels.Count 0 and the flag false, it is false.
		/// </summary>
		public ChengduHairAccessories(Map owner) : base(owner, owner.cityData.Levels.Count > 0 || characterIntroduced, 0) {
			// The coroutine is queued only when status comes back from the base as Initial.
			// Otherwise no introduction runs for this instance.
			if (status == Status.Initial) m.Root.Tasks.Add(IntroduceTask);
		}

		/// <summary>
		/// Runs as an iterator on m.Root.Tasks, and each yield hands control back until the task is
		/// next stepped.
		/// </summary>
		IEnumerator<object> IntroduceTask() {
			// A do-while, so it yields 1f at least once before the first check. It exits only when
			// m.IsTopDialog() is true and m.Camera has no CameraTargetWidget; while either fails,
			// it keeps yielding 1f.
			do yield return 1f; while (!m.IsTopDialog() || m.Camera.CameraTargetWidget != null);
			// When m.closing is set the task just ends without touching the flag. A later
			// construction can then queue the introduction again.
			if (!m.closing) {
				characterIntroduced = true;
				IntroduceCharacter();
			}
		}

	}

	/// <summary>
	/// Tied to key-building id 0 and placed at Level11. Across these types the widget level is 10 ×
	/// (id + 1) + 1, so id 0 gives 11 and id 10 gives 111.
	/// </summary>
	class ChengduCaps : AfterBuildingCollectible {
		const int AppearsAfterKeyBuildingId = 0;

		protected override string GetCharacterRootWidgetName() => "Level11-Collectible";

		public override string GetDialogMarkerName() => "ChengduCollectible2";

		public override string GetIconTexturePath() => "Game/Levels/Chengdu/Data/StoryAni/SO2";

		protected override string GetInitialString() => "[16210]Chengdu: Pandas Fan asks for Caps at level 11";

		protected override string GetGoalString() => "[16211]Chengdu: Collect all Caps";

		/// <summary>
		/// Every AfterBuildingCollectible here passes null as the third base argument; only the id
		/// constant differs between types.
		/// </summary>
		public ChengduCaps(Map owner) : base(
			owner, AppearsAfterKeyBuildingId, null
		) { }

	}

	/// <summary>
	/// Id 1 maps to 10 × 2 + 1 = 21, matching Level21-Collectible.
	/// </summary>
	class ChengduFans : AfterBuildingCollectible {
		const int AppearsAfterKeyBuildingId = 1;

		protected override string GetCharacterRootWidgetName() => "Level21-Collectible";

		public override string GetDialogMarkerName() => "ChengduCollectible3";

		public override string GetIconTexturePath() => "Game/Levels/Chengdu/Data/StoryAni/SO3";

		protected override string GetInitialString() => "[16212]Chengdu: Performer asks for Fans at level 21";

		protected override string GetGoalString() => "[16213]Chengdu: Collect all Fans";

		public ChengduFans(Map owner) : base(
			owner, AppearsAfterKeyBuildingId, null
		) { }

	}

	/// <summary>
	/// Id 2 maps to 10 × 3 + 1 = 31, matching Level31-Collectible.
	/// </summary>
	class ChengduBackpacks : AfterBuildingCollectible {
		const int AppearsAfterKeyBuildingId = 2;

		protected override string GetCharacterRootWidgetName() => "Level31-Collectible";

		public override string GetDialogMarkerName() => "ChengduCollectible4";

		public override string GetIconTexturePath() => "Game/Levels/Chengdu/Data/StoryAni/SO4";

		protected override string GetInitialString() => "[16214]Chengdu: Pandas Fan asks for Backpacks at level 31";

		protected override string GetGoalString() => "[16215]Chengdu: Collect all Backpacks";

		public ChengduBackpacks(Map owner) : base(
			owner, AppearsAfterKeyBuildingId, null
		) { }

	}

	/// <summary>
	/// Id jumps from 2 to 4 here, so the level jumps from 31 to 51. No collectible uses id 3, which
	/// would give Level41.
	/// </summary>
	class ChengduSkewers : AfterBuildingCollectible {
		const int AppearsAfterKeyBuildingId = 4;

		protected override string GetCharacterRootWidgetName() => "Level51-Collectible";

		public override string GetDialogMarkerName() => "ChengduCollectible5";

		public override string GetIconTexturePath() => "Game/Levels/Chengdu/Data/StoryAni/SO5";

		protected override string GetInitialString() => "[16216]Chengdu: Street Chef asks for Skewers at level 51";

		protected override string GetGoalString() => "[16217]Chengdu: Collect all Skewers";

		public ChengduSkewers(Map owner) : base(
			owner, AppearsAfterKeyBuildingId, null
		) { }

	}

	/// <summary>
	/// Id 5 maps to 10 × 6 + 1 = 61, matching Level61-Collectible.
	/// </summary>
	class ChengduTeapots : AfterBuildingCollectible {
		const int AppearsAfterKeyBuildingId = 5;

		protected override string GetCharacterRootWidgetName() => "Level61-Collectible";

		public override string GetDialogMarkerName() => "ChengduCollectible6";

		public override string GetIconTexturePath() => "Game/Levels/Chengdu/Data/StoryAni/SO6";

		protected override string GetInitialString() => "[16218]Chengdu: Teahouse Waiter asks for Teapots at level 61";

		protected override string GetGoalString() => "[16219]Chengdu: Collect all Teapots";

		public ChengduTeapots(Map owner) : base(
			owner, AppearsAfterKeyBuildingId, null
		) { }

	}

	/// <summary>
	/// Id 6 maps to 10 × 7 + 1 = 71, matching Level71-Collectible.
	/// </summary>
	class ChengduTeacups : AfterBuildingCollectible {
		const int AppearsAfterKeyBuildingId = 6;

		protected override string GetCharacterRootWidgetName() => "Level71-Collectible";

		public override string GetDialogMarkerName() => "ChengduCollectible7";

		public override string GetIconTexturePath() => "Game/Levels/Chengdu/Data/StoryAni/SO7";

		protected override string GetInitialString() => "[16220]Chengdu: Teahouse Waiter asks for Teacups at level 71";

		protected override string GetGoalString() => "[16221]Chengdu: Collect all Teacups";

		public ChengduTeacups(Map owner) : base(
			owner, AppearsAfterKeyBuildingId, null
		) { }

	}

	/// <summary>
	/// Id jumps from 6 to 8, so the level jumps from 71 to 91. No collectible uses id 7, which
	/// would give Level81.
	/// </summary>
	class ChengduPurses : AfterBuildingCollectible {
		const int AppearsAfterKeyBuildingId = 8;

		protected override string GetCharacterRootWidgetName() => "Level91-Collectible";

		public override string GetDialogMarkerName() => "ChengduCollectible8";

		public override string GetIconTexturePath() => "Game/Levels/Chengdu/Data/StoryAni/SO8";

		protected override string GetInitialString() => "[16222]Chengdu: Fashion Designer asks for Purses at level 91";

		protected override string GetGoalString() => "[16223]Chengdu: Collect all Purses";

		public ChengduPurses(Map owner) : base(
			owner, AppearsAfterKeyBuildingId, null
		) { }

	}

	/// <summary>
	/// Id 9 maps to 10 × 10 + 1 = 101, matching Level101-Collectible.
	/// </summary>
	class ChengduCloaks : AfterBuildingCollectible {
		const int AppearsAfterKeyBuildingId = 9;

		protected override string GetCharacterRootWidgetName() => "Level101-Collectible";

		public override string GetDialogMarkerName() => "ChengduCollectible9";

		public override string GetIconTexturePath() => "Game/Levels/Chengdu/Data/StoryAni/SO9";

		protected override string GetInitialString() => "[16224]Chengdu: Performer asks for Cloaks at level 101";

		protected override string GetGoalString() => "[16225]Chengdu: Collect all Cloaks";

		public ChengduCloaks(Map owner) : base(
			owner, AppearsAfterKeyBuildingId, null
		) { }

	}

	/// <summary>
	/// The last collectible, on id 10, which gives Level111. Key-building id 11, the last config
	/// entry, has no collectible after it.
	/// </summary>
	class ChengduPeppers : AfterBuildingCollectible {
		const int AppearsAfterKeyBuildingId = 10;

		protected override string GetCharacterRootWidgetName() => "Level111-Collectible";

		public override string GetDialogMarkerName() => "ChengduCollectible10";

		public override string GetIconTexturePath() => "Game/Levels/Chengdu/Data/StoryAni/SO10";

		protected override string GetInitialString() => "[16226]Chengdu: Street Chef asks for Peppers at level 111";

		protected override string GetGoalString() => "[16227]Chengdu: Collect all Peppers";

		public ChengduPeppers(Map owner) : base(
			owner, AppearsAfterKeyBuildingId, null
		) { }

	}

}
