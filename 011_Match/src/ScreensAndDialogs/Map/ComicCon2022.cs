/*
 * An event map framed by a 32-unit border. Its maximum scale makes the map height, less both
 * borders, fill the root height. Scrolling stops near x 4962 until the first key building is
 * built.
 */
using Lime;
using System.Collections.Generic;

namespace Match.ScreensAndDialogs.Map
{
	public class ComicCon2022 : EventCityMap
	{
		private int borderSize = 32;

		protected override IEnumerator<object> SetupControlsAsync()
		{
			yield return base.SetupControlsAsync();
			if (Camera.CameraTargetWidget != null)
				Camera.CameraTargetWidget.Scale = new Vector2(MapScaleMax, MapScaleMax);
		}

		/// <summary>
		/// Example: a map 1600 high gives 1536 divided by the root height.
		/// </summary>
		public override float MapScaleMax => ((float)map.Height - borderSize * 2) / RealRootSize().Y;

		public override float MapScaleMin
		{
			get
			{
				if (The.Application.IsPortraitOrientation && The.Application.LandscapeAspectRatio > 2f)
					return 0.8f;
				return 1.5f;
			}
		}

		protected override Camera.ScrollMode DefaultScrollingMode => Camera.ScrollMode.HorizontalMixed;
		public override float MaxScrollOffset => 50;

		public override void CalcScrollMinMax(Vector2 viewSize, out Vector2 min, out Vector2 max, bool addScrollArea = true)
		{
			// The view is grown by both borders before the base limits are computed, and the
			// horizontal edges are then pulled in by the border plus the offset.
			viewSize.Y += borderSize * 2;
			base.CalcScrollMinMax(viewSize, out min, out max, addScrollArea);
			min.X += MaxScrollOffset + borderSize ;
			max.X -= MaxScrollOffset + borderSize;
			var kbAnims = cityData.KeyBuildings;

            // The cap applies only while the first key building exists and is unbuilt; otherwise
            // the base limits stand.
            if (kbAnims.Count > 0 && !kbAnims[0])
			{
				var windowOverflow = 4962f;
				if (windowOverflow != max.X)
					windowOverflow -= viewSize.X / 2f;

				max.X = Mathf.Clamp(windowOverflow - MaxScrollOffset, min.X + 5f, max.X + 10f);
			}
		}
	}
}
