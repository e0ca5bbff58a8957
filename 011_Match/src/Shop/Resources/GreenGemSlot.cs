/*
 * Green gem slot paid for with up to three resources whose costs come from the progress gem offer.
 * Costs are packed into the Res1 to Res3 widgets in Tech, Science, Art order, skipping any zero
 * cost, and RunNotEnoughAni repeats that order to find the right widget. UpdateVisuals refreshes
 * the price and the Enough state. PriceUpdateLocked holds the shown price still during the
 * purchase animation until a marker in the price button's animation clears it.
 */
using System;
using System.Collections.Generic;
using Lime;
using Match.BuildYourIsland;
using Match.Components;

namespace Match.Shop.Resources
{
	public class GreenGemSlot : BasicSlot, IUpdatableSlot, ILackIndicatorSlot
	{
		/// <summary>
		/// While true, UpdatePrice leaves the displayed costs as they are.
		/// </summary>
		public bool PriceUpdateLocked;

		private List<Widget> resourcePriceWidgets;
		private bool tipShown;

		private Widget tipGroup;
		private Widget priceGroup;

		private City city;
		private EventQueue eventQueue;

		protected override string ScenePath => "Shell/UiScenes/Shop/ResourcesFrame/ResGreenGem";

		public int TechCost => The.Progress.GemOffer.CostTech;

		public int ScienceCost => The.Progress.GemOffer.CostScience;

		public int ArtCost => The.Progress.GemOffer.CostArt;

		public GreenGemSlot(City city, BuildYourIsland.EventQueue eventQueue)
		{
			this.city = city;
			this.eventQueue = eventQueue;
		}

		protected override IEnumerator<object> InitializeTask()
		{
			Root.Id = "DailyOffersUpgrade";
			tipGroup = Root["GreenGemTipGroup"];
			priceGroup = Root["PriceGroup"];
			resourcePriceWidgets = new List<Widget>
			{
				priceGroup["ResWidgetsGroup/Res1"],
				priceGroup["ResWidgetsGroup/Res2"],
				priceGroup["ResWidgetsGroup/Res3"],
			};

			// tipShown starts false, so this returns at once without running Hide.
			ToggleTip(false);

			// Both buttons share one handler, so info and close taps enqueue the same toggle
			// event.
			Action onTipPressed = () => eventQueue.Enqueue(new GreenGemToggleClicked { Value = this });
			Root["BtnInfo"].Clicked += onTipPressed;
			Root["BtnCloseTip"].Clicked += onTipPressed;

			UpdatePrice();

            Root["Btn"].Clicked += () => eventQueue.Enqueue(new SlotClicked<GreenGemSlot> { Value = this });

            yield break;
		}

		public void UpdateVisuals()
		{
			UpdatePrice();

			var enoughResourcesToProduce = IsEnoughResourcesToProduce();
			foreach (var ni in resourcePriceWidgets)
			{
				var animation = enoughResourcesToProduce ? "Enough" : "NotEnough";
				ni.RunAnimation(animation);
			}

			priceGroup["BtnVisual"].RunAnimation(enoughResourcesToProduce ? "Enough" : "NotEnough", "PriceGroup");
		}

		public Lime.WaitPredicate ToggleTip(bool? show = null)
		{
			// A null argument flips the current state; asking for the state already shown returns
			// a completed predicate and runs no animation.
			show = show ?? !tipShown;
			if (tipShown == show)
			{
				return TaskExtensions.CompletedPredicate;
			}

			tipShown = show.Value;

			return Task.WaitForAnimation(tipGroup.RunAnimation(tipShown ? "Show" : "Hide"));
		}

		private void UpdatePrice()
		{
			if (PriceUpdateLocked)
			{
				return;
			}

			var shownResourcesCount = 0;

			if (TechCost > 0)
			{
				resourcePriceWidgets[shownResourcesCount]["IconGroup"].RunAnimation("Tech");
				resourcePriceWidgets[shownResourcesCount]["Amount"].Text = TechCost.Localize();
				shownResourcesCount++;
			}

			if (ScienceCost > 0)
			{
				resourcePriceWidgets[shownResourcesCount]["IconGroup"].RunAnimation("Science");
				resourcePriceWidgets[shownResourcesCount]["Amount"].Text = ScienceCost.Localize();
				shownResourcesCount++;
			}

			if (ArtCost > 0)
			{
				resourcePriceWidgets[shownResourcesCount]["IconGroup"].RunAnimation("Art");
				resourcePriceWidgets[shownResourcesCount]["Amount"].Text = ArtCost.Localize();
				shownResourcesCount++;
			}

            // Example: Tech 0, Science 5, Art 3 fills Res1 with Science and Res2 with Art, so
            // shownResourcesCount is 2 and the group runs animation "2" in landscape.
            priceGroup.RunAnimation(The.Application.IsPortraitOrientation ? "Portrait" : shownResourcesCount.ToString());
			priceGroup["BtnVisual/ResWidgetsGroup"].RunAnimation(shownResourcesCount.ToString());
		}

