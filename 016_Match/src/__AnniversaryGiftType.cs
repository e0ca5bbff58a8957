/*
 * Anniversary gift kinds, Undefined as zero, including a four-year passport badge.
 */
namespace Match
{
	public enum __AnniversaryGiftType
	{
		Undefined,
		Vouchers,
		PassportBadge,
		PassportBadge4Years,
	}
}
