/*
 * Declares the event types that side-panel widgets push onto an EventQueue for the map logic to
 * consume. Types built on BasicEvent<T> are parameterised by the slot type they concern. Types
 * built on BasicEventInstanced<T> can be reused through a shared Instance, as the back button and
 * the drag-end handling do. Every type except OpenSidePanelClicked, DragEnded and
 * AreaComingSoonClicked is also tagged IFocusInteraptorEvent.
 */
using Lime;

namespace Match.BuildYourIsland.IslandMap.Interface.SidePanel
{
	public class AreaClicked : BasicEvent<AreaSlot>, IFocusInteraptorEvent
	{
		public AreaClicked()
		{
		}
	}

	public class SpotClicked : BasicEvent<SpotSlot>, IFocusInteraptorEvent
	{
		public SpotClicked()
		{
		}
	}

	public class SpotFocusClicked : BasicEvent<SpotSlot>, IFocusInteraptorEvent
	{
		public SpotFocusClicked()
		{
		}
	}

	public class MonumentSummaryClicked : BasicEventInstanced<MonumentSummaryClicked>, IFocusInteraptorEvent
	{
		public MonumentSummaryClicked()
		{
		}
	}

	public class MonumentClicked : BasicEvent<MonumentSlot>, IFocusInteraptorEvent
	{
		public MonumentClicked()
		{
		}
	}

	public class MonumentFocusClicked : BasicEvent<MonumentSlot>, IFocusInteraptorEvent
	{
		public MonumentFocusClicked()
		{
		}
	}

	public class UpgradeClicked : BasicEvent<BasicUpgradeSlot>, IFocusInteraptorEvent
	{
		public UpgradeClicked()
		{
		}
	}

	public class UpgradeFocusClicked : BasicEvent<BasicUpgradeSlot>, IFocusInteraptorEvent
	{
		public UpgradeFocusClicked()
		{
		}
	}

	public class UpgradeToggleClicked : BasicEvent<PremiumUpgradeSlot>, IFocusInteraptorEvent
	{
		public UpgradeToggleClicked()
		{
		}
	}

	public class EffectClicked : BasicEvent<EffectSlot>, IFocusInteraptorEvent
	{
		public EffectClicked()
		{
		}
	}

	public class EffectFocusClicked : BasicEvent<EffectSlot>, IFocusInteraptorEvent
	{
		public EffectFocusClicked()
		{
		}
	}

	public class EffectToggleClicked : BasicEvent<EffectSlot>, IFocusInteraptorEvent
	{
		public EffectToggleClicked()
		{
		}
	}

	public class BuildingsClicked : BasicEventInstanced<BuildingsClicked>, IFocusInteraptorEvent
	{
		public BuildingsClicked()
		{
		}
	}

	public class UpgradesClicked : BasicEventInstanced<UpgradesClicked>, IFocusInteraptorEvent
	{
		public UpgradesClicked()
		{
		}
	}

	public class BackToAreasClicked : BasicEventInstanced<BackToAreasClicked>, IFocusInteraptorEvent
	{
		public BackToAreasClicked()
		{
		}
	}

	public class OpenSidePanelClicked : BasicEventInstanced<OpenSidePanelClicked>
	{
		public OpenSidePanelClicked()
		{
		}
	}

	public class CloseSidePanelClicked : BasicEventInstanced<CloseSidePanelClicked>, IFocusInteraptorEvent
	{
		public CloseSidePanelClicked()
		{
		}
	}

	public class PreviousAreaClicked : BasicEventInstanced<PreviousAreaClicked>, IFocusInteraptorEvent
	{
		public PreviousAreaClicked()
		{
		}
	}

	public class NextAreaClicked : BasicEventInstanced<NextAreaClicked>, IFocusInteraptorEvent
	{
		public NextAreaClicked()
		{
		}
	}

	public class DragStarted : BasicEvent, IFocusInteraptorEvent
	{
		/// <summary>
		/// Frame index captured at construction. For this reason the drag code creates a new
		/// DragStarted for each recognised drag instead of sharing one instance.
		/// </summary>
		private long frame;

		public DragStarted()
		{
			frame = The.Application.CurrentFrameIndex;
		}

		/// <summary>
		/// True only while the application is still on the frame in which the event was created, so
		/// a DragStarted handled on a later frame reports itself stale.
		/// </summary>
		public bool IsValid()
		{
			return frame == The.Application.CurrentFrameIndex;
		}
	}

	public class DragEnded : BasicEventInstanced<DragEnded>
	{
		public DragEnded()
		{
		}
	}

	public class ClickOnMap : BasicEventInstanced<ClickOnMap>, IFocusInteraptorEvent
	{
		public ClickOnMap()
		{
		}
	}

	public class AreaComingSoonClicked : BasicEventInstanced<AreaComingSoonClicked>
	{
		public AreaComingSoonClicked()
		{
		}
	}
}
