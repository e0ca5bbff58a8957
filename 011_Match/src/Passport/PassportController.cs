/*
 * Builds the passport book as an ordered linked list of page spreads and shows one spread at a
 * time as a left and a right Page placed in two holder widgets. Corner buttons, page drags,
 * bookmarks and the public Open and SetPage calls all end in SetPage, MassPageSwitch or
 * SetPageImmediate. Those methods check SwitchLocked and ButtonsLocked and then run a
 * PageSwitcher, either synchronously or as a task on Root. A switcher creates the new pages from
 * the target spread, screenshots old and new pages into the flip widget, plays the flip animation
 * and replaces the controller's leftPage and rightPage. Bookmarks are refreshed on every Root
 * update, a progress load rebuilds the list while keeping the reader on an equivalent spread, and
 * Dispose unsubscribes from ProgressLoaded.
 */
#nullable enable
using System;
using System.Collections.Generic;
using System.Linq;
using Lime;
using Match.Analytics;
using Match.Avatars;
using Match.DecorativeEvents;
using Match.DecorativeEventsLite;
using Match.PuzzleEvent;
using Match.ScreensAndDialogs;
using Match.ScreensAndDialogs.SceneElements;
using Match.Tutorial;
using TravelMatch;

namespace Match.Passport
{
	public class PassportController : IDisposable
	{
		delegate IEnumerator<object> PageSwitchTaskDelegate(Page newLeftPage, Page newRightPage);
		delegate IEnumerator<object> OpenPageTaskDelegate(PageSwitchTaskDelegate switchTaskDelegate);
		/// <summary>
		/// Keys of the bookmarks dictionary; each value drives one bookmark widget group under
		/// Root.
		/// </summary>
		public enum PassportPagedBookmarkType
		{
			FirstPage,
			City,
			Events,
			DecorativeEvents,
			DecorativeEventsLite,
			PuzzleEvents
		}
		
		/// <summary>
		/// Page sizes handed to Chunk when splitting events, decorative events and puzzles into
		/// spreads, so a longer list yields several spreads of the same group.
		/// </summary>
		private const int EventsPageCapacity = 9;
		private const int DecorativeEventsPageCapacity = 6;
		private const int PuzzleEventsPageCapacity = 6;
		private const int DecorativeEventsLitePageCapacity = 6;

		/// <summary>
		/// Sums the unclaimed rewards of every available city except LasVegas; it reads global
		/// progress only and needs no controller instance.
		/// </summary>
		public static int UnclaimedRewardsCount =>
			Toolbox.EnumerateAvailableCities().Where(city => city != City.LasVegas).Sum(city => CityTools.GetUnclaimedRewardsCount(city));
		
		/// <summary>
		/// Reading order of the book. Each spread's Index must equal its position, because
		/// EnumerateInRange compares Index values to choose a walking direction; NumberPagesList
		/// restores this after any insertion.
		/// </summary>
		private LinkedList<PageSpread> pages = new LinkedList<PageSpread>();
		/// <summary>
		/// Filled once by InitializeBookmarks; RefreshButton walks every value on each update.
		/// </summary>
		private Dictionary<PassportPagedBookmarkType, Bookmark> bookmarks = new Dictionary<PassportPagedBookmarkType, Bookmark>();
		public Action<Widget, int, int>? FlyVouchersAction;
		public Action? UpdateVoucherCounter;
		
		public Action? Close;
		public Action? StartFanfareAction;
		public Action? StopFanfareAction;
		/// <summary>
		/// Raised by SetPage before every single switch, animated or immediate, but not by
		/// MassPageSwitch.
		/// </summary>
		public Action? SwapPage;
		/// <summary>
		/// Set by PrepareForOrientationChanged while a flip animation runs and reset to null when
		/// that animation ends.
		/// </summary>
		public Action? AfterOrientationChanged;
		
		/// <summary>
		/// Node of the spread being shown. Switches assign it before their animation runs, so
		/// during a flip it already names the target.
		/// </summary>
		private LinkedListNode<PageSpread>? currentPageNode;
		/// <summary>
		/// Replaced by switchers at different moments of a flip; the previous instance is disposed
		/// when its slot is taken.
		/// </summary>
		private Page? leftPage;
		private Page? rightPage;
		
		public Page? LeftPage => leftPage;
		public Page? RightPage => rightPage;
		/// <summary>
		/// Detached from the tree in the constructor, so it is not shown itself and only serves as
		/// a template.
		/// </summary>
		public Widget TipRotationPrototype;
		
		public bool IsOpened { get; set; }
		/// <summary>
		/// True while an animated switch is queued or running; SetPage, MassPageSwitch,
		/// OpenCityPage and Refresh do nothing while it is set.
		/// </summary>
		public bool SwitchLocked { get; set; }
		/// <summary>
		/// Target of the running switch, or null; bookmarks prefer it over CurrentPage so their
		/// highlight moves as soon as a flip starts.
		/// </summary>
		public PageSpread? SwitchTargetPage { get; private set; }
		public PageSpread? CurrentPage => currentPageNode?.Value;
		public LinkedListNode<PageSpread>? CurrentPageNode => currentPageNode;
		/// <summary>
		/// Requires the GlobalMapPinPick tutorial, the same condition under which BuildPagesList
		/// adds events spreads and gift-locked city spreads.
		/// </summary>
		public bool IsEventsBookmarkAvailable => TutorialTypeExtensions.IsShown(TutorialType.GlobalMapPinPick) &&
            (EnumeratePagesByGroup(PagesGroup.Events).Any() ||
                EnumeratePagesByGroup(PagesGroup.EventCity).Any());
		/// <summary>
		/// When true, the events bookmark always jumps to the first Events spread instead of
		/// cycling through event cities.
		/// </summary>
		public bool IsEventCityPassportTutorialsWillBeShown { get; set; }
		public bool BuildingTipVisible { get; set; }
		/// <summary>
		/// Looked up by name on each access, so these always follow the current widget tree.
		/// </summary>
		private Widget PageSwitchGroup => Root["PageSwitchGroup"];
		private Widget PageSwitch => PageSwitchGroup["PageSwitch"];
		public Widget Root;
		private Widget LeftPageHolder => Root["LeftPageHolder"];
		private Widget RightPageHolder => Root["RightPageHolder"];

		public PassportController(Widget root)
		{
			// Rebinds Root to the "Passport" child; every later lookup is relative to it.
			this.Root = root["Passport"];
			// Pages must exist before InitializeBookmarks, because each bookmark evaluates
			// availability, highlight and notices in its constructor.
			BuildPagesList();
			// These initial pages give the first real switch a previous pair to close and dispose.
			leftPage = new LeftBlankPage(this) { Holder = LeftPageHolder };
			rightPage = new RightBlankPage(this) { Holder = RightPageHolder };
			SetupPagesDraggingMode(leftPage, rightPage);
			TipRotationPrototype = Root["TipRotation"];
			TipRotationPrototype.Unlink();

			this.Root
				.Find<Button>("ButtonRightCorner")
				.Clicked = GotoNextPage;
			this.Root
				.Find<Button>("ButtonLeftCorner")
				.Clicked = GotoPrevPage;
			// Bookmark states are polled on every update rather than pushed when something
			// changes.
			this.Root.Updating += RefreshButton;
			InitializeBookmarks();
			RefreshAvatarBookmark();
			The.SocialManager.ProgressLoaded += ProgressLoaded;
		}

