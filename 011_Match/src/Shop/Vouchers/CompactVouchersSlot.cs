/*
 * Compact vouchers slot: keeps the vouchers pack behaviour on a smaller scene. It adds a slot
 * number that selects a layout animation and a voucher-effect purchase animation the caller can
 * wait on, and it shows no attraction badges.
 */
using System.Collections.Generic;
using Lime;
using Match.BuildYourIsland;

namespace Match.Shop.Vouchers;

public class CompactVouchersSlot : VouchersSlot, ICompactShopSlot
{
	private int slotNumber;

	protected override string ScenePath => "Shell/UiScenes/Shop/VouchersFrame/SlotVouchersCompact";

	public CompactVouchersSlot(int packNumber, EventQueue eventQueue, int slotNumber)
		: base(packNumber, eventQueue)
	{
		this.slotNumber = slotNumber;
	}

	protected override IEnumerator<object> InitializeTask()
	{
		yield return base.InitializeTask();
		// Plays on the separate SlotNumber animation, after the base setup has already set the
		// PackNumber one.
		Root.RunAnimation(slotNumber.ToString(), "SlotNumber");
	}

	public WaitPredicate RunPurchaseAni()
	{
		return Task.WaitForAnimation(Root["VoucherEffect"].RunAnimation("Start"));
	}

	protected override void UpdateAttractionBadges()
	{
	}
}
