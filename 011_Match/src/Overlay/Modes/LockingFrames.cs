/*
 * Debug page for tracing input locks. Each frame it prints the node under the mouse, the gesture
 * manager's active node and gestures, the tracked locking frames and the mouse capture stack, then
 * a fading log of mouse and touch events. Locking frames are gathered from the world on activation
 * and kept current through hierarchy change events until deactivation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Lime;

namespace Match.Overlay.Modes
{
	internal class LockingFrames : OverlayMode
	{
		/// <summary>
		/// One line in the event log. Id is set only on held-button and touching labels, so later
		/// frames can find and refresh the same label; one-shot events leave Id null and always add
		/// a new label.
		/// </summary>
		private class TemporaryLabel
		{
			public string Id;
			public string Text;
			public byte Alpha = 255;
		}

		private readonly List<TemporaryLabel> clickLabels = new List<TemporaryLabel>();
		private readonly List<LockingFrameWidget> lockingFrames = new List<LockingFrameWidget>();

		/// <summary>
		/// GestureManager keeps these two fields private, so they are read through reflection by
		/// name.
		/// </summary>
		private FieldInfo activeNodeInGestureManager = typeof(GestureManager).GetField("activeNode", BindingFlags.Instance | BindingFlags.NonPublic);
		private FieldInfo activeGesturesInGestureManager = typeof(GestureManager).GetField("activeGestures", BindingFlags.Instance | BindingFlags.NonPublic);

		public LockingFrames() : base("LockingFrames")
		{
		}

		public override void OnActivate()
		{
			foreach (var node in The.World.SelfAndDescendants) {
				if (node is LockingFrameWidget lockingFrame) {
					lockingFrames.Add(lockingFrame);
				}
			}
			The.World.Manager.HierarchyChanged += OnHierarchyChanged;
		}

		public override void OnDeactivate()
		{
			The.World.Manager.HierarchyChanged -= OnHierarchyChanged;
		}

		/// <summary>
		/// Link adds the frame and any other action removes it, so the list follows frames as they
		/// enter and leave the world.
		/// </summary>
		private void OnHierarchyChanged(HierarchyChangedEventArgs e)
		{
			if (e.Child is LockingFrameWidget lockingFrame) {
				if (e.Action == HierarchyAction.Link) {
					lockingFrames.Add(lockingFrame);
				} else {
					lockingFrames.Remove(lockingFrame);
				}
			}
		}

		public override void Update(float delta)
		{
			// Mouse buttons 0 to 2 are polled; while a button is held, its label is kept at full
			// alpha and updated with the current position.
			for (int i = 0; i < 3; i++) {
				if (The.Window.Input.WasMousePressed(i)) {
					clickLabels.Add(new TemporaryLabel {
						Text = $"Mouse{i}WasPressed({The.Window.Input.MousePosition})"
					});
				}

				if (The.Window.Input.IsMousePressed(i)) {
					string id = $"Mouse{i}IsPressed";
					var temporaryLabel = clickLabels.Find(t => t.Id == id);
					if (temporaryLabel == null) {
						temporaryLabel = new TemporaryLabel {
							Id = id,
							Text = $"Mouse{i}IsPressed({The.Window.Input.MousePosition})"
						};
						clickLabels.Add(temporaryLabel);
					}
					temporaryLabel.Alpha = 255;
					temporaryLabel.Text = $"Mouse{i}IsPressed({The.Window.Input.MousePosition})";
				}

				if (The.Window.Input.WasMouseReleased(i)) {
					clickLabels.Add(new TemporaryLabel {
						Text = $"Mouse{i}WasReleased({The.Window.Input.MousePosition})"
					});
				}
			}

			// Touch slots 0 to 3 follow the same scheme.
			for (int i = 0; i < 4; i++) {
				if (The.Window.Input.WasTouchBegan(i)) {
					clickLabels.Add(new TemporaryLabel {
						Text = $"Touch{i}Began({The.Window.Input.GetTouchPosition(i)})"
					});
				}

				if (The.Window.Input.IsTouching(i)) {
					string id = $"IsTouching{i}";
					var temporaryLabel = clickLabels.Find(t => t.Id == id);
					if (temporaryLabel == null) {
						temporaryLabel = new TemporaryLabel {
							Id = id,
							Text = $"IsTouching{i}({The.Window.Input.MousePosition})"
						};
						clickLabels.Add(temporaryLabel);
					}
					temporaryLabel.Alpha = 255;
					temporaryLabel.Text = $"IsTouching{i}({The.Window.Input.MousePosition})";
				}
				if (The.Window.Input.WasTouchEnded(i)) {
					clickLabels.Add(new TemporaryLabel {
						Text = $"Touch{i}Ended({The.Window.Input.GetTouchPosition(i)})"
					});
				}
			}

			AddInfoString(Lime.WidgetContext.Current.NodeUnderMouse?.Id ?? "null");
			var activeNode = activeNodeInGestureManager.GetValue(The.World.WidgetContext.GestureManager) as Node;
			AddInfoString($"ActiveNode: {activeNode?.Id}");
			var activeGestures = activeGesturesInGestureManager.GetValue(The.World.WidgetContext.GestureManager) as List<Gesture>;
			// Each listing is wrapped on its own, so a failure in one, such as a null gesture
			// list, does not stop the rest of the page.
			try {
				AddChangingList("Active gestures: ", activeGestures.Select(g => g.GetType().Name));
			}
			catch { }
			try {
				AddChangingList("Locking frames", lockingFrames.Select(frame => frame.ToString()));
			}
			catch { }
			try {
				AddChangingList("Mouse Capture Stack", new WidgetInput(null).EnumerateScopes().Select(s => s.ToString()));
			}
			catch { }
			PrintClickLabels();
		}

		private void PrintClickLabels()
		{
			AddInfoString($"NumTouches: {The.Window.Input.GetNumTouches()}");
			AddInfoString($"ClicksAndTouches: {clickLabels.Count}");
			foreach (TemporaryLabel label in clickLabels) {
				AddInfoString(label.Text, new Color4(255, 255, 255, label.Alpha), new Color4(0, 0, 0, label.Alpha));
				// Alpha starts at 255 and drops by 5 per frame, reaching 0 after 51 frames. After
				// the second drop (245) the Id is cleared, so once a held label stops being
				// refreshed it can no longer be found, and a new press starts a new label.
				label.Alpha -= 5;
				if (label.Alpha < 247) {
					label.Id = null;
				}
			}

			var removedCount = clickLabels.RemoveAll(label => label.Alpha <= 0);
			if (removedCount > 0) {
				Logger.Write(removedCount);
			}
		}
	}
}
