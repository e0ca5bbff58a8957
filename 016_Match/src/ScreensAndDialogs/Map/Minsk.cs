/*
 * Sets up the Minsk map as a Map subclass. It holds static SoConfig and KeyBuildingConfig tables
 * and a building-info title, and overrides KBUpgrades with four name and number pairs, which is
 * why System is imported for Tuple. It also sets up the arrival spline and declares ten nested
 * collectibles that CreateCollectibles builds. MinskWristGuards derives from ExtendedCollectible
 * and, when its status is Status.New, queues an iterator on m.tasks that waits on m before calling
 * IntroduceCharacter. The other nine derive from AfterBuildingCollectible and pass only a key
 * building id.
 */
using System;
using System.Collections.Generic;
using Lime;

namespace Match.ScreensAndDialogs.Map
{
	/// <summary>
	/// All per-city tables are static and readable without an instance; KBUpgrades and the two
	/// other overrides are the instance behaviour.
	/// </summary>
	public class Minsk : Map
	{
		/// <summary>
		/// Twelve entries in fixed array order, with Character drawn from four repeated names.
		/// Because readonly fixes only the array reference, elements and their properties stay
		/// writable through this field.
		/// </summary>
		public static readonly SoConfig[] SoConfigs = new SoConfig[] {
			new SoConfig {
				Title = "[15683]Minsk SO1 Title",
				Description = "[15684]Minsk SO1 Desc",
				Character = "MinskForestRanger",
				CardName = "[15685]Minsk SO1 Card",
				CardImage = "5",
			},
			new SoConfig {
				Title = "[15686]Minsk SO2 Title",
				Description = "[15687]Minsk SO2 Desc",
				Character = "MinskGrandmother",
				CardName = "[15688]Minsk SO2 Card",
				CardImage = "18",
			},
			new SoConfig {
				Title = "[15689]Minsk SO3 Title",
				Description = "[15690]Minsk SO3 Desc",
				Character = "MinskBelarusianGirl",
				CardName = "[15691]Minsk SO3 Card",
				CardImage = "26",
			},
			new SoConfig {
				Title = "[15692]Minsk SO4 Title",
				Description = "[15693]Minsk SO4 Desc",
				Character = "MinskGrandmother",
				CardName = "[15694]Minsk SO4 Card",
				CardImage = "36",
			},
			new SoConfig {
				Title = "[15695]Minsk SO5 Title",
				Description = "[15696]Minsk SO5 Desc",
				Character = "MinskForestRanger",
				CardName = "[15697]Minsk SO5 Card",
				CardImage = "46",
			},
			new SoConfig {
				Title = "[15698]Minsk SO6 Title",
				Description = "[15699]Minsk SO6 Desc",
				Character = "MinskBelarusianGirl",
				CardName = "[15700]Minsk SO6 Card",
				CardImage = "58",
			},
			new SoConfig {
				Title = "[15701]Minsk SO7 Title",
				Description = "[15702]Minsk SO7 Desc",
				Character = "MinskGrandmother",
				CardName = "[15703]Minsk SO7 Card",
				CardImage = "64",
			},
			new SoConfig {
				Title = "[15704]Minsk SO8 Title",
				Description = "[15705]Minsk SO8 Desc",
				Character = "MinskBelarusianGirl",
				CardName = "[15706]Minsk SO8 Card",
				CardImage = "75",
			},
			new SoConfig {
				Title = "[15707]Minsk SO9 Title",
				Description = "[15708]Minsk SO9 Desc",
				Character = "MinskGuy",
				CardName = "[15709]Minsk SO9 Card",
				CardImage = "85",
			},
			new SoConfig {
				Title = "[15710]Minsk SO10 Title",
				Description = "[15711]Minsk SO10 Desc",
				Character = "MinskBelarusianGirl",
				CardName = "[15712]Minsk SO10 Card",
				CardImage = "96",
			},
			new SoConfig {
				Title = "[15713]Minsk SO11 Title",
				Description = "[15714]Minsk SO11 Desc",
				Character = "MinskGrandmother",
				CardName = "[15715]Minsk SO11 Card",
				CardImage = "105",
			},
			new SoConfig {
				Title = "[15716]Minsk SO12 Title",
				Description = "[15717]Minsk SO12 Desc",
				Character = "MinskGuy",
				CardName = "[15718]Minsk SO12 Card",
				CardImage = "117",
			},
		};

