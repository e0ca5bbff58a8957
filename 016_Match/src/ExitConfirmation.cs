/*
 * A dialog where the Android back button takes the cancel path, and every city gets the same scene
 * path.
 */
using Lime;
using System;

namespace Match
{
	public class ExitConfirmation : Dialog
	{
		System.Action onCancel;
		bool closed;

		protected override bool HandleAndroidBackButton()
		{
			CancelButton_Clicked();
			return true;
		}

		void CancelButton_Clicked()
		{
			// The flag makes repeat cancels do nothing.
			if (!closed) {
				closed = true;
				onCancel.SafeInvoke();
				Close();
			}
		}

		static string GetScenePath(City? city)
		{
			switch (city) {
				default:
					return "Shell/ExitConfirmation.Sam.scene";
			}
		}
	}
}
