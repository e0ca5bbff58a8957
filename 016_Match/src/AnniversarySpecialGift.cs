/*
 * Anniversary gift choice: None as the zero default, or a passport badge.
 */
namespace Match
{
	public enum AnniversarySpecialGift
	{
		None,
		PassportBadge
	}
}
