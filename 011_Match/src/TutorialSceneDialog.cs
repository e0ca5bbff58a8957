using System;
using Lime;
using TravelMatch.Types.Sam;

namespace Match
{
	/// <summary>The overlay that a TutorialScene shows: Sam, the text and the highlight groups of the placement's frame.</summary>
	public class TutorialSceneDialog : Dialog
	{
		private readonly IText textWidget;
		public Action Closing;
		public Action Shown;
		public Action OrientationChanged;
		public Action CloseRequested;
		public readonly Tutorial.TutorialType TutorialType = Tutorial.TutorialTypeExtensions.LastCheckedTutorialType;

		public string Text
		{
			get { return textWidget.Text; }
			set { textWidget.Text = value; }
		}

		public TutorialSceneDialog(Frame proto, Layer layer, string text, SamSkin samSkin, SamAnimation samAnimation)
			: base(proto, "Show", layer, cloneProto: false)
		{
			Sam.Clip(proto);
			Sam.ApplySkin(proto, samSkin).Animate(samAnimation.ToString());
			textWidget = (IText)proto["Text"];
			textWidget.Text = text;
			textWidget.OverflowMode = TextOverflowMode.Ellipsis;
			proto.Anchors = Anchors.Left | Anchors.Right | Anchors.Top | Anchors.Bottom;
			Root.Tag = "$Dialog_TutorialScene";
			OnAfterShow += () => Shown?.Invoke();
		}

		protected override bool NeedToAdjustForNotch(bool portrait) => false;
		protected override bool NeedToConsiderHomeBar(bool portrait) => false;

		/// <summary>With cheats on, back skips the tutorial.</summary>
		protected override bool HandleAndroidBackButton()
		{
			if (Toolbox.CheatsEnabled() && CloseRequested != null) {
				CloseRequested();
				return true;
			}
			return base.HandleAndroidBackButton();
		}

		/// <summary>Immediate closes without the hide animation.</summary>
		public void Close(bool immediate = false)
		{
			Closing?.Invoke();
			Close(immediate ? null : "Hide");
		}

		protected override void OnOrientationChanged()
		{
			base.OnOrientationChanged();
			OrientationChanged?.Invoke();
		}
	}
}
