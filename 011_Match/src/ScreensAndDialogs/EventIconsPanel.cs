/*
 * Panel that places event icons into the numbered Icon slots of its scene and animates the panel
 * to the new count. Each icon gets the current color scheme when added. Changing the scheme
 * reapplies it to the panel and to every icon already added.
 */
using Lime;
using System.Collections.Generic;
using System.Linq;

namespace Match.ScreensAndDialogs
{
	public class EventIconsPanel
	{
		public const string ColorSchemeAnimation = "ColorScheme";
		public const string DefautColorScheme = "Def";

		public Widget Root { get; private set; }
		private readonly List<Widget> icons;
		private readonly int maxCapacity;

		private readonly Widget iconsContainer;

		private string colorScheme;

		public EventIconsPanel(Widget root)
		{
			Root = root;
			icons = new List<Widget>();
			colorScheme = DefautColorScheme;

			iconsContainer = Root["Icons"];
			// Capacity is the number of child nodes whose id starts with "Icon", so Icon1 to Icon4
			// give four slots.
			maxCapacity = iconsContainer.Nodes.Where(node => node.Id.StartsWith("Icon")).Count();
		}

		public void SetColorScheme(string colorScheme)
		{
			this.colorScheme = colorScheme;
			UpdateColorScheme();
		}

		public void AddIcon(
			Widget icon,
			bool immediately = false)
		{
			if (icons.Count >= maxCapacity)
			{
				// Stop if maximum capacity has been reached.
				Logger.Warn("[MultipleBadges] Icon was not added because maximum number of icons has been reached.");
				return;
			}

			icons.Add(icon);

			icon.TryRunAnimation(colorScheme, ColorSchemeAnimation);
			// Slots are 1-based, so the third icon goes into Icon3.
			iconsContainer[$"Icon{icons.Count}"].AddNode(icon);
			icon.CenterOnParent();
			Root.Visible = true;

			// Animations are named by count: adding the third icon runs "2to3", or "3" when
			// immediate.
			string animationName = immediately
				? $"{icons.Count}"
				: $"{icons.Count - 1}to{icons.Count}";
			Root.RunAnimation(animationName);
		}

		private void UpdateColorScheme()
		{
			if (!Root.TryRunAnimation(colorScheme, ColorSchemeAnimation))
			{
				Logger.Warn($"[MultipleBadges] EventIconsPanel does not contain a color scheme: {colorScheme}");
			}

			foreach (Widget icon in icons)
			{
				icon.TryRunAnimation(colorScheme, ColorSchemeAnimation);
			}
		}
	}
}
