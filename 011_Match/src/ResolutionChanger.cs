/*
 * Sizes the game world and the window for a chosen orientation and screen resolution, and sets up
 * each frame's projection and mouse mapping. The preset resolutions, or the live client size when
 * the window is resizable, maximized or fullscreen, pass through GetCurrentResolution into Update.
 * Update turns that size into a world width, height and scale and writes the size to The.World.
 * Every resolution or orientation change resizes the window first and then calls Update.
 * OnFrameRendering must run before drawing, and OnFrameRendered after it, so overlays are drawn on
 * top.
 */
using System;
using Lime;

namespace Match
{
	public class ResolutionChanger
	{
		/// <summary>
		/// Shared index into the landscape, portrait and name arrays, which all hold ten entries in
		/// matching order.
		/// </summary>
		private int resolutionIdx;
		private float worldWidth;
		private float worldHeight;
		private float worldScale;
		private Vector2 worldSize;
		private bool isPortraitOrientation;
		/// <summary>
		/// Makes sure Update runs once when the first frame is rendered, so the world is sized once
		/// the window exists.
		/// </summary>
		private bool isUpdatedOnFirstRender;
		private ITexture iPhoneXFrame;

		public float DebugViewportScale = 1f;

		public Size Current
		{
			get { return GetCurrentResolution(); }
		}

		public bool IsPortraitOrientation
		{
			get { return isPortraitOrientation; }
			set { SetOrientation(value); }
		}

		public float RealWorldScale { get; private set; }

		public float WorldScale
		{
			get { return worldScale; }
		}

		public static WindowInput Input => The.Window.Input;

		public ResolutionChanger(Vector2 worldSize)
		{
			this.worldSize = worldSize;
		}

		public string GetCurrentResolutionName()
		{
			return null;
		}

		/// <summary>
		/// Keeps the world's short side fixed and stretches the long side by the screen's aspect
		/// ratio. For example, a 960x540 landscape screen gives a ratio of about 1.78, so the world
		/// becomes 1.78 times worldSize.Y wide.
		/// </summary>
		public void Update()
		{
			var res = Current;
			// A zero-sized window, such as a minimized one, would divide by zero below.
			if (res.Width <= 0 || res.Height <= 0) {
				return;
			}
			if (isPortraitOrientation) {
				var ratio = res.Height / (float)res.Width;
				// Aspect ratios narrower than 4:3 are raised to 4:3, so the long side is never
				// shorter than 4/3 of the short side.
				ratio = Mathf.Max(ratio, 4f / 3f);
				worldWidth = worldSize.Y;
				worldHeight = worldSize.Y * ratio;
				worldScale = res.Width / worldSize.X;
				RealWorldScale = res.Width / worldWidth;
			} else {
				var ratio = res.Width / (float)res.Height;
				ratio = Mathf.Max(ratio, 4f / 3f);
				worldWidth = worldSize.Y * ratio;
				worldHeight = worldSize.Y;
				worldScale = res.Height / worldSize.Y;
				RealWorldScale = res.Height / worldHeight;
			}
			// Other code reads the new size through The.World.Size, including OnFrameRendered.
			The.World.Size = new Vector2(worldWidth, worldHeight);
		}

		/// <summary>
		/// Widens the window, without changing its height, until width divided by height reaches
		/// the ratio. If the ratio is null, the lifted comparison is false and the size is kept.
		/// </summary>
		public void SetAspectRatio(float? ratio)
		{
			var newHeight = The.Window.ClientSize.Y;
			var newWidth = The.Window.ClientSize.X;
			var screenHeight = newWidth;

			if (screenHeight < newHeight * ratio) {
				// Adding 1 before truncating rounds the width up, so the ratio is not left just
				// short.
				newWidth = (int)(1 + newHeight * ratio);
			}

			The.Window.ClientSize = new Vector2(newWidth, newHeight);
			Update();
		}

		public void Set(Size size)
		{
			The.Window.ClientSize = (Vector2)size;
		}

		/// <summary>
		/// The landscape and portrait entries at the same index describe the same device, rotated.
		/// </summary>
		private static readonly Size[] resolutionPixelValuesLand = {
			new Size(1024, 768),
			new Size(960, 540),
			new Size(960, 600),
			new Size(800, 480), // Android 4.0.3 devices
			new Size(1024, 720), //Nexus 9
			new Size(1218, 562), //1218 x 562 is iPhone X resolution
			new Size(986, 480), // Galaxy S8
			new Size(796, 556), // iPad Pro 11
			new Size(910, 682), // iPad Pro 12.9
			new Size(960, 640), // iPhone 4S
		};

		private static readonly Size[] resolutionPixelValuesPort = {
			new Size(729, 972),
			new Size(540, 960), 
			new Size(600, 960), 
			new Size(480, 800), // Android 4.0.3 devices
			new Size(768, 976), // Nexus 9
			new Size(375, 812), // 812 x 375 is iPhone X resolution
			new Size(360, 740), // Galaxy S8
			new Size(556, 796), // iPad Pro 11
			new Size(682, 910), // iPad Pro 12.9
			new Size(640, 960), // iPhone 4S
		};

		private static readonly string[] resolutionNames = {
			"4:3 aspect ratio",
			"16:9 aspect ratio",
			"16:10 aspect ratio",
			"Android 4.0.3 devices",
			"Nexus 9",
			"iPhone X",
			"Galaxy S8",
			"iPad Pro 11",
			"iPad Pro 12.9",
			"iPhone 4S"
		};

