/*
 * Drives the event progress bar. EventProgressBar groups the bar widget, the main reward info
 * button, a show/hide animation and an FX animation under one root. EventProgressBarWidget holds
 * the current and goal values, and on construction sets each "Goal{n}" checkpoint to its
 * competition's state. EventProgressAnimation moves the bar by running markers named after values,
 * so SetGoalAmount must be called before any advance: the goal starts at zero, and any positive
 * value above it throws.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Lime;
using Match.BuildYourIsland.Animations;
using Match.BuildYourIsland.IslandMap.Interface.BottomHud;
using Match.Events.GummyOlympics.Dialogs.Common;
using Match.Events.GummyOlympics.Dialogs.Common.ProgressBar;
using Match.BuildYourIsland;
using Match.Events.GummyOlympics.Dialogs.EventStuff;

namespace Match.Events.GummyOlympics.Dialogs.EventDialog
{
	public class EventProgressAnimation : BasicAnimation
	{
		private readonly EventProgressBarWidget progressBar;

		public EventProgressAnimation(EventProgressBarWidget progressBar)
			: base(progressBar.Root.Animations.Find("Progress"))
		{
			this.progressBar = progressBar;
		}

		/// <summary>
		/// Moves the bar to a value and returns a predicate for the animation's end. Only an upper
		/// bound is checked, and the stored value changes before any animation runs.
		/// </summary>
		public WaitPredicate AdvanceProgressTo(int value, bool instant = false)
		{
			if(value > progressBar.GoalAmount)
				throw new ArgumentException($"Value {value} can't be bigger than goal {progressBar.GoalAmount}");
			var prevValue = progressBar.CurrentValue;
			progressBar.CurrentValue = value;
			if(instant)
			{
				// The instant path jumps to the marker named after the value alone, for example
				// "3", and returns an already completed predicate.
				animation.Run($"{progressBar.CurrentValue}");
				return TaskExtensions.CompletedPredicate;
			}
			// With the previous value at 2 and a new value of 3 this tries the marker "2to3"; if
			// no such marker exists it jumps straight to the marker "3" and waits on that instead.
			if(!animation.TryRun($"{prevValue}to{progressBar.CurrentValue}"))
			{
				animation.Run($"{progressBar.CurrentValue}");
			}
            return animation.WaitForAnimation();
        }
	}
	
	public class EventProgressBar
	{
		EventProgressBarWidget progressBar;
		public EventProgressBarWidget ProgressBar
		{
			get
			{ 
				return progressBar;
			}
		}

		MainRewardInfoButton mainRewardInfoButton;
		public MainRewardInfoButton MainRewardInfoButton
		{
			get
			{ 
				return mainRewardInfoButton;
			}
		}

		public EventProgressAnimation ProgressAnimation => progressBar.ProgressAnimation;

		private ShowHide showHideAni;
		public ShowHide ShowHideAni
		{
			get
			{ 
				return showHideAni;
			}
		}
		
		private ProgressFXAnimation progressFXAnimation;
		public ProgressFXAnimation ProgressFXAnimation
		{
			get
			{ 
				return progressFXAnimation;
			}
		}

		public EventProgressBar(Widget root, EventQueue eventQueue, List<string> competitions)
		{
			progressBar = new EventProgressBarWidget(root["EventProgressBar"], competitions);
			mainRewardInfoButton = new MainRewardInfoButton(root["MainRewardInfoButton"], eventQueue);
			showHideAni = new ShowHide(root);
			// The FX animation is built on the same "EventProgressBar" child as the bar widget,
			// not on the group root.
			progressFXAnimation = new ProgressFXAnimation(root["EventProgressBar"]);
		}

		public void SetGoalAmount(int amount)
		{
			progressBar.SetGoalAmount(amount);
		}
	}

    public class EventProgressBarWidget
    {
        private int currentValue;

        private int goalAmount;

        private readonly Widget root;

        public EventProgressAnimation ProgressAnimation { get; private set; }

        public Widget Root => root;

        public int CurrentValue
        {
            get
            {
                return currentValue;
            }
            set
            {
                if (currentValue != value)
                {
                    currentValue = value;
                }
            }
        }

        public int GoalAmount
        {
            get
            {
                return goalAmount;
            }
            private set
            {
                if (goalAmount != value)
                {
                    goalAmount = value;
                }
            }
        }

        public EventProgressBarWidget(Widget root, List<string> competitions)
        {
            // Root must be set before the animation is created, because the EventProgressAnimation
            // constructor looks up its "Progress" animation through progressBar.Root.
            this.root = root;
            ProgressAnimation = new EventProgressAnimation(this);

			// Checkpoints are matched to competitions by position: competition i drives the child
			// "Goal{i+1}", so the widget needs at least as many Goal children as there are
			// competitions.
			for(int i = 0; i < competitions.Count; i++)
			{
				var goalCheckpoint = new CompetitionAnimation(Root[$"Goal{i + 1}"]);
                goalCheckpoint.SetState(competitions[i]);
            }
        }

        public void SetGoalAmount(int amount)
        {
            GoalAmount = amount;
        }
    }
}
