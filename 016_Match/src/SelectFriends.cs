/*
 * A dialog in which the player picks friends to receive a social request or gift, using a friend
 * list that is either passed in or chosen from the social database. The constructor settles the
 * friend list and builds one cloned slot per friend through RefreshSlots. It then checks up to
 * GetMaxRequestCount of them through ToggleFriend. friendDatas holds each slot's friend and
 * checked state, and ToggleFriend enables OK only while between one and the limit are checked. OK
 * either sends one BFG request for all checked friends or runs a task that sends one SocialManager
 * request per friend and then closes. Static helpers pick friends stuck in Sydney and open the
 * dialog for them once 24 hours have passed since it last opened, or when a command-line flag
 * forces it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lime;
using Match.BFGServices;
using Match.ScreensAndDialogs.SceneElements;
using Match.Social;
using Match.Tutorial;
using RainbowDash;

namespace Match
{
	public class SelectFriends : Dialog
	{
		/// <summary>
		/// State for one slot: the friend shown, whether that friend is selected, and the cloned
		/// widget whose Check animation follows IsChecked.
		/// </summary>
		private class FriendData
		{
			public SocialUser SocialUser;

			public bool IsChecked;

			public Widget Slot;
		}

		public enum Type
		{
			AskForLife,
			AskForRes,
			GiftToFriend,
			HelpStuckFriends
		}

		/// <summary>
		/// Sent with every request, and together with useBFG decides whether the daily life-request
		/// limit applies.
		/// </summary>
		private SocialRequestType requestType;

		/// <summary>
		/// Chooses the send path in BtnOkClick and, for AskForLife, turns on the daily limit and
		/// its tutorial; it also raises the default friend count from 4 to
		/// The.Config.FriendsInRequestList.
		/// </summary>
		private bool useBFG;

		/// <summary>
		/// Only passed on to the limit tutorial dialog.
		/// </summary>
		private City? city;

		/// <summary>
		/// Raised by Close before the base dialog closes.
		/// </summary>
		public System.Action Closed;

		private string bfgAlertMsg;

		/// <summary>
		/// Replaced on each RefreshSlots after the old one's content is unlinked.
		/// </summary>
		private ListView listView;

		/// <summary>
		/// Templates taken out of the dialog in the constructor and cloned once per friend for the
		/// current orientation.
		/// </summary>
		private Widget slotPrototypeLandscape;

		private Widget slotPrototypePortrait;

		private List<SocialUser> friends;

		/// <summary>
		/// Matches friends by index once RefreshSlots has run with at least one friend, and stays
		/// empty when there are no friends.
		/// </summary>
		private List<FriendData> friendDatas = new List<FriendData>();

		private Type type;

		/// <summary>
		/// When not zero, slots show elapsed times instead of names, and Ticks switches those times
		/// to raw tick counts.
		/// </summary>
		private StuckValuesMode showStuckValues;

		/// <summary>
		/// Set only by the Cancel button, before the dialog closes.
		/// </summary>
		public bool Cancelled { get; private set; }

        /// <summary>
        /// Keeps users with loaded progress and returns at most maxFriends of them after Randomize
        /// reorders the list. The Sydney filter, which keeps only friends who finished Sydney,
        /// applies only if the local player has finished Sydney too.
        /// </summary>
        public static List<SocialUser> GetRandomFriends(int maxFriends, bool dontAllowSendToFriendsInSydney)
        {
            if (!The.Progress.GetCityData(City.Sydney).IsCityCompleted())
            {
                dontAllowSendToFriendsInSydney = false;
            }
            List<SocialUser> list = new List<SocialUser>();
            foreach (SocialUser user in The.SocialDatabase.Users)
            {
                if (user.GameProgress != null)
                {
                    if (!dontAllowSendToFriendsInSydney || user.GameProgress.GetCityData(City.Sydney).IsCityCompleted())
                    {
                        list.Add(user);
                    }
                }
            }
            // Take caps the reordered list, so 10 eligible friends with maxFriends 4 return 4.
            list.Randomize();
            return list.Take(maxFriends).ToList();
        }

        /// <summary>
        /// Uses the same filter as GetRandomFriends, but the cap keeps the most recently updated
        /// friends and drops those with the oldest progress.
        /// </summary>
        public static List<SocialUser> GetFriendsSortedByUpdateTimestamp(int maxFriends, bool dontAllowSendToFriendsInSydney)
        {
            if (!The.Progress.GetCityData(City.Sydney).IsCityCompleted())
            {
                dontAllowSendToFriendsInSydney = false;
            }
            List<SocialUser> list = new List<SocialUser>();
            foreach (SocialUser user in The.SocialDatabase.Users)
            {
                if (user.GameProgress != null)
                {
                    if (!dontAllowSendToFriendsInSydney || user.GameProgress.GetCityData(City.Sydney).IsCityCompleted())
                    {
                        list.Add(user);
                    }
                }
            }
            // Sorts descending by UpdatedTimeStamp. Friends with equal timestamps end up in no
            // fixed order.
            list.Sort((SocialUser a, SocialUser b) => b.GameProgress.UpdatedTimeStamp.Ticks.CompareTo(a.GameProgress.UpdatedTimeStamp.Ticks));
            return list.Take(maxFriends).ToList();
        }

        /// <summary>
        /// Gives the animation run on both the title group and the caption group; an undefined enum
        /// value throws.
        /// </summary>
        private static string GetAnimForType(Type type)
		{
			switch (type)
			{
			case Type.AskForLife:
				return "AskForLife";
			case Type.AskForRes:
				return "AskForRes";
			case Type.GiftToFriend:
				return "GiftToFriend";
			case Type.HelpStuckFriends:
				return "HelpStuckFriends";
			default:
				throw new ArgumentOutOfRangeException(nameof(type));
			}
		}

		/// <summary>
		/// When friends is null, up to 4 friends are chosen, or The.Config.FriendsInRequestList
		/// with useBFG. Gifts pick them at random and other types by latest update, and the Sydney
		/// filter is asked for only on resource prizes.
		/// </summary>
		public SelectFriends(Type type, PrizeData prize, string bfgAlertMsg, bool useBFG = false, City? city = null, List<SocialUser> friends = null)
			: base("Shell/FBSelectFriendsNEW", "Show", Layer.Dialog, true)
		{
			this.type = type;
			this.city = city;
			requestType = prize.RequestType.Value;
			this.bfgAlertMsg = bfgAlertMsg;
			this.useBFG = useBFG;
			Root["TitleGroup"].RunAnimation(GetAnimForType(type));
			Root["CaptionGroup"].RunAnimation(GetAnimForType(type));
			(Root["Caption"] as IText).OverflowMode = TextOverflowMode.Ellipsis;
			Root["BtnOk"].Clicked = BtnOkClick;
			ShowIconOnButton(prize);
			Root["BtnCancel"].Clicked = BtnCancelClick;
			(Root["Value"] as IText).OverflowMode = TextOverflowMode.Ellipsis;
			if (friends == null)
			{
				int maxFriends = ((!useBFG) ? 4 : The.Config.FriendsInRequestList);
				if (type == Type.GiftToFriend)
				{
					friends = GetRandomFriends(maxFriends, prize.Category == PrizeCategory.Resources);
				}
				else
				{
					friends = GetFriendsSortedByUpdateTimestamp(maxFriends, prize.Category == PrizeCategory.Resources);
				}
			}
			this.friends = friends;
			// Unlinking keeps the templates themselves out of view while RefreshSlots clones them.
			slotPrototypeLandscape = Root["SlotPrototypeLandscape"];
			slotPrototypeLandscape.Unlink();
			slotPrototypePortrait = Root["SlotPrototypePortrait"];
			slotPrototypePortrait.Unlink();
			// RefreshSlots must come first because it fills friendDatas; the loop then checks the
			// first GetMaxRequestCount slots, so 5 friends with 3 life requests left checks slots
			// 0 to 2.
			RefreshSlots();
			int friendsCount = GetMaxRequestCount();
			for (int i = 0; i < friendsCount; i++)
			{
				ToggleFriend(friendDatas[i]);
			}
			// Polls the cheat hotspot on every update of the dialog root.
			Root.Updating += Update;
		}

		private void Update(float dt)
		{
			if (WasCheatsHotSpotClicked())
			{
				ShowCheatsMenu();
			}
		}

		/// <summary>
		/// Cheat menu; the stuck-values item is offered only for HelpStuckFriends, steps the
		/// display mode, wraps back to None after Ticks, and rebuilds the slots.
		/// </summary>
		private void ShowCheatsMenu()
		{
			Menu menu = new Menu(The.World, 31);
			Section section = menu.Section("Main");
			if (type == Type.HelpStuckFriends)
			{
				section.Item("Toggle stuck values", delegate
				{
					showStuckValues = showStuckValues + 1;
					if (showStuckValues > StuckValuesMode.Ticks)
					{
						showStuckValues = StuckValuesMode.None;
					}
					RefreshSlots();
				});
			}
			section.Item("Log all friends", delegate
			{
				// Collects every user with progress, sorts them by time since their last update
				// (most recent first) and writes one row per user.
				List<SocialUser> users = new List<SocialUser>();
				List<TimeSpan> stuckTimes = new List<TimeSpan>();
				List<int> indices = new List<int>();
				List<TimeSpan> friendUpdates = new List<TimeSpan>();
				DateTime now = TimeServer.GetTime();
				for (int j = 0; j < The.SocialDatabase.Users.Count; j++)
				{
					SocialUser socialUser = The.SocialDatabase.Users[j];
					if (socialUser.GameProgress != null)
					{
						TimeSpan stuckTime = StuckFor(socialUser);
						indices.Add(users.Count);
						stuckTimes.Add(stuckTime);
						friendUpdates.Add(now - socialUser.GameProgress.UpdatedTimeStamp);
						users.Add(socialUser);
					}
				}
				// indices is 0 to n-1, so friendValues[i] lines up with users[i], and ordering
				// indices by it sorts users by elapsed time, smallest first.
				long[] friendValues = indices.Select((int i) => (friendUpdates[i].Ticks)).ToArray();
				users = (from i in indices.OrderBy((int i) => (friendValues[i]))
				select users[i]).ToList();
				foreach (SocialUser item in users)
				{
					TimeSpan stuckTime = StuckFor(item);
					TimeSpan sinceUpdate = TimeServer.GetTime() - item.GameProgress.UpdatedTimeStamp;
					Func<TimeSpan, string> format = (TimeSpan time) => $"{time.Days}.{time.Hours}:{time.Minutes}:{time.Seconds}";
					if (showStuckValues == StuckValuesMode.Ticks)
					{
						Debug.Write("|{0,10}|{1,10}|{2,10}|{3,10}|", item.Name, sinceUpdate.Ticks, stuckTime.Ticks, sinceUpdate.Ticks);
					}
					else
					{
						Debug.Write("|{0,10}|{1,10}|{2,10}|{3,10}|", item.Name, format(sinceUpdate), format(stuckTime), format(sinceUpdate));
					}
				}
			});
			Toolbox.AddDebugInfoMenu(menu);
			menu.Show();
		}

		/// <summary>
		/// The null check skips the rebuild while the friend list has not been assigned yet.
		/// </summary>
		protected override void OnOrientationChanged()
		{
			base.OnOrientationChanged();
			if (friends != null)
			{
				RefreshSlots();
			}
		}

		/// <summary>
		/// Rebuilds every slot for the current orientation: portrait uses a vertical list and the
		/// portrait template, landscape a horizontal one. Checked states carry over by index, so
		/// selections survive a rotation.
		/// </summary>
		private void RefreshSlots()
		{
			if (listView != null)
			{
				// Unlinking the old content removes the previous slots before a new ListView takes
				// over the same frame.
				listView.Content.Unlink();
			}
			Frame frame = (Frame)Root["SlotsFrame"];
			listView = new ListView(frame, The.Application.IsPortraitOrientation ? ScrollDirection.Vertical : ScrollDirection.Horizontal)
			{
				ScrollWhenContentFits = false
			};
			List<FriendData> list = new List<FriendData>();
			if (friends.Count > 0)
			{
				Widget widget = (The.Application.IsPortraitOrientation ? slotPrototypePortrait : slotPrototypeLandscape);
				for (int i = 0; i < friends.Count; i++)
				{
					Widget slot = widget.DeepCloneFast();
					SocialUser socialUser = friends[i];
					AvatarElement avatarElement = new AvatarElement(slot["Avatar"], socialUser.GameProgress);
					avatarElement.Texture = socialUser.AvatarTexture;
					// With a cheat display mode on, the name label shows time since last update
					// and time stuck in Sydney instead of the name.
					if (showStuckValues != 0)
					{
						TimeSpan stuckTime = StuckFor(socialUser);
						TimeSpan sinceUpdate = TimeServer.GetTime() - socialUser.GameProgress.UpdatedTimeStamp;
						Func<TimeSpan, string> format = (TimeSpan time) => $"{time.Days}.{time.Hours}:{time.Minutes}:{time.Seconds}";
						if (showStuckValues == StuckValuesMode.Ticks)
						{
							slot["Name"].Text = $"v:{sinceUpdate.Ticks}\ns:{stuckTime.Ticks}\nu:{sinceUpdate.Ticks}";
						}
						else
						{
							slot["Name"].Text = $"v:{format(sinceUpdate)}\ns:{format(stuckTime)}\nu:{format(sinceUpdate)}";
						}
					}
					else
					{
						slot["Name"].Text = socialUser.LocalizedName;
						TruncateBigWords(slot["Name"] as SimpleText);
					}
					// The i < friendDatas.Count test covers the first build, when friendDatas is
					// empty and every slot starts unchecked.
					FriendData data = new FriendData
					{
						SocialUser = socialUser,
						IsChecked = (i < friendDatas.Count && friendDatas[i].IsChecked),
						Slot = slot
					};
					list.Add(data);
					// Sets the mark straight to the carried-over state without going through
					// ToggleFriend, so the OK button is not recomputed here.
					slot["Check"].RunAnimation(data.IsChecked ? "Checked" : "Unchecked");
					// Each closure captures its own data, so a tap toggles only that slot's
					// friend.
					slot["BtnCheck"].DraggableClicked(delegate
					{
						ToggleFriend(data);
					});
					listView.Add(slot);
				}
				// Replaced only when there are friends; with none, friendDatas keeps its empty
				// list.
				friendDatas = list;
			}
			// Portrait fills the parent; landscape shrinks the frame to slot size times slot
			// count, per axis, capped by the parent. For example, 3 slots of 100x120 in a 500x200
			// parent give 300x200. Both center the frame in the parent.
			if (The.Application.IsPortraitOrientation)
			{
				frame.Size = frame.Parent.AsWidget.Size;
				frame.Position = frame.Parent.AsWidget.Size * 0.5f;
			}
			else
			{
				frame.Size = Vector2.Min(frame.Parent.AsWidget.Size, (float)listView.Count * slotPrototypeLandscape.Size);
				frame.Position = frame.Parent.AsWidget.Size * 0.5f;
			}
		}

		/// <summary>
		/// While a word is longer than 5 characters and wider than the label, its last 4 characters
		/// are replaced by an ellipsis, removing one character per pass. For example, Alexander (9)
		/// becomes Alexa... (8), then Alex... (7). Runs of spaces collapse to single spaces when
		/// the words are joined.
		/// </summary>
		private void TruncateBigWords(SimpleText text)
		{
			string[] words = text.Text.Split(new char[1] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			for (int i = 0; i < words.Length; i++)
			{
				string word = words[i];
				for (; word.Length > 5; word = word.Substring(0, word.Length - 4) + "...")
				{
					if (Renderer.MeasureTextLine(text.Font.Instance, word, text.FontHeight).X <= text.Width)
					{
						break;
					}
				}
				words[i] = word;
			}
			text.Text = string.Join(" ", words);
		}

		/// <summary>
		/// False when no friend is checked, including when there are no friends.
		/// </summary>
		public bool IsAnyFriendSelected
		{
			get
			{
				return friendDatas.Any((FriendData data) => data.IsChecked);
			}
		}

		public override void Close()
		{
			Closed.SafeInvoke();
			base.Close();
		}

		/// <summary>
		/// Picks the OK button's reward icon from the prize category, telling resource prizes apart
		/// by animation-name prefix. An unknown resource prefix throws, and the booster
		/// sub-animation is tried only for power-ups.
		/// </summary>
		private void ShowIconOnButton(PrizeData prize)
		{
			Widget node = Root["BtnOk/RewardTemplate"];
			string animation = "";
			switch (prize.Category)
			{
			case PrizeCategory.PowerUp:
				animation = "SingleBooster";
				break;
			case PrizeCategory.Coins:
				animation = "Coins";
				break;
			case PrizeCategory.Resources:
				if (prize.Animation.StartsWith("ResTech"))
				{
					animation = "Tech";
					break;
				}
				if (prize.Animation.StartsWith("ResScience"))
				{
					animation = "Science";
					break;
				}
				if (prize.Animation.StartsWith("ResArt"))
				{
					animation = "Art";
					break;
				}
				throw new Lime.Exception("Invalid resource animation: " + prize.Animation);
			case PrizeCategory.Vouchers:
				animation = "TravelVouchers";
				break;
			case PrizeCategory.Lives:
				animation = "SingleLife";
				break;
			}
			node.RunAnimation(animation);
			node["Value"].Text = prize.ResourceAmount.Localize();
			if (prize.Category == PrizeCategory.PowerUp)
			{
				node["BoosterType"].TryRunAnimation(prize.Animation);
			}
		}

		/// <summary>
		/// Opens when the command-line flag forces it or when at least 24 hours have passed since
		/// the last opening; for example, an opening 30 hours ago qualifies.
		/// </summary>
		public static void ShowHelpStuckFriendsIfNecessary()
		{
			bool forceShow = The.Application.CommandLineFlags[CommandLineFlag.ShowAllFriendsAsStuck];
			double totalHours = (TimeServer.GetTime() - The.ApplicationData.HelpStuckFriendsTimestamp).TotalHours;
			if (forceShow || totalHours >= 24.0)
			{
				ShowHelpStuckFriends();
			}
		}

		/// <summary>
		/// Needs an access token and at least one stuck friend. The timestamp is saved only when
		/// the dialog opens, so an empty result is tried again on the next check. The prize is a
		/// zero-amount ExtraMoves power-up with an empty callback.
		/// </summary>
		public static void ShowHelpStuckFriends()
		{
			if (The.SocialDatabase.AccessToken != null)
			{
				List<SocialUser> stuckFriends = GetStuckFriends(5);
				if (stuckFriends.Count > 0)
				{
					The.ApplicationData.HelpStuckFriendsTimestamp = TimeServer.GetTime();
					The.ApplicationData.Save();
					new SelectFriends(Type.HelpStuckFriends, new PrizeData(0, "ExtraMoves", PrizeCategory.PowerUp, SocialRequestType.SendExtraMoves, delegate
					{
					}), null, Toolbox.IsBFGGiftingEnabled(), null, stuckFriends);
				}
			}
		}

		/// <summary>
		/// Time since the friend last advanced in Sydney; an unset (default) timestamp gives zero,
		/// which keeps that friend outside GetStuckFriends' 5-day window.
		/// </summary>
		private static TimeSpan StuckFor(SocialUser user)
		{
			if (user.GameProgress.GetCityData(City.Sydney).LastProgressAdvanceTimestamp == default(DateTime))
			{
				return TimeSpan.Zero;
			}
			return TimeServer.GetTime() - user.GameProgress.GetCityData(City.Sydney).LastProgressAdvanceTimestamp;
		}

		/// <summary>
		/// Keeps friends stuck for at least 5 but under 365 days, orders them by time since their
		/// last update (most recent first) and takes up to maxFriends. So 8 qualifying friends with
		/// maxFriends 5 give the 5 most recently updated.
		/// </summary>
		private static List<SocialUser> GetStuckFriends(int maxFriends)
		{
			List<SocialUser> stuckFriends = new List<SocialUser>();
			List<TimeSpan> stuckTimes = new List<TimeSpan>();
			List<int> indices = new List<int>();
			List<TimeSpan> friendUpdates = new List<TimeSpan>();
			DateTime time = TimeServer.GetTime();
			for (int i = 0; i < The.SocialDatabase.Users.Count; i++)
			{
				SocialUser socialUser = The.SocialDatabase.Users[i];
				if (socialUser.GameProgress != null)
				{
					TimeSpan timeSpan = StuckFor(socialUser);
					if (timeSpan.TotalDays >= 5.0 && timeSpan.TotalDays < 365.0)
					{
						indices.Add(stuckFriends.Count);
						stuckTimes.Add(timeSpan);
						friendUpdates.Add(time - socialUser.GameProgress.UpdatedTimeStamp);
						stuckFriends.Add(socialUser);
					}
				}
			}
			long[] friendValues = indices.Select((int i) => friendUpdates[i].Ticks).ToArray();
			indices = indices.OrderBy((int i) => friendValues[i]).ToList();
			int start = 0;
			int takeCount = Math.Min(stuckFriends.Count, maxFriends);
			List<SocialUser> result = new List<SocialUser>();
			for (int j = 0; j < takeCount; j++)
			{
				result.Add(stuckFriends[indices[start + j]]);
			}
			return result;
		}

		/// <summary>
		/// With useBFG, slot checkboxes are locked and all checked friends go out in one request
		/// with OK and Cancel disabled; if none are checked, the checkboxes are unlocked again.
		/// Without it, the requests go through SendMovesTask. Nothing happens when the
		/// social-features check fails.
		/// </summary>
		private void BtnOkClick()
		{
			if (!Toolbox.IsSocialFeaturesEnabledForCurrentIOSVersionOrShowAlert())
			{
				return;
			}
			if (useBFG)
			{
				List<SocialUser> list = new List<SocialUser>();
				foreach (FriendData friendData in friendDatas)
				{
					friendData.Slot.SafeEnabled("BtnCheck", enabled: false, 0);
					if (friendData.IsChecked)
					{
						list.Add(friendData.SocialUser);
					}
				}
				if (list.Count > 0)
				{
					Root.SafeEnabled("BtnCancel", enabled: false, 0);
					Root.SafeEnabled("BtnOk", enabled: false, 0);
					BFGServiceManager.SendLocalRequest(requestType, list.ToArray(), bfgAlertMsg, tasks, null, this, (Button)Root["BtnOk"]);
					return;
				}
				foreach (FriendData friendData in friendDatas)
				{
					friendData.Slot.SafeEnabled("BtnCheck", enabled: true, 0);
				}
			}
			else
			{
				tasks.Add(SendMovesTask());
				// OK and Cancel stay disabled while SendMovesTask runs; it closes the dialog once it finishes.
				Root.SafeEnabled("BtnCancel", enabled: false, 0);
				Root.SafeEnabled("BtnOk", enabled: false, 0);
			}
		}

		/// <summary>
		/// Yields each checked friend's request to the task runner in turn, then closes the dialog
		/// after the last one.
		/// </summary>
		private IEnumerator<object> SendMovesTask()
		{
			foreach (FriendData friendData in friendDatas)
			{
				if (friendData.IsChecked)
				{
					yield return The.SocialManager.SendRequest(requestType, 0, friendData.SocialUser.Id, null);
				}
			}
			Close();
		}

		/// <summary>
		/// Flips one friend and recomputes OK, which is enabled only with 1 to limit friends
		/// checked. For example, with a limit of 3, a fourth check disables OK and may show the
		/// limit tutorial, and unchecking one enables it again.
		/// </summary>
		private void ToggleFriend(FriendData data)
		{
			data.IsChecked = !data.IsChecked;
			if (data.IsChecked)
			{
				data.Slot["Check"].RunAnimation("Check");
			}
			else
			{
				data.Slot["Check"].RunAnimation("Uncheck");
			}
			int friendsCount = GetMaxRequestCount();
			List<FriendData> list = friendDatas.Where((FriendData fd) => fd.IsChecked).ToList();
			if (list.Count > friendsCount)
			{
				ShowAskForLifeLimitTutorial(data);
			}
			Root.SafeEnabled("BtnOk", list.Count > 0 && list.Count <= friendsCount, 0);
		}

		/// <summary>
		/// Shown once ever, only for BFG life requests, and highlights the slot that pushed the
		/// count over the limit.
		/// </summary>
		private void ShowAskForLifeLimitTutorial(FriendData highlightTarget)
		{
			if (!useBFG || requestType != SocialRequestType.AskForLife)
			{
				return;
			}
			if (TutorialTypeExtensions.IsShown(TutorialType.AskForLifeLimit))
			{
				return;
			}
			TutorialType.AskForLifeLimit.SetAsShown();
			DateTime lastRequestedLifeDate = The.ApplicationData.LastRequestedLifeDate;
			// Seconds from the last life request to the following midnight, at least 60; a request
			// at 23:30 gives 1800 seconds.
			string formattedTime = Toolbox.GetFormattedTime((long)Math.Max((lastRequestedLifeDate.Date.AddDays(1.0) - lastRequestedLifeDate).TotalSeconds, 60.0));
			NewTutorialDialog(new TutorialData
			{
				Text = "[6527]When the buttons grey out, you've hit the send limit for the day. If you want to send a gift to a different friend, uncheck one of the names you've selected and choose a different friend. Remember, you can send more lives ever {0}!".Localize(formattedTime),
				HighlightPositionFunc = () => highlightTarget.Slot.CalcPositionInSpaceOf(The.World)
			}, city);
		}

		/// <summary>
		/// Usually every listed friend; for BFG life requests it is the smaller of the remaining
		/// daily requests and the friend count, so 2 remaining with 4 friends gives 2.
		/// </summary>
		private int GetMaxRequestCount()
		{
			if (useBFG && requestType == SocialRequestType.AskForLife)
			{
				return Math.Min(The.ApplicationData.GetRemainedLifeRequestCount(), friendDatas.Count);
			}
			return friendDatas.Count;
		}

		/// <summary>
		/// Cancelled is set before Close so that Closed handlers can read it.
		/// </summary>
		private void BtnCancelClick()
		{
			Cancelled = true;
			Close();
		}
	}
}
