/*
 * Sets up Alexandria's map: where the arrival spline starts and which ten collectible quests exist
 * on it. CreateCollectibles constructs one nested collectible per quest. Each subclass supplies
 * asset names, a dialog marker and two text keys, and hands the owning map to its base class.
 * AlexandriaFezzes derives from ExtendedCollectible, runs its own introduction task and keeps a
 * static flag that all its instances share. The other nine derive from AfterBuildingCollectible
 * and differ, apart from names and text, only in the key-building id they pass up.
 */
using System.Collections.Generic;
using Lime;

namespace Match.ScreensAndDialogs.Map
{
	public partial class Alexandria : Map
	{
		/// <summary>
		/// Only the start point gets a new position, (-4, -1.2), and both its tangent angle and
		/// tangent weight are zeroed. The end point keeps the position it was passed and only has
		/// its tangent angle reset to 0.
		/// </summary>
		protected override void SetupArrivalSplinePoints(SplinePoint startPoint, SplinePoint endPoint)
		{
			startPoint.Position = new Vector2(-4, -1.2f);
			startPoint.TangentAngle = 0;
			startPoint.TangentWeight = 0;

			endPoint.TangentAngle = 0;
		}

		protected override void CreateCollectibles()
		{
			// Ten quests are created in level order, with widget names running from Level1 to
			// Level111. The objects are not stored here and receive only this map as owner, so
			// deleting a line means that quest is never constructed.
			new AlexandriaFezzes(this);
			new AlexandriaScrolls(this);
			new AlexandriaBunchesOfEars(this);
			new AlexandriaShawls(this);
			new AlexandriaEgyptianMaus(this);
			new AlexandriaBlackClothes(this);
			new AlexandriaPiecesOfChalk(this);
			new AlexandriaBottlesOfPerfume(this);
			new AlexandriaRods(this);
			new AlexandriaModelsOfSphinx(this);
		}

		private class AlexandriaFezzes : ExtendedCollectible
		{
			/// <summary>
			/// The flag is static, so one value is shared by every AlexandriaFezzes instance for
			/// the life of the process. Once IntroduceTask sets it, every later construction passes
			/// true to the base, even while the city has no levels. Nothing shown here resets it to
			/// false.
			/// </summary>
			private static bool characterIntroduced;

			protected override string GetCharacterRootWidgetName() => "Level1-Collectible";

			public override string GetDialogMarkerName() => "AlexandriaCollectible1";

			public override string GetIconTexturePath() => "Game/Levels/Alexandria/Data/StoryAni/SO1";

			/// <summary>
			/// Each quest uses two consecutive bracketed numbers, initial text then goal text.
			/// Across the ten classes, in creation order, these run from 18757 to 18776.
			/// </summary>
			protected override string GetInitialString() => "[18757]Alexandria: Writer asks for Fezzes at level 1";

			protected override string GetGoalString() => "[18758]Alexandria: Collect all Fezzes";

			/// <summary>
			/// The base receives true when the city already has at least one level or the static
			/// flag is set. Example: Levels.Count 0 with the flag false gives false, while
			/// Levels.Count 3 gives true either way.
			/// </summary>
			public AlexandriaFezzes(Map owner)
				: base(owner, owner.cityData.Levels.Count > 0 ||
					characterIntroduced, 0, null, null, null, 10)
			{
				// status is read after the base constructor has run, so the introduction task is
				// queued only when that base left the quest Ready.
				if (this.status == CollectibleStatus.Ready) {
					this.Root.Tasks.Add(IntroduceTask);
				}
			}

			/// <summary>
			/// The loop is a do-while, so the task always yields 1f at least once before it checks
			/// anything. If the closing check fails, the flag stays false, and a later construction
			/// still computes its base argument from the level count alone.
			/// </summary>
			IEnumerator<object> IntroduceTask()
			{
				// Wait while topmost dialog appears in a queue, and while level star-move animation is running.
				do {
					yield return 1f;
				} while (!m.IsTopDialog() || m.Camera.CameraTargetWidget != null);

				// Already switched to the other dialog, no more need for introduction.
				if (!m.closing) {
					// The flag is set before IntroduceCharacter runs, so it stays true even if
					// that call throws.
					characterIntroduced = true;
					IntroduceCharacter();
				}
			}
		}

		/// <summary>
		/// Beyond the overridden names and texts, the only value each AfterBuildingCollectible
		/// quest passes on is this id. Here it is 0.
		/// </summary>
		private class AlexandriaScrolls : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 0;

			protected override string GetCharacterRootWidgetName() => "Level11-Collectible";

			public override string GetDialogMarkerName() => "AlexandriaCollectible2";

			public override string GetIconTexturePath() => "Game/Levels/Alexandria/Data/StoryAni/SO2";

			protected override string GetInitialString() => "[18759]Alexandria: Mathematician asks for Scrolls at level 11";

			protected override string GetGoalString() => "[18760]Alexandria: Collect all Scrolls";

			public AlexandriaScrolls(Map owner)
				: base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		private class AlexandriaBunchesOfEars : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 1;

