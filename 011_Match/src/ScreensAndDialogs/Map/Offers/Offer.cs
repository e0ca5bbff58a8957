/*
 * Shows map offers that trade the city's required resources for offered ones at a given level. The
 * constructor builds an Id from the city id and the level. It derives a Done, Hidden or Available
 * state from progress, fills the deal bubble and the green-gem indicator, then plays the animation
 * for that state. Clicking the character toggles the bubble. Ok either records the trade and
 * deducts the required resources, or plays not-enough animations under a world lock. Close may ask
 * for a hint. Results go out through events that the owner subscribes to.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lime;
using TravelMatch.Types.Components;

namespace Match.ScreensAndDialogs.Map.Offers
{
	/// <summary>
	/// Hidden covers offers above the player's progress, Available covers offers that can be
	/// clicked, and Done covers offers whose Id is in AcceptedMapOffers.
	/// </summary>
	public enum OfferState
	{
		Hidden,
		Available,
		Done
	}

	/// <summary>
	/// Level places the offer in the level tens-band logic. The parameterless constructor leaves
	/// the resource fields at their defaults.
	/// </summary>
	public class OfferConfig
	{
		public int Level;
		public Resources OfferedResources;
		public Resources RequiredResources;

		public OfferConfig(int level, Resources offeredResources, Resources requiredResources)
		{
			Level = level;
			OfferedResources = offeredResources;
			RequiredResources = requiredResources;
		}

		public OfferConfig()
		{
		}
	}

	public class Offer
	{
		/// <summary>
		/// Raised from the character button when the level before the offer is not yet completed.
		/// </summary>
		public event Action ClickedWhenUnavailable;
		/// <summary>
		/// Raised on close when the city lacks resources, with the offer level and the full
		/// requirement.
		/// </summary>
		public event Action<int, Resources> AdditionalResourcesHintRequested;
		/// <summary>
		/// Raised after the not-enough animations, with the lacking amounts.
		/// </summary>
		public event Action<Resources> HandleLackOfResourcesRequested;
		/// <summary>
		/// Raised on acceptance with the DropContainer widget and the offered resources; this class
		/// only subtracts the required resources, so handing out the offered ones is up to
		/// subscribers.
		/// </summary>
		public event Action<Widget, Resources> OfferAccepted;

		public readonly string Id;
		public readonly Widget Widget;
		public readonly OfferConfig Config;
		public OfferState State;
		public readonly Widget CharacterButton;

		readonly City city;
		/// <summary>
		/// Maps a level index to a key-building number; it is read with Level − 1 in
		/// SetupAvailableState.
		/// </summary>
		readonly Dictionary<int, int> branches;
		readonly Widget resBar;

		bool bubbleVisible;
		Widget dealBubble;
		/// <summary>
		/// Bubble resource widgets keyed by the names from GetNameValuePairs; ResourceLackTask
		/// looks up lacking resources here.
		/// </summary>
		Dictionary<string, Widget> requiredResourcesWidgets;

		public Offer(OfferConfig config, Widget widget, City city, Dictionary<int, int> branches, 
			Widget resBar)
		{
			Config = config;
			Widget = widget;
			this.city = city;
			this.branches = branches;
			this.resBar = resBar;
			// The Id ties this offer to AcceptedMapOffers, so it must stay stable for a given city
			// and level.
			Id = city.Id() + "Offer" + config.Level;

			// State is computed before the bubble and animations are set up, because
			// SetupGeneralState depends on it.
			State = DetermineState();
			CharacterButton = Widget["Btn"];

			SetupDealBubble();
			SetupGreenGemIndication();

			// Culling bounds for the character widget are a fixed rectangle around its origin.
			MapViewCullerHelper.AttachViewCuller(Widget["Character"], 0f).Bounds = new Rectangle(-100, -200, 100, 100);
			SetupGeneralState();
		}

		private void SetupGeneralState()
		{
			switch (State) {
				case OfferState.Done:
					Widget.RunAnimation("Done");
					break;

				case OfferState.Hidden:
					Widget.RunAnimation("Hidden");
					break;

				case OfferState.Available:
					SetupAvailableState();
					break;
			}
		}

		/// <summary>
		/// Done offers are excluded; Hidden and Available both count as valid.
		/// </summary>
		public bool IsValidResorceLocation()
		{
			switch (State) {
			case OfferState.Hidden:
			case OfferState.Available:
				return true;
			}
			return false;
		}

		private void SetupAvailableState()
		{
			// Shown is skipped if it is already the running marker, so rebuilding does not restart
			// it.
			if (Widget.DefaultAnimation.RunningMarkerId != "Shown")
				Widget.RunAnimation("Shown");

			CharacterButton.DraggableClicked(ClickOffer);
			Widget["BtnClose"].DraggableClicked(ClickCloseButton);
			Widget["BtnOk"].Clicked = ClickOkButton;

			int keyBuildingNumber;
			// Levels without a branch entry use −1, so IsLevelCompleted receives −2 as its
			// key-building argument.
			if (!branches.TryGetValue(Config.Level - 1, out keyBuildingNumber)) {
				keyBuildingNumber = -1;
			}

			var data = The.Progress.GetCityData(city);

			// While the previous level is not completed, a click raises ClickedWhenUnavailable
			// instead of toggling the bubble. If the level's key building is not built, the widget
			// is also shown hidden.
			if (!data.IsLevelCompleted(Config.Level - 1, keyBuildingNumber - 1)) {
				CharacterButton.Clicked = () => ClickedWhenUnavailable?.Invoke();;
				// The key building for an offer comes from the level's tens band. For example,
				// Level 25 gives r = 2 and checks key building 1. In a city where IsSydneyNew
				// holds, r becomes 3 and key building 2 is checked. Level 5 gives r = 0 outside
				// Sydney, and no check is made.
				int r = Config.Level / 10;

				if (city.IsSydneyNew()) {
					r += 1;
				}

				if((r != 0) && !data.IsKeyBuildingConstructed(r - 1)) {
					Widget.RunAnimation("Hidden");
				}
			}
		}

		/// <summary>
		/// Plays Show only for a Hidden offer whose band key building (same r as above) equals
		/// buildingId. It does not change State and returns false on every path.
		/// </summary>
		public bool ShowAfterKeyBuildingBuilt(int buildingId)
		{
			if (State != OfferState.Hidden)
				return false;
			

			int r = Config.Level / 10;

			if (city.IsSydneyNew()) {
				r += 1;
			}
			if (buildingId != r - 1)
				return false;

			Widget.RunAnimation("Show");

			return false;
		}

		private void ClickOffer()
		{
			bubbleVisible = !bubbleVisible;
			UpdateDealBubbleAnimation();
		}

		private void ClickCloseButton()
		{
			if (bubbleVisible) {
				HideBubble();

				// The hint is only requested for offers not yet accepted that still lack
				// something.
				if (!The.Progress.AcceptedMapOffers.Contains(Id)) {
					Resources lack = Resources.CalcLack(The.Progress.GetCityData(city).Resources,
						Config.RequiredResources);

					if(lack.Total > 0)
						AdditionalResourcesHintRequested?.Invoke(Config.Level, Config.RequiredResources);
				}
			}
		}

		public void HideBubble()
		{
			if (bubbleVisible) {
				bubbleVisible = false;
				UpdateDealBubbleAnimation();
			}
		}

		private void ClickOkButton()
		{
			// A repeated Ok after acceptance does nothing, so resources are deducted at most once
			// per Id.
			if (The.Progress.AcceptedMapOffers.Contains(Id))
				return;

			CityData data = The.Progress.GetCityData(city);
			Resources lack = Resources.CalcLack(data.Resources, Config.RequiredResources);
			
			// When anything is lacking, the feedback task runs and nothing is recorded or
			// deducted.
			if (lack.Total != 0) {
				Widget.Tasks.Add(ResourceLackTask(lack));
				return;
			}

			// Acceptance is recorded before the deduction, the bubble is hidden, and the Btn click
			// handler is cleared so the character stops responding.
			The.Progress.AcceptedMapOffers.Add(Id);
			data.Resources -= Config.RequiredResources;
			HideBubble();
			Widget["Btn"].Clicked = null;

			Widget.Tasks.Add(Task.Delay(2, () => Widget.RunAnimation("Hide")));

			DataTracking.FireEventResourceTransaction(Config.RequiredResources.Gold, Config.RequiredResources.GreenGem,
				Config.RequiredResources.Art, Config.RequiredResources.Tech, Config.RequiredResources.Science,
				0, 0, 0, Config.OfferedResources.Gold, Config.OfferedResources.GreenGem,
				Config.OfferedResources.Art, Config.OfferedResources.Tech, Config.OfferedResources.Science,
				0, 0, 0, "htl", city, Config.Level.ToString(), 0);

			EconomyTracker.NewEvent(Config.Level.ToString(), EconomyTracker.EconomyEventType.Offer,
				Config.OfferedResources - Config.RequiredResources, city, The.Progress);

			OfferAccepted?.Invoke(Widget["DropContainer"], Config.OfferedResources);
		}

		/// <summary>
		/// Combines the bubble NotEnough animations for every lacking resource into one wait
		/// predicate, starting from null. It then adds res-bar animations and holds a LockingFrame
		/// on the world until all finish, before raising HandleLackOfResourcesRequested.
		/// </summary>
		private IEnumerator<object> ResourceLackTask(Resources lack)
		{
			WaitPredicate wait = null;

			foreach (var pair in GetNameValuePairs(lack).Where(pair => pair.Item2 != 0)) {
				wait = TaskExtensions.WaitAll(wait, Task.WaitForAnimation(requiredResourcesWidgets[pair.Item1].RunAnimation("NotEnough")));
			}

			Resources cityResources = The.Progress.GetCityData(city).Resources;

			// The res-bar lack keeps a component only where the city already has some of that
			// resource. For example, lacking 5 Tech with 3 in stock animates Tech; with 0 in stock
			// it does not.
			Resources lackForAni = Resources.MemberwiseCalc(lack, cityResources,
				(Resources.ResourceFunc)((x, y) => y > 0 ? x : 0));

			foreach (var pair in GetResBarNameValuePairs(lackForAni).Where(pair => pair.Item2 != 0)) {
				wait = TaskExtensions.WaitAll(wait, Task.WaitForAnimation(resBar[pair.Item1].RunAnimation("NotEnoughAni", "NotEnoughAni")));
			}

			using (new LockingFrame(The.World, "ResourceLackTask", 207)) {
				yield return wait;
			}

			HandleLackOfResourcesRequested?.Invoke(lack);
		}

		private void UpdateDealBubbleAnimation()
		{
			dealBubble.RunAnimation(bubbleVisible ? "Show" : "Hide");
		}

		/// <summary>
		/// An accepted offer is Done. Otherwise it is Hidden while completed levels are below the
		/// level rounded down to tens. For example, Level 25 stays hidden under 20 completed
		/// levels, and Level 7 is never hidden by this rule.
		/// </summary>
		private OfferState DetermineState()
		{
			if (The.Progress.AcceptedMapOffers.Contains(Id))
				return OfferState.Done;

			if (The.Progress.GetCityData(city).Levels.Count < Config.Level / 10 * 10)
				return OfferState.Hidden;

			return OfferState.Available;
		}

		private void SetupDealBubble()
		{
			dealBubble = Widget["DealBubble"];
			SetupDealBubbleResources(dealBubble["GiveResources"], Config.OfferedResources);
			requiredResourcesWidgets = SetupDealBubbleResources(dealBubble["NeedResources"], Config.RequiredResources);
			dealBubble.Layer = 10;
			dealBubble.Find<SimpleText>("DealText").FontHeight = 60;
		}

		private void SetupGreenGemIndication()
		{
			// The indicator is optional. It shows only when MakeResourcePair returns entries, and
			// the big gem icon shows only when GreenGem is non-zero.
			var greenGemIndication = Widget.TryFind<Widget>("GreenGemIndication");
			if (greenGemIndication != null) {
				var resources = Config.OfferedResources.MakeResourcePair(true);
				greenGemIndication.Visible = resources.Count > 0;
				if (greenGemIndication.Visible) {
					greenGemIndication["ResGemBig2"].Visible = Config.OfferedResources.GreenGem != 0;
					int count = 0;
					// Icons fill Ico/1, Ico/2 and so on, and stop at the first missing child. Ico
					// then runs "Res" plus the filled count. For example, three pairs with only
					// two icon slots give "Res2".
					for (int i = 0; i < resources.Count; i++) {
						var child = greenGemIndication.TryFind<Widget>("Ico/" + (i + 1).ToString());
						if (child == null)
							break;
						child.RunAnimation(resources[i].Item1);
						count++;
					}
					if (count > 0) {
						greenGemIndication["Ico"].RunAnimation("Res" + count.ToString());
					} 
				}
			}
		}

		/// <summary>
		/// Non-zero resources, in the order of GetNameValuePairs, go into Resource1..N. Each slot
		/// gets its count and an animation named after the resource, and the root plays an
		/// animation named after N. For example, Science 3 and Gold 50 fill Resource1 with
		/// ResKnowledge 3 and Resource2 with Coins 50, and the root plays "2". The names are
		/// distinct, so Add cannot hit a duplicate key.
		/// </summary>
		private Dictionary<string, Widget> SetupDealBubbleResources(Widget resourcesRoot, Resources resources)
		{
			var resourceList = GetNameValuePairs(resources).Where(pair => pair.Item2 != 0).ToList();
			var targetResources = new Dictionary<string, Widget>();

			for (int i = 0, j = 1; i < resourceList.Count; i++) {
				var resourcePair = resourceList[i];
				var resourceWidget = resourcesRoot[$"Resource{j}"];
				resourcesRoot[$"Resource{j}"].Components.Get<CounterComponent>().SetCount(resourcePair.Item2);
				resourceWidget["ResourceIco"].Parent.RunAnimation(resourcePair.Item1);
				targetResources.Add(resourcePair.Item1, resourceWidget);
				j++;
			}
			resourcesRoot.RunAnimation(resourceList.Count.ToString());

			return targetResources;
		}

		/// <summary>
		/// Resource order and deal-bubble marker names; GetResBarNameValuePairs uses the same order
		/// with res-bar child names.
		/// </summary>
		private IEnumerable<Tuple<string, int>> GetNameValuePairs(Resources resources)
		{
			yield return Tuple.Create("ResIndustrial", resources.Tech);
			yield return Tuple.Create("ResKnowledge", resources.Science);
			yield return Tuple.Create("ResBeauty", resources.Art);
			yield return Tuple.Create("ResGem", resources.GreenGem);
			yield return Tuple.Create("Coins", resources.Gold);
		}

		private IEnumerable<Tuple<string, int>> GetResBarNameValuePairs(Resources resources)
		{
			yield return Tuple.Create("Tech", resources.Tech);
			yield return Tuple.Create("Science", resources.Science);
			yield return Tuple.Create("Art", resources.Art);
			yield return Tuple.Create("Gems", resources.GreenGem);
			yield return Tuple.Create("Coins", resources.Gold);
		}
	}
}
