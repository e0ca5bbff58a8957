/*
 * Orders the nodes by time left before flattening their badges, skipping null nodes, so
 * GetTimeLeft returns the value of the first badge after sorting.
 */
namespace Match
{
	using System;
	using System.Collections.Generic;
	using System.Linq;

	public class BadgeManagerTimeSortedGroup : IBadgeManagerNode
	{
		readonly List<Badge> badges = new List<Badge>();

		public BadgeManagerTimeSortedGroup(params IBadgeManagerNode[] nodes)
		{
			ArrangeBadges(nodes);
		}

		public BadgeManagerTimeSortedGroup(IEnumerable<IBadgeManagerNode> nodes)
		{
			ArrangeBadges(nodes.ToArray());
		}

		void ArrangeBadges(IBadgeManagerNode[] nodes)
		{
			// A null node maps to a null key, which sorts ahead of every time; the check below
			// then skips it.
			foreach (var node in nodes.OrderBy((node) => node?.GetTimeLeft()))
			{
				if (node != null)
				{
					badges.AddRange(node.GetBadges());
				}
			}
		}

		public Badge[] GetBadges()
		{
			return badges.ToArray();
		}

		public TimeSpan GetTimeLeft()
		{
			return badges[0].GetTimeLeft();
		}
	}
}
