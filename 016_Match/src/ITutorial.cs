/*
 * Tutorial contract: Closed reports state, Close takes an optional immediate flag defaulting
 * false.
 */
using Lime;
using Yuzu;

namespace Match
{
	public interface ITutorial
	{
		bool Closed { get; }
		void Close(bool immediate = false);
	}
}