		/// <summary>
		/// The manual flag is ignored; any progress load rebuilds the whole list.
		/// </summary>
		private void ProgressLoaded(bool manual)
		{
			RebuildPagesList();
		}

		/// <summary>
		/// The events bookmark lists two groups, so it is active and shows notices for both Events
		/// and EventCity spreads. The puzzle bookmark's group depends on UseNewPuzzleCollections,
		/// matching the spreads BuildPagesList creates in each mode.
		/// </summary>
		private void InitializeBookmarks()
		{
			bookmarks.Add(PassportPagedBookmarkType.FirstPage, new PagedBookmark(
				root: Root["BtnFirstPageGroup"], 
				passport: this,
				onClick: () => MassPageSwitch(pages.First),
				isAvailableChecker: () => EnumeratePagesByGroup(PagesGroup.PlayerInfo).Any(),
				PagesGroup.PlayerInfo));
			
			bookmarks.Add(PassportPagedBookmarkType.City, new PagedBookmark(
				root: Root["BtnCityGroup"], 
				passport: this,
				onClick: CityBookmarkClick,
				isAvailableChecker: () => EnumeratePagesByGroup(PagesGroup.ProgressionCity).Any(),
				PagesGroup.ProgressionCity));
			
			bookmarks.Add(PassportPagedBookmarkType.Events, new PagedBookmark(
				root: Root["BtnEventsGroup"],
				passport: this,
				onClick: EventsBookmarkClick,
				isAvailableChecker: () => IsEventsBookmarkAvailable,
				PagesGroup.Events, PagesGroup.EventCity));
			
			bookmarks.Add(PassportPagedBookmarkType.DecorativeEvents, new PagedBookmark(
				root: Root["BtnDecoration"],
				passport: this,
				onClick: DecorativeEventBookmarkClick,
				isAvailableChecker: () => EnumeratePagesByGroup(PagesGroup.Decorative).Any(),
				PagesGroup.Decorative));
			
			bookmarks.Add(PassportPagedBookmarkType.DecorativeEventsLite, new PagedBookmark(
				root: Root["BtnDecorationLite"],
				passport: this,
				onClick: DecorativeEventLiteBookmarkClick,
				isAvailableChecker: () => EnumeratePagesByGroup(PagesGroup.DecorativeLite).Any(),
				PagesGroup.DecorativeLite));
			
			bookmarks.Add(PassportPagedBookmarkType.PuzzleEvents, new PuzzleBookmark(
				root: Root["BtnPuzzleGroup"],
				passport: this,
				onClick: PuzzleEventsBookmarkClick,
				isAvailableChecker: IsPuzzlesBookmarkAvailable,
				The.Config.UseNewPuzzleCollections ? PagesGroup.PuzzlesMain : PagesGroup.Puzzles));
		}

		/// <summary>
		/// In the legacy mode availability follows the existing pages; in the new mode it follows
		/// tutorial flags alone, independent of which spreads exist.
		/// </summary>
		private bool IsPuzzlesBookmarkAvailable()
		{
			if(!The.Config.UseNewPuzzleCollections)
				return EnumeratePagesByGroup(PagesGroup.Puzzles).Any();
			return TutorialTypeExtensions.IsShown(TutorialType.PuzzleEventCompletedGlobeTutorial) ||
			       TutorialTypeExtensions.IsShown(TutorialType.PuzzleCollectionsNewGlobalMapTutorialReminder);
		}

		/// <summary>
		/// Passing null tells each page that no successor page follows.
		/// </summary>
		public void Dispose()
		{
			leftPage?.BeforePageClosed(null);
			rightPage?.BeforePageClosed(null);
			leftPage?.Dispose();
			rightPage?.Dispose();
			The.SocialManager.ProgressLoaded -= ProgressLoaded;
		}

		/// <summary>
		/// Starts from the spread of the current progression city, then prefers the first available
		/// ProgressionCity spread in reading order that has notifications. If no spread is found,
		/// the mass switch does nothing.
		/// </summary>
		private void CityBookmarkClick()
		{
			var nextCityPage = GetPageByCity(The.Progress.GetCurrentCity());
			foreach(var page in EnumeratePagesByGroup(PagesGroup.ProgressionCity))
			{
				if(page.Value.IsAvailable() && page.Value.NotificationsCount() > 0)
				{
					nextCityPage = page;
					break;
				}
			}
			MassPageSwitch(nextCityPage);
		}

		/// <summary>
		/// Repeated clicks cycle through event city spreads and the first Events spread. Available
		/// EventCity spreads are ordered so those with notifications come first, keeping reading
		/// order within each half because OrderByDescending is stable. The first Events spread is
		/// then appended, so the list is never empty and the modulo cannot divide by zero. IndexOf
		/// returns -1 when the current spread is not in the list, which selects the first entry.
		/// Example: for [A with notices, B, E], A goes to B, E wraps to A, and a city page goes to
		/// A.
		/// </summary>
		private void EventsBookmarkClick()
		{
			LinkedListNode<PageSpread>? nextEventPageNode = null;
			if(IsEventCityPassportTutorialsWillBeShown)
				nextEventPageNode = GetFirstGroupPageNode(PagesGroup.Events);
			else
			{
				var orderedPageNodes = EnumeratePagesByGroup(PagesGroup.EventCity)
					.Where(p => p.Value.IsAvailable())
					.OrderByDescending(p => p.Value.NotificationsCount().Sign()).ToList();
				orderedPageNodes.Add(GetFirstGroupPageNode(PagesGroup.Events));
				var index = orderedPageNodes.IndexOf(currentPageNode);
				nextEventPageNode = orderedPageNodes[(index + 1) % orderedPageNodes.Count];
			}
			// The chosen entry can be the appended null when no Events spread is available; the
			// fallback repeats the same lookup, so MassPageSwitch then receives null and does
			// nothing.
			if(nextEventPageNode == null)
				nextEventPageNode = GetFirstGroupPageNode(PagesGroup.Events);
			
			MassPageSwitch(nextEventPageNode);
		}

		/// <summary>
		/// Searches from the head of the list; once built the list holds at least the first spread,
		/// so First is null only between Clear and the rebuild.
		/// </summary>
		public LinkedListNode<PageSpread>? GetFirstGroupPageNode(PagesGroup group)
		{
			return pages.First.FindFirstNode(p => p.IsAvailable() && p.Group == group);
		}

		private void DecorativeEventBookmarkClick()
		{
			MassPageSwitch(GetFirstGroupPageNode(PagesGroup.Decorative));
		}

