/*
 * Drives a widget's price display from a Product and from network availability. Start binds the
 * widget's "Price" text child, seeds the network state and subscribes to NetworkMonitor. Stop
 * unsubscribes. Each early-stage Update reads the price and, when the price or the network state
 * has changed, switches the owner's animation to the State name and notifies OnStateUpdated.
 */
using System;
using Lime;

namespace Match
{
    /// <summary>
    /// Component which updated on certain update stage
    /// </summary>
    [UpdateStage(typeof(EarlyUpdateStage))]
    public class PriceComponent : BehaviorComponent
    {
        /// <summary>
        /// Each member name is also passed to SwitchAnimation, so the widget must have animations
        /// with these names.
        /// </summary>
        public enum State
        {
            NotConnected,
            TryToConnect,
            Connected
        }

        public Product Product { get; set; }
        
        public string AnimationId;
        public Action<State> OnStateUpdated;

        private IText priceText;
        private string currentPrice = null;
        private bool isNetworkAvailable = false;
        private bool forceUpdateAnimation = false;
        
        public PriceComponent()
        {
        }
        
        public PriceComponent(Product product, string animationId = null)
        {
            Product = product;
            AnimationId = animationId;
        }

        protected override void Start()
        {
            priceText = (IText)Owner.AsWidget["Price"];
            // Seeding from the current status sets forceUpdateAnimation, so the first Update
            // always picks a state.
            NetworkChanged(NetworkMonitor.Instance.IsAvailable);
            NetworkMonitor.NetworkStatusChanged += NetworkChanged;
        }
        
        protected override void Stop(Node owner)
        {
            priceText = null;
            NetworkMonitor.NetworkStatusChanged -= NetworkChanged;
        }

        protected override void Update(float delta)
        {
            var price = Product?.GetPrice();
            // Blank or whitespace prices become null, so they count as no price and compare equal
            // to an unset currentPrice.
            price = price.IsNullOrWhiteSpace() ? null : price;
            if(forceUpdateAnimation || price != currentPrice)
            {
                // Without an owner nothing changes, including currentPrice and the force flag, so
                // the update is retried on the next frame.
                if(Owner != null)
                {
                    currentPrice = price;
                    forceUpdateAnimation = false;
                    
                    var state = State.TryToConnect;
                    // Example: the network drops while the price "$1" is unchanged. NetworkChanged
                    // forces an update and the state becomes NotConnected. With the network up and
                    // no price the state is TryToConnect. The text is written only in the
                    // Connected case.
                    if(!isNetworkAvailable)
                    {
                        state = State.NotConnected;
                    }
                    else if(currentPrice == null)
                    {
                        state = State.TryToConnect;
                    }
                    else
                    {
                        state = State.Connected;
                        priceText.Text = currentPrice;
                    }
                    Owner.AsWidget.SwitchAnimation(state.ToString(), AnimationId);
                    OnStateUpdated?.Invoke(state);
                }
            }
        }
        
        private void NetworkChanged(bool isNetworkAvailable)
        {
            this.isNetworkAvailable = isNetworkAvailable;
            forceUpdateAnimation = true;
        }
    }
}
