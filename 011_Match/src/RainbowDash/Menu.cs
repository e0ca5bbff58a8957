using System;
using System.Collections.Generic;
using System.Linq;
using Lime;

namespace RainbowDash
{
	/// <summary>
	/// The cheat menu: a frame over the given widget with a panel a section. Each cheat registers by its path
	/// ("./Section/Item"); the cheats of every open menu can be listed, and their buttons built, for tests.
	/// </summary>
	public class Menu
	{
		static readonly List<Menu> open = new List<Menu>();

		readonly Dictionary<string, Action> cheats = new Dictionary<string, Action>();
		readonly List<Section> sections = new List<Section>();
		readonly Widget parent;
		readonly Frame root;

		public event Action OnClose;
		public event Action Hidden;

		/// <summary>The scene that holds the templates of the check box and switch buttons.</summary>
		public Widget WidgetScene { get; } = Node.Load<Widget>("Shell/Cheats/RainbowDash");

		public Menu(Widget parent, int layer)
		{
			this.parent = parent;
			root = new Frame { Id = "RainbowDash", Layer = layer, Size = parent.Size };
			open.Add(this);
		}

		public Section Section(string name = null) => Section(-1, name, -1);

		/// <summary>A section under the section of the id (the menu itself for -1), one level deeper.</summary>
		public Section Section(int parentId, string name, int depth)
		{
			var parentSection = sections.FirstOrDefault(s => s.Id == parentId);
			var panel = new Widget { Id = name };
			(parentSection?.ItemPanel ?? root).AddNode(panel);
			var section = new Section(this, panel, null, sections.Count) {
				Id = sections.Count,
				IdText = Helper.TrimTextForId(name ?? "Section" + sections.Count),
				Depth = depth + 1,
				Parent = parentSection,
			};
			sections.Add(section);
			return section;
		}

		public void RegisterCheat(string path, Action action) => cheats[path] = action;

		/// <summary>Shows the node on the menu's frame, beside the sections.</summary>
		public void AddStatusBarNode(Widget node) => root.AddNode(node);

		public Button CreateItemButton() => new Button();

		public void Show()
		{
			if (root.Parent == null) {
				parent.AddNode(root);
			}
		}

		public void Close()
		{
			if (!open.Remove(this)) {
				return;
			}
			root.UnlinkAndDispose();
			Hidden?.Invoke();
			OnClose?.Invoke();
		}

		public static IEnumerable<string> GetCheatList() => open.SelectMany(m => m.cheats.Keys).ToList();

		/// <summary>Runs the cheat registered under the path in an open menu.</summary>
		public static void Cheat(string path) => open.Select(m => m.cheats.GetValueOrDefault(path)).FirstOrDefault(a => a != null)?.Invoke();

		public static void InstanciateAllButtons()
		{
			foreach (var node in open.SelectMany(m => m.sections).SelectMany(s => s).ToList()) {
				node.EnsureCreated();
			}
		}
	}

	public static class Helper
	{
		const float CharWidth = 10, Padding = 10, ButtonHeight = 40;

		/// <summary>A node id from an item's text: its letters, digits and underscores.</summary>
		public static string TrimTextForId(string text) => new string((text ?? "").Where(c => char.IsLetterOrDigit(c) || c == '_').ToArray());

		/// <summary>Sizes the button to its text, one line high.</summary>
		public static void UpdateButtonSizeConstraints(Button button) =>
			button.MinMaxSize = new Vector2((button.Text ?? "").Length * CharWidth + 2 * Padding, ButtonHeight);

		public static void DecorateButton(this Button button, Color4 color) => button.Color = color;
	}
}
