/*
 * Cascade event settings: enable switch, name, unlock range, type, thresholds with reward lists,
 * the collected marble kind and the minimum number of completed levels. Only Enabled is settable.
 */
using System.Collections.Generic;
using ProtoBuf;
using Yuzu;

namespace Match.Events
{
	public interface ICascadeEventConfig
	{
		bool Enabled { get; set; }
		string Name { get;  }
		UnlockRange UnlockRange { get; }
		CascadeEventType Type { get; }
		int[] Thresholds { get; }
		List<RewardList> Rewards { get; }
		ItemKind CollectedMarble { get; }
		int MinLevelsCompleted { get; }
		bool SydneyResourceCutEnabled { get; }
	}
}
