/*
 * Simulates device screen presets on a desktop window. A table of landscape preset sizes is paired
 * by index with display names, and together with a current index and an orientation flag it drives
 * the main-window size and letterbox through ResolutionExtendedManager. Apply is the single path
 * that pushes this state out: switching presets, toggling orientation and Restore all change
 * fields first and then call it. The window title is rebuilt after each Apply, and after Init also
 * on every resolution change the manager reports, while OnRenderOverlay draws a phone frame and
 * home bar for two presets.
 */
using Lime;
using System;
using System.Collections.Generic;

namespace Match
{
	public class ResolutionSimulatePresets
	{
		/// <summary>
		/// Landscape preset sizes in pixels; entry i pairs with ResolutionNames[i], so both arrays
		/// must keep the same order and length. GetResolution truncates fractional values, e.g.
		/// 1218 by 562.5 becomes 1218 by 562.
		/// </summary>
		private static readonly Vector2[] ResolutionPixelValues = {
			new Vector2(1024, 768),
			new Vector2(960, 540),
			new Vector2(960, 600),
			new Vector2(800, 480),
			new Vector2(1024, 720),
			new Vector2(1218, 562.5f),
			new Vector2(986.66666666666666666666666666667f, 480),
			new Vector2(1194, 834),
			new Vector2(1092, 819),
			new Vector2(960, 640),
			new Vector2(1066.6666666666666666666666666667f, 480),
			new Vector2(1278, 589.5f),
			new Vector2(1084, 540),
			new Vector2(1133, 744),
			new Vector2(1180, 820),
		};
		/// <summary>
		/// Names are read by index for titles and logs and searched by exact string in
		/// SwitchToScreenResolution, so a renamed entry is no longer found for a previously stored
		/// name.
		/// </summary>
		private static readonly string[] ResolutionNames = {
			"4:3 aspect ratio",
			"16:9 aspect ratio",
			"16:10 aspect ratio",
			"Android 4.0.3 devices",
			"Nexus 9",
			"iPhone X",
			"Galaxy S8",
			"iPad Pro 11",
			"iPad Pro 12.9",
			"iPhone 4S",
			"20:9 aspect ratio (Galaxy S20)",
			"19.5:9 aspect ratio (Apple iPhone 14 Pro)",
			"18.7:9 aspect ratio (Huawei Mate 20X)",
			"3:2 IPad Mini 6",
			"iPad 10.9",
		};

		/// <summary>
		/// Index into both preset arrays, kept in range by the wrap in SwitchToNextScreenResolution
		/// and by the lookup check in SwitchToScreenResolution.
		/// </summary>
		private int resolutionIdx;

		/// <summary>
		/// ChangeResolutionToClosestByAspect maps an index into this array to an index into
		/// ResolutionPixelValues through KnownAspectResolutionIndices.
		/// </summary>
		private static readonly float[] KnownAspects = {
			4f / 3,
			16f / 9,
			16f / 10,
			2.0777779f,
			2.1666667f,
			2.2222223f,
			1.5f
		};

		/// <summary>
		/// Parallel to KnownAspects: entry i is the preset index used when KnownAspects[i] is
		/// chosen.
		/// </summary>
		private static readonly int[] KnownAspectResolutionIndices = {
			0,
			1,
			2,
			12,
			11,
			10,
			9
		};

		/// <summary>
		/// Presets are stored in landscape, so Apply swaps and scales them when this is true.
		/// </summary>
		private bool orientationIsPortrait;

		private bool overlayIPhoneXRotated;
		private ISprite iPhoneFrame;

		#region Instance

		public static readonly ResolutionSimulatePresets Instance = new ResolutionSimulatePresets();

		/// <summary>
		/// Starts true, so the frame is drawn for matching presets until ToggleIPhoneXOvelay hides
		/// it.
		/// </summary>
		private bool iPhoneOverlayVisible = true;

		private ResolutionSimulatePresets()
		{
		}

		public void Init()
		{
			// Each reported resolution change refreshes the title by matching the real window size
			// against the table rather than by using resolutionIdx.
			ResolutionExtendedManager.Instance.Subscribe(() => FixTitle(forceCurrent: false));
		}

		#endregion