        private void DecorativeEventLiteBookmarkClick()
        {
            MassPageSwitch(GetFirstGroupPageNode(PagesGroup.DecorativeLite));
        }

        private void PuzzleEventsBookmarkClick()
		{
			MassPageSwitch(GetFirstGroupPageNode(The.Config.UseNewPuzzleCollections ? PagesGroup.PuzzlesMain : PagesGroup.Puzzles));
		}

		/// <summary>
		/// Sorts available cities into three lists: non-event city pages, events-list entries and
		/// gift-locked event cities. A promo-unlocked event city that is not a time-gate city gets
		/// its own city spread, and it can also appear in the events list while its promo has not
		/// ended or once it is completed. Spreads are then appended in reading order: first page,
		/// cities, decorative-lite, decorative, puzzles, then events and gift-locked cities.
		/// </summary>
		private void BuildPagesList()
		{
			List<City> cityPages = new List<City>();
			List<City> eventPages = new List<City>();
			List<City> giftLockedEventPages = new List<City>();

			DateTime now = TimeServer.GetTime();
			foreach(City city in Toolbox.EnumerateAvailableCities())
			{
				if(city.IsReskinnableCity())
					continue;
				if(!city.IsInFlowOrEvent())
					continue;
				if(city.IsEventCity())
				{
					// Any of these conditions drops the event city from both event lists.
					if(The.EventManager.MarbleEvent.IsBlockingEvents())
						continue;
					if(city.IsStreakEventCity())
						continue;
					if(!city.IsResourcesAvailable())
						continue;
					if(city.IsUnlockedByPromo() && !city.IsTimeGateCity())
					{
						giftLockedEventPages.Add(city);
					}
					if(now < city.PromoUnlock().End || city.IsCompleted())
					{
						eventPages.Add(city);
					}
				}
				else
				{
					// Non-event cities appear once they are unlocked or after their arrival was
					// shown.
					if(city.IsUnlocked() || The.Progress.GetCityData(city).ArrivalShown)
						cityPages.Add(city);
				}
			}

			// Until the event city page tutorial has been shown, the events list is kept only if
			// at least one entry is promo-unlocked or completed.
			if(!TutorialTypeExtensions.IsShown(TutorialType.EventCityPassportPageTutorial))
			{
				if(!eventPages.Any(e => e.IsUnlockedByPromo() || e.IsCompleted()))
					eventPages.Clear();
			}
			
			// Comparator order: promo-unlocked uncompleted cities first, then cities that are not
			// completed and whose promo has not begun. All remaining ties put the greater city
			// first, since the first argument is placed after the second whenever it is less than
			// or equal. Example: an uncompleted promo-unlocked city precedes a completed one
			// regardless of their values.
			eventPages.Sort((rhs, lhs) =>
			{
				var rhsNotCompleted = rhs.IsUnlockedByPromo() && !rhs.IsCompleted();
				var lhsNotCompleted = lhs.IsUnlockedByPromo() && !lhs.IsCompleted();
				
				var rhsPromoUnlock = rhs.PromoUnlock();
				var lhsPromoUnlock = lhs.PromoUnlock();
				
				var rhsNotStarted = now < rhsPromoUnlock.Begin && !rhs.IsCompleted();
				var lhsNotStarted = now < lhsPromoUnlock.Begin && !lhs.IsCompleted();
				if(rhsNotCompleted && !lhsNotCompleted)
					return -1;
				if(!rhsNotCompleted && lhsNotCompleted)
					return 1;
				if(rhsNotStarted && !lhsNotStarted)
					return -1;
				if(!rhsNotStarted && lhsNotStarted)
					return 1;

				return rhs <= lhs ? 1 : -1;
			});
			
			// All chunks are computed before any spread is appended; the events chunks are also
			// used later to decide whether an empty events spread is needed.
			var completedDecorativeEventProgchunk = The.Progress.DecorativeEventData.CompletedDecorativeEventProgresses.Chunk(DecorativeEventsPageCapacity, true);
			var completedDecorativeEventLiteProgchunk = The.Progress.DecorativeEventLiteData.CompletedDecorativeEventProgresses.Chunk(DecorativeEventsLitePageCapacity, true);
			var eventPageschunk = eventPages.Chunk(EventsPageCapacity, false);
            
            pages.AddLast(new FirstPageSpread());
            foreach (City c in cityPages)
            {
                pages.AddLast(new CityPageSpread(c));
            }
            
            foreach (var chunk in completedDecorativeEventLiteProgchunk)
            {
                pages.AddLast(new DecorativeEventsLitePageSpread(chunk));
            }
            
            foreach (var chunk in completedDecorativeEventProgchunk)
            {
                pages.AddLast(new DecorativeEventsPageSpread(chunk));
            }
			if(The.Config.UseNewPuzzleCollections)
			{
				// Badge state is updated before the puzzle spreads are built.
				PrepareIndication();
				pages.AddLast(new PuzzleCollectionsMainPageSpread());
				TimeServer.GetTime();
				// Each collection gets consecutive spreads numbered from 0 within that collection;
				// GetPuzzleCollectionPageAtIndex matches on this number.
				foreach(var collection in PuzzleEventCollectionsConfig.GetCollectionsDictionary().Keys)
				{
					var chunk = PuzzleEventCollectionsConfig.GetAvailablePuzzlesInCollection(collection).Chunk(PuzzleEventsPageCapacity, false);
					var indexInCollection = 0;
                    foreach(var pageChunk in chunk)
                    {
						pages.AddLast(new PuzzleCollectionsPageSpread(collection,pageChunk, indexInCollection++));
                    }
				}
			}
			else
			{
				var puzzlesChunk = PuzzleEventCollectionsConfig.GetCompletedPuzzlesChronologicallyOrdered().Chunk(PuzzleEventsPageCapacity, false);
				foreach(var chunk in puzzlesChunk)
				{
					pages.AddLast(new PuzzleCollectionsPageSpreadOld(chunk));
				}
			}

			// Events spreads and gift-locked city spreads appear only after the GlobalMapPinPick
			// tutorial.
			if(TutorialTypeExtensions.IsShown(TutorialType.GlobalMapPinPick))
			{
				foreach(var chunk in eventPageschunk)
				{
					pages.AddLast(new EventsPageSpread(chunk));
				}

				// Once the event city tutorial has been shown, an empty events spread keeps the
				// Events group present even when no event city qualifies.
				if(eventPageschunk.Count == 0 && 
				   TutorialTypeExtensions.IsShown(TutorialType.EventCityPassportPageTutorial))
				{
					pages.AddLast(new EventsPageSpread(new List<City>()));
				}

				foreach(var city in giftLockedEventPages)
				{
					pages.AddLast(new CityPageSpread(city));
				}
			}
            // Indexes are assigned last, after every spread is in place.
            NumberPagesList();
		}

