/*
 * Extension methods that append one SimpleKeyframe at a given frame, with a value and key
 * function, by passing a one-element array to AddRange.
 */
using Lime;

namespace TravelMatch.Types
{
	public static class AnimatorHelper
	{
		public static void Add<T>(this IKeyframeCollection<T> collection, int frame, T value, SimpleKeyFunction function)
		{
			collection.AddRange(new[] { new SimpleKeyframe<T>(frame, value, function) });
		}

		public static void Add<T>(this IKeyframeCollection collection, int frame, T value, SimpleKeyFunction function)
		{
			collection.AddRange(new[] { new SimpleKeyframe<T>(frame, value, function) });
		}
	}
}
