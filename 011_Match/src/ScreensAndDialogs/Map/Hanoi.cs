/*
 * Configures the Hanoi map with a fixed arrival spline start and ten collectibles, created when
 * the base asks for them. The first collectible has no key-building gate. It introduces its
 * character through a task that waits until the map is on top and the camera has no target widget.
 * Each of the other nine appears after one key building. Their key-building ids skip 3 and 7, so
 * no collectible is tied to those buildings. Each character widget name follows the pattern Level
 * plus 10 × (id + 1) + 1.
 */
using System;
using System.Collections.Generic;
using Yuzu;
using Lime;
using Match;
using Match.ScreensAndDialogs;

namespace Match.ScreensAndDialogs.Map
{
	public class Hanoi : Match.ScreensAndDialogs.Map.Map
	{
		protected override void SetupArrivalSplinePoints(SplinePoint startPoint, SplinePoint endPoint)
		{
			// Only the start point is positioned; the end point keeps its position and only its
			// tangent angle is zeroed.
			startPoint.Position = new Vector2(1.5f, 0.3f);
			startPoint.TangentAngle = 0f;
			startPoint.TangentWeight = 0f;
			endPoint.TangentAngle = 0f;
		}

		protected override void CreateCollectibles()
		{
			// Created in dialog-marker order, HanoiCollectible1 to HanoiCollectible10; none is
			// stored here.
			new HanoiBananaBunches(this);
			new HanoiLadles(this);
			new HanoiJumpRopes(this);
			new HanoiCraneFeathers(this);
			new HanoiPineapples(this);
			new HanoiBunches(this);
			new HanoiBigEggs(this);
			new HanoiRibbonBobbyPins(this);
			new HanoiPeaches(this);
			new HanoiChewingGums(this);
		}

		#region Hanoi Collectibles

		class HanoiBananaBunches : ExtendedCollectible
		{
			/// <summary>
			/// Static, so one flag is shared by all instances and survives closing and reopening
			/// the map in the same process.
			/// </summary>
			static bool characterIntroduced;

			protected override string GetCharacterRootWidgetName() => "Level1-Collectible";

			public override string GetDialogMarkerName() => "HanoiCollectible1";

			protected override string GetInitialString() => "[9035]Hanoi: Old lady seller asks for banana bunches at level 1";

			protected override string GetGoalString() => "[9036]Hanoi: Collect all banana bunches";

			/// <summary>
			/// True when the city has any level data or the character was introduced before; e.g.
			/// zero levels and an unset flag pass false.
			/// </summary>
			public HanoiBananaBunches(Map owner) : base(owner, owner.cityData.Levels.Count > 0 || characterIntroduced)
			{
				if (status == Status.CanIntroduce)
					m.Root.Tasks.Add(IntroduceTask());
			}

			IEnumerator<object> IntroduceTask()
			{
				// Re-checks after each 1.0f yield and stops waiting only when the map is the top
				// dialog and the camera has no target widget.
				do
					yield return 1.0f;
				while (!m.IsTopDialog() || m.Camera.CameraTargetWidget != null);
				// If the map is closing, neither the flag nor the introduction is touched, so it
				// can happen on a later visit.
				if (!m.closing)
				{
					characterIntroduced = true;
					IntroduceCharacter();
				}
			}
		}

		class HanoiLadles : AfterBuildingCollectible
		{
			/// <summary>
			/// Level widget number is 10 × (id + 1) + 1, so id 0 gives Level11.
			/// </summary>
			const int AppearsAfterKeyBuildingId = 0;

			protected override string GetCharacterRootWidgetName() => "Level11-Collectible";

			public override string GetDialogMarkerName() => "HanoiCollectible2";

			protected override string GetInitialString() => "[9037]Hanoi: Restaurateur asks for ladles at level 11";

			protected override string GetGoalString() => "[9038]Hanoi: Collect all ladles";

