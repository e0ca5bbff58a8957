using System.Collections.Generic;
using Lime;

namespace Match.ScreensAndDialogs.Map
{
	/// <summary>Keeps the positions worked out for the bubbles over map items; a new map clears them.</summary>
	public class MapBubblePositionCalculator
	{
		private static MapBubblePositionCalculator instance;
		private readonly Dictionary<Widget, Vector2> positions = new Dictionary<Widget, Vector2>();

		public static MapBubblePositionCalculator GetInstance() => instance ??= new MapBubblePositionCalculator();

		public void Clear() => positions.Clear();
	}
}
