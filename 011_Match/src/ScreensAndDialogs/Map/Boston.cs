/*
 * Sets up the Boston city map: after the base setup it shows one upgrade widget for each activated
 * secondary level among ids 2, 4, 7 and 12. When a card with one of those ids is activated later,
 * it waits, flies the camera to the next widget and plays that widget's Show animation. It also
 * sets the start of the arrival spline and creates ten collectible quests. The first quest
 * introduces its character through a polling task guarded by a static flag. The other nine derive
 * from AfterBuildingCollectible and differ only in key-building id, widget name, dialog marker and
 * strings. The upgrade count is recomputed from cityData each time it is needed, so setup and
 * activation pick widgets by the same count.
 */
using System.Collections.Generic;
using System.Linq;
using Lime;
using TravelMatch.Types.Configs;

namespace Match.ScreensAndDialogs.Map
{
	public class Boston : Map
	{
		/// <summary>
		/// Each activated id here unlocks one widget. The list must not be longer than kbUpgrades,
		/// because the count of activated ids is used both as a widget count and as an index.
		/// </summary>
		private int[] secondaryLevelsForKBUpgrades = { 2, 4, 7, 12 };
		/// <summary>
		/// Filled in SetupControlsAsync and indexed by AfterCardActivatedTask, so setup has to run
		/// before any activation task reaches the lookup.
		/// </summary>
		private Widget[] kbUpgrades;

		protected override IEnumerator<object> SetupControlsAsync()
		{
			// The base setup is yielded first, so it finishes before the widgets below are looked
			// up in Root.
			yield return base.SetupControlsAsync();
			// Order matters: the Nth activated upgrade id reveals the Nth widget here, whichever
			// id it was.
			kbUpgrades = new[]
			{
				Root["Green_Wall"],
				Root["Seats"],
				Root["Fans"],
				Root["Game_On"]
			};

			// Example: with eight secondary levels where ids 2 and 7 are Activated and 4 is not,
			// the count is 2, so Green_Wall and Seats play Shown.
			var numberOfActiveUpgrades = CalcNumberOfUpgrades();
			for (var i = 0; i < numberOfActiveUpgrades; i++)
			{
				kbUpgrades[i].RunAnimation("Shown");
			}
		}

		/// <summary>
		/// Counts the ids from secondaryLevelsForKBUpgrades whose secondary level is Activated. Ids
		/// at or past SecondaryLevels.Count are skipped instead of throwing, so 12 counts only when
		/// the list has 13 or more entries. The result ranges from 0 to 4.
		/// </summary>
		private int CalcNumberOfUpgrades()
		{
			var result = 0;
			foreach (var secondaryLevelId in secondaryLevelsForKBUpgrades)
			{
				if (secondaryLevelId < cityData.SecondaryLevels.Count 
					&& cityData.SecondaryLevels[secondaryLevelId].Status == SecondaryLevelStatus.Activated)
				{
					result++;
				}
			}

			return result;
		}

		protected override void SetupArrivalSplinePoints(SplinePoint startPoint, SplinePoint endPoint)
		{
			startPoint.Position = new Vector2(2.5f, 4);
			startPoint.TangentAngle = 0;
			startPoint.TangentWeight = 0;

			endPoint.TangentAngle = 0;
		}

		protected override void CreateCollectibles()
		{
			new BostonTransitMaps(this);
			new BostonGradedStudentPapers(this);
			new BostonFishHooks(this);
			new BostonNumbers(this);
			new BostonSoftSeatCushions(this);
			new BostonDiplomas(this);
			new BostonPairsOfGloves(this);
			new BostonBusTransfers(this);
			new BostonLobsterTraps(this);
			new BostonMarathonCompletionMedals(this);
		}

		protected override void OnCardActivated(int id, int level, bool isFree)
		{
			// The work runs as a task on Root, so the handler returns at once while the waits
			// below span several frames.
			Root.Tasks.Add(AfterCardActivatedTask(id, level));
		}