		/// <summary>
		/// Twelve key-building entries with Image paths KB_01 to KB_12 in array order; the array
		/// reference is fixed, but its contents are not.
		/// </summary>
		public static readonly KeyBuildingConfig[] KbConfigs = new KeyBuildingConfig[] {
			new KeyBuildingConfig {
				// Each HelperMessage repeats the Name text after the prefix, and Description does
				// too, so renaming a building means editing all three strings of that entry.
				Name = "[15647]Minsk: Independence Square",
				Description = "[15648]Minsk: Independence Square Description",
				HelperMessage = "[15649]Minsk: You can't unlock new levels until you've built the Independence Square",
				Image = "Game/Levels/Minsk/Data/KeyBuildings/KB_01",
			},
			new KeyBuildingConfig {
				Name = "[15650]Minsk: Church of Saints Simon and Helena",
				Description = "[15651]Minsk: Church of Saints Simon and Helena Description",
				HelperMessage = "[15652]Minsk: You can't unlock new levels until you've built the Church of Saints Simon and Helena",
				Image = "Game/Levels/Minsk/Data/KeyBuildings/KB_02",
			},
			new KeyBuildingConfig {
				Name = "[15653]Minsk: Minsk-Arena Complex",
				Description = "[15654]Minsk: Minsk-Arena Complex Description",
				HelperMessage = "[15655]Minsk: You can't unlock new levels until you've built the Minsk-Arena Complex",
				Image = "Game/Levels/Minsk/Data/KeyBuildings/KB_03",
			},
			new KeyBuildingConfig {
				Name = "[15656]Minsk: National Opera and Ballet Theatre of Belarus",
				Description = "[15657]Minsk: National Opera and Ballet Theatre of Belarus Description",
				HelperMessage = "[15658]Minsk: You can't unlock new levels until you've built the National Opera and Ballet Theatre of Belarus",
				Image = "Game/Levels/Minsk/Data/KeyBuildings/KB_04",
			},
			new KeyBuildingConfig {
				Name = "[15659]Minsk: Minsk City Hall",
				Description = "[15660]Minsk: Minsk City Hall Description",
				HelperMessage = "[15661]Minsk: You can't unlock new levels until you've built the Minsk City Hall",
				Image = "Game/Levels/Minsk/Data/KeyBuildings/KB_05",
			},
			new KeyBuildingConfig {
				Name = "[15662]Minsk: The National Art Museum of the Republic of Belarus",
				Description = "[15663]Minsk: The National Art Museum of the Republic of Belarus Description",
				HelperMessage = "[15664]Minsk: You can't unlock new levels until you've built the The National Art Museum of the Republic of Belarus",
				Image = "Game/Levels/Minsk/Data/KeyBuildings/KB_06",
			},
			new KeyBuildingConfig {
				Name = "[15665]Minsk: Circus",
				Description = "[15666]Minsk: Circus Description",
				HelperMessage = "[15667]Minsk: You can't unlock new levels until you've built the Circus",
				Image = "Game/Levels/Minsk/Data/KeyBuildings/KB_07",
			},
			new KeyBuildingConfig {
				Name = "[15668]Minsk: Loshitskiy Park",
				Description = "[15669]Minsk: Loshitskiy Park Description",
				HelperMessage = "[15670]Minsk: You can't unlock new levels until you've built the Loshitskiy Park",
				Image = "Game/Levels/Minsk/Data/KeyBuildings/KB_08",
			},
			new KeyBuildingConfig {
				Name = "[15671]Minsk: Minsk Gates",
				Description = "[15672]Minsk: Minsk Gates Description",
				HelperMessage = "[15673]Minsk: You can't unlock new levels until you've built the Minsk Gates",
				Image = "Game/Levels/Minsk/Data/KeyBuildings/KB_09",
			},
			new KeyBuildingConfig {
				Name = "[15674]Minsk: Dolphinarium Nemo",
				Description = "[15675]Minsk: Dolphinarium Nemo Description",
				HelperMessage = "[15676]Minsk: You can't unlock new levels until you've built the Dolphinarium Nemo",
				Image = "Game/Levels/Minsk/Data/KeyBuildings/KB_10",
			},
			new KeyBuildingConfig {
				Name = "[15677]Minsk: National Library of Belarus",
				Description = "[15678]Minsk: National Library of Belarus Description",
				HelperMessage = "[15679]Minsk: You can't unlock new levels until you've built the National Library of Belarus",
				Image = "Game/Levels/Minsk/Data/KeyBuildings/KB_11",
			},
			new KeyBuildingConfig {
				Name = "[15680]Minsk: Aerospace Museum",
				Description = "[15681]Minsk: Aerospace Museum Description",
				HelperMessage = "[15682]Minsk: You can't unlock new levels until you've built the Aerospace Museum",
				Image = "Game/Levels/Minsk/Data/KeyBuildings/KB_12",
			},
		};

