/*
 * Two dialogs for a city's resource port. ResCargoGet shows up to eight boats that have arrived at
 * a city, one slot per boat, and hands their source cities to a callback on OK. ResCargoSend lets
 * the player pick a resource type and upgrade the port's capacity for gold. On OK it opens
 * CitySelectDialog and, when both a resource and a city were chosen, passes resource, destination
 * and travel time to onSend. Capacity levels come from the general config, or from a Las Vegas
 * config for that city.
 */
namespace Match
{
	using Lime;
	using System;
	using System.Collections.Generic;
	using System.Linq;

	public class ResCargoGet : Dialog
	{
		private City city;
		/// <summary>
		/// Cities of the boats currently shown, in the order ArrivedBoats returns them; its count
		/// also drives the slot names and the layout animation.
		/// </summary>
		private List<City> sourceCities = new List<City>();

		public ResCargoGet(City city, Action<City[]> onUnload) : base("Shell/ResCargoGet", "Show", Layer.Dialog, true, City.Sydney)
		{
			this.city = city;
			(Root["Title"] as IText).OverflowMode = TextOverflowMode.Ellipsis;
			(Root["ButtonCaption"] as IText).OverflowMode = TextOverflowMode.Ellipsis;
			UpdateSlots();
			Root["BtnOk"].Clicked = () => {
				// Passes a copy of the list; the copy is empty when no boat had arrived and only
				// the placeholder slot was shown.
				onUnload.SafeInvoke(sourceCities.ToArray());
				Close();
			};
			Root.Updating += delta => {
				// Rebuilds only when more boats exist than slots shown, capped at eight. With 10
				// arrived and 8 shown, Min(10, 8) = 8 is not greater than 8, so nothing is
				// rebuilt.
				if (Math.Min(The.Progress.ArrivedBoats(city).Count(), 8) > sourceCities.Count)
					UpdateSlots();
			};
		}

		void UpdateSlots()
		{
			sourceCities.Clear();
			foreach (var arrivedBoat in The.Progress.ArrivedBoats(city)) {
				sourceCities.Add(arrivedBoat);
				var cityData = The.Progress.GetCityData(arrivedBoat);
				// The count is read after Add, so the slots are Resources01 to Resources08.
				SetupSlot(Root["Resources0" + sourceCities.Count], cityData.BoatSentResourceType, arrivedBoat, cityData.BoatSentResourceAmount);
				if (sourceCities.Count == 8)
					break;
			}
			if (sourceCities.Count > 0) {
				Root["Dialog"].RunAnimation("Get" + sourceCities.Count);
			} else {
				// With no boats, a single placeholder slot shows Industrial, Sydney and 0.
				Root["Dialog"].RunAnimation("Get1");
				SetupSlot(Root["Resources01"], ResourceBuildingType.Industrial, City.Sydney, 0);
			}
		}

		void SetupSlot(Widget slotRoot, ResourceBuildingType resource, City from, int value)
		{
			// Any type other than Industrial or Science, None included, shows the Art frame.
			if (resource == ResourceBuildingType.Industrial)
				slotRoot.RunAnimation("Tech");
			else if (resource == ResourceBuildingType.Science)
				slotRoot.RunAnimation("Sci");
			else
				slotRoot.RunAnimation("Art");
			slotRoot["Value"].Text = value.Localize();
			slotRoot["From"].Text = "[909]<s>From:</s> {0}".Localize(from.GetLocalizationName(true));
		}
	}

	public class ResCargoSend : Dialog
	{
		private City city;
		private ResourceBuildingType selectedResource;
		/// <summary>
		/// True while the pile's Hide animation plays, so repeated resource changes attach at most
		/// one AnimationStopped handler.
		/// </summary>
		private bool pileHiding;
		private int upgradeLevels;
		private Dialog childDialog;
		private Action onGoldChanged;
		private CoolWorkflow.Task animateUpgradeTask;
		private Action<ResourceBuildingType, City, int> onSend;
		private Widget tankerAni;
		private LasVegasConfig LVConfig;

