/*
 * Describes a generated resource offer: its resources, price, unlock range, generating index, type
 * and purchase index.
 */
using ProtoBuf;

namespace Match.CityResourceOfferPack
{
	public interface IOfferProgress
	{
		Resources Resources { get; }
		int Price { get; }
		UnlockRange UnlockRange { get; }
		int GeneratedForKbIndex { get; }
		OfferType Type { get; }
		int PurchaseIndex { get; }
	}

	/// <summary>
	/// Serialized with protobuf using implicit values Coins = 0 and IAP = 1, so reordering the
	/// members changes stored data.
	/// </summary>
	[ProtoContract]
	public enum OfferType
	{
		[ProtoEnum]
		Coins,
		[ProtoEnum]
		IAP
	}
}
