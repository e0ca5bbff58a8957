/*
 * Flattens the badges of the given nodes into one list in the order given, skipping null nodes;
 * GetTimeLeft returns the first badge's value and throws if the list is empty.
 */
namespace Match
{
	using System;
	using System.Collections.Generic;

	public class BadgeManagerGroup : IBadgeManagerNode
	{
		readonly List<Badge> badges = new List<Badge>();

		public BadgeManagerGroup(params IBadgeManagerNode[] nodes)
		{
			ArrangeBadges(nodes);
		}

		public BadgeManagerGroup(IEnumerable<IBadgeManagerNode> nodes)
		{
			ArrangeBadges(nodes);
		}

		void ArrangeBadges(IEnumerable<IBadgeManagerNode> nodes)
		{
			foreach (var node in nodes)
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
