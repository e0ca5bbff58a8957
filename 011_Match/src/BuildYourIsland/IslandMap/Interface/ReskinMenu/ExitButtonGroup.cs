/*
 * Wraps the reskin menu's red close button. A click puts an ExitClicked event on the queue, and
 * the button can be enabled through bits of its enable mask.
 */
using Lime;
using System.Threading.Tasks;

namespace Match.BuildYourIsland.IslandMap.Interface.ReskinMenu
{
	public class ExitButtonGroup
	{
		public readonly Widget Root;
		public readonly Button Button;
		public bool Enabled => Button.Enabled;
		public ExitButtonGroup(Widget root, EventQueue eventQueue)
		{
			Root = root;
			Button = (Button)Root["BtnRedX"];
			Button.Clicked = () =>
			{
				eventQueue.Enqueue(ExitClicked.Instance);
			};
		}

		/// <summary>
		/// Only the bit at bitIndex changes; bits set by other callers keep their values.
		/// </summary>
		public void SetEnabled(bool value, int bitIndex = 0) => Button.EnableMask[bitIndex] = value;
		/// <summary>
		/// Sets or clears all 32 bits at once, overriding every per-bit setting.
		/// </summary>
		public void SetEnabledFull(bool value) => Button.EnableMask = value ? BitSet32.Full : BitSet32.Empty;

		public WaitPredicate RunSkinPurchaseAni() =>
			Lime.Task.WaitForAnimation(Root.RunAnimation("Run", "SkinPurchaseFX"));
	}
}
