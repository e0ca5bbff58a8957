/*
 * Base for side panel page controllers; it handles the events every page shares. A map click, the
 * back button or the close button closes the panel. So does a drag, but only if the close drag
 * completes. The ticket and pearl counters open the matching shop page. Other events leave the
 * flag false, so subclasses can pass unknown events here last.
 */
using System.Collections.Generic;
using Lime;
using Match.BuildYourIsland.IslandMap.Interface;
using Match.Tutorial;
using TravelMatch.Types.Sam;
using CloseMode = Match.TutorialCloseMode;

namespace Match.BuildYourIsland.IslandMap 
{
	public abstract class PageController
		: SwitchController
	{
		protected IslandMapDialog map;
		protected UserInterface ui => map.UI;
		protected SidePanelGroup sidePanel => ui.SidePanel;

		public PageController(IslandMapDialog map) : base(map.UI.EventQueue) => this.map = map; 

		public override IEnumerator<object> HandleEvent(object @event, TaskResult<bool> wasHandled)
		{
			wasHandled.Value = true;


			switch (@event)
			{
				case Interface.SidePanel.ClickOnMap _:
				case BackButtonPressed _:
				case Interface.SidePanel.CloseSidePanelClicked _:
					yield return CloseSidePanel();
					yield break;
				case Interface.SidePanel.DragStarted dragStarted:
					// An invalid drag is logged and dropped, yet still counts as handled.
					if (!dragStarted.IsValid())
					{
						Logger.Warn($"Drop invalid {dragStarted} event");
						yield break;
					}

					var wasClosed = new TaskResult<bool>();
					// The panel follows the drag; the panel is closed only if the gesture ends in
					// the closed position.
					yield return sidePanel.OpenCloseAni.ProcessCloseDragTask(wasClosed);
					if (!wasClosed.Value)
						yield break;

					yield return CloseSidePanel();
					yield break;
				
				case Interface.TicketCounter.TicketsClicked _:
					yield return CommonFunctional.OpenShopDialog(map, ShopPages.Tickets);
					yield break;
				case Interface.PearlCounter.PearlCounterClicked _:
					yield return CommonFunctional.OpenShopDialog(map, ShopPages.Pearls);
					yield break;
			}

			wasHandled.Value = false;
		}

		/// <summary>
		/// Restores the map's default state and refreshes its build-ready display, then ends this
		/// controller's loop.
		/// </summary>
		IEnumerator<object> CloseSidePanel()
		{
			yield return CommonFunctional.ShowDefaultState(map);
			map.RefreshBuildReady();
			ExitLoop();
		}
	}
}
