/*
 * Runs developer cheats each frame while cheats are enabled: it toggles a debug menu for the top
 * dialog, invokes that dialog's key-bound cheats and draws an overlay listing them.
 * ProcessCheatKeys is the per-frame entry point. ShowMenu builds the menu, including a status bar
 * of DebugData flags that are true, and currentMenu tracks the open menu so the same toggle can
 * close it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using Lime;
using Match;
using Match.Testing;
using RainbowDash;


namespace Match
{
	/// <summary>
	/// Cheats to speed up development and testing.
	/// </summary>
	public static class Cheats
	{
		/// <summary>
		/// Non-null only while a menu opened by ShowMenu is open; its close handler resets it.
		/// </summary>
		private static Menu currentMenu;
		private static WindowInput Input => The.Window.Input;
		public static bool CornerClickActivatesCheatPanel = true;
		public static bool Enabled => Toolbox.CheatsEnabled();

		// Cheats overlay.
		private static Frame cheatFrame;
		private static SimpleText cheatText;

		public static void ProcessCheatKeys(float delta)
		{
			if (!Enabled) {
				return;
			}
			// Toggling cheat panel.
			if (The.Config != null && Input.WasKeyPressed(Key.F1) ||
				Input.WasTouchBegan(3) ||
				Input.WasMousePressed() && currentMenu == null && Input.MousePosition.X < 50 && Input.MousePosition.Y < 50 && Input.MousePosition.X > 0 && Input.MousePosition.Y > 0 && CornerClickActivatesCheatPanel
				) {
				// The Config null check guards only F1, since && binds tighter than ||. The corner
				// click only counts while no menu is open, so it can open the menu but never close
				// it.
				if (currentMenu == null) {
					ShowMenu();
				} else {
					The.Application.EnableControlHotkeys();
					currentMenu.Close();
				}
			}

			// The overlay shows only while Control is held and the top dialog has at least one
			// key-bound cheat; with no top dialog the comparison is false.
			if (cheatFrame != null) {
				cheatFrame.Visible = Input.IsKeyPressed(Key.Control)
					&& (Dialog.Top?.KeyBoundCheats.Count > 0);
			}

			Dialog.Top?.ProcessCheatKeys(delta);
			// Every cheat is invoked each frame; those made by KeyBoundCheatBuilder check their
			// own key conditions before acting.
			ProcessCheats(delta, Dialog.Top?.KeyBoundCheats);
			RenderCheatOverlay(Dialog.Top?.KeyBoundCheats);
		}

		private static void ProcessCheats(float delta, List<KeyBoundCheat> cheats)
		{
			if (cheats == null) {
				return;
			}

			foreach (KeyBoundCheat cheat in cheats) {
				cheat.Invoke(delta);
			}
		}

		private static void RenderCheatOverlay(List<KeyBoundCheat> cheats)
		{
			if (cheats == null || cheatFrame != null && !cheatFrame.Visible) {
				return;
			}
			// The frame is loaded again whenever it has no parent, then sized to the world root
			// and layered just above Overhead.
			if (cheatFrame?.Parent == null) {
				cheatFrame = Node.Load("Testing/CheatOverlay") as Frame;
				The.World.GetRoot().AddNode(cheatFrame);
				cheatFrame.Size = The.World.GetRoot().AsWidget.Size;
				cheatFrame.Layer = (int)Layer.Overhead + 1;
				cheatText = cheatFrame["Text"] as SimpleText;
			}


			StringBuilder stringBuilder = new StringBuilder();
			foreach (KeyBoundCheat cheat in cheats) {
				stringBuilder.Append($"{cheat}\n");
			}

			cheatText.Text = stringBuilder.ToString();
		}
		
		/// <summary>
		/// Returns null and opens nothing when there is no top dialog or that dialog disables the
		/// cheat menu. Control hotkeys stay disabled while the menu is open.
		/// </summary>
		public static Menu ShowMenu()
		{
			if (Dialog.Top == null || !Dialog.Top.IsCheatMenuEnabled) {
				return null;
			}
			var menu = new Menu(The.World, (int)Layer.Overhead + 1);
			currentMenu = menu;
			menu.OnClose += () =>
			{
				currentMenu = null;
				The.Application.EnableControlHotkeys();
				The.Application.DebugOverlayManager.SuppressedByCheatMenu = false;
			};
			CreateStatusBar(menu);
			Dialog.Top.FillDebugMenuItems(menu);
			menu.Show();
			// The debug overlay stays visible over the menu only when debug data exists and asks
			// for it.
			The.Application.DebugOverlayManager.SuppressedByCheatMenu =
				!DebugData.TryGetInstance(out var debugData) || !debugData.ShowDebugOverlayOverCheatMenu;
			The.Application.DisableControlHotkeys();
			return menu;
		}

		private static void CreateStatusBar(Menu menu)
		{
			// debugData may be null here; without it there are no flags to show, so the status bar
			// stays empty.
			if (!DebugData.TryGetInstance(out var debugData)) {
				return;
			}
			// Each public member of DebugData marked with StatusBarMember gets an entry when it is
			// a bool or bool? field or property whose value is true; a null bool? adds nothing.
			foreach (var member in typeof(DebugData).GetMembers())
			{
				var attribute = member.GetCustomAttributes(false).FirstOrDefault(t => t is StatusBarMember) as StatusBarMember;
				if (attribute != null) {
					object val = null;
					if (member is FieldInfo fieldInfo && (fieldInfo.FieldType == typeof(bool) || fieldInfo.FieldType == typeof(bool?))) {
						val = fieldInfo.GetValue(debugData);

					} else if (member is PropertyInfo propertyInfo && (propertyInfo.PropertyType  == typeof(bool) || propertyInfo.PropertyType == typeof(bool?))) {
						val = propertyInfo.GetValue(debugData);
					}

					if (val != null && (bool)val) {
						CreateStatusBarNode(menu, attribute);
					}
				}
			}
		}

		private static void CreateStatusBarNode(Menu menu, StatusBarMember attribute)
		{
			var widget = new Widget
			{
				MinSize = new Vector2(60, 30),
				MaxSize = new Vector2(float.PositiveInfinity, 30)
			};
			if (attribute.IconPath != null) {
				widget.Nodes.Add(new Image(attribute.IconPath) {
					Size = new Vector2(30, 30),
					Anchors = Anchors.Center,
					Position = widget.Size / 2f,
					Pivot = Vector2.Half,
				});
			} else {
				widget.Nodes.Add(new SimpleText
				{
					Text = attribute.Name,
					FontHeight = 30,
					Size = new Vector2(30, 30),
					OverflowMode = TextOverflowMode.Ellipsis,
					Anchors = Anchors.Center,
					Position = widget.Size / 2f,
					Pivot = Vector2.Half,
				});
			}
			widget.HitTestTarget = true;
			// Clicking an entry opens an alert with its name and description, raised to the
			// Overlay layer.
			widget.Clicked += () =>
			{
				var dialog = new AlertDialog($"{attribute.Name}: {attribute.Description}", Layer.Alert);
				dialog.BringToLayer((int)Layer.Overlay);
			};
			menu.AddStatusBarNode(widget);
		}
	}
}
