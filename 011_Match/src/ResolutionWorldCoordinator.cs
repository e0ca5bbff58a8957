/*
 * Keeps the world widget's size in step with the main window, recomputing it on each resolution
 * change after Init subscribes and whenever fit mode is toggled. In fit mode the world takes the
 * window's pixel size. Otherwise the world's short side stays at the preferred landscape height,
 * its long side follows the window's aspect, and the window-to-world factor is stored in
 * WorldScale.
 */
using Lime;

namespace Match
{
	public class ResolutionWorldCoordinator
	{
		#region Instance

		public static readonly ResolutionWorldCoordinator Instance = new ResolutionWorldCoordinator();

		private ResolutionWorldCoordinator() { }

		#endregion

		private bool needFitWorldSizeToWindow;
		public float WorldScale => worldScale; float worldScale = 1;
		private Size worldSizePreferedLandscape;

		public void Init(Size worldSizePreferedLandscape)
		{
			this.worldSizePreferedLandscape = worldSizePreferedLandscape;
			ResolutionExtendedManager.Instance.Subscribe(OnResolutionChanged);
		}

		public bool NeedFitWorldSizeToWindow
		{
			get => needFitWorldSizeToWindow;
			set
			{
				// Setting the same value returns early, so the world is resized only on a real
				// change.
				if (needFitWorldSizeToWindow == value) {
					return;
				}
				needFitWorldSizeToWindow = value;
				ApplyState();
			}
		}

		private void OnResolutionChanged()
		{
			ApplyState();
		}

		private void ApplyState()
		{
			var resolution = ResolutionExtendedManager.Instance.GetMainWindowResolution();
			// Fit mode leaves worldScale at its last computed value.
			if (NeedFitWorldSizeToWindow) {
				((Widget)The.World).Size = new Vector2(resolution.Width, resolution.Height);
			} else {
				// A zero-sized window is skipped, which avoids dividing by zero. Example:
				// preferred height 768 with a 1920 by 1080 landscape window gives a world of 1365
				// by 768 and a scale of 1.40625.
				if (resolution.Width > 0 && resolution.Height > 0) {
					int width, height;
					if (ResolutionExtendedManager.Instance.GetMainWindowOrientationIsPortrait()) {
						width = worldSizePreferedLandscape.Height;
						height = (int)(worldSizePreferedLandscape.Height * ((float)resolution.Height / resolution.Width));
						worldScale = (float)resolution.Width / worldSizePreferedLandscape.Height;
					} else {
						width = (int)(worldSizePreferedLandscape.Height * ((float)resolution.Width / resolution.Height));
						height = worldSizePreferedLandscape.Height;
						worldScale = (float)resolution.Height / worldSizePreferedLandscape.Height;
					}
					((Widget)The.World).Size = new Vector2(width, height);
				}
			}
		}
	}
}