		IEnumerator<object> AfterCardActivatedTask(int id, int level)
		{
			// Only activations of upgrade ids lead to a camera flight and an animation.
			if (!secondaryLevelsForKBUpgrades.Contains(id))
			{
				yield break;
			}
			
			// Picks the widget for the newest count; for example, a third activated upgrade id
			// gives index 2 (Fans). The activation must already show in cityData, because a count
			// of 0 would give index -1. The widget is fixed before the waits.
			var upgrade = kbUpgrades[CalcNumberOfUpgrades() - 1];
			// Pauses two seconds before the camera is touched.
			yield return 2f;

			// Polls every frame until popups may be shown and no camera flight is in progress.
			while (!CanShowPopups() || IsCameraFlyingToViewTarget)
				yield return null;

			// The target is the widget position converted into the coordinate space of the map's
			// Map widget.
			ZoomAndFlyTo(
				upgrade.CalcPositionInSpaceOf(map["Map"]), -1, false, 
				false, true, false, true);

			// Show starts only once the flight has ended.
			while (IsCameraFlyingToViewTarget)
				yield return null;

			upgrade.RunAnimation("Show");
		}

		/// <summary>
		/// The first quest: it is not gated by a key building and introduces its own character.
		/// </summary>
		class BostonTransitMaps : ExtendedCollectible
		{
			/// <summary>
			/// Static, so it outlives any single Boston instance; once set, later constructions
			/// pass true as the second base argument.
			/// </summary>
			static bool characterIntroduced;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level1-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "BostonCollectible1";
			}

			protected override string GetInitialString()
			{
				return "[11266]Boston: MPTA Driver asks for transit maps at level 1";
			}

			protected override string GetGoalString()
			{
				return "[11267]Boston: Collect all transit maps";
			}

			/// <summary>
			/// The second base argument is true if cityData already holds any level or the
			/// character was introduced earlier in this process.
			/// </summary>
			public BostonTransitMaps(Map owner)
				: base(
					owner,
					owner.cityData.Levels.Count > 0 || characterIntroduced,
					0,
					null,
					null,
					null,
					10,
					false,
					null
				)
			{
				// The introduction task is queued only while the quest has not started.
				if (status == Status.NotStarted)
					m.Root.Tasks.Add(IntroduceTask);
			}

			IEnumerator<object> IntroduceTask()
			{
				// Checks after one second and then once a second until the map is the top dialog
				// and the camera has no target widget.
				do yield return 1f; while (!m.IsTopDialog() || m.Camera.CameraTargetWidget != null);
				// If the map began closing during the wait, this returns without setting the flag
				// or introducing the character.
				if (m.closing)
					yield break;
				// Set before IntroduceCharacter, so a Boston map built later passes true to base.
				characterIntroduced = true;
				IntroduceCharacter();
			}
		}

		/// <summary>
		/// Each gated quest maps key building id k to widget Level(10k+11); here 10*0+11 gives
		/// Level11. Ids 3 and 7 are not used by any quest.
		/// </summary>
		class BostonGradedStudentPapers : AfterBuildingCollectible
		{
			/// <summary>
			/// Hides the inherited member and holds the same value that the constructor passes to
			/// base.
			/// </summary>
			private new const int AppearsAfterKeyBuildingId = 0;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level11-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "BostonCollectible2";
			}

			protected override string GetInitialString()
			{
				return "[11268]Boston: Older woman asks for graded student papers at level 11";
			}

			protected override string GetGoalString()
			{
				return "[11269]Boston: Collect all graded student papers";
			}

