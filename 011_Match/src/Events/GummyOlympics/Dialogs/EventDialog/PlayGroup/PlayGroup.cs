/*
 * Builds one competition card from a widget tree. It wires the state, trophy, competition,
 * highlight and progress animations, and sets up buttons that put events carrying the competition
 * name into a shared queue. The trophy state comes from the event's last earned cup for this
 * competition, and the card starts hidden. A tap-to-play timer, running as a task on the root,
 * switches the card back to its completed state after three seconds unless SetState stops the
 * timer first.
 */
using System.Collections.Generic;
using System.Linq;
using Match.BuildYourIsland;
using Match.BuildYourIsland.Animations;
using Match.Events.GummyOlympics.Dialogs.Common;
using Match.Events.GummyOlympics.Dialogs.EventStuff;
using Match.Events.GummyOlympics.Dialogs.EventStuff.Trophy;
using Lime;
using Yuzu;

namespace Match.Events.GummyOlympics.Dialogs.EventDialog.PlayGroup
{
	public class PlayGroup : ILockableUIElement
	{
		public ShowHide ShowHideAni { get; }
		public ShowHideFinalPlayButtonAnimation ShowHideFinalPlayButton { get; }
		public StateAnimation StateAnimation { get; }
		public TrophyTierAnimation TrophyTierAnimation { get; }
		CompetitionAnimation CompetitionAnimation { get; }
		public CompetitionProgressAnimation CompetitionProgressAnimation { get; }
		public HighlightAnimation HighlightAnimation { get; }
		public PlayButton PlayButton { get; }
		public LockButton LockButton { get; }
		public PlayGroupButton FadeInfoButton { get; }
		public TrophyInfoButton TrophyInfoButton { get; }
		public PlayGroupProgressBar ProgressBar { get; }
			
		public StateAnimation.State State => StateAnimation.CurrentState;
		/// <summary>
		/// Only the play and info buttons count here. The lock and trophy buttons are never locked
		/// through this group.
		/// </summary>
		public bool IsLocked => lockableUIElements.All(item => item.IsLocked);
		/// <summary>
		/// The timer task is non-null from StartTapToPlayTimer until it is stopped or finishes.
		/// </summary>
		public bool IsTapToPlayActive => tapToPlayTimerTask != null;

		public string Competition { get; }

		private readonly IEnumerable<ILockableUIElement> lockableUIElements;
		private readonly Widget root;
		private Task tapToPlayTimerTask = null;

		public PlayGroup(Widget root, EventQueue eventQueue, string competitionName, GummyOlympicsEvent @event)
		{
			this.root = root;
			ShowHideAni = new ShowHide(root);
			ShowHideFinalPlayButton = new ShowHideFinalPlayButtonAnimation(root["ButtonPlayFinalAnimation/ButtonPlayAnimation"]);
			StateAnimation = new StateAnimation(root);
			CompetitionAnimation = new CompetitionAnimation(root);
			TrophyTierAnimation = new TrophyTierAnimation(root);
			CompetitionProgressAnimation = new CompetitionProgressAnimation(root["CardAnimation"]);
			HighlightAnimation = new HighlightAnimation(root);
			PlayButton = new PlayButton(root["ButtonPlayGroup"], eventQueue, competitionName);
			LockButton = new LockButton(root["LockContainer"], eventQueue, competitionName);
			FadeInfoButton = new PlayGroupButton(root, eventQueue, competitionName);					
			TrophyInfoButton = new TrophyInfoButton(root["ProgressBar"]["MedalButton"], eventQueue, competitionName);								
			ProgressBar = new PlayGroupProgressBar(root["ProgressBar"]);
			var (lastEarnedCup, lastEarnedStreak) = @event.GetLastEarnedCup(competitionName);
			TrophyTierAnimation.SetState(lastEarnedCup, lastEarnedStreak);
			CompetitionAnimation.SetState(competitionName);
			ShowHideAni.Hide(true);
			// Lock and Unlock act on just these two elements.
			lockableUIElements = new List<ILockableUIElement>
			{
				PlayButton,
				FadeInfoButton,
			};

			Competition = competitionName;
		}

		public WaitPredicate AdvanceProgressTo(int value, bool instant = false)
		{
			return ProgressBar.ProgressAnimation.AdvanceProgressTo(value, instant);
		}

		public WaitPredicate SetState(StateAnimation.State state, bool immediately)
		{
			// Any state change cancels a pending tap-to-play timer, so the timer's delayed state
			// switch cannot overwrite the newer state.
			StoptTapToPlayTimer();
			return StateAnimation.SetState(state, immediately);
		}
		
		public void Lock()
		{
			foreach (var element in lockableUIElements)
			{
				element.Lock();
			}
		}

		public void Unlock()
		{
			foreach (var element in lockableUIElements)
			{
				element.Unlock();
			}
		}

		public void StartTapToPlayTimer()
		{
			tapToPlayTimerTask = root.Tasks.Add(TapToPlayTimerTask());
		}
		
		public void StoptTapToPlayTimer()
		{
			if (tapToPlayTimerTask != null)
			{
				root.Tasks.Remove(tapToPlayTimerTask);
				tapToPlayTimerTask = null;
			}
		}

		private IEnumerator<object> TapToPlayTimerTask()
		{
			// The first yield waits three seconds before the state switch.
			yield return 3f;
			SetState(StateAnimation.State.BackToCompleted, immediately: false);
			// SetState has already cleared the reference through StoptTapToPlayTimer. This
			// assignment keeps IsTapToPlayActive false either way.
			tapToPlayTimerTask = null;
		}
	}

	/// <summary>
	/// A play-click event that records which competition was chosen. The name is marked as a Yuzu
	/// member, so it is serialized with the event.
	/// </summary>
	public class PlayButtonClicked : BasicEvent
	{
		[YuzuMember]
		public string CompetitionName { get; private set; }

		public PlayButtonClicked(string competitionName)
		{
			CompetitionName = competitionName;
		}
	}

	public class LockButtonClicked : BasicEventInstanced<LockButtonClicked> { }

	public class PlayButton : ILockableUIElement
	{
		public Widget Root { get; }
		public bool IsLocked => !Root.Enabled;
		public FingerTapAnimation FingerTapAnimation { get; }

		public PlayButton(Widget root, EventQueue queue, string competitionName)
		{
			// Clicks come from the ButtonPlay child, while the finger-tap animation is built on
			// the passed container.
			Root = root["ButtonPlay"];
			Root.Clicked += () => queue.Enqueue(new PlayButtonClicked(competitionName));
			FingerTapAnimation = new FingerTapAnimation(root);
		}

		public void Lock()
		{
			Root.Enabled = false;
		}

		public void Unlock()
		{
			Root.Enabled = true;
		}

	}
}