		/// <summary>
		/// A compile-time constant, so assemblies that read it carry the value inlined and keep the
		/// old text until they are recompiled.
		/// </summary>
		public const string BuildingInfoTitle = "[15626]Minsk Building Info Title";

		/// <summary>
		/// Chicago does not override this property, so only Minsk replaces whatever the base class
		/// defines.
		/// </summary>
		protected override Tuple<string, int>[] KBUpgrades {
			// The getter builds a new array on every read, so a caller that swaps out an element
			// cannot affect the next read, and each access allocates.
			get {
				// There are four pairs: the names run Upgrade_1 to Upgrade_4 and the ints rise 2,
				// 5, 7, 9 in the same order. Tuple items are read-only once created.
				return new Tuple<string, int>[] {
					Tuple.Create("Upgrade_1", 2),
					Tuple.Create("Upgrade_2", 5),
					Tuple.Create("Upgrade_3", 7),
					Tuple.Create("Upgrade_4", 9),
				};
			}
		}

		/// <summary>
		/// The only Minsk collectible not tied to a key building id; it adds a deferred character
		/// introduction on top of ExtendedCollectible.
		/// </summary>
		private class MinskWristGuards : ExtendedCollectible
		{
			/// <summary>
			/// Separate from the ChicagoJars flag, since each nested class has its own static. It
			/// is private here and only set to true, so after the first introduction in a process
			/// it stays true for later MinskWristGuards objects.
			/// </summary>
			static bool characterIntroduced;

			/// <summary>
			/// The widget name Level1, the marker MinskCollectible1 and the icon SO1 refer to the
			/// same first slot and are kept in step.
			/// </summary>
			protected override string GetCharacterRootWidgetName() { return "Level1-Collectible"; }
			public override string GetDialogMarkerName() { return "MinskCollectible1"; }
			public override string GetIconTexturePath() { return "Game/Levels/Minsk/Data/StoryAni/SO1"; }
			protected override string GetInitialString() { return "[15627]Minsk: Guy asks for Wrist guards at level 1"; }
			protected override string GetGoalString() { return "[15628]Minsk: Collect all Wrist guards"; }

			/// <summary>
			/// The base receives true when cityData lists any level or when the introduction
			/// already ran in this process. With Levels.Count == 0 and the flag unset it receives
			/// false. The status test runs only after the base constructor has set status.
			/// </summary>
			public MinskWristGuards(Map owner) : base(owner, owner.cityData.Levels.Count > 0 || characterIntroduced) {
				if (status == Status.New) {
					// The iterator is only created here; its body starts running only when
					// something advances it, never during this constructor.
					m.tasks.Add(IntroduceTask());
				}
			}

			/// <summary>
			/// Waits until m.IsTopDialog() is true and m.camera is null; then, unless m.closing is
			/// set, it marks the flag and calls IntroduceCharacter.
			/// </summary>
			IEnumerator<object> IntroduceTask() {
				// The body yields 1.0f at least once before the condition is tested, and yields
				// again on every pass where either part of the condition still holds.
				do {
					yield return 1.0f;
				} while (!m.IsTopDialog() || m.camera != null);
				// When closing is set the flag is left false and no introduction happens, so a
				// later construction with no levels passes false to the base once more.
				if (!m.closing) {
					// The flag is set ahead of the call, so it is already true even if
					// IntroduceCharacter does not return normally.
					characterIntroduced = true;
					IntroduceCharacter();
				}
			}
		}

