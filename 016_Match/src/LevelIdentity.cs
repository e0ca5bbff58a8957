using System;
using Lime;

namespace Match
{
	public class LevelIdentity
	{
		public City City;
		public int Index;
		public int SubIndex;

		// LV specific variables. lasVegasKBIndex == -1 means that this level isn't LV
		public int lasVegasKBIndex = -1;

	}
}
