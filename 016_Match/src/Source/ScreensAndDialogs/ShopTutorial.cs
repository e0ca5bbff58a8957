/*
 * Shop tutorial variants; General is zero, the other two cover resources.
 */
namespace Match.Source.ScreensAndDialogs
{
	public enum ShopTutorial
	{
		General,
		Resources,
		ResourcesWithTradeCenter,
	}
}