		/// <summary>
		/// Seeds the four collection keys with true when they are missing, then advances each
		/// puzzle's stamp type. A badge flag is written only on a transition into a new stamp type,
		/// so a later rebuild with an unchanged state leaves the flag as it is. Coming-soon puzzles
		/// always reset both values, and the progress is saved on the next frame.
		/// </summary>
		private void PrepareIndication()
		{
			var puzzleEventData = The.Progress.PuzzleEventData;

			foreach(var collection in new []{"AncientCultures", "OutdoorFun", "Celebrations", "Travel"})
				if(!puzzleEventData.CollectionPageIndicationShouldBeClear.ContainsKey(collection))
					puzzleEventData.CollectionPageIndicationShouldBeClear[collection] = true;
			foreach(var puzzle in PuzzleEventCollectionsConfig.GetPuzzles(The.Progress))
			{
				var puzzleEventProgress = puzzleEventData.GetPuzzleEventProgress(puzzle.City);
				if(puzzle.IsComingSoonPuzzle())
				{
					puzzleEventProgress.ShouldShowIndicationBadge = false;
					puzzleEventProgress.PreviousPuzzleStampType = PuzzleEventStampType.None;
				}
				else if(puzzle.IsActivePuzzle() && puzzleEventProgress.PreviousPuzzleStampType is not PuzzleEventStampType.Active)
				{
					// An active puzzle shows a badge only when its city is not promo-unlocked.
					puzzleEventProgress.ShouldShowIndicationBadge = !puzzle.City.IsUnlockedByPromo();
					puzzleEventProgress.PreviousPuzzleStampType = PuzzleEventStampType.Active;
				}
				else if(puzzle.IsUnfinishedNonActivePuzzle() && puzzleEventProgress.PreviousPuzzleStampType is not PuzzleEventStampType.Unfinished)
				{
					puzzleEventProgress.ShouldShowIndicationBadge = true;
					puzzleEventProgress.PreviousPuzzleStampType = PuzzleEventStampType.Unfinished;
				}
				else if(puzzle.IsCompleted() && puzzleEventProgress.PreviousPuzzleStampType is not PuzzleEventStampType.Completed)
				{
					puzzleEventProgress.ShouldShowIndicationBadge = false;
					puzzleEventProgress.PreviousPuzzleStampType = PuzzleEventStampType.Completed;
				}
			}
			The.ApplicationData.SaveOnNextFrame();
		}

		/// <summary>
		/// Numbers spreads 0, 1, 2 and so on in list order; AddPage reruns it because an insertion
		/// shifts every later Index.
		/// </summary>
		private void NumberPagesList()
		{
			var index = 0;
			for(var c = pages.First; c != null; c = c.Next)
				c.Value.Index = index++;
		}

		/// <summary>
		/// Rebuilds the list and picks an equivalent spread. For a city spread it takes the same
		/// city's spread; if that is gone, it takes the first Events spread for an event city and
		/// the current progression city's spread otherwise. For any other spread it takes the first
		/// available spread of the same group, with the first PlayerInfo spread as the final
		/// fallback. SetPageImmediate checks no locks and disposes and recreates both displayed
		/// pages.
		/// </summary>
		private void RebuildPagesList()
		{
			var currentPage = currentPageNode?.Value;
			pages.Clear();
			BuildPagesList();
			// Old nodes belong to the cleared list, so the current node is reset before searching
			// the new one.
			currentPageNode = null;

			if(currentPage != null)
			{
				if(currentPage is CityPageSpread cityPage)
				{
					currentPageNode = GetPageByCity((currentPage as CityPageSpread).City);
					if(currentPageNode == null)
					{
						if(cityPage.City.IsEventCity())
							currentPageNode = GetFirstGroupPageNode(PagesGroup.Events);
						else
							currentPageNode = GetPageByCity(The.Progress.GetCurrentCity());
					}
				}
				else
				{
					currentPageNode = GetFirstGroupPageNode(currentPage.Group);
				}
			}

			if(currentPageNode == null)
			{
				currentPageNode = GetFirstGroupPageNode(PagesGroup.PlayerInfo);
			}

			SetPageImmediate(currentPageNode);
		}

		/// <summary>
		/// Lazy: availability is evaluated while iterating, not when the method is called.
		/// </summary>
		public IEnumerable<LinkedListNode<PageSpread>> EnumerateAvailablePages()
		{
			var node = pages.First;
			while(node != null)
			{
				if(node.Value.IsAvailable())
					yield return node;

				node = node.Next;
			}
		}

		public LinkedListNode<PageSpread>? GetPageSpreadNode(PageSpread pageSpread)
		{
			return pages.Find(pageSpread);
		}

		/// <summary>
		/// Lazy, and it walks the whole list on each enumeration; the bookmark checks call it on
		/// every update.
		/// </summary>
		public IEnumerable<LinkedListNode<PageSpread>> EnumeratePagesByGroup(PagesGroup group)
		{
			var node = pages.First;
			while(node != null)
			{
				if(node.Value.IsAvailable() && node.Value.Group == group)
					yield return node;

				node = node.Next;
			}
		}

		/// <summary>
		/// Looks only in the Puzzles group and matches only PuzzleCollectionsPageSpread instances
		/// with the given collection and per-collection index; returns null when none matches.
		/// </summary>
		public LinkedListNode<PageSpread>? GetPuzzleCollectionPageAtIndex(string collection, int index = 0)
		{
			foreach(var page in EnumeratePagesByGroup(PagesGroup.Puzzles))
				if(page.Value is PuzzleCollectionsPageSpread spread && spread.Collection == collection && spread.IndexInCollection == index)
					return page;
			return null;
		}

		/// <summary>
		/// Adds new page after specified page
		/// </summary>
		public LinkedListNode<PageSpread> AddPage(PageSpread page, LinkedListNode<PageSpread>? after = null)
		{
			// A null position appends at the end; the full renumbering keeps Index equal to list
			// position.
			var result = after == null ? pages.AddLast(page) : pages.AddAfter(after, page);
			NumberPagesList();
			return result;
		}

		/// <summary>
		/// Opens first page by default
		/// </summary>
		public void Open(IPageSelectionStrategy? strategy = null)
		{
			// A strategy that is missing or declines falls back to the head of the list.
			if(strategy == null || !strategy.TryGetPageToOpen(this, out var pageToOpen))
				pageToOpen = pages.First;

			// The first call plays the open animation; later calls switch pages with animation and
			// are subject to the switch locks.
			if(!IsOpened)
				Root.Tasks.Add(OpenTask(pageToOpen));
			else
				SetPage(pageToOpen);
		}

		/// <summary>
		/// Shows the page immediately, then waits for the Root "Open" animation; IsOpened becomes
		/// true only after it ends.
		/// </summary>
		IEnumerator<object> OpenTask(LinkedListNode<PageSpread> page)
		{
			SetPage(page, immediate: true);
			Root.RunAnimation("Open");
			using(new LockingFrame())
				yield return Root;
			IsOpened = true;
		}

		public LinkedListNode<PageSpread>? GetPageByCity(City city)
		{
			// only one page by city, no additional conditions are needed
			return pages.First.FindFirstNode(p => p.IsAvailable() && p is CityPageSpread cp && cp.City == city);
		}