		/// <summary>
		/// Like every other AfterBuildingCollectible subclass in this file, it passes only its key
		/// building id to the base; the rest is five string overrides.
		/// </summary>
		private class MinskCameras : AfterBuildingCollectible
		{
			/// <summary>
			/// The ids in this file are 0, 1, 2, 4, 5, 6, 8, 9 and 10, the same set as in Chicago,
			/// so 3, 7 and 11 go unused and Level41 and Level81 have no widget here.
			/// </summary>
			const int AppearsAfterKeyBuildingId = 0;

			/// <summary>
			/// The widget level follows 10 × (id + 1) + 1: id 0 gives Level11, matching the level
			/// 11 in the initial string.
			/// </summary>
			protected override string GetCharacterRootWidgetName() { return "Level11-Collectible"; }
			public override string GetDialogMarkerName() { return "MinskCollectible2"; }
			public override string GetIconTexturePath() { return "Game/Levels/Minsk/Data/StoryAni/SO2"; }
			protected override string GetInitialString() { return "[15629]Minsk: Videobloger asks for Cameras at level 11"; }
			protected override string GetGoalString() { return "[15630]Minsk: Collect all Cameras"; }

			public MinskCameras(Map owner) : base(owner, AppearsAfterKeyBuildingId) { }
		}

		/// <summary>
		/// Id 1 gives 10 × 2 + 1 = 21, matching Level21-Collectible.
		/// </summary>
		private class MinskCaps : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 1;

			protected override string GetCharacterRootWidgetName() { return "Level21-Collectible"; }
			public override string GetDialogMarkerName() { return "MinskCollectible3"; }
			public override string GetIconTexturePath() { return "Game/Levels/Minsk/Data/StoryAni/SO3"; }
			protected override string GetInitialString() { return "[15631]Minsk: Forest Ranger asks for Caps at level 21"; }
			protected override string GetGoalString() { return "[15632]Minsk: Collect all Caps"; }

			public MinskCaps(Map owner) : base(owner, AppearsAfterKeyBuildingId) { }
		}

		/// <summary>
		/// Id 2 gives Level31, and marker and icon use 4.
		/// </summary>
		private class MinskBackpacks : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 2;

			protected override string GetCharacterRootWidgetName() { return "Level31-Collectible"; }
			public override string GetDialogMarkerName() { return "MinskCollectible4"; }
			public override string GetIconTexturePath() { return "Game/Levels/Minsk/Data/StoryAni/SO4"; }
			protected override string GetInitialString() { return "[15633]Minsk: Videobloger asks for Backpacks at level 31"; }
			protected override string GetGoalString() { return "[15634]Minsk: Collect all Backpacks"; }

