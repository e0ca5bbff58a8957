/*
 * Shows a help dialog with an embedded web browser. The browser is created after the show step and
 * disposed whenever the dialog closes.
 */
using Lime;
using System;

namespace Match
{
	public class HQDialog : Dialog
	{
		private Action onBack;
		private WebBrowser browser;

		public HQDialog(Action onBack = null)
		:base(@"Shell/HQDialog", animation: "Show", layer: Layer.Dialog, purchaseLocation: DataTracking.PurchaseLocation.None)
		{
			this.onBack = onBack;
			var btnClose = Root["BtnClose"];
			// Closes without running onBack.
			btnClose.Clicked += Close;
		}

		protected override void AfterShow()
		{
			base.AfterShow();
			browser = new WebBrowser(Root["WebBrowserFrame"]) {
				Url = new Uri("[2017]http://www.dalrivel.com/blog/gummy-drop-help-news-faq-and-videos/".Localize()),
			};
		}

		/// <summary>
		/// Browser is null until AfterShow runs, and after a previous Close.
		/// </summary>
		public override void Close()
		{
			if (browser != null) {
				browser.UnlinkAndDispose();
			}
			browser = null;
			base.Close();
		}

		protected override bool HandleAndroidBackButton()
		{
			Close();
			// Only the back-button path runs onBack, and clearing it keeps a repeated press from
			// running it twice.
			if (onBack != null) {
				onBack.Invoke();
				onBack = null;
			}
			return true;
		}
	}
}
