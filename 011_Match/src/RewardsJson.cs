/*
 * Property bags for a rewards list, each reward having a type string and an integer amount.
 */
using System.Collections.Generic;

namespace Match
{
	public class RewardsJson
	{
		public List<RewardJson> rewards { get; set; }
	}

	public class RewardJson
	{
		public string type { get; set; }
		public int amount { get; set; }
	}
}