		public ResCargoSend(City city, Action<ResourceBuildingType, City, int> onSend, Action onGoldChanged) : base("Shell/ResCargoSend", "Show", Layer.Dialog, true, city)
		{
			this.onSend = onSend;
			this.city = city;
			this.onGoldChanged = onGoldChanged;
			LVConfig = new LasVegasConfig(City.LasVegas);
			Title.OverflowMode = TextOverflowMode.Ellipsis;
			(Root["CapacityTitle"] as IText).OverflowMode = TextOverflowMode.Ellipsis;
			(Root["ButtonCaption"] as IText).OverflowMode = TextOverflowMode.Ellipsis;
			Title.Text = "[4229]Select resource to send".Localize();
			// The highest port level is the capacities length minus one for Las Vegas. Otherwise
			// it is the shorter of the capacity and price arrays, or 0 if either array is null.
			upgradeLevels = 0;
			if (city.IsLasVegas())
				upgradeLevels = LVConfig.Capacities.Length - 1;
			else if (The.Config.ResCargoUpgradeCapacities != null && The.Config.ResCargoUpgradePrices != null)
				upgradeLevels = Math.Min(The.Config.ResCargoUpgradeCapacities.Length, The.Config.ResCargoUpgradePrices.Length);
			tankerAni = Root["TankerAni"];
			// we use different animations for tanker and helicopter
			if (city == City.LasVegas) {
				tankerAni.Visible = false;
				tankerAni = Root["LasVegasAni"];
				tankerAni.Visible = true;
			}
			UpdateCargoLevel(false);
			Root["BtnUpgrade"].Clicked = UpgradeClick;
			Root["BtnCancel"].Clicked = Close;
			Root["BtnOk"].Clicked = BtnOk_Clicked;
			
			// Each resource button is enabled only when the city holds some of that resource.
			var data = The.Progress.GetCityData(city);
			(Root["BtnIndustrial"] as Button).Enabled = data.TechResources > 0;
			(Root["BtnScience"] as Button).Enabled = data.ScienceResources > 0;
			(Root["BtnArt"] as Button).Enabled = data.ArtResources > 0;
			Root["BtnIndustrial"].Clicked = () => {
				SelectResource(ResourceBuildingType.Industrial);
				Root["Dialog"].RunAnimation("SelectRes1");
			};
			Root["BtnScience"].Clicked = () => {
				SelectResource(ResourceBuildingType.Science);
				Root["Dialog"].RunAnimation("SelectRes2");
			};
			Root["BtnArt"].Clicked = () => {
				SelectResource(ResourceBuildingType.Art);
				Root["Dialog"].RunAnimation("SelectRes3");
			};
		}

		private void BtnOk_Clicked()
		{
			(Root as Widget).Tasks.Add(CitySelectTask());
		}

		private IEnumerator<object> CitySelectTask()
		{
			CitySelectDialog citySelect = new CitySelectDialog(city);
			yield return citySelect.WaitForDisappear();
			// Nothing is sent if no resource was picked or the city dialog was dismissed with its
			// close button; in that case this dialog stays open.
			if (selectedResource != ResourceBuildingType.None && citySelect.IsCitySelected) {
				onSend(selectedResource, citySelect.SelectedCity, citySelect.SelectedCityTime);
				Close();
			}
		}

		IText Title { get { return Root["Title"] as IText; } }

		int GetBoatCapacitySafe(int boatLevel)
		{
			// Clamping lets callers pass boatLevel - 1 at level 0 and get the level-0 capacity.
			// Level 0 uses ResCargoInitialCapacity and level n uses ResCargoUpgradeCapacities[n -
			// 1].
			boatLevel = Mathf.Clamp(boatLevel, 0, upgradeLevels);
			if (city.IsLasVegas())
				return LVConfig.Capacities[boatLevel];
			else
				return boatLevel == 0 ? The.Config.ResCargoInitialCapacity : The.Config.ResCargoUpgradeCapacities[boatLevel - 1];
		}

		void UpdateCargoLevel(bool withAnimation)
		{
			// A running upgrade animation is stopped so that two tasks never write the same
			// labels.
			if (animateUpgradeTask != null) {
				tasks.StopTask(animateUpgradeTask);
				animateUpgradeTask = null;
			}
			var boatLevel = city.Data(The.Progress).ResourcePortLevel;
			Root["BtnUpgrade"].Visible = boatLevel < upgradeLevels;
			if (boatLevel > upgradeLevels)
				boatLevel = upgradeLevels;
			var capacity = GetBoatCapacitySafe(boatLevel);
			// The bar fill is (level + 1) / (levels + 1). For example, with 3 upgrade levels at
			// level 1 it is 2/4 = 0.5, and the animated path starts from 1/4.
			var newProgress = (float)(boatLevel + 1) / (upgradeLevels + 1);
			if (withAnimation) {
				var oldCapacity = GetBoatCapacitySafe(boatLevel - 1);
				var oldProgress = (float)boatLevel / (upgradeLevels + 1);
				animateUpgradeTask = tasks.Add(AnimateUpgradeTask(oldProgress, newProgress, oldCapacity, capacity));
			} else {
				var cargoTitle = city.IsLasVegas() ? "[]Helicopter capacity: {0}" : "[915]Boat capacity: {0}";
				Root["CapacityTitle"].Text = cargoTitle.Localize(capacity.Localize());
				Root["Capacity"].SetProgressBar("CapacityMin", "CapacityMax", newProgress);
			}
		}

