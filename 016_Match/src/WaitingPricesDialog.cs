using System;
using Lime;

namespace Match
{
	/// <summary>
	/// Shows a window with the "Wait" button, which closes it.
	/// Automatically closes when all requered prices are received.
	/// Invokes Succeeded delegate prior to closing.
	/// Shows an alert dialog if receiving prices finished without all of them.
	/// </summary>
	class WaitingPricesDialog : Dialog
	{
		public Action Succeeded;

		public WaitingPricesDialog() : base("Shell/Wait", "Show")
		{
			Root["Dialog"].RunAnimation("WaitCancel");
			Root["CloseBtn"].Clicked = () => { if (!IsClosed) { Close(); } };
			Root.Updating += delta =>
				{
					// Guards against closing twice once a close happened from the button or a
					// price event.
					if(IsClosed)
					{
						return;
					}
					if (ShopBuilder.AreAllRequiredPricesReceived())
					{
						Close();
						// Invoked after Close, so the handler is already detached when Succeeded
						// runs.
						Succeeded.SafeInvoke();
					}
				};
			BFGPurchaseManager.FinishedReceivingPrices += FinishedReceivingPrices;
		}

		public override void Close()
		{
			// Detach before closing so a later price event cannot close this dialog again or raise
			// a second alert.
			BFGPurchaseManager.FinishedReceivingPrices -= FinishedReceivingPrices;
			base.Close();
		}

		void FinishedReceivingPrices()
		{
			// Only the failure case is handled here; success is detected by the per-frame check.
			if(!ShopBuilder.AreAllRequiredPricesReceived())
			{
				Close();
				new AlertDialog("[760]The store is currently unavailable. Please try again later.");
			}
		}
	}
}