		public void ChangeResolutionToClosestByAspect()
		{
			var width = The.Window.ClientSize.X;
			var height = The.Window.ClientSize.Y;
			var landscapeMode = false;
			float currentAspect;
			// The aspect is always the long side over the short side, so it is at least 1; a
			// square window counts as portrait.
			if (width > height) {
				landscapeMode = true;
				currentAspect = width / height;
			} else {
				currentAspect = height / width;
			}
			float selectedResolutionRatio = KnownAspects[0];
			int selectedResolutionIndex = 0;
			// The scan stops at the first entry, in array order, that is not below the current
			// aspect, and uses the last entry if all are below. Example: 1920 by 1080 gives about
			// 1.778; 4/3 is below it and 16/9 is not, so preset 1 is chosen, while a window at 4/3
			// or squarer keeps preset 0.
			for (int i = 1; selectedResolutionRatio < currentAspect && i < KnownAspects.Length; i++) {
				selectedResolutionRatio = KnownAspects[i];
				selectedResolutionIndex = KnownAspectResolutionIndices[i];
			}
			// Presets are landscape sizes, so a portrait window gets the chosen size with width
			// and height swapped.
			ResolutionExtendedManager.Instance.SetLetterboxingSize(landscapeMode
				? GetResolution(selectedResolutionIndex)
				: new Size(GetResolution(selectedResolutionIndex).Height, GetResolution(selectedResolutionIndex).Width));
			// Only when the simulated orientation disagrees with the window's shape is it flipped;
			// ToggleOrientation runs Apply with the current resolutionIdx before listeners are
			// notified.
			if ((orientationIsPortrait && landscapeMode) || (!orientationIsPortrait && !landscapeMode)) {
				ToggleOrientation();
				The.Application.InvokeOrientationChanged();
			}
		}

		private void FixTitle(bool forceCurrent)
		{
			var resolution = ResolutionExtendedManager.Instance.GetMainWindowResolution();
			// Portrait sizes are swapped back to landscape because the table holds landscape
			// sizes.
			if (ResolutionExtendedManager.Instance.GetMainWindowOrientationIsPortrait()) {
				resolution = new Size(resolution.Height, resolution.Width);
			}
			// With forceCurrent the lookup is skipped. Apply needs this because in portrait it
			// sets the window to three quarters of the preset, e.g. 1024 by 768 becomes 576 by
			// 768, which matches no entry.
			var idx = forceCurrent
				? resolutionIdx
				: Array.FindIndex(ResolutionPixelValues,
					size => (int)size.X == resolution.Width && (int)size.Y == resolution.Height);
			if (idx >= 0) {
				The.Window.Title = $"{ResolutionNames[idx]} ({ResolutionPixelValues[idx]})";
			} else {
				The.Window.Title = $"Custom ({resolution})";
			}
			// When a command-line instance id is set, it is prefixed to the title and copied to
			// the console title; any exception from the console is ignored so the window title
			// still stands.
			if (!string.IsNullOrWhiteSpace(CommandLineFlags.Instance.InstanceId)) {
				The.Window.Title = "Instance: " + CommandLineFlags.Instance.InstanceId + " - " + The.Window.Title;
				try {
					Console.Title = The.Window.Title;
				} catch (Exception) { }
			}
		}

		public bool OverlayIPhoneXRotated => overlayIPhoneXRotated;

		/// <summary>
		/// Reset emulated resolution to current presets.
		/// </summary>
		public void Apply()
		{
			ResolutionExtendedManager.Instance.SetSimulateOrientationIsPortrait(orientationIsPortrait);

			var newMainWindowResolution = GetResolution(resolutionIdx);
			// Portrait swaps the preset's sides and scales both by 3/4 in integer arithmetic, so
			// 960 by 540 becomes 405 by 720.
			if (orientationIsPortrait) {
				newMainWindowResolution = new Size(newMainWindowResolution.Height * 3 / 4, newMainWindowResolution.Width * 3 / 4);
			}
			ResolutionExtendedManager.Instance.SetMainWindowResolution(newMainWindowResolution, focused: true);
			ResolutionExtendedManager.Instance.SetLetterboxingSize(newMainWindowResolution);
			FixTitle(forceCurrent: true);
		}

		public void SwitchToNextScreenResolution(bool isReversed)
		{
			var displacement = isReversed ? -1 : 1;
			// Moves one entry forward or back, wrapped into 0 to Length - 1, then Apply pushes the
			// new preset.
			resolutionIdx = (resolutionIdx + displacement).Wrap(0, ResolutionPixelValues.Length - 1);

			Logger.Write("Current resolution: " + ResolutionNames[resolutionIdx]);
			Apply();
		}

		public void SwitchToScreenResolution(string name)
		{
			var idx = Array.IndexOf(ResolutionNames, name);
			// An unknown name is logged and leaves the index, window and title unchanged.
			if (idx == -1) {
				Logger.Write("Resolution name \"" + name + "\" not found.");
				return;
			}

			resolutionIdx = idx;

			Logger.Write("Current resolution: " + ResolutionNames[resolutionIdx]);
			Apply();
		}

		public void ToggleOrientation()
		{
			orientationIsPortrait = !orientationIsPortrait;
			Apply();
		}

		public string GetCurrentResolutionName()
		{
			return ResolutionNames[resolutionIdx];
		}

		/// <summary>
		/// Snapshot holding the preset name and orientation, replayed by Restore.
		/// </summary>
		public class Stored
		{
			public readonly string Name;
			public readonly bool IsPortrait;

