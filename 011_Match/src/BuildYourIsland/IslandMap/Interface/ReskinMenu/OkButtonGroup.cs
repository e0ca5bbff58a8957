/*
 * Wraps the reskin menu's OK button and a second button that stands in for it while it is
 * disabled. Each button queues its own click event. A late task runs every frame and keeps the
 * second button visible exactly when OK is not enabled.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Lime;

namespace Match.BuildYourIsland.IslandMap.Interface.ReskinMenu
{
	public class OkButtonGroup
	{
		public readonly Widget Root;
		public readonly Button Button;
		private Button disabledOkBtn;
		public OkButtonGroup(Widget root, EventQueue eventQueue)
		{
			Root = root;
			Button = (Button)Root["BtnOk"];
			disabledOkBtn = (Button)Root["BtnScrollToSkin"];
			Button.Clicked = () =>
			{
				eventQueue.Enqueue(OkClicked.Instance);
			};
			disabledOkBtn.Clicked = () => 
			{ 
				eventQueue.Enqueue(DisabledOkClicked.Instance);
			};
			
			// Late tasks run after the frame's other updates, so visibility reflects the enable
			// mask changes made in that frame.
			Root.LateTasks.Add(UpdateOkButtonTask);
		}

		/// <summary>
		/// Only the bit at bitIndex changes; other bits keep their values.
		/// </summary>
		public void SetEnabled(bool value, int bitIndex = 0) => Button.EnableMask[bitIndex] = value;
		public void SetEnabledFull(bool value) => Button.EnableMask = value ? BitSet32.Full : BitSet32.Empty;

		public WaitPredicate RunSkinPurchaseAni() => 
			Lime.Task.WaitForAnimation(Root.RunAnimation("Run", "SkinPurchaseFX"));

		private IEnumerator<object> UpdateOkButtonTask()
		{
			while (true)
			{
				disabledOkBtn.Visible =!Button.Enabled;
				yield return null;
			}
		}
	}
}
