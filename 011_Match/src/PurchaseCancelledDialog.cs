/*
 * Shows a purchase-cancelled notice with an OK button. A static flag keeps a second notice from
 * appearing while one is up; any duplicate hides itself at once.
 */
using Lime;
using System;

namespace Match
{
	public class PurchaseCancelledDialog : Dialog
	{
		private static bool isShown;

		public event Action Closed;
		
		public PurchaseCancelledDialog() : base("Shell/Wait", "Show", Layer.Options, false)
		{
			if (isShown) {
				Hide(null);
				Closed.SafeInvoke();
				return;
			}
			isShown = true;
			Root["Dialog"].RunAnimation("PurchaseCancelled");
			Root["BtnOk"].Clicked = () => HandleAndroidBackButton();
		}

		protected override bool HandleAndroidBackButton()
		{
			isShown = false;
			Hide("Hide");
			Closed.SafeInvoke();
			return true;
		}
	}
}
