/*
 * Implements a dialog for choosing a city resource (industrial, science or art) to ship by boat to
 * another city, and for upgrading the boat's capacity with gold. Picking a resource sets the
 * selection and swaps the pile shown on the tanker. Ok opens a city picker and, once both a
 * resource and a city are chosen, reports them through the send callback. Upgrade opens
 * ResUpgradeDialog, whose confirm callback takes the gold, raises the port level, saves and
 * animates the capacity bar. When gold is short, that dialog plays a warning and opens the coin
 * shop, confirming only after an automatic purchase covers the price.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lime;
using Match.Shop;
using Yuzu;

namespace Match
{
	public class ResCargoSend : Dialog
	{
		City city;
		/// <summary>
		/// Stays None until the first resource button is pressed.
		/// </summary>
		ResourceBuildingType selectedResource;
		/// <summary>
		/// True while the tanker's Hide animation runs; clicks during it only overwrite
		/// selectedResource.
		/// </summary>
		bool pileHiding;
		/// <summary>
		/// Number of reachable upgrade steps, so both config arrays can be indexed by level.
		/// </summary>
		int upgradeLevels;
		Dialog childDialog = null;
		Action onGoldChanged;

		/// <summary>
		/// Kept so UpdateCargoLevel can stop a running animation before starting another.
		/// </summary>
		Task animateUpgradeTask = null;

		Action<ResourceBuildingType, City, int> onSend;
		Widget tankerAni;
		

		public ResCargoSend(City city, Action<ResourceBuildingType, City, int> onSend, Action onGoldChanged) :
		base("Shell/ResCargoSend", "Show", Layer.Dialog, false, DataTracking.PurchaseLocation.None)
		{
			this.onSend = onSend;
			this.city = city;
			this.onGoldChanged = onGoldChanged;

			Title.OverflowMode = TextOverflowMode.WrapEllipsis;
			(Root["CapacityTitle"] as IText).OverflowMode = TextOverflowMode.WrapEllipsis;
			(Root["ButtonCaption"] as IText).OverflowMode = TextOverflowMode.WrapEllipsis;

			Title.Text = "[4229]Select resource to send".Localize();

			upgradeLevels = 0;
			// If either array is missing, this stays 0: the upgrade button is hidden and capacity
			// is the initial one. With 4 capacities and 3 prices it is 3.
			if (The.Config.ResCargoUpgradeCapacities != null && The.Config.ResCargoUpgradePrices != null)
				upgradeLevels = Math.Min(The.Config.ResCargoUpgradeCapacities.Length, The.Config.ResCargoUpgradePrices.Length);

			tankerAni = Root["TankerAni"];

			// Drawn without animation so the bar opens in its final state.
			UpdateCargoLevel(false);

			Root["BtnUpgrade"].Clicked = UpgradeClick;
			Root["BtnCancel"].Clicked = Close;
			Root["BtnOk"].Clicked = BtnOk_Clicked;

			var data = The.Progress.GetCityData(city);

			(Root["BtnIndustrial"] as Button).Enabled = data.TechResources > 0;
			(Root["BtnScience"] as Button).Enabled = data.ScienceResources > 0;
			(Root["BtnArt"] as Button).Enabled = data.ArtResources > 0;

			Root["BtnIndustrial"].Clicked = delegate { SelectResource(ResourceBuildingType.Industrial); Root["Dialog"].RunAnimation("SelectRes1"); };
			Root["BtnScience"].Clicked = delegate { SelectResource(ResourceBuildingType.Science); Root["Dialog"].RunAnimation("SelectRes2"); };
			Root["BtnArt"].Clicked = delegate { SelectResource(ResourceBuildingType.Art); Root["Dialog"].RunAnimation("SelectRes3"); };
		}

		void BtnOk_Clicked()
		{
			Root.Tasks.Add(CitySelectTask());
		}

		IEnumerator<object> CitySelectTask()
		{
			CitySelectDialog citySelect = new CitySelectDialog(city);

			yield return citySelect.WaitForDisappear();

			// Pressing Ok without picking a resource sends nothing and leaves this dialog open.
			if (selectedResource != ResourceBuildingType.None && citySelect.IsCitySelected)
			{
				onSend(selectedResource, citySelect.SelectedCity, citySelect.SelectedCityTime);
				Close();
			}
		}

		IText Title
		{
			get { return Root["Title"] as IText; }
		}

		int GetBoatCapacitySafe(int boatLevel)
		{
			// Level 0 means the initial capacity; level n reads index n-1. The -1 passed for the
			// previous capacity at level 0 clamps to 0.
			boatLevel = Mathf.Clamp(boatLevel, 0, upgradeLevels);
			if (boatLevel != 0)
				return The.Config.ResCargoUpgradeCapacities[boatLevel - 1];
			else
				return The.Config.ResCargoInitialCapacity;
		}

		void UpdateCargoLevel(bool withAnimation)
		{
			if (animateUpgradeTask != null)
			{
				Root.Tasks.StopTask(animateUpgradeTask);
				animateUpgradeTask = null;
			}

			int level = city.Data(The.Progress).ResourcePortLevel;
			// A stored level above upgradeLevels hides the button and is then clamped, so the bar
			// never goes past full.
			bool buttonVisible = level < upgradeLevels;
			Root["BtnUpgrade"].Visible = buttonVisible;

			if (level > upgradeLevels)
				level = upgradeLevels;

			int capacity = GetBoatCapacitySafe(level);
			// Bar fill counts the base level as one step. With 3 levels, level 1 gives 2/4 = 0.5
			// and level 3 gives 1.0.
			float progress = (float)(level + 1) / (float)(upgradeLevels + 1);

			if (withAnimation)
			{
				// Previous values are one step lower, so the animation runs from the old level to
				// the new one.
				int prevCapacity = GetBoatCapacitySafe(level - 1);
				float prevProgress = (float)(level) / (float)(upgradeLevels + 1);
				animateUpgradeTask = Root.Tasks.Add(AnimateUpgradeTask(prevProgress, progress, prevCapacity, capacity));
			}
			else
			{
				string prefix = "[915]Boat capacity: {0}";
				Root["CapacityTitle"].Text = prefix.Localize(capacity.Localize("N0"));
				Toolbox.SetProgressBar(
					Root["Capacity"],
					"CapacityMin",
					"CapacityMax",
					progress);
			}
		}

		IEnumerator<object> AnimateUpgradeTask(float from, float to, int capacityFrom, int capacityTo)
		{
			yield return 0.3f;

			float t = 0;
			while (true)
			{
				// The field is read only after the first yield, once Tasks.Add has returned and
				// stored it. Doubling the delta makes the count take about half a second.
				t += animateUpgradeTask.Delta * 2;

				var isEnd = false;
				if (t >= 1)
				{
					t = 1;
					isEnd = true;
				}

				// The last frame uses the exact target, so the integer cast cannot leave the
				// number one short.
				var capacity = isEnd ? capacityTo : (int)Mathf.Lerp(t, capacityFrom, capacityTo);
				string prefix = "[915]Boat capacity: {0}";
				Root["CapacityTitle"].Text = prefix.Localize(capacity.Localize("N0"));
				// The bar eases with SineSoftMotion while the number grows linearly.
				Toolbox.SetProgressBar(Root["Capacity"], "CapacityMin", "CapacityMax", Mathf.Lerp(Toolbox.SineSoftMotion(t), from, to));

				if (isEnd)
				{
					// Cleared so a later UpdateCargoLevel does not try to stop a finished task.
					animateUpgradeTask = null;
					yield break;
				}

				yield return 0;
			}
		}

		void UpgradeClick()
		{
			var level = city.Data(The.Progress).ResourcePortLevel;
			if (level < upgradeLevels)
			{
				var capacityNow = GetBoatCapacitySafe(level);
				// level < upgradeLevels keeps this index valid in both arrays.
				var capacityNext = The.Config.ResCargoUpgradeCapacities[level];
				var costGold = The.Config.ResCargoUpgradePrices[level];

				// Runs later, when the player confirms in the child dialog. Gold, port level, save
				// and tracking are applied even if this dialog has closed; only the bar refresh is
				// skipped.
				childDialog = new ResUpgradeDialog(city, capacityNow, capacityNext, costGold, ResourceBuildingType.None, () => {
					The.Progress.Gold -= costGold;
					city.Data(The.Progress).ResourcePortLevel += 1;
					The.ApplicationData.Save();

					if (!IsClosed)
						UpdateCargoLevel(true);

					onGoldChanged.SafeInvoke();

					DataTracking.FireEventSpendGold(costGold, "upgrade_port", city);
					EconomyTracker.NewEvent("upgrade_port", EconomyTracker.EconomyEventType.CustomEvent, new Resources() { Gold = -costGold }, city, The.Progress);

				});
			}
		}

		void SelectResource(ResourceBuildingType type)
		{
			// The first pick shows the pile at once. Switching hides the old pile and shows the
			// one for the latest click when the hide ends. Picking the current type again does
			// nothing.
			if (selectedResource == ResourceBuildingType.None)
			{
				selectedResource = type;
				UpdateTankerAniResourcePile();
				tankerAni.RunAnimation("Show");
			}
			else if (selectedResource != type)
			{
				selectedResource = type;
				if (!pileHiding)
				{
					this.pileHiding = true;

					tankerAni.RunAnimation("Hide");
					// The handler removes itself from AnimationStopped when the hide ends, so
					// later stops do not rerun it.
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
			// For None no animation is run.
			var widget = tankerAni["TankerAniRes"];
			if (selectedResource == ResourceBuildingType.Industrial)
				widget.RunAnimation("Tech");
			else if (selectedResource == ResourceBuildingType.Science)
				widget.RunAnimation("Science");
			else if (selectedResource == ResourceBuildingType.Art)
				widget.RunAnimation("Art");
		}

		public override void Close()
		{
			// Закрываем дочерний диалог (ресурсы)
			if (childDialog != null && !childDialog.IsClosed)
				childDialog.Close();
			childDialog = null;

			base.Close();
		}
	}

	/// <summary>
	/// Shows the current and next capacity and the gold price; confirming requires enough gold.
	/// </summary>
	public class ResUpgradeDialog : Dialog
	{
		ScoreUpdater goldCounter;

		public ResUpgradeDialog(City city, int capNow, int capNext, int costGold, ResourceBuildingType type, Action onConfirm) :
		base("Shell/UpgradeDialogNEW", "Show", Layer.Dialog, false, DataTracking.PurchaseLocation.None)
		{
			// Обновляем количество золота игрока
			var goldGroup = Root["OurCoins"];
			// Starts at the player's current gold without counting up; GetGoldBar feeds later
			// changes into the same counter.
			goldCounter = new ScoreUpdater(goldGroup, 0);
			goldCounter.Set(The.Progress.Gold, immediate: true);
			(goldGroup as IText).OverflowMode = TextOverflowMode.WrapEllipsis;

			// Картинка ресурса
			if (type == ResourceBuildingType.Art)
				Root["Info"].RunAnimation("Art");
			else if (type == ResourceBuildingType.Industrial)
				Root["Info"].RunAnimation("Tech");
			else if (type == ResourceBuildingType.Science)
				Root["Info"].RunAnimation("Science");
			else
				Root["Info"].RunAnimation("Any");

			// Текущий уровень.
			Root["CurrentLevelValue"].Text = capNow.Localize("N0");

			// Следующий уровень
			Root["NextLevelValue"].Text = capNext.Localize("N0");

			// Цена
			Root["Price"].Text = string.Format("<coins> </coins>{0}", costGold.Localize("N0"));

			// Блокируем кнопку если не хватает золота
			if (!Toolbox.AllowContextSensitiveIAPs(Toolbox.CSIAPType.Coins))
				(Root["BtnOk"] as Button).Enabled = The.Progress.Gold >= costGold;

			// Кнопки

			// Переход на магазин
			Root["BtnOk"].Clicked = () => {

				// Rechecked on click because the button stays enabled when context-sensitive coin
				// purchases are allowed.
				if (The.Progress.Gold >= costGold)
				{
					onConfirm.SafeInvoke();
					Close();
				}
				else
				{
					// Advance(0) runs the task's first step at once, so the warning animation
					// starts this frame.
					Root.Tasks.Add(OpenLackShopTask(city, costGold, onConfirm)).Advance(0.0f);
				}
			};

			// Закрыть
			Root["BtnCancel"].Clicked = () => {
				Close();
			};
		}

		IEnumerator<object> OpenLackShopTask(City city, int costGold, Action onConfirm)
		{
			// The world stays locked only while the warning plays; the lock is released before the
			// shop opens.
			using (new LockingFrame(The.World, "OpenLackShopTask"))
			{
				yield return Root.RunAnimation("NotEnoughAni", "NotEnoughAni");
			}

			ShopBuilder.CheckIfReadyAndContinue(
				() => {

					CompactShopBuilder.ShowCoinsOrDefault(city, costGold,
					(Dialog sender, bool auto) => {
						// Confirms only when the shop reports an automatic result and the gold now
						// covers the price; otherwise this dialog stays open.
						if (auto && The.Progress.Gold >= costGold)
						{
							onConfirm?.Invoke();
							Close();
						}
					});

				});
		}

		public override GoldBar GetGoldBar()
		{
			// Uses a different node from the OurCoins counter. The delivery handler starts
			// Collected only when the default animation is not already running.
			var goldGroup = Root["CoinsBalance/Coins"];
			return new GoldBar() {
				Icon = goldGroup,
				AmountUpdater = delegate(int amount) {
					goldCounter.Set(amount);
				},
				ItemDeliveryHandler = delegate {
					if (!goldGroup.DefaultAnimation.IsRunning)
						goldGroup.RunAnimation("Collected");
				}};
		}
	}
}