			public Stored(string name, bool isPortrait)
			{
				Name = name;
				IsPortrait = isPortrait;
			}
		}

		public Stored Store()
		{
			return new Stored(
				GetCurrentResolutionName(),
				orientationIsPortrait
			);
		}

		public void Restore(Stored stored)
		{
			// Orientation is assigned before the lookup so the one Apply inside
			// SwitchToScreenResolution uses both; for an unknown name the field still changes, but
			// nothing is applied until the next Apply.
			orientationIsPortrait = stored.IsPortrait;
			SwitchToScreenResolution(stored.Name);
		}

		public void RotateOverlayIPhoneXFrame()
		{
			overlayIPhoneXRotated = !overlayIPhoneXRotated;
		}

		public void OnRenderOverlay()
		{
			if (!iPhoneOverlayVisible)
				return;

			string framePath;
			// Only these two preset names have a frame; the sprite is reloaded only when the
			// current name maps to a different path.
			if (new Dictionary<string, string> {
				{"iPhone X", "Shell/Ui/iPhoneXFrame"},
				{"19.5:9 aspect ratio (Apple iPhone 14 Pro)", "Shell/Ui/iPhone14ProFrame"},
			}.TryGetValue(GetCurrentResolutionName(), out framePath)) {
				if (iPhoneFrame == null || Toolbox.GetPath(iPhoneFrame) != framePath)
					iPhoneFrame = new SerializableSprite(framePath);

				var world = (Widget)The.World;
				var rot = Vector2.One;
				var pos = Vector2.Zero;
				var rotAngle = 0f;
				// In landscape the portrait frame is rotated by -90 degrees, moved down by the
				// world height and scaled with swapped axis ratios, so after rotation it covers
				// the whole landscape world.
				if (!The.Application.IsPortraitOrientation) {
					rot = new Vector2(world.Size.Y / world.Size.X, world.Size.X / world.Size.Y);
					pos = new Vector2(0, world.Size.Y);
					rotAngle = -Mathf.HalfPi;
				}
				// Pending draws are flushed before blending, shader and transform change, so
				// earlier geometry keeps its state; the transform is reset to identity right after
				// the frame, before the bar is drawn.
				RendererWrapper.Current.Flush();
				RendererWrapper.Current.Blending = Blending.Alpha;
				RendererWrapper.Current.Shader = ShaderId.Silhuette;
				RendererWrapper.Current.Transform1 = Matrix32.Transformation(Vector2.Zero, rot, rotAngle, pos);
				RendererWrapper.Current.DrawSprite(iPhoneFrame, Color4.White, new Vector2(0, 0), world.Size);
				RendererWrapper.Current.Transform1 = Matrix32.Identity;

				// The home bar is a semi-transparent white line whose position and length are
				// fractions of the world size. Its thickness follows the width in portrait and the
				// height in landscape, and the line is shifted down by half that thickness.
				if (The.Application.IsPortraitOrientation) {
					var barBottomPosY = 0.984f * world.Size.Y;
					var barBottomPosX = 0.322f * world.Size.X;
					var barBottomSizeX = 0.356f * world.Size.X;
					var barRadius = 0.014f * world.Size.X;
					RendererWrapper.Current.DrawLine(
						new Vector2(barBottomPosX, barBottomPosY + barRadius / 2),
						new Vector2(barBottomPosX + barBottomSizeX, barBottomPosY + barRadius / 2),
						new Color4(255, 255, 255, 200),
						barRadius, LineCap.Butt);
				} else {
					var barBottomPosY = 0.963f * world.Size.Y;
					var barBottomPosX = 0.375f * world.Size.X;
					var barBottomSizeX = 0.25f * world.Size.X;
					var barRadius = 0.014f * world.Size.Y;
					RendererWrapper.Current.DrawLine(
						new Vector2(barBottomPosX, barBottomPosY + barRadius / 2),
						new Vector2(barBottomPosX + barBottomSizeX, barBottomPosY + barRadius / 2),
						new Color4(255, 255, 255, 200),
						barRadius, LineCap.Butt);
				}
			}
		}

		public void ToggleIPhoneXOvelay()
		{
			iPhoneOverlayVisible = !iPhoneOverlayVisible;
		}

		/// <summary>
		/// Height over width of the current landscape preset, whatever the orientation, e.g. 0.75
		/// for 1024 by 768.
		/// </summary>
		public float AspectRatio => ResolutionPixelValues[resolutionIdx].Y / ResolutionPixelValues[resolutionIdx].X;

		/// <summary>
		/// The index is not checked, so it must lie inside the table; fractional sizes are
		/// truncated to whole pixels.
		/// </summary>
		public Size GetResolution(int index)
		{
			var value = ResolutionPixelValues[index];
			return new Size((int)value.X, (int)value.Y);
		}
	}
}
