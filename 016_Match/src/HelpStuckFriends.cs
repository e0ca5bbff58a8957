/*
 * Offers a dialog where the player picks up to four friends whose game progress has stalled and
 * sends them extra moves. ShowIfNecessary gates display on an access token and a 24-hour interval
 * stored in application data, then constructs the dialog, which fills its own slots from
 * GetStuckFriends. Each slot starts checked, and stuckFriends is the shared state read by the
 * checkbox handler, the OK-button enabling and both send paths.
 */
using System;
using System.Collections.Generic;
using Lime;
using Match.BFGServices;
using Match.ScreensAndDialogs.SceneElements;
using Match.Social;

namespace Match
{
	public class HelpStuckFriends : Dialog
	{
		private class FriendData
		{
			public SocialUser SocialUser;
			public bool IsChecked;
			public Widget Slot;
		}

		/// <summary>
		/// Holds one entry per shown slot, in slot order; it stays empty when no friend qualified,
		/// which leaves OK disabled.
		/// </summary>
		private List<FriendData> stuckFriends = new List<FriendData>();

		public HelpStuckFriends() : base("Shell/HelpStuckFriends", "Show", Layer.Dialog, true)
		{
			Root["BtnOk"].Clicked = BtnOkClick;
			Root["BtnCancel"].Clicked = BtnCancelClick;

			// Called again here, so the shuffled order may differ from the call in
			// ShowIfNecessary; the limit of 4 matches the Slot01 to Slot04 placeholders.
			var friends = GetStuckFriends(4);
			if (friends.Count > 0) {
				// Picks a layout animation by count, e.g. three friends run Stuck3.
				Root["Win"].RunAnimation(string.Format("Stuck{0}", friends.Count));

				Widget slotPrototype = Root["SlotPrototype"];
				for (int i = 0; i < friends.Count; i++) {
					Widget slot = slotPrototype.DeepCloneFast();
					slot.Position = Vector2.Zero;

					SocialUser user = friends[i];
					IAvatarElement avatar = AvatarElement.Create(slot["Avatar"], user.GameProgress,
						user.AvatarSprite);

					slot["Name"].Text = user.Name;
					((IText)slot["Name"]).OverflowMode = TextOverflowMode.Ellipsis;

					slot["Msg"].Text = "[41]Stuck for {0} days.".Localize(StuckFor(user));
					((IText)slot["Msg"]).OverflowMode = TextOverflowMode.Minify;

					// Index i+1 formatted as 00 yields the names Slot01 to Slot04.
					Root["Slot{0:00}", i+1].AddNode(slot);

					var data = new FriendData {
						SocialUser = user,
						IsChecked = true,
						Slot = slot
					};
					stuckFriends.Add(data);

					slot["Check"].RunAnimation("Checked");
					// data is declared inside the loop, so each lambda toggles its own friend.
					slot["BtnCheck"].Clicked = () => CheckBoxClick(data);
				}
			}
			UpdateOkButtonStatus();
		}

		public static void ShowIfNecessary()
		{
			// Do not run when offline.
			if (The.SocialDatabase.AccessToken == null)
				return;

			bool showAll = The.Application.CommandLineFlags[CommandLineFlag.ShowAllFriendsAsStuck];
			int stuckFriendsCount = GetStuckFriends(4).Count;
			double hoursSinceShow = (TimeServer.GetTime() - The.ApplicationData.HelpStuckFriendsTimestamp).TotalHours;

			// Show every day.
			if (stuckFriendsCount > 0 && (showAll || hoursSinceShow >= 24)) {
				// Stored before opening, so the 24-hour wait restarts even if the dialog is
				// cancelled.
				The.ApplicationData.HelpStuckFriendsTimestamp = TimeServer.GetTime();
				new HelpStuckFriends();
			}
		}

		private void CheckBoxClick(FriendData data)
		{
			data.IsChecked = !data.IsChecked;
			if (data.IsChecked)
				data.Slot["Check"].RunAnimation("Check");
			else
				data.Slot["Check"].RunAnimation("Uncheck");
			UpdateOkButtonStatus();
		}

		private void UpdateOkButtonStatus()
		{
			bool anyIsChecked = false;
			foreach (var i in stuckFriends) {
				if (i.IsChecked) {
					anyIsChecked = true;
					break;
				}
			}
			((Button)Root["BtnOk"]).Enabled = anyIsChecked;
		}

		private static int StuckFor(SocialUser user)
		{
			// A friend with no recorded advance counts as 0 days, which never passes the 5-day
			// threshold.
			if (user.GameProgress.SydneyData.LastProgressAdvanceTimestamp == DateTime.MinValue)
				return 0;
			return (TimeServer.GetTime() - user.GameProgress.SydneyData.LastProgressAdvanceTimestamp).Days;
		}

		/// <summary>
		/// Returns friends that could use help. Returned list can be shorter than maxFriends parameter.
		/// </summary>
		public static List<SocialUser> GetStuckFriends(int maxFriends)
		{
			var result = new List<SocialUser>();
			foreach (var user in The.SocialDatabase.Users) {
				if (user.GameProgress == null)
					continue;

				int stuckFor = StuckFor(user);
				bool isTester = user.GameProgress.SydneyData.Levels.Count >= 12;
				// Accepts 5 to 364 whole days; e.g. 4 days or 400 days is skipped.
				bool isStuckEnough = stuckFor >= 5 && stuckFor < 365;
				bool showAllFriends = The.Application.CommandLineFlags[CommandLineFlag.ShowAllFriendsAsStuck];
				// && binds tighter than ||, so the flag alone admits every friend with progress
				// data.
				if (isTester && isStuckEnough || showAllFriends)
					result.Add(user);
			}
			// Randomizes the order to make stuck friends appear in pseudorandom.
			result.Randomize();
			// Shuffling first makes the kept first maxFriends a random pick among all qualifiers.
			while (result.Count > maxFriends)
				result.RemoveAt(maxFriends);
			return result;
		}

		void BtnOkClick()
		{
			if (Toolbox.IsBFGGiftingEnabled()) {
				var friends = new List<SocialUser>();
				foreach (var i in stuckFriends) {
					if (i.IsChecked)
						friends.Add(i.SocialUser);
				}
				if (friends.Count > 0) {
					// OK is disabled before the request, and the button is passed to the service
					// call.
					Root.SafeEnabled("BtnOk", false);
					BFGServiceManager.SendLocalRequest(SocialRequestType.SendExtraMoves, friends.ToArray(), null, null, null, this, (Button)Root["BtnOk"]);
				}
			} else {
				Root.Tasks.Add(SendMovesTask());
			}
		}

		IEnumerator<object> SendMovesTask()
		{
			// The task yields each checked friend's request in turn and closes the dialog only
			// after the loop ends.
			foreach (var i in stuckFriends) {
				if (i.IsChecked)
					yield return The.SocialManager.SendRequest(SocialRequestType.SendExtraMoves, 0, i.SocialUser.FacebookId, null, false);
			}
			Close();
		}

		void BtnCancelClick()
		{
			Close();
		}

		protected override bool HandleAndroidBackButton()
		{
			BtnCancelClick();
			// Returning true marks the back press as handled after treating it as Cancel.
			return true;
		}
	}
}
