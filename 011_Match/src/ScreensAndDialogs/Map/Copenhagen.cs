/*
 * Sets up the Copenhagen city map on top of the shared Map behaviour: it shows upgrades earned
 * through three secondary levels and registers the city's ten collectibles. SetupControlsAsync
 * runs the base setup first, then fills three parallel arrays of widgets and animation names, and
 * puts every upgrade already earned into its shown state. When a card for one of those secondary
 * levels is activated, a task waits until the camera and popups are free, flies the camera to the
 * upgrade and plays its show animation. The first collectible introduces its character; the other
 * nine appear after key buildings.
 */
namespace Match.ScreensAndDialogs.Map
{
	using System.Collections.Generic;
	using System.Linq;
	using Lime;
	using TravelMatch.Types.Configs;

	public class Copenhagen : Map
	{
		/// <summary>
		/// Indices into cityData.SecondaryLevels, which AfterCardActivatedTask also compares
		/// against card ids; each one that is activated counts as one upgrade, so there can be up
		/// to three.
		/// </summary>
		private int[] secondaryLevelsForKBUpgrades = { 2, 5, 8 };
		/// <summary>
		/// Parallel to the two animation-name arrays, so entry i of each array describes the same
		/// upgrade. Entries 1 and 2 are the same widget and differ only by which animation is run
		/// on it.
		/// </summary>
		private Widget[] kbUpgrades;
		/// <summary>
		/// Played when an upgrade is newly earned; for upgrades already earned when the map opens,
		/// the Shown names at the same index are run instead.
		/// </summary>
		private string[] kbUpgradeShowAnims;
		private string[] kbUpgradeShownAnims;
		
		protected override IEnumerator<object> SetupControlsAsync()
		{
			// The base setup must finish first so that Root holds the widgets looked up by name
			// below.
			yield return base.SetupControlsAsync();
			
			kbUpgrades = new [] { Root["Upgrade_1"], Root["Upgrade_2_And_3"], Root["Upgrade_2_And_3"] };
			kbUpgradeShowAnims = new [] { "Show", "Upgrade_1_Show", "Upgrade_2_Show" };
			kbUpgradeShownAnims = new [] { "Shown", "Upgrade_1_Shown", "Upgrade_2_Shown" };
			

			// Earned upgrades are restored from index 0 upward. For example, with two listed
			// levels activated, index 0 runs Shown and index 1 runs Upgrade_1_Shown.
			int amountOfUpgrades = CalcNumberOfUpgrades();
			for (int i = 0; i < amountOfUpgrades; i++)
			{
				kbUpgrades[i].RunAnimation(kbUpgradeShownAnims[i]);
			}
		}

		/// <summary>
		/// Counts the listed secondary levels that exist in cityData and have status Activated,
		/// giving 0 to 3. A listed index past the end of SecondaryLevels is skipped rather than
		/// read; with six secondary levels, only indices 2 and 5 are checked.
		/// </summary>
		private int CalcNumberOfUpgrades()
		{
			int amountOfUpgrades = 0;
			foreach (int secondaryLevel in secondaryLevelsForKBUpgrades)
			{
				if (secondaryLevel < cityData.SecondaryLevels.Count &&
					cityData.SecondaryLevels[secondaryLevel].Status == SecondaryLevelStatus.Activated)
					amountOfUpgrades++;
			}
			return amountOfUpgrades;
		}

		/// <summary>
		/// Only schedules the follow-up on Root's task list, so the camera flight and the animation
		/// happen over later frames. isFree is not passed on.
		/// </summary>
		protected override void OnCardActivated(int id, int level, bool isFree)
		{
			Root.Tasks.Add(AfterCardActivatedTask(id, level));
		}

