/*
 * Debug overlay driver that owns a list of modes keyed by name, one of which is current. Update
 * builds a fresh deferred renderer each frame, resets the text cursor, writes the common lines and
 * then the mode's lines, and flushes. Render replays that prepared renderer and then lets the mode
 * draw. Nothing is drawn while no mode is set, while the overlay is stopped, or while the cheat
 * menu suppresses it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lime;
using Match.ScreensAndDialogs.GameScreen;

namespace Match.Overlay
{
	/// <summary>
	/// Allows for drawing debug info on top of the game.
	/// </summary>
	public class OverlayManager
	{
		private Modes.OverlayMode currentMode;
		private readonly List<Modes.OverlayMode> overlayModes = new List<Modes.OverlayMode>();
		private DeferredRendererWrapper readyRenderer;
		public bool SuppressedByCheatMenu;

		public Vector2 CurrentPos;
		public Vector2 DefaultPos;

		public Modes.OverlayMode CurrentMode
		{
			get { return currentMode; }
			// Setting a mode also registers it, replacing any mode with the same name. It
			// deactivates the old mode before activating the new one and clears IsStopped; setting
			// null just turns the overlay off.
			set
			{
				if (value != null) {
					AddOrReplaceOverlayModeInternal(value);
				}
				currentMode?.OnDeactivate();
				currentMode = value;
				currentMode?.OnActivate();
				IsStopped = false;
			}
		}
		public bool IsStopped { get; set; }
		public IReadOnlyList<Modes.OverlayMode> OverlayModes => overlayModes.AsReadOnly();
		public DeferredRendererWrapper Renderer { get; private set; }
		public IFont DefaultFont { get; private set; }
		public float DefaultTextHeight { get; private set; }
		public Color4 DefaultTextColor { get; private set; }
		public Color4 DefaultBackColor { get; private set; }

		/// <summary>
		/// Cycles none, first, ..., last, none. If the current instance was swapped out through
		/// AddOrReplaceOverlayModeInternal, IndexOf returns -1 and the cycle restarts at the first
		/// mode.
		/// </summary>
		public void NextDebugInfoMode()
		{
			if (CurrentMode == null) {
				// First Mode.
				CurrentMode = overlayModes.FirstOrDefault();
				return;
			}

			var index = overlayModes.IndexOf(CurrentMode);
			if (index == overlayModes.Count - 1) {
				// Display nothing after the last mode.
				CurrentMode = null;
				return;
			}

			// Next Mode.
			CurrentMode = overlayModes[index + 1];
		}

		/// <summary>
		/// When the new mode has the same name as the current one, the new instance is made
		/// current, so the old one is deactivated and the new one activated.
		/// </summary>
		public void AddOrReplaceOverlayMode(Modes.OverlayMode mode)
		{
			if (mode == null) {
				throw new ArgumentNullException(nameof(mode));
			}

			AddOrReplaceOverlayModeInternal(mode);
			if (currentMode != null && currentMode.Name == mode.Name) {
				CurrentMode = mode;
			}
		}

		public void AddOrReplaceOverlayModeInternal(Modes.OverlayMode mode)
		{
			var existedMode = overlayModes.FirstOrDefault(m => m.Name == mode.Name);
			if (existedMode != null) {
				overlayModes[overlayModes.IndexOf(existedMode)] = mode;
			} else {
				overlayModes.Add(mode);
			}
		}

		public void Update(float delta)
		{
			if (CurrentMode == null || IsStopped || SuppressedByCheatMenu) {
				return;
			}

			// Create/flush/switch renderers.
			Renderer = new DeferredRendererWrapper();
			Renderer.Transform1 = Matrix32.Identity;
			Renderer.Transform2 = Matrix32.Identity;
			Renderer.Blending = Blending.Alpha;
			Renderer.Shader = ShaderId.Silhuette;
			// 25 is divided by world scale, so a scale of 2 gives 12.5.
			DefaultTextHeight = 25 / ResolutionWorldCoordinator.Instance.WorldScale;
			// Resetting the cursor each frame makes the lines start from DefaultPos again instead
			// of drifting down.
			CurrentPos = DefaultPos;

			// Get default font.
			DefaultFont = FontPool.Instance[null];

			// Init common colors.
			DefaultTextColor = Color4.White;
			DefaultBackColor = new Color4(0, 0, 0, 150);

			// Render common part of debug info.
			AddCommonInfo();

			// Render specific mode.
			CurrentMode.UpdateInternal(this, delta);

			// Flush framework rendering - no other updates to the renderer after.
			Renderer.Flush();

			readyRenderer = Renderer;
		}

		private void AddCommonInfo()
		{
			AddInfoString($"FPS: {The.Application.Window.FPS}");
			AddInfoString("Mode: " + CurrentMode.Name);

			if (Toolbox.IsNetworkMetered()) {
				AddInfoString("Working Over Metered Connection");
			}

			if (The.Application.currentDownloadingDLCName != null) {
				AddInfoString($"Downloading {The.Application.currentDownloadingDLCName} " +
				              $"({The.Application.currentDownloadingDLCProgress}%)");
			}
		}

		/// <summary>
		/// Replays the renderer last flushed by Update, then runs the mode's own drawing; before
		/// the first Update only the mode draws.
		/// </summary>
		public void Render()
		{
			var mode = CurrentMode;
			if (mode == null || IsStopped || SuppressedByCheatMenu) {
				return;
			}

			// Render prepared renderer.
			readyRenderer?.ExecuteCommands(RendererWrapper.Current);

			// Render mode specific stuff.
			mode.Render();
		}

		#region Render Helpers

		public void AddInfoString(string text)
		{
			AddInfoString(text, DefaultTextHeight, DefaultTextColor, DefaultBackColor);
		}

		public void AddInfoString(string text, float height, Color4 textColor, Color4 backColor)
		{
			RenderInfoString(DefaultFont, CurrentPos, height, text, textColor, backColor);
			// Count how many lines text will take and update position.
			int linesCount = text.Count(ch => ch == '\n') + 1;
			CurrentPos.Y += height * linesCount;
		}

		/// <summary>
		/// Draws values as a red polyline in a dark box over a white median line at mid-height;
		/// with fewer than two values only the box and the line appear, without labels. Each
		/// point's offset from the middle is (value - median) / (max / 2) of half the box height,
		/// clamped to the box: with height 100, median 60 and max 120, a value of 90 sits 25 from
		/// the middle toward pos.Y.
		/// </summary>
		public void RenderGraph(Vector2 pos, Vector2 size, float[] values, float median, bool renderText = true,
			float lineThick = 1f)
		{
			// Render background.
			Renderer.DrawRect(pos, pos + size, new Color4(0, 0, 0, 210));

			// Render median line.
			Renderer.DrawLine(pos.X, pos.Y + size.Y / 2, pos.X + size.X, pos.Y + size.Y / 2, Color4.White, lineThick);

			if (values.Length < 2) {
				return;
			}

			// Find max and min values.
			float minValue = float.MaxValue;
			float maxValue = float.MinValue;
			for (int i = 0; i < values.Length; i++) {
				if (values[i] < minValue) {
					minValue = values[i];
				}
				if (values[i] > maxValue) {
					maxValue = values[i];
				}
			}

			float delta = size.X / values.Length;
			float px = 0;
			float py = 0;
			for (int i = 0; i < values.Length; i++) {
				float fpsValue = values[i];
				// Prepare x,y coords of next point.
				float x = i * delta;
				float y = Mathf.Clamp(pos.Y + size.Y / 2 - (fpsValue - median) / (maxValue / 2) * (size.Y / 2), pos.Y,
					pos.Y + size.Y);
				if (i != 0) {
					Renderer.DrawLine(pos.X + px, py, pos.X + x, y, Color4.Red, lineThick);
				}

				px = x;
				py = y;
			}

			// The median label sits at mid-height just right of the box, with MAX at its top and
			// MIN at its bottom.
			if (renderText) {
				// Render text.
				float textPos = pos.X + size.X + 1;
				Vector2 labelPos = new Vector2(textPos, pos.Y + size.Y / 2 - DefaultTextHeight / 2);
				RenderInfoString(DefaultFont, labelPos, DefaultTextHeight, median.ToString(), DefaultTextColor,
					DefaultBackColor);
				labelPos = new Vector2(textPos, pos.Y);
				RenderInfoString(DefaultFont, labelPos, DefaultTextHeight, "MAX: " + maxValue,
					DefaultTextColor, DefaultBackColor);
				labelPos = new Vector2(textPos, pos.Y + size.Y - DefaultTextHeight);
				RenderInfoString(DefaultFont, labelPos, DefaultTextHeight, "MIN: " + minValue,
					DefaultTextColor, DefaultBackColor);
			}
		}

		/// <summary>
		/// The backdrop is 8 units wider than the measured text, and the text is drawn 3 units in
		/// from the backdrop's left edge.
		/// </summary>
		public void RenderInfoString(IFont font, Vector2 pos, float height, string text,
			Color4 textColor, Color4 backColor)
		{
			var textSize = font.MeasureTextLine(text, height);
			Renderer.DrawRect(pos, pos + textSize + new Vector2(8, 0), backColor);
			Renderer.DrawTextLine(font, pos + new Vector2(3, 0), text, height, textColor);
		}

		#endregion
	}
}
