/*
 * Builds the island map HUD by wrapping named children of the UI root in group objects. Most of
 * the groups share one EventQueue; TapBar and NotifyText get none. Each Open method adds a
 * coroutine to Root's task list, advances it once so it starts right away, and returns a predicate
 * that completes with the task. The coroutines first settle the side panel, then show or hide the
 * other HUD parts in parallel. Which currency counter appears depends on the page, the item's
 * currency and whether the player can afford it. HideAll hides the HUD groups at once without
 * starting a task.
 */
using System.Collections.Generic;
using Lime;
using Match.BuildYourIsland.IslandMap.Interface;

namespace Match.BuildYourIsland.IslandMap
{	
	public class UserInterface
	{
		IslandMapDialog map;

		public SidePanelGroup SidePanel { get; private set; }

		public ReskinMenuGroup ReskinMenu { get; private set; }


		public BottomHudGroup BottomHud { get; private set; }

		public CountersGroup CountersGroup { get; private set; }

		public ResourceCounter TicketCounter
		{
			// Looked up from CountersGroup on every access, not cached.
			get { return CountersGroup.GetTicketCounter(); }
		}

		public ResourceCounter PearlCounter
		{
			get { return CountersGroup.GetPearlCounter(); }
		}

		public ProgressBarGroup ProgressBar { get; private set; }

		public BadgesGroup Badges { get; private set; }

		public TapBarGroup TapBar { get; private set; }

		public NotifyTextGroup NotifyText { get; private set; }

		public OptionsButton OptionsButton { get; private set; }

		public TapToSkip TapToSkip { get; private set; }
		
		/// <summary>
		/// Created before the constructor body runs, so every group below gets this same queue.
		/// </summary>
		public EventQueue EventQueue { get; private set; } = new EventQueue();

		public Widget Root { get; }

		public UserInterface(IslandMapDialog map, Widget uiRoot, IEnumerable<Area> areas)
		{
			this.map = map;
			Root = uiRoot;

			// Each group is bound to a child found by name under the root.
			SidePanel = new SidePanelGroup(Root["SidePanel"], EventQueue, map);
			ReskinMenu = new ReskinMenuGroup(Root["ReskinMenu"], EventQueue);
			BottomHud = new BottomHudGroup(Root["BottomHUD"], EventQueue);
			CountersGroup = new CountersGroup(Root["CountersGroup"], EventQueue);
			ProgressBar = new ProgressBarGroup(Root["ProgressBar"], EventQueue);
			Badges = new BadgesGroup(Root["Badges"], EventQueue, map);
			TapBar = new TapBarGroup(Root["TapBarGroup"]);
			NotifyText = new NotifyTextGroup(Root["NotifyTextGroup"]);
			OptionsButton = new OptionsButton(Root["BtnOptionsGroup"], EventQueue);
			TapToSkip = new TapToSkip(Root["TapToSkip"], EventQueue);
		}

		public IEnumerator<object> CreateWhatsNew(TaskResult<WhatsNewGroup> taskResult)
		{
			var whatsNewLoader = new NodeAssetLoader<Widget>(map.Event.GetFolderPath() + "/WhatsNew");
			yield return whatsNewLoader.LoadAsync();
			// The loaded node is disposed when the using block ends, after ReplaceContentSafe has
			// received it. The new group is returned through taskResult because an iterator cannot
			// return a value.
			using (var whatsNew = whatsNewLoader.Asset)
			{
				Root["WhatsNew"].ReplaceContentSafe(whatsNew);
				taskResult.Value = new WhatsNewGroup(Root["WhatsNew"], EventQueue);
			}
		}

		public WaitPredicate OpenSidePanel()
		{
			var task = Root.Tasks.Add(OpenSidePanelTask);
			// Advancing by zero runs the task to its first yield now, so the show animation starts
			// in this call and not on a later update.
			task.Advance(0);
			return task.WaitTask();
		}

		IEnumerator<object> OpenSidePanelTask()
		{
			// The side panel is fully shown before the rest of the HUD changes.
			yield return SidePanel.ShowHideAni.Show();

			WaitPredicate ticketCounterAni;
			// On the Upgrades page, when pearls can be used, the combined counters are shown;
			// otherwise only the ticket counter is.
			if (SidePanel.CurrentPage == Interface.SidePanelPage.Upgrades && map.EconomyManager.CanAccessPearls())
			{
				ticketCounterAni = CountersGroup.ShowUnionCounters();
			}
			else
			ticketCounterAni = TicketCounter.ShowHideAni.Show();

			yield return TaskExtensions.WaitAll(
				SidePanel.IndicationAni.Disable(),
				BottomHud.ShowHideAni.Hide(),
				OptionsButton.ShowHideAni.Hide(),
				SidePanel.OpenCloseAni.Open(),
				ticketCounterAni,
				PearlCounter.ShowHideAni.Hide(),
				ProgressBar.ShowHideAni.Hide(),
				Badges.ShowHideAni.Hide()
			);
		}

		public WaitPredicate OpenReskinMenu(IReskinable reskinable)
		{
			var task = Root.Tasks.Add(OpenReskinMenuTask(reskinable));
			task.Advance(0);
			return task.WaitTask();
		}

