/*
 * Runs the shop dialog. It builds one page per requested page type, picks and loads the starting
 * page, then lets the base switch-controller loop run over a shared event queue that dialog
 * callbacks and slots write into. The calls must come in order: PrealoadTask creates the pages and
 * preloads the start page; InitializeTask loads it, starts the other pages and builds the resource
 * bar; Run comes last. On exit, Run logs placements, calls the exit callbacks and closes the
 * dialog, and the cached flying-resource widgets are disposed once the dialog has closed. Debug
 * cheats can edit resources and rebuild the shop.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Lime;
using Match.BuildYourIsland;
using Match.BuildYourIsland.IslandMap;
using Match.Events.VIPAccount;
using Match.Social;
using Match.Analytics;
using Match.Components;
using RainbowDash;

namespace Match.Shop.Controllers
{
public class RootController : SwitchControllerManager
{
  /// <summary>
  /// Invoked once when Run finishes, with the dialog and automaticClose. CheatReopen hands it over
  /// to the rebuilt shop.
  /// </summary>
  public Action<Dialog, bool> OnExitAction;
  /// <summary>
  /// When set, the dialog closes only after this task completes; when null, it closes at once.
  /// </summary>
  public Func<Dialog, bool, IEnumerator<object>> OnExitTask;
  /// <summary>
  /// The page to open first. None lets SetupStartingPage choose by attention slots and network
  /// state.
  /// </summary>
  public ShopPages RequestedPage = ShopPages.None;
  /// <summary>
  /// The pages to build, in order. The list must be non-empty, because the starting page falls back
  /// to its first entry.
  /// </summary>
  public List<ShopPages> PageTypes;
  /// <summary>
  /// A page whose key maps to false has its offers tracked on its first visit, and its flag is then
  /// set to true. Page types missing from the dictionary are never tracked.
  /// </summary>
  public Dictionary<ShopPages, bool> VisitedPages;
  /// <summary>
  /// One queue shared with every page and slot; the handlers here only enqueue requests into it.
  /// </summary>
  internal EventQueue eventQueue = new EventQueue();
  /// <summary>
  /// Holds one loaded flying-object widget per resource type. Animations use clones of it, and the
  /// originals are disposed after the dialog closes.
  /// </summary>
  private Dictionary<ResourceType, Widget> flyResourcesCache = new Dictionary<ResourceType, Widget>();
  /// <summary>
  /// Loads every page except the initial one. ChangePageTask waits on it, so it must exist before
  /// any page change.
  /// </summary>
  private Task inactivePagesLoadingTask;
  private Page initialPage;
  internal ShopDialog shopDialog;
  internal ShopFlyingObjectAnimationDirector flyingObjectAnimationDirector;
  internal List<Page> pages;
  /// <summary>
  /// Checked at exit: leaving from the Coins page without a coin purchase logs shop_exit_no_coins.
  /// The voucher flag works the same way for the Vouchers page.
  /// </summary>
  internal bool coinPackPurchased;
  internal bool voucherPackPurchased;
  internal int? requiredCoins;
  internal int? requiredPearls;
  /// <summary>
  /// Forwarded unchanged to OnExitAction and OnExitTask.
  /// </summary>
  internal bool automaticClose;
  /// <summary>
  /// Passed to the resource bar and to the rebuilt shop. The Tech, Art and Science cheats read
  /// City.Value, so those cheats need it set.
  /// </summary>
  public City? City;

  public Page CurrentPage { get; private set; }

  public RootController()
  {
  }

  /// <summary>
  /// Handlers are attached only while the base loop runs, and they are detached before any exit
  /// work starts. The Closed handler is added before Close is called, so the cached widgets are
  /// disposed on either close path. The social sync runs just before closing on both paths.
  /// </summary>
  public override IEnumerator<object> Run()
  {
    this.shopDialog.OnPageRequested += new Action<Page>(this.ChangePageRequestHandler);
    this.shopDialog.ClosingRequested += new Action(this.CloseRequestHandler);
    this.shopDialog.WheelOfFortuneBanner.OddsRequested += new Action(this.OddsRequestHandler);
    this.shopDialog.OnCheatFillRequested += new Action<RainbowDash.Menu>(this.AddCheats);
    yield return null;
    yield return base.Run();
    this.shopDialog.WheelOfFortuneBanner.OddsRequested -= new Action(this.OddsRequestHandler);
    this.shopDialog.ClosingRequested -= new Action(this.CloseRequestHandler);
    this.shopDialog.OnPageRequested -= new Action<Page>(this.ChangePageRequestHandler);
    this.shopDialog.OnCheatFillRequested -= new Action<RainbowDash.Menu>(this.AddCheats);
    // CurrentPage is the page that was shown when the loop ended. It must not be null here, and
    // InitializeTask guarantees that.
    if (!this.coinPackPurchased && this.CurrentPage.PageType == ShopPages.Coins)
      Toolbox.LogCustomPlacement("shop_exit_no_coins");
    if (!this.voucherPackPurchased && this.CurrentPage.PageType == ShopPages.Vouchers)
      Toolbox.LogCustomPlacement("shop_exit_no_vouchers");
    this.OnExitAction?.Invoke((Dialog) this.shopDialog, this.automaticClose);
    this.shopDialog.Closed += () =>
    {
      foreach (Widget widget in this.flyResourcesCache.Values)
        widget.UnlinkAndDispose();
      this.flyResourcesCache.Clear();
    };
    if (this.OnExitTask == null)
    {
      The.SocialManager.TrySync();
      this.shopDialog.Close();
    }
    else
    {
      // The exit task runs on the dialog's own task list, and the sync and close are chained after
      // it.
      this.shopDialog.Tasks.Add(Toolbox.ContinueWith(this.OnExitTask((Dialog) this.shopDialog, this.automaticClose), () =>
      {
        The.SocialManager.TrySync();
        this.shopDialog.Close();
      }), (object) null);
    }
  }

  /// <summary>
  /// Only enqueues the request; the scroll itself happens when the queue is processed.
  /// </summary>
  public void RequestScrollToResources(ResourceType resourceType, bool instantly)
  {
    this.eventQueue.Enqueue((BasicEvent) new ScrollToResourceRequest()
    {
      ResourceType = resourceType,
      Instantly = instantly
    });
  }

  /// <summary>
  /// First setup step. All pages are created before the starting page is chosen, because that
  /// choice scans their slots.
  /// </summary>
  public IEnumerator<object> PrealoadTask()
  {
    yield return this.CreatePagesTask();
    this.initialPage = this.SetupStartingPage(this.RequestedPage);
    yield return this.initialPage.PreloadTask();
  }

  /// <summary>
  /// Second setup step, after PrealoadTask. Only the initial page is awaited here; the other pages
  /// load in parallel on the dialog's task list.
  /// </summary>
  internal IEnumerator<object> InitializeTask()
  {
    yield return this.initialPage.LoadAsyncTask();
    // The Delay on !IsShown is placed first, so the parallel loads of the remaining pages are
    // chained behind it.
    this.inactivePagesLoadingTask = this.shopDialog.Tasks.Add((IEnumerator<object>) Toolbox.ContinueWith(Task.Delay(() => !this.shopDialog.IsShown, () => {}), TaskExtensions.RunParallel(this.pages.Where<Page>(p => p != this.initialPage).Select<Page, IEnumerator<object>>(p => p.LoadAsyncTask()))), (object) null);
    // On the starting page, the first slot that requires attention is scrolled to before the page
    // is shown.
    IAttentionSlot attentionSlot = this.initialPage.Slots.OfType<IAttentionSlot>().Where<IAttentionSlot>(s => s.RequiresAttention).FirstOrDefault<IAttentionSlot>();
    if (attentionSlot != null)
      this.initialPage.ScrollTo((BasicSlot) attentionSlot, true);
    // Logged before CurrentPage is set, so on this first call only the enter placement is written.
    this.LogPlacements(this.initialPage.PageType);
    this.CurrentPage = this.initialPage;
    this.shopDialog.ChangePage(this.CurrentPage);
    yield return this.SetupResourceBarTask();
    this.shopDialog.TapToSkip.Setup(this.eventQueue);
    // Setup runs for every page, including pages still loading in the background.
    foreach (Page page in this.pages)
      page.Setup();
  }

  /// <summary>
  /// Creates pages in PageTypes order, initializing each one and yielding a frame between them. A
  /// duplicate type gives a duplicate page. None, or any type without a case, throws
  /// ArgumentException.
  /// </summary>
  public IEnumerator<object> CreatePagesTask()
  {
    this.pages = new List<Page>();
    using (List<ShopPages>.Enumerator enumerator = this.PageTypes.GetEnumerator())
    {
      while (enumerator.MoveNext())
      {
        switch (enumerator.Current)
        {
          case ShopPages.Coins:
            this.pages.Add(new CoinsPage(this.shopDialog, this.eventQueue));
            break;
          case ShopPages.Upgrades:
            this.pages.Add(new UpgradesPage(this.shopDialog, this.eventQueue));
            break;
          case ShopPages.Resources:
            this.pages.Add(new ResourcesPage(this.shopDialog, this.eventQueue));
            break;
          case ShopPages.Vouchers:
            this.pages.Add(new VouchersPage(this.shopDialog, this.eventQueue));
            break;
          case ShopPages.Tickets:
            this.pages.Add(new Match.Shop.Tickets.TicketsPage(this.shopDialog, this.eventQueue));
            break;
          case ShopPages.Pearls:
            this.pages.Add(new PearlsPage(this.shopDialog, this.eventQueue));
            break;
          default:
            throw new ArgumentException("Unknown shop page creation attempted: " + (object) enumerator.Current, "page");
        }
        this.pages.Last<Page>().Initialize();
        yield return null;
      }
    }
  }

  /// <summary>
  /// Waits until the background page loading has completed. Placements are logged before
  /// CurrentPage changes, because LogPlacements compares against the page being left.
  /// </summary>
  internal IEnumerator<object> ChangePageTask(Page nextPage)
  {
    while (!this.inactivePagesLoadingTask.Completed)
      yield return null;
    this.LogPlacements(nextPage.PageType);
    bool visited;
    // Because the flag is set to true, offers are tracked at most once per page type.
    if (this.VisitedPages.TryGetValue(nextPage.PageType, out visited) && !visited)
    {
      this.VisitedPages[nextPage.PageType] = true;
      if (this.shopDialog.ShopOffersDataTracker != null)
        nextPage.TrackInfoAboutShopOffers(this.shopDialog.ShopOffersDataTracker);
    }
    this.CurrentPage = nextPage;
    this.shopDialog.ChangePage(nextPage);
  }

  private IEnumerator<object> SetupResourceBarTask()
  {
    // Resource types are merged across all pages, so a type used on several pages gets one bar
    // entry and one flying asset.
    IEnumerable<ResourceType> resourceTypes = this.pages.SelectMany<Page, ResourceType>(p => p.ResourceTypes).Distinct<ResourceType>();
    this.shopDialog.SetupResourceBar(resourceTypes, this.City);
    // Each type loads its scene by name; for example, Coins loads
    // Shell/UiScenes/FlyingObjects/FlyingCoins. All loads run in parallel and are awaited
    // together.
    var flyingObjectLoaders = resourceTypes.Select(r => new
    {
      Type = r,
      Loader = new NodeAssetLoader<Widget>(string.Format("Shell/UiScenes/FlyingObjects/Flying{0}", (object) r))
    }).ToArray();
    yield return TaskExtensions.RunParallel(flyingObjectLoaders.Select(l => (IEnumerator<object>) l.Loader.LoadAsyncTask()));
    foreach (var data in flyingObjectLoaders)
      this.flyResourcesCache[data.Type] = data.Loader.Asset;
    // The director gets a fresh clone for each flight, so the cached originals stay intact until
    // they are disposed on close.
    this.flyingObjectAnimationDirector = new ShopFlyingObjectAnimationDirector(this.shopDialog.ResourceBar, this.shopDialog.Root, () => this.shopDialog.IsTopDialog(), r => (Widget) this.flyResourcesCache[r].Clone());
  }

  /// <summary>
  /// The choice goes in this order: the requested page; else the last page with a slot requiring
  /// attention; else Upgrades when offline; else None. Any choice not in PageTypes, such as None,
  /// falls back to the first entry. For example, with nothing requested, no attention slots and the
  /// network up, the result is None and so PageTypes.First().
  /// </summary>
  private Page SetupStartingPage(ShopPages requestedPage)
  {
    ShopPages shopPages = ShopPages.None;
    if (requestedPage != ShopPages.None)
    {
      shopPages = requestedPage;
    }
    else
    {
      bool attentionPageFound = false;
      // The loop has no break, so when several pages need attention, the last one in PageTypes
      // wins.
      foreach (Page page in this.pages)
      {
        if (page.Slots.OfType<IAttentionSlot>().Any<IAttentionSlot>(s => s.RequiresAttention))
        {
          shopPages = page.PageType;
          attentionPageFound = true;
        }
      }
      if (!attentionPageFound && !Toolbox.IsNetworkAvailable())
        shopPages = ShopPages.Upgrades;
    }
    if (!this.PageTypes.Contains(shopPages))
      shopPages = this.PageTypes.First<ShopPages>();
    bool visited;
    if (this.VisitedPages.TryGetValue(shopPages, out visited) && !visited)
    {
      this.VisitedPages[shopPages] = true;
      Page page = this.pages.Find((Predicate<Page>) (p => p.PageType == shopPages));
      if (page != null && this.shopDialog.ShopOffersDataTracker != null)
        page.TrackInfoAboutShopOffers(this.shopDialog.ShopOffersDataTracker);
    }
    return this.pages.Find((Predicate<Page>) (p => p.PageType == shopPages));
  }

  /// <summary>
  /// Does nothing when pageType equals the current page. Otherwise it logs an exit placement for
  /// the page being left, with none when there is no current page, and an enter placement for the
  /// new page. Tickets has no placement in either direction, and only entering Coins also posts the
  /// navigateHCEnter tracking event.
  /// </summary>
  private void LogPlacements(ShopPages pageType)
  {
    Page currentPage = this.CurrentPage;
    if ((currentPage != null ? (currentPage.PageType == pageType ? 1 : 0) : 0) != 0)
      return;
    Page exitedPage = this.CurrentPage;
    ShopPages shopPages = exitedPage != null ? exitedPage.PageType : ShopPages.None;
    switch (shopPages)
    {
      case ShopPages.Coins:
        Toolbox.LogCustomPlacement("hc_exit");
        break;
      case ShopPages.Upgrades:
        Toolbox.LogCustomPlacement("boost_exit");
        break;
      case ShopPages.Resources:
        Toolbox.LogCustomPlacement("abilities_exit");
        break;
      case ShopPages.Vouchers:
        Toolbox.LogCustomPlacement("vouchers_exit");
        break;
      case ShopPages.Pearls:
        Toolbox.LogCustomPlacement("pearls_exit");
        break;
    }
    switch (pageType)
    {
      case ShopPages.Coins:
        Toolbox.LogCustomPlacement("hc_enter");
        The.LeanplumManager.PostTrackingEvent("navigateHCEnter");
        break;
      case ShopPages.Upgrades:
        Toolbox.LogCustomPlacement("boost_enter");
        break;
      case ShopPages.Resources:
        Toolbox.LogCustomPlacement("abilities_enter");
        break;
      case ShopPages.Vouchers:
        Toolbox.LogCustomPlacement("vouchers_enter");
        break;
      case ShopPages.Pearls:
        Toolbox.LogCustomPlacement("pearls_enter");
        break;
    }
  }

  /// <summary>
  /// Dialog callbacks become queue events, so they are handled when the queue is processed rather
  /// than inside the callback.
  /// </summary>
  private void ChangePageRequestHandler(Page page) => this.eventQueue.Enqueue(new PageChangeRequest()
  {
    Value = page
  });

  private void CloseRequestHandler() => this.eventQueue.Enqueue(BasicEventInstanced<CloseShopRequest>.Instance);

  private void OddsRequestHandler() => this.eventQueue.Enqueue(BasicEventInstanced<OddsRequest>.Instance);

  /// <summary>
  /// Starts the loop on the controller for CurrentPage, so InitializeTask must have set it before
  /// Run.
  /// </summary>
  protected override SwitchController GetInitialController() => PageController.MakeControllerForPage(this.CurrentPage.PageType, this);

  private void AddCheats(RainbowDash.Menu menu)
  {
    Section section = menu.Section("Main");
    // The flag is an int switched between 0 and 1, and any nonzero value is shown as ON.
    section.Item("Toggle odds mode: " + (The.Config.PrizeOddsForWheelOfFortuneEnabled != 0 ? "ON" : "OFF"), (Action) (() => The.Config.PrizeOddsForWheelOfFortuneEnabled = The.Config.PrizeOddsForWheelOfFortuneEnabled == 0 ? 1 : 0));
    section.Item("Reset permanent purchases", (Action) (() =>
    {
      The.Progress.PermanentPurchases.Clear();
      this.CheatReopen();
    }));
    foreach (ResourceType resource in this.pages.SelectMany<Page, ResourceType>(p => p.ResourceTypes).Distinct<ResourceType>())
    {
      ResourceType r = resource;
      section.Item(string.Format("Set {0}", (object) r), (Action) (() =>
      {
        // A digits pattern is passed to the dialog. A value that still fails int.TryParse, such as
        // one beyond the int range, is ignored.
        TextInputDialog dlg = new TextInputDialog(string.Format("Set {0}", (object) r), new Regex("\\d+"), "");
        dlg.Closed += (Action<string>) (strValue =>
        {
          int result;
          if (!int.TryParse(strValue, out result))
            return;
          switch (r)
          {
            case ResourceType.Tech:
              The.Progress.GetCityData(this.City.Value).TechResources = result;
              break;
            case ResourceType.Art:
              The.Progress.GetCityData(this.City.Value).ArtResources = result;
              break;
            case ResourceType.Science:
              The.Progress.GetCityData(this.City.Value).ScienceResources = result;
              break;
            case ResourceType.Gems:
              The.Progress.GemsResources = result;
              break;
            case ResourceType.Coins:
              The.Progress.Gold = result;
              break;
            case ResourceType.Vouchers:
              The.Progress.Vouchers = result;
              break;
            case ResourceType.Tickets:
              // Tickets and pearls can only be changed by a delta, so the difference is applied.
              // With 10 held, entering 4 calls DecreaseTickets(6), and entering 15 calls
              // IncreaseTickets(5).
              EconomyManager ticketsEconomyManager = The.EventManager.BuildYourIsland.EconomyManager;
              if (ticketsEconomyManager.Tickets > result)
              {
                ticketsEconomyManager.DecreaseTickets(ticketsEconomyManager.Tickets - result);
                break;
              }
              ticketsEconomyManager.IncreaseTickets(result - ticketsEconomyManager.Tickets);
              break;
            case ResourceType.Pearls:
              EconomyManager pearlsEconomyManager = The.EventManager.BuildYourIsland.EconomyManager;
              if (pearlsEconomyManager.Pearls > result)
              {
                pearlsEconomyManager.DecreasePearls(pearlsEconomyManager.Pearls - result);
                break;
              }
              pearlsEconomyManager.IncreasePearls(result - pearlsEconomyManager.Pearls);
              break;
          }
          // Each successful edit reopens the shop, so it is built again with the new values.
          this.CheatReopen();
        });
      }));
    }
    // Each page gets its own subsection and the same reopen callback.
    foreach (Page page in this.pages)
    {
      Section pageSection = section.SubSection(page.PageType.ToString());
      page.AddCheats(pageSection, new Action(this.CheatReopen));
    }
  }

  /// <summary>
  /// Builds a shop with the same pages, current page, city and exit callbacks. The callbacks are
  /// cleared before closing, so this instance's exit path finds them null and only the rebuilt shop
  /// invokes them.
  /// </summary>
  private void CheatReopen()
  {
    ShopBuilder shopBuilder = new ShopBuilder().SetRequiredPages((IEnumerable<ShopPages>) this.PageTypes).SetRequestedPage(this.CurrentPage.PageType).SetOnExitAction(this.OnExitAction).SetOnExitTask(this.OnExitTask).SetCity(this.City);
    this.OnExitAction = null;
    this.OnExitTask = null;
    this.shopDialog.Close();
    TransitionScreen.Transit(() => shopBuilder.Build(ShopType.Unknown));
  }
}
}