		IEnumerator<object> AnimateUpgradeTask(float from, float to, int capacityFrom, int capacityTo)
		{
			// After an initial 0.3 wait, time grows by twice tasks.Delta per step, so the ramp
			// ends once the Delta values sum to 0.5.
			yield return 0.3f;
			var time = 0f;
			while (true) {
				time += tasks.Delta * 2;
				var isFinished = false;
				if (time >= 1) {
					time = 1;
					isFinished = true;
				}
				// The last step uses capacityTo exactly, because the int cast of the lerp
				// truncates. The bar position is eased by SineSoftMotion.
				var capacity = isFinished ? capacityTo : (int)Mathf.Lerp(time, (float)capacityFrom, (float)capacityTo);
				var cargoTitle = city.IsLasVegas() ? "[]Helicopter capacity: {0}" : "[915]Boat capacity: {0}";
				Root["CapacityTitle"].Text = cargoTitle.Localize(capacity.Localize());
				Root["Capacity"].SetProgressBar("CapacityMin", "CapacityMax", Mathf.Lerp(Toolbox.SineSoftMotion(time), from, to));
				if (isFinished) {
					animateUpgradeTask = null;
					yield break;
				}
				yield return 0;
			}
		}
		
		void UpgradeClick()
		{
			var boatLevel = city.Data(The.Progress).ResourcePortLevel;
			if (boatLevel < upgradeLevels) {
				// Outside Las Vegas, the next capacity UpgradeCapacities[level] equals
				// GetBoatCapacitySafe(level + 1). The Las Vegas cost is read at level + 1, while
				// the general price is read at level.
				var capacity = city.IsLasVegas() ? LVConfig.Capacities[boatLevel] : GetBoatCapacitySafe(boatLevel);
				var nextCapacity = city.IsLasVegas() ? LVConfig.Capacities[boatLevel + 1] : The.Config.ResCargoUpgradeCapacities[boatLevel];
				int upgradeCost = city.IsLasVegas() ? LVConfig.Costs[boatLevel + 1] : The.Config.ResCargoUpgradePrices[boatLevel];
				childDialog = new ResUpgradeDialog(city, capacity, nextCapacity, upgradeCost, ResourceBuildingType.None,
					() => {
						// Runs when the upgrade dialog confirms. Gold is deducted, the level
						// raised and the data saved before the animated refresh and the callbacks.
						The.Progress.Gold -= upgradeCost;
						city.Data(The.Progress).ResourcePortLevel++;
						The.ApplicationData.Save();
						UpdateCargoLevel(true);
						onGoldChanged.SafeInvoke();
						DataTracking.FireEventSpendGold(upgradeCost, "upgrade_port", city);
					});
			}
		}

		void SelectResource(ResourceBuildingType type)
		{
			// The first pick shows the pile directly; a different pick hides it and shows the new
			// pile once Hide stops. selectedResource changes at once, so the last pick made while
			// hiding is the one shown.
			if (selectedResource == ResourceBuildingType.None) {
				selectedResource = type;
				UpdateTankerAniResourcePile();
				tankerAni.RunAnimation("Show");

			} else if (selectedResource != type) {
				selectedResource = type;
				if (!pileHiding) {
					pileHiding = true;
					tankerAni.RunAnimation("Hide");
					// Declared null first so the delegate can unsubscribe itself after one run.
					Action onHidden = null;
					onHidden = delegate {
						tankerAni.AnimationStopped -= onHidden;
						pileHiding = false;
						UpdateTankerAniResourcePile();
						tankerAni.RunAnimation("Show");
					};
					tankerAni.AnimationStopped += onHidden;
				}
			}
		}

		void UpdateTankerAniResourcePile()
		{
			var resPile = tankerAni["TankerAniRes"];
			if (selectedResource == ResourceBuildingType.Industrial)
				resPile.RunAnimation("Tech");
			else if (selectedResource == ResourceBuildingType.Science)
				resPile.RunAnimation("Science");
			else if (selectedResource == ResourceBuildingType.Art)
				resPile.RunAnimation("Art");
		}

		public override void Close()
		{
			// Closes an open upgrade dialog along with this one.
			if (childDialog != null && !childDialog.IsClosed)
				childDialog.Close();
			childDialog = null;
			base.Close();
		}
	}
}
