/*
 * Base for promo dialogs that offer a "hide reminder" tick box. Initialization wires the box to
 * flip a flag and play the matching animation. Closing with the box ticked stamps the current time
 * into the subclass's PopupProgress as its omission date.
 */
using System.Collections.Generic;
using Lime;

namespace Match.Source.ScreensAndDialogs
{
	public abstract class CommonPromoAsyncDialog : AsyncDialog
	{
		private bool hideRemainder;
		protected abstract PopupProgress PopupProgress { get; }
		
		public CommonPromoAsyncDialog(string path, string showAni = "Show",
			DataTracking.PurchaseLocation purchaseLocation = DataTracking.PurchaseLocation.Promo)
			: base(path, showAni, purchaseLocation: purchaseLocation)
		{
			StartLoading();
		}

		protected override IEnumerator<object> InitializeTask()
		{
			var checkGroup = Root["HideReminderCheckGroup"];
			checkGroup.Visible = true;
			var check = checkGroup["Check"];
			checkGroup["BtnCheck"].Clicked = () =>
			{
				// Clicks are ignored while the tick animation is still playing, so the flag cannot
				// drift out of step with what the box shows.
				if (check.DefaultAnimation.IsRunning)
				{
					return;
				}
				hideRemainder = !hideRemainder;
				check.RunAnimation(hideRemainder ? "Check" : "Uncheck");
			};
			yield break;
		}
		
		public override void Close()
		{
			if (hideRemainder)
			{
				// Only a ticked box writes the date. Closing unticked leaves any earlier omission
				// date in place.
				PopupProgress.OmissionDate = TimeServer.GetTime();
			}
			base.Close();
		}
	}
}
