/*
 * The key-building and secondary-level tasks copy their arguments into a fresh coroutine object
 * and return its run enumerator, so all state for one run lives in that object and reaches the map
 * through Owner. The key-building callbacks hide the scene while the building dialog is open and
 * restore it on close, and toggle the skip-animation button. The secondary-level callbacks forward
 * taps to Map methods. The auto-open event opens the pre-level dialog described by its stored
 * fields.
 */
using System.Collections.Generic;
using Lime;

namespace Match.ScreensAndDialogs.Map
{
	public partial class Map
	{
		/// <summary>Buys and builds key building buildingId after its build button was tapped.</summary>
		protected virtual IEnumerator<object> SetupKeyBuilding_BuildButtonClick(Widget button, int buildingId, Widget buildAnimation, Widget cityblockAnimation, Goal goal, List<Widget> descButtons) =>
			new KeyBuildingCoroutine { Owner = this, button = button, buildingId = buildingId, buildAnimation = buildAnimation, cityblockAnimation = cityblockAnimation, goal = goal, descButtons = descButtons }.KeyBuildingCoroutineRun();

		/// <summary>
		/// A new object per call, so concurrent runs never share fields.
		/// </summary>
		IEnumerator<object> SetupSecondaryLevelTask(int id, HashSet<Widget> culledWidgets) =>
			new SecondaryLevelCoroutine { Owner = this, id = id, culledWidgets = culledWidgets }.SecondaryLevelCoroutineRun();

		private sealed partial class KeyBuildingCoroutine
		{
			public Map Owner;
			public Widget button;
			public int buildingId;
			public KeyBuildingDesc building;
			public IBuildingDialog settings;
			public Widget buildAnimation;
			public Widget cityblockAnimation;
			public Goal goal;
			public List<Widget> descButtons;

			// While the building dialog shows, everything but the HUD is left unrendered.
			void Started()
			{
				// Each tuple pairs an element with its render chain builder; clearing the builder
				// stops drawing until Closed puts the saved Item2 back, so Closed must follow
				// Started.
				foreach (var e in elementsToHide)
					e.Item1.RenderChainBuilder = null;
			}

			void Closed()
			{
				foreach (var e in elementsToHide)
					e.Item1.RenderChainBuilder = e.Item2;
				// Owner learns that the dialog has closed through this flag.
				Owner.isBuildingDialogClosed = true;
			}

			void OnShowSkipButtonClicked()
			{
				// Kept in step with the Show and Hide animations, so the flag tracks the button's
				// visibility.
				skipButtownShown = true;
				Owner.skipAnimationGroup.RunAnimation("Show");
			}

			void OnSkipAnimationButtonClicked()
			{
				skipButtownShown = false;
				Owner.animationAccelerator.Accelerate();
				Owner.skipAnimationGroup.RunAnimation("Hide");
			}
		}

		private sealed partial class SecondaryLevelCoroutine
		{
			void OnScientistClicked() => Owner.MapCharacterButtonClicked(id);

			void OnHelpCitizenGoalClicked() => Owner.ZoomAndFlyToFromGoal(widget["ScientistBtn"]);

			bool OnKeyBuildingConstructed(int buildingId) => Owner.CreateBuildingBuiltHandler(widget, level, kb)(buildingId);

			IEnumerator<object> ShowNewCardTask() => Owner.HideScientistTask(widget, () => !Owner.CanShowPopups(), () => widget.RunAnimation("CardShow"));

			void OnPlayCardGoalClicked() => Owner.ScientistClicked(widget);

			void OnCardClicked() => Owner.OpenCardDialog(id, level, widget, goal);
		}

		/// <summary>After a level, opens the pre-level dialog of the level (or secondary-object level) that ShouldShow picked.</summary>
		public partial class AutoOpenPrelevelDialogCityFlowEvent
		{
			readonly LevelTrackerPayload payload;
			AutoOpenPrelevelDialogType autoOpenPrelevelDialogType;
			int nextLevel;
			/// <summary>
			/// Default sub-level of -1, passed to AutoOpenPrelevelTask unless it is set.
			/// </summary>
			int nextSubLevel = -1;
			int secondaryObjectLevelCharacterId;

			public AutoOpenPrelevelDialogCityFlowEvent(Map map, LevelTrackerPayload payload)
			{
				this.payload = payload;
			}

			/// <summary>
			/// Any type other than SecondaryObjectLevel takes the regular path, using nextLevel and
			/// nextSubLevel.
			/// </summary>
			public override IEnumerator<object> PlayEventTask(Map map) =>
				autoOpenPrelevelDialogType == AutoOpenPrelevelDialogType.SecondaryObjectLevel
					? map.AutoOpenSecondaryObjectPrelevelTask(secondaryObjectLevelCharacterId)
					: map.AutoOpenPrelevelTask(nextLevel, nextSubLevel);
		}
	}
}
