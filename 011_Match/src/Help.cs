/*
 * Shows paged help. The page count comes from consecutive PageN markers on the Win widget's
 * default animation. Next and Prev step a page index, which RefreshPage clamps and plays as an
 * animation, and other buttons open external pages in the browser. Closing, by button or by
 * Android back, runs the optional onBack callback.
 */
using Lime;
using System;
using System.IO;

namespace Match
{
	public class Help : Dialog
	{
		readonly int numPages;
		readonly Action onBack;
		int currentPage;

		protected override bool DisableBackgroundRendering => true;

		protected override bool DisableBackgroundUpdating => true;

		public Help(Action onBack = null) :
			base("Shell/Help", "Show", Layer.Dialog, false, DataTracking.PurchaseLocation.None)
		{
			var win = Root["Win"];
			numPages = 0;
			this.onBack = onBack;
			// Counts Page1, Page2 and so on until a marker is missing; with markers Page1 to
			// Page3, numPages ends at 3.
			while (win.DefaultAnimation.Markers.TryFind("Page" + (numPages + 1)) != null) {
				numPages++;
			}
			Root["GoalText"].Text = "[366]Help citizen at level {0}".Localize("26");
			var next = Root["BtnNext"] as Button;
			var prev = Root["BtnPrev"] as Button;
			Root["BtnForum"].Clicked = () => {
				Toolbox.OpenBrowser("http://forums.studio.example/forums/show/4100.page");
			};
			Root["BtnTips"].Clicked = () => {
				Toolbox.OpenBrowser("https://www.studio.example/blog/articles/tips-and-tricks.html");
			};
			Root["BtnFB"].Clicked = () => {
				Toolbox.OpenBrowser("https://www.facebook.com/pages/Example-Game/000000000000000");
			};
			// These three open sections of the same localized page by appending an anchor.
			Root["BtnVideoTips"].Clicked = () => {
				Toolbox.OpenBrowser(Path.Combine("[2017]http://www.dalrivel.com/blog/gummy-drop-help-news-faq-and-videos/".Localize(), "#videos"));
			};
			Root["BtnFAQ"].Clicked = () => {
				Toolbox.OpenBrowser(Path.Combine("[2017]http://www.dalrivel.com/blog/gummy-drop-help-news-faq-and-videos/".Localize(), "#faq"));
			};
			Root["BtnWhatsnew"].Clicked = () => {
				Toolbox.OpenBrowser(Path.Combine("[2017]http://www.dalrivel.com/blog/gummy-drop-help-news-faq-and-videos/".Localize(), "#new"));
			};
			var btnClose = Root["BtnClose"];
			btnClose.HitTestTarget = true;
			btnClose.Clicked = Close;
			currentPage = 0;
			next.Clicked = () => {
				currentPage++;
				RefreshPage();
			};
			prev.Clicked = PrevButton_Clicked;
		}

		void PrevButton_Clicked()
		{
			currentPage--;
			RefreshPage();
		}

		public override void Close()
		{
			onBack.SafeInvoke();
			base.Close();
		}

		protected override bool HandleAndroidBackButton()
		{
			Close();
			return true;
		}

		private void RefreshPage()
		{
			// Clamping absorbs overshoot from Next and Prev: with three pages, Next from index 2
			// goes to 3, clamps back to 2 and replays Page3.
			currentPage = currentPage.Clamp(0, numPages - 1);
			Root["Win"].RunAnimation("Page" + (currentPage + 1));
		}
	}
}