			public MinskBackpacks(Map owner) : base(owner, AppearsAfterKeyBuildingId) { }
		}

		/// <summary>
		/// The id skips from 2 to 4: 10 × 5 + 1 = 51 gives Level51, while marker and icon stay
		/// consecutive at 5.
		/// </summary>
		private class MinskElbowPads : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 4;

			protected override string GetCharacterRootWidgetName() { return "Level51-Collectible"; }
			public override string GetDialogMarkerName() { return "MinskCollectible5"; }
			public override string GetIconTexturePath() { return "Game/Levels/Minsk/Data/StoryAni/SO5"; }
			protected override string GetInitialString() { return "[15635]Minsk: Guy asks for Elbow Pads at level 51"; }
			protected override string GetGoalString() { return "[15636]Minsk: Collect all Elbow Pads"; }

			public MinskElbowPads(Map owner) : base(owner, AppearsAfterKeyBuildingId) { }
		}

		/// <summary>
		/// Id 5 gives Level61 with marker and icon 6.
		/// </summary>
		private class MinskHelmets : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 5;

			protected override string GetCharacterRootWidgetName() { return "Level61-Collectible"; }
			public override string GetDialogMarkerName() { return "MinskCollectible6"; }
			public override string GetIconTexturePath() { return "Game/Levels/Minsk/Data/StoryAni/SO6"; }
			protected override string GetInitialString() { return "[15637]Minsk: Guy asks for Helmets at level 61"; }
			protected override string GetGoalString() { return "[15638]Minsk: Collect all Helmets"; }

			public MinskHelmets(Map owner) : base(owner, AppearsAfterKeyBuildingId) { }
		}

		/// <summary>
		/// Id 6 gives Level71 with marker and icon 7.
		/// </summary>
		private class MinskCans : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 6;

			protected override string GetCharacterRootWidgetName() { return "Level71-Collectible"; }
			public override string GetDialogMarkerName() { return "MinskCollectible7"; }
			public override string GetIconTexturePath() { return "Game/Levels/Minsk/Data/StoryAni/SO7"; }
			protected override string GetInitialString() { return "[15639]Minsk: Grandmother asks for Cans at level 71"; }
			protected override string GetGoalString() { return "[15640]Minsk: Collect all Cans"; }

			public MinskCans(Map owner) : base(owner, AppearsAfterKeyBuildingId) { }
		}

		/// <summary>
		/// Id 7 is skipped, so id 8 yields 10 × 9 + 1 = 91 and Level91, with marker and icon 8.
		/// </summary>
		private class MinskKittens : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 8;

			protected override string GetCharacterRootWidgetName() { return "Level91-Collectible"; }
			public override string GetDialogMarkerName() { return "MinskCollectible8"; }
			public override string GetIconTexturePath() { return "Game/Levels/Minsk/Data/StoryAni/SO8"; }
			protected override string GetInitialString() { return "[15641]Minsk: Grandmother asks for Kittens at level 91"; }
			protected override string GetGoalString() { return "[15642]Minsk: Collect all Kittens"; }

			public MinskKittens(Map owner) : base(owner, AppearsAfterKeyBuildingId) { }
		}

		/// <summary>
		/// Id 9 gives Level101 with marker and icon 9.
		/// </summary>
		private class MinskFirCones : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 9;

			protected override string GetCharacterRootWidgetName() { return "Level101-Collectible"; }
			public override string GetDialogMarkerName() { return "MinskCollectible9"; }
			public override string GetIconTexturePath() { return "Game/Levels/Minsk/Data/StoryAni/SO9"; }
			protected override string GetInitialString() { return "[15643]Minsk: Forest Ranger asks for Fir-cones at level 101"; }
			protected override string GetGoalString() { return "[15644]Minsk: Collect all Fir-cones"; }

			public MinskFirCones(Map owner) : base(owner, AppearsAfterKeyBuildingId) { }
		}

		/// <summary>
		/// The highest id used, 10, gives 10 × 11 + 1 = 111 and Level111-Collectible.
		/// </summary>
		private class MinskHeadphones : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 10;

			protected override string GetCharacterRootWidgetName() { return "Level111-Collectible"; }
			public override string GetDialogMarkerName() { return "MinskCollectible10"; }
			public override string GetIconTexturePath() { return "Game/Levels/Minsk/Data/StoryAni/SO10"; }
			protected override string GetInitialString() { return "[15645]Minsk: Videobloger asks for Headphones at level 111"; }
			protected override string GetGoalString() { return "[15646]Minsk: Collect all Headphones"; }

			public MinskHeadphones(Map owner) : base(owner, AppearsAfterKeyBuildingId) { }
		}

		/// <summary>
		/// Only the start point is placed, at (-1.0, 7.0), with zero tangent angle and weight. The
		/// end point keeps its incoming position and weight and has only its angle zeroed.
		/// </summary>
		protected override void SetupArrivalSplinePoints(SplinePoint startPoint, SplinePoint endPoint)
		{
			startPoint.Position = new Vector2(-1.0f, 7.0f);
			startPoint.TangentAngle = 0.0f;
			startPoint.TangentWeight = 0.0f;
			endPoint.TangentAngle = 0.0f;
		}

		/// <summary>
		/// The ten objects are built and then dropped here, so anything that keeps them reachable
		/// must happen in their constructors, as MinskWristGuards does through m.tasks.
		/// </summary>
		protected override void CreateCollectibles()
		{
			// MinskWristGuards comes first; the nine that follow are in rising key building id
			// order, 0 through 10.
			new MinskWristGuards(this);
			new MinskCameras(this);
			new MinskCaps(this);
			new MinskBackpacks(this);
			new MinskElbowPads(this);
			new MinskHelmets(this);
			new MinskCans(this);
			new MinskKittens(this);
			new MinskFirCones(this);
			new MinskHeadphones(this);
		}
	}
}
