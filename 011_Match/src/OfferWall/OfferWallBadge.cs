using System;
using System.Collections.Generic;
using Lime;

namespace Match.OfferWall
{
	/// <summary>
	/// City map badge that opens the offer wall while it is available on the city map.
	/// </summary>
	public class OfferWallBadge : Badge
	{
		protected override void InitInternal()
		{
			Root = Node.Load<Widget>("Shell/UiScenes/OfferWallBadge");
			Root.MinMaxSize = Root.Size;
			Root.Visible = false;
			Root["BtnEvent"].Clicked = OnBadgeClick;
		}

		public void OnBadgeClick() => The.OfferWallManager.TryShowOfferWall(OfferWallLocation.CityMap);

		public override bool ShouldShow() => The.OfferWallManager.IsOfferWallAvailable(OfferWallLocation.CityMap);

		public override bool ShouldHide() => !ShouldShow();

		public override void Update(float delta) { }

		public override TimeSpan GetTimeLeft() => new TimeSpan();

		/// <summary>Grows the badge to 1.2 and back over half a second.</summary>
		public IEnumerator<object> ScaleRootTask()
		{
			for (float t = 0; t < 0.5f; t += Task.Current.Delta) {
				Root.Scale = Vector2.One * (1 + 0.2f * Mathf.Sin(Mathf.Pi * t / 0.5f));
				yield return null;
			}
			RestoreSize();
		}

		public void RestoreSize() => Root.Scale = Vector2.One;

		public IEnumerator<object> ShowFirstTimeAnimationTask()
		{
			if (Root.TryRunAnimation("FirstTime")) {
				yield return Root;
			}
		}
	}
}
