/*
 * Shows a help page in a web browser embedded in the dialog's frame, created after the show step
 * and disposed when the dialog closes.
 */
using System;
using Lime;

namespace Match
{
	using Match;

	public class HQDialog : Dialog
	{
		private Action onBack;
		private WebBrowser browser;

		public HQDialog(Action onBack = null) : base("Shell/HQDialog", "Show", Layer.Dialog, true, City.Sydney, false)
		{
			this.onBack = onBack;
			Root["BtnClose"].Clicked += Close;
		}

		protected override void AfterShow()
		{
			base.AfterShow();

			browser = new WebBrowser(Root["WebBrowserFrame"]);
			var myUrl = "[2017]http://www.publisher.example/blog/help-news-faq-and-videos/".Localize();
			browser.Url = new Uri(myUrl);
		}

		public override void Close()
		{
			browser.UnlinkAndDispose();
			browser = null;
			base.Close();
		}

		protected override bool HandleAndroidBackButton()
		{
			Close();

			// The back callback runs at most once, since it is cleared after use.
			if (onBack != null) {
				onBack();
				onBack = null;
			}

			return true;
		}
	}
}
