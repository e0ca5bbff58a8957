/*
 * Shows a text block inside a vertically scrolling ListView. The constructor moves the Info widget
 * into the list. On every update the text width is set to the frame width minus the slider width
 * and 10. Each orientation change remeasures the text height and refreshes the list.
 */
using Lime;

namespace Match
{
	public class WhatsNew : Dialog
	{
		#region Variables

		private Widget info = null;
		private ListView listView = null;

		#endregion

		public WhatsNew()
			: base("Shell/WhatsNew", "Show", Layer.Dialog, true, City.Sydney, false, DataTracking.PurchaseLocation.None)
		{
			Root["BtnOk"].Clicked = Close;

			info = Root["Info"];
			info.Unlink();
			var slider = Root["SliderGroup"] as Widget;

			listView = new ListView(Root["ScrollBContainer"] as Frame, slider,
				ScrollDirection.Vertical, false);
			listView.Add(info);

			Root.Updating += (d) =>
			{
				info.Width = listView.Frame.Width - slider.Width - 10;
				listView.ForceShowSlider(1.0f);
			};

			Sam.ApplySkin(Root);

			OnOrientationChanged();
		}

		protected override void OnOrientationChanged()
		{
			base.OnOrientationChanged();
			Refresh();
		}

		private void Refresh()
		{
			if (info != null)
			{
				Root.Update(0);
				// Setting the height from the measured text lets the list scroll over the full
				// text.
				info.Height = (info as IText).MeasureText().Height;
				listView.Refresh();
			}
		}
	}
}
