/*
 * Dialog with character text and a close button; closing can first fly travel vouchers toward a
 * caller-given world point. The closing flag makes repeated clicks or back presses act once.
 * Closed fires after hiding on both paths, and VouchersFlyFinished fires only after the flight.
 */
using System;
using System.Collections.Generic;
using Lime;

namespace Match
{
	public class GlobalMapSecretary : Dialog
	{
		private bool closing;

		public Action Closed;

		public Action VouchersFlyFinished;

		public Vector2 VouchersFlyTargetPoint;

		private Widget voucherFlyingGroup;

		/// <summary>
		/// Backed directly by the flying group's visibility, so it needs the constructor to have
		/// found that group.
		/// </summary>
		public bool FlyVouchers
		{
			set
			{
				voucherFlyingGroup.Visible = value;
			}
			get
			{
				return voucherFlyingGroup.Visible;
			}
		}

		public GlobalMapSecretary(string text) :
			base("Shell/GlobalMapSecretary.Sam", "Show", Layer.Dialog, true, City.Sydney, false)
		{
			Sam.Clip(Root);
			Sam.ApplySkin(Root, Sam.Skin.Auto, Sam.Animation.Static);
			voucherFlyingGroup = Root["TravelVoucherFlying"];
			((IText)Root["Text"]).OverflowMode = TextOverflowMode.Minify;
			Root["Text"].Text = text;
			Root["BtnClose"].Clicked = CloseButton_Clicked;
		}

		protected override bool HandleAndroidBackButton()
		{
			CloseButton_Clicked();
			return true;
		}

		void CloseButton_Clicked()
		{
			if (closing)
			{
				return;
			}

			closing = true;
			if (FlyVouchers)
			{
				Root.Tasks.Add(FlyVouchersAndCloseTask());
			}
			else
			{
				Hide("Hide");
				Closed.SafeInvoke();
			}
		}

		IEnumerator<object> FlyVouchersAndCloseTask()
		{
			Widget spline = voucherFlyingGroup["Spline"];
			SplinePoint targetPoint = spline.Find<SplinePoint>("End");
			var m = spline.LocalToWorldTransform;
			m = m.CalcInversed();
			// Converts the world target into the spline's local space, then divides by its size,
			// giving a point relative to the spline's size for the End spline point.
			targetPoint.Position = m.TransformVector(VouchersFlyTargetPoint) / spline.Size;
			voucherFlyingGroup.RunAnimation("Start");
			yield return voucherFlyingGroup;
			VouchersFlyFinished.SafeInvoke();
			yield return 0.3f;
			Hide("Hide");
			Closed.SafeInvoke();
		}
	}
}