		/// <summary>
		/// The left page drags toward the previous spread and the right page toward the next.
		/// Directions follow the current orientation, so this is rerun for every new page pair and
		/// on rotation.
		/// </summary>
		void SetupPagesDraggingMode(Page left, Page right)
		{
			left.DragDirection = GetPageDragDirection(false);
			left.OnDrag = GotoPrevPage;
			right.DragDirection = GetPageDragDirection(true);
			right.OnDrag = GotoNextPage;
		}

		/// <summary>
		/// While a city left page is claiming something, all page switches are refused.
		/// </summary>
		public bool ButtonsLocked()
		{
			return leftPage is CityLeftPage page && page.ClaimingSomething;
		}

		/// <summary>
		/// The spread decides which node comes next and may return null at the end of the book;
		/// CurrentPage must not be null here.
		/// </summary>
		public void GotoNextPage()
		{
			var next = CurrentPage!.GetNextPage(this);
			if(next != null)
				SetPage(next);
		}

		public void GotoPrevPage()
		{
			var prev = CurrentPage!.GetPrevPage(this);
			if(prev != null)
				SetPage(prev);
		}

		public void OpenCityPage(City city, bool allowMassSwitch = true)
		{
			if(SwitchLocked)
				return;
			// Falls back to the first spread when the city has no available spread.
			var cityPage = GetPageByCity(city);
			if(cityPage == null)
				cityPage = pages.First;
			if(allowMassSwitch)
				MassPageSwitch(cityPage);
			else
				SetPage(cityPage);
		}

		public void SetPage(City city, bool immediate = false)
		{
			SetPage(GetPageByCity(city), immediate);
		}

		public void OpenPageGroup(PagesGroup group, bool allowMassSwitch = false, bool immediately = false)
		{
			// Falls back to the first spread when the group has no available spread; by default
			// this is a single flip rather than a mass switch.
			var page = EnumeratePagesByGroup(group).FirstOrDefault();
			if(page == null)
				page = pages.First;
			if(allowMassSwitch)
				MassPageSwitch(page);
			else
				SetPage(page, immediately);
		}

		/// <summary>
		/// Both paths refuse a null or unavailable target, a locked state and the spread already
		/// shown. Only the animated path sets SwitchLocked; the task's finish callback clears it
		/// together with SwitchTargetPage.
		/// </summary>
		private void SetPage(LinkedListNode<PageSpread>? pageNode, bool immediate = false)
		{
			if(pageNode == null || !pageNode.Value.IsAvailable())
				return;
			if(ButtonsLocked() || SwitchLocked || currentPageNode == pageNode)
				return;
			HideTips();
			SwapPage.SafeInvoke();
			if(immediate)
			{
				SetPageImmediate(pageNode);
				return;
			}
			SwitchLocked = true;
			SwitchTargetPage = pageNode.Value;
			// A single flip runs at animation speed 3.
			Root.Tasks.Add(SetPageTask(pageNode, 3f, () =>
			{
				SwitchLocked = false;
				SwitchTargetPage = null;
			}));
		}

		/// <summary>
		/// Updates currentPageNode first and then runs the whole open sequence synchronously; no
		/// lock is checked or set.
		/// </summary>
		private void SetPageImmediate(LinkedListNode<PageSpread>? pageNode)
		{
			if(pageNode == null || !pageNode.Value.IsAvailable())
				return;
			var switcher = new ImmediatePageSwitcher(currentPageNode, pageNode, this);
			currentPageNode = pageNode;
			switcher.OpenImmediate();
		}

		/// <summary>
		/// This passes maxSteps 3 to the task, overriding the task's default of 5.
		/// </summary>
		private void MassPageSwitch(LinkedListNode<PageSpread>? pageNode, bool autoCalcSteps = true, int maxSteps = 3)
		{
			if(pageNode == null || !pageNode.Value.IsAvailable())
				return;
			if(ButtonsLocked() || SwitchLocked || currentPageNode == pageNode)
				return;

			HideTips();
			SwitchLocked = true;
			SwitchTargetPage = pageNode.Value;
			Root.Tasks.Add(MassPageSwitchTask(pageNode, autoCalcSteps, () =>
			{
				SwitchLocked = false;
				SwitchTargetPage = null;
			}, maxSteps));
		}

		/// <summary>
		/// Flips through at most maxSteps spreads, each flip slower than the one before, then lands
		/// on the target. pagesToSwitch holds the nodes after the current one up to and including
		/// the target, minus those marked SkipOnMassPageSwitch. With more than maxSteps of them,
		/// only every step-th node is visited, step being the integer quotient. Example: current
		/// Index 0, target 10, maxSteps 3 gives ten nodes and step 3; it flips to Index 1 at speed
		/// about 6.33, then Index 4 at about 4.67, then to the target at 3. With zero or one node
		/// only the final flip happens.
		/// </summary>
		private IEnumerator<object> MassPageSwitchTask(
			LinkedListNode<PageSpread> pageNode,
			bool autoCalcSteps = true, Action? onFinish = null, int maxSteps = 5)
		{
			using(new LockingFrame(Root))
			{
				var step = 1;
				var pagesToSwitch = EnumerateInRange(pageNode, CurrentPageNode).Where(p => !p.Value.SkipOnMassPageSwitch).ToList();
				var pagesCount = pagesToSwitch.Count;
				var stepCount = Mathf.Abs(pagesCount);
				if(autoCalcSteps && stepCount > maxSteps)
				{
					stepCount = maxSteps;
					step = pagesCount / maxSteps;
				}
				var switchSpeedStep = 5f / stepCount;
				var switchSpeed = 8f;
				// An intermediate node that is unavailable makes SetPageTask end at once, so that
				// step is skipped.
				for(int i = 0; i < stepCount - 1; i++)
				{
					switchSpeed -= switchSpeedStep;
					yield return SetPageTask(pagesToSwitch[i * step], switchSpeed);
				}
				// The final flip is skipped only when an intermediate flip already reached the
				// target.
				if(currentPageNode != pageNode)
					yield return SetPageTask(pageNode, 3f);
				// Restores the normal speed that the flips overrode.
				PageSwitchGroup.AnimationSpeed = 1.0f;
				onFinish.SafeInvoke();
			}
		}

		/// <summary>
		/// Walks from currentNode toward targetNode, choosing the direction by comparing Index, and
		/// yields every node after the current one up to and including the target. Equal nodes
		/// yield the target once, and null input yields nothing.
		/// </summary>
		private IEnumerable<LinkedListNode<PageSpread>> EnumerateInRange(LinkedListNode<PageSpread>? targetNode, LinkedListNode<PageSpread>? currentNode)
		{
			if(targetNode == null || currentNode == null)
				yield break;

			if(targetNode == currentNode)
				yield return targetNode;

			var node = currentNode;
			if(targetNode.Value.Index < currentNode.Value.Index)
			{
				while(node != null && node != targetNode)
				{
					node = node.Previous;
					yield return node!;
				}
			}
			if(targetNode.Value.Index > currentNode.Value.Index)
			{
				while(node != null && node != targetNode)
				{
					node = node.Next;
					yield return node!;
				}
			}
		}

