/*
 * Each class here picks the passport page spread to open, giving back the chosen linked-list node
 * through an out parameter and a success flag. Most look the node up through PassportController by
 * city, page group or puzzle collection, and some narrow the choice to a page holding a named
 * event. The auto strategy prefers pages with pending notifications and hands off to a backup
 * strategy, so strategies can be chained. The two decorative strategies also set static flags on
 * PassportDialog when they find a page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Match.PuzzleEvent;
using Match.Tutorial;

namespace Match.Passport
{
	public class AutoPageSelectionStrategy : IPageSelectionStrategy
	{
		private readonly City? city;
		private readonly IPageSelectionStrategy backupStrategy;

		public AutoPageSelectionStrategy(City? city, IPageSelectionStrategy backupStrategy)
		{
			this.city = city;
			this.backupStrategy = backupStrategy;
		}

		/// <summary>
		/// Tries, in order, the given city's page if it has notifications, then any available page
		/// with notifications, then the backup strategy.
		/// </summary>
		public bool TryGetPageToOpen(PassportController passport, out LinkedListNode<PageSpread> page)
		{
			page = null;
			if (city.HasValue)
			{
				var cityPage = passport.GetPageByCity(city.Value);
				if (cityPage != null
					&& cityPage.Value.NotificationsCount() > 0)
				{
					page = cityPage;
					return true;
				}
			}

			// Reversed so that the last notified page in enumeration order wins: with pages A, B,
			// C where B and C have notifications, C is chosen.
			var reversedIdsEnumerable = passport.EnumerateAvailablePages().Reverse();
			foreach (var availablePage in reversedIdsEnumerable)
			{
				if (availablePage.Value.NotificationsCount() > 0)
				{
					page = availablePage;
					return true;
				}
			}

			// With no backup the call is skipped, so the result is false and page stays null from
			// the first line.
			return backupStrategy?.TryGetPageToOpen(passport, out page) ?? false;
		}
	}

	public class BlankPageStrategy : IPageSelectionStrategy
	{
		/// <summary>
		/// Unlike the other strategies, success here comes with a null page.
		/// </summary>
		public bool TryGetPageToOpen(PassportController passport, out LinkedListNode<PageSpread> page)
		{
			page = null;
			return true;
		}
	}

	public class OpenCityStrategy : IPageSelectionStrategy
	{
		private readonly City city;
		private readonly bool addPageIfNeeded;

		public OpenCityStrategy(City city, bool addPageIfNeeded = false)
		{
			this.city = city;
			this.addPageIfNeeded = addPageIfNeeded;
		}

		/// <summary>
		/// Falls back from the city's existing page to a newly added city page (only when allowed),
		/// then, for event cities only, to the first Events group page.
		/// </summary>
		public bool TryGetPageToOpen(PassportController passport, out LinkedListNode<PageSpread> page)
		{
			page = passport.GetPageByCity(city);
			if (page == null && addPageIfNeeded)
			{
				page = passport.AddPage(new CityPageSpread(city));
			}

			if (city.IsEventCity() && page == null)
			{
				page = passport.GetFirstGroupPageNode(PagesGroup.Events);
			}

			return page != null;
		}
	}

	public class OpenDecorativeEventLiteStrategy : IPageSelectionStrategy
	{
		private readonly string eventName;

		public OpenDecorativeEventLiteStrategy(string eventName = null)
		{
			this.eventName = eventName;
		}

		public bool TryGetPageToOpen(PassportController passport, out LinkedListNode<PageSpread> page)
		{
			// Until this tutorial has been shown, returns false without a lookup or setting the
			// dialog flag.
			if (!TutorialType.DecorativeEventLitePassport.IsShown())
			{
				page = null;
				return false;
			}

			// Kept as the result when no event name is given or no page in the group has that
			// event.
			page = passport.GetFirstGroupPageNode(PagesGroup.DecorativeLite);

			// override page if the eventName was sent
			if (!eventName.IsNullOrWhiteSpace())
			{
				foreach (var pagesByGroup in passport.EnumeratePagesByGroup(PagesGroup.DecorativeLite))
				{
					if (pagesByGroup.Value is DecorativeEventsLitePageSpread page1
						&& page1.HasEvent(eventName))
					{
						page = pagesByGroup;
						break;
					}
				}
			}

			if (page != null)
			{
				// Set only on success and never cleared here.
				PassportDialog.WasPassportOpenedWithDecorativeEventLitePage = true;
			}

			return page != null;
		}
	}

	public class OpenDecorativeEventStrategy : IPageSelectionStrategy
	{
		private readonly string eventName;

		public OpenDecorativeEventStrategy(string eventName = null)
		{
			this.eventName = eventName;
		}

		public bool TryGetPageToOpen(PassportController passport, out LinkedListNode<PageSpread> page)
		{
			// Same gate as the lite strategy, using the full decorative tutorial.
			if (!TutorialType.DecorativeEventPassport.IsShown())
			{
				page = null;
				return false;
			}

			page = passport.GetFirstGroupPageNode(PagesGroup.Decorative);

			// override page if the eventName was sent
			if (!eventName.IsNullOrWhiteSpace())
			{
				foreach (var pagesByGroup in passport.EnumeratePagesByGroup(PagesGroup.Decorative))
				{
					if (pagesByGroup.Value is DecorativeEventsPageSpread page1
						&& page1.HasEvent(eventName))
					{
						page = pagesByGroup;
						break;
					}
				}
			}

			if (page != null)
			{
				PassportDialog.WasPassportOpenedWithDecorativeEventPage = true;
			}

			return page != null;
		}
	}

	public class OpenPuzzleStrategy : IPageSelectionStrategy
	{
		private readonly string eventName;

		public OpenPuzzleStrategy(string eventName = null)
		{
			this.eventName = eventName;
		}

		public bool TryGetPageToOpen(PassportController passport, out LinkedListNode<PageSpread> page)
		{
			// Same default-then-override lookup as the decorative strategies, but with no tutorial
			// gate and no dialog flag.
			page = passport.GetFirstGroupPageNode(PagesGroup.Puzzles);

			// override page if the eventName was sent
			if (!eventName.IsNullOrWhiteSpace())
			{
				foreach (var pagesByGroup in passport.EnumeratePagesByGroup(PagesGroup.Puzzles))
				{
					if (pagesByGroup.Value is PuzzleCollectionsPageSpread page1
						&& page1.HasEvent(eventName))
					{
						page = pagesByGroup;
						break;
					}
				}
			}

			return page != null;
		}
	}

	public class OpenPuzzleCollectionStrategy : IPageSelectionStrategy
	{
		private readonly string collection;

		public OpenPuzzleCollectionStrategy(string collection)
		{
			this.collection = collection;
		}

		public OpenPuzzleCollectionStrategy(City city)
		{
			// The collection field stays null when the puzzle is not in the passport collection or
			// is coming soon.
			PuzzleInfo puzzleInfo = new PuzzleInfo(city);
			if (puzzleInfo.IsAvailableInPassportCollection()
				&& !puzzleInfo.IsComingSoonPuzzle())
			{
				collection = PuzzleEventCollectionsConfig.GetCollectionForPuzzle(city.Id());
			}
		}

		public bool TryGetPageToOpen(PassportController passport, out LinkedListNode<PageSpread> page)
		{
			page = passport.GetPuzzleCollectionPageAtIndex(collection);
			if (page == null)
			{
				// Used whenever no collection page is found, including when the collection is
				// null.
				page = passport.GetFirstGroupPageNode(PagesGroup.PuzzlesMain);
			}

			return page != null;
		}
	}
}
