/*
 * Drives the passport button on a map UI widget. It forwards the inner "BtnPassport" clicks
 * through the Clicked event and applies a VIP skin when an event allows it. Every frame it swaps
 * the icon between locked and unlocked and the state between ready and downloading. On demand it
 * totals pending items into a counter badge: unclaimed city rewards, an unclaimed daily calendar
 * reward, puzzle badges and unseen avatar elements. RefreshPassportIcon caches the child widgets
 * on its first call, and RefreshRewardsCount relies on that cache, so the icon must be refreshed
 * at least once before the count.
 */
using Lime;
using System;
using System.Linq;
using Match.PuzzleEvent;
using Match.Tutorial;

namespace Match.Components
{
	[UpdateStage(typeof(PostEarlyUpdateStage))]
	public class PassportBehaviourComponent : BehaviorComponent
	{
		private Widget passportGroup;
		private Widget passportIcoGroup;
		private Widget passportStateGroup;
		private Widget passportRewardGroup;
		private Widget passportHighlightGroup;
		private bool passportIcoHighlighted;
		private TravelMatch.Types.Components.MapUi.PassportComponent passportComponent;

		public event Action Clicked;

		/// <summary>
		/// Unhooks the click handler from the previous owner's button before hooking the new one,
		/// so that a moved component never keeps a handler on a widget it has left.
		/// </summary>
		protected override void OnOwnerChanged(Node oldOwner)
		{
			if (oldOwner != null)
			{
				oldOwner.AsWidget["BtnPassport"].Clicked -= OnBtnClicked;
			}
			if (Owner != null)
			{
				// GetOrAdd reuses a PassportComponent already on the owner instead of adding a
				// duplicate.
				passportComponent = Owner.Components.GetOrAdd<TravelMatch.Types.Components.MapUi.PassportComponent>();
				Owner.AsWidget["BtnPassport"].Clicked += OnBtnClicked;
				RefreshSkin();
			}
		}
		
		public void RefreshSkin()
		{
			if (The.EventManager.VIPAccount.SpinTheWheelEvent.MayShowPassportSkin)
			{
				Owner?.AsWidget["BtnPassport"].RunAnimation("VIPAccount", "Skin");
			}	
		}
		
		private void OnBtnClicked()
		{
			Clicked?.Invoke();
		}
		
		/// <summary>
		/// Runs at the post-early update stage declared on the class, so the icon follows progress
		/// changes every frame.
		/// </summary>
		protected override void Update(float dt)
		{
			RefreshPassportIcon();
		}

		public void RefreshPassportIcon()
		{
			// The child widgets are looked up once, lazily, because Owner is only known after
			// attachment; later calls reuse the cached references.
			if (passportGroup == null)
			{
				passportGroup = Owner.AsWidget;
				passportRewardGroup = passportGroup["CounterGroup"];
				passportIcoGroup = passportGroup["IcoGroup"];
				passportStateGroup = passportGroup["State"];
				passportHighlightGroup = passportGroup["Highlight"];
			}
			if (!The.Progress.ShouldSuppressPassports())
			{
				// The animation is run only when it differs from the current one, so the icon is
				// not restarted on every frame.
				if (passportIcoGroup.CurrentAnimation != "Unlocked")
				{
					passportIcoGroup.RunAnimation("Unlocked");
				}
				if (Toolbox.IsPassportAvailable())
				{
					passportStateGroup.SwitchAnimation("Def");
				}
				else
				{
					passportStateGroup.SwitchAnimation("Downloading");
				}
			}
			else if (passportIcoGroup.CurrentAnimation != "Locked")
			{
				passportIcoGroup.RunAnimation("Locked");
			}
		}

		public void RefreshRewardsCount()
		{
			if (The.Progress.ShouldSuppressPassports())
			{
				passportRewardGroup.Visible = false;
				return;
			}
			// The calendar adds at most one, and only when it is enabled, unlocked by progress and
			// not yet claimed today.
			var calendarUnclaimed = RewardCalendar.Enabled && RewardCalendar.IsUnlockedByProgress &&
				!RewardCalendar.ClaimedToday();
			var unclaimedCount = GetPassportUnclaimedRewardCount();
			if (calendarUnclaimed)
			{
				unclaimedCount += 1;
			}

			if (The.Config.UseNewPuzzleCollections &&
			    TutorialTypeExtensions.IsShown(TutorialType.PuzzleEventBookmarkTutorial))
			{
				unclaimedCount += GetIndicationsCountForPuzzles();
			}

			// Avatars
			if (The.Config.NewAvatarsEnabled)
			{
				unclaimedCount += AvatarLibrary.UnseenAvatarElementsCount;
			}

			// Example: 2 unclaimed city rewards, an unclaimed calendar day, 1 puzzle badge and no
			// unseen avatars give 4, so the badge shows 4 and the highlight starts.
			var changed = unclaimedCount > 0;
			passportRewardGroup.Visible = changed;

			if (changed)
			{
				passportRewardGroup.Components.Get<TravelMatch.Types.Components.CounterComponent>().SetCount(unclaimedCount);
			}
			passportRewardGroup.Visible = changed;
			// passportIcoHighlighted remembers the last state, so the Start or Stop highlight
			// animation runs only when the badge switches between empty and non-empty.
			if (passportIcoHighlighted != changed)
			{
				passportIcoHighlighted = changed;
				passportHighlightGroup.RunAnimation(passportIcoHighlighted ? "Start" : "Stop");
			}
		}

		private int GetPassportUnclaimedRewardCount()
		{
			// Adds up the unclaimed rewards over every available city; with no cities the sum is
			// zero.
			return Toolbox.EnumerateAvailableCities().Sum(c => CityTools.GetUnclaimedRewardsCount(c));
		}

		private int GetIndicationsCountForPuzzles()
		{
			return PuzzleEventCollectionsConfig.GetPuzzles(The.Progress).Where(data => data.Config.Enable &&
				data.ShouldShowIndicationBadge()).Count();
		}

		public override void Dispose()
		{
			if (Owner != null)
			{
				Owner.AsWidget["BtnPassport"].Clicked -= OnBtnClicked;
			}
		}
	}
}
