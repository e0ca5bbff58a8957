/*
 * Runs an inbox dialog with three tabs: system requests, Facebook gifts and requests, and a news
 * tab that holds a single What's New text. The constructor wires the buttons, fills the list rows
 * from Request.GetRequests through RefreshItems and picks the starting tab. Each row's button
 * queues HandleRequestTask, which accepts the request through AcceptRequest, applies its rewards,
 * plays either a fly-to-panel animation or a map resource animation, and then removes the request
 * and rebuilds the lists. The acceptingAnimation counter stays above zero while those animations
 * run, which blocks new claims and the cancel button. The currentRequests list holds the ids now
 * being processed, so one request is never handled twice at the same time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Match.BFGServices;
using Match.BradeRen;
using Match.LORVOZAServices;
using Match.Leanplum;
using Match.Social;
using Lime;
using Match.Avatars;
using Match.ScreensAndDialogs.Map;
using Match.RewardDialogs.New;
using Match.OfferWall;
using TravelMatch.Types.Components;
using Widget = Lime.Widget;
using Request = Match.BFGServices.Request;
using Match.ScreensAndDialogs.SceneElements;

namespace Match
{
	public class Inbox : Dialog
	{
		/// <summary>
		/// Tracks which tab is active. None is the state before the first SetPage, so no group is
		/// hidden on that call. LoginToFacebook is the Facebook tab shown while the user is not
		/// connected.
		/// </summary>
		enum Page
		{
			None,
			System,
			Facebook,
			LoginToFacebook,
			News
		}

		/// <summary>
		/// Set back to false every time the news tab is shown.
		/// </summary>
		public static bool SimulateNews;

		/// <summary>
		/// Runs from Close, just before the base dialog closes.
		/// </summary>
		Action closed;
		/// <summary>
		/// Receives the building type of an accepted resource gift, either once the map animation
		/// reaches its marker or at once when no animation runs.
		/// </summary>
		readonly Action<ResourceBuildingType> onResourceGiftAccepted;
		readonly Action<City> onCityUnlockAccepted;
		readonly Action<City, Resources> onResourcesRewardAccepted;
		readonly Action updateResourcesInResourceBarCallback;
		/// <summary>
		/// Bound to the voucher and coin texts of the dialog and updated only through
		/// RefreshResources.
		/// </summary>
		readonly ScoreUpdater voucherCounter;
		readonly ScoreUpdater goldCounter;
		/// <summary>
		/// Holds the ids of requests whose HandleRequestTask is still running. An id is added
		/// before acceptance starts and removed on every finishing or early-exit path that reaches
		/// RemoveFromCurrentlyProcedingRequests.
		/// </summary>
		List<string> currentRequests = new List<string>();
		List<Request> cheatRequests = new List<Request>();

		/// <summary>
		/// One list view per tab. The news list is filled once in the constructor and is never
		/// cleared by RefreshItems.
		/// </summary>
		ListView listViewFacebook;
		ListView listViewSystemRequests;
		ListView listViewNews;

		Page currentPage = Page.None;

		Map map;
		/// <summary>
		/// Count of accepting animations in flight. FlyGift and the map overload of
		/// RunResourceAcceptingAnimation raise it and lower it when they finish. While it is above
		/// zero, HandleRequestTask exits at once and the cancel button is ignored.
		/// </summary>
		int acceptingAnimation;

		/// Invoked only when one or more life was gathered in Conversion/Inbox
		public static Action OnLifeAdded;
		
		/// <summary>
		/// Every argument is optional. A null map makes resource rewards skip the map flight and
		/// run their callbacks directly. The Synced subscription made here is removed only in
		/// Close.
		/// </summary>
		public Inbox(Map map = null, Action<ResourceBuildingType> onResourceGiftAccepted = null, Action closed = null, Action<City> onCityUnlockAccepted = null, Action<City, Resources> onResourcesRewardAccepted = null, Action updateResourcesInResourceBarCallback = null) : base("Shell/FBMessagesNEW", "Show")
		{
			this.map = map;
			this.closed = closed;
			this.updateResourcesInResourceBarCallback = updateResourcesInResourceBarCallback;

			this.onResourceGiftAccepted = onResourceGiftAccepted;
			this.onCityUnlockAccepted = onCityUnlockAccepted;
			this.onResourcesRewardAccepted = onResourcesRewardAccepted;
			The.SocialManager.Synced += FacebookSyncedWhileDialogIsOpened;

			// Both counters start at 0, and RefreshResources(true) then jumps them straight to the
			// current gold and vouchers without a counting animation.
			goldCounter = new ScoreUpdater(Root["NotEnoughCoins/TxtMoney"], 0);
			voucherCounter = new ScoreUpdater(Root["Vouchers/TravelVouchersAmount"], 0);
			RefreshResources(true);
			
			((IText)Root["Message"]).OverflowMode = TextOverflowMode.Minify;
			((IText)Root["GiftsReminder"]).OverflowMode = TextOverflowMode.Minify;
			((IText)Root["TitleGifts"]).OverflowMode = TextOverflowMode.Minify;
			
			// Minify shrinks text to fit instead of overflowing. It is applied to every Caption
			// text and to the login-page gift texts.
			foreach (SimpleText text in Root.DescendantsOf<SimpleText>("Caption"))
			{
				text.OverflowMode = TextOverflowMode.Minify;
			}

			foreach (SimpleText text in Root["PleaseLogin/GiftsGroup"].DescendantsOf<SimpleText>("Text"))
			{
				text.OverflowMode = TextOverflowMode.Minify;
			}
			
			Root["BtnCancel"].Clicked = BtnCancelClick;
			Root["BtnGiftsPage"].Clicked = () => SetPage(Page.Facebook, false);
			Root["BtnRequestsPage"].Clicked = () => SetPage(Page.System, false);
			Root["BtnNewsPage"].Clicked = () => SetPage(Page.News, false);
			// The news tab button is wired but hidden, so the news tab can only be reached through
			// code.
			Root["BtnNewsPage"].Visible = false;
			Root["BtnFB"].Clicked = ConnectClick;

			// Both counters start from WhatsNewCounter. RefreshItems, called below, replaces the
			// requests counter with the real number of system rows.
			Root["BtnNewsPage/CounterGroup"].Components.Get<CounterComponent>().SetCount(The.Config.WhatsNewCounter);
			Root["BtnRequestsPage/CounterGroup"].Components.Get<CounterComponent>().SetCount(The.Config.WhatsNewCounter);

			listViewFacebook = new ListView((Frame)Root["SlotsGifts"], Root["SlotsGifts"]["SliderGroup"], ScrollDirection.Vertical, false);
			listViewSystemRequests = new ListView((Frame)Root["SlotsRequests"], Root["SlotsRequests"]["SliderGroup"], ScrollDirection.Vertical, false);
			listViewNews = new ListView((Frame)Root["SlotsNews"], Root["SlotsNews"]["SliderGroup"], ScrollDirection.Vertical, false);

			// The What's New group is moved from its scene position into the news list as its only
			// row. OnOrientationChanged reads it back as item 0.
			var whatsNewTextGroup = Root["WhatsNewTextGroup"];
			whatsNewTextGroup.Unlink();
			listViewNews.Add(whatsNewTextGroup);

			// Runs now that listViewNews exists, so the What's New row gets its measured height.
			// The method returns early while the list is null.
			OnOrientationChanged();
			RefreshItems();
			// The dialog opens on the System tab when it has rows or when the user is not
			// connected, and on the Facebook tab otherwise. immediately=true uses the "Shown" and
			// "Hidden" end states instead of animated transitions.
			SetPage(listViewSystemRequests.Count > 0 || !The.SocialManager.IsConnected ? Page.System : Page.Facebook, true);

			// Turning message timer into "Gifts expire in..." for facebook gifts
			var giftsTime = new TimeSpan(0, 0, The.Config.GiftExpirationTime);
			// GiftExpirationTime is in seconds. For example, 7200 gives TotalDays below 1 and is
			// formatted as hours and minutes, while 172800 gives TotalDays 2 and is formatted as
			// FormatDays(2).
			string formattedTime = giftsTime.TotalDays < 1 ? Toolbox.FormatHoursAndMinutes(The.Config.GiftExpirationTime) : Toolbox.FormatDays((int)giftsTime.TotalDays);
			Root["GiftsReminder"].Text = "[21228] Inbox : Gifts expire in {0}".Localize(formattedTime);

			RefreshNewsMark();
			
			The.OfferWallManager.RequestBalance();
		}

		/// <summary>
		/// Starts the sync icon animation only when the connection request has already set
		/// IsSyncing by the time it returns.
		/// </summary>
		void ConnectClick()
		{
			The.SocialManager.RequestFacebookConnection(SocialManager.LoginPlacement.Inbox);
			if (The.SocialManager.IsSyncing)
			{
				foreach (Frame frame in Root.DescendantsOf<Frame>("IcoSyncGroup"))
				{
					frame.RunAnimation("Start");
				}
			}
		}

		/// <summary>
		/// Handler for SocialManager.Synced, attached in the constructor. It stops the sync icons
		/// and, if the login placeholder is showing, switches to the real Facebook tab, which is
		/// now reachable.
		/// </summary>
		void FacebookSyncedWhileDialogIsOpened()
		{
			foreach (Frame frame in Root.DescendantsOf<Frame>("IcoSyncGroup"))
			{
				frame.RunAnimation("Stop");
			}
			if (currentPage == Page.LoginToFacebook)
			{
				SetPage(Page.Facebook, false);
			}
		}
		
		/// <summary>
		/// Resizes the What's New row to the measured height of its text, so the news list scrolls
		/// over exactly the text. It returns early when called before the list exists.
		/// </summary>
		protected override void OnOrientationChanged()
		{
			base.OnOrientationChanged();
			if (listViewNews == null)
			{
				return;
			}

			// Set the size of .Root["WhatsNewTextGroup"]
			Widget item = listViewNews[0];
			Widget text = item["WhatsNewText"];
			text.Height = ((IText)text).MeasureText().Height;
			item.Height = text.Height;
			
		}

		/// <summary>
		/// Returning true marks the back press as handled after closing.
		/// </summary>
		protected override bool HandleAndroidBackButton()
		{
			Close();
			return true;
		}
		
		/// <summary>
		/// Unsubscribes from Synced before running the closed callback and the base close, so no
		/// sync event reaches this dialog afterwards.
		/// </summary>
		public override void Close()
		{
			The.SocialManager.Synced -= FacebookSyncedWhileDialogIsOpened;
			closed?.Invoke();
			base.Close();
		}

		/// <summary>
		/// Returns the widget group for a tab. None and LoginToFacebook have no group and give
		/// null, so SetPage skips their hide and show animations.
		/// </summary>
		Widget GetPageGroup(Page page)
		{
			switch (page)
			{
				case Page.Facebook:
					return Root["SlotsGiftsGroup"];
				case Page.System:
					return Root["SlotsRequestsGroup"];
				case Page.News:
					return Root["SlotsNewsGroup"];
				default:
					return null;
			}
		}

		/// <summary>
		/// Hides the previous tab's group and shows the new one, then sets the Win animation for
		/// the new tab. The tab buttons are disabled for the active tab, and currentPage is updated
		/// last, so GetPageGroup(currentPage) above still names the old tab.
		/// </summary>
		void SetPage(Page page, bool immediately)
		{
			string shownAnimation = immediately ? "Shown" : "Show";
			string hiddenAnimation = immediately ? "Hidden" : "Hide";

			Widget previousPageGroup = GetPageGroup(currentPage);
			if (previousPageGroup != null)
			{
				previousPageGroup.RunAnimation(hiddenAnimation);
			}
			Widget pageGroup = GetPageGroup(page);
			if (pageGroup != null)
			{
				pageGroup.RunAnimation(shownAnimation);
			}

			if (page == Page.Facebook)
			{
				if (The.SocialManager.IsConnected)
				{
					Root["Win"].RunAnimation("Messages");
					RefreshGiftsTip();
				}
				else
				{
					// Without a connection, the Facebook group that was just shown is hidden again
					// at once and the login prompt is shown instead. currentPage then records
					// LoginToFacebook, which FacebookSyncedWhileDialogIsOpened checks for.
					// pageGroup is non-null here because page was Facebook.
					page = Page.LoginToFacebook;
					pageGroup.RunAnimation("Hidden");
					Root["Win"].RunAnimation("PleaseLoginToFacebook");
				}
			}
			else if (page == Page.System)
			{
				Root["Win"].RunAnimation(listViewSystemRequests.Count > 0 ? "Messages" : "NoMessages");
			}
			else if (page == Page.News)
			{
				// For now, there is only "What's New" message in SystemRequests
				// Therefore, we need to display it even if there are no System Request messages in inbox
				Root["Win"].RunAnimation("Messages");

				// Stores the current app version as the seen version and saves at once, so the
				// news counts as read even if the app stops later.
				The.Progress.WhatsNewSeenVersion = The.Application.GetVersion();
				The.ApplicationData.Save();

				SimulateNews = false;
				RefreshNewsMark();
			}

			// The gifts button stays disabled in both Facebook states, so it cannot re-enter the
			// tab while the login prompt is showing.
			Root.SafeEnabled("BtnGiftsPage", page != Page.Facebook && page != Page.LoginToFacebook);
			Root.SafeEnabled("BtnRequestsPage", page != Page.System);
			Root.SafeEnabled("BtnNewsPage", page != Page.News);
			currentPage = page;
		}

		void RefreshNewsMark()
		{
			// Hides the NewFX marker every time, whatever the news state is.
			Root["BtnNewsPage/NewFX"].Visible = false;
		}

		void RefreshGiftsTip()
		{
			// The tip is shown only when the Facebook list is empty.
			bool visible = listViewFacebook.Count == 0;
			Root["GiftTip"].Visible = visible;
			Root["GiftTip"].RunAnimation(visible ? "Shown" : "Hidden");
		}

		/// <summary>
		/// Rebuilds both request lists from the stored requests, keeping the Facebook list's scroll
		/// position. Expired requests are cleared first. Requests are split by GetPageForRequest,
		/// and every row is built through CreateSlot.
		/// </summary>
		void RefreshItems()
		{
			var position = listViewFacebook.ScrollPosition;
			listViewFacebook.Clear();
			listViewSystemRequests.Clear();
			var requests = Request.GetRequests(true);
			Request.ClearExpiredRequests(requests);

			listViewFacebook.AddRange(from request in requests
									  where GetPageForRequest(request) == Page.Facebook
									  select CreateSlot(request));

			listViewSystemRequests.AddRange(from request in requests
											where GetPageForRequest(request) == Page.System
											select CreateSlot(request));

			RefreshCounters();
			// The saved position is restored after the lists are refilled, since Clear drops the
			// old rows.
			listViewFacebook.ScrollTo(position, true);
			// With no requests at all, the empty-state animation is played unless the Facebook tab
			// is showing. On that tab the gift tip handles the empty case.
			if (requests.Count == 0 && currentPage != Page.Facebook)
			{
				Root["Win"].RunAnimation("NoMessages");
			}
		}

		/// <summary>
		/// Writes the gifts counter as "count / limit". The limit is InboxLimit when messaging is
		/// enabled and InboxGiftLimit otherwise. For example, 3 rows with a limit of 50 show "3 /
		/// 50". The requests counter shows the system row count.
		/// </summary>
		void RefreshCounters()
		{
			string caption;
			if (The.BrainCloud.MessagingEnabled)
			{
				caption = listViewFacebook.Count.Localize("N0") + " / " + The.Config.InboxLimit.Localize("N0");
			}
			else
			{
				caption = listViewFacebook.Count.Localize("N0") + " / " + The.Config.InboxGiftLimit.Localize("N0");
			}
			Root["BtnGiftsPage/CounterGroup"].Components.Get<CounterComponent>().SetCustomText(caption, TextOverflowMode.Minify);
			Root["BtnRequestsPage/CounterGroup"].Components.Get<CounterComponent>().SetCount(listViewSystemRequests.Count);
			RefreshGiftsTip();
		}

		/// <summary>
		/// Coroutine started by a row's button. Once past the guards it accepts the request through
		/// AcceptRequest and applies rewards by request type: Facebook gifts, Facebook requests
		/// (which send a gift back) and service messages. It then releases the request id. Several
		/// yields wait on dialogs or animations, so the whole task can span many frames.
		/// </summary>
		IEnumerator<object> HandleRequestTask(Request request, Widget slot)
		{
			if (acceptingAnimation > 0)
			{
				yield break;
			}

			// Helper requests are handled locally, so only other requests need the network.
			if (!Toolbox.IsNetworkAvailable() && !request.IsRequestFromHelper)
			{
				new NoInternetConnectionDialog();
				yield break;
			}

			// A second tap on a row whose task is still running only logs and does nothing.
			if (!currentRequests.Contains(request.Id))
			{
				Logger.Write("BFGSERVICES: Handling request {0}", request.Id);
				currentRequests.Add(request.Id);
				// A reward made only of lives is refused when lives are already full, because
				// accepting it would waste them. Facebook requests are exempt because they send a
				// life rather than receive one. The id is released before exiting so the row can
				// be tried again later.
				if (request.Reward != null  
					&& request.Reward.Count > 0 
					&& request.Reward.All(c => c.Type == ChestBonusType.Lives) 
					&& request.Type != RequestType.FacebookRequest
					&& The.Progress.Lives >= The.Progress.GetMaxLives())
				{
					new AlertDialog("[34]You already have {0} lives".Localize(The.Progress.GetMaxLives()));
					RemoveFromCurrentlyProcedingRequests(request);
					yield break;
				}
				var acceptRequestResult = new TaskResult<bool>();
				yield return AcceptRequest(request, acceptRequestResult);
				if (acceptRequestResult.Value)
				{
					// rewards is null when the request has no Reward. The Facebook gift and
					// request branches below index rewards[0], so those request types depend on
					// having at least one reward.
					var rewards = request.Reward?.GenerateBonuses();
					if (request.Type == RequestType.FacebookGift)
					{
						var reward = rewards[0];
						// Every non-life gift is applied and saved here, before its animation.
						// Lives are left to AcceptLifeTask, which checks the cap again and applies
						// them only if there is room.
						if (reward.Type != ChestBonusType.Lives)
						{
							rewards.Apply(null);
							The.ApplicationData.Save();
						}
						if (reward.IsResource)
						{
							yield return StartAcceptResourceAnimationTask(slot, request, reward);
						}
						else if (reward.Type == ChestBonusType.Vouchers)
						{
							yield return AcceptBonusTask(slot, request, reward);
						}
						else if (reward.Type == ChestBonusType.Coins)
						{
							if (request.IsRequestFromHelper)
							{
								The.Progress.IsFacebookRewardMoneyAchieved = true;
							}
							yield return StartAcceptResourceAnimationTask(slot, request, reward);
						}
						else if (reward.Type == ChestBonusType.Lives)
						{
							if (request.IsRequestFromHelper)
							{
								The.Progress.IsFacebookRewardLifeAchieved = true;
							}
							yield return AcceptLifeTask(slot, request, reward);
							The.ApplicationData.Save();
						}
						else if (reward.IsBooster || reward.IsPowerUp)
						{
							// Counts extra-move gifts claimed since the last stuck state. For
							// example, with MaxPlus5GiftsPerStuck at 3, the third claim calls
							// Unstuck.
							if (reward.Type == ChestBonusType.ExtraMoves)
							{
								The.Progress.StuckProgress.ClaimedPlus5MovesSinceLastStuck++;
								if (The.Progress.StuckProgress.ClaimedPlus5MovesSinceLastStuck >= The.Config.MaxPlus5GiftsPerStuck)
								{
									The.Progress.StuckProgress.Unstuck();
								}
							}
							yield return AcceptBonusTask(slot, request, reward);
						}
						DataTracking.FireEventCollectChestBonus(reward, "fb_gift", The.Progress.GetCurrentCity());
					}

					// For a Facebook request the player answers by sending the matching gift to
					// the sender. Lives are limited by the daily sharing cap, and reward types
					// other than the five listed send nothing. Progress is saved whatever branch
					// ran.
					if (request.Type == RequestType.FacebookRequest)
					{
						switch (rewards[0].Type)
						{
						case ChestBonusType.Lives:
							if (!The.ApplicationData.CanShareLifeToday())
							{
								new AlertDialog("[33]You can share no more than {0} lives per day".Localize(The.Config.LivesSharedWithFriendsPerDay));
							}
							else
							{
								yield return SendBackTask(request, SocialRequestType.SendLife);
							}
							break;
						case ChestBonusType.Coins:
							yield return SendBackTask(request, SocialRequestType.Send1Coin);
							break;
						case ChestBonusType.Tech:
							yield return SendBackTask(request, SocialRequestType.Send500Tech);
							break;
						case ChestBonusType.Art:
							yield return SendBackTask(request, SocialRequestType.Send500Art);
							break;
						case ChestBonusType.Science:
							yield return SendBackTask(request, SocialRequestType.Send500Science);
							break;
						}
						The.ApplicationData.Save();
					}

					// Service messages can carry several reward kinds at once. Each kind present
					// is applied, and isProgressChanged collects them so there is a single save
					// below.
					if (request.Type.IsServiceMessage())
					{
						bool isProgressChanged = false;

						if (rewards != null && rewards.Count > 0)
						{
							rewards.Apply(null);
							isProgressChanged = true;
						}

						if (request.ProgressReward != null)
						{
							The.Progress.CustomerSupportUpdateProgressTo(request.ProgressReward.City, request.ProgressReward.Level);
							isProgressChanged = true;
						}

						if (request.ProgressCityReward != null)
						{
							The.Progress.CustomerSupportUpdateProgressTo(request.ProgressCityReward.City, 1, request.ProgressCityReward.UnlockAllKBs, request.ProgressCityReward.Rating);
							isProgressChanged = true;
						}

						bool shouldShowUnlockCityAnimation = false;
						if (request.UnlockCityReward != null)
						{
							CityData cd = The.Progress.GetCityData(request.UnlockCityReward.City);
							if (request.UnlockCityReward.Unlimited)
							{
								// An unlimited unlock never expires, so no remaining time is added
								// and no unlock animation is requested.
								cd.UnlockedUntil = DateTime.MaxValue;
							}
							else
							{
								var remainingTime = CityTools.GetUnlockRemainingTime(request.UnlockCityReward.City);
								// The new duration is added on top of any unlock time left. For
								// example, a 24-hour reward with 5 hours remaining unlocks until
								// now plus 29 hours, and only then, with time remaining, is the
								// extension animation shown.
								cd.UnlockedUntil = TimeServer.GetTime().AddHours(request.UnlockCityReward.DurationInHours) + remainingTime;
								cd.UnlockTimeoutHandled = false;
								if (remainingTime > TimeSpan.Zero)
								{
									shouldShowUnlockCityAnimation = true;
								}
							}

							The.Progress.OnTravel(request.UnlockCityReward.City);
							isProgressChanged = true;

						}

						if (request.ResourcesReward != null)
						{
							foreach (var (city, resources) in request.ResourcesReward)
							{
								The.Progress.GetCityData(city).Resources += resources;
								isProgressChanged = true;
							}
						}

						// The purchase is granted only if it is not owned yet, and lives are
						// refilled along with it.
						if (request.Type == RequestType.CustomerSupportAwardLifeLifter && !The.Progress.IsLifeLifterPurchased())
						{
							The.Progress.SetPurchased("AbilityLife");
							The.Progress.RestoreLives();
							isProgressChanged = true;
						}

						if (request.Type == RequestType.CustomerSupportVipAccount)
						{
							The.EventManager.VIPAccount.OnPurchased();
							isProgressChanged = true;
						}

						// The avatar reward dialog is shown only when the element id is found in
						// the avatar library built from config. The reward is applied right after
						// the dialog is created.
						if (request.Type == RequestType.AvatarElement && new AvatarLibrary(The.Config.AvatarsConfig).TryGetModelByAvatarElementId(request.AvatarElementId, out AvatarElementModel elementModel))
						{
							var avatarRewards = new List<ChestBonus>
							{
								new ChestBonus
								{
									Type = ChestBonusType.AvatarElement,
									AvatarElementId = request.AvatarElementId
								}
							};

							new RequestRewardDialog("Shell/UiScenes/RandomRewardGiftBoxes/GiftBoxRed", request, avatarRewards) {AutoOpen = true};
							avatarRewards.Apply();
						}

						// Resets the life timer so the next life is one second away, and clears
						// the popup, wheel, sell offer and gem offer timers. The same server time
						// is used for the life check and for LastTimeSeen.
						if (request.Type == RequestType.CustomerSupportResetTimers)
						{
							DateTime resetTime = TimeServer.GetTime(true);
							The.Progress.LastLifeCheckTime = resetTime;
							The.Progress.SecondsUntilNextLife = 1;
							The.Progress.EventPopupLastTimeShown = DateTime.MinValue;
							The.Progress.LastWheelOfFortuneUseTime = default;
							The.Progress.SellOffers = default;
							The.Progress.GemOffer = default;
							The.Progress.LastTimeSeen = resetTime;
							
							isProgressChanged = true;
						}

						if (isProgressChanged)
						{
							The.ApplicationData.Save();
						}

						// The unlock callback runs after the save. When the unlock extended
						// existing time, the task waits until the extension dialog disappears.
						if (request.UnlockCityReward != null)
						{
							onCityUnlockAccepted?.Invoke(request.UnlockCityReward.City);

							if (shouldShowUnlockCityAnimation)
							{
								var timed = new TravelTimeExtended(request.UnlockCityReward.City, new TimeSpan(request.UnlockCityReward.DurationInHours, 0, 0));
								yield return timed.WaitForDisappear();
							}
						}

						// The per-city resource callbacks are deferred to the map animation's
						// ChangeLayers marker, or run at once when no open map is available.
						if (request.ResourcesReward != null)
						{
							RunResourceAcceptingAnimation(() => {
								foreach (var (city, resources) in request.ResourcesReward)
								{
									onResourcesRewardAccepted?.Invoke(city, resources);
								}
							});
						}

						bool hasItemsRefreshed = false;

						// Offer-wall rewards get their own gift box dialog. The lists and counters
						// are refreshed once it is shown and before it closes, and
						// hasItemsRefreshed stops a second refresh below.
						if (request is TapJoyRequest)
						{
							var dialog = new RequestRewardDialog("Shell/UiScenes/RandomRewardGiftBoxes/GiftBoxRedOfferwall", request, rewards) {AutoOpen = true};
							yield return Task.WaitWhile(() => !dialog.IsShown);
							updateResourcesInResourceBarCallback?.Invoke();
							RefreshItems();
							RefreshResources(true);
							yield return dialog.WaitForDisappear();
							hasItemsRefreshed = true;
						}
						else if (rewards != null && rewards.Count > 0)
						{
							// A calendar streak reward is first shown as a plain confirmation of
							// the message. It is then dropped from the list, so only the other
							// rewards reach the reward dialog.
							if (rewards.Any(r => r.Type == ChestBonusType.RewardCalendarStreak))
							{
								var messageBox = new Confirmation(request.Message, null);
								yield return Task.WaitWhile(() => !messageBox.IsShown);
								yield return messageBox.WaitForDisappear();

								rewards = rewards.Where(r => r.Type != ChestBonusType.RewardCalendarStreak).ToList();
							}

							if (rewards.Any())
							{
								// Rewards without avatar items use the promo dialog with the
								// request's title and message. Any avatar element or frame
								// switches to the gift box dialog.
								bool isPromoReward = !rewards.Any(r => r.Type == ChestBonusType.AvatarElement || r.Type == ChestBonusType.AvatarFrame);
								UniversalRewardDialog dialog = null;
								if (isPromoReward)
								{
									dialog = new DeeplinkPromoReward(rewards, false, true, false) {Title = request.Title.Localize(), Description = request.Message.Localize()};
								}
								else
								{
									dialog = new RequestRewardDialog("Shell/UiScenes/RandomRewardGiftBoxes/GiftBoxRed", request, rewards);
								}
								DataTracking.FireEventCollectChestBonus(rewards, "gamebox", The.Progress.GetCurrentCity());
								yield return Task.WaitWhile(() => !dialog.IsShown);
								updateResourcesInResourceBarCallback?.Invoke();
								yield return dialog.WaitForDisappear();
							}
						}

						// A progress jump invalidates the open screens. Every visible dialog, this
						// one included, is closed from a snapshot of the list, and a new global
						// map is created and awaited.
						if (request.ProgressReward != null || request.ProgressCityReward != null)
						{	// Closing all the dialogs
							foreach (Dialog dialog in Dialog.VisibleDialogs.ToArray())
							{
								dialog.Close();
							}

							// Reopening the map
							var map = GlobalMap.Create();
							yield return map.WaitTillLoaded();
						}
						else if (!hasItemsRefreshed)
						{
							RefreshItems();
						}
					}
				}
				else
				{
					// Shown when acceptance reports failure. The request stays in the inbox and
					// only its id is released below.
					new AlertDialog("[15046]An error has occurred.Please try again later!");
				}
				// Reached after both success and failure, so the row can be tapped again.
				RemoveFromCurrentlyProcedingRequests(request);
			}
			else
			{
				Logger.Write("BFGSERVICES: Request {0} already being handled", request.Id);
			}
		}

		void RemoveFromCurrentlyProcedingRequests(Request request)
		{
			// Removes every entry with this id, so any duplicates go as well.
			currentRequests.RemoveAll(r => r == request.Id);
		}

		/// <summary>
		/// Accepts the request through the service it came from and writes the outcome to
		/// taskResult. The GameBox, Leanplum and BrainCloud messages are checked in that order,
		/// then helper requests, then the request's own RequestAccepted. On success it fires the
		/// requests-changed event.
		/// </summary>
		IEnumerator<object> AcceptRequest(Request request, TaskResult<bool> taskResult)
		{
			if (request.AsGameBoxMessage != null)
			{
				bool processed = false;
				var waitBox = new ConnectingDialog();
				// A connecting dialog stays up while the asynchronous GameBox action runs. Only a
				// RanToCompletion status counts as success, so a faulted or cancelled task gives
				// false.
				var t = GameBoxManager.Instance.ProcessMessageActionAsync(request.Id);
				yield return Toolbox.YieldUntilIsCompleted(t);
				taskResult.Value = t.Status == System.Threading.Tasks.TaskStatus.RanToCompletion;
				processed = true;

				while (!processed)
				{
					yield return null;
				}
				waitBox.Close();
			}
			else if (request.AsLeanplumMessage != null)
			{
				// A Leanplum message always succeeds. It is marked read, and it is deleted only
				// when the request is removed after claiming.
				request.AsLeanplumMessage.Read();
				if (request.ShouldRemoveAfterClaim)
				{
					request.AsLeanplumMessage.Remove();
				}
				taskResult.Value = true;
			}
			else if (request.AsBrainCloudUserRequest != null)
			{
				// For BrainCloud and the default case, the called coroutine sets taskResult
				// itself.
				yield return Messaging.AcceptRequest(request.Id, taskResult);
			}
			else if (request.IsRequestFromHelper)
			{
				taskResult.Value = true;
			}
			else
			{
				yield return request.RequestAccepted(taskResult);
			}

			if (taskResult.Value)
			{
				Request.FireRequestsChangedEvent();
			}
		}

		/// <summary>
		/// Clones the slot prototype and configures it per request type: the button layout, the
		/// gift icon, the message text and the expiry timer. It then lays the row out to fit its
		/// measured texts. The send or get button queues HandleRequestTask on the dialog root, not
		/// on the slot.
		/// </summary>
		Widget CreateSlot(Request request)
		{
			var slot = Root["SlotPrototype"].DeepCloneFast<Widget>();
			Action onSend = () => Root.Tasks.Add(HandleRequestTask(request, slot));
			string requestAnimation = GetRequestClassAnimationName(request.Type);

			string message = request.Message;
			string title = request.Title;
			string captionText = request.CTAText;
			bool hasButtonsGroup = true;
			bool hasGifts = request.Reward != null && request.Reward.Count > 0;

			//Hide the Green button by default. An animation marker will show it.
			slot["BtnGet"].Visible = false;

			if (request.Type.IsServiceMessage())
			{
				slot["GiftGroup"].RunAnimation(hasGifts ? "Gift" : "None");

				if (request.Type == RequestType.Message)
				{
					slot["ButtonsGroup"].RunAnimation(request.ShouldRemoveAfterClaim ? "PositiveNeutral" : "Letter");
					slot["ButtonsGroup"].UpdateOneFrame();
					slot["BtnGreen"].Visible = false;
					slot["BtnNeutral"].DraggableClicked(onSend);
					slot["BtnNeutral/TextGroup/Text"].Text = captionText;
					// A letter message (not removed after claim) drops its buttons group from the
					// height calculation below.
					hasButtonsGroup = request.ShouldRemoveAfterClaim;

					if (request.ShouldRemoveAfterClaim)
					{
						slot.Find<SimpleText>("Timer").HAlignment = HAlignment.Left;
					}
				}
				else if (request.Type == RequestType.Gift || request.Type.IsCustomerSupportMessage())
				{
					slot["ButtonsGroup"].RunAnimation("Get");
					slot["BtnGreen"].DraggableClicked(onSend);
					slot["BtnGreen/TextGroup/Text"].Text = captionText;
				}
				else if (request.Type == RequestType.Deeplink)
				{
					slot["ButtonsGroup"].RunAnimation("Get");
					slot["BtnGreen"].DraggableClicked(onSend);
					slot["BtnGreen/TextGroup/Text"].Text = captionText;
				}
				else if (request.Type == RequestType.ExternalUrl)
				{
					slot["ButtonsGroup"].RunAnimation("PositiveNeutral");
					slot["ButtonsGroup"].UpdateOneFrame();
					slot["BtnGreen"].Visible = false;
					slot["BtnNeutral"].DraggableClicked(onSend);
					slot["BtnNeutral/TextGroup/Text"].Text = captionText;
					slot.Find<SimpleText>("Timer").HAlignment = HAlignment.Left;
				}
				else if (request.Type is RequestType.TapJoyReward)
				{
					slot["ButtonsGroup"].RunAnimation("Get");
					slot["BtnGreen"].DraggableClicked(onSend);
					slot["GiftGroup"].RunAnimation("Gift");
				}
			}
			else if (request.Type == RequestType.FacebookGift)
			{
				// The gift icon comes from the first reward's type. An unmapped type shows no
				// icon, and the message instead gets inline coin and resource tags in place of
				// those words.
				var requestType = GetGiftGroupAnimationName(request.Reward[0].Type);
				if (requestType == null)
				{
					message = GetFormattedMessage(message);
				}
				slot["GiftGroup"].RunAnimation(requestType ?? "None");
				slot["ButtonsGroup"].RunAnimation("Get");
				slot["BtnGreen"].DraggableClicked(onSend);
				slot["BtnGreen/TextGroup"].RunAnimation("Claim");
				hasButtonsGroup = true;
			}
			else if (request.Type == RequestType.FacebookRequest)
			{
				if (GetGiftGroupAnimationName(request.Reward[0].Type) == null)
				{
					message = GetFormattedMessage(message);
				}
				// Facebook request rows leave the buttons group out of the layout.
				hasButtonsGroup = false;
			}

			// GetRequestClassAnimationName always returns a string, so the "Get" fallback is only
			// a default.
			slot.RunAnimation(requestAnimation ?? "Get");

			slot["Name"].Text = request.Sender.LocalizedName;
			(slot["Name"] as IText).OverflowMode = TextOverflowMode.Ellipsis;
			slot["Message"].Text = message;
			slot["Title"].Text = title;
			slot["Gratitude"].Text = "[410]Sending 1 coin to {0} as a gratitude...".Localize(request.Sender.LocalizedName);

			IAvatarElement avatarElement = AvatarElement.Create(slot["Avatar"], request.Sender.GameProgress ?? new GameProgress(), request.Sender.AvatarSprite);
			// "@Helper" marks helper requests. Their avatar is replaced with a fixed element.
			if (request.Sender.FacebookId == "@Helper")
			{
				avatarElement.SetAvatarElement(AvatarLibraryHelper.SamAvatarElementData);
			}
			slot["BtnSend"].DraggableClicked(onSend);

			var timerWidget = slot["Timer"];
			// Where is the widget is visible - default (false) or hidden (true).
			bool timerVisibility = true;

			// The timer is shown only when ShowTimeToExpire is nonzero, the request has an expiry,
			// and the expiry is less than 365 days away. Longer expiries are treated as
			// non-expiring.
			if (The.Config.ShowTimeToExpire != 0 && request.ExpirationDateTime != null)
			{
				var timeToExpire = request.ExpirationDateTime.Value - TimeServer.GetTime();

				timerWidget.Text = "[16727]This message will expire in {0}".Localize(Toolbox.GetFormattedTime(timeToExpire, true, false, false));

				// Do not display timer for non-expirable messages
				if (timeToExpire.TotalDays < 365)
				{
					timerVisibility = false;
				}
			}

			if (timerVisibility)
			{
				timerWidget.Visible = false;
			}

			//Layout

			var buttonGroup = slot["ButtonsGroup"];
			// The scene sizes are the designed maximums and the measured heights are what the
			// texts really need. The difference is removed from the row. For example, a 60-unit
			// title area holding 30 units of text moves the message up by 30.
			var initialHeight = slot["Title"].Size.Y;
			var titleHeight = (slot["Title"] as IText).MeasureText().Height;
			var initialBodyHeight = slot["Title"].Size.Y +
										slot["Message"].Size.Y +
										slot["Timer"].Size.Y +
										buttonGroup.Size.Y;

			var messageHeight = (slot["Message"] as IText).MeasureText().Height;

			// Gets message visible height without extra free space (typically at the end of the message).
			var realTimerHeight = timerWidget.Visible ? (timerWidget as IText).MeasureText().Height : 0;
			var messageAndTimerHeight = titleHeight +
										messageHeight +
										realTimerHeight +
										(hasButtonsGroup ? buttonGroup.Size.Y : 0);

			var position = slot["Message"].Position;
			slot["Message"].Position = new Vector2(position.X, position.Y - (initialHeight - titleHeight));
			// This is the body height left unused once the title, message, visible timer and
			// buttons (if kept) are counted.
			var freeBodySpace = initialBodyHeight - messageAndTimerHeight;
			var timerInitialPosition = timerWidget.Position.Y;

			// Layout for FB Gifts and requests
			if (hasButtonsGroup)
			{
				var buttonPosition = buttonGroup.Position;
				// The buttons are moved up by the unused space, corrected for the timer's designed
				// height versus its real height, and the timer is then placed under them.
				buttonGroup.Position = new Vector2(buttonPosition.X, buttonPosition.Y - (freeBodySpace - timerWidget.Size.Y + realTimerHeight));
				timerWidget.Position = new Vector2(timerWidget.Position.X, buttonGroup.Position.Y + buttonGroup.Size.Y);
			}
			else
			{
				// Layout for "Get" messages (system messages)
				timerWidget.Position = new Vector2(timerWidget.Position.X,
															 slot["Message"].Position.Y + messageHeight);
			}
			// The row shrinks by how far the timer moved up plus any of the timer's height that is
			// not used, so the list spacing follows the content.
			var diffPositionUnderMessage = timerInitialPosition - timerWidget.Position.Y + timerWidget.Size.Y - realTimerHeight;
			slot.Size = new Vector2(slot.Size.X, slot.Size.Y - diffPositionUnderMessage);

			Match.BFGServices.Request.AcknowledgeImpression(request);
			// Runs on the slot, so the task goes away with the row.
			slot.Tasks.Add(UpdateTimerTask(slot, request));

			return slot;
		}

		/// <summary>
		/// Updates the row's expiry text every frame. When the expiry passes, it disposes the row
		/// and refreshes the counters without rebuilding the list. For a request with no expiry it
		/// ends at once.
		/// </summary>
		IEnumerator<object> UpdateTimerTask(Widget slot, Request request)
		{
			var timerWidget = slot["Timer"];
			if (request.ExpirationDateTime != null)
			{
				while (true)
				{
					var timeToExpire = request.ExpirationDateTime.Value - TimeServer.GetTime();
					if (timeToExpire < TimeSpan.Zero)
					{
						slot.UnlinkAndDispose();
						RefreshCounters();
						break;
					}
					timerWidget.Text = "[16727]This message will expire in {0}".Localize(Toolbox.GetFormattedTime(timeToExpire, true, false, false));
					yield return null;
				}
			}
		}

		/// <summary>
		/// Only the two Facebook request types go to the Facebook tab. Every other type is listed
		/// under System.
		/// </summary>
		Page GetPageForRequest(Request request)
		{
			switch (request.Type)
			{
				case RequestType.FacebookGift:
				case RequestType.FacebookRequest:
					return Page.Facebook;

				default:
					return Page.System;
			}
		}

		/// <summary>
		/// Returns null for any reward type not listed, which makes CreateSlot fall back to the
		/// formatted text message.
		/// </summary>
		string GetGiftGroupAnimationName(ChestBonusType requestType)
		{
			string animationName = null;
			switch (requestType)
			{
				case ChestBonusType.Lives:
					animationName = "Life";
					break;
				case ChestBonusType.ExtraMoves:
					animationName = "Turns";
					break;
				case ChestBonusType.Coins:
					animationName = "Coins";
					break;
				case ChestBonusType.Tech:
					animationName = "ResTech";
					break;
				case ChestBonusType.Art:
					animationName = "ResArt";
					break;
				case ChestBonusType.Science:
					animationName = "ResScience";
					break;
				case ChestBonusType.Lightning:
					animationName = "Lightning";
					break;
				case ChestBonusType.Energy:
					animationName = "Energy";
					break;
				case ChestBonusType.Kites:
					animationName = "Kites";
					break;
				case ChestBonusType.PlasmaBall:
					animationName = "PlasmaBall";
					break;
				case ChestBonusType.Shovel:
					animationName = "Shovel";
					break;
				case ChestBonusType.ExtraTime:
					animationName = "Time";
					break;
				case ChestBonusType.Earthquake:
					animationName = "Earthquake";
					break;
				case ChestBonusType.Wind:
					animationName = "Wind";
					break;
				case ChestBonusType.Waterfall:
					animationName = "Waterfall";
					break;
				case ChestBonusType.Cloud:
					animationName = "Cloud";
					break;
				case ChestBonusType.Oasis:
					animationName = "Oasis";
					break;
				case ChestBonusType.Vouchers:
					animationName = "Vouchers";
					break;
			}

			return animationName;
		}

		/// <summary>
		/// Replaces reward words in the message with tag pairs that the row text draws as coin and
		/// resource icons.
		/// </summary>
		string GetFormattedMessage(string message)
		{
			message = message.Replace("coin", "coins");
			message = message.Replace("coins", "<coins> </coins>");
			message = message.Replace("tech", "<resTech> </resTech>");
			message = message.Replace("art", "<resArt> </resArt>");
			message = message.Replace("science", "<resScience> </resScience>");
			return message;
		}

		/// <summary>
		/// Facebook requests use the "Send" row look. Every other type uses "Get".
		/// </summary>
		string GetRequestClassAnimationName(RequestType requestType)
		{
			switch(requestType)
			{
				case RequestType.FacebookRequest:
					return "Send";
				default:
					return "Get";
			}
		}

		/// <summary>
		/// Checks the lives cap again before applying, since lives were skipped in the gift branch.
		/// Helper lives are applied without animation. Other lives wait for the fly animation, then
		/// the request is removed, the player is offered a life to send back, and the lists are
		/// rebuilt.
		/// </summary>
		IEnumerator<object> AcceptLifeTask(Widget slot, Request request, ChestBonus reward)
		{
			if (The.Progress.Lives >= The.Progress.GetMaxLives())
			{
				new AlertDialog("[34]You already have {0} lives".Localize(The.Progress.GetMaxLives()));
				RemoveFromCurrentlyProcedingRequests(request);
				yield break;
			}
			reward.Apply(The.Progress);
			The.ApplicationData.Save();

			if (request.IsRequestFromHelper)
			{
				OnLifeAdded.SafeInvoke();
				RemoveRequestAndRefresh(request);
			}
			else
			{
				bool busy = true;
				// busy is cleared by the animation's finish callback, and the loop polls it once
				// per frame.
				RunGiftsAcceptingAnimation(slot, 1, reward, () => busy = false);
				while (busy)
				{
					yield return 0;
				}
				OnLifeAdded.SafeInvoke();
				RemoveRequest(request);
				yield return AskForSendLifeBack(request, reward);
				RefreshItems();
			}
		}

		/// <summary>
		/// Does nothing when social features are unavailable or the daily sharing cap is reached.
		/// For a life from a real sender it waits on the SendLifeBack dialog and stops unless the
		/// player confirms. It then removes the request and, when messaging is on, sends one life
		/// back to the sender.
		/// </summary>
		IEnumerator<object> AskForSendLifeBack(Request request, ChestBonus reward)
		{
			if (Toolbox.IsSocialFeaturesEnabledForCurrentIOSVersionOrShowAlert())
			{
				if (!The.ApplicationData.CanShareLifeToday())
				{
					yield break;
				}

				if (reward.Type == ChestBonusType.Lives)
				{
					if (!request.IsRequestFromHelper && request.Sender != null)
					{
						bool send = false;
						SendLifeBack sendLifeBackDialog = new SendLifeBack(request.Sender, () => send = true);
						yield return sendLifeBackDialog.WaitForDisappear();

						if (!send) yield break;
					}
				}

				RemoveRequestAndRefresh(request);

				if (The.BrainCloud.MessagingEnabled)
				{
					var taskResult = new TaskResult<Response>();
					yield return Messaging.SendRequest(request.Sender.RaveId, SocialRequestType.SendLife, "inbox", taskResult);
					yield return Messaging.DefaultHandleResponseTask(taskResult.Value);
				}
			}
		}

		IEnumerator<object> AcceptBonusTask(Widget slot, Request request, ChestBonus reward)
		{
			// Vouchers fly once per unit, for example 3 icons for 3 vouchers. Other bonuses fly a
			// single icon.
			RunGiftsAcceptingAnimation(slot, reward.Type == ChestBonusType.Vouchers ? reward.Amount : 1, reward);
			RemoveRequestAndRefresh(request);
			yield return null;
		}

		/// <summary>
		/// Sends the reply gift only when messaging is enabled and the sender has a RaveId, and
		/// removes the request whenever the network is up. Offline, the request stays in the inbox
		/// and only its id is released.
		/// </summary>
		IEnumerator<object> SendBackTask(Request request, SocialRequestType requestType)
		{
			SocialUser sender = request.Sender;
			if (Toolbox.IsNetworkAvailable())
			{
				if (The.BrainCloud.MessagingEnabled && sender != null && sender.RaveId != null)
				{
					var taskResult = new TaskResult<Response>();
					yield return Messaging.SendRequest(sender.RaveId, requestType, "inbox", taskResult);
					yield return Messaging.DefaultHandleResponseTask(taskResult.Value);
				}

				RemoveRequestAndRefresh(request);
			}
			else
			{
				RemoveFromCurrentlyProcedingRequests(request);
				new NoInternetConnectionDialog().WaitForDisappear();
				yield return 0;
			}
		}

		/// <summary>
		/// Each removal is saved at once, so a claimed request cannot come back after a restart.
		/// </summary>
		void RemoveRequest(Request request)
		{
			Request.RemoveRequest(request);
			The.ApplicationData.Save();
		}

		/// <summary>
		/// Asks the Facebook list to scroll to the top and yields until its position reaches 0.
		/// </summary>
		IEnumerator<object> ScrollToTop()
		{
			listViewFacebook.ScrollTo(0, false);
			while (listViewFacebook.ScrollPosition != 0)
			{
				yield return 0;
			}
		}

		void RemoveRequestAndRefresh(Request request)
		{
			RemoveRequest(request);
			RefreshItems();
		}

		/// <summary>
		/// Ignored while an accepting animation runs, so the dialog cannot close in the middle of
		/// an animation that still uses its widgets.
		/// </summary>
		void BtnCancelClick()
		{
			if (acceptingAnimation > 0)
			{
				return;
			}
			
			Close();
		}

		/// <summary>
		/// Maps the reward to a building type: Tech becomes Industrial, and Coins and other types
		/// stay None. Helper gifts run the callback and removal at once. Other gifts defer both to
		/// the accepting animation. It finishes within one step and does not wait for the
		/// animation.
		/// </summary>
		IEnumerator<object> StartAcceptResourceAnimationTask(Widget slot, Request request, ChestBonus reward, City? city = null)
		{
			ResourceBuildingType gotResource = ResourceBuildingType.None;
			switch (reward.Type)
			{
				case ChestBonusType.Art:
					gotResource = ResourceBuildingType.Art;
					break;
				case ChestBonusType.Tech:
					gotResource = ResourceBuildingType.Industrial;
					break;
				case ChestBonusType.Science:
					gotResource = ResourceBuildingType.Science;
					break;
			}
			
			if (request.IsRequestFromHelper)
			{
				onResourceGiftAccepted?.Invoke(gotResource);
				RemoveRequestAndRefresh(request);
			}
			else
			{
				RunResourceAcceptingAnimation(() => {
					onResourceGiftAccepted?.Invoke(gotResource);
					RemoveRequestAndRefresh(request);
				}, slot, reward);
			}
			yield break;
		}

		/// <summary>
		/// With immediate false the counters animate towards the new totals.
		/// </summary>
		void RefreshResources(bool immediate = false)
		{
			voucherCounter.Set(The.Progress.Vouchers, immediate);
			goldCounter.Set(The.Progress.Gold, immediate);
		}

		/// <summary>
		/// Flies count copies of the reward icon from the row's gift group to its panel. The
		/// resource counters are refreshed 0.2 s later, so they update while the icons are in
		/// flight. A null reward does nothing, and onFinish is never called then.
		/// </summary>
		void RunGiftsAcceptingAnimation(Widget item, int count, ChestBonus reward, Action onFinish = null)
		{
			if (reward == null)
			{
				return;
			}

			FlyGift(item["GiftGroup"].CalcPositionInSpaceOf(The.World), reward, count, () => onFinish?.Invoke());
			
			RunWithDelay(0.2f, () =>
			{
				RefreshResources();
			});
		}

		/// <summary>
		/// Plays the dialog's Accepting animation over the map. At the ChangeLayers marker it
		/// raises the map's flying-resources, resource bar and message layers above the dialog and
		/// runs acceptAction. ChangeLayersBack restores all four saved layers and lowers
		/// acceptingAnimation. With no open map, acceptAction runs at once.
		/// </summary>
		void RunResourceAcceptingAnimation(Action acceptAction)
		{
			if (map == null || map.closing || map.IsClosed)
			{
				acceptAction?.Invoke();
				return;
			}

			var flyingRes = map.Root["FlyingResources"];
			var resBar = map.Root["ResBar"];
			var hudBack = map.Root["HUDBarSmallGroup"];
			var msgGroup = map.Root["MessagesGroup"];
			var panelLayer = flyingRes.Layer;
			var splinesLayer = resBar.Layer;
			var messagesLayer = msgGroup.Layer;
			var hudBackLayer = hudBack.Layer;

			acceptingAnimation++;
			Root.RunAnimation("Accepting");

			Root.DefaultAnimation.Markers["ChangeLayers"].CustomAction = () =>
			{
				flyingRes.Layer = 25;
				resBar.Layer = 24;
				msgGroup.Layer = 26;
				
				acceptAction.Invoke();
			};
			Root.DefaultAnimation.Markers["ChangeLayersBack"].CustomAction = () =>
			{
				flyingRes.Layer = panelLayer;
				resBar.Layer = splinesLayer;
				msgGroup.Layer = messagesLayer;
				hudBack.Layer = hudBackLayer;
				acceptingAnimation--;
			};
		}

		/// <summary>
		/// Without a map, coins fly GetCoinAnimationCount icons and call acceptAction when done,
		/// and other rewards run it at once. With a map, it uses the map animation.
		/// </summary>
		void RunResourceAcceptingAnimation(Action acceptAction, Widget slot, ChestBonus reward)
		{
			if (map == null)
			{
				if (reward.Type == ChestBonusType.Coins)
				{
					int count = GetCoinAnimationCount(reward);
					RunGiftsAcceptingAnimation(slot, count, reward, acceptAction);
				}
				else
				{
					acceptAction?.Invoke();
				}
			}
			else
			{
				RunResourceAcceptingAnimation(acceptAction);
			}
		}

		/// <summary>
		/// Starts count single flights 0.1 s apart; for example, 5 icons start at 0, 0.1, 0.2, 0.3
		/// and 0.4 s. When all have finished, it lowers acceptingAnimation and calls onFinish. 0.3
		/// s later it hides the panel, but only if no other animation has raised the counter in the
		/// meantime.
		/// </summary>
		void FlyGift(Vector2 pos, ChestBonus reward, int count, Action onFinish = null)
		{
			int unfinished = 0;
			acceptingAnimation++;

			Root["ResInfoGroup"].RunAnimation("Show");

			for (int i = 0; i < count; i++)
			{
				RunWithDelay(0.1f * i, () => {
					FlyGift(pos, reward, () => unfinished--);
				});

				// Counted here rather than in the delayed start, so unfinished already equals
				// count before the first frame checks the RunWhen condition.
				unfinished++;
			}

			RunWhen(() => unfinished == 0, () => {
				RunWithDelay(0.3f, () => {
					if (acceptingAnimation == 0)
					{
						Root["ResInfoGroup"].RunAnimation("Hide");
					}
				});
				acceptingAnimation--;
				onFinish?.Invoke();
			});
		}

		/// <summary>
		/// Picks a panel, a target icon and a flying template by reward kind: boosters and
		/// power-ups, vouchers, lives, or coins. It clones the template, runs it along a spline
		/// from pos to the panel centre, then disposes it and plays Collected on the icon. When no
		/// template matches, onFinish runs at once.
		/// </summary>
		void FlyGift(Vector2 pos, ChestBonus reward, Action onFinish = null)
		{
			Widget icon = null;
			Widget panel = null;
			Widget animation = null;
			var resInfo = Root["ResInfo"];
			Widget spline = null;

			if (reward.IsBooster || reward.IsPowerUp)
			{
				var boosterType = reward.Id();

				panel = resInfo["Boosters"];
				icon = panel["Boosters"];
				animation = resInfo["BoosterFlying"].DeepCloneFast<Widget>();
				animation.Update(0);
				animation["Prize"].Scale *= 0.7f;
				animation["Prize"].RunAnimation("SingleBooster");
				animation["Prize/BoosterType"].RunAnimation(boosterType);
			}
			else if (reward.Type == ChestBonusType.Vouchers)
			{
				panel = resInfo["Vouchers"];
				icon = panel["TravelVoucher"];
				animation = resInfo["TravelVoucherFlying"].DeepCloneFast<Widget>();
				animation["MarbleGroup"].Scale *= 0.8f;
			}
			else if (reward.Type == ChestBonusType.Lives)
			{
				panel = resInfo["Boosters"];
				icon = panel["Boosters"];
				animation = resInfo["BoosterFlying"].DeepCloneFast<Widget>();
				animation.Update(0);
				animation["Prize"].Scale *= 0.7f;
				animation["Prize"].RunAnimation("SingleLife");
			}
			else if (GetCoinAnimationCount(reward) > 0)
			{
				panel = resInfo["NotEnoughCoins"];
				icon = panel["CoinsGroup"];
				animation = resInfo["CoinFlyEffect"].DeepCloneFast<Widget>();
				animation["Gold1"].Scale *= 1.5f;
				animation.Update(0);
			}

			if (animation != null)
			{
				animation.Visible = true;
				animation.Layer = 25;

				spline = animation["Spline"];
				// Spline point positions are fractions of the spline size, so both endpoints are
				// divided by it. The end point is the panel centre converted into ResInfo space.
				spline.Find<SplinePoint>("Start").Position = pos / spline.Size;
				spline.Find<SplinePoint>("End").Position = panel.CalcTransitionToSpaceOf(resInfo) * (panel.Size * 0.5f) / spline.Size;

				resInfo.AddNode(animation);
				animation.Update(0);
				animation.RunAnimation("Start");

				animation.AnimationStopped += () =>
				{
					animation.UnlinkAndDispose();

					icon.RunAnimation("Collected");
					onFinish?.Invoke();
				};
			}
			else
			{
				onFinish?.Invoke();
			}
		}

		/// <summary>
		/// Checks the predicate once per frame on the dialog's root tasks and runs the action on
		/// the first frame it is true.
		/// </summary>
		void RunWhen(Func<bool> predicate, Action action)
		{
			Root.Tasks.Add(RunWhenTask(predicate, action));
		}

		IEnumerator<object> RunWhenTask(Func<bool> predicate, Action action)
		{
			while (!predicate())
			{
				yield return null;
			}

			action();
		}

		void RunWithDelay(float delay, Action action)
		{
			Root.Tasks.Add(RunWithDelayTask(delay, action));
		}

		/// <summary>
		/// Yields the delay value to the task runner once, then runs the action.
		/// </summary>
		IEnumerator<object> RunWithDelayTask(float delay, Action action)
		{
			yield return delay;
			action?.Invoke();
		}

		/// <summary>
		/// Returns 5 for every reward. FlyGift also uses it as the test that routes other rewards
		/// to the coin animation.
		/// </summary>
		public int GetCoinAnimationCount(ChestBonus value)
		{
			return 5;
		}
	}
}
