/*
 * Modal offer dialog for a city resource pack that is paid for with an in-app purchase or with
 * coins. Clicks, the back button and timer expiry only enqueue events. MainTask handles them one
 * at a time in EventLoop, so a purchase or shop visit finishes before the next click is processed,
 * and the dialog closes when the loop ends on exit or a successful purchase. Separate root tasks
 * refresh the countdown and, for in-app offers, the store price, while network changes switch the
 * price display. Close writes back the hide-reminder choice only when it changed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lime;
using Match.BuildYourIsland;
using Match.Components;
using TravelMatch.Types.Components;

namespace Match.CityResourceOfferPack;

public class CityResourceOfferPackDialog : AsyncDialog
{
    private class PurchaseClicked : BasicEventInstanced<PurchaseClicked>
    {
    }

    private class ExitClicked : BasicEventInstanced<ExitClicked>
    {
    }

    /// <summary>
    /// Carries the shop page to open and the resource to scroll to.
    /// </summary>
    private class ResourceClicked : BasicEvent<(ShopPages, ResourceType)>
    {
    }
    
    private class CheckClicked : BasicEventInstanced<CheckClicked>
    {
    }
    
    /// <summary>
    /// UI callbacks only enqueue here, so every action runs in order on MainTask instead of inside
    /// a click handler.
    /// </summary>
    private readonly EventQueue eventQueue = new EventQueue();
    private readonly CityResourceOfferPack @event;
    private readonly IOfferProgress offer;
    private readonly City city;
    private readonly Func<ShopPages, Action<ShopBuilder>, Dialog> openShop;

    public bool IsPurchased { get; private set; }

    private IText timerText;
    private string timerTextFormat;
    
    private bool isNetworkAvailable;
    private Widget priceGroup;
    private Widget checkAni;
    private string currentPrice;
    /// <summary>
    /// Guards against starting a second in-app purchase while one is running.
    /// </summary>
    private bool isPurchaseInProgress;
    /// <summary>
    /// Working copy of DisablePromoAutoOpen; it is written back only in Close.
    /// </summary>
    private bool hideRemainder;
    private ResourceBar resourceBar;
    
    
    public CityResourceOfferPackDialog(CityResourceOfferPack @event, IOfferProgress offer, City city, Func<ShopPages, Action<ShopBuilder>, Dialog> openShop) : base(
        $"{@event.GetFolderPath()}/OfferDialog", "Show", Layer.Dialog, false)
    {
        this.@event = @event;
        this.offer = offer;
        this.city = city;
        this.openShop = openShop;
        hideRemainder = @event.Progress.DisablePromoAutoOpen;
        StartLoading();
    }

    protected override IEnumerator<object> InitializeTask()
    {
        timerText = Root.Get<IText>("TimerText");
        // The label's initial text serves as the format that is filled with the remaining time on
        // each frame.
        timerTextFormat = timerText.Text;
        
        // Plays the marker named after the offer type in the OfferType animation to pick the
        // matching layout.
        Root.Get<Widget>("Win").RunAnimation(offer.Type.ToString(), "OfferType");

        // Both orientation layouts are filled so either one can be displayed.
        SetupResources(Root.Get<Widget>("ResourcesPortrait"), offer.Resources);
        SetupResources(Root.Get<Widget>("ResourcesLandscape"), offer.Resources);

        List<ResourceType> types = new () {ResourceType.Coins, ResourceType.Gems, ResourceType.Tech, ResourceType.Science, ResourceType.Art};
        resourceBar = new(Root.Get<Widget>("ResourceBar"), types, city);
        resourceBar.Update(true);
        foreach (var (type, component) in resourceBar.Components)
        {
            component.GetWidget()[$"{type}Amount"].Text = component.GetAmount().Localize("N0");
        }
        InitResAddButtons(Root.Get<Widget>("ResourceBar"));
        
        Widget btnBuy = Root.Get<Widget>("BtnBuy");
        priceGroup = btnBuy.Get<Widget>("PriceGroup");
        btnBuy.Find("CaptionGroup").Components.Get<CounterComponent>().SetCount(offer.Price);
        btnBuy.Clicked += () =>
        {
            eventQueue.Enqueue(PurchaseClicked.Instance);
        };
        
        var btnClose = Root.Get<Widget>("BtnClose");
        btnClose.Clicked += () => eventQueue.Enqueue(ExitClicked.Instance);

        var hideReminder = Root.Get<Widget>("HideReminderCheckGroup");
        checkAni = hideReminder.Get<Widget>("Check");
        checkAni.RunAnimation(hideRemainder ? "Checked" : "Unchecked");
        
        var btnCheck = hideReminder.Get<Widget>("BtnCheck");
        btnCheck.Clicked = () =>
        {
            eventQueue.Enqueue(CheckClicked.Instance);
        };
        
        Root.Tasks.Add(UpdateTimerTask);
        if (offer.Type == OfferType.IAP)
        {
            Root.Tasks.Add(UpdatePriceTask);
        }
        Root.Tasks.Add(MainTask);
        // The status is read once before subscribing so the price group is set even if no change
        // is ever reported; Close removes the handler.
        NetworkChanged(NetworkMonitor.Instance.IsAvailable);
        NetworkMonitor.NetworkStatusChanged += NetworkChanged;
        yield break;
    }

    public override void Close()
    {
        NetworkMonitor.NetworkStatusChanged -= NetworkChanged;
        // Only a changed choice is saved and reported, tagged do_not_notify or notify.
        if (@event.Progress.DisablePromoAutoOpen != hideRemainder)
        {
            @event.Progress.DisablePromoAutoOpen = hideRemainder;
            The.ApplicationData.SaveOnNextFrame();

            DataTracking.FireEvent(
                "meta",
                @event.GetOfferStatsName(offer),
                "",
                hideRemainder ? "do_not_notify" : "notify",
                offer.Price,
                new DataTracking.StatGroup[]
                {
                    new DataTracking.StandardStats(),
                    new DataTracking.LocationStats(city),
                    new DataTracking.UserStats(),
                    new DataTracking.ABTestStats(),
                    new DataTracking.BalanceStats(),
                    new DataTracking.FlagStats(),
                }
            );
        }
        
        base.Close();
    }
    
    protected override bool HandleAndroidBackButton()
    {
        eventQueue.Enqueue(ExitClicked.Instance);
        // Consumes the back press and exits through the queue, just like the close button.
        return true;
    }

    private IEnumerator<object> MainTask()
    {
        yield return EventLoop();
        Close();
    }

    private IEnumerator<object> EventLoop()
    {
        while (true)
        {
            // At most one event is handled per pass, and an empty queue waits a frame.
            if (eventQueue.TryDequeue(out var @event))
            {
                switch (@event)
                {
                    case ExitClicked _:
                        yield break;
                    case PurchaseClicked _:
                        // A failed purchase leaves IsPurchased false, so the dialog stays open for
                        // another try.
                        yield return PurchaseTask();
                        if (IsPurchased)
                        {
                            yield break;
                        }
                        break;
                    case ResourceClicked r:
                        var shopDialog = openShop(r.Value.Item1, builder =>
                        {
                            // Scrolling is requested only for a non-default resource type.
                            if (r.Value.Item2 != default)
                            {
                                builder.RequestScrollToResources(r.Value.Item2, false);
                            }

                            // On leaving the shop the bar amounts are rewritten, since buying
                            // there can change them.
                            builder.SetOnExitAction((_, _) =>
                            {
                                foreach (var (type, component) in resourceBar.Components)
                                {
                                    component.GetWidget()[$"{type}Amount"].Text = component.GetAmount().Localize("N0");
                                }
                            });
                        });
                        // A null dialog yields null, so the loop just continues.
                        yield return shopDialog?.WaitForDisappear();
                        break;
                    case CheckClicked _:
                        // Clicks during the check animation are ignored, which keeps the flag and
                        // the checkbox picture in step.
                        if (checkAni.DefaultAnimation.IsRunning)
                        {
                            break;
                        }
                        hideRemainder = !hideRemainder;
                        checkAni.RunAnimation(hideRemainder ? "Check" : "Uncheck");
                        break;
                    default:
                        EventQueue.HandleUnknownEvent(@event, this);
                        break;
                }
            }
            else
            {
                yield return null;
            }
        }
    }

    private void InitResAddButtons(Widget resBar)
    {
        InitResAddButton(resBar["BtnCoins"], ShopPages.Coins, ResourceType.Coins);
        InitResAddButton(resBar["BtnGems"], ShopPages.Resources, ResourceType.Gems);
        InitResAddButton(resBar["BtnTech"], ShopPages.Resources, ResourceType.Tech);
        InitResAddButton(resBar["BtnScience"], ShopPages.Resources, ResourceType.Science);
        InitResAddButton(resBar["BtnArt"], ShopPages.Resources, ResourceType.Art);
    }

    private void InitResAddButton(Widget button, ShopPages page, ResourceType resource)
    {
        button.Visible = true;
        button.Clicked += () =>
        {
            eventQueue.Enqueue(new ResourceClicked { Value = (page, resource) });
        };
    }

    /// <summary>
    /// Only non-zero resources are shown, in the fixed order Tech, Science, Art, Gems, and the
    /// Count marker sets how many slots appear. Example: Tech 0, Science 50, Art 20, Gems 0 gives
    /// marker "2", with Res1 Science 50 and Res2 Art 20.
    /// </summary>
    private void SetupResources(Widget resContainer, Resources resources)
    {
        List<(string, int)> existingResources = GetResourcesMarkers(resources).Where(pair => pair.Item2 != 0).ToList();
        resContainer.RunAnimation($"{existingResources.Count}", "Count");
        for (int i = 0; i < existingResources.Count; i++)
        {
            var widget = resContainer[$"Res{i + 1}"];
            widget.RunAnimation(existingResources[i].Item1, "ResType");
            widget["Counter"].Text = existingResources[i].Item2.Localize("N0");
        }
    }

    private IEnumerable<(string, int)> GetResourcesMarkers(Resources resources)
    {
        return new[]
        {
            ("Tech", resources.Tech),
            ("Science", resources.Science),
            ("Art", resources.Art),
            ("Gems", resources.GreenGem),
        };
    }

    private IEnumerator<object> PurchaseTask()
    {
        // The purchase city is saved before buying, whatever the offer type.
        @event.Progress.CurrentPurchaseLocation = city;
        The.ApplicationData.SaveOnNextFrame();
        // A click during a running in-app purchase does nothing.
        if (offer.Type == OfferType.IAP && !isPurchaseInProgress)
        {
            yield return IAPPurchaseTask();
        }
        else if (offer.Type == OfferType.Coins)
        {
            yield return CoinsPurchaseTask();
        }
    }

    private IEnumerator<object> CoinsPurchaseTask()
    {
        // With enough gold the offer is bought at once, and the locking frame is held through a
        // 0.2 s pause.
        if (The.Progress.Gold >= offer.Price)
        {
            using (new LockingFrame(The.World, nameof(CoinsPurchaseTask)))
            {
                @event.PurchaseOffer(city, offer, true);
                IsPurchased = true;
                yield return 0.2f;
            }
        }
        else
        {
            // When gold is short, the shortage animations play, then a coin pack is offered
            // through the compact shop.
            using (new LockingFrame(The.World, nameof(CoinsPurchaseTask)))
            {
                var coinsWidget = Root["ResourceBar/Coins"];
                coinsWidget.RunAnimation("NotEnoughAni", "NotEnoughAni");
                yield return Root.Get<Widget>("Win").RunAnimation("Show", "NotEnoughAni");
            }
            bool wait = true;
            bool retry = false;
            // The callback always ends the wait; when its second argument is true, the coin check
            // runs again recursively and rereads the gold, otherwise the dialog stays open.
            ShopBuilder.CheckIfReadyAndContinue(() => CompactShopBuilder.ShowCoinsOrDefault(city, offer.Price, (_, auto) =>
            {
                if (auto)
                {
                    retry = true;
                }
                wait = false;
            }, (string)Purchases.CityResourceOfferProductIds[offer.PurchaseIndex]));
            yield return Task.WaitWhile(() => wait);
            if (retry)
            {
                yield return CoinsPurchaseTask();
            }
        }
    }
    
    private IEnumerator<object> IAPPurchaseTask()
    {
        isPurchaseInProgress = true;
        var result = new TaskResult<bool>();
        // The product is chosen by the offer's PurchaseIndex in the shared product id list.
        var productId = (string) Purchases.CityResourceOfferProductIds[offer.PurchaseIndex];
        yield return Purchases.MakePurchaseTask(productId, city, result);
        // Cleared whatever the result, so a failed purchase can be retried.
        isPurchaseInProgress = false;
        if (result.Value)
        {
            IsPurchased = true;
            yield return 0.2f;
        }
    }

    private IEnumerator<object> UpdateTimerTask()
    {
        while (true)
        {
            // Time left is measured to the end of the unlock range. Example: end 10:15, now 10:16
            // gives −1 minute, so the label shows zero and an exit is enqueued, which closes the
            // dialog.
            var timeLeft = offer.UnlockRange.End - TimeServer.GetTime(false);
            if (timeLeft < TimeSpan.Zero)
            {
                timerText.Text = timerTextFormat.Localize(Toolbox.GetFormattedTime(TimeSpan.Zero));
                eventQueue.Enqueue(ExitClicked.Instance);
                yield break;
            }
            timerText.Text = timerTextFormat.Localize(Toolbox.GetFormattedTime(timeLeft));
            yield return null;
        }
    }

    private IEnumerator<object> UpdatePriceTask()
    {
        while (true)
        {
            var newPrice = Purchases.GetPrice((string)Purchases.CityResourceOfferProductIds[offer.PurchaseIndex]);
            // A blank price counts as unknown, and an unchanged price skips the redraw.
            newPrice = StringExtensions.IsNullOrWhiteSpace(newPrice) ? null : newPrice;
            if (newPrice != null && newPrice != currentPrice)
            {
                currentPrice = newPrice;
                UpdatePrice(); 
            }
            yield return null;
        }
    }
    
    private void NetworkChanged(bool isAvailable)
    {
        isNetworkAvailable = isAvailable;
        UpdatePrice();
    }
    
    private void UpdatePrice()
    {
        // No network shows NotConnected whatever the price. Otherwise TryToConnect is shown until
        // a price is known, then Connected with the price text. Coin offers never run
        // UpdatePriceTask, so for them currentPrice stays null.
        if (!isNetworkAvailable)
        {
            priceGroup.SwitchAnimation("NotConnected");
            return;
        }

        if (currentPrice == null)
        {
            priceGroup.SwitchAnimation("TryToConnect");
        }
        else
        {
            priceGroup.SwitchAnimation("Connected");
            priceGroup["Price"].Text = currentPrice;
        }
    }
}
