/*
 * Shows a dialog where the player picks friends to send a social request to, such as asking for a
 * life or resources, sending a gift or helping stuck friends. The constructor takes the friend
 * list it is given, or builds one from the social database. It then detaches the slot prototypes,
 * builds one slot per friend in RefreshSlots, and pre-checks the first friends up to the request
 * limit through ToggleFriend. The OK button queues one messaging task per checked friend and
 * closes the dialog. Static helpers decide when the help-stuck-friends dialog is due, open it and
 * restart its 24-hour cooldown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lime;
using TravelMatch;
using RainbowDash;
using TravelMatch.Types.Sam;
using Match.Tutorial;
using TravelMatch.Types.Components;
using Match.ScreensAndDialogs.SceneElements;
using Match.Social;

namespace Match
{
	public class SelectFriends : Dialog
	{
		/// <summary>
		/// Per-slot selection state, rebuilt on every RefreshSlots; Slot is the cloned widget that
		/// shows the friend.
		/// </summary>
		private class FriendData
		{
			public SocialUser SocialUser;
			public bool IsChecked;
			public Widget Slot;
		}

		/// <summary>
		/// Picks the title and caption animation names; GiftToFriend also makes the default friend
		/// list random instead of sorted by recency.
		/// </summary>
		public enum Type
		{
			AskForLife,
			AskForRes,
			GiftToFriend,
			HelpStuckFriends,
		};

		public Action Closed;
		private SocialRequestType requestType;
		private City? city;
		private string bfgAlertMsg;
		private ListView listView;
		private Widget slotPrototypeLandscape;
		private Widget slotPrototypePortrait;
		private List<SocialUser> friends;
		private Type type;
		private string location;
		private enum StuckValuesMode
		{
			None,
			Times,
			Ticks
		}

		/// <summary>
		/// Debug toggle; when set, each slot's name text is replaced with stuck diagnostics.
		/// </summary>
		private bool showStuckValues;
		/// <summary>
		/// Makes ShowHelpStuckFriends open the dialog even without an access token or stuck
		/// friends; it is cleared after one use.
		/// </summary>
		public static bool ForceHelpStuckFriendsDialog;

		/// <summary>
		/// Set only by the Cancel button, so closing in any other way leaves it false.
		/// </summary>
		public bool Cancelled { get; private set; }

		/// <summary>
		/// Return friends randomly ordered.
		/// </summary>
		public static List<SocialUser> GetRandomFriends(int maxFriends, bool dontAllowSendToFriendsInSydney)
		{
			// If the local player has not completed Sydney, the Sydney filter is dropped and every
			// friend with progress qualifies.
			if (!The.Progress.GetCityData(City.Sydney).IsCityCompleted()) {
				dontAllowSendToFriendsInSydney = false;
			}

			var movableFriends = new List<SocialUser>();
			foreach (var user in The.SocialDatabase.Users) {
				if (user.GameProgress == null)
					continue;
				if (!dontAllowSendToFriendsInSydney || user.GameProgress.GetCityData(City.Sydney).IsCityCompleted()) {
					movableFriends.Add(user);
				}
			}
			// Shuffle, then take the first maxFriends; fewer friends than that are all returned.
			Toolbox.Randomize(movableFriends);
			return movableFriends.Take(maxFriends).ToList();
		}

		/// <summary>
		/// Returns friends by updated timestamp when last time the user seen.
		/// </summary>
		public static List<SocialUser> GetFriendsSortedByUpdateTimestamp(int maxFriends, bool dontAllowSendToFriendsInSydney)
		{
			if (!The.Progress.GetCityData(City.Sydney).IsCityCompleted()) {
				dontAllowSendToFriendsInSydney = false;
			}

			var result = new List<SocialUser>();
			foreach (var user in The.SocialDatabase.Users.Where(f => f.GameProgress != null)) {
				if (!dontAllowSendToFriendsInSydney || user.GameProgress.GetCityData(City.Sydney).IsCityCompleted()) {
					result.Add(user);
				}
			}
			// Comparing b to a sorts in descending order, so the most recently updated friends
			// come first.
			result.Sort((a, b) => b.GameProgress.UpdatedTimeStamp.CompareTo(a.GameProgress.UpdatedTimeStamp));
			return result.Take(maxFriends).ToList();
		}

		/// <summary>
		/// Maps the dialog type to the animation marker name used by the title and caption groups;
		/// any other value throws.
		/// </summary>
		static string GetAnimForType(Type type)
		{
			switch (type) {
				case Type.AskForLife:
					return "AskForLife";
				case Type.AskForRes:
					return "AskForRes";
				case Type.GiftToFriend:
					return "GiftToFriend";
				case Type.HelpStuckFriends:
					return "HelpStuckFriends";
			}
			throw new ArgumentOutOfRangeException(nameof(type));
		}

		private List<FriendData> friendDatas = new List<FriendData>();
		public SelectFriends(Type type, PrizeData prize, string bfgAlertMsg, string location, City? city = null, List<SocialUser> friends = null)
			: base("Shell/FBSelectFriendsNEW", "Show", Layer.Dialog, false)
		{
			this.type = type;
			this.city = city;
			requestType = prize.RequestType.Value;
			this.bfgAlertMsg = bfgAlertMsg;
			this.location = location;
			Root["TitleGroup"].RunAnimation(GetAnimForType(type));
			Root["CaptionGroup"].RunAnimation(GetAnimForType(type));
			(Root["Caption"] as IText).OverflowMode = TextOverflowMode.Minify;

			Root["BtnOk"].Clicked = BtnOkClick;
			ShowIconOnButton(prize);

			Root["BtnCancel"].Clicked = BtnCancelClick;

			(Root["Value"] as IText).OverflowMode = TextOverflowMode.Minify;

			// The Sydney filter applies only to resource prizes.
			if (friends == null) {
				int maxFriends = The.Config.FriendsInRequestList;
				if (type == Type.GiftToFriend) {
					friends = GetRandomFriends(maxFriends, prize.Category == PrizeCategory.Resources);
				} else {
					friends = GetFriendsSortedByUpdateTimestamp(maxFriends, prize.Category == PrizeCategory.Resources);
				}
			}
			this.friends = friends;

			// The prototypes are unlinked so that only their clones appear in the list.
			slotPrototypeLandscape = Root["SlotPrototypeLandscape"];
			slotPrototypeLandscape.Unlink();

			slotPrototypePortrait = Root["SlotPrototypePortrait"];
			slotPrototypePortrait.Unlink();

			// Must run before the loop below, because friendDatas is filled here.
			RefreshSlots();

			// Every slot starts unchecked, so toggling the first N checks them; with AskForLife, 2
			// requests left and 5 friends, the first 2 are checked.
			int friendsCount = GetMaxRequestCount();
			for (int i = 0; i < friendsCount; i++) {
				ToggleFriend(friendDatas[i]);
			}
		}

		public override void FillDebugMenuItems(Menu menu)
		{
			var debug = menu.Section("Main");
			if (type == Type.HelpStuckFriends) {
				debug.Item("Toggle stuck values", () => { showStuckValues = !showStuckValues; RefreshSlots(); });
			}
			debug.Item("Log all friends", () => {
				var now = TimeServer.GetTime();
				// Lists every friend with progress, most recent first, whether or not they are
				// stuck.
				var stuckUsers = (from f in The.SocialDatabase.Users where f.GameProgress != null orderby f.GameProgress.UpdatedTimeStamp descending select f).ToList();
				foreach (var stuckFriend in stuckUsers) {
					var isStuck = IsStuck(now, stuckFriend);
					Debug.Write($"|{stuckFriend.LocalizedName:10}|{(isStuck ? "stuck" : "not stuck"):10}|{stuckFriend.GameProgress.LastTimeSeen:10}|{stuckFriend.GameProgress.LevelAttemptsStatistics.LastWin:10}|{stuckFriend.GameProgress.LevelAttemptsStatistics.LastFail:10}|{stuckFriend.GameProgress.StuckProgress.LastUnstuck:10}|");
				}
			});
			base.FillDebugMenuItems(menu);
		}

		protected override void OnOrientationChanged()
		{
			base.OnOrientationChanged();
			// Rebuilds the slots with the prototype for the new orientation; check states carry
			// over by index.
			if (friends != null) {
				RefreshSlots();
			}
		}

		void RefreshSlots()
		{
			// Detaches the previous list's content so the rebuilt list replaces it.
			if (listView != null) {
				listView.Content.Unlink();
			}
			var slotFrame = (Frame)Root["SlotsFrame"];
			// Portrait scrolls vertically and landscape horizontally.
			listView = new ListView(slotFrame, The.Application.IsPortraitOrientation ? ScrollDirection.Vertical : ScrollDirection.Horizontal);
			listView.ScrollWhenContentFits = false;
			var now = TimeServer.GetTime();

			var oldFriendDatas = friendDatas;
			var newFriendDatas = new List<FriendData>();
			// With no friends, friendDatas is left as it was.
			if (friends.Count > 0) {
				var slotPrototype = The.Application.IsPortraitOrientation ? slotPrototypePortrait : slotPrototypeLandscape;
				for (int i = 0; i < friends.Count; i++) {
					Widget slot = (Widget)slotPrototype.Clone();
					var friend = friends[i];
					// A friend without progress gets a fresh GameProgress for the avatar only.
					AvatarElement.Create(slot["Avatar"], friend.GameProgress ?? new GameProgress(), friend.AvatarSprite);
					if (showStuckValues) {
						var isStuck = IsStuck(now, friend);
						slot["Name"].Text = $"{friend.LocalizedName}\n{(isStuck ? "stuck" : "not stuck")}\n"
									+ $"LTS:{friend.GameProgress.LastTimeSeen}\n"
									+ $"LW:{friend.GameProgress.LevelAttemptsStatistics.LastWin}\n"
									+ $"LF:{friend.GameProgress.LevelAttemptsStatistics.LastFail}\n"
									+ $"LU:{friend.GameProgress.StuckProgress.LastUnstuck}\n";
					} else {
						slot["Name"].Text = friend.LocalizedName;
						TruncateBigWords(slot["Name"] as SimpleText);
					}
					// The check state is copied by position from the previous slots; the friend
					// list does not change between refreshes, so the selection survives rotation.
					var data = new FriendData {
						SocialUser = friend,
						IsChecked = i < oldFriendDatas.Count && oldFriendDatas[i].IsChecked,
						Slot = slot
					};
					newFriendDatas.Add(data);
					slot["Check"].RunAnimation(data.IsChecked ? "Checked" : "Unchecked");
					// The closure captures this slot's own FriendData.
					slot["BtnCheck"].DraggableClicked(() => ToggleFriend(data));
					listView.Add(slot);
				}
				this.friendDatas = newFriendDatas;
			}

			// Applies the orientation layout first, so the parent sizes read below match the
			// current orientation.
			slotFrame.Parent.Parent.Components.Get<OrientationComponent>().ApplyOrientation();

			if (The.Application.IsPortraitOrientation) {
				slotFrame.Size = slotFrame.Parent.AsWidget.Size;
				slotFrame.Position = slotFrame.Parent.AsWidget.Size * 0.5f;
			} else {
				// Landscape shrinks the frame to fit the slots, capped by the parent: 3 slots 100
				// wide give a 300-wide frame, centred.
				slotFrame.Size = Vector2.Min(
					slotFrame.Parent.AsWidget.Size,
					listView.Count * slotPrototypeLandscape.Size
				);
				slotFrame.Position = slotFrame.Parent.AsWidget.Size * 0.5f;
			}
		}

		/// <summary>
		/// Any word longer than 5 characters that measures wider than the whole text box loses its
		/// last 4 characters and gains "...". That is one character less per pass, repeated until
		/// it fits or is 5 long; a 12-character word becomes 11, then 10. Words are rejoined with
		/// single spaces.
		/// </summary>
		void TruncateBigWords(SimpleText text)
		{
			var words = text.Text.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			for (int i = 0; i < words.Length; i++) {
				string word = words[i];
				while (word.Length > 5) {
					if (text.Font.MeasureTextLine(word, text.FontHeight).X > text.Width)
						word = word.Substring(0, word.Length - 4) + "...";
					else
						break;
				}
				words[i] = word;
			}
			text.Text = string.Join(" ", words);
		}

		public bool IsAnyFriendSelected
		{
			get { return friendDatas.Any(data => data.IsChecked); }
		}

		public override void Close()
		{
			// Listeners are told before the base close runs.
			Closed.SafeInvoke();
			base.Close();
		}

		private void ShowIconOnButton(PrizeData prize)
		{
			// Picks the reward icon from the prize category; resources are matched by the prefix
			// of their animation, and an unknown prefix throws.
			var template = (Widget)Root["BtnOk/RewardTemplate"];
			var anim = "";
			switch (prize.Category) {
				case PrizeCategory.PowerUp:
					anim = "SingleBooster";
					break;
				case PrizeCategory.Coins:
					anim = "Coins";
					break;
				case PrizeCategory.Resources:
					if (prize.Animation.StartsWith("ResTech"))
						anim = "Tech";
					else if (prize.Animation.StartsWith("ResScience"))
						anim = "Science";
					else if (prize.Animation.StartsWith("ResArt"))
						anim = "Art";
					else
						throw new Exception("Invalid resource animation: " + prize.Animation);
					break;
				case PrizeCategory.Vouchers:
					anim = "TravelVouchers";
					break;
				case PrizeCategory.Lives:
					anim = "SingleLife";
					break;
			}
			template.RunAnimation(anim);
			// The amount is shown for every category.
			template["Value"].Text = prize.ResourceAmount.Localize();
			// If booster, show image.
			if (prize.Category == PrizeCategory.PowerUp)
				template["BoosterType"].TryRunAnimation(prize.Animation);
		}

		/// <summary>
		/// True when the command-line flag is set or 24 hours have passed since the dialog was last
		/// shown, and also an access token exists and at least one friend is stuck.
		/// </summary>
		public static bool ShouldShowsstuckFriendsDialog()
		{
			bool forceAsUnstucked = The.Application.CommandLineFlags[CommandLineFlag.ShowAllFriendsAsStuck];
			bool showStuckFriendsPopUp = (TimeServer.GetTime() - The.ApplicationData.HelpStuckFriendsTimestamp).TotalHours >= 24;
			if (forceAsUnstucked || showStuckFriendsPopUp) {
				if (The.SocialDatabase.AccessToken != null) {
					var stuckFriends = GetStuckFriends(5);
					if (stuckFriends.Count > 0)
						return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Returns null when there is nothing to show. Otherwise it saves the current time so the
		/// 24-hour check restarts, and opens the dialog for up to 5 stuck friends with an
		/// extra-moves booster request.
		/// </summary>
		public static Dialog ShowHelpStuckFriends()
		{
			if (The.SocialDatabase.AccessToken != null || ForceHelpStuckFriendsDialog) {
				var stuckFriends = GetStuckFriends(5);
				if (stuckFriends.Count > 0 || ForceHelpStuckFriendsDialog) {
					ForceHelpStuckFriendsDialog = false;
					The.ApplicationData.HelpStuckFriendsTimestamp = TimeServer.GetTime();
					The.ApplicationData.Save();
					var prizeData = new PrizeData(0, "ExtraMoves", PrizeCategory.PowerUp, SocialRequestType.SendExtraMoves, () => { }, 0);
					return new SelectFriends(Type.HelpStuckFriends, prizeData, null, "help_stuck_friends", null, stuckFriends);
				}
			}
			return null;
		}

		/// <summary>
		/// A friend unseen for over a year is never stuck. A friend is stuck if last seen after
		/// their last unstuck time and absent for longer than the configured span. They are also
		/// stuck if their last unstuck time is older than the span and their days without a win
		/// reach it. With a 3-day span, a friend last seen 4 days ago and unstuck before that
		/// counts as stuck.
		/// </summary>
		public static bool IsStuck(DateTime now, GameProgress progress)
		{
			// we do not want to show super old players on the world map
			if (now - progress.LastTimeSeen > TimeSpan.FromDays(365))
				return false;
			var userBecomesUnstuckIn = The.Config.UserBecomesStuckIn;
			if (progress.StuckProgress.LastUnstuck < progress.LastTimeSeen && now - progress.LastTimeSeen > userBecomesUnstuckIn) {
				return true;
			}
			if (now - progress.StuckProgress.LastUnstuck > userBecomesUnstuckIn && TimeSpan.FromDays(progress.StuckProgress.DaysWithoutWin) >= userBecomesUnstuckIn) {
				return true;
			}
			return false;
		}

		public static bool IsStuck(DateTime now, SocialUser user)
		{
			return IsStuck(now, user.GameProgress);
		}

		private static List<SocialUser> GetStuckFriends(int maxFriends)
		{
			var now = TimeServer.GetTime();
			// Keeps only friends with progress who are stuck, most recently updated first, up to
			// maxFriends.
			var stuckFriends = (from u in The.SocialDatabase.Users where u.GameProgress != null && IsStuck(now, u) orderby u.GameProgress.UpdatedTimeStamp descending select u).Take(maxFriends).ToList();
			return stuckFriends;
		}

		/// <summary>
		/// Disables all checkboxes while the selection is read; if nothing is checked they are
		/// enabled again. Each checked friend gets a request task, then the dialog closes unless it
		/// already has. With messaging disabled it closes without sending, and without a network it
		/// shows the no-internet dialog.
		/// </summary>
		private void BtnOkClick()
		{
			if (Toolbox.IsSocialFeaturesEnabledForCurrentIOSVersionOrShowAlert()) {
				if (Toolbox.IsNetworkAvailable()) {
					if (The.BrainCloud.MessagingEnabled) {
						var selectedIds = new List<SocialUser>();
						foreach (var data in friendDatas) {
							data.Slot.SafeEnabled("BtnCheck", false);
							if (data.IsChecked) {
								selectedIds.Add(data.SocialUser);
							}
						}

						if (selectedIds.Count > 0) {
							Root.SafeEnabled("BtnCancel", false);
							Root.SafeEnabled("BtnOk", false);
							if (The.BrainCloud.MessagingEnabled) {
								foreach (var id in selectedIds) {
									The.World.Tasks.Add(Messaging.SendRequest(id.RaveId, requestType, location));
								}
								if (!IsClosed) {
									Close();
								}
							}
						} else {
							foreach (var data in friendDatas) {
								data.Slot.SafeEnabled("BtnCheck", true);
							}
						}
					} else {
						Close();
					}
				} else {
					new NoInternetConnectionDialog(Layer.Alert);
				}
			}
		}

		/// <summary>
		/// Flips the slot, plays its animation and counts all checked slots. Going over the limit
		/// triggers the tutorial, and OK is enabled only for 1 to limit checks; with a limit of 2,
		/// checking a third friend disables OK.
		/// </summary>
		private void ToggleFriend(FriendData data)
		{
			data.IsChecked = !data.IsChecked;

			if (data.IsChecked) {
				data.Slot["Check"].RunAnimation("Check");
			} else {
				data.Slot["Check"].RunAnimation("Uncheck");
			}

			var friendsCount = GetMaxRequestCount();

			var checkedFriendSettings = friendDatas.Where((fd) => { return fd.IsChecked; }).ToList();
			var checkedFriendCount = checkedFriendSettings.Count;

			if ((checkedFriendCount > friendsCount)) {
				ShowAskForLifeLimitTutorial(data);
			}

			Root.SafeEnabled("BtnOk", checkedFriendCount > 0 && !(checkedFriendCount > friendsCount));
		}

		/// <summary>
		/// Runs only for AskForLife requests and only once ever, because it is marked as shown
		/// before it appears.
		/// </summary>
		void ShowAskForLifeLimitTutorial(FriendData friendToUnselect)
		{
			if (requestType != SocialRequestType.AskForLife) {
				return;
			}

			if (TutorialType.AskForLifeLimit.IsShown()) {
				return;
			}
			TutorialType.AskForLifeLimit.SetAsShown();

			var now = The.ApplicationData.LastRequestedLifeDate;
			// Time left until the midnight after the last life request, at least 60 seconds; a
			// request at 22:30 gives 5400 seconds.
			string formattedTime = Toolbox.GetFormattedTime((long)Math.Max((now.Date.AddDays(1) - now).TotalSeconds, 60d));

			TutorialScene tutorialScene = null;

			var checkButton = friendToUnselect.Slot["BtnCheck"];

			var tutorialInfo = new TutorialInfo {
				Text = "[6527]Remember, you can send more lives ever {0}!".Localize(formattedTime),
				CalcTargetPoint = () => {
					var slot = friendToUnselect.Slot["Check"];
					return slot.CalcPositionInSpaceOf(The.World);
				},
				CloseMode = TutorialCloseMode.ClickThrough,
				Accent = TutorialAccent.Circle,
				SamAnimation = SamAnimation.Talking,
				ReleaseCallback = (_) => {
					checkButton.Input.DerestrictScope();
					checkButton.Clicked -= InnerClosed;
				},
			};

			// To prevent double clicking in case when wee have queue of scenes. Is we don't click popup, it should wait its turn.
			void InnerClosed()
			{
				tutorialScene.Close(immediate: false);
			}

			tutorialScene = ShowTutorialScene(tutorialInfo, city, null);

			// Input is limited to this slot's check button, and clicking it closes the tutorial;
			// the release callback undoes both.
			checkButton.Input.RestrictScope();
			checkButton.Clicked += InnerClosed;
		}

		/// <summary>
		/// AskForLife is capped by the remaining life requests and the slot count; other request
		/// types allow every slot.
		/// </summary>
		private int GetMaxRequestCount()
		{
			if (requestType == SocialRequestType.AskForLife) {
				return Math.Min(The.ApplicationData.GetRemainedLifeRequestCount(), friendDatas.Count);
			} else {
				return friendDatas.Count;
			}
		}

		/// <summary>
		/// Marks the dialog as cancelled before closing, so listeners to Closed can tell it apart.
		/// </summary>
		private void BtnCancelClick()
		{
			Cancelled = true;
			Close();
		}
	}
}
