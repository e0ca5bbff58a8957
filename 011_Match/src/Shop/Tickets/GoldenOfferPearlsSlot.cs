/*
 * Pearls-priced variant of the Ticket Mania golden offer slot, using the same scene as the IAP
 * slot but the Pearls PurchaseType look. As a plain BasicSlot, it does all setup in InitializeTask
 * itself: duration and price text, showing the slot, and a button that enqueues a SlotClicked
 * event. Pearls are reported as the lacking resource, and the Run methods return waits for the
 * purchase, tutorial or not-enough animations.
 */
using System.Collections;
using System.Collections.Generic;
using Lime;
using Match.BuildYourIsland;
using Match.BuildYourIsland.Animations;
using Match.Components;
using Match.Tutorial;

namespace Match.Shop.Tickets
{
	public class GoldenOfferPearlsSlot : BasicSlot, ILackIndicatorSlot, IGoldenOfferSlot
	{
		protected override string ScenePath => "Shell/UiScenes/Shop/TicketsFrame/TicketManiaGoldenOffer";

		private EventQueue eventQueue;

		public ShowHide ShowHideAni { get; private set; }

		public GoldenOfferPearlsSlot(EventQueue eventQueue)
		{
			this.eventQueue = eventQueue;
		}

		protected override IEnumerator<object> InitializeTask()
		{
			Root.Id = "GoldenOfferPearlsSlot";

			ShowHideAni = new ShowHide(Root);
			// Same duration rule as the IAP slot: the tutorial duration applies until the free
			// golden offer tutorial has been shown, and only whole hours are displayed.
			var duration = TutorialTypeExtensions.IsShown(TutorialType.TicketManiaGoldenOfferFree) ? The.EventManager.TicketMania.Config.GoldenOfferDuration : The.EventManager.TicketMania.Config.TutorialGoldenOfferDuration;
			(Root["Description"] as IText).SetLocalizeArguments($"{(int)duration.TotalHours}");
			(Root["PearlsPrice"] as IText).SetLocalizeArguments($"{The.EventManager.TicketMania.Config.GoldenOfferPrice}");
			Root.RunAnimation("Pearls", "PurchaseType");
			ShowHideAni.Show(true);

			(Root["Btn"] as Widget).Clicked += () => eventQueue.Enqueue(new SlotClicked<GoldenOfferPearlsSlot> { Value = this });	
			yield break;
		}

		public WaitPredicate RunPurchaseAnimation()
		{
			return Task.WaitForAnimation(Root.RunAnimation("Run", "PurchaseAni"));
		}

		public WaitPredicate RunTutorialFreeAnimation()
		{
			return Task.WaitForAnimation(Root.RunAnimation("Run", "TutorialFree"));
		}

		public WaitPredicate RunNotEnoughAni()
		{
			return Task.WaitForAnimation(Root.RunAnimation("Run", "NotEnoughAni"));
		}

		public IEnumerable<ResourceType> GetLackResourceTypes()
		{
			yield return ResourceType.Pearls;
		}
	}
}
