/*
 * A dialog that shows settable comment text and calls an optional Closed callback just before the
 * base close runs.
 */
using System;
using Lime;

namespace Match
{
	public class LevelCommentsDialog : Dialog
	{
		public LevelCommentsDialog() : base("Shell/LevelComments", "Show", Layer.Dialog, false) { }

		public override void Close()
		{
			if (Closed != null) {
				Closed();
			}
			base.Close();
		}

		public string Text {
			get { return Root["txtText"].Text; }
			set { Root["txtText"].Text = value; }
		}

		public Action Closed { get; set; }
	}
}
