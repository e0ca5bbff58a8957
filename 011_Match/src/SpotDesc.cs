/*
 * Plain data pairing a level with the resources a spot gives and requires.
 */
using Yuzu;
using Lime;

namespace Match
{
		public class SpotDesc
		{
				public int Level;
				public Resources Gives;
				public Resources Requires;
		}
}
