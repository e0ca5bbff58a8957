/*
 * Builds one area's entry in a scroll view. The title is localized with the area name, the count
 * of built monuments and the total. Then one MonumentSlot is created for each monument from the
 * matching template and added under "Content".
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lime;
using Match.BuildYourIsland.IslandMap.Interface;

namespace Match.BuildYourIsland.IslandMap.MonumentsSummary
{
	public class AreaSlot : IScrollViewSlot
	{
		public Widget Root { get; private set; }
		public readonly Area Area;
		public IReadOnlyList<MonumentSlot> Slots => slots.AsReadOnly();
		List<MonumentSlot> slots = new List<MonumentSlot>();

		public AreaSlot(Widget root, Area area, IEnumerable<Monument> monuments, EventQueue eventQueue,
			IEnumerable<Widget> monumentSlotTemplates)
		{
			Root = root;
			Area = area;

			((IText)Root["Title"]).SetLocalizeArguments(
				area.Name.Localize(), monuments.Where(m => m.IsBuilt).Count().ToString(), monuments.Count().ToString());

			Root.Visible = true;
			Widget content = Root["Content"];
			// Zip stops at the shorter sequence, so any monument beyond the supplied templates
			// gets no slot.
			foreach (var tuple in monumentSlotTemplates.Zip(monuments,
				(slotRoot, mon) => (slotRoot, mon)))
			{
				var slot = new MonumentSlot(tuple.slotRoot, tuple.mon, eventQueue);
				content.AddNode(slot.Root);
				slots.Add(slot);
			}
		}

		public virtual void Dispose()
		{
			Root?.UnlinkAndDispose();
			Root = null;
		}
	}

}