		/// <summary>
		/// The flip direction comes from comparing the target spread with the current one: a
		/// negative CompareTo uses the previous-page switcher, anything else the next-page
		/// switcher. The switcher is built before currentPageNode moves, so it captures the old
		/// pages, and onFinish runs only after the switch task completes.
		/// </summary>
		private IEnumerator<object> SetPageTask(LinkedListNode<PageSpread>? pageNode, float switchSpeed, Action? onFinish = null)
		{
			if(pageNode == null)
				yield break;
			if(!pageNode.Value.IsAvailable())
				yield break;
			using(new LockingFrame(Root))
			{
				PageSwitchGroup.AnimationSpeed = switchSpeed;
				PageSwitcher switcher = 
					pageNode.Value.CompareTo(CurrentPage) < 0 ? 
					new ToPreviousPageSwitcher(currentPageNode, pageNode, this) : 
					new ToNextPageSwitcher(currentPageNode, pageNode, this);

				currentPageNode = pageNode;
				yield return switcher.OpenPageTask();
				onFinish.SafeInvoke();
			}
		}

		/// <summary>
		/// Builds the avatar element inside the first-page bookmark button; without new avatars it
		/// applies the default frame.
		/// </summary>
		public void RefreshAvatarBookmark()
		{
			var bookmarkButton = bookmarks[PassportPagedBookmarkType.FirstPage].Button;
			var avatarElement = AvatarElement.Create(bookmarkButton["Avatar"], null, null);
			if(!The.Config.NewAvatarsEnabled)
				avatarElement.SetAvatarElement(AvatarLibraryHelper.DefaultAvatarFrame);
		}

		/// <summary>
		/// Skipped until a spread is shown, because bookmark highlight depends on the current or
		/// target spread.
		/// </summary>
		private void RefreshButton(float delta)
		{
			if(CurrentPage is null)
				return;
			foreach(var bookmark in bookmarks.Values)
				bookmark.UpdateVisibility(this);
		}

		/// <summary>
		/// Also hides the building info tip and recomputes drag directions, which depend on
		/// orientation.
		/// </summary>
		public void OrientationChanged()
		{
			if(leftPage != null)
				leftPage.OrientationChanged();
			if(rightPage != null)
				rightPage.OrientationChanged();
			Root["BuildingInfo"].RunAnimation("Hidden");
			BuildingTipVisible = false;

			SetupPagesDraggingMode(leftPage, rightPage);
			foreach(var bookmark in bookmarks.Values)
				bookmark.OnOrientationChanged();
		}

		/// <summary>
		/// Portrait drags along Y and landscape along X; the right page gets the opposite sign, for
		/// example (-1, 0) in landscape.
		/// </summary>
		Vector2 GetPageDragDirection(bool forRightPage)
		{
			var result = The.Application.IsPortraitOrientation ? new Vector2(0f, 1f) : new Vector2(1f, 0f);
			if(forRightPage)
				result = -result;
			return result;
		}

		public void ShowPassportTip() => Root["PassportTip"].RunAnimation("Show");

		/// <summary>Reopens the current page so it is rebuilt in its new state.</summary>
		public void Refresh()
		{
			// Skipped while switching or claiming; otherwise the immediate switcher disposes and
			// recreates both pages of the same spread.
			if(SwitchLocked || ButtonsLocked())
				return;
			SetPageImmediate(currentPageNode);
		}

		public void HideTips()
		{
			// Runs the hide animation only when the tip is marked visible, so repeated calls play
			// it once.
			if(BuildingTipVisible)
			{
				Root["BuildingInfo"].RunAnimation("Hide");
				BuildingTipVisible = false;
			}
		}

		/// <summary>
		/// Runs before the new pages are attached and screenshotted. City pages whose arrival was
		/// shown or whose city is completed get their arrival stamp. Both roots then apply pending
		/// animations and advance one frame, so the screenshots show their settled state.
		/// </summary>
		protected virtual void BeforePageSwitchTo(Page leftPage, Page rightPage)
		{
			if(leftPage is CityLeftPage cityLeftPage)
			{
				var cityData = The.Progress.GetCityData(cityLeftPage.City);
				if(cityData.ArrivalShown || cityData.IsCityCompleted())
					cityLeftPage.ArrivalStamp.Add(true);
			}
			leftPage.Root.ApplyAnimationImmediately();
			rightPage.Root.ApplyAnimationImmediately();
			leftPage.Root.UpdateOneFrame();
			rightPage.Root.UpdateOneFrame();
		}

		/// <summary>
		/// Called after the switch animation and before OnPageOpened.
		/// </summary>
		protected virtual void AfterPageSwitchTo(Page leftPage, Page rightPage)
		{
			leftPage.ShowTutorialsIfNecessary();
			rightPage.ShowTutorialsIfNecessary();
		}

		/// <summary>
		/// Visits each ProgressionCity spread with notifications from last to first; Reverse
		/// buffers the sequence, so the set of spreads is fixed at the start. For each spread it
		/// flips at speed 5, starts the fanfare if either page has unclaimed rewards, runs both
		/// claim animations and waits until neither page is claiming. SetPageTask is called
		/// directly, so SwitchLocked is not checked.
		/// </summary>
		public IEnumerator<object> ClaimRewardAnimation(ClaimRewardCutScene cutScene)
		{
			// The current music is kept so it can be restarted once every claim has run.
			var music = The.SoundManager.Music;
			The.SoundManager.StopMusic(0.5f);
			var isJinglePlaying = false;
			Sound? jingle = null;

			foreach(var page in EnumeratePagesByGroup(PagesGroup.ProgressionCity)
				                  .Where(p => p.Value.NotificationsCount() > 0).Reverse())
			{
				if (!isJinglePlaying)
				{
					jingle = The.SoundManager.PlayJingle("PassportJingleShort");
					isJinglePlaying = true;
				}
				
				yield return SetPageTask(page, 5f);
				if(leftPage!.UnclaimedRewardCount + rightPage!.UnclaimedRewardCount > 0)
				{
					StartFanfareAction();
				}

				LeftPage!.RunClaimRewardAnimation(speed: 5f, cutScene: cutScene);
				RightPage!.RunClaimRewardAnimation(speed: 5f, cutScene: cutScene);
				while(LeftPage.IsClaiming || RightPage.IsClaiming)
				{
					yield return null;
				}
				yield return 0.2f;
			}

			yield return 0.3f;
			float elapsed = 0f;

			// Accumulates task time while the jingle plays; after more than one second it fades
			// the jingle over one second and waits half a second.
			if(jingle != null)
			{
				while(!jingle.IsStopped)
				{
					elapsed += Task.Current.Delta;
					if (elapsed > 1f)
					{
						jingle.Stop(1f);
						yield return 0.5f;
						break;
					}

					yield return null;
				}
			}

			The.SoundManager.PlayMusic(music, loop: true, fadeIn: 1f, delay: 0.5f);
			StopFanfareAction();
		}

