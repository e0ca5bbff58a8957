/*
 * Gift box kinds: Tier0 is 0, Tier8 is 8, Easy 9 and Hard 10.
 */
namespace Match.RewardDialogs.New
{
	public enum GiftBoxType
	{
		Tier0 = 0,
		Tier1,
		Tier2,
		Tier3,
		Tier4,
		Tier5,
		Tier6,
		Tier7,
		Tier8,
		Easy,
		Hard
	}
}
