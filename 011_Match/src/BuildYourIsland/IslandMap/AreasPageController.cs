/*
 * Drives the side panel while it shows the list of areas. Clicking an unlocked area builds that
 * area's child pages, flies the map to it and slides the panel in parallel, then hands control to
 * a SpotsPageController. A locked area or a coming-soon slot plays a Sam tutorial instead. Any
 * other event goes to the shared handling in PageController. On startup, the first-area tutorial
 * plays once.
 */
using System.Collections.Generic;
using System.Linq;
using Lime;
using Match.BuildYourIsland.IslandMap.Interface;
using Match.Tutorial;
using TravelMatch.Types.Sam;
using CloseMode = Match.TutorialCloseMode;
using Placement = Match.TutorialPlacement;

namespace Match.BuildYourIsland.IslandMap
{
	public class AreasPageController
		: PageController
	{
		public AreasPageController(IslandMapDialog map) : base(map) { }

		public override IEnumerator<object> HandleEvent(object @event, TaskResult<bool> wasHandled)
		{
			wasHandled.Value = true;

			switch (@event)
			{
				case Interface.SidePanel.AreaClicked areaClicked:
				{
					var area = areaClicked.Value.Area;
					if (area.IsUnlocked)
					{
						// Map dragging stays locked for the whole transition, including the
						// handoff at the end of this block.
						using (map.LockDragging())
						{
							var childPages = sidePanel.MakeChildPagesFor(area);
							// The child pages are set to the Spots page instantly, before
							// rebuilding, so the panel opens on spots without a visible page
							// switch.
							childPages.PageSwitchAni.SwitchState(Interface.SidePanel.AreaChildPages.Page.Spots, instant: true);
							yield return childPages.Rebuild();
							// Both branches must finish: the fly-to, or a focus-interrupting event
							// if that comes first, and the panel's switch to the child pages.
							yield return TaskExtensions.WaitAll(
								TaskExtensions.WaitAny(
									map.ZoomAndFlyTo(area),
									ui.EventQueue.WaitEvent<Interface.SidePanel.IFocusInteraptorEvent>()),
								sidePanel.ChildSwitchAni.SwitchToChildsFor(childPages));

							// Ends this controller's loop and passes in a controller for the spots
							// of this area.
							ExitLoop(new SpotsPageController(area, map));
						}
					}
					else
						yield return LockedAreaTutorial(area);

					yield break;
				}
				case Interface.SidePanel.AreaComingSoonClicked areaComingSoonClicked:
					yield return AreaComingSoonTutorial();
					yield break;
			}

			// Unrecognised events reach the base handler, which can set the flag back to true.
			wasHandled.Value = false;

			if (!wasHandled.Value)
				yield return base.HandleEvent(@event, wasHandled);
		}

		protected override IEnumerator<object> RunStartupTasks()
		{
			yield return AreaTutorial();
		}

		// Be careful, area is target area; it is not actually current area
		IEnumerator<object> LockedAreaTutorial(Area area)
		{
			// The slot highlighted is the current area's slot, not the clicked one; only the
			// message names the clicked area.
			var currentArea = map.GetCurrentArea();
			var slot = sidePanel.GetSlot(currentArea);
			
			TutorialScene tutor;
			// Input is locked while scrolling, highlighting and showing Sam, but not while the
			// tutorial waits to be closed.
			using (new LockingFrame("LockedAreaTutorial", sourceLineNumber: 65))
			{
				yield return sidePanel.AreaScrollView.ScrollTo(slot);
				yield return slot.TutorialHighlight.Enable();
				tutor = map.ShowTutorialScene(new TutorialInfo
				{
					Text = "[26857]Build all decoration spots on the previous areas to unlock the {0}.".Localize(area.Name.Localize()),
					Accent = TutorialAccent.None,
					SamAnimation = SamAnimation.Occasional,
					CloseMode = CloseMode.TapAnywhere,
				}, City.BuildYourIsland);
				yield return 0.4f; // wait for sam to say
			}
			yield return tutor.WaitForDisappear();
			yield return slot.TutorialHighlight.Disable();
		}

		IEnumerator<object> AreaComingSoonTutorial()
		{
			var tutor = map.ShowTutorialScene(new TutorialInfo {
				Text = "[26858]New area will be available soon! Stay tuned to decorate it!",
				CloseMode = CloseMode.TapAnywhere,
				ForcePlacement = Placement.Top,
				SamAnimation = SamAnimation.Occasional
			}, City.BuildYourIsland);
			yield return tutor.WaitForDisappear();
		}

		IEnumerator<object> AreaTutorial()
		{
			// The target is the first slot whose area is unlocked but not finished.
			var targetAreaSlot = ui.SidePanel.AreaSlots.FirstOrDefault(slot => slot.Area.IsUnlocked && !slot.Area.IsFinished);
			if (!TutorialType.BuildYourIslandFirstArea.IsShown())
			{
				// With no such slot, the tutorial is not marked as shown, so it can play on a
				// later visit.
				if (targetAreaSlot == null)
					yield break;

				// It is marked before the sequence runs, so it is not replayed if the sequence is
				// cut short.
				TutorialType.BuildYourIslandFirstArea.SetAsShown();

				using (new LockingFrame("AreaTutorial", sourceLineNumber: 102))
				{
					yield return ui.SidePanel.AreaScrollView.ScrollTo(targetAreaSlot);

					// Slots that are still hidden are revealed; only those on screen animate, and
					// the rest appear instantly.
					foreach (var slot in ui.SidePanel.AreaScrollView.Slots
						.Where(s => !s.ShowHideAni.IsShown)
					) {
						if (ui.SidePanel.AreaScrollView.IsSlotOnScreen(slot))
							yield return slot.ShowHideAni.Show();
						else
							slot.ShowHideAni.Show(instant: true);
					}

					yield return targetAreaSlot.StateAni.SwitchState(Interface.SidePanel.AreaSlot.SlotState.Unlocked);
				}
				// The arrow is turned -90 degrees and points at the open button, moved left by
				// half the slot width less 30. For a 400-wide slot that is X = -170. It is
				// recalculated every frame.
				var tutorInfo = new TutorialInfo {
					Text = "[26859]First we should start with decorating the {0}. Let's view what we can do there.".Localize(targetAreaSlot.Area.Name.LocalizeAndApplyBracketsWithText()),
					Accent = TutorialAccent.Fade,
					DimMode = TutorialBackgroundDim.ExtraDark,
					Highlight = TutorialHighlight.Arrow,
					SamAnimation = SamAnimation.Occasional,
					CloseMode = CloseMode.ManualNonBlocking,
					CalcTargetPoint = () => targetAreaSlot.OpenButton.GlobalCenter,
					CalcHighlightRotationAngle = () => -90,
					CalcHighlightOffset = () => new Vector2 { X = -targetAreaSlot.Root.Size.X / 2 + 30, Y = 0 },
					CalcHighlightScale = () => Vector2.One * 0.7f,
					UpdateHighlightEveryFrame = true
				};

				// Events queued before the tutorial are cleared so they are not handled once it
				// closes.
				ui.EventQueue.Clear();
				var tutor = map.ShowTutorialScene(tutorInfo, City.BuildYourIsland);
				// Until the tutorial closes, the slot is raised above the dim, only its open
				// button takes input, and the area list cannot scroll.
				using (targetAreaSlot.Root.PushToLayer(Layer.Options))
				using (targetAreaSlot.OpenButton.RestrictInputScopeForTutorialClick(tutor))
				using (sidePanel.AreaScrollView.LockScrolling())
					yield return tutor.WaitForDisappear();
			}
		}
	}
}
