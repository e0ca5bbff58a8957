/*
 * Hosts the multi-page shop window. The constructor links the dialog to a RootController and
 * starts that controller's preload task. InitializeTask waits for the preload, then finds the
 * frame prototype, builds the bookmarks, and wires the close button and per-frame update. After
 * that it runs the controller's own initializer and adds controller.Run to Root.Tasks. ChangePage
 * switches pages: it toggles the per-page frames made by MakeNewPageFrame, updates bookmark
 * clickability, reports ad proposals once per location, and relays the title and wheel-banner
 * layout. Button clicks and back presses are passed outward through events such as
 * ClosingRequested and OnPageRequested rather than handled here.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lime;
using Match.RewardDialogs;
using Match.Shop;
using Match.Advertisement;
using Match.Components;
using RainbowDash;
using Match.Shop.Controllers;
using TravelMatch.Types;
using TravelMatch.Types.Components;

namespace Match
{
	public class ShopDialog : AsyncDialog
	{
		/// <summary>
		/// Page types the dialog was built with; its count drives bookmark overflow removal and the
		/// single-page layout, while the bookmarks themselves are built from controller.pages.
		/// </summary>
		private readonly List<ShopPages> pages;
		/// <summary>
		/// One cloned frame per page, replaced by MakeNewPageFrame and visible only for
		/// currentPage.
		/// </summary>
		private readonly Dictionary<ShopPages, Frame> pageFrames;
		private readonly Dictionary<ShopPages, Match.Shop.Bookmark> bookmarks = new Dictionary<ShopPages, Match.Shop.Bookmark>();
		/// <summary>
		/// Ad locations already reported as proposed while this dialog lives, so each location
		/// fires the tracking event at most once.
		/// </summary>
		private readonly HashSet<AdvertisementLocation> proposedAdvertisementLocations = new HashSet<AdvertisementLocation>();
		private readonly RootController controller;

		private ShopPages currentPage;
		private Frame framePrototype;
		/// <summary>
		/// Handle of controller.Run on Root.Tasks, disposed in Close so the controller loop stops
		/// with the dialog.
		/// </summary>
		private Task controllerTask;
		/// <summary>
		/// Added to The.World.Tasks rather than Root.Tasks, and set back to null once
		/// InitializeTask sees it completed.
		/// </summary>
		private Task preloadTask;

		public readonly City? City;

		public event Action ClosingRequested;
		public event Action<Match.Shop.Page> OnPageRequested;
		public event Action OrientationChanged;
		public event Action<float> OnUpdate;
		public event Action<Menu> OnCheatFillRequested;

		public WheelOfFortuneBanner WheelOfFortuneBanner { get; private set; }
		public ResourceBar ResourceBar;

		// Used only for autotestmode.
		private RootController _autoTestsController;

		public IReadOnlyDictionary<ShopPages, Match.Shop.Bookmark> Bookmarks => bookmarks;
		public TapToSkip TapToSkip { get; private set; }

		protected override bool NeedToConsiderHomeBar(bool portrait) => true;
		public TaskList Tasks => Root.Tasks;
		public ShopType ShopType { get; private set; }
		public ShopOffersDataTracker ShopOffersDataTracker { get;}

		protected override float inputActivationDelay => 0.5f;
		protected override bool DisableBackgroundRendering => true;
		protected override bool DisableBackgroundUpdating => true;

		/// <summary>
		/// Registers itself on the controller before loading, and calls StartLoading last so
		/// preloading begins on construction. ShopOffersDataTracker stays null when tracking is
		/// disabled in config, which is why its uses are null-conditional.
		/// </summary>
		public ShopDialog(List<ShopPages> pages, RootController controller,
			ShopType shopType = ShopType.Unknown) :
			base("Shell/Shop", "Show", Layer.Dialog, false, DataTracking.PurchaseLocation.Shop)
		{
			this.pages = pages;
			this.controller = controller;
			_autoTestsController = controller;
			controller.shopDialog = this;
			pageFrames = new Dictionary<ShopPages, Frame>();
			City = controller.City;
			ShopType = shopType;
			if (The.Config.TrackingShopOffersEnabled)
			{
				ShopOffersDataTracker =
					new ShopOffersDataTracker(new ShopOffersDataTracking.LocationStatData { City = City});
			}

			StartLoading();
		}

		public override AsyncDialog StartLoading()
		{
			// The null check keeps a repeated call from queuing a second preload while one is
			// pending.
			if (preloadTask == null) {
				preloadTask = The.World.Tasks.Add(controller.PrealoadTask());
			}
			return base.StartLoading();
		}

		protected override IEnumerator<object> InitializeTask()
		{
			// Polls once per frame until preloading finishes; the widget lookups below run only
			// after it.
			while (!preloadTask.Completed) {
				yield return null;
			}

			preloadTask = null;

			// The prototype itself stays hidden; only its clones from MakeNewPageFrame are shown.
			framePrototype = Root.Find<Frame>("Win/Slots/FramePrototype");
			framePrototype.Visible = false;

			WheelOfFortuneBanner = new WheelOfFortuneBanner(Root["Win/Slots/PromoFreeSpin"]);
			TapToSkip = new TapToSkip(Root["TapToSkip"]);

			SetupBookmarks();

			Root["Win/Title/BtnOk"].Clicked = () => ClosingRequested?.Invoke();
			Root.Updated += Update;

			// controller.Run is added to Root.Tasks only after this yield resumes, so the
			// controller runs with bookmarks, banner and update hook already in place.
			yield return controller.InitializeTask();

			controllerTask = Root.Tasks.Add(controller.Run);
		}

		public override void Close()
		{
			// Null-conditional because Close can be reached before InitializeTask has assigned
			// controllerTask.
			controllerTask?.Dispose();
			base.Close();
		}

		public void SetupResourceBar(IEnumerable<ResourceType> resourceTypes, City? city)
		{
			ResourceBar = new ResourceBar(Root["Win/ResourceBar"], resourceTypes, city);
			ResourceBar.Update(true);
		}

		public Frame MakeNewPageFrame(ShopPages page)
		{
			// Disposing any existing frame first means a second call rebuilds the page instead of
			// stacking clones.
			if (pageFrames.TryGetValue(page, out var existingFrame)) {
				existingFrame.UnlinkAndDispose();
			}
			var newFrame = (Frame)framePrototype.Clone();
			// A clone is shown only if its page is already current; later switches are handled by
			// ChangePage.
			newFrame.Visible = currentPage == page;
			newFrame.Id = page.ToString();
			newFrame.AddToNode(Root["Win/Slots"]);
			pageFrames[page] = newFrame;
			// Returns the inner container that page content goes into, not the frame that is
			// stored.
			return newFrame.Find<Frame>("ContainerGroup/Container");
		}

		public void SetupBookmarks()
		{
			// Bookmark widgets are numbered from 1: controller page index 0 maps to Bookmark01,
			// index 1 to Bookmark02.
			for (var i = 0; i < controller.pages.Count; i++) {
				var page = controller.pages[i];
				var widget = Root[$"Win/Bookmarks/Bookmark0{i + 1}"];
				var bookmark = CreateBookmark(page, widget);
				bookmarks[page.PageType] = bookmark;
				bookmark.Clicked += () => OnPageRequested?.Invoke(page);
			}
			// Disposes leftover bookmark widgets from pages.Count onward until a name is not
			// found; with 3 pages it removes Bookmark04, Bookmark05 and so on.
			for (var j = pages.Count; Root.TryFind($"Win/Bookmarks/Bookmark0{j + 1}", out Widget bookmarkOverflow); j++) {
				bookmarkOverflow.UnlinkAndDispose();
			}
			// Picks the layout by an animation named after the count, e.g. "3" on the
			// BookmarkCount channel.
			Root["Win"].RunAnimation(pages.Count.ToString(), "BookmarkCount");
			UpdateBookmarks();
		}

		/// <summary>
		/// Hooked to Root.Updated in InitializeTask; forwards the delta to OnUpdate subscribers and
		/// refreshes bookmark icons every frame.
		/// </summary>
		public void Update(float delta)
		{
			OnUpdate?.Invoke(delta);
			UpdateBookmarks();
		}

		protected override void OnOrientationChanged()
		{
			base.OnOrientationChanged();
			OrientationChanged?.Invoke();
			// The wheel banner layout depends on portrait versus landscape, so it is reapplied for
			// the current page.
			SetupWheelOfFortuneWidget(currentPage);
		}

		public void UpdateBookmarks()
		{
			// With one page or none, the bookmark strip is collapsed by a layout animation and
			// icons are not refreshed.
			if (pages.Count <= 1) {
				var animationName = The.Application.IsPortraitOrientation ? "NoBookmarksPortrait" : "NoBookmarksLandscape";
				Root["Win"].RunAnimation(animationName, "BookmarksLayout");
				return;
			}
			foreach (var bookmark in bookmarks.Values) {
				bookmark.UpdateIcons();
			}
		}

		public void ChangePage(Match.Shop.Page page)
		{
			var prevPage = currentPage;
			currentPage = page.PageType;
			ShopOffersDataTracker?.UpdatePagesSequence(currentPage);
			foreach (var bookmark in bookmarks.Values) {
				// The first argument makes every bookmark except the current one clickable; the
				// second flags the bookmark of the page being left.
				bookmark.ChangeClickability(bookmark.Page.PageType != currentPage, bookmark.Page.PageType == prevPage);
			}

			// A location is recorded only when its ad is ready, so one that was not ready can
			// still be reported on a later page switch.
			foreach (var slot in page.Slots.OfType<IAdvertisementSlot>())
			{
				if (!proposedAdvertisementLocations.Contains(slot.AdvertisementLocation))
				{
					if (The.AdvertisementManager.IsAdvertisementReady(slot.AdvertisementLocation, false))
					{
						The.AdvertisementManager.FireAdvertismentProposedDataTrackingEvent(slot.AdvertisementLocation);
						proposedAdvertisementLocations.Add(slot.AdvertisementLocation);
					}
				}
			}

			foreach (var pageType in pages) {
				// Pages without a built frame are skipped; a frame made later takes its visibility
				// from currentPage.
				if (pageFrames.TryGetValue(pageType, out var pageFrame)) {
					pageFrame.Visible = pageType == currentPage;
				}
			}
			SetupTitle(currentPage);
			SetupWheelOfFortuneWidget(currentPage);
		}

		private void SetupTitle(ShopPages page)
		{
			Root["Win/Title"].RunAnimation(page.ToString(), "PageType");
		}

		/// <summary>
		/// Banner disabled gives NoWheelPortrait or NoWheelLandscape. Enabled and visible gives
		/// Short in portrait and Def in landscape, and enabled but hidden always gives Def. When
		/// enabled, pageFrames[page] is indexed directly, so the page needs a frame by then.
		/// </summary>
		private void SetupWheelOfFortuneWidget(ShopPages page)
		{
			WheelOfFortuneBanner?.ChangePage(page);
			if (WheelOfFortuneBanner?.Enabled ?? false) {
				Root["Win/Slots"].RunAnimation("Wheel");
				if (WheelOfFortuneBanner.IsVisible()) {
					pageFrames[page].RunAnimation(The.Application.IsPortraitOrientation ? "Short" : "Def");
					Root["Win/Slots/LineGradients"].RunAnimation(The.Application.IsPortraitOrientation ? "Short" : "Def");
				} else {
					pageFrames[page].RunAnimation("Def");
					Root["Win/Slots/LineGradients"].RunAnimation("Def");
				}
			} else {
				Root["Win/Slots"].RunAnimation(The.Application.IsPortraitOrientation ? "NoWheelPortrait" : "NoWheelLandscape");
			}
		}

		public static void SetupOddsRewardIcon(Widget widget, ChestBonusType type, int amountMin, int amountMax)
		{
			// Shows "min-max" when the bounds differ, else one number: 5 and 10 give "5-10", 5 and
			// 5 give "5", each formatted with N0 through Localize.
			string LocalizeIntRange() => (amountMin != amountMax
				? $"{amountMin.Localize("N0")}-{amountMax.Localize("N0")}" 
				: $"{amountMin.Localize("N0")}");

			switch (type) {
				case ChestBonusType.Coins:
				case ChestBonusType.GreenGems:
				case ChestBonusType.Tech:
				case ChestBonusType.Science:
				case ChestBonusType.Art:
					widget.RunAnimation(type.ToString());
					widget["Value"].Text = LocalizeIntRange();
					break;
				case ChestBonusType.Vouchers:
					widget.RunAnimation("TravelVouchers");
					widget["Value"].Text = LocalizeIntRange();
					break;
				// Lives and boosters use the singular animation only for exactly 1, and write to
				// Counter instead of Value.
				case ChestBonusType.Lives:
					widget.RunAnimation((amountMin == amountMax && amountMin == 1) ? "SingleLife" : "Lives");
					widget["Counter"].Text = LocalizeIntRange();
					break;
				// Every remaining bonus type is treated as a booster, with its name selecting the
				// icon on BoosterType.
				default:
					widget.RunAnimation((amountMin == amountMax && amountMin == 1) ? "SingleBooster" : "Booster");
					widget["BoosterType"].RunAnimation(type.ToString());
					widget["Counter"].Text = LocalizeIntRange();
					break;
			}
		}

		public IEnumerator<object> RunBoosterPurchasedAniTask(ChestBonus chestBonus)
		{
			var flying = Root["RewardFlying"];
			// GetOrAdd reuses the homing component on repeated calls; the spline then homes on the
			// Boosts widget.
			var splineHoming = flying["Spline"].Components.GetOrAdd<SplineHomingComponent>();
			splineHoming.Target = flying["Boosts"];
			RewardDialog.SetupRewardTemplate(flying["Reward"], chestBonus);
			yield return flying.RunAnimation("Start");
		}
		
		public WaitPredicate RunFireworksAni()
		{
			return Task.WaitForAnimation(Root.RunAnimation("Run", "FireworksAni"));
		}

		protected override bool HandleAndroidBackButton()
		{
			// The back button acts like the close button: it only raises ClosingRequested and
			// reports the press as handled.
			ClosingRequested?.Invoke();
			return true;
		}

		public override void FillDebugMenuItems(Menu menu)
		{
			// Controller cheats are added ahead of the base debug items.
			OnCheatFillRequested?.Invoke(menu);
			base.FillDebugMenuItems(menu);
		}

		public override GoldBar GetGoldBar()
		{
			// ResourceBar is dereferenced, so SetupResourceBar must have been called first.
			var icon = ResourceBar.GetWidget(ResourceType.Coins);
			return new GoldBar {
				Icon = icon,
				AmountUpdater = _ => { ResourceBar.UpdateComponent(ResourceType.Coins);},
				ItemDeliveryHandler = () => {if (!icon["Icon"].DefaultAnimation.IsRunning) {icon["Icon"].RunAnimation("Collected");}}
			};
		}

		private static Match.Shop.Bookmark CreateBookmark(Match.Shop.Page page, Widget widget)
		{
			// Resources and Tickets get bookmark subclasses, four page types share the plain one,
			// and any other page type throws.
			switch (page.PageType) {
				case ShopPages.Coins: return new Match.Shop.Bookmark(page, widget);
				case ShopPages.Resources: return new ResourcesPageBookmark(page, widget);
				case ShopPages.Upgrades: return new Match.Shop.Bookmark(page, widget);
				case ShopPages.Vouchers: return new Match.Shop.Bookmark(page, widget);
				case ShopPages.Tickets: return new TicketsPageBookmark(page, widget);
				case ShopPages.Pearls: return new Match.Shop.Bookmark(page, widget);
				default: throw new ArgumentException($"Attempted to create bookmark for unknown page: {page.PageType}");
			}
		}

		public override void Close(string animation)
		{
			// Reports the shop offers tracking event, keyed by ShopType, before the base close
			// runs.
			ShopOffersDataTracker?.FireShopOffersDataTrackingEvent(ShopType);
			base.Close(animation);
		}
	}
}
