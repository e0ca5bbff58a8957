/*
 * Holds one prize's data: its animation name, price, category, optional social request type,
 * resource amount and the handler to run on a win. The constructor only copies its arguments into
 * the fields.
 */
using System;
using Lime;
using Match.ScreensAndDialogs.Map;
using TravelMatch.Types.Configs;
using TravelMatch.Types.Sam;

namespace Match
{
	public class PrizeData
	{
		public string Animation;
		public int Price;
		public Action WinHandler;
		public Social.SocialRequestType? RequestType;
		public int ResourceAmount;
		public PrizeCategory Category;

		public PrizeData(int price, string animation, PrizeCategory category, Social.SocialRequestType? requestType,
			Action winHandler, int resourceAmount = 0)
		{
			Animation = animation;
			Price = price;
			WinHandler = winHandler;
			RequestType = requestType;
			ResourceAmount = resourceAmount;
			Category = category;
		}
	}
}
