/*
 * Pairs conversion-offer configs with store products, and answers questions about offer sets and
 * purchases. Purchases.ConversionOffers maps each set type to its product array. That array is
 * used for set lookups and for building offer models. Purchase state is read from
 * The.Progress.ConversionOffersProgress. ConversionOfferEconomy keeps no state of its own, so
 * every call reflects the current progress.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lime;
using Match.ScreensAndDialogs.Map;
using Match.ScreensAndDialogs.Map.Offers;
using TravelMatch.Types.Components;

namespace Match.Events
{
	public class ConversionOfferModel
	{
		public ConversionOfferConfig OfferConfig { get; set; }
		public Product Product { get; set; }

		public bool IsAvailable
		{
			// The offer is available until the product's ShortId appears in the purchased-offer
			// list.
			get { return !The.Progress.ConversionOffersProgress.PurchasedOfferIds.Contains(Product.ShortId); }
		}
	}

	/// <summary>
	/// Conversion offer logic that affects other game services and logic 
	/// </summary>
	public class ConversionOfferEconomy
	{
		public bool IsLastPurchaseIsConversionOffer()
		{
			GameProgress progress = The.Progress;

			// With no recorded transactions there is no last purchase to compare against.
			if(progress.NumTransactions == 0)
				return false;

			// Ties count as a conversion offer, because the comparison is greater-or-equal.
			return (DateTime) progress.ConversionOffersProgress.LastOfferPurchaseDate >= progress.LastPurchaseTime;
		}

		public bool IsLastPurchasedOfferMatchType(ConversionOfferSetType type)
		{
			ConversionOffersProgress progress = The.Progress.ConversionOffersProgress;

			if(progress.LastPurchasedOfferId == null)
				return false;

			// The loop only acts on the entry whose key equals type, so the result is whether the
			// last purchased ShortId belongs to that one set.
			foreach(KeyValuePair<ConversionOfferSetType, Product[]> offerSetPair in Purchases.ConversionOffers) {
				if(offerSetPair.Key != type)
					continue;

				if(EnumerateProducts(offerSetPair.Key).Select(p => p.ShortId).Contains(progress.LastPurchasedOfferId))
					return true;
			}

			return false;
		}

		public IEnumerable<ConversionOfferModel> GenerateOffersForSet(ConversionOfferSetType type,
			ConversionOffersSetConfig setConfig)
		{
			// EnumerateProducts uses the dictionary indexer, so a set type with no entry throws
			// KeyNotFoundException.
			Product[] products = EnumerateProducts(type);
			int index = 0;

			foreach(ConversionOfferConfig offerConfig in setConfig.Content) {

				Product product = products[index];

				yield return new ConversionOfferModel
				{
					OfferConfig = offerConfig,
					Product = product,
				};

				// The sequence is lazy and stops at the shorter of configs and products. For
				// example, three configs and two products yield two models, and two configs and
				// three products also yield two.
				if (++index == products.Length)
					break;
			}
		}

		public bool HasProductInCurrentSet(Product product)
		{
			ConversionOfferSetType type = The.Progress.ConversionOffersProgress.CurrentConversionOfferSetType;
			return HasProductInSet(product, type);
		}

		public bool HasProductInSet(Product product, ConversionOfferSetType setType)
		{
			// None is treated as an empty set without touching the product dictionary.
			if(setType == ConversionOfferSetType.None)
				return false;

			Product[] products = EnumerateProducts(setType);
			return products.Contains((string)product);
		}

		public bool IsProductFromConversionOffers(Product product)
		{
			return HasProductInSet(product, ConversionOfferSetType.Primary)
				|| HasProductInSet(product, ConversionOfferSetType.Secondary)
				|| HasProductInSet(product, ConversionOfferSetType.Reconversion);
		}

		public ConversionOfferModel GetOfferByProduct(Product product)
		{
			// First throws InvalidOperationException when no model in the current set holds this
			// exact Product instance, because the match is by reference, not by value.
			return The.EventManager.ConversionOffers.CurrentSet.GetOfferModels().First(m => ReferenceEquals(m.Product, product));
		}

		public static bool IsProductPurchased(Product product)
		{
			return The.Progress.ConversionOffersProgress.PurchasedOfferIds.Contains(product.ShortId);
		}

		private Product[] EnumerateProducts(ConversionOfferSetType type)
		{
			return Purchases.ConversionOffers[type];
		}
	}
}