		IEnumerator<object> OpenReskinMenuTask(IReskinable reskinable)
		{
			// The side panel closes and the combined counters hide first; the rest of the HUD
			// waits for them.
			yield return TaskExtensions.WaitAll
			(
				SidePanel.OpenCloseAni.Close(),
				CountersGroup.HideUnionCounters()
			);
			yield return TaskExtensions.WaitAll
			(
				BottomHud.ShowHideAni.Hide(),
				OptionsButton.ShowHideAni.Hide(),
				SidePanel.ShowHideAni.Hide(),
				TicketCounter.ShowHideAni.Hide(),
				PearlCounter.ShowHideAni.Hide(),
				ProgressBar.ShowHideAni.Hide(),
				Badges.ShowHideAni.Hide(),
				ReskinMenu.PriceTooltip.ShowHideAni.Hide(instant: true),
				ReskinMenu.Show(reskinable)
			);
		}

		public WaitPredicate OpenReskinMenu(Upgrade upgrade, UpgradePurchaseMode purchaseMode)
		{
			var task = Root.Tasks.Add(OpenReskinMenuTask(upgrade, purchaseMode));
			task.Advance(0);
			return task.WaitTask();
		}

		IEnumerator<object> OpenReskinMenuTask(Upgrade upgrade, UpgradePurchaseMode purchaseMode)
		{
			yield return TaskExtensions.WaitAll
			(
				SidePanel.OpenCloseAni.Close(),
				CountersGroup.HideUnionCounters()
			);

			WaitPredicate countersAni;
			// Premium upgrades are priced in pearls, others in tickets. The matching counter
			// appears only when the player cannot afford the upgrade. For example, a non-premium
			// upgrade in NotEnoughToBuild mode hides pearls, shows tickets and shows the price
			// tooltip.
			if (upgrade.Model.IsPremium)
			{
				countersAni = TaskExtensions.WaitAll(
					TicketCounter.ShowHideAni.Hide(),
					purchaseMode == UpgradePurchaseMode.NotEnoughToBuild ?
						PearlCounter.ShowHideAni.Show() : PearlCounter.ShowHideAni.Hide()
				);
			}
			else
			{
				countersAni = TaskExtensions.WaitAll(
					PearlCounter.ShowHideAni.Hide(),
					purchaseMode == UpgradePurchaseMode.NotEnoughToBuild ?
						TicketCounter.ShowHideAni.Show() : TicketCounter.ShowHideAni.Hide()
				);
			}

			yield return TaskExtensions.WaitAll
			(
				BottomHud.ShowHideAni.Hide(),
				OptionsButton.ShowHideAni.Hide(),
				SidePanel.ShowHideAni.Hide(),
				countersAni,
				purchaseMode == UpgradePurchaseMode.NotEnoughToBuild ?
					ReskinMenu.PriceTooltip.ShowHideAni.Show(instant: true) :
					ReskinMenu.PriceTooltip.ShowHideAni.Hide(instant: true),
				ProgressBar.ShowHideAni.Hide(),
				Badges.ShowHideAni.Hide(),
				ReskinMenu.Show(upgrade)
			);
		}
		
		public WaitPredicate OpenReskinMenu(Effect effect, UpgradePurchaseMode purchaseMode)
		{
			var task = Root.Tasks.Add(OpenReskinMenuTask(effect, purchaseMode));
			task.Advance(0);
			return task.WaitTask();
		}

		IEnumerator<object> OpenReskinMenuTask(Effect effect, UpgradePurchaseMode purchaseMode)
		{
			yield return TaskExtensions.WaitAll
			(
				SidePanel.OpenCloseAni.Close(),
				CountersGroup.HideUnionCounters()
			);

			// Effects only cost pearls
			WaitPredicate countersAni = TaskExtensions.WaitAll(
				TicketCounter.ShowHideAni.Hide(),
				purchaseMode == UpgradePurchaseMode.NotEnoughToBuild ?
					PearlCounter.ShowHideAni.Show() : PearlCounter.ShowHideAni.Hide()
			);

			// As with upgrades, the price tooltip appears instantly only when the effect cannot be
			// afforded.
			yield return TaskExtensions.WaitAll
			(
				BottomHud.ShowHideAni.Hide(),
				OptionsButton.ShowHideAni.Hide(),
				SidePanel.ShowHideAni.Hide(),
				countersAni,
				purchaseMode == UpgradePurchaseMode.NotEnoughToBuild ?
					ReskinMenu.PriceTooltip.ShowHideAni.Show(instant: true) :
					ReskinMenu.PriceTooltip.ShowHideAni.Hide(instant: true),
				ProgressBar.ShowHideAni.Hide(),
				Badges.ShowHideAni.Hide(),
				ReskinMenu.Show(effect)
			);
		}

		/// <summary>
		/// The instant flag is passed to every group. The reskin menu, tap bar and notify text are
		/// not touched.
		/// </summary>
		public WaitPredicate HideAll(bool instant = false)
		{
			return TaskExtensions.WaitAll(
				BottomHud.ShowHideAni.Hide(instant),
				OptionsButton.ShowHideAni.Hide(instant),
				SidePanel.ShowHideAni.Hide(instant),
				TicketCounter.ShowHideAni.Hide(instant),
				PearlCounter.ShowHideAni.Hide(instant),
				ProgressBar.ShowHideAni.Hide(instant),
				Badges.ShowHideAni.Hide(instant),
				OptionsButton.ShowHideAni.Hide(instant));
		}
	}
}
