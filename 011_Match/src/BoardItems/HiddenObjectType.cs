/*
 * Lists hidden object types, numbered from Line = 0 in declaration order.
 */
namespace Match.BoardItems
{
	public enum HiddenObjectType
	{
		Line = 0,
		Lightning,
		Bomb,
		Kite,
		Regular,
	}
}
