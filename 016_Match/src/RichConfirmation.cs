/*
 * Modal alert dialog that shows a message with OK and optional Cancel buttons. The constructor
 * skins the scene for the city and swaps decorative layers for special cities. It then wires both
 * buttons to close the dialog and run the caller's callback. The Android back button follows the
 * same path as Cancel.
 */
using System;
using Lime;

namespace Match
{
	public class RichConfirmation : Dialog
	{
		bool canCancel;
		Action onCancel;

		public RichConfirmation(City city, string text, Action onOk, bool cancelButtonVisible = true, Action onCancel = null)
			: base("Shell/Confirmation.Rich.scene", "Show", Layer.Alert, true, city, false)
		{
			Sam.Clip(Root);
			Sam.ApplySkin(Root, city.GetSamSkin(), Sam.Animation.Static);
			// Reef and Everest each dispose the other's overlay and hide the default shade.
			if (city.IsReef())
			{
				Root["ShadeIce"].UnlinkAndDispose();
				Root["BigBarrierReef"].Visible = true;
				Root["Shade"].Visible = false;
			}
			if (city.IsEverest())
			{
				Root["BigBarrierReef"].UnlinkAndDispose();
				Root["ShadeIce"].Visible = true;
				Root["Shade"].Visible = false;
			}
			if (city.IsLasVegas())
			{
				Root["Bet"].Text = LVKB00.Model.GetBet(LVKB00.Model.GetCurrentLevelIndex()).ToString();
				// Tier animation counts down from 4: level index 1 plays "LasVegasTier3".
				Root["Tier"].RunAnimation("LasVegasTier" + (4 - LVKB00.Model.GetCurrentLevelIndex()));
				Root["BigBarrierReef"].UnlinkAndDispose();
				Root["ShadeIce"].UnlinkAndDispose();
				Root["Win"].Markers["Start"].CustomAction += () => Root["Win"].RunAnimation("LasVegas");
			}

			// Kept so the back button runs onCancel only when a Cancel button was offered.
			this.canCancel = cancelButtonVisible;
			this.onCancel = onCancel;

			Root["Text"].Text = text;
			Root["BtnOk"].Clicked = () =>
			{
				Close();
				onOk.SafeInvoke();
			};
			Root["BtnCancel"].Visible = cancelButtonVisible;
			Root["BtnCancel"].Clicked = () =>
			{
				Close();
				onCancel.SafeInvoke();
			};
		}

		protected override bool NeedToAdjustForNotch(bool portrait)
		{
			return false;
		}

		protected override bool HandleAndroidBackButton()
		{
			// Closes even when cancelling is disallowed, and returns true in both cases.
			Close();
			if (canCancel)
				onCancel.SafeInvoke();
			return true;
		}

	}
}
