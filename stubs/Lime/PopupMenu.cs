// Stand-in for the engine's older pop-up menu (namespace Lime.PopupMenu): a menu keeps its items; nothing is drawn, so
// showing it puts nothing on screen.
using System;
using System.Collections.Generic;

namespace Lime.PopupMenu
{
	public class MenuItem { }

	public class StringItem : MenuItem
	{
		public StringItem(string text, Action activated = null)
		{
			Text = text;
			Activated = activated;
		}

		public string Text { get; set; }
		public Action Activated { get; set; }
	}

	public class Separator : MenuItem { }

	public class Menu
	{
		readonly List<MenuItem> items = new List<MenuItem>();

		public Menu(Widget container, int layer, float minWidth, float maxHeight) { }

		public void Add(MenuItem item) => items.Add(item);
		public void Show() { }
	}
}
