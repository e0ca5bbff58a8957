/*
 * Builds a cheat menu out of sections of buttons. A Section asks its Menu for a button, colors it
 * from the section's palette entry, adds it to its own panel and returns it wrapped in an Item.
 * Each item's path is built from its chain of parent sections, and that path registers the button
 * with the Menu. Clicking the button logs the cheat, runs its action and hides the menu when
 * AutoHide is set.
 */
using System;
using System.Xml.Linq;
using Lime;
using Vector2 = Lime.Vector2;
using System.Linq;

namespace RainbowDash
{
	public class Item
	{
		internal Section parent;
		internal Button button;
		internal Action action;
		internal Func<bool> enabled;
		internal float maxWidth;

		public string Text
		{
			get {
				return button.Text;
			}
			set {
				button.Text = value;
				Helper.UpdateButtonSizeConstraints(button, maxWidth);
			}
		}

		public Color4 BgColor
		{
			get { return Helper.GetDecoratedButtonBGColor(button); }
			set { Helper.SetDecoratedButtonBGColor(button, value); }
		}

		/// <summary>
		/// A section path of "./Game" and a button Id of "Win" give "./Game/Win", and an item with
		/// no section gives "./Win".
		/// </summary>
		internal string cheatIdText()
		{
			if (parent == null) {
				return "./" + button.Id;
			} else {
				return string.Join("/", parent.cheatIdText(), button.Id);
			}
		}

		internal Item(Button button)
		{
			this.button = button;
			maxWidth = -1f;
		}
	}

	public class Section
	{
		public Action<string> SetText;

		public readonly Menu Menu;

		internal Widget itemPanel;
		private readonly int colorIndex;

		internal Section parent;
		internal int depth;
		/// <summary>
		/// The root section returns its idText, which defaults to ".", and each nested section adds
		/// "/" and its own idText.
		/// </summary>
		internal string cheatIdText()
		{
			if (parent == null) {
				return idText;
			} else {
				return string.Join("/", parent.cheatIdText(), idText);
			}
		}

		internal int id = -1;
		internal string idText = ".";

		internal Section(Menu menu, Widget itemPanel, int colorIndex)
		{
			this.Menu = menu;
			this.itemPanel = itemPanel;
			this.colorIndex = colorIndex;
		}

		/// <summary>
		/// The new section gets this section's id as its parent id and is given the current depth.
		/// </summary>
		public Section SubSection(string name)
		{
			return Menu.Section(id, name, depth);
		}

		public Item Item(string text, Action action, Func<bool> enabled = null, bool enabledInForceStageMode = false)
		{
			var button = Menu.CreateItemButton();
			Helper.DecorateButton(button, NiceColors.BasicColor(colorIndex));
			button.Id = Helper.TrimTextForId(text);

			// This is the panel's inner width: a 300-wide panel with 10 padding on each side gives
			// 280, which caps the button width.
			var maxWidth = itemPanel.Size.X - (itemPanel.Padding.Left + itemPanel.Padding.Right);
			// The item is enabled only if the caller's predicate, when there is one, returns true.
			// In force-stage mode it also needs enabledInForceStageMode.
			var completedEnabled = new Func<bool>(() => {
				var f = true;
				if (enabled != null) {
					f &= enabled();
				}
				if (Match.Toolbox.ForceStageEnvironment) {
					f &= enabledInForceStageMode;
				}
				return f;
			});
			var result = new Item(button) {
				Text = text,
				action = action,
				enabled = completedEnabled,
				parent = this,
				maxWidth = maxWidth,
			};

			Menu.RegisterCheatButton(result.cheatIdText(), button);

			// The Text setter in the initializer runs while maxWidth is still -1, so the size
			// constraints are applied again here with the real panel width.
			button.Text = result.Text;
			Helper.UpdateButtonSizeConstraints(button, maxWidth);
			button.Draggable = true;
			button.Clicked = () => {
				Logger.Info("Cheat '{0}' activated", text);
				result.action();
				if (Menu.AutoHide) {
					Menu.Hide();
				}
			};
			// The enabled state is read once, when the item is created.
			button.Enabled = result.enabled();

			itemPanel.AddNode(button);
			return result;
		}

		public Item CustomItem(Widget w)
		{
			itemPanel.AddNode(w);
			return null;
		}
	}
}
