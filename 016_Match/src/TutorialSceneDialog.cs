using Lime;
using System;
using System.Collections.Generic;
using System.Linq;
using Match.Tutorial;

namespace Match
{
	/// <summary>
	/// Maps the data-side Highlight enum onto the scene enum; unknown values map to None.
	/// </summary>
	public static class TutorialEnumsExtensions
	{
		public static TutorialHighlight ToTutorialHighlight(this Highlight h)
		{
			switch (h)
			{
				case Highlight.Arrow:
					return TutorialHighlight.Arrow;
				case Highlight.DoubleArrow:
					return TutorialHighlight.DoubleArrow;
				case Highlight.DownArrow:
					return TutorialHighlight.DownArrow;
				case Highlight.FingerDown:
					return TutorialHighlight.FingerDown;
				case Highlight.FingerUp:
					return TutorialHighlight.FingerUp;
				case Highlight.PinchInArrow:
					return TutorialHighlight.PinchInArrow;
				case Highlight.PinchOutArrow:
					return TutorialHighlight.PinchOutArrow;
				case Highlight.RotationArrow:
					return TutorialHighlight.RotationArrow;
				default:
					return TutorialHighlight.None;
			}
		}
	}

	/// <summary>
	/// Settings for one tutorial scene step: text, placement, highlight, accent and callbacks that
	/// compute target geometry.
	/// </summary>
	public class TutorialInfo
	{
		public string Text;
		public Func<string> GetText;
		public bool EnableCloseButton;
		public bool Intro;
		public bool UpdateHighlightEveryFrame;
		public TutorialPlacement? ForcePlacement;
		public TutorialSize? ForceSize;
		public TutorialHighlight Highlight;
		public TutorialAccent Accent;
		public TutorialCloseMode CloseMode;
		public TutorialBackgroundDim DimMode;
		public Sam.Animation? SamAnimation;
		public float CompulsoryShowTime;
		public Widget ForceInputSource;
		public float PointRadius;

		/// <summary>
		/// GetText takes precedence over Text; the result is never null.
		/// </summary>
		public string SafeText => (GetText != null ? GetText() : Text) ?? string.Empty;

		public static TutorialInfo FromTutorialData(TutorialData data)
		{
			// Data with a cell mask is not converted; callers get null and must handle that form
			// another way.
			if (data.BoardCellsMaskFunc != null) { return null; }

			var t = new TutorialInfo();
			t.Text = data.Text;
			t.Highlight = data.Highlight.ToTutorialHighlight();
			t.CalcTargetPoint = data.HighlightPositionFunc;
			// Highlight position comes from a callback, so it is refreshed every frame.
			t.UpdateHighlightEveryFrame = true;
			t.Intro = data.Intro;

			if (data.PreferedHightlightAngle != null)
			{
				// The angle is copied into a local so the callback returns a fixed value.
				float angle = data.PreferedHightlightAngle.Value;
				t.CalcHighlightRotationAngle = () => angle;
			}

			// Only one placement applies; the left-high flag takes precedence over right-low, then
			// centered.
			if (data.ForceLeftHighTarget) { t.ForcePlacement = TutorialPlacement.Bottom; }
			else if (data.ForceRightLowTarget) { t.ForcePlacement = TutorialPlacement.Top; }
			else if (data.IsCentered) { t.ForcePlacement = TutorialPlacement.Center; }

			switch (data.Accent)
			{
				case Match.Tutorial.Accent.Disabled:
					t.Accent = TutorialAccent.None;
					break;
				case Match.Tutorial.Accent.Enabled:
					t.Accent = TutorialAccent.Circle;
					break;
				case Match.Tutorial.Accent.EnabledDoubleSize:
					t.Accent = TutorialAccent.CircleLarge;
					break;
				default:
					// When no accent is specified, arrow highlights get a circle accent and all
					// other highlights get none.
					if (t.Highlight == TutorialHighlight.Arrow || t.Highlight == TutorialHighlight.DoubleArrow)
					{
						t.Accent = TutorialAccent.Circle;
					}
					else { t.Accent = TutorialAccent.None; }
					break;
			}

			return t;
		}

		public Func<Vector2> CalcTargetPoint;
		public Func<Rectangle> CalcTargetRect;
		public Func<Vector2> CalcHighlightOffset;
		public Func<Vector2[]> CalcCellMask;
		public Func<Vector2> CalcCellSize;
		public Func<float> CalcCircleAccentRadius;
		public float CircleAccentRadius = 150;
		public float FadeInSpeed = 1f;
		public float FadeOutSpeed = 1f;
		public Func<float> CalcHighlightRotationAngle;
		public Func<Vector2[]> CalcTargetPoints;
		public Func<Rectangle[]> CalcTargetRects;

		public Action<TutorialScene> ReleaseCallback;
		public Action<TutorialScene> AccentAreaHitCallback;
	}

	/// <summary>
	/// Overlay dialog for tutorial text, raising Shown after the show animation finishes or, with
	/// no Show marker, on the next task step.
	/// </summary>
	public class TutorialSceneDialog : Dialog 
	{
		private IText textWidget;
		private const string ShowAnimationName = "Show";
		public Action Closing;
		public Action Shown;
		public Action OrientationChanged;
		public Action CloseRequested;

		public string Text 
		{
			get {return textWidget.Text;}
			set {textWidget.Text = value;}
		}

		public TutorialSceneDialog(Frame proto,
			Layer layer,
			string text,
			Sam.Skin samSkin,
			Sam.Animation samAnimation)
			: base(proto, "Show", layer, suppressCarnival:true, includeInPool:false)
		{
			// The skin is applied to the passed frame before the text node is read from it.
			Sam.Clip(proto);
			Sam.ApplySkin(proto, samSkin, samAnimation);

			textWidget = proto["Text"] as IText;
			textWidget.Text = text;
			textWidget.OverflowMode = TextOverflowMode.Ellipsis;

			proto.Anchors = Anchors.Left | Anchors.Right | Anchors.Top | Anchors.Bottom;
			Root.Tag = "$Dialog_TutorialScene";

			// Without a Show marker, AnimationStopped would never fire, so Shown is scheduled
			// instead.
			if (Root.Markers.Any(m => m.Id == ShowAnimationName))
			{
				Root.AnimationStopped += () => Shown?.Invoke();
			}
			else {
				Root.Tasks.Add(RunWithDelay(0, Shown));
			}
		}

		private IEnumerator<object> RunWithDelay(float delay, Action action)
		{
			yield return delay;
			action?.Invoke();
		}

		protected override bool NeedToAdjustForNotch(bool portrait) => false;
		protected override bool NeedToConsiderHomeBar(bool portrait) => false;

		/// <summary>
		/// With cheats enabled, back skips the tutorial through CloseRequested rather than using
		/// the default handling.
		/// </summary>
		protected override bool HandleAndroidBackButton()
		{
			if (Toolbox.CheatsEnabled() && CloseRequested != null)
			{
				CloseRequested.Invoke();
				return true;
			}
			return base.HandleAndroidBackButton();
		}

		/// <summary>
		/// Closing is raised in both cases; immediate hides without playing the close animation.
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