			protected override string GetCharacterRootWidgetName() => "Level21-Collectible";

			public override string GetDialogMarkerName() => "AlexandriaCollectible3";

			public override string GetIconTexturePath() => "Game/Levels/Alexandria/Data/StoryAni/SO3";

			protected override string GetInitialString() => "[18761]Alexandria: Farm owner asks for Bunches of ears at level 21";

			protected override string GetGoalString() => "[18762]Alexandria: Collect all Bunches of ears";

			public AlexandriaBunchesOfEars(Map owner)
				: base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		private class AlexandriaShawls : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 2;

			protected override string GetCharacterRootWidgetName() => "Level31-Collectible";

			public override string GetDialogMarkerName() => "AlexandriaCollectible4";

			public override string GetIconTexturePath() => "Game/Levels/Alexandria/Data/StoryAni/SO4";

			protected override string GetInitialString() => "[18763]Alexandria: Pop singer asks for Shawls at level 31";

			protected override string GetGoalString() => "[18764]Alexandria: Collect all Shawls";

			public AlexandriaShawls(Map owner)
				: base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		private class AlexandriaEgyptianMaus : AfterBuildingCollectible
		{
			/// <summary>
			/// The ids jump here from 2 to 4, and two quests later from 6 to 8, so no quest uses 3
			/// or 7. All nine values (0, 1, 2, 4, 5, 6, 8, 9, 10) lie within 0 to 11, which is the
			/// index range of the twelve-entry KbConfigs in AlexandriaConfig.cs.
			/// </summary>
			private const int AppearsAfterKeyBuildingId = 4;

			protected override string GetCharacterRootWidgetName() => "Level51-Collectible";

			public override string GetDialogMarkerName() => "AlexandriaCollectible5";

			public override string GetIconTexturePath() => "Game/Levels/Alexandria/Data/StoryAni/SO5";

			protected override string GetInitialString() => "[18765]Alexandria: Farm owner asks for Egyptian Maus at level 51";

			protected override string GetGoalString() => "[18766]Alexandria: Collect all Egyptian Maus";

			public AlexandriaEgyptianMaus(Map owner)
				: base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		private class AlexandriaBlackClothes : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 5;

			protected override string GetCharacterRootWidgetName() => "Level61-Collectible";

			public override string GetDialogMarkerName() => "AlexandriaCollectible6";

			public override string GetIconTexturePath() => "Game/Levels/Alexandria/Data/StoryAni/SO6";

			protected override string GetInitialString() => "[18767]Alexandria: Guide in historical costume asks for Black clothes at level 61";

			protected override string GetGoalString() => "[18768]Alexandria: Collect all Black clothes";

			public AlexandriaBlackClothes(Map owner)
				: base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		private class AlexandriaPiecesOfChalk : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 6;

			protected override string GetCharacterRootWidgetName() => "Level71-Collectible";

			public override string GetDialogMarkerName() => "AlexandriaCollectible7";

			public override string GetIconTexturePath() => "Game/Levels/Alexandria/Data/StoryAni/SO7";

			protected override string GetInitialString() => "[18769]Alexandria: Mathematician asks for Pieces of chalk at level 71";

			protected override string GetGoalString() => "[18770]Alexandria: Collect all Pieces of chalk";

			public AlexandriaPiecesOfChalk(Map owner)
				: base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		private class AlexandriaBottlesOfPerfume : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 8;

			protected override string GetCharacterRootWidgetName() => "Level91-Collectible";

			public override string GetDialogMarkerName() => "AlexandriaCollectible8";

			public override string GetIconTexturePath() => "Game/Levels/Alexandria/Data/StoryAni/SO8";

			protected override string GetInitialString() => "[18771]Alexandria: Pop singer asks for Bottles of perfume at level 91";

			protected override string GetGoalString() => "[18772]Alexandria: Collect all Bottles of perfume";

			public AlexandriaBottlesOfPerfume(Map owner)
				: base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		private class AlexandriaRods : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 9;

			protected override string GetCharacterRootWidgetName() => "Level101-Collectible";

			public override string GetDialogMarkerName() => "AlexandriaCollectible9";

			public override string GetIconTexturePath() => "Game/Levels/Alexandria/Data/StoryAni/SO9";

			protected override string GetInitialString() => "[18773]Alexandria: Guide in historical costume asks for Rods at level 101";

			protected override string GetGoalString() => "[18774]Alexandria: Collect all Rods";

			public AlexandriaRods(Map owner)
				: base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		private class AlexandriaModelsOfSphinx : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 10;

			protected override string GetCharacterRootWidgetName() => "Level111-Collectible";

			public override string GetDialogMarkerName() => "AlexandriaCollectible10";

			public override string GetIconTexturePath() => "Game/Levels/Alexandria/Data/StoryAni/SO10";

			protected override string GetInitialString() => "[18775]Alexandria: Writer asks for Models of sphinx at level 111";

			protected override string GetGoalString() => "[18776]Alexandria: Collect all Models of sphinx";

			public AlexandriaModelsOfSphinx(Map owner)
				: base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}
	}
}
