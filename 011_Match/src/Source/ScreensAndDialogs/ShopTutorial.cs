/*
 * Enum that picks the shop tutorial variant: general, resources, or resources with a trade center.
 */
using Lime;
using Match;
using System.Collections.Concurrent;

namespace Match.Source.ScreensAndDialogs
{
	public enum ShopTutorial
	{
		General,
		Resources,
		ResourcesWithTradeCenter
	}
}
