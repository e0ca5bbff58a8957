/*
 * Shop types, with Unknown = 0 as the default.
 */
namespace Match
{
	public enum ShopType
	{
		Unknown = 0,
		City,
		Globe,
		Island,
		Vouchers,
		Avatars
	}
}
