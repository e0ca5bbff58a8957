/*
 * Starter pack offer badge with a countdown. The root starts at zero height, and the content
 * starts at zero scale. SizeUpdateTask sets the root's height every frame from the content's
 * height times its horizontal scale. This lets a scale animation on the content grow the badge's
 * slot. CanBeShown starts false when badge progress is missing or not yet shown, and Show then
 * uses the ShowFirstTime animation.
 */
using System;
using System.Collections.Generic;
using Lime;

namespace Match
{
	public class StarterPackBadge : Badge
	{
		private Widget timerWidget;
		private Widget content;

		public bool CanBeShown { get; set; } = true;

		protected override BadgeProgress BadgeProgress => The.Progress.StarterPackBadgeProgress;

		public StarterPackBadge()
		{
			// With CanBeShown false, ShouldShow stays false until a caller sets it true.
			if(BadgeProgress == null || !BadgeProgress.Shown) {
				CanBeShown = false;
			}
		}

		protected override void InitInternal()
		{
			Root = Node.Load<Widget>("Shell/UiScenes/StarterPackBadge");
			Root.MinMaxSize = Root.Size;
			Root.Visible = false;
			timerWidget = Root["Timer"];
			content = Root["BtnStarterPack"];
			content.Scale = Vector2.Zero;
			Root.Size = new Vector2(Root.Size.X, 0);
			// Advance(0) applies the first height at once.
			Root.Tasks.Add(SizeUpdateTask).Advance(0);
			(timerWidget as IText).OverflowMode = TextOverflowMode.Minify;

			content.Clicked = () => {
				// Clicking does nothing once the pack is purchased, unless it is forced active;
				// otherwise an offer is created after the shop is ready.
				if (The.Application.StarterPackActiveForcedly ||
				    !The.Progress.IsPurchased("StarterPack")) {
					ShopBuilder.CheckIfReadyAndContinue(() => {
						var starterPackOffer = new StarterPackOffer();
					});
				}
			};
		}

		public override bool ShouldShow()
		{
			return The.Progress.CanOfferStarterPackInShop() && CanBeShown;
		}

		public override bool ShouldHide()
		{
			// CanBeShown is not checked here, so setting it false does not hide a badge that is
			// already shown.
			return !The.Progress.CanOfferStarterPackInShop();
		}

		public override void Show()
		{
			if (BadgeProgress == null || !BadgeProgress.Shown) {
				showAni = "ShowFirstTime";
			}

			base.Show();
		}

		public override void Update(float delta)
		{
			var timeLeft = GetTimeLeft();
			timerWidget.Text = Toolbox.GetFormattedTime((long)timeLeft.TotalSeconds, true);
		}

		public override TimeSpan GetTimeLeft()
		{
			// Not clamped: this is negative once the end time has passed.
			return The.Progress.StarterPackOfferEndTime - TimeServer.GetTime();
		}

		private IEnumerator<object> SizeUpdateTask()
		{
			float delta = content.Size.Y * content.Scale.Y - Root.Size.Y;
			while (true) {
				// For example, content 100 high with scale 0.5 gives the root a height of 50.
				var height = content.Size.Y * content.Scale.X - delta;
				Root.MinMaxSize = Root.Size = new Vector2(Root.Size.X, height);
				yield return null;
			}
		}
	}
}
