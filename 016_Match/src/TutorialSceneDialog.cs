/*
 * A tutorial dialog that shows one line of text and configures the passed frame directly (skin,
 * text and anchors), with cloneProto set to false. Shown fires when the root's animation stops if
 * the scene has a Show marker, and otherwise from a task that yields once. Callers hook Closing,
 * OrientationChanged and CloseRequested to react to closing, to rotation and to a back press while
 * cheats are enabled.
 */
using Lime;
using System;
using System.Collections.Generic;
using System.Linq;
using Match.Tutorial;

namespace Match
{
	public class TutorialSceneDialog : Dialog 
	{
		private IText textWidget;
		private const string ShowAnimationName = "Show";
		public Action Closing;
		public Action Shown;
		public Action OrientationChanged;
		public Action CloseRequested;
		/// <summary>
		/// Takes whichever tutorial type was last checked at the moment of construction.
		/// </summary>
		public readonly TutorialType TutorialType = TutorialTypeExtensions.LastCheckedTutorialType;

		public string Text 
		{
			get {return textWidget.Text;}
			set {textWidget.Text = value;}
		}

		public TutorialSceneDialog(Frame proto,
			Layer layer,
			string text,
			TravelMatch.Types.Sam.SamSkin samSkin,
			TravelMatch.Types.Sam.SamAnimation samAnimation)
			: base(proto, "Show", layer, cloneProto: false)
		{
			Sam.Clip(proto);
			Sam.ApplySkin(proto, samSkin).Animate(samAnimation.ToString());

			textWidget = proto["Text"] as IText;
			textWidget.Text = text;
			textWidget.OverflowMode = TextOverflowMode.Ellipsis;

			proto.Anchors = Anchors.Left | Anchors.Right | Anchors.Top | Anchors.Bottom;
			Root.Tag = "$Dialog_TutorialScene";

			if (Root.Markers.Any(m => m.Id == ShowAnimationName))
			{
				Root.AnimationStopped += () => Shown?.Invoke();
			}
			else {
				Root.Tasks.Add(RunWithDelay(0, () => Shown?.Invoke()));
			}
		}

		private IEnumerator<object> RunWithDelay(float delay, Action action)
		{
			yield return delay;
			action?.Invoke();
		}

		protected override bool NeedToAdjustForNotch(bool portrait) => false;
		protected override bool NeedToConsiderHomeBar(bool portrait) => false;

		protected override bool HandleAndroidBackButton()
		{
			// When cheats are on and a handler is attached, the back press is handed to
			// CloseRequested instead of the base handling.
			if (Toolbox.CheatsEnabled() && CloseRequested != null)
			{
				CloseRequested.Invoke();
				return true;
			}
			return base.HandleAndroidBackButton();
		}

		/// <summary>
		/// Closing fires before either path, and immediate uses Hide instead of base.Close.
		/// </summary>
		public void Close(bool immediate = false)
		{
			Closing?.Invoke();
			if (immediate) { Hide(); }
			else { base.Close(); }
		}

		protected override void OnOrientationChanged()
		{
			base.OnOrientationChanged();
			OrientationChanged?.Invoke();
		}
	}
}
