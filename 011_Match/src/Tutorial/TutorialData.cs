/*
 * Holds one tutorial step's settings as public fields, with board masks, sizes and highlight
 * positions given as delegates evaluated when read, plus an attribute that ties a handler method
 * to one TutorialType.
 */
using Lime;
using System;
using System.Collections.Generic;

namespace Match.Tutorial
{
    /// <summary>
    /// Any use of this class draws a compiler warning that points to TutorialInfo.
    /// </summary>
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
		public float? PreferedHightlightAngle;
		public bool Intro;
	}

	/// <summary>
	/// Помечает метод обработчиком определённого туториала.
	/// </summary>
	[AttributeUsage(AttributeTargets.Method)]
	public class TutorialHandler : Attribute
	{
		public TutorialType TutorialType { get; protected set; }

		public TutorialHandler(TutorialType tutorialType)
		{
			TutorialType = tutorialType;
		}
	}
}
