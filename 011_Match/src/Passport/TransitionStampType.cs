/*
 * Internal enum that tells an arrival stamp from a departure stamp.
 */
using Lime;
using Yuzu;
using System.Collections.Concurrent;

namespace Match.Passport
{
	internal enum TransitionStampType
	{
		Arrival,
		Departure,
	}
}
