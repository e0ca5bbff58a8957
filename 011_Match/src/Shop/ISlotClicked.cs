/*
 * Exposes one read-only BasicSlot property; implementers decide which slot it returns.
 */
namespace Match.Shop
{
	public interface ISlotClicked
	{
		BasicSlot Slot { get; }
	}
}
