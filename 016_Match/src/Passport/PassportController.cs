/*
 * Drives a two-page passport book. Page 0 is the cover spread, pages 1 to cities.Count are city
 * spreads in list order, and later pages are event spreads of up to nine cities each. Corner
 * buttons, drags, bookmarks and mass switches end in SetPage, SetPageImmediate or SetPageTask,
 * which build a new left and right Page pair for the target number. Animated flips screenshot
 * pages into the PageSwitchGroup leaf, swap leftPage and rightPage around the flip animation, then
 * release SwitchLocked. The Page field, SwitchLocked and skipRefreshBookmarks are shared between
 * these tasks and the per-frame RefreshButton handler.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lime;
using Tangerine.UI;
using Match.ScreensAndDialogs.SceneElements;
using Yuzu;
using BFGSDK;

namespace Match.Passport
{
	class PassportController
	{
		public bool Intro { get; private set; }
		public Action<Rectangle, int, int> FlyVouchersAction;
		public Action<Rectangle, int, int> FlyCoinsAction;
		public Action<Rectangle, int, int, List<ChestBonus>> FlyBoosterAction;
		public Action UpdateVoucherCounter;
		public Action Close;

		public Action StartFanfareAction;
		public Action StopFanfareAction;

		public Action SwapPage;
		Page leftPage;
		Page rightPage;
		public Page LeftPage { get { return leftPage; } }
		public Page RightPage { get { return rightPage; } }

		/// <summary>
		/// One list per events spread, filled by BuildCityList in chunks of nine; the spread for
		/// page p uses entry p - EventsBasePage.
		/// </summary>
		private List<List<City>> eventsPagesCities = new List<List<City>>();
		/// <summary>
		/// City spreads in page order, so page n shows cities[n - 1]. Regular cities come first,
		/// then event cities unlocked by promo, so some city pages hold event cities.
		/// </summary>
		public List<City> cities = new List<City>();

		public bool IsOpened { get; set; }
		/// <summary>
		/// Held for the whole of every animated switch; SetPage, Refresh, MassPageSwitch and
		/// OpenCityPage do nothing while it is set.
		/// </summary>
		public bool SwitchLocked { get; set; }

		public Widget TipRotationPrototype;
		public Widget Root;
		bool autoClaiming;
		bool skipRefreshBookmarks;
		/// <summary>
		/// Current spread number. -1 means nothing is shown yet, which RefreshButton skips;
		/// OpenCityPage also sets it to -1 as the start of a sweep. SetPageTask assigns it before
		/// its flip finishes.
		/// </summary>
		public int Page = -1;
		/// <summary>
		/// First events page, right after the last city page: with 12 cities, pages 1 to 12 are
		/// cities and page 13 is the first events spread.
		/// </summary>
		public int EventsBasePage => cities.Count + 1;

		/// <summary>
		/// Set only while a flip animation runs, by PrepareForOrientationChanged, and cleared to
		/// null when that flip ends.
		/// </summary>
		public Action BeforeOrientationChanged;
		public Action AfterOrientationChanged;

		/// <summary>
		/// Blank pages are installed first so leftPage and rightPage are never null before the
		/// first switch. The corner button groups stay hidden until SetPageTask sets their
		/// visibility for a target page. In intro mode the opening task is advanced once right
		/// away, so the Open animation starts in this frame; otherwise a non-null startCity opens
		/// straight to that city's spread.
		/// </summary>
		public PassportController(Widget root, City? startCity = null, bool allowMassSwitch = true, bool intro = false)
		{
			Intro = intro;

			Root = root["Passport"];

			BuildCityList();

			leftPage = new LeftBlankPage(this) { Holder = LeftPageHolder };
			rightPage = new RightBlankPage(this) { Holder = RightPageHolder };
			SetupPagesDragingMode(leftPage, rightPage);

			TipRotationPrototype = Root["TipRotation"];
			TipRotationPrototype.Unlink();

			var btnConerR = Root.Find<Button>("BtnConerR");
			btnConerR.Clicked = GotoNextPage;
			btnConerR.Draggable = true;

			var btnConerL = Root.Find<Button>("BtnConerL");
			btnConerL.Clicked = GotoPrevPage;
			btnConerL.Draggable = true;

			Root["BtnFirstPage"].Clicked += () => MassPageSwitch(0);
			Root["BtnHomeLeft"].Clicked += () => OpenCityPage(The.Progress.GetCurrentCity());
			Root["BtnHomeRight"].Clicked += () => OpenCityPage(The.Progress.GetCurrentCity());
			Root["BtnEvents"].Clicked += EventsBookmarkClick;

			Root["BtnConerLGroup"].Visible = false;
			Root["BtnConerRGroup"].Visible = false;

			if (intro)
			{
				Root.Tasks.Add(IntroOpenTask()).Advance(0);
			}
			else if (startCity != null)
			{
				Open((City)startCity, allowMassSwitch);
			}

			// RefreshButton runs on every update of Root to keep the bookmark buttons in step with
			// Page.
			Root.Updating += RefreshButton;
			RefreshAvatarBookmark();

			Root["BtnClosePassportTip"].DraggableClicked(() =>
			{
				Root["PassportTip"].RunAnimation("Hide");
			});
		}

		public void ShowPassportTip()
		{
			Root["PassportTip"].RunAnimation("Show");
		}

		IEnumerator<object> WheelScrollingTask()
		{
			while (true)
			{
				yield return null;

				if (!Root.Input.IsMousePressed())
				{
					if (Root.Input.WasKeyPressed(Key.MouseWheelDown))
					{
						GotoNextPage();
					}
					else if (Root.Input.WasKeyPressed(Key.MouseWheelUp))
					{
						GotoPrevPage();
					}
				}
			}
		}

		/// <summary>
		/// Jumps to the first promo-unlocked event city in cities, because those have city pages of
		/// their own; without one it goes to the first events spread.
		/// </summary>
		void EventsBookmarkClick()
		{
			int page = EventsBasePage;
			foreach (var city in cities)
			{
				if (city.IsEventCity() && city.IsUnlockedByPromo())
				{
					page = GetPageByCity(city);
					break;
				}
			}
			SetPage(page);
		}

		/// <summary>
		/// Mutable cities are dropped, and event cities are kept only when they are not Everest,
		/// Reef or BalloonRace and their resources are available. A promo-unlocked event city gets
		/// a city page after all regular ones. An event city whose promo has not ended, or that is
		/// completed, also goes on the events spreads, so one city can appear on both.
		/// </summary>
		void BuildCityList()
		{
			List<City> unlockedBySaleCities = new List<City>();
			List<City> readyCitites = new List<City>();
			var now = TimeServer.GetTime();

			foreach (var city in Toolbox.EnumerateAvailableCities())
			{
				if (city.IsMutableCity())
				{
					continue;
				}
				else if (city.IsEventCity())
				{
					if (!city.IsEverest() && ! city.IsReef() && city != City.BalloonRace && city.IsResourcesAvailable())
					{
						if (city.IsUnlockedByPromo())
						{
							unlockedBySaleCities.Add(city);
						}

						var unlock = city.PromoUnlock();
						if (now < unlock.End || city.IsCompleted())
						{
							readyCitites.Add(city);
						}
					}
				}
				else
				{
					cities.Add(city);
				}
			}

			cities.AddRange(unlockedBySaleCities);
			List<City> cityGroup = null;
			// Splits readyCitites into groups of nine; the extra iteration closes the last group.
			// With 0 ready cities one empty group is still added, so at least one events page
			// exists. With 10, the groups hold 9 and 1.
			for (int i = 0; i < readyCitites.Count + 1; i++)
			{
				if (i % 9 == 0)
				{
					if (cityGroup != null)
					{
						eventsPagesCities.Add(cityGroup);
					}
					cityGroup = new List<City>();
				}
				if (i >= readyCitites.Count)
				{
					continue;
				}
				cityGroup.Add(readyCitites[i]);
			}

			if (cityGroup != null)
			{
				eventsPagesCities.Add(cityGroup);
			}
		}

		/// <summary>
		/// Each Open overload queues a task that plays Root's Open animation and sets IsOpened only
		/// after that animation finishes.
		/// </summary>
		public void Open()
		{
			Root.Tasks.Add(OpenTask());
		}

		/// <summary>
		/// A null city falls back to the cover spread.
		/// </summary>
		public void Open(City? startCity, bool allowMassSwitch = true)
		{
			if (startCity == null)
			{
				Open();
				return;
			}
			Open((City)startCity, allowMassSwitch);
		}

		public void Open(City startCity, bool allowMassSwitch = true)
		{
			Root.Tasks.Add(OpenTask(startCity, allowMassSwitch));
		}

		IEnumerator<object> OpenTask()
		{
			Root.RunAnimation("Open");
			yield return Root;

			IsOpened = true;
			SetPage(0);
		}

		IEnumerator<object> OpenTask(City startCity, bool allowMassSwitch)
		{
			Root.RunAnimation("Open");
			yield return Root;

			IsOpened = true;
			OpenCityPage(startCity, allowMassSwitch, true);
		}

		IEnumerator<object> IntroOpenTask()
		{
			Root.RunAnimation("Open");
			yield return Root;

			IsOpened = true;
			IntroMassPageSwitch();
		}

		/// <summary>
		/// Counts the cover, the city pages and the events spreads. With 12 cities and 2 groups,
		/// pages run from 0 to 14.
		/// </summary>
		public int GetLastPage()
		{
			return cities.Count + eventsPagesCities.Count;
		}

		/// <summary>
		/// Returns -1 when the city has no city page, for example an event city that is listed only
		/// on an events spread.
		/// </summary>
		public int GetPageByCity(City city)
		{
			var index = cities.IndexOf(city);
			if (index >= 0)
				return index + 1;
			return -1;
		}

		public bool BuildingTipVisible { get; set; } = false;

		/// <summary>
		/// Counts rewards only when a regular city spread is shown, with CityRewards on the left
		/// and StampsPage on the right; any other spread gives 0.
		/// </summary>
		public int UnclaimedRewards
		{
			get
			{
				var home = leftPage as CityRewards;
				var stamps = rightPage as StampsPage;
				if (stamps == null || home == null)
				{
					return 0;
				}
				return home.UnclaimedRewardCount + stamps.UnclaimedRewardCount;
			}
		}

		Widget PageSwitchGroup => Root["PageSwitchGroup"];
		Widget PageSwitch => PageSwitchGroup["PageSwitch"];
		Widget LeftPageHolder => Root["LeftPageHolder"];
		Widget RightPageHolder => Root["RightPageHolder"];

		/// <summary>
		/// Sums over every available city except LasVegas, whichever spread is currently shown.
		/// </summary>
		public static int UnclaimedRewardsCount
		{
			get
			{
				return Toolbox.EnumerateAvailableCities().Where(city => city != City.LasVegas).Sum(city => CityTools.GetUnclaimedRewardsCount(city));
			}
		}

		public bool HaveSomethingToClaim { set; get; } = false;

		/// <summary>
		/// Dragging the left page turns back and dragging the right page turns forward. The axis
		/// follows orientation, so this runs again for each new page pair and after rotation.
		/// </summary>
		private void SetupPagesDragingMode(Page left, Page right)
		{
			left.DragDirection = GetPageDragDirection(false);
			left.OnDrag = GotoPrevPage;
			right.DragDirection = GetPageDragDirection(true);
			right.OnDrag = GotoNextPage;
		}

		/// <summary>
		/// Page switches are refused while the left city page is claiming a reward or while
		/// autoClaiming is set.
		/// </summary>
		public bool ButtonsLocked()
		{
			var leftCityRewardsPage = leftPage as CityRewards;
			return (leftCityRewardsPage != null && leftCityRewardsPage.ClaimingSomething) || autoClaiming;
		}

		public void GotoNextPage()
		{
			SetPage(Page + 1);
		}

		public void GotoPrevPage()
		{
			SetPage(Page - 1);
		}

		public void OpenCityPage(City city, bool allowMassSwitch = true)
		{
			OpenCityPage(city, allowMassSwitch, false);
		}

		/// <summary>
		/// Opens a city's spread, with a long sweep at most once a day. A city without a page falls
		/// back to the cover. If no mass-switch date is recorded or a day has passed, the date is
		/// stored and saved (except in the intro) and Page is moved to the far end so the sweep
		/// crosses the book. Up to 7 steps are used when no date was recorded. Example: last page
		/// 14, target 3: 3 &lt; 7, so Page becomes 14 and the flip runs from 14 down to 3.
		/// </summary>
		void OpenCityPage(City city, bool allowMassSwitch, bool atStart)
		{
			if (SwitchLocked)
			{
				return;
			}

			int page = GetPageByCity(city);
			if (page == -1)
			{
				page = 0;
			}

			var now = TimeServer.GetTime();
			var dayPassed = !The.Progress.LastPassportMassSwitchDate.HasValue;
			var needMassSwitch = dayPassed || (now - The.Progress.LastPassportMassSwitchDate.Value).Days >= 1;
			if (needMassSwitch && !Intro)
			{
				The.Progress.LastPassportMassSwitchDate = now;
				The.ApplicationData.Save();
			}

			// When opening the book (atStart), the flip-through is skipped unless the daily sweep
			// is due. Other calls with allowMassSwitch always animate through intermediate pages.
			if (allowMassSwitch && (!atStart || needMassSwitch))
			{
				int steps = 5;
				if (needMassSwitch)
				{
					var lastPage = GetLastPage();
					if (page < lastPage / 2)
					{
						Page = lastPage;
					}
					else
					{
						Page = -1;
					}

					if (dayPassed)
					{
						steps = 7;
					}
				}
				MassPageSwitch(page, true, steps);
			}
			else
			{
				SetPage(page);
			}
		}

		public void SetPage(City city, bool immediate = false)
		{
			SetPage(GetPageByCity(city), immediate);
		}

		/// <summary>
		/// Ignored while locked, when value is out of range, or when value is already shown.
		/// Animated switches hold SwitchLocked until the flip task finishes, so clicks during a
		/// flip are dropped.
		/// </summary>
		public void SetPage(int value, bool immediate = false)
		{
			if (SwitchLocked || ButtonsLocked())
			{
				return;
			}

			if (value < 0 || value > GetLastPage())
			{
				return;
			}

			if (Page == value)
			{
				return;
			}

			HideTips();

			// SwapPage is raised before any page objects change.
			SwapPage.SafeInvoke();

			if (immediate)
			{
				SetPageImmediate(value);
			}
			else
			{
				SwitchLocked = true;
				Root.Tasks.Add(SetPageTask(value, 3, () => SwitchLocked = false));
			}
		}

		/// <summary>
		/// Replaces both pages with no flip: the old pages are disposed, the pair for value is
		/// built the same way as in the animated openers, and tutorials are triggered at once. Lock
		/// checks are left to SetPage and Refresh.
		/// </summary>
		public void SetPageImmediate(int value)
		{
			Page = value;

			leftPage.Dispose();
			rightPage.Dispose();
			PageSwitch.Visible = false;
			if (value == 0)
			{
				leftPage = new FirstLeftPage(this);
				rightPage = new FirstPage(this);
			}
			else if (value >= EventsBasePage)
			{
				leftPage = new EventsLeftPage(this);
				rightPage = new EventsRightPage(this, eventsPagesCities[(value - EventsBasePage)], value == GetLastPage());
			}
			else
			{
				var city = cities[Page - 1];
				if (city.IsEventCity())
				{
					leftPage = new EventCityLeftPage(city, this);
					rightPage = new EventCityRightPage(city, this, CityTools.GetConfig(city).KeyBuildings.Count);
				}
				else
				{
					leftPage = new CityRewards(city, this);
					rightPage = StampsPage.Create(city, this, CityTools.GetConfig(city).KeyBuildings.Count);

					// More than four unclaimed rewards sets HaveSomethingToClaim. The flag is
					// written only on regular city spreads, so on other spreads it keeps its last
					// value.
					HaveSomethingToClaim = CityTools.GetUnclaimedRewardsCount(city) > 4;
				}
			}

			leftPage.Holder = LeftPageHolder;
			rightPage.Holder = RightPageHolder;

			BeforePageSwitchTo(leftPage, rightPage);
			AfterPageSwitchTo(leftPage, rightPage);

			SetupPagesDragingMode(leftPage, rightPage);
		}

		/// <summary>
		/// Rebuilds the current spread in place; it is skipped during a switch or a claim.
		/// </summary>
		public void Refresh()
		{
			if (SwitchLocked || ButtonsLocked())
			{
				return;
			}
			SetPageImmediate(Page);
		}

		/// <summary>
		/// Flips through several pages to targetPage as one locked task. Unlike SetPage, it checks
		/// neither the range nor whether targetPage is already shown.
		/// </summary>
		public void MassPageSwitch(int targetPage, bool autoCalcSteps = true, int maxSteps = 5)
		{
			if (ButtonsLocked() || SwitchLocked)
			{
				return;
			}

			HideTips();

			SwitchLocked = true;
			Root.Tasks.Add(MassPageSwitchTask(targetPage, autoCalcSteps, () => SwitchLocked = false, maxSteps));
		}

		public void IntroMassPageSwitch()
		{
			Root.Tasks.Add(IntroMassPageSwitchTask()).Advance(0);
		}

		/// <summary>
		/// Flips backward through the pages of eight fixed cities, sorted and then visited from the
		/// highest first. Speed starts at 5 and drops by 2/8 = 0.25 per flip, so the flips run from
		/// 4.75 down to 3.0. Bookmark refresh is paused and the switch lock is held for the whole
		/// run.
		/// </summary>
		IEnumerator<object> IntroMassPageSwitchTask()
		{
			int[] pagesForSwitch = new int[]
			{
				GetPageByCity(City.Cairo),
				GetPageByCity(City.Montreal),
				GetPageByCity(City.Hawaii),
				GetPageByCity(City.London),
				GetPageByCity(City.NewYork),
				GetPageByCity(City.Rome),
				GetPageByCity(City.Paris),
				GetPageByCity(City.Sydney),
			};
			Array.Sort(pagesForSwitch);

			HideTips();
			SwitchLocked = true;
			using (new LockingFrame(Root))
			{
				var switchSpeedStep = 2f / pagesForSwitch.Length;
				var switchSpeed = 5f;
				skipRefreshBookmarks = true;
				for (int i = pagesForSwitch.Length - 1; i >= 0; i--)
				{
					switchSpeed -= switchSpeedStep;
					yield return SetPageTask(pagesForSwitch[i], switchSpeed);
				}
				skipRefreshBookmarks = false;
			}
			SwitchLocked = false;
		}

		/// <summary>
		/// Moves in equal steps, then makes one slower flip to the exact target. When more than
		/// maxSteps pages away, the step is distance / maxSteps in integer division. Example: from
		/// page 0 to 12 with maxSteps 5 the step is 2, giving flips to 2, 4, 6 and 8 at speeds 7,
		/// 6, 5 and 4, then a final flip to 12 at speed 3.
		/// </summary>
		IEnumerator<object> MassPageSwitchTask(int targetPage, bool autoCalcSteps = true, Action onFinish = null, int maxSteps = 5)
		{
			using (new LockingFrame(Root))
			{
				var distance = targetPage - Page;
				var step = Mathf.Sign(distance);
				var stepCount = Mathf.Abs(distance);
				if (autoCalcSteps && stepCount > maxSteps)
				{
					stepCount = maxSteps;
					step = distance / maxSteps;
				}

				var switchSpeedStep = 5f / stepCount;
				var switchSpeed = 8f;
				skipRefreshBookmarks = true;
				for (int i = 0; i < stepCount - 1; i++)
				{
					switchSpeed -= switchSpeedStep;
					yield return SetPageTask(Page + step, switchSpeed);
				}

				if (Page != targetPage)
				{
					yield return SetPageTask(targetPage, 3f);
				}

				// Bookmarks resume updating, and the leaf animation speed is reset to normal
				// before the lock is released.
				skipRefreshBookmarks = false;

				PageSwitchGroup.AnimationSpeed = 1.0f;
				onFinish.SafeInvoke();
			}
		}

		/// <summary>
		/// Performs one animated flip to value. The direction is chosen from the old Page before
		/// Page is overwritten. Page must be updated before the opener runs, because
		/// OpenCityPageTask reads cities[Page - 1]. Corner arrows are hidden on the first and last
		/// page, and the corner groups play Press during the flip and Release after it.
		/// </summary>
		IEnumerator<object> SetPageTask(int value, float switchSpeed, Action onFinish = null)
		{
			Root["PageSwitchGroup"].AnimationSpeed = switchSpeed;

			PageSwitchTaskDelegate pageSwitchTaskDelegate = (Page < value) ? SwitchToNextPageTask : SwitchToPreviousPageTask;

			OpenPageTaskDelegate openPageTaskDelegate;
			if (value == 0)
			{
				openPageTaskDelegate = OpenFirstPageTask;
			}
			else if (value >= EventsBasePage)
			{
				openPageTaskDelegate = switchDel => OpenEventsPageTask(switchDel, eventsPagesCities[value - EventsBasePage], value == GetLastPage());
			}
			else
			{
				openPageTaskDelegate = OpenCityPageTask;
			}

			Page = value;

			var firstPage = value == 0;
			var lastPage = value == GetLastPage();
			Root["ConerLGroup"].RunAnimation("Press");
			Root["ConerRGroup"].RunAnimation("Press");
			Root["BtnConerLGroup"].Visible = !firstPage;
			Root["BtnConerRGroup"].Visible = !lastPage;

			yield return openPageTaskDelegate(pageSwitchTaskDelegate);

			Root["ConerLGroup"].RunAnimation("Release");
			Root["ConerRGroup"].RunAnimation("Release");

			onFinish.SafeInvoke();
		}

		public void RefreshAvatarBookmark()
		{
			var avatarHelper = new AvatarElement(Root["BtnFirstPage"]["Avatar"], false);
			avatarHelper.SetCurrentUserAvatar();
		}

		/// <summary>
		/// Runs every frame. The events bookmark hides on an event-city spread; on the cover it
		/// checks cities[0]. Away from the cover, the home arrow on the side toward the current
		/// city's page is shown, and both arrows stay hidden on that page itself.
		/// </summary>
		void RefreshButton(float delta)
		{
			if (skipRefreshBookmarks || Page == -1)
			{
				return;
			}
			var cityIndex = Math.Max(Page - 1, 0);
			var isEventCity = cities.Count > cityIndex && cities[cityIndex].IsEventCity();
			Root["BtnEventsGroup"].SwitchAnimation(isEventCity ? "Hide" : "Show");

			if (Page == 0)
			{
				Root["BtnFirstPageGroup"].SwitchAnimation("Hide");
				Root["BtnHomeLeftGroup"].SwitchAnimation("Hide");
				Root["BtnHomeRightGroup"].SwitchAnimation("Show");
			}
			else
			{
				Root["BtnFirstPageGroup"].SwitchAnimation("Show");
				var page = Page;
				var cityPage = GetPageByCity(The.Progress.GetCurrentCity());
				var leftHomeAnimation = "Hide";
				var rightHomeAnimation = "Hide";
				if (page < cityPage)
					rightHomeAnimation = "Show";
				if (page > cityPage)
					leftHomeAnimation = "Show";
				Root["BtnHomeLeftGroup"].SwitchAnimation(leftHomeAnimation);
				Root["BtnHomeRightGroup"].SwitchAnimation(rightHomeAnimation);

			}
		}

		/// <summary>
		/// Scans the city pages after page for the first city with unclaimed rewards. On a hit it
		/// moves page there and returns the count; otherwise it returns 0 and leaves page
		/// unchanged. Events spreads are never scanned.
		/// </summary>
		public int HaveClaimsToTheRight(ref int page)
		{
			for (int i = page + 1; i < cities.Count + 1; i++)
			{
				int haveToClaim = CityTools.GetUnclaimedRewardsCount(cities[i - 1]);
				if (haveToClaim > 0)
				{
					page = i;
					return haveToClaim;
				}
			}

			return 0;
		}

		/// <summary>
		/// Searches the same way toward page 1. A start at or past EventsBasePage skips every step
		/// and returns 0.
		/// </summary>
		public int HaveClaimsToTheLeft(ref int page)
		{
			for (int i = page - 1; i >= 1; i--)
			{
				if (page >= EventsBasePage)
				{
					continue;
				}

				int haveToClaim = CityTools.GetUnclaimedRewardsCount(cities[i - 1]);
				if (haveToClaim > 0)
				{
					page = i;
					return haveToClaim;
				}
			}
			return 0;
		}


		IEnumerator<object> OpenFirstPageTask(PageSwitchTaskDelegate pageSwitchTaskDelegate)
		{
			FirstLeftPage newLeftPage = new FirstLeftPage(this);
			FirstPage newRightPage = new FirstPage(this);
			SetupPagesDragingMode(newLeftPage, newRightPage);
			yield return pageSwitchTaskDelegate(newLeftPage, newRightPage);
		}

		/// <summary>
		/// Builds the pair for cities[Page - 1], so Page must already hold the target.
		/// BeforePageSwitchTo runs before the flip, so the arrival stamp is in place when the new
		/// page is screenshotted; tutorials wait until the flip ends.
		/// </summary>
		IEnumerator<object> OpenCityPageTask(PageSwitchTaskDelegate pageSwitchTaskDelegate)
		{
			City city = cities[Page - 1];

			Page newLeftPage;
			Page newRightPage;
			if (city.IsEventCity())
			{
				newLeftPage = new EventCityLeftPage(city, this);
				newRightPage = new EventCityRightPage(city, this, CityTools.GetConfig(city).KeyBuildings.Count);
			}
			else
			{
				newLeftPage = new CityRewards(city, this);
				newRightPage = StampsPage.Create(city, this, CityTools.GetConfig(city).KeyBuildings.Count);
			}

			BeforePageSwitchTo(newLeftPage, newRightPage);
			SetupPagesDragingMode(newLeftPage, newRightPage);
			yield return pageSwitchTaskDelegate(newLeftPage, newRightPage);

			HaveSomethingToClaim = CityTools.GetUnclaimedRewardsCount(city) > 4;
			AfterPageSwitchTo(newLeftPage, newRightPage);
		}

		IEnumerator<object> OpenEventsPageTask(PageSwitchTaskDelegate pageSwitchTaskDelegate, List<City> cities, bool isLast)
		{
			var newLeftPage = new EventsLeftPage(this);
			var newRightPage = new EventsRightPage(this, cities, isLast);
			BeforePageSwitchTo(newLeftPage, newRightPage);
			SetupPagesDragingMode(newLeftPage, newRightPage);
			yield return pageSwitchTaskDelegate(newLeftPage, newRightPage);
			AfterPageSwitchTo(newLeftPage, newRightPage);
		}

		/// <summary>
		/// The leaf placeholders get screenshots of the new left page and the old right page. The
		/// new right page is placed at once under the leaf. The old left page stays until the
		/// animation ends, and is then disposed and replaced.
		/// </summary>
		IEnumerator<object> SwitchToNextPageTask(Page newLeftPage, Page newRightPage)
		{
			SetPageScreenShot(newLeftPage, PageSwitchGroup["LeftPageSwitch"]);

			SetPageScreenShot(rightPage, PageSwitchGroup["RightPageSwitch"]);
			rightPage.Dispose();

			rightPage = newRightPage;
			rightPage.Holder = RightPageHolder;

			PageSwitch.Visible = true;
			PageSwitchGroup.RunAnimation("PageNext");

			PrepareForOrientationChanged(newLeftPage, LeftPageHolder, PageSwitchGroup["LeftPageSwitch"]);

			yield return PageSwitchGroup;
			BeforeOrientationChanged = null;
			AfterOrientationChanged = null;

			PageSwitch.Visible = false;
			leftPage.Dispose();

			leftPage = newLeftPage;
			leftPage.Holder = LeftPageHolder;
		}

		/// <summary>
		/// Mirrors the forward flip: the new left page is placed at once, and the old right page
		/// stays until the animation ends.
		/// </summary>
		IEnumerator<object> SwitchToPreviousPageTask(Page newLeftPage, Page newRightPage)
		{
			SetPageScreenShot(leftPage, PageSwitchGroup["LeftPageSwitch"]);
			SetPageScreenShot(newRightPage, PageSwitchGroup["RightPageSwitch"]);
			leftPage.Dispose();

			leftPage = newLeftPage;
			leftPage.Holder = LeftPageHolder;

			PageSwitch.Visible = true;
			PageSwitchGroup.RunAnimation("PagePrevious");

			PrepareForOrientationChanged(newRightPage, RightPageHolder, PageSwitchGroup["RightPageSwitch"]);

			yield return PageSwitchGroup;
			BeforeOrientationChanged = null;
			AfterOrientationChanged = null;

			PageSwitch.Visible = false;
			rightPage.Dispose();

			rightPage = newRightPage;
			rightPage.Holder = RightPageHolder;
		}

		/// <summary>
		/// When these hooks run around an orientation change during a flip, the page not yet placed
		/// is attached to its holder to take the new layout. It is then screenshotted into the leaf
		/// again and unlinked.
		/// </summary>
		void PrepareForOrientationChanged(Page switchingPage, Widget pageHolder, Widget switchGroup)
		{
			BeforeOrientationChanged = () => switchingPage.Holder = pageHolder;
			AfterOrientationChanged = () =>
			{
				SetPageScreenShot(switchingPage, switchGroup);
				switchingPage.Unlink();
			};
		}

		void SetPageScreenShot(Page page, Widget placeholder)
		{
			Image pageScreenShot = placeholder["PageScreenShot"] as Image;
			RenderTexture screenShot = page.GetScreenShot();
			pageScreenShot.Texture = screenShot;
		}

		/// <summary>
		/// Lets both pages lay themselves out again, hides the building tip with its Hidden
		/// animation, and recomputes the drag axes for the new orientation.
		/// </summary>
		public void OrientationChanged()
		{
			if (leftPage != null)
			{
				leftPage.OrientationChanged();
			}
			if (rightPage != null)
			{
				rightPage.OrientationChanged();
			}
			Root["BuildingInfo"].RunAnimation("Hidden");
			BuildingTipVisible = false;
			SetupPagesDragingMode(leftPage, rightPage);
		}

		/// <summary>
		/// Portrait drags along Y and landscape along X; the right page uses the opposite sign.
		/// </summary>
		Vector2 GetPageDragDirection(bool forRightPage)
		{
			var dir = The.Application.IsPortraitOrientation ? new Vector2(0, 1) : new Vector2(1, 0);
			if (forRightPage)
			{
				dir = -dir;
			}
			return dir;
		}

		public void HideTips()
		{
			if (BuildingTipVisible)
			{
				Root["BuildingInfo"].RunAnimation("Hide");
				BuildingTipVisible = false;
			}
		}

		/// <summary>
		/// On regular city spreads, the arrival stamp is set without animation when arrival was
		/// already shown or the city is completed.
		/// </summary>
		protected virtual void BeforePageSwitchTo(Page leftPage, Page rightPage)
		{
			var leftcity = leftPage as CityRewards;

			if (leftcity != null)
			{
				var citydata = The.Progress.GetCityData(leftcity.City);
				if (citydata.ArrivalShown || citydata.IsCityCompleted())
				{
					leftcity.ArrivalStamp.Add(true);
				}
			}
		}

		protected virtual void AfterPageSwitchTo(Page leftPage, Page rightPage)
		{
			leftPage.ShowTutorialsIfNeccesary();
			rightPage.ShowTutorialsIfNeccesary();
		}

		/// <summary>
		/// Sweeps from page min(last, 5) down to page 1, running the claim animation on each
		/// spread. The first page is opened directly with the book's Open animation, and the rest
		/// are flipped. Flip speed is Lerp((1 + cos f) / 2, min, max), so it is lowest at f = ±pi
		/// and highest at 0. Example: current city page 2, start page 5: pages 5, 4 and 3 get
		/// speeds 1, 7.75 and 7.75, then pages 2 and 1 (max 4) get 1 and 4.
		/// </summary>
		public IEnumerator<object> ClaimRewardAnimation(ClaimRewardCutScene cutScene)
		{
			var currentCityPage = GetPageByCity(The.Progress.GetCurrentCity());
			var lastPage = Math.Min(GetLastPage(), 5);
			float minSpeed = 1f;
			float maxSpeed = 10f;
			var speedFraction = -Mathf.Pi;

			var music = The.SoundManager.Music;
			The.SoundManager.StopMusic(0.5f);

			var shouldPlayJingleEnding = false;
			var isJinglePlaying = false;
			Sound jingle = null;

			for (int i = lastPage; i >= 1; i--)
			{
				if (i > currentCityPage)
				{
					speedFraction = Mathf.Lerp((float)(i - currentCityPage) / (lastPage - currentCityPage), -Mathf.Pi, Mathf.Pi);
				}
				else if (i <= currentCityPage)
				{
					minSpeed = 1f;
					maxSpeed = 4f;
					speedFraction = Mathf.Lerp((float)(currentCityPage - i) / (currentCityPage), -Mathf.Pi, Mathf.Pi);
				}

				// The jingle starts once, on the first page below the current city's page.
				if (i < currentCityPage && !isJinglePlaying)
				{
					if (i <= 6)
					{
						jingle = The.SoundManager.PlayJingle("PassportJingleShort");
					}
					else
					{
						shouldPlayJingleEnding = true;

						jingle = The.SoundManager.PlayJingle("PassportJingle");
					}
					isJinglePlaying = true;
				}

				var switchingSpeed = Mathf.Lerp((1 + Mathf.Cos(speedFraction)) / 2, minSpeed, maxSpeed);

				if (i < lastPage)
					yield return SetPageTask(i, switchingSpeed);
				else
				{
					yield return OpenAtPageDirectly(i);
				}

				// StartFanfareAction is called when a spread has rewards and StopFanfareAction
				// always at the end. Both are invoked directly, so both must be assigned.
				if (leftPage.UnclaimedRewardCount + rightPage.UnclaimedRewardCount > 0)
				{
					StartFanfareAction();
				}

				LeftPage.RunClaimRewardAnimation(switchingSpeed, cutScene);
				RightPage.RunClaimRewardAnimation(switchingSpeed, cutScene);

				// Page 1 and the current city's page wait until the right page finishes claiming,
				// plus half a second; other pages pause for 0.1 s.
				if (i != 1 && i != currentCityPage)
				{
					yield return 0.1f;
				}
				else
				{
					while (RightPage.IsClaiming)
					{
						yield return null;
					}
					yield return 0.5f;
				}
				
			}

			if (shouldPlayJingleEnding)
			{
				The.SoundManager.StopMusic(0.2f);
				yield return 0.2f;
				jingle = The.SoundManager.PlayJingle("PassportJingleEnding");
			}

			// The jingle plays for at most about one more second, then fades out over one second.
			float elapsed = 0;
			if (jingle != null)
			{
				while (!jingle.IsStopped)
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

			// The music that was playing before the sweep resumes.
			The.SoundManager.PlayMusic(music);
			StopFanfareAction.Invoke();
		}

		/// <summary>
		/// Builds the pair for value like SetPageImmediate. During the book's Open animation the
		/// left page appears only as a screenshot in LeftPageScreenShot, and it is attached to its
		/// holder after the animation.
		/// </summary>
		IEnumerator<object> OpenAtPageDirectly(int value)
		{
			Page = value;

			leftPage.Dispose();
			rightPage.Dispose();
			PageSwitchGroup["PageSwitch"].Visible = false;
			if (value == 0)
			{
				leftPage = new FirstLeftPage(this);
				rightPage = new FirstPage(this);
			}
			else if (value >= EventsBasePage)
			{
				leftPage = new EventsLeftPage(this);
				rightPage = new EventsRightPage(this, eventsPagesCities[(value - EventsBasePage)], value == GetLastPage());
			}
			else
			{
				var city = cities[Page - 1];
				if (city.IsEventCity())
				{
					leftPage = new EventCityLeftPage(city, this);
					rightPage = new EventCityRightPage(city, this, CityTools.GetConfig(city).KeyBuildings.Count);
				}
				else
				{
					leftPage = new CityRewards(city, this);
					rightPage = StampsPage.Create(city, this, CityTools.GetConfig(city).KeyBuildings.Count);
					HaveSomethingToClaim = CityTools.GetUnclaimedRewardsCount(city) > 4;
				}
			}

			SetPageScreenShot(leftPage, Root["LeftPageScreenShot"]);
			rightPage.Holder = RightPageHolder;

			BeforePageSwitchTo(leftPage, rightPage);
			AfterPageSwitchTo(leftPage, rightPage);

			SetupPagesDragingMode(leftPage, rightPage);

			Root.RunAnimation("Open");
			yield return Root;
			leftPage.Holder = LeftPageHolder;
		}

		public bool IsCityPageExists(City city)
		{
			return cities.Contains(city);
		}
	}
}