			public HanoiLadles(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		class HanoiJumpRopes : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 1;

			protected override string GetCharacterRootWidgetName() => "Level21-Collectible";

			public override string GetDialogMarkerName() => "HanoiCollectible3";

			protected override string GetInitialString() => "[9039]Hanoi: Girl asks for jump ropes at level 21";

			protected override string GetGoalString() => "[9040]Hanoi: Collect all jump ropes";

			public HanoiJumpRopes(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		class HanoiCraneFeathers : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 2;

			protected override string GetCharacterRootWidgetName() => "Level31-Collectible";

			public override string GetDialogMarkerName() => "HanoiCollectible4";

			protected override string GetInitialString() => "[9041]Hanoi: Fairy asks for crane feathers at level 31";

			protected override string GetGoalString() => "[9042]Hanoi: Collect all crane feathers";

			public HanoiCraneFeathers(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		class HanoiPineapples : AfterBuildingCollectible
		{
			/// <summary>
			/// The id jumps from 2 to 4; id 4 gives Level51, and no collectible uses Level41.
			/// </summary>
			const int AppearsAfterKeyBuildingId = 4;

			protected override string GetCharacterRootWidgetName() => "Level51-Collectible";

			public override string GetDialogMarkerName() => "HanoiCollectible5";

			protected override string GetInitialString() => "[9043]Hanoi: Old lady seller asks for pineapples at level 51";

			protected override string GetGoalString() => "[9044]Hanoi: Collect all pineapples";

			public HanoiPineapples(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		class HanoiBunches : AfterBuildingCollectible
		{
			/// <summary>
			/// Ids 5 and 6 give Level61 and Level71.
			/// </summary>
			const int AppearsAfterKeyBuildingId = 5;

			protected override string GetCharacterRootWidgetName() => "Level61-Collectible";

			public override string GetDialogMarkerName() => "HanoiCollectible6";

			protected override string GetInitialString() => "[9045]Hanoi: Restaurateur asks for bunches at level 61";

			protected override string GetGoalString() => "[9046]Hanoi: Collect all bunches";

			public HanoiBunches(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		class HanoiBigEggs : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 6;

			protected override string GetCharacterRootWidgetName() => "Level71-Collectible";

			public override string GetDialogMarkerName() => "HanoiCollectible7";

			protected override string GetInitialString() => "[9047]Hanoi: Fairy asks for big eggs at level 71";

			protected override string GetGoalString() => "[9048]Hanoi: Collect all big eggs";

			public HanoiBigEggs(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		class HanoiRibbonBobbyPins : AfterBuildingCollectible
		{
			/// <summary>
			/// The id jumps from 6 to 8; id 8 gives Level91, and no collectible uses Level81.
			/// </summary>
			const int AppearsAfterKeyBuildingId = 8;

			protected override string GetCharacterRootWidgetName() => "Level91-Collectible";

			public override string GetDialogMarkerName() => "HanoiCollectible8";

			protected override string GetInitialString() => "[9049]Hanoi: Girl asks for ribbon-bobby pins at level 91";

			protected override string GetGoalString() => "[9050]Hanoi: Collect all ribbon-bobby pins";

			public HanoiRibbonBobbyPins(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		class HanoiPeaches : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 9;

			protected override string GetCharacterRootWidgetName() => "Level101-Collectible";

			public override string GetDialogMarkerName() => "HanoiCollectible9";

			protected override string GetInitialString() => "[9051]Hanoi: Old lady seller asks for peaches at level 101";

			protected override string GetGoalString() => "[9052]Hanoi: Collect all peaches";

			public HanoiPeaches(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		class HanoiChewingGums : AfterBuildingCollectible
		{
			/// <summary>
			/// The highest id here is 10, giving Level111; the dialog markers stay consecutive from
			/// 1 to 10 even though the ids do not.
			/// </summary>
			const int AppearsAfterKeyBuildingId = 10;

			protected override string GetCharacterRootWidgetName() => "Level111-Collectible";

			public override string GetDialogMarkerName() => "HanoiCollectible10";

			protected override string GetInitialString() => "[9053]Hanoi: Girl asks for chewing gums at level 111";

			protected override string GetGoalString() => "[9054]Hanoi: Collect all chewing gums";

			public HanoiChewingGums(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		#endregion
	}
}