		/// <summary>
		/// Shows a notice only with new puzzle collections, when any puzzle's badge flag is set; in
		/// legacy mode it never shows one.
		/// </summary>
		private class PuzzleBookmark : PagedBookmark
		{
			public PuzzleBookmark(Widget root, PassportController passport, Action onClick, Func<bool> isAvailableChecker, params PagesGroup[] groups) : 
				base(root, passport, onClick, isAvailableChecker, groups)
			{ }

			public override bool HasNotice(PassportController passport)
			{
				if(!The.Config.UseNewPuzzleCollections)
					return false;
				foreach(var puzzle in PuzzleEventCollectionsConfig.GetPuzzles(The.Progress))
					if(puzzle.ShouldShowIndicationBadge())
						return true;
				return false;
			}
		}
		
		/// <summary>
		/// A bookmark bound to one or more page groups. Its checker decides whether it is shown, it
		/// is active when the target or current spread belongs to one of the groups, and it shows a
		/// notice when any available spread of those groups has notifications.
		/// </summary>
		private class PagedBookmark : Bookmark
        {
			protected readonly Func<bool> isAvailableChecker;
			protected readonly PagesGroup[] groups;

			public PagedBookmark(
				Widget root, 
				PassportController passport, 
				Action? onClick, 
				Func<bool> isAvailableChecker,
				params PagesGroup[] groups) : base(root, onClick)
			{
				this.isAvailableChecker = isAvailableChecker;
				this.groups = groups;
				Initialize(passport);
			}
			
			public override void OnOrientationChanged()
			{
				// Replays the Show animation for a bookmark that is currently shown and still
				// available.
				if(isAvailableChecker() && shown)
					root.RunAnimation("Show");
			}

			public override bool HasNotice(PassportController passport)
			{
				return groups.Any(group => passport.EnumeratePagesByGroup(group).Any(p => p.Value.NotificationsCount() > 0));
			}

			protected override bool IsActive(PassportController passport)
			{
				var page = passport.SwitchTargetPage ?? passport.CurrentPage;
				return
						page is not null && 
						 groups.Contains(page.Group);
			}

			protected override bool ShouldShow(PassportController passport)
			{
				return isAvailableChecker();
			}
        }

		/// <summary>
		/// Keeps the last shown, selected and notice values and runs a transition animation only
		/// when a value changes; Initialize instead jumps straight to the end-state markers such as
		/// "Shown" and "Active". Subclasses must call Initialize after their own fields are set, as
		/// PagedBookmark does, since the abstract checks read those fields.
		/// </summary>
		private abstract class Bookmark
		{
			public Button Button { get; }
			protected readonly Widget root;
			protected bool shown;
			bool isSelected;
			bool isNoticeIndicationActive;
			
			public abstract void OnOrientationChanged();

			protected abstract bool ShouldShow(PassportController passport);

			protected abstract bool IsActive(PassportController passport);

			public abstract bool HasNotice(PassportController passport);

			public Bookmark(Widget root, Action? onClick = null)
			{
				this.root = root;
				Button = root.TryFind<Button>("BtnBookmark");
				Button.Clicked += onClick;
			}
			
			protected void Initialize(PassportController passport)
			{
				shown = ShouldShow(passport);
				isSelected = IsActive(passport);
				isNoticeIndicationActive = HasNotice(passport);
				root.RunAnimation(shown ? "Shown" : "Hidden");
				root.RunAnimation(isSelected ? "Active" : "Inactive", "ActivationAni");
				root.RunAnimation(isNoticeIndicationActive ? "Shown" : "Hidden", "IndicationStatus");
			}

			public void UpdateVisibility(PassportController passport)
			{
				UpdateShownState(ShouldShow(passport));
				UpdateSelectedState(IsActive(passport));
				UpdateNoticeState(HasNotice(passport));
			}

			void UpdateShownState(bool value)
			{
				if(shown == value)
					return;
				shown = value;
				root.RunAnimation(shown ? "Show" : "Hide");
			}

			void UpdateSelectedState(bool value)
			{
				if(isSelected == value)
					return;
				isSelected = value;
				root.RunAnimation(isSelected ? "Activate" : "Deactivate", "ActivationAni");
			}

			void UpdateNoticeState(bool value)
			{
				if(isNoticeIndicationActive == value)
					return;
				isNoticeIndicationActive = value;
				root.RunAnimation(isNoticeIndicationActive ? "Show" : "Hide", "IndicationStatus");
			}
		}

		/// <summary>
		/// Switches without a flip: disposes the old pages, installs the new ones, hides the flip
		/// widget and sets the corner markers at frame 0 by whether the target is first or last.
		/// </summary>
		private class ImmediatePageSwitcher : PageSwitcher
		{
			public ImmediatePageSwitcher(LinkedListNode<PageSpread>? fromNode, LinkedListNode<PageSpread> toNode, PassportController passport) 
				: base(fromNode, toNode, passport)
			{}

			protected override IEnumerator<object> SwitchTask()
			{
				previousRightPage?.Dispose();
				previousLeftPage?.Dispose();
                passport.rightPage = newRightPage;
                passport.leftPage = newLeftPage;
                passport.PageSwitch.Visible = false;
                var isFirst = toNode.Value.IsFirst(passport);
                var isLast = toNode.Value.IsLast(passport);
                passport.PageSwitchGroup["LeftCorner"].TryRunAnimation(isFirst ? "Hidden" : "Shown",
                    null, 0);
                passport.PageSwitchGroup["RightCorner"].TryRunAnimation(isLast ? "Hidden" : "Shown",
                    null, 0);
				yield break;
			}

			/// <summary>
			/// Advances the task with zero time until it completes, so it returns only when every
			/// step of OpenPageTask finishes without needing elapsed time.
			/// </summary>
			public void OpenImmediate()
			{
				var t = new Lime.Task(OpenPageTask());
				while(!t.Completed)
					t.Advance(0);
			}
		}
		
		/// <summary>
		/// Before the flip, the old left page and the new right page are captured as screenshots
		/// into the two flip halves, and the left slot is swapped at once. The right slot is
		/// swapped only after the animation, so the old right page remains in place while the flip
		/// plays. The animation name depends on whether the source spread is last and whether the
		/// target is first or last; for example, going from the last spread to the first plays
		/// "ToPreviousFirstFromLast".
		/// </summary>
		private class ToPreviousPageSwitcher : PageSwitcher
		{
			public ToPreviousPageSwitcher(LinkedListNode<PageSpread>? fromNode, LinkedListNode<PageSpread> toNode, PassportController passport) 
				: base(fromNode, toNode, passport)
			{}

