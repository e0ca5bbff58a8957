/*
 * Picks which invite/connect call-to-action group to show, based on social connection, config
 * switches, player cohort, progress flags and a cooldown since the last invite. UpdateTask polls
 * the connection, recomputes the enable flags when it changes and calls RefreshTask, which hides
 * the old group, shows the new one and logs a "shown" event. ShowInviteFriendsPopupTask runs the
 * popup and, on a successful invite, records the time, grants the one-time reward and saves.
 * buttonsLocked is set while these transitions run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lime;

namespace Match
{
	class InviteFriendsCTAController
	{
		enum State
		{
			None,
			ConnectWithFriends1,
			ConnectWithFriends2,
			FreeGift,
			FreeLife
		}

		State state;
		bool connected;
		bool connectWithFriendsCTAEnabled;
		bool inviteFriendsCTAEnabled;
		Widget connectWithFriendsGroup1;
		Widget connectWithFriendsGroup2;
		Widget freeGiftGroup;
		Widget freeLifeGroup;

		TaskList tasks;
		bool buttonsLocked;
		string place;
		public Action OnRewardTaken;
		public static bool ForceEnabled = false;

		public InviteFriendsCTAController(Widget dialogRoot, string place, TaskList tasks = null)
		{
			// The four groups are looked up, kept as fields and unlinked from the dialog; a group
			// that is missing stays null, and GetGroupForState then returns null for its state.
			this.tasks = tasks ?? dialogRoot.Tasks;
			this.place = place;
			if (dialogRoot.TryFind<Widget>("ConnectWithFriendsGroup1", out connectWithFriendsGroup1))
			{
				connectWithFriendsGroup1.UnlinkAndDispose();
			}
			if (dialogRoot.TryFind<Widget>("ConnectWithFriendsGroup2", out connectWithFriendsGroup2))
			{
				connectWithFriendsGroup2.UnlinkAndDispose();
			}
			if (dialogRoot.TryFind<Widget>("FreeGiftGroup", out freeGiftGroup))
			{
				freeGiftGroup.UnlinkAndDispose();
			}
			if (dialogRoot.TryFind<Widget>("FreeLifeGroup", out freeLifeGroup))
			{
				freeLifeGroup.UnlinkAndDispose();
			}
		}

		IEnumerator<object> UpdateTask()
		{
			connected = The.SocialDatabase.AccessToken != null;
			ConnectionStatusChanged();
			bool prevConnected = connected;
			while (true)
			{
				yield return RefreshTask();
				yield return null;
				connected = The.SocialDatabase.AccessToken != null;
				if (connected != prevConnected)
				{
					ConnectionStatusChanged();
					prevConnected = connected;
				}
			}
		}

		void ConnectionStatusChanged()
		{
			var raveId = Toolbox.GetRaveID();
			connectWithFriendsCTAEnabled = CheckConnectWithFriendsCTAEnabled(raveId);
			inviteFriendsCTAEnabled = CheckInviteFriendsCTAEnabled(raveId);
		}

		IEnumerator<object> RefreshTask()
		{
			var newState = CheckState();
			// An unchanged state skips the animations and the analytics event.
			if (newState == state)
			{
				yield break;
			}

			buttonsLocked = true;
			try
			{
				var previousGroup = GetGroupForState(state);
				if (previousGroup != null)
				{
					previousGroup.RunAnimation("Hide");
					yield return previousGroup;
				}
				var newGroup = GetGroupForState(newState);
				if (newGroup != null)
				{
					newGroup.RunAnimation("Show");
					yield return newGroup;
				}
				state = newState;
				if (state != State.None)
				{
					// The event name is the enum member name, for example "FreeGift".
					Kontagent.FireEvent(Enum.GetName(typeof(State), state), 1, 1, "CTA", "shown", place);
				}
			}
			finally
			{
				buttonsLocked = false;
			}
		}

		/// <summary>
		/// The cooldown overrides everything. A connected player sees invite states, FreeGift until
		/// the reward is taken and FreeLife after. A disconnected player sees connect states split
		/// by the life reward flag.
		/// </summary>
		State CheckState()
		{
			if (IsFrozen())
			{
				return State.None;
			}
			if (connected && inviteFriendsCTAEnabled)
			{
				if (!The.Progress.InviteFriendsRewardTaken)
				{
					return State.FreeGift;
				}
				return State.FreeLife;
			}
			if (!connected && connectWithFriendsCTAEnabled)
			{
				if (!The.Progress.IsFacebookRewardLifeAchieved)
				{
					return State.ConnectWithFriends1;
				}
				return State.ConnectWithFriends2;
			}
			return State.None;
		}

		bool IsFrozen()
		{
			// True while fewer than InviteFriendsTimeInterval seconds have passed since the last
			// invite.
			return (TimeServer.GetTime() - The.Progress.LastFriendInvationTime).TotalSeconds < The.Config.InviteFriendsTimeInterval;
		}

		Widget GetGroupForState(State state)
		{
			switch (state)
			{
				case State.ConnectWithFriends1:
					return connectWithFriendsGroup1;
				case State.ConnectWithFriends2:
					return connectWithFriendsGroup2;
				case State.FreeGift:
					return freeGiftGroup;
				case State.FreeLife:
					return freeLifeGroup;
				default:
					return null;
			}
		}

		void ShowInviteFriendsPopup()
		{
			// Advance(0) starts the task right away instead of waiting for the next update.
			tasks.Add(ShowInviteFriendsPopupTask()).Advance(0);
		}

		IEnumerator<object> ShowInviteFriendsPopupTask()
		{
			buttonsLocked = true;
			try
			{
				// Captured before the popup opens so the completed or dismissed event reports the
				// state the player acted on.
				var stateForKT = state;
				ChestBonus reward = state == State.FreeGift ?
					The.Config.InviteFriendsReward.TryGenerateBonus(true) : null;
				var popup = new FreeGiftPopup(reward);
				yield return popup.WaitForDisappear();
				if (popup.FriendsInvited)
				{
					The.Progress.LastFriendInvationTime = TimeServer.GetTime();
					if (reward != null)
					{
						yield return new RewardDialogs.New.RandomRewardDialog(new List<ChestBonus> { reward },
							RewardDialogs.RewardDialog.BoxType.Super).WaitForDisappear();
						reward.Apply(The.Progress);
						The.Progress.InviteFriendsRewardTaken = true;
						if (OnRewardTaken != null)
						{
							OnRewardTaken();
						}
					}
					The.ApplicationData.Save();
					Kontagent.FireEvent(Enum.GetName(typeof(State), stateForKT), 1, 1, "CTA", "completed", place);
				}
				else
				{
					Kontagent.FireEvent(Enum.GetName(typeof(State), stateForKT), 1, 1, "CTA", "dismissed", place);
				}
			}
			finally
			{
				buttonsLocked = false;
			}
		}

		static bool CheckInviteFriendsCTAEnabled(string raveID)
		{
			return IsCTAEnabled(raveID, The.Config.InviteFriendsEnabled, The.Config.InviteFriendsMinLevel, The.Config.InviteFriendsCohorts);
		}

		static bool CheckConnectWithFriendsCTAEnabled(string raveID)
		{
			return IsCTAEnabled(raveID, The.Config.ConnectWithFriendsEnabled, The.Config.ConnectWithFriendsMinLevel, The.Config.ConnectWithFriendsCohorts);
		}

		/// <summary>
		/// ForceEnabled bypasses every check. Otherwise the feature must be on, level minLevel - 1
		/// must be unlocked in Sydney and the ID non-empty. A non-null cohort list must contain the
		/// ID's last character, compared case-insensitively; for example, an ID ending "A" passes
		/// with cohorts {'a', 'b'}. A null list admits everyone.
		/// </summary>
		static bool IsCTAEnabled(string raveID, int enabled, int minLevel, char[] cohorts)
		{
			if (ForceEnabled)
			{
				return true;
			}
			if (enabled == 0)
			{
				return false;
			}
			if (!The.Progress.GetCityData(City.Sydney).IsLevelUnlocked(minLevel - 1, -1))
			{
				return false;
			}
			if (raveID == "")
			{
				return false;
			}
			char lastDigit = char.ToLower(raveID[raveID.Length - 1]);
			if (cohorts != null && !cohorts.Any(ch => char.ToLower(ch) == lastDigit))
			{
				return false;
			}
			return true;
		}
	}
}
