/*
 * Holds the public settings for one tutorial step: its text, highlight and accent, plus delegates
 * that supply board cell masks, cell size and highlight positions when called.
 */
using System;
using System.Collections.Generic;
using Lime;

namespace Match.Tutorial
{
	[Obsolete("Use TutorialInfo instead")]
	public class TutorialData
	{
		public string Text;
		public Highlight Highlight;
		public Accent Accent;
		public Func<List<Vector2>> BoardCellsMaskFunc;
		public Func<Vector2> BoardCellSizeFunc;
		public Func<Vector2> HighlightPositionFunc;
		public Func<List<Vector2>> CustomHighlightPositionsFunc;
		public Func<float> CustomHighlightPositionsScaleFunc;
		public string CustomHighlightShapeWidgetName;
		public Action<List<Widget>, List<Widget>> CustomHighlightSetupWidgets;
		public Action UnlockHandler;
		public bool ForceLeftHighTarget;
		public bool ForceRightLowTarget;
		public bool IsCentered;
		public bool HideCloseButton;
		/// <summary>
		/// Nullable, so null leaves the highlight angle unset.
		/// </summary>
		public float? PreferedHightlightAngle;
		public bool Intro;
	}
}