			protected override IEnumerator<object> SwitchTask()
			{
				var pageSwitch = passport.PageSwitch;
				var pageSwitchGroup = passport.PageSwitchGroup;
				// Make screenshots
				yield return SetPageScreenShot(previousLeftPage, pageSwitchGroup["LeftPageSwitch"]);
				yield return SetPageScreenShot(newRightPage, pageSwitchGroup["RightPageSwitch"]);
				// Diff
				previousLeftPage.Dispose();
				passport.leftPage = newLeftPage;
				pageSwitch.Visible = true;

				var toIsLast = toNode.Value.IsLast(passport);
				var toIsStart = toNode.Value.IsFirst(passport);
				var result = "ToPrevious";
				if(fromNode?.Value?.IsLast(passport) == true)
				{
					if(toIsLast)
						result = "ToLastFromNextLast";
					else if(toIsStart)
						result = "ToPreviousFirstFromLast";
					else
						result = "ToPreviousFromLast";
				}
				else if(toIsStart)
					result = "ToPreviousFirst";
				else if(toIsLast)
					result = "ToPreviousLast";

				pageSwitchGroup.RunAnimation(result);

				PrepareForOrientationChanged(newRightPage, pageSwitchGroup["RightPageSwitch"]);
				yield return pageSwitchGroup;
				passport.AfterOrientationChanged = null;
				pageSwitch.Visible = false;
				// Diff
				previousRightPage.Dispose();
				passport.rightPage = newRightPage;
			}
		}

		/// <summary>
		/// Mirrors the previous-page switcher: it screenshots the old right and new left pages,
		/// swaps the right slot first and the left slot after the animation. The variables keep
		/// their names as written: toIsStart holds whether the target is last, fromIsStart whether
		/// the source is last and fromIsEnd whether the source is first. Example: going from the
		/// first spread straight to the last plays "ToNextLastFromFirst".
		/// </summary>
		private class ToNextPageSwitcher : PageSwitcher
		{
			public ToNextPageSwitcher(LinkedListNode<PageSpread>? fromNode, LinkedListNode<PageSpread> toNode, PassportController passport) 
				: base(fromNode, toNode, passport)
			{ }

			protected override IEnumerator<object> SwitchTask()
			{
				var pageSwitch = passport.PageSwitch;
				var pageSwitchGroup = passport.PageSwitchGroup;
				// Make screenshots
				yield return SetPageScreenShot(previousRightPage, pageSwitchGroup["RightPageSwitch"]);
				yield return SetPageScreenShot(newLeftPage, pageSwitchGroup["LeftPageSwitch"]);
				// Diff
				previousRightPage.Dispose();
				passport.rightPage = newRightPage;
				pageSwitch.Visible = true;

				var toIsStart = toNode.Value.IsLast(passport);
				var fromIsStart = fromNode?.Value?.IsLast(passport) == true;
				var fromIsEnd = fromNode?.Value?.IsFirst(passport) == true;

				var result = "ToNext";
				if(toIsStart)
				{
					if(fromIsEnd)
						result = "ToNextLastFromFirst";
					else if(fromIsStart)
						result = "ToNextLastFromLast";
					else
						result = "ToNextLast";
				}
				else if(fromIsEnd)
					result = "ToNextFromFirst";
				else if(fromIsStart)
					result = "ToNextFromLast";

				PrepareForOrientationChanged(newLeftPage, pageSwitchGroup["LeftPageSwitch"]);

				yield return pageSwitchGroup.RunAnimation(result);

				passport.AfterOrientationChanged = null;
				pageSwitch.Visible = false;
				// Diff
				previousLeftPage.Dispose();
				passport.leftPage = newLeftPage;
			}
		}

		/// <summary>
		/// Captures the controller's current pages and creates the target spread's pages in its
		/// constructor, so it must be built before the controller's slots change.
		/// </summary>
		private abstract class PageSwitcher
		{
			protected readonly LinkedListNode<PageSpread>? fromNode;
			protected readonly LinkedListNode<PageSpread> toNode;
			protected readonly PassportController passport;
			protected readonly Page newLeftPage;
			protected readonly Page newRightPage;
			protected readonly Page? previousLeftPage;
			protected readonly Page? previousRightPage;

			protected abstract IEnumerator<object> SwitchTask();

			public PageSwitcher(LinkedListNode<PageSpread>? fromNode, LinkedListNode<PageSpread> toNode, PassportController passport)
			{
				this.fromNode = fromNode;
				this.toNode = toNode;
				this.passport = passport;

				newLeftPage = toNode.Value.CreateLeftPage(passport);
				newRightPage = toNode.Value.CreateRightPage(passport);
				previousLeftPage = passport.leftPage;
				previousRightPage = passport.rightPage;
			}

			/// <summary>
			/// Order: prepare the new pages, set their drag directions, let the old pages react and
			/// finish their close tasks in parallel, attach the new pages to the holders, run the
			/// subclass switch, then run the after hooks and OnPageOpened.
			/// </summary>
			public IEnumerator<object> OpenPageTask()
			{
				passport.BeforePageSwitchTo(newLeftPage, newRightPage);
				passport.SetupPagesDraggingMode(newLeftPage, newRightPage);
				previousLeftPage.BeforePageClosed(newLeftPage);
				previousRightPage.BeforePageClosed(newRightPage);

				yield return TaskExtensions.RunParallel(
					previousLeftPage.BeforePageClosedTask(newLeftPage), 
					previousRightPage.BeforePageClosedTask(newRightPage));

				newLeftPage.Holder = passport.LeftPageHolder;
				newRightPage.Holder = passport.RightPageHolder;
				
				yield return SwitchTask();

				passport.AfterPageSwitchTo(newLeftPage, newRightPage);
				newLeftPage.OnPageOpened();
				newRightPage.OnPageOpened();
			}

			// Screenshots don't get updated on orientation change
			// so we need to make and set new screenshot when orientation is changed
			protected void PrepareForOrientationChanged(Page switchingPage, Widget switchGroup)
			{
				// The switcher clears this callback once the flip ends, so it covers only
				// rotations during the animation.
				passport.AfterOrientationChanged = () =>
				{
					// Order is important - first change current page orientation then make screenshot
					switchingPage.OrientationChanged();
					passport.Root.Tasks.Add(SetPageScreenShot(switchingPage, switchGroup));
				};
			}

			/// <summary>
			/// Renders the page root into a render texture the size of the page, truncated to whole
			/// pixels, through a post presenter on the passport root. It waits for the render to
			/// finish and then shows the result as the placeholder's "PageScreenShot" sprite.
			/// </summary>
			protected IEnumerator<object> SetPageScreenShot(Page page, Widget placeholder)
			{
				var screenShotHolder = placeholder["PageScreenShot"] as Image;
				var screenShotTex = new RenderTexture((int)page.Root.Width, (int)page.Root.Height);
				var presenter = new ScreenShotPresenter(page.Root, screenShotTex);

				passport.Root.CompoundPostPresenter.Add(presenter);
				yield return presenter.WaitCompletionTask();
				screenShotHolder.Sprite = new Sprite(SpriteData.CreateRectangularFromTexture(screenShotTex));
			}
		}
	}
}
