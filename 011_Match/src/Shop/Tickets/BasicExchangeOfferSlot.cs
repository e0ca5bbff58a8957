/*
 * Abstract base for offer slots paid with a resource; after the shared offer setup it writes the
 * localized resource value into ResourceCount. Subclasses name the lacking resource through
 * GetLackResourceTypes, and RunNotEnoughAni returns a wait for the not-enough animation.
 */
using System.Collections.Generic;
using Lime;
using Match.BuildYourIsland;
using static Match.BuildYourIsland.EconomyManager;
using Match.Components;

namespace Match.Shop.Tickets
{
	public abstract class BasicExchangeOfferSlot : BasicOfferSlot, ILackIndicatorSlot
	{
		public BasicExchangeOfferSlot(IResourceOfferModel offer, EventQueue eventQueue) : base(offer, eventQueue)
		{
		}

		protected override IEnumerator<object> InitializeTask()
		{
			yield return base.InitializeTask();
			Root["ResourceCount"].Text = Offer.Resource.Localize();
		}
		
		public WaitPredicate RunNotEnoughAni()
		{
			IAnimation animation = Root.RunAnimation("NotEnoughAni", "NotEnoughAni");
			return Task.WaitForAnimation(animation);
		}

		public abstract IEnumerable<ResourceType> GetLackResourceTypes();
	}
}
