/*
 * Adds a tap-to-open tip to a passport slot. ShowTip queues ShowTipTask on the passport root. That
 * task raises the tip and its target above a full-screen close button, waits for a tap, hides the
 * tip and restores the layers. isTipActive keeps a second tip from starting while one is open.
 */
using System.Collections.Generic;
using Lime;

namespace Match.Passport
{
	namespace Slots
	{
		public class SlotWithTip : PassportSlot
		{
			protected bool isTipActive;
			protected Widget tip;
			protected Button closeTipBtn;

            protected virtual bool CanOpenTip => true;

            protected virtual Button GetTipButton() => GetButton();
            protected virtual Widget GetTipTarget() => Root.TryFind<Widget>("SlotGroup");

            public SlotWithTip(Widget root, PassportController passport) : base(root, passport)
			{
				tip = Root.TryFind<Widget>("Tip");

				// By default this is the same button PassportSlot subscribes to, so one tap runs
				// both OnClicked and ShowTip.
				var btn = GetTipButton();
				if (btn != null)
				{
					btn.Clicked += ShowTip;
				}
			}

			public IEnumerator<object> ShowTipTask()
			{
				tip.RunAnimation("Show");

				closeTipBtn = new Button();
				closeTipBtn.PushToNode(Dialog.Top.Root);
				closeTipBtn.ExpandToContainerWithAnchors();
				var closeBtnClicked = false;
				closeTipBtn.Clicked += () => closeBtnClicked = true;

				// The tip sits on layer 24, with the target and the full-screen close button on
				// 25. Disposing the pushers afterwards restores the previous layers.
				var savedLayers = new List<WidgetExtensions.LayerPusher> {
					tip.PushToLayer(24) };
				var tipTarget = GetTipTarget();
				if (tipTarget != null)
				{
					savedLayers.Add(tipTarget.PushToLayer(25));
				}
				savedLayers.Add(closeTipBtn.PushToLayer(25));

				isTipActive = true;
				yield return Task.WaitWhile(() => !closeBtnClicked);
				yield return tip.RunAnimation("Hide");

				closeTipBtn.UnlinkAndDispose();

				foreach (var layer in savedLayers) {
					layer.Dispose();
				}

				isTipActive = false;
			}

			public void ShowTip()
			{
				if(isTipActive || !CanOpenTip)
				{
					return;
				}
				else if (tip != null)
				{
					// The flag is set before the task is queued, so a second tap can't queue
					// another one.
					isTipActive = true;
					Passport.Root.Tasks.Add(ShowTipTask);
				}
			}

			public override void Dispose()
			{
				base.Dispose();
                // Removes a close button that is still open if the slot goes away mid-tip.
                closeTipBtn?.UnlinkAndDispose();
                var btn = GetTipButton();
				if (btn != null)
				{
					btn.Clicked -= ShowTip;
				}
			}
		}
	}
}
