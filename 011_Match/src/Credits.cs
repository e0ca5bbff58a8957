/*
 * Shows a credits dialog whose text group scrolls upward on its own, can be dragged by the mouse,
 * and wraps around when it leaves its parent. The constructor sizes the group and hooks Update to
 * the root's Updating event. OK and back both close the dialog and then call onClose.
 */
using System;
using Lime;

namespace Match
{
	public class Credits : Dialog
	{
		protected override bool DisableBackgroundRendering => true;
		protected override bool DisableBackgroundUpdating => true;
		private readonly Action onClose;
		private readonly Widget scrollGroup;
		private Vector2? draggingStartMousePos;

		public Credits(Action onClose = null) : base("Shell/Credits", "Show", Layer.Dialog)
		{
			this.onClose = onClose;
			if (The.Application.CurrentLanguage == "JP") {
				foreach (var ts in Root.DescendantsOf<TextStyle>()) {
					// For Japanese, every text style shrinks to 90% and gains one unit of spacing
					// after it.
					ts.Size = ts.Size * 0.9f;
					ts.SpaceAfter = ts.SpaceAfter + 1f;
				}
			}
			scrollGroup = Root["CreditsScrollGroup"];
			// The group's height is the measured height of both rich texts plus 1000 units of
			// padding.
			scrollGroup.Height = (Root["CreditsSGF"] as RichText).MeasureText().Height
				+ (Root["CreditsBFG"] as RichText).MeasureText().Height
				+ 1000f;
			Root["BtnOk"].Clicked = OkButton_Clicked;
			Root.Updating += Update;
		}

		private void Update(float delta)
		{
			if (Input.WasMouseReleased()) {
				draggingStartMousePos = null;
			} else if (Input.WasMousePressed()) {
				draggingStartMousePos = Input.MousePosition;
			}
			if (draggingStartMousePos != null) {
				var p = Input.MousePosition;
				// The group moves by the mouse change since the last frame, and the anchor is then
				// reset so each frame adds only new movement.
				scrollGroup.Y += p.Y - draggingStartMousePos.Value.Y;
				draggingStartMousePos = p;
			} else {
				// Without a drag, the group auto-scrolls upward at 200 units per second.
				scrollGroup.Y -= delta * 200;
			}
			// looping
			var outer = scrollGroup.Parent.AsWidget;
			if (scrollGroup.Y > outer.Height) {
				// With an outer height of 800 and a group height of 3000, a Y of 801 becomes
				// -2999, just inside the lower bound.
				scrollGroup.Y -= outer.Height + scrollGroup.Height;
			} else if (scrollGroup.Y < -scrollGroup.Height) {
				scrollGroup.Y += outer.Height + scrollGroup.Height;
			}
			scrollGroup.X = outer.Width / 2;
		}

		private void OkButton_Clicked()
		{
			Close();
			onClose.SafeInvoke();
		}

		protected override bool HandleAndroidBackButton()
		{
			OkButton_Clicked();
			return true;
		}
	}
}