		public void SwitchToNextScreenResolution()
		{
			// Wraps back to the first preset after the last one.
			resolutionIdx = (resolutionIdx + 1) % resolutionPixelValuesLand.Length;
			The.Window.ClientSize = (Vector2)GetCurrentResolution();
			Logger.Write("Current resolution: " + resolutionNames[resolutionIdx]);
			Update();
		}

		public void SwitchToScreenResolution(string txt)
		{
			int newREs = Array.IndexOf(resolutionNames, txt);
			// Unknown names leave the resolution unchanged and only log a warning.
			if (newREs == -1) {
				Logger.Write(LogLevel.Warning, string.Format("Resolution name \"{0}\" not found.", txt));
				return;
			}
			resolutionIdx = newREs;
			The.Window.ClientSize = (Vector2)GetCurrentResolution();
			Logger.Write("Current resolution: " + resolutionNames[resolutionIdx]);
			Update();
		}

		public void OnFrameRendering()
		{
			if (!isUpdatedOnFirstRender) {
				isUpdatedOnFirstRender = true;
				Update();
			}
			var s = (Size)The.Window.ClientSize;
			var clientPosition = The.Window.ClientPosition;
			// World units per window pixel on each axis.
			var viewportWorldScale = new Vector2(worldWidth / s.Width, worldHeight / s.Height);
			Renderer.SetOrthogonalProjection(0, 0, worldWidth, worldHeight);
			// Maps window mouse coordinates into world coordinates, after subtracting the scaled
			// client position.
			Input.MousePositionTransform =
				Matrix32.Transformation(
					Vector2.Zero, viewportWorldScale, 0, 
					new Vector2(-clientPosition.X * viewportWorldScale.X, -clientPosition.Y * viewportWorldScale.Y)
				);
		}

		public void OnFrameRendered()
		{
			if (GetCurrentResolutionName() == "iPhone X") {
				if (iPhoneXFrame == null) {
					iPhoneXFrame = new SerializableTexture("Shell/Ui/iPhoneXFrame");
				}
				Vector2 frameScale = Vector2.One, offset = Vector2.One;
				float angle = 0.0f;
				// In landscape the frame texture is rotated by a quarter turn and shifted down by
				// the world height. Its axes are scaled so the portrait artwork fills the wide
				// world.
				if (!isPortraitOrientation) {
					frameScale = new Vector2(
						The.World.Size.Y / The.World.Size.X,
						The.World.Size.X / The.World.Size.Y);
					offset = new Vector2(0.0f, The.World.Size.Y);
					angle = -(float)Math.PI / 2f;
				}
				Renderer.Transform1 = Matrix32.Transformation(Vector2.Zero, frameScale, angle, offset);
				Renderer.DrawSprite(
					iPhoneXFrame,
					Color4.White,
					Vector2.Zero,
					The.World.Size,
					Vector2.Zero,
					Vector2.One);
				Renderer.Transform1 = Matrix32.Identity;
				if (isPortraitOrientation) {
					// Draws the home-indicator bar as a thick line along the bottom, sized as
					// fractions of the world.
					float barY = The.World.Size.Y * 0.984f;
					float barX = The.World.Size.X * 0.322f;
					float barWidth = The.World.Size.X * 0.356f;
					float barHeight = The.World.Size.X * 0.014f;
					Renderer.DrawLine(
						new Vector2(barX, barY + barHeight / 2.0f),
						new Vector2(barX + barWidth, barY + barHeight / 2.0f),
						new Color4(255, 255, 255, 200),
						barHeight);
				} else {
					float barY = The.World.Size.Y * 0.963f;
					float barX = The.World.Size.X * 0.375f;
					float barWidth = The.World.Size.X * 0.250f;
					float barHeight = The.World.Size.Y * 0.014f;
					Renderer.DrawLine(
						new Vector2(barX, barY + barHeight / 2.0f),
						new Vector2(barX + barWidth, barY + barHeight / 2.0f),
						new Color4(255, 255, 255, 200),
						barHeight);
				}
			}
		}

		public void ToggleFullscreen()
		{
			The.Window.Fullscreen = !The.Window.Fullscreen;
			Update();
		}

		private void SetOrientation(bool isPortait)
		{
			isPortraitOrientation = isPortait;
			The.Window.ClientSize = (Vector2)GetCurrentResolution();
			Update();
		}

		private Size GetCurrentResolution()
		{
			// Free-sized windows report their real client size instead of a preset.
			if (
				Application.Instance.ResizableWindow ||
				Application.Instance.Maximized ||
				The.Window.Fullscreen
			) {
				return (Size)The.Window.ClientSize;
			}
			var size = isPortraitOrientation
				? resolutionPixelValuesPort[resolutionIdx]
				: resolutionPixelValuesLand[resolutionIdx];
			// Presets are trimmed to at most 4:3 on the short side. For example, portrait 768x976
			// gives 976/4*3 = 732, so the width becomes 732.
			if (isPortraitOrientation) {
				int width = (int)(size.Height / 4f * 3f);
				size = new Size(
					Math.Min(size.Width, width),
					size.Height
				);
			} else {
				int height = (int)(size.Width / 4f * 3f);
				size = new Size(
					size.Width,
					Math.Min(size.Height, height)
				);
			}
			return size;
		}
	}
}