		private IEnumerator<object> AfterCardActivatedTask(int id, int level)
		{
			// A card id that is not one of the listed secondary levels ends the task without any
			// camera movement.
			if (!secondaryLevelsForKBUpgrades.Contains(id))
				yield break;

			// The entry is chosen by how many listed levels are now activated, not by which id
			// fired. For example, after level 5 is activated with level 2 already active, the
			// count is 2, so entry 1 (the shared widget with Upgrade_1_Show) is used.
			int upgradeId = CalcNumberOfUpgrades() - 1;
			var upgrade = kbUpgrades[CalcNumberOfUpgrades() - 1];
			// Waits two seconds, then polls every frame until popups may show and no camera flight
			// is running, so that this flight does not start over another one.
			yield return 2.0f;

			while (!CanShowPopups() || IsCameraFlyingToViewTarget)
			{
				yield return null;
			}
			
			// The target is the upgrade's position converted into the coordinate space of the map
			// widget. The show animation below starts only after this flight has ended.
			ZoomAndFlyTo(upgrade.CalcPositionInSpaceOf(map["Map"]), -1f, false, false, true);

			while (IsCameraFlyingToViewTarget)
			{
				yield return null;
			}
			
			upgrade.RunAnimation(kbUpgradeShowAnims[upgradeId]);
		}

		/// <summary>
		/// Places the start point at fixed coordinates with zero tangent angle and weight. The end
		/// point keeps its position and only has its tangent angle set.
		/// </summary>
		protected override void SetupArrivalSplinePoints(SplinePoint startPoint, SplinePoint endPoint)
		{
			startPoint.Position = new Vector2(-1.0f, -0.2f);
			startPoint.TangentAngle = 0;
			startPoint.TangentWeight = 0;
			endPoint.TangentAngle = 0;
		}

		/// <summary>
		/// The constructed objects are not stored here, so any effect comes from what each
		/// constructor does with the owner map.
		/// </summary>
		protected override void CreateCollectibles()
		{
			new CopenhagenBooks(this);
			new CopenhagenBags(this);
			new CopenhagenStick(this);
			new CopenhagenOilclothHats(this);
			new CopenhagenRaincoats(this);
			new CopenhagenRollingPins(this);
			new CopenhagenBrush(this);
			new CopenhagenPortraits(this);
			new CopenhagenInvitations(this);
			new CopenhagenMuseumPasses(this);
		}

		private class CopenhagenBooks : Map.ExtendedCollectible
		{
			/// <summary>
			/// Static, so once the intro has run, the flag stays set for every later instance of
			/// this class in the same process. It is combined with "the city has level data" to
			/// form the flag passed to the base constructor.
			/// </summary>
			private static bool characterIntroduced;
			
			protected override string GetCharacterRootWidgetName()
			{
				return "Level1-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "CopenhagenCollectible1";
			}

			protected override string GetInitialString()
			{
				return "[12417]Copenhagen: Curator asks for books at level 1";
			}

			protected override string GetGoalString()
			{
				return "[12418]Copenhagen: Collect all books";
			}

			public CopenhagenBooks(Map owner):
				base(owner, owner.cityData.Levels.Count > 0 || characterIntroduced, 0, null, null, null, 10, false)
			{
				// The introduction is scheduled only for a collectible still in Future status.
				if (status == Status.Future)
					m.Root.Tasks.Add(IntroduceTask);
			}

			private IEnumerator<object> IntroduceTask()
			{
				// This is a do-while loop, so it waits at least one second. It keeps waiting while
				// another dialog is on top or the camera has a target widget.
				do
				{
					yield return 1.0f;
				} while (!m.IsTopDialog() || m.Camera.CameraTargetWidget != null);
			
				// If the map started closing during the wait, the flag stays false, so the intro
				// can run on a later visit.
				if(!m.closing)
				{
					characterIntroduced = true;
					IntroduceCharacter();
				}
			}
		}

		/// <summary>
		/// The remaining classes share this shape. They use key building ids 0, 1, 2, 4, 5, 6, 8, 9
		/// and 10, and the widget number is 10×(id+1)+1; for example, id 4 gives
		/// Level51-Collectible.
		/// </summary>
		private class CopenhagenBags : Map.AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 0;
			
			protected override string GetCharacterRootWidgetName()
			{
				return "Level11-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "CopenhagenCollectible2";
			}

			protected override string GetInitialString()
			{
				return "[12419]Copenhagen: Baker asks for bags at level 11";
			}

