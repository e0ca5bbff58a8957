/*
 * Holds the built-in version string as a compile-time constant.
 */
using Lime;

namespace Match
{
	public class Version
	{
		public const string BuildInVersion = "4.89.2";
	}
}
