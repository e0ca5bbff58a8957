/*
 * Dialog that shows a block of text in its txtText node and calls an optional Closed callback
 * before it closes.
 */
using System;
using Lime;

namespace Match
{
	public class LevelCommentsDialog : Dialog
	{
		public Action Closed { get; set; }

		public LevelCommentsDialog() : base("Shell/LevelComments", "Show", Layer.Dialog, true /* movable */, City.Sydney, false) { }

		public override void Close()
		{
			// The callback runs before the base close, while the dialog is still open.
			if (Closed != null) {
				Closed();
			}
			base.Close();
		}

		public string Text
		{
			get {
				return Root ["txtText"].Text;
			}
			set {
				Root ["txtText"].Text = value;
			}
		}
	}
}
