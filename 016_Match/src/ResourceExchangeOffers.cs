/*
 * Saved exchange offers: gold offers for selling resources and a green gem priced in tech, science
 * and art. Each set records when it was generated.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;

namespace Match
{
	[ProtoContract]
	public class ResourceExchangeSellOffer
	{
		[ProtoMember(1)]
		public ExchangeDialog.Resource ResourceType;

		[ProtoMember(2)]
		public int OffersGold;
	}

	[ProtoContract]
	public class ResourceExchangeSellOffers
	{
		[ProtoMember(1)]
		public List<ResourceExchangeSellOffer> Offers = new List<ResourceExchangeSellOffer>();

		[ProtoMember(2)]
		public DateTime GeneratedTimeStamp;
	}

	[ProtoContract]
	public class GreenGemExchangeOffer
	{
		[ProtoMember(1)]
		public int CostTech;

		[ProtoMember(2)]
		public int CostScience;

		[ProtoMember(3)]
		public int CostArt;

		[ProtoMember(4)]
		public DateTime GeneratedTimeStamp;
	}
}
