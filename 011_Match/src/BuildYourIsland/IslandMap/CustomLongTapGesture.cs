using System;
using Lime;

namespace Match.BuildYourIsland.IslandMap
{
	/// <summary>
	/// A press held for Duration seconds without moving more than Threshold pixels is recognized (and runs the given
	/// action); a press released sooner is canceled. The engine's gesture processing raises both.
	/// </summary>
	public class CustomLongTapGesture : Gesture
	{
		public float Duration { get; }
		public float Threshold { get; set; }
		public int ButtonIndex { get; }

		public CustomLongTapGesture(float duration, Action recognized = null, int buttonIndex = 0)
		{
			Duration = duration;
			ButtonIndex = buttonIndex;
			if (recognized != null) {
				Recognized += recognized;
			}
		}
	}
}
