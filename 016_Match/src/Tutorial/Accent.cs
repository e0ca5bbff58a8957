/*
 * Enumerates tutorial accent modes; Default is zero, so an unset field holds it.
 */
using Lime;

namespace Match.Tutorial
{
	public enum Accent
	{
		Default,
		Enabled,
		EnabledDoubleSize,
		Disabled
	}
}
