using System.Collections.Generic;

namespace Match
{
	public static partial class Toolbox
	{
		/// <summary>An item of the list picked by the given generator, so a seeded generator repeats its picks.</summary>
		public static T Random<T>(this IList<T> list, System.Random random) => list[random.Next(list.Count)];
	}
}