			public BostonGradedStudentPapers(Map owner) : base(owner, 0)
			{
			}
		}

		class BostonFishHooks : AfterBuildingCollectible
		{
			private new const int AppearsAfterKeyBuildingId = 1;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level21-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "BostonCollectible3";
			}

			protected override string GetInitialString()
			{
				return "[11270]Boston: Boston Fisherman asks for fish hooks at level 21";
			}

			protected override string GetGoalString()
			{
				return "[11271]Boston: Collect all fish hooks";
			}

			public BostonFishHooks(Map owner) : base(owner, 1)
			{
			}
		}

		/// <summary>
		/// Key building 2, so 10*2+11 gives Level31.
		/// </summary>
		class BostonNumbers : AfterBuildingCollectible
		{
			private new const int AppearsAfterKeyBuildingId = 2;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level31-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "BostonCollectible4";
			}

			protected override string GetInitialString()
			{
				return "[11272]Boston: Boston marathon participant asks for numbers at level 31";
			}

			protected override string GetGoalString()
			{
				return "[11273]Boston: Collect all numbers";
			}

			public BostonNumbers(Map owner) : base(owner, 2)
			{
			}
		}

		/// <summary>
		/// Id 4 follows 2 because 3 is skipped, yet the widget still follows 10*4+11 = 51 and the
		/// marker ordinal continues at 5.
		/// </summary>
		class BostonSoftSeatCushions : AfterBuildingCollectible
		{
			private new const int AppearsAfterKeyBuildingId = 4;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level51-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "BostonCollectible5";
			}

			protected override string GetInitialString()
			{
				return "[11274]Boston: MPTA Driver asks for soft seat cushions at level 51";
			}

			protected override string GetGoalString()
			{
				return "[11275]Boston: Collect all soft seat cushions";
			}

			public BostonSoftSeatCushions(Map owner) : base(owner, 4)
			{
			}
		}

		class BostonDiplomas : AfterBuildingCollectible
		{
			private new const int AppearsAfterKeyBuildingId = 5;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level61-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "BostonCollectible6";
			}

			protected override string GetInitialString()
			{
				return "[11276]Boston: Older woman asks for diplomas at level 61";
			}

			protected override string GetGoalString()
			{
				return "[11277]Boston: Collect all diplomas";
			}

			public BostonDiplomas(Map owner) : base(owner, 5)
			{
			}
		}

		class BostonPairsOfGloves : AfterBuildingCollectible
		{
			private new const int AppearsAfterKeyBuildingId = 6;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level71-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "BostonCollectible7";
			}

			protected override string GetInitialString()
			{
				return "[11278]Boston: Boston Fisherman asks for pairs of gloves at level 71";
			}

			protected override string GetGoalString()
			{
				return "[11279]Boston: Collect all pairs of gloves";
			}

			public BostonPairsOfGloves(Map owner) : base(owner, 6)
			{
			}
		}

		/// <summary>
		/// Id 8 follows 6 because 7 is skipped, giving Level91.
		/// </summary>
		class BostonBusTransfers : AfterBuildingCollectible
		{
			private new const int AppearsAfterKeyBuildingId = 8;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level91-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "BostonCollectible8";
			}

			protected override string GetInitialString()
			{
				return "[11280]Boston: MPTA Driver asks for bus transfers at level 91";
			}

			protected override string GetGoalString()
			{
				return "[11281]Boston: Collect all bus transfers";
			}

			public BostonBusTransfers(Map owner) : base(owner, 8)
			{
			}
		}

		class BostonLobsterTraps : AfterBuildingCollectible
		{
			private new const int AppearsAfterKeyBuildingId = 9;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level101-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "BostonCollectible9";
			}

			protected override string GetInitialString()
			{
				return "[11282]Boston: Boston Fisherman asks for lobster traps at level 101";
			}

			protected override string GetGoalString()
			{
				return "[11283]Boston: Collect all lobster traps";
			}

			public BostonLobsterTraps(Map owner) : base(owner, 9)
			{
			}
		}

		/// <summary>
		/// The highest id passed to base, 10, gives Level111 and the last marker ordinal.
		/// </summary>
		class BostonMarathonCompletionMedals : AfterBuildingCollectible
		{
			private new const int AppearsAfterKeyBuildingId = 10;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level111-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "BostonCollectible10";
			}

			protected override string GetInitialString()
			{
				return "[11284]Boston: Boston marathon participant asks for marathon completion medals at level 111";
			}

			protected override string GetGoalString()
			{
				return "[11285]Boston: Collect all marathon completion medals";
			}

			public BostonMarathonCompletionMedals(Map owner) : base(owner, 10)
			{
			}
		}
	}
}
