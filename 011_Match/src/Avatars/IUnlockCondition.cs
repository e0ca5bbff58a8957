/*
 * Describes a condition that reports whether it is met, along with goal and tag strings.
 */
using Lime;
using Yuzu;
using System.Collections.Concurrent;
using Match;
using Match.BFGServices;

namespace Match.Avatars
{
	public interface IUnlockCondition
	{
		bool IsSatisfied { get; }
		string Goal { get; }
		string Tag { get; }
	}
}
