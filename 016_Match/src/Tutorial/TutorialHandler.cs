/*
 * Attribute that tags a method with the TutorialType it handles.
 */
using System;

namespace Match.Tutorial
{
	[AttributeUsage(AttributeTargets.Method)]
	public class TutorialHandler : Attribute
	{
		/// <summary>
		/// Set only by the constructor or subclasses.
		/// </summary>
		public TutorialType TutorialType { get; protected set; }

		public TutorialHandler (TutorialType tutorialType)
		{
			this.TutorialType = tutorialType;
		}
	}
}
