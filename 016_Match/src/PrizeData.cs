/*
 * Holds a prize's price, animation name, category, optional social request type, win callback and
 * resource amount, all set by the constructor, with the resource amount defaulting to zero.
 */
using Match.Social;
using System;

namespace Match
{
	public class PrizeData
	{
		public string Animation;
		public int Price;
		public Action WinHandler;
		public SocialRequestType? RequestType;
		public int ResourceAmount;
		public PrizeCategory Category;

		public PrizeData(
			int price,
			string animation,
			PrizeCategory category,
			SocialRequestType? requestType,
			Action winHandler,
			int resourceAmount = 0)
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
