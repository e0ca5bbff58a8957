using System;

namespace Match
{
	/// <summary>
	/// The carrier's information page, shown by China builds in place of the language list; closing it calls onClose.
	/// </summary>
	public class CarrierInfo : Dialog
	{
		readonly Action onClose;

		public CarrierInfo(Action onClose) : base("Shell/CarrierInfo")
		{
			this.onClose = onClose;
			Root["BtnClose"].Clicked = CloseButton_Clicked;
		}

		protected override bool HandleAndroidBackButton()
		{
			CloseButton_Clicked();
			return true;
		}

		void CloseButton_Clicked()
		{
			onClose.SafeInvoke();
			Close();
		}
	}
}
