/*
 * Offers the VIP account product again from the root event's "Repurchase" scene, tracked as an
 * extension purchase. Once the purchase completes, it plays the purchase animation with the close
 * button disabled, then keeps refreshing a countdown from the spin-the-wheel event's time left.
 */
using System.Collections.Generic;
using Match.Events.VIPAccount.SpinTheWheel;
using Lime;
using System.IO;

namespace Match.Events.VIPAccount.SpinTheWheelEvent
{
    public class RepurchaseDialog : PurchaseBaseAsyncDialog
    {
        private readonly SpinTheWheel.Event evt;

        protected override string PurchaseButtonName => "BtnPurchase";
        protected override string PurchaseId => Purchases.VIPAccountProductId;

        public RepurchaseDialog(SpinTheWheel.Event @event) : base(Path.Combine(@event.RootEvent.GetFolderPath(), "Repurchase"), DataTracking.PurchaseLocation.Extension)
        {
            evt = @event;
            StartLoading();
        }

        protected override IEnumerator<object> InitializeTask()
        {
            // The base setup runs first, so the scene and purchase button are ready before the
            // close button is hooked.
            yield return base.InitializeTask();

            Root["BtnClose"].Clicked += Close;
        }

        protected override void OnPurchased() => Root.Tasks.Add(OnPurchasedTask());

        protected override bool HandleAndroidBackButton()
        {
            Close();
            return base.HandleAndroidBackButton();
        }

        private IEnumerator<object> OnPurchasedTask()
        {
            // The lock is held until this task ends, whether it finishes or is disposed.
            using var busy = new LockingFrame((Widget)Root, nameof(OnPurchasedTask), 42);

            // The countdown is started only after a purchase and then runs for as long as Root
            // runs its tasks.
            Root.Tasks.Add(TimeMonitoringTask);

            // The close button stays disabled only while the purchase animation plays.
            Root["BtnClose"].Enabled = false;

            yield return Root["Dialog"].RunAnimation("Start", "Purchase");

            Root["BtnClose"].Enabled = true;
        }


        private IEnumerator<object> TimeMonitoringTask()
        {
            var timer = Root.Find<SimpleText>("TimeLeftText");

            while (true)
            {
                var timeLeft = evt.GetTimeLeft();
                timer.Text = Toolbox.GetFormattedTime(timeLeft, true);

                yield return null;
            }
        }
    }
}