		public bool IsEnoughResourcesToProduce()
		{
			// A zero cost counts as met, so an offer whose costs are all zero is always
			// affordable.
			return (TechCost > 0 ? The.Progress.GetCityData(city).TechResources >= TechCost : true)
				&& (ScienceCost > 0 ? The.Progress.GetCityData(city).ScienceResources >= ScienceCost : true)
				&& (ArtCost > 0 ? The.Progress.GetCityData(city).ArtResources >= ArtCost : true);
		}

		public Lime.WaitPredicate RunNotEnoughAni()
		{
			var widgetsWithLackedResources = new List<Widget>();
			int resourceCount = 0;
			if (TechCost > 0)
			{
				if (The.Progress.GetCityData(city).TechResources < TechCost)
				{
					widgetsWithLackedResources.Add(resourcePriceWidgets[resourceCount]);
				}
				// The index advances for every priced resource, even one the city can afford,
				// which keeps it aligned with UpdatePrice; with Tech 10 and 20 owned, and Science
				// 5 and 2 owned, only Res2 plays NotEnoughAni.
				resourceCount++;
			}
			if (ScienceCost > 0)
			{
				if (The.Progress.GetCityData(city).ScienceResources < ScienceCost)
				{
					widgetsWithLackedResources.Add(resourcePriceWidgets[resourceCount]);
				}
				resourceCount++;
			}
			if (ArtCost > 0)
			{
				if (The.Progress.GetCityData(city).ArtResources < ArtCost)
				{
					widgetsWithLackedResources.Add(resourcePriceWidgets[resourceCount]);
				}
				resourceCount++;
			}
			foreach (var node in widgetsWithLackedResources)
			{
				node.RunAnimation("NotEnoughAni", "NotEnoughAni");
			}
			return Task.WaitForAnimation(Root.RunAnimation("NotEnoughAni", "NotEnoughAni"));
		}

		public IEnumerator<object> RunPurchaseAnimationTask(FlyingObjectAnimation.FlyingObjectAnimationBuilder builder)
		{
			var gemGroup = Root["ResGemGroup"];
			builder = builder.Prototype(gemGroup)
				.StartPoint(gemGroup)
				.AnimationName("StartFlight")
				.ClonePreparation((w) =>
				{
					w.Visible = true;
					// The flying clone is made visible and the original gem hidden, so only the
					// moving copy is seen until GemShow.
					gemGroup.Visible = false;
				});

			// Locking before the drill stops UpdateVisuals from swapping the price while the gem
			// is still flying.
			PriceUpdateLocked = true;

			yield return Root["DrillAni" + (The.Application.IsPortraitOrientation ? "Portrait" : "Landscape")].RunAnimation("Start");

			yield return builder.Build().RunTask();

			gemGroup.Visible = true;
			gemGroup.RunAnimation("GemShow");

			var priceBtn = Root["PriceGroup/BtnVisual"];
			// The lock is released at the PriceHidden marker, so a new price is filled in only
			// once the old one is out of view.
			priceBtn.DefaultAnimation.Markers["PriceHidden"].CustomAction = () => PriceUpdateLocked = false;
			yield return priceBtn.RunAnimation("ChangePrice");
		}

		public IEnumerable<Match.Components.ResourceType> GetLackResourceTypes()
		{
			// Yields in Tech, Science, Art order; an empty sequence means nothing is lacking.
			if (TechCost > 0 && The.Progress.GetCityData(city).TechResources < TechCost)
			{
				yield return Match.Components.ResourceType.Tech;
			}

			if (ScienceCost > 0 && The.Progress.GetCityData(city).ScienceResources < ScienceCost)
			{
				yield return Match.Components.ResourceType.Science;
			}

			if (ArtCost > 0 && The.Progress.GetCityData(city).ArtResources < ArtCost)
			{
				yield return Match.Components.ResourceType.Art;
			}
		}
	}
}
