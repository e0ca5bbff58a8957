using System;
using System.Collections.Generic;
using Lime;
using ProtoBuf;
using Yuzu;

namespace Match.Events
{
	[ProtoContract]
	public class ConversionOffersProgress : ICloneable
	{
		/// <summary>
		/// Trigger for start offer event
		/// </summary>
		[ProtoMember(1), YuzuMember]
		public ProtoDateTime ActivationDate;

		/// <summary>
		/// List of purchased payment ids
		/// </summary>
		[ProtoMember(3), YuzuMember]
		public List<string> PurchasedOfferIds = new List<string>();

		/// <summary>
		/// Current stage in conversion offers. I.e. first sales, second sales
		/// </summary>
		[ProtoMember(2), YuzuMember]
		public ConversionOfferSetType CurrentConversionOfferSetType;

		/// <summary>
		/// Trigger for start of cooldown
		/// </summary>
		[ProtoMember(5), YuzuMember]
		public ProtoDateTime AllOffersPurchaseDate = new ProtoDateTime();

		/// <summary>
		/// Offer shortId for
		/// </summary>
		[ProtoMember(4), YuzuMember]
		public string LastPurchasedOfferId;

		[ProtoMember(6), YuzuMember]
		public ProtoDateTime LastOfferPurchaseDate = new ProtoDateTime();

		[ProtoMember(7), YuzuMember]
		public bool ShouldDeactivateEvent;

		[ProtoMember(8), YuzuMember]
		public BadgeProgress BadgeProgress = new BadgeProgress();
		
		[ProtoMember(9), YuzuMember]
		public ProtoDateTime LastFeatureScreenPopupTime = new ProtoDateTime();

		[ProtoMember(10), YuzuMember] 
		public bool HasSeenOffers;
		
		[System.CodeDom.Compiler.GeneratedCode("DeepCloneGenerator", "0.0.1")]
		public ConversionOffersProgress DeepClone()
		{
			var result = (ConversionOffersProgress) MemberwiseClone();
			if (ActivationDate != null) {
				result.ActivationDate = (ProtoDateTime)ActivationDate.Clone();
			}
			if (PurchasedOfferIds != null) {
				result.PurchasedOfferIds = new global::System.Collections.Generic.List<string>(PurchasedOfferIds.Count);
				foreach (var purchasedOfferIdsSrcItem in PurchasedOfferIds) {
					result.PurchasedOfferIds.Add(purchasedOfferIdsSrcItem);
				}
			}
			if (AllOffersPurchaseDate != null) {
				result.AllOffersPurchaseDate = (ProtoDateTime)AllOffersPurchaseDate.Clone();
			}
			if (LastOfferPurchaseDate != null) {
				result.LastOfferPurchaseDate = (ProtoDateTime)LastOfferPurchaseDate.Clone();
			}
			result.BadgeProgress = this.BadgeProgress == null ? null : this.BadgeProgress.DeepClone();
			if (LastFeatureScreenPopupTime != null) {
				result.LastFeatureScreenPopupTime = (ProtoDateTime)LastFeatureScreenPopupTime.Clone();
			}
			return result;
		}
		
		[System.CodeDom.Compiler.GeneratedCode("DeepCloneGenerator", "0.0.1")]
		object ICloneable.Clone()
		{
			return DeepClone();
		}
	}
}
