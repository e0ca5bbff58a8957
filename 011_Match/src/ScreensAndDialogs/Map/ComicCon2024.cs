/*
 * Event map whose camera is sized to the map height without a 32-unit border. It starts at maximum
 * zoom and trims the border off the horizontal scroll bounds. Until the first key building is
 * built, the right scroll bound is held at a fixed x.
 */
using System.Collections.Generic;

namespace Match.ScreensAndDialogs.Map
{
	public class ComicCon2024 : EventCityMap
	{
		private int borderSize = 32;

		protected override IEnumerator<object> SetupControlsAsync()
		{
			yield return base.SetupControlsAsync();
			if (Camera.CameraTargetWidget != null) {
				Camera.CameraTargetWidget.Scale = new Lime.Vector2(MapScaleMax, MapScaleMax);
			}
		}

		/// <summary>
		/// E.g. a map 1000 high with root height 500 gives (1000 - 64) / 500 = 1.872.
		/// </summary>
		public override float MapScaleMax => (map.Height - borderSize * 2) / RealRootSize().Y;

		public override float MapScaleMin
		{
			get {
				if (The.Application.IsPortraitOrientation && The.Application.LandscapeAspectRatio > 2f) {
					return 0.8f;
				}
				return 1.5f;
			}
		}

		protected override Camera.ScrollMode DefaultScrollingMode => Camera.ScrollMode.HorizontalMixed;

		public override float MaxScrollOffset => 0; // override fixed worldScrollOffset

		public override void CalcScrollMinMax(Lime.Vector2 viewSize, out Lime.Vector2 min, out Lime.Vector2 max, bool addScrollArea = true)
		{
			// viewSize is a copy, so adding the border only changes what the base computes here.
			viewSize.Y += borderSize * 2;
			base.CalcScrollMinMax(viewSize, out min, out max, addScrollArea);
			min.X += MaxScrollOffset + borderSize;
			max.X -= MaxScrollOffset + borderSize;

			var keyBuilds = cityData.KeyBuildings;
			if (keyBuilds.Count > 0 && !keyBuilds[0]) {
				var maxThresh = 4962f; // got via PreciseClick on last level on Playable ComicCon scene 202409250840
				if (maxThresh != max.X) {
					maxThresh -= viewSize.X / 2;
				}
				max.X = Lime.Mathf.Clamp(maxThresh - MaxScrollOffset, min.X + 5, max.X + 10);
			}
		}
	}
}
