/*
 * Shows the player's inbox as a dialog with three tabs. Friend gifts and requests go to one list,
 * service messages to another, and a static news text to a third. RefreshItems rebuilds the first
 * two lists from Request.GetRequests through CreateSlot, and SetPage switches which tab group is
 * visible. Each slot's button queues HandleRequestTask on Root.Tasks; that task accepts the
 * request, applies rewards and hands off to reward-specific tasks that fly icons, remove the
 * request and rebuild the lists. The shared acceptingAnimation counter blocks Cancel and new
 * claims while any accept animation runs, and currentRequests keeps one request from being handled
 * twice at once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lime;
using Match.BFGServices;
using Match.ScreensAndDialogs.Map;
using Match.ScreensAndDialogs.SceneElements;
using Match.Social;
using RainbowDash;
using Entity = RainbowDash.Entity;

namespace Match
{
	public class Inbox : Dialog
	{
		/// <summary>
		/// Cleared whenever the news page is opened in SetPage.
		/// </summary>
		public static bool SimulateNews;

		/// <summary>
		/// Get number of messages.
		/// If parameter changed - don't forget to modify MessageBox.ti
		/// </summary>
		/// <returns></returns>
		public static int GetMsgCount()
		{
			// Counts every request whose RequestType is non-null, plus one when HasNews is true;
			// e.g. three requests with one null type give 2.
			var result = 0;
			var users = The.SocialDatabase.Users;

			foreach (var m in The.SocialDatabase.Requests) {
				if (m.RequestType == null) {
					continue;
				}
				
				result++;
			}

			if (HasNews()) {
				result++;
			}
			return result;
		}
		
		/// <summary>
		/// Returns false, so GetMsgCount never adds a news entry and RefreshNewsMark always hides
		/// the NewFX mark.
		/// </summary>
		private static bool HasNews()
		{
			return false;
		}

		/// <summary>
		/// Ids of requests whose HandleRequestTask is between its id check and its end; a second
		/// tap on the same slot meanwhile only logs. Entries leave through
		/// RemoveFromCurrentlyProcedingRequests.
		/// </summary>
		private List<string> currentRequests = new List<string>();
		private List<BFGServices.Request> cheatRequests = new List<BFGServices.Request>();
		/// <summary>
		/// Invoked by Close before the base dialog closes.
		/// </summary>
		private Action closed;
		/// <summary>
		/// Receives the building type matched from an accepted resource reward, or None for coins.
		/// </summary>
		private Action<ResourceBuildingType> onResourceGiftAccepted;
		private ScoreUpdater voucherCounter;
		private ScoreUpdater goldCounter;
		private ListView listViewFacebook;
		private ListView listViewSystemRequests;
		private ListView listViewNews;
		private Page currentPage;
		private Map map;
		/// <summary>
		/// Number of accept animations in flight, raised by FlyGift and
		/// RunResourceAcceptingAnimation and lowered when each ends; while above zero, Cancel does
		/// nothing and HandleRequestTask exits at once.
		/// </summary>
		private int acceptingAnimation;
		/// <summary>
		/// Invoked after a life gift is accepted, before the request is removed.
		/// </summary>
		public static Action OnLifeAdded;

		/// <summary>
		/// Wires the layout, then builds the list views. It sizes the news entry and fills the
		/// lists, then opens the first page without animation. The order matters:
		/// OnOrientationChanged needs listViewNews to hold the news text, and SetPage needs the
		/// filled list counts.
		/// </summary>
		public Inbox(Map map = null, Action<ResourceBuildingType> onResourceGiftAccepted = null,
			Action closed = null) : base("Shell/FBMessagesNEW", animation: "Show")
		{
			this.map = map;
			this.closed = closed;
			this.onResourceGiftAccepted = onResourceGiftAccepted;

			// Removed again in Close, which is where sync icons stop being driven from this
			// dialog.
			The.SocialManager.Synced += FacebookSyncedWhileDialogIsOpened;
			// Counters start at 0 and RefreshResources(true) sets them to the current vouchers and
			// gold without animating.
			goldCounter = new ScoreUpdater(Root["NotEnoughCoins/TxtMoney"], 0);
			voucherCounter = new ScoreUpdater(Root["Vouchers/TravelVouchersAmount"], 0);
			RefreshResources(true);

			Root["Message"].AsText().OverflowMode = TextOverflowMode.Ellipsis;
			Root["GiftsReminder"].AsText().OverflowMode = TextOverflowMode.Ellipsis;
			Root["TitleGifts"].AsText().OverflowMode = TextOverflowMode.Ellipsis;
			foreach (var caption in Root.DescendantsOf<SimpleText>("Caption")) {
				caption.OverflowMode = TextOverflowMode.Ellipsis;
			}

			foreach (var caption in Root["PleaseLogin/GiftsGroup"].DescendantsOf<SimpleText>("Text")) {
				caption.OverflowMode = TextOverflowMode.Ellipsis;
			}

			Root["BtnCancel"].Clicked = BtnCancelClick;
			Root["BtnGiftsPage"].Clicked = () => SetPage(Page.Facebook);
			Root["BtnRequestsPage"].Clicked = () => SetPage(Page.System);
			Root["BtnNewsPage"].Clicked = () => SetPage(Page.News);
			// The news tab stays hidden even though its click handler is set.
			Root["BtnNewsPage"].Visible = false;
			Root["BtnFB"].Clicked = ConnectClick;
			Root["BtnNewsPage"]["Counter"]["Counter"].Text = The.Config.WhatsNewCounter.Localize();
			Toolbox.AdjustForLength(Root["BtnRequestsPage"]["CounterGroup"], The.Config.WhatsNewCounter.Localize());

			listViewFacebook = new ListView(Root["SlotsGifts"]);
			listViewSystemRequests = new ListView(Root["SlotsRequests"]);
			listViewNews = new ListView(Root["SlotsNews"]);
			listViewFacebook.Slider = Root["SlotsGifts"]["SliderGroup"];
			listViewSystemRequests.Slider = Root["SlotsRequests"]["SliderGroup"];
			listViewNews.Slider = Root["SlotsNews"]["SliderGroup"];

			// The news text group is moved out of Root into the news list as its first item;
			// OnOrientationChanged reads it back as listViewNews[0].
			var w = Root["WhatsNewTextGroup"];
			w.Unlink();
			listViewNews.Add(w);

			OnOrientationChanged();
			RefreshItems();
			// Opens System when there is any system message or Facebook is not connected; e.g.
			// zero system messages and a connected account opens Facebook.
			SetPage(listViewSystemRequests.Count > 0 || !The.SocialManager.IsConnected ? Page.System : Page.Facebook, true);
			RefreshNewsMark();

			// Checked every frame while the dialog updates.
			Root.Updating += delta =>
			{
				if (WasCheatsHotSpotClicked()) {
					ShowCheatsMenu();
				}
			};
		}

		/// <summary>
		/// Sync icons start only if the connection request has already put the manager into
		/// syncing; FacebookSyncedWhileDialogIsOpened stops them.
		/// </summary>
		private void ConnectClick()
		{
			The.SocialManager.RequestFacebookConnection();

			if (The.SocialManager.IsSyncing) {
				foreach (Frame anim in Root.DescendantsOf<Frame>("IcoSyncGroup")) {
					anim.RunAnimation("Start");
				}
			}
		}

		/// <summary>
		/// If the player was on the login prompt, calling SetPage(Facebook) again shows the gift
		/// list now that the account may be connected.
		/// </summary>
		private void FacebookSyncedWhileDialogIsOpened()
		{
			foreach (Frame anim in Root.DescendantsOf<Frame>("IcoSyncGroup")) {
				anim.RunAnimation("Stop");
			}

			if (currentPage == Page.LoginToFacebook) {
				SetPage(Page.Facebook);
			}
		}

		void ShowCheatsMenu()
		{
			// Opens FBMessages with this dialog's map and callbacks, then closes this dialog.
			var menu = new Menu(The.World, 31);
			menu.Section("Main")
				.Item("Show FBMessages", () =>
				{
					var dialog = new FBMessages(map);
					dialog.OnResourceGiftAccepted = onResourceGiftAccepted;
					dialog.Closed = closed;
					Close();
				});
			Toolbox.AddDebugInfoMenu(menu);
			menu.Show();
		}

		protected override void OnOrientationChanged()
		{
			base.OnOrientationChanged();

			// listViewNews could be null since it's initialized after OnOrientationChanged()
			if (listViewNews == null) {
				return;
			}
			// The text widget is sized to its measured height and the list item to match, so the
			// list scrolls over the whole news text after a layout change.
			var s = listViewNews[0];
			var t = s["WhatsNewText"];
			t.Height = t.AsText().MeasureText().Height;
			s.Height = t.Height;
		}

		protected override bool HandleAndroidBackButton()
		{
			Close();
			return true;
		}

		/// <summary>
		/// Unsubscribes first so a sync finishing later does not touch this dialog, then notifies
		/// the owner.
		/// </summary>
		public override void Close()
		{
			The.SocialManager.Synced -= FacebookSyncedWhileDialogIsOpened;
			closed.SafeInvoke();
			base.Close();
		}

		/// <summary>
		/// None is the starting value of currentPage, so the first SetPage has no previous group to
		/// hide; LoginToFacebook has no list group of its own.
		/// </summary>
		private enum Page
		{
			None,
			System,
			Facebook,
			LoginToFacebook,
			News
		}

		/// <summary>
		/// None and LoginToFacebook map to null, and SetPage skips hiding or showing for them.
		/// </summary>
		private Widget GetPageGroup(Page page)
		{
			switch (page) {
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
		/// Hides the previous group and shows the new one; immediately picks the end-state
		/// animations so no transition plays. Facebook without a connection becomes
		/// LoginToFacebook, hiding the gifts group it just showed. currentPage is stored last so
		/// the next call hides the right group.
		/// </summary>
		private void SetPage(Page page, bool immediately = false)
		{
			string animationNameOnShow = immediately ? "Shown" : "Show";
			string animationNameOnHide = immediately ? "Hidden" : "Hide";
			Widget prevPageGroup = GetPageGroup(currentPage);
			if (prevPageGroup != null) {
				prevPageGroup.RunAnimation(animationNameOnHide);
			}
			Widget newPageGroup = GetPageGroup(page);
			if (newPageGroup != null) {
				newPageGroup.RunAnimation(animationNameOnShow);
			}
			if (page == Page.Facebook) {
				if (The.SocialManager.IsConnected) {
					Root["Win"].RunAnimation("Messages");
					RefreshGiftsTip();
				} else {
					page = Page.LoginToFacebook;
					// Not null here, because Facebook always maps to the gifts group.
					newPageGroup.RunAnimation("Hidden");
					Root["Win"].RunAnimation("PleaseLoginToFacebook");
				}
			} else if (page == Page.System) {
				Root["Win"].RunAnimation(listViewSystemRequests.Count > 0 ? "Messages" : "NoMessages");
			} else if (page == Page.News) {
				Root["Win"].RunAnimation("Messages");
				// Records the running app version as the news version seen, and saves it at once.
				The.Progress.WhatsNewSeenVersion = The.Application.GetVersion();
				The.ApplicationData.Save();
				SimulateNews = false;
				RefreshNewsMark();
			}
			// Both Facebook and LoginToFacebook disable the gifts tab, so it cannot be pressed
			// again while its content or the login prompt is showing.
			Root.SafeEnabled("BtnGiftsPage", page != Page.Facebook && page != Page.LoginToFacebook);
			Root.SafeEnabled("BtnRequestsPage", page != Page.System);
			Root.SafeEnabled("BtnNewsPage", page != Page.News);

			currentPage = page;
		}

		private void RefreshNewsMark()
		{
			Root["BtnNewsPage/NewFX"].Visible = HasNews();
		}

		private void RefreshGiftsTip()
		{
			// The gifts tip shows only when the Facebook list is empty.
			bool needShowReminder = listViewFacebook.Count == 0;
			Root["GiftTip"].Visible = needShowReminder;
			Root["GiftTip"].RunAnimation(needShowReminder ? "Shown" : "Hidden");
		}

		/// <summary>
		/// Rebuilds both request lists from scratch; the news list is not touched. Expired messages
		/// are cleared before fetching. Each request lands in exactly one list, chosen by
		/// GetPageForRequest.
		/// </summary>
		private void RefreshItems()
		{
			listViewFacebook.Clear();
			listViewSystemRequests.Clear();

			The.SocialDatabase.ClearExpiredMessages();

			List<BFGServices.Request> requests = BFGServices.Request.GetRequests();
			listViewFacebook.AddRange(
				from r in requests
				where this.GetPageForRequest(r) == Page.Facebook
				select this.CreateSlot(r)
			);
			listViewSystemRequests.AddRange(
				from r in requests
				where this.GetPageForRequest(r) == Page.System
				select this.CreateSlot(r)
			);

			var eBtnGifts = Root["BtnGiftsPage"]["CounterGroup"]["Counter"]["Counter"];
			// Shows the gift count against the configured limit, e.g. 3 gifts with a limit of 20
			// give "3 / 20" in localized digits.
			eBtnGifts.Text = listViewFacebook.Count.Localize() + " / " + The.Config.InboxGiftLimit.Localize();
			(eBtnGifts as IText).OverflowMode = TextOverflowMode.Ellipsis;
			Root["BtnRequestsPage"]["CounterGroup"]["Counter"]["Counter"].Text = listViewSystemRequests.Count.Localize();
			Toolbox.AdjustForLength(Root["BtnRequestsPage"]["CounterGroup"], listViewSystemRequests.Count.Localize());

			RefreshGiftsTip();
		}

		/// <summary>
		/// Handles one claim. It exits at once during accept animations, or when offline and the
		/// request is not from a helper. After the id guard it sends the request through
		/// AcceptRequest and waits for it. On success it applies rewards by request type: Facebook
		/// gifts animate by reward kind, Facebook requests send the matching gift back, and service
		/// messages show a promo dialog.
		/// </summary>
		private IEnumerator<object> HandleRequestTask(BFGServices.Request request, Widget slot)
		{
			if (this.acceptingAnimation > 0) {
				yield break;
			}

			if (!Toolbox.IsNetworkAvailable() && !request.IsRequestFromHelper) {
				new NoInternetConnectionDialog();
				yield break;
			}

			if (!this.currentRequests.Contains(request.Id)) {
				Logger.Write("BFGSERVIECS: Handling request {0}", new object[]
				{
						request.Id
				});
				this.currentRequests.Add(request.Id);

				// Life gifts are refused at full lives before accepting, so the request is not
				// consumed and stays in the inbox.
				if (request.Reward != null && request.Reward.Count > 0
					&& request.Reward.All(c => c.Type == ChestBonusType.Lives)
					&& request.Type != RequestType.FacebookRequest
					&& The.Progress.Lives >= The.Progress.GetMaxLives()) {
					new AlertDialog("[34]You already have {0} lives".Localize(The.Progress.GetMaxLives()));
					RemoveFromCurrentlyProcedingRequests(request);
					yield break;
				}

				TaskResult<bool> acceptRequestResult = new TaskResult<bool>();

				// Waits for AcceptRequest to finish before reading its result.
				yield return AcceptRequest(request, acceptRequestResult);

				if (acceptRequestResult.Value) {
					// Each configured reward makes a bonus through TryGenerateBonus and failures
					// are dropped; a null Reward gives a null list.
					var rewards = request.Reward == null
						? null
						: request.Reward.Select(cfg => cfg.TryGenerateBonus()).Where(b => b != null).ToList();

					if (request.Type == RequestType.FacebookGift) {
						// The first generated bonus picks the branch below, while Toolbox.Apply
						// receives the whole list.
						ChestBonus reward = rewards[0];

						// Non-life rewards are applied and saved before animating; lives are
						// applied only after AcceptLifeTask, which first checks the current count
						// against the maximum.
						if (reward.Type != ChestBonusType.Lives) {
							Toolbox.Apply(rewards);
							The.ApplicationData.Save();
						}

						if (reward.IsResource) {
							yield return this.StartAcceptResourceAnimationTask(slot, request, reward);
						} else if (reward.Type == ChestBonusType.Vouchers) {
							yield return this.AcceptBonusTask(slot, request, reward);
						} else if (reward.Type == ChestBonusType.Coins) {
							if (request.IsRequestFromHelper) {
								The.Progress.IsFacebookRewardMoneyAchieved = true;
							}
							yield return this.StartAcceptResourceAnimationTask(slot, request, reward);
						} else if (reward.Type == ChestBonusType.Lives) {
							yield return this.AcceptLifeTask(slot, request, reward);
							if (request.IsRequestFromHelper) {
								The.Progress.IsFacebookRewardLifeAchieved = true;
							}
							Toolbox.Apply(rewards);
							The.ApplicationData.Save();
						} else if (reward.IsBooster || reward.IsPowerUp) {
							yield return this.AcceptBonusTask(slot, request, reward);
						}

						DataTracking.FireEventCollectChestBonus(reward, "fb_gift", The.Progress.GetCurrentCity());
					}

					if (request.Type == RequestType.FacebookRequest) {
						// A friend's request is answered by sending back the gift matching the
						// first reward; lives are subject to the daily sharing cap, and other
						// types send nothing.
						switch (rewards[0].Type) {
							case ChestBonusType.Lives:
								if (!The.ApplicationData.CanShareLifeToday()) {
									new AlertDialog("[33]You can share no more than {0} lives per day".Localize(The.Config.LivesSharedWithFriendsPerDay));
								} else {
									yield return this.SendBackTask(request, SocialRequestType.SendLife);
								}
								break;
							case ChestBonusType.Coins:
								yield return this.SendBackTask(request, SocialRequestType.Send1Coin);
								break;
							case ChestBonusType.Tech:
								yield return this.SendBackTask(request, SocialRequestType.Send500Tech);
								break;
							case ChestBonusType.Art:
								yield return this.SendBackTask(request, SocialRequestType.Send500Art);
								break;
							case ChestBonusType.Science:
								yield return this.SendBackTask(request, SocialRequestType.Send500Science);
								break;
						}
						The.ApplicationData.Save();
					}

					// Service messages rebuild the lists whether or not they carried rewards.
					if (request.Type.IsServiceMessage()) {
						if (rewards != null && rewards.Count > 0) {
							Toolbox.Apply(rewards);
							The.ApplicationData.Save();
							new DeeplinkPromoReward(request.Title.Localize(), request.Message.Localize(), rewards, Sam.Skin.StarterPack);
							DataTracking.FireEventCollectChestBonus(rewards, "gamebox", The.Progress.GetCurrentCity());
						}

						RefreshItems();
					}
				} else {
					new AlertDialog("[15046]An error has occurred.Please try again later!");
				}

				// Releases the id guard on both success and failure paths.
				RemoveFromCurrentlyProcedingRequests(request);
			} else {
				Logger.Write("BFGSERVICES: Request {0} already being handled", new object[]
				{
					request.Id
				});
			}
		}

		private void RemoveFromCurrentlyProcedingRequests(BFGServices.Request request)
		{
			// Removes every entry with this id.
			this.currentRequests.RemoveAll(r => r == request.Id);
		}

		/// <summary>
		/// Sets taskResult.Value by one of three routes. GameBox messages wait one frame at a time
		/// behind a ConnectingDialog until either callback fires. Ids starting with "##BFGRQ##"
		/// succeed locally. Everything else is deleted through SocialManager, and Value is then set
		/// to true.
		/// </summary>
		private IEnumerator<object> AcceptRequest(BFGServices.Request request, TaskResult<bool> taskResult)
		{
			if (request.AsGameBoxMessage != null) {
				var processed = false;
				GameBoxManager.Instance.ProcessMessageAction(request.Id,
					payload => {
						taskResult.Value = true;
						processed = true;
					},
					() => {
						taskResult.Value = false;
						processed = true;
					}
				);
				var waitBox = new ConnectingDialog();
				while (!processed) {
					yield return null;
				}
				waitBox.Close();
			} else if (request.Id.StartsWith("##BFGRQ##")) {
				taskResult.Value = true;
			} else {
				yield return The.SocialManager.DeleteObject(request.Id, taskResult);
				taskResult.Value = true;
			}
		}

		private Widget CreateSlot(BFGServices.Request request)
		{
			// Each slot is a deep clone of the hidden prototype; its buttons queue
			// HandleRequestTask on Root.Tasks for this request and slot.
			var slot = Root["SlotPrototype"].DeepCloneFast<Widget>();
			Action action = delegate() {
				Root.Tasks.Add(this.HandleRequestTask(request, slot), null);
			};
			string animName = this.GetRequestClassAnimationName(request.Type);
			string message = request.Message.Localize();
			string name = request.Title.Localize();
			// needAdj decides whether the buttons group counts in the new height and is moved
			// during the size adjustment below.
			bool needAdj = true;
			bool hasReward = request.Reward != null && request.Reward.Count > 0;

			// Buttons logic
			slot["BtnGet"].Visible = false;
			if (request.Type.IsServiceMessage()) {
				// Setting gift group
				slot["GiftGroup"].RunAnimation(hasReward ? "Gift" : "None");
				// Setting buttons
				if (request.Type == RequestType.Help) {
					// Help messages that are not removed after claiming show a letter layout, and
					// their buttons are left in place (needAdj false).
					slot["ButtonsGroup"].RunAnimation(request.ShouldRemoveAfterClaim ? "PositiveNeutral" : "Letter");
					Toolbox.UpdateOneFrame(slot["ButtonsGroup"]);
					slot["BtnGreen"].Visible = false;
					slot["BtnNeutral"].DraggableClicked(action);
					slot["BtnNeutral"]["TextGroup"].RunAnimation("Ok");
					needAdj = request.ShouldRemoveAfterClaim;
				} else if (request.Type == RequestType.Gift) {
					slot["ButtonsGroup"].RunAnimation("Get");
					slot["BtnGreen"].DraggableClicked(action);
					slot["BtnGreen"]["TextGroup"].RunAnimation("Claim");
				} else if (request.Type == RequestType.Deeplink) {
					slot["ButtonsGroup"].RunAnimation("Get");
					slot["BtnGreen"].DraggableClicked(action);
					slot["BtnGreen"]["TextGroup"].RunAnimation("Accept");
				} else if (request.Type == RequestType.ExternalUrl) {
					slot["ButtonsGroup"].RunAnimation("PositiveNeutral");
					Toolbox.UpdateOneFrame(slot["ButtonsGroup"]);
					slot["BtnGreen"].Visible = false;
					slot["BtnNeutral"].DraggableClicked(action);
					slot["BtnNeutral"]["TextGroup"].RunAnimation("MoreInfo");
				}
			} else if (request.Type == RequestType.FacebookGift) {
				// Only the first reward chooses the gift icon; a type with no icon gets the
				// message reformatted instead.
				string gift = this.GetGiftGroupAnimationName(request.Reward[0].Type);
				if (gift == null) {
					message = this.GetFormattedMessage(message);
				}
				slot["GiftGroup"].RunAnimation(gift ?? "None");
				slot["ButtonsGroup"].RunAnimation("Get");
				slot["BtnGreen"].DraggableClicked(action);
				slot["BtnGreen"]["TextGroup"].RunAnimation("Claim");
				needAdj = true;
			} else if (request.Type == RequestType.FacebookRequest) {
				var gift = this.GetGiftGroupAnimationName(request.Reward[0].Type); 
				if (gift == null) {
					message = this.GetFormattedMessage(message);
				}
				// Friend requests keep the default buttons and are not moved during adjustment.
				needAdj = false;
			}

			slot.RunAnimation(animName ?? "Get");

			slot["Name"].Text = request.Sender.LocalizedName;
			slot["Name"].AsText().OverflowMode = TextOverflowMode.Stretch;
			slot["Message"].Text = message;
			slot["Title"].Text = name;
			slot["Gratitude"].Text = "[410]Sending 1 coin to {0} as a gratitude...".Localize(request.Sender.LocalizedName);

			var avatar = new AvatarElement(slot["Avatar"], request.Sender.GameProgress);
			avatar.Texture = request.Sender.AvatarTexture;
			// BtnSend triggers the same claim as the other buttons.
			slot["BtnSend"].DraggableClicked(action);

			Widget uTimer = slot["Timer"];

			// A countdown is shown only when ShowTimeToExpire is nonzero and the request has an
			// expiration time.
			if (The.Config.ShowTimeToExpire != 0 && request.ExpirationDateTime != null) {
				var timeToExpire = (request.ExpirationDateTime.Value - TimeServer.GetTime());
				uTimer.Text = string.Format("[16727]This message will expire in {0}", Toolbox.GetFormattedTime(timeToExpire));
			} else {
				uTimer.Visible = false;
			}
			

			// Adjusting UI
			float titleHeightOld = slot["Title"].Size.Y;
			// Old heights come from the prototype layout, new ones from the measured text. The
			// slot shrinks by the difference. Example: title 40 to 20, message 60 to 30, timer 20
			// visible, buttons 50 with needAdj gives old 170, new 120, delta 50. The message moves
			// up 20, the buttons up 50, and the slot loses 50. A hidden timer counts 0 new, so the
			// buttons get its 20 back.
			float titleHeightNew = slot["Title"].AsText().MeasureText().Height;

			float deltaHeightOld = titleHeightOld + slot["Message"].Size.Y + slot["Timer"].Size.Y + slot["ButtonsGroup"].Size.Y;

			var messageHeightNew = slot["Message"].AsText().MeasureText().Height; //new txt height
			var timerHeightNew = uTimer.Visible ? uTimer.AsText().MeasureText().Height : 0;
			float deltaHeightNew = (titleHeightNew + messageHeightNew + timerHeightNew + (needAdj ? slot["ButtonsGroup"].Size.Y : 0));

			var messageNewPos = slot["Message"].Position;
			slot["Message"].Position = new Vector2(messageNewPos.X, messageNewPos.Y - (titleHeightOld - titleHeightNew));

			float delta = deltaHeightOld - deltaHeightNew;

			if (needAdj) {
				var bNewPos = slot["ButtonsGroup"].Position;
				slot["ButtonsGroup"].Position = new Vector2(bNewPos.X, bNewPos.Y - delta + (uTimer.Visible ? 0 : slot["Timer"].Size.Y));
			}
			
			slot.Size = new Vector2(slot.Size.X, slot.Size.Y - delta);

			// Called for every slot built, so each RefreshItems acknowledges all listed requests
			// again.
			BFGServices.Request.AcknowledgeImpression(request);

			return slot;
		}

		/// <summary>
		/// Facebook gifts and requests go to the Facebook page; every other type goes to System.
		/// </summary>
		private Page GetPageForRequest(BFGServices.Request request)
		{
			RequestType type = request.Type;
			if (type == RequestType.FacebookGift || type == RequestType.FacebookRequest) {
				return Page.Facebook;
			}
			return Page.System;
		}

		/// <summary>
		/// Maps a reward type to its gift icon animation; types not listed return null, which
		/// callers turn into "None" and a reformatted message.
		/// </summary>
		private string GetGiftGroupAnimationName(ChestBonusType requestType)
		{
			string result = null;
			switch (requestType) {
				case ChestBonusType.Lives:
					result = "Life";
					break;
				case ChestBonusType.ExtraMoves:
					result = "Turns";
					break;
				case ChestBonusType.Coins:
					result = "Coins";
					break;
				case ChestBonusType.Tech:
					result = "ResTech";
					break;
				case ChestBonusType.Art:
					result = "ResArt";
					break;
				case ChestBonusType.Science:
					result = "ResScience";
					break;
				case ChestBonusType.Lightning:
					result = "Lightning";
					break;
				case ChestBonusType.Energy:
					result = "Energy";
					break;
				case ChestBonusType.Kites:
					result = "Kites";
					break;
				case ChestBonusType.PlasmaBall:
					result = "PlasmaBall";
					break;
				case ChestBonusType.Shovel:
					result = "Shovel";
					break;
				case ChestBonusType.ExtraTime:
					result = "Time";
					break;
				case ChestBonusType.Earthquake:
					result = "Earthquake";
					break;
				case ChestBonusType.Wind:
					result = "Wind";
					break;
				case ChestBonusType.Waterfall:
					result = "Waterfall";
					break;
				case ChestBonusType.Cloud:
					result = "Cloud";
					break;
				case ChestBonusType.Oasis:
					result = "Oasis";
					break;
				case ChestBonusType.Vouchers:
					result = "Vouchers";
					break;
			}
			return result;
		}

		private string GetFormattedMessage(string message)
		{
			// Replacements run in order, each on the previous result, and match case-sensitive
			// substrings anywhere in the text.
			message = message.Replace("coin", "coins");
			message = message.Replace("coins", "<coins> </coins>");
			message = message.Replace("tech", "<resTech> </resTech>");
			message = message.Replace("art", "<resArt> </resArt>");
			message = message.Replace("science", "<resScience> </resScience>");
			return message;
		}

		private string GetRequestClassAnimationName(RequestType requestType)
		{
			// Friend requests use the "Send" slot layout; every other type uses "Get".
			if (requestType == RequestType.FacebookRequest) {
				return "Send";
			}
			return "Get";
		}

		/// <summary>
		/// Refuses when lives are already full. Helper gifts skip the flight and remove and refresh
		/// at once. Other gifts wait for the flying icon by polling busy each frame. They then
		/// remove the request without refreshing, offer to send a life back, and only then rebuild
		/// the lists.
		/// </summary>
		private IEnumerator<object> AcceptLifeTask(Widget slot, BFGServices.Request request, ChestBonus reward)
		{
			if (The.Progress.Lives >= The.Progress.GetMaxLives()) {
				new AlertDialog("[34]You already have {0} lives".Localize(The.Progress.GetMaxLives()));
				RemoveFromCurrentlyProcedingRequests(request);
				yield break;
			} else {
				if (request.IsRequestFromHelper) {
					OnLifeAdded.SafeInvoke();
					RemoveRequestAndRefresh(request);
				} else {
					bool busy = true;
					this.RunGiftsAcceptingAnimation(slot, 1, reward, delegate {
						busy = false;
					});
					while (busy) {
						yield return 0;
					}

					OnLifeAdded.SafeInvoke();
					RemoveRequest(request);

					yield return this.AskForSendLifeBack(request, reward);
					RefreshItems();
				}
			}
		}

		/// <summary>
		/// Does nothing when social features are off or today's sharing cap is reached; the caller
		/// still refreshes. For a non-helper friend's life it shows SendLifeBack and stops if the
		/// player does not confirm. Otherwise it removes the request and sends one life through BFG
		/// gifting or SocialManager.
		/// </summary>
		private IEnumerator<object> AskForSendLifeBack(BFGServices.Request request, ChestBonus reward)
		{
			if (Toolbox.IsSocialFeaturesEnabledForCurrentIOSVersionOrShowAlert()) {
				if (!The.ApplicationData.CanShareLifeToday()) {
					yield break;
				}

				if (reward.Type == ChestBonusType.Lives && !request.IsRequestFromHelper && request.Sender != null) {
					bool send = false;
					SendLifeBack sendBack = new SendLifeBack(request.Sender, new Action(() => {
						send = true;
					}));
					yield return sendBack.WaitForDisappear();
					if (!send) {
						yield break;
					}
				}

				RemoveRequestAndRefresh(request);

				if (Toolbox.IsBFGGiftingEnabled()) {
					BFGServiceManager.SendLife(request.Sender, this.tasks, false, this);
				} else {
					yield return The.SocialManager.SendRequest(SocialRequestType.SendLife, 1, request.Sender.Id, null, false);
				}
			}
		}

		private IEnumerator<object> AcceptBonusTask(Widget slot, BFGServices.Request request, ChestBonus reward)
		{
			// Vouchers fly one icon per voucher and other bonuses fly one; the animation is not
			// awaited, and the request is removed right away.
			RunGiftsAcceptingAnimation(slot, reward.Type == ChestBonusType.Vouchers ? reward.Amount : 1, reward);
			RemoveRequestAndRefresh(request);
			yield return null;
		}

		private IEnumerator<object> SendBackTask(BFGServices.Request request, SocialRequestType requestType)
		{
			var eUser = request.Sender;
			// Online, the request is removed after sending, even when the sender lacks the ids
			// needed to send anything.
			if (Toolbox.IsNetworkAvailable()) {
				if (Toolbox.IsBFGGiftingEnabled()) {
					if (eUser != null && eUser.LocalizedName != null && eUser.RaveId != null) {
						if (requestType.GetId().Equals(SocialRequestType.SendLife.GetId())) {
							BFGServiceManager.SendLife(eUser, this.tasks, false, this);
						} else {
							BFGServiceManager.SendLocalRequest(requestType, new[] {eUser}, "[5760]Gift sent to {0}!".Localize(eUser.LocalizedName), this.tasks, null, this);
						}
					}
				} else if (eUser != null && eUser.Id != null) {
					yield return The.SocialManager.SendRequest(requestType, 1, eUser.Id, null, false);
				}
				RemoveRequestAndRefresh(request);
			} else {
				// Offline, only the id guard is released, so the request stays in the inbox to be
				// claimed again.
				RemoveFromCurrentlyProcedingRequests(request);
				NoInternetConnectionDialog dialog = new NoInternetConnectionDialog();
				dialog.WaitForDisappear();
				yield return 0;
			}
		}

		private void RemoveRequest(BFGServices.Request request)
		{
			BFGServices.Request.RemoveRequest(request);
		}

		private IEnumerator<object> ScrollToTop()
		{
			// Waits frame by frame until the gifts list reports scroll position 0.
			this.listViewFacebook.ScrollTo(0f, false);
			while (this.listViewFacebook.ScrollPosition != 0f) {
				yield return 0;
			}
		}

		private void RemoveRequestAndRefresh(BFGServices.Request request)
		{
			this.RemoveRequest(request);
			this.RefreshItems();
		}

		private void BtnCancelClick()
		{
			// Ignored while an accept animation runs; the Android back button closes regardless.
			if (acceptingAnimation > 0) {
				return;
			}
			Close();
		}

		private IEnumerator<object> StartAcceptResourceAnimationTask(Widget slot, BFGServices.Request request, ChestBonus reward)
		{
			// With a map present, the gifts list is scrolled to the top before the resource
			// animation starts.
			if (this.map != null) {
				yield return this.ScrollToTop();
			}

			ResourceBuildingType gotResource = ResourceBuildingType.None;
			// Tech maps to Industrial; coins and other types stay None.
			switch (reward.Type) {
				case ChestBonusType.Art: gotResource = ResourceBuildingType.Art; break;
				case ChestBonusType.Tech: gotResource = ResourceBuildingType.Industrial; break;
				case ChestBonusType.Science: gotResource = ResourceBuildingType.Science; break;
			}

			// Helper gifts notify the owner immediately with no animation; others pass the
			// notification to the animation to fire at its layer-change marker or after the coin
			// flight.
			if (request.IsRequestFromHelper) {
				this.onResourceGiftAccepted?.Invoke(gotResource);
				RemoveRequestAndRefresh(request);
			} else {
				var c = The.Progress.GetCurrentCity();
				Action action = delegate() {
					this.onResourceGiftAccepted?.Invoke(gotResource);
				};
				RunResourceAcceptingAnimation(action, slot, reward);
				RemoveRequestAndRefresh(request);
			}
		}

		private void RefreshResources(bool immediate = false)
		{
			// immediate true sets the counters directly; false lets ScoreUpdater animate towards
			// the new values.
			voucherCounter.Set(The.Progress.Vouchers, immediate);
			goldCounter.Set(The.Progress.Gold, immediate);
		}

		/**
 * Animation where widget inside number Y flies to left panel, then icon in panel is flashing.
 * After flying finished, item counter animates from current to current + item.Count. Then onFinish is called.
 */
		private void RunGiftsAcceptingAnimation(Widget item, int count, ChestBonus reward, System.Action onFinish = null)
		{
			// With no reward, onFinish is not called, so a caller waiting on it would keep
			// waiting.
			if (reward == null) {
				return;
			}

			// The gift icon's world position becomes the start point of the flight.
			var itemPos = item["GiftGroup"].CalcPositionInSpaceOf(The.World);
			FlyGift(itemPos, reward, count, delegate() {
				onFinish.SafeInvoke();
			});
			// Counters start updating 0.2 s after the flight begins, not after it lands.
			RunWithDelay(0.2f, delegate() {
				RefreshResources(false);
			});
		}

		private void RunResourceAcceptingAnimation(System.Action acceptAction, Lime.Widget slot, ChestBonus reward)
		{
			// Without a map, coins fly GetCoinAnimationCount icons and run the action after
			// landing; other resources run the action at once.
			if (map == null) {
				if (reward.Type == ChestBonusType.Coins) {
					int count = GetCoinAnimationCount(reward);
					RunGiftsAcceptingAnimation(slot, count, reward, acceptAction);
				} else {
					acceptAction.SafeInvoke();
				}
				return;
			}

			var flyingRes = map.Root["FlyingResources"];
			var resBar = map.Root["ResBar"];
			var hudBack = map.Root["HUDBarSmallGroup"];
			var msgGroup = map.Root["MessagesGroup"];
			if (The.Application.NonSocialMode) {
				msgGroup.Visible = false;
			}
			// Original layers are kept so ChangeLayersBack can restore them; the HUD layer is
			// restored there too though nothing here changes it.
			int panelLayer = flyingRes.Layer;
			int splinesLayer = resBar.Layer;
			int messagesLayer = msgGroup.Layer;
			int hudBackLayer = hudBack.Layer;
			// Held from here until the ChangeLayersBack marker fires in the Accepting animation.
			acceptingAnimation++;

			Root.RunAnimation("Accepting");
			Root.Markers["ChangeLayers"].CustomAction = () => {
				flyingRes.Layer = 24;
				resBar.Layer = 23;
				msgGroup.Layer = 25;

				// The owner's callback runs while the map panels are raised above the dialog.
				acceptAction();
			};
			Root.Markers["ChangeLayersBack"].CustomAction = () => {
				flyingRes.Layer = panelLayer;
				resBar.Layer = splinesLayer;
				msgGroup.Layer = messagesLayer;
				hudBack.Layer = hudBackLayer;
				acceptingAnimation--;
			};
		}

		/**
 * Flying gift animaton. After flying and counter animation, onFinish is called.
 */
		private void FlyGift(Vector2 pos, ChestBonus reward, int count, Action onFinish = null)
		{
			// Starts count single flights 0.1 s apart, e.g. count 5 starts at 0, 0.1, 0.2, 0.3 and
			// 0.4 s. unfinished is raised in the loop before any flight can finish, so the RunWhen
			// check cannot see zero too early. With count 0 the finish runs on the next check.
			int unfinished = 0;

			acceptingAnimation++;
			Root["ResInfoGroup"].RunAnimation("Show");

			for (int i = 0; i < count; i++) {
				RunWithDelay(0.1f * i, () => {
					FlyGift(pos, reward, () => unfinished--);
				});

				unfinished++;
			}

			RunWhen(() => unfinished == 0, delegate {
				RunWithDelay(0.3f, () => {
					// The panel hides 0.3 s after the last landing, and only if no other accept
					// animation is running by then.
					if (acceptingAnimation == 0) {
						Root["ResInfoGroup"].RunAnimation("Hide");
					}
				});
				acceptingAnimation--;
				onFinish.SafeInvoke();
			});
		}

		/// <summary>
		/// Picks a flying template and a destination icon from the reward, then clones the template
		/// into the gift panel. The spline start and end are divided by the spline size so they are
		/// relative to it; the end is the destination's centre in panel space. When the flight
		/// stops, the clone is unlinked, the icon plays "Collected", and onFinish runs.
		/// </summary>
		private void FlyGift(Vector2 pos, ChestBonus reward, Action onFinish = null)
		{
			Widget animationIcon = null;
			Widget destBack = null;
			Widget animation = null;

			Widget giftPanel = Root["ResInfo"];
			Widget panelSpline = null;

			//Let's take view of item
			//Let's take flying item depending on reward type
			if (reward.IsBooster || reward.IsPowerUp) {
				string boosterId = reward.Id();
				destBack = giftPanel["Boosters"];
				animationIcon = destBack["Boosters"];
				animation = giftPanel["BoosterFlying"].DeepCloneFast<Widget>();
				animation.Update(0);	//workarounding DeepClone bug
				animation["Prize"].Scale *= 0.7f;
				animation["Prize"].RunAnimation("SingleBooster");
				animation["Prize/BoosterType"].RunAnimation(boosterId);
			} else if (reward.Type == ChestBonusType.Vouchers) {
				destBack = giftPanel["Vouchers"];
				animationIcon = destBack["TravelVoucher"];
				animation = giftPanel["TravelVoucherFlying"].DeepCloneFast<Widget>();
				animation["MarbleGroup"].Scale *= 0.8f;
			} else if (reward.Type == ChestBonusType.Lives) {
				destBack = giftPanel["Boosters"];
				animationIcon = destBack["Boosters"];
				animation = giftPanel["BoosterFlying"].DeepCloneFast<Widget>();
				animation.Update(0);	//workarounding DeepClone bug
				animation["Prize"].Scale *= 0.7f;
				animation["Prize"].RunAnimation("SingleLife");
			} else if (this.GetCoinAnimationCount(reward) > 0) {
				destBack = giftPanel["NotEnoughCoins"];
				animationIcon = destBack["CoinsGroup"];
				animation = giftPanel["CoinFlyEffect"].DeepCloneFast<Widget>();
				animation["Gold1"].Scale *= 1.5f;
				animation.Update(0);
			}


			//If we have found item (else do nothing with animation)
			if (animation != null) {
				animation.Visible = true;

				//Let's setup path for animation
				panelSpline = animation["Spline"];
				panelSpline.Find<SplinePoint>("Start").Position = pos / panelSpline.Size;
				panelSpline.Find<SplinePoint>("End").Position = destBack.CalcTransitionToSpaceOf(giftPanel) * (destBack.Size * 0.5f) / panelSpline.Size;

				giftPanel.AddNode(animation);

				//Workarounding DeepClone's bug with SplinePoint: it doesn't copy subanimators, due which animation of flying point not works
				animation.DeepCloneFast<Widget>();
				animation.Update(0);

				//Running flying anim and counter anim on finish
				animation.RunAnimation("Start");
				animation.AnimationStopped += () => {
					animation.Unlink();
					animationIcon.RunAnimation("Collected");

					onFinish.SafeInvoke();
				};
			} else {
				//Booster not found? Ok run callback
				onFinish.SafeInvoke();
			}
		}

		/// <summary>
		/// The predicate is checked once per frame inside a Root task until it holds.
		/// </summary>
		private void RunWhen(Func<bool> predicate, Action action)
		{
			Root.Tasks.Add(RunWhenTask(predicate, action), null);
		}

		private IEnumerator<object> RunWhenTask(Func<bool> predicate, Action action)
		{
			while (!predicate()) {
				yield return null;
			}
			action();
		}

		private void RunWithDelay(float delay, Action action)
		{
			Root.Tasks.Add(RunWithDelayTask(delay, action), null);
		}

		private IEnumerator<object> RunWithDelayTask(float delay, Action action)
		{
			// Yielding the float makes the task wait that many seconds before running the action.
			yield return delay;
			action.SafeInvoke();
		}
		
		public int GetCoinAnimationCount(ChestBonus value)
		{
			// Every coin reward flies five icons regardless of its amount.
			return 5;
		}
	}
}
