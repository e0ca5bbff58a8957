/*
 * Shop slot for the VIP account offer. ShouldShow decides whether the slot is offered at all.
 * InitializeTask wires the button, picks the timer state and fills the instant-reward widget.
 * UpdateVisuals switches the price group between three connection states that follow the same
 * checks the click handler makes.
 */
using System;
using System.Collections.Generic;
using Lime;
using Match.BuildYourIsland;
using Match.BuildYourIsland.Animations;
using Match.Events.VIPAccount;

namespace Match.Shop.Coins;

public class VIPAccountShopSlot : BasicSlot, IShowHideSlot, IScrollViewSlot, IUpdatableSlot
{
	private readonly EventQueue eventQueue;

	private Widget priceGroup;

	protected override string ScenePath => "Shell/UiScenes/Shop/VIPAccountFrame/VIPAccountSlot";

	public ShowHide ShowHideAni { get; private set; }

	/// <summary>
	/// True only when the VIP event's assets are available and the event also marks the shop slot
	/// as available.
	/// </summary>
	public static bool ShouldShow()
	{
		VIPAccountEvent vipAccount = The.EventManager.VIPAccount;
		if (vipAccount.IsAssetsAvailable())
		{
			return vipAccount.IsShopSlotAvailable;
		}
		return false;
	}

	public VIPAccountShopSlot(EventQueue eventQueue)
	{
		this.eventQueue = eventQueue;
	}

	protected override IEnumerator<object> InitializeTask()
	{
		VIPAccountEvent vipAccountEvent = The.EventManager.VIPAccount;
		Widget widget = Root["Btn"];
		widget.Clicked = (Action)Delegate.Combine(widget.Clicked, (Action)delegate
		{
			// The checks run in the same order as in UpdateVisuals: no network comes first, then
			// an empty store price, which is treated as the store not being reached. Only when
			// both checks pass is the click reported to the queue.
			if (!Toolbox.IsNetworkAvailable())
			{
				new NoInternetConnectionDialog();
			}
			else if (Purchases.GetPrice(Purchases.VIPAccountProductId).IsNullOrWhiteSpace())
			{
				new AlertDialog(Purchases.GetAppStoreConnectionMessage());
			}
			else
			{
				eventQueue.Enqueue(new SlotClicked<VIPAccountShopSlot>
				{
					Value = this
				});
			}
		});
		priceGroup = Root["PriceGroup"];
		ShowHideAni = new ShowHide(Root);
		// The TimeState animation shows Prolongation while the spin-the-wheel event is active and
		// Def otherwise.
		Root.RunAnimation(vipAccountEvent.SpinTheWheelEvent.IsActive() ? "Prolongation" : "Def", "TimeState");
		InstantRewardInfo.ApplyToWidget(null, Root["InstantRewards"], vipAccountEvent.Config.ResourceBoostPercent, vipAccountEvent.Config.ExtraLives);
		yield break;
	}

	public void UpdateVisuals()
	{
		if (!Toolbox.IsNetworkAvailable())
		{
			priceGroup.SwitchAnimation("NotConnected");
		}
		else if (Purchases.GetPrice(Purchases.VIPAccountProductId).IsNullOrWhiteSpace())
		{
			priceGroup.SwitchAnimation("TryToConnect");
		}
		else
		{
			priceGroup.SwitchAnimation("Connected");
		}
	}
}