			protected override string GetGoalString()
			{
				return "[12420]Copenhagen: Collect all bags";
			}

			public CopenhagenBags(Map owner):
				base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}
		
		private class CopenhagenStick : Map.AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 1;
			
			protected override string GetCharacterRootWidgetName()
			{
				return "Level21-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "CopenhagenCollectible3";
			}

			protected override string GetInitialString()
			{
				return "[12421]Copenhagen: Chimney sweep and shepherdess asks for Stick at level 21";
			}

			protected override string GetGoalString()
			{
				return "[12422]Copenhagen: Collect all Stick";
			}

			public CopenhagenStick(Map owner):
				base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}
		
		private class CopenhagenOilclothHats : Map.AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 2;
			
			protected override string GetCharacterRootWidgetName()
			{
				return "Level31-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "CopenhagenCollectible4";
			}

			protected override string GetInitialString()
			{
				return "[12423]Copenhagen: Fisherman asks for oilcloth hats at level 31";
			}

			protected override string GetGoalString()
			{
				return "[12424]Copenhagen: Collect all oilcloth hats";
			}

			public CopenhagenOilclothHats(Map owner):
				base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}
		
		private class CopenhagenRaincoats : Map.AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 4;
			
			protected override string GetCharacterRootWidgetName()
			{
				return "Level51-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "CopenhagenCollectible5";
			}

			protected override string GetInitialString()
			{
				return "[12425]Copenhagen: Fisherman asks for raincoats at level 51";
			}

			protected override string GetGoalString()
			{
				return "[12426]Copenhagen: Collect all raincoats";
			}

			public CopenhagenRaincoats(Map owner):
				base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}
		
		private class CopenhagenRollingPins : Map.AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 5;
			
			protected override string GetCharacterRootWidgetName()
			{
				return "Level61-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "CopenhagenCollectible6";
			}

			protected override string GetInitialString()
			{
				return "[12427]Copenhagen: Baker asks for rolling pins at level 61";
			}

			protected override string GetGoalString()
			{
				return "[12428]Copenhagen: Collect all rolling pins";
			}

			public CopenhagenRollingPins(Map owner):
				base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}
		
		private class CopenhagenBrush : Map.AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 6;
			
			protected override string GetCharacterRootWidgetName()
			{
				return "Level71-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "CopenhagenCollectible7";
			}

			protected override string GetInitialString()
			{
				return "[12429]Copenhagen: Chimney sweep and shepherdess asks for Brush at level 71";
			}

			protected override string GetGoalString()
			{
				return "[12430]Copenhagen: Collect all Brush";
			}

			public CopenhagenBrush(Map owner):
				base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}
		
		private class CopenhagenPortraits : Map.AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 8;
			
			protected override string GetCharacterRootWidgetName()
			{
				return "Level91-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "CopenhagenCollectible8";
			}

			protected override string GetInitialString()
			{
				return "[12431]Copenhagen: Curator asks for Portraits at level 91";
			}

			protected override string GetGoalString()
			{
				return "[12432]Copenhagen: Collect all Portraits";
			}

			public CopenhagenPortraits(Map owner):
				base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}
		
		private class CopenhagenInvitations : Map.AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 9;
			
			protected override string GetCharacterRootWidgetName()
			{
				return "Level101-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "CopenhagenCollectible9";
			}

			protected override string GetInitialString()
			{
				return "[12433]Copenhagen: Baker asks for invitations at level 101";
			}

			protected override string GetGoalString()
			{
				return "[12434]Copenhagen: Collect all invitations";
			}

			public CopenhagenInvitations(Map owner):
				base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}
		
		private class CopenhagenMuseumPasses : Map.AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 10;
			
			protected override string GetCharacterRootWidgetName()
			{
				return "Level111-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "CopenhagenCollectible10";
			}

			protected override string GetInitialString()
			{
				return "[12435]Copenhagen: Curator asks for museum passes at level 111";
			}

			protected override string GetGoalString()
			{
				return "[12436]Copenhagen: Collect all museum passes";
			}

			public CopenhagenMuseumPasses(Map owner):
				base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}
	}
}
