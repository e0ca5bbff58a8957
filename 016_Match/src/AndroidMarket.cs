/*
 * Names the two Android store targets, Google and Amazon.
 */
using Lime;

namespace Match
{
	public enum AndroidMarket
	{
		Google,
		Amazon
	}
}
