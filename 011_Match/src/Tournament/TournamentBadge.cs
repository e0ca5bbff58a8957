/*
 * Drives the tournament badge on the map. InitInternal loads the widget and starts a task that
 * ties the root height to the scaled content height each frame. The badge starts collapsed, with
 * content scale zero and root height zero. ShouldShow and ShouldHide decide visibility from a
 * cached progress state and the kill switch. Update refreshes the timer and rank text every frame
 * and toggles a downloading animation while event assets are missing. It plays one animation per
 * state change, found by comparing the state with previousState. A click queues one tagged task on
 * the map.
 */
using System;
using System.Collections.Generic;
using Lime;

namespace Match.Tournament
{
    public class TournamentBadge : EventBadge<Tournament>
    {
        Widget timerText;
        Widget rankText;
        Widget content;
        State state;
        readonly IMapInternals mapInternals;
        private bool isLoadingAnimationShown;

        /// <summary>
        /// Used as a task tag so that only one click task is queued on the map at a time.
        /// </summary>
        private const string badgeClickedTaskTag = "TournamentBadgeClicked";
        
        protected override BadgeProgress BadgeProgress => @event.Progress?.BadgeProgress;

        /// <summary>
        /// Starting at Invalid means the first Update treats any state other than Invalid as a
        /// change and plays that state's animation.
        /// </summary>
        private State previousState = State.Invalid;

        public bool CanBeShown { get; set; } = true;
        public TournamentBadge(IMapInternals mapInternals, Tournament tournament) : base(tournament)
        {
            InitOnce = false;
            this.mapInternals = mapInternals;
            this.showAni = null;
            if (this.BadgeProgress != null && !this.BadgeProgress.Shown)
            {
                // If we're trying to show the tournament badge for the first time and 
                // the player should be sent to the city map or Sydney then dont show tournament
                if (mapInternals is GlobalMap gm && gm.ShouldGoToSydney() || mapInternals.IsCityMap)
                {
                    // Once false, ShouldShow returns false for every state until something outside
                    // sets CanBeShown again.
                    CanBeShown = false;
                }
            }
        }

        protected override void InitInternal()
        {
            Root = Node.Load<Widget>("Shell/Events/Tournament/Badge", null, false);
            Root.MinMaxSize = Root.Size;
            Root.Visible = false;
            timerText = Root["Timer"];
            rankText = Root["PlayerPosition"];
            content = Root["StickerGroup"];
            // Content starts at zero scale and the root at zero height. Animations that scale the
            // sticker group grow the badge through SizeUpdateTask.
            content.Scale = Vector2.Zero;
            Root.Size = new Vector2(Root.Size.X, 0);
            // Advance(0f) steps the task once right away, so the height is set before the badge is
            // first drawn.
            Root.Tasks.Add(SizeUpdateTask).Advance(0f);
        }

        protected override void OnClick()
        {
            // A click while an earlier click task is still running is ignored.
            if (!mapInternals.Tasks.AnyTagged(badgeClickedTaskTag))
            {
                mapInternals.AddTask(@event.BadgeWidgetClickTask(mapInternals), badgeClickedTaskTag);
            }
        }

        public override bool ShouldHide()
        {
            // This uses the state cached by ShouldShow or Update and does not read progress again.
            return @event.Config.KillSwitch == 1 || !IsVisible(state);
        }

        public override bool ShouldShow()
        {
            if (@event.Config.KillSwitch == 1)
            {
                return false;
            }
            // When Progress is null, the previously cached state is kept.
            if (@event.Progress != null)
            {
                state = @event.Progress.State;
            }
            return CanBeShown && IsVisible(state);
        }
        
        public override void Show()
        {
            // showAni is used only by Update, for ActiveNotRegistered on the first state change.
            if (this.BadgeProgress == null || !this.BadgeProgress.Shown)
            {
                showAni = "ShowFirstTime";
            }

            Shown = true;
            Root.Visible = true;
        }

        public override void ShowImmediately()
        {
            Shown = true;
            Root.Visible = true;
        }

        public override void Hide()
        {
            base.Hide();
            // This records the current state, so the next Update returns early unless the state
            // has moved on, and that state's animation is not replayed.
            previousState = state;
        }

        public override TimeSpan GetTimeLeft()
        {
            return @event.GetTimeLeftToSoftEnd();
        }

        public override void Update(float delta)
        {
            var tournamentProgress = @event.GetTournamentProgress();
            timerText.Text = @event.GetTimeLeftToSoftEndText();
            rankText.Text = tournamentProgress.LocalPlayer.LocalRank.ToString();

            // The flag means "Show" and "Hide" of Downloading each run once per change in asset
            // availability, not every frame.
            if (!isLoadingAnimationShown && !@event.IsAssetsAvailable())
            {
                Root.RunAnimation("Show", "Downloading");
                isLoadingAnimationShown = true;
            }
            else if (isLoadingAnimationShown && @event.IsAssetsAvailable())
            {
                Root.RunAnimation("Hide", "Downloading");
                isLoadingAnimationShown = false;
            }

            state = tournamentProgress.State;

            // The text above updates every frame, but state animations run only on transitions.
            if (state == previousState)
            {
                return;
            }

            switch (state)
            {
                case State.ActiveNotRegistered:
                    var animation = "Show";
                    // On the badge's first Update, a badge never shown before plays
                    // "ShowFirstTime", and an already shown one plays "DefNoSticker". Coming from
                    // another state, it plays "Show".
                    if (previousState == State.Invalid)
                    {
                        animation = showAni ?? "DefNoSticker";
                    }
                    Root.RunAnimation(animation, null);
                    break;
                case State.ActiveAndRegistered:
                    Root.RunAnimation("Def", null);
                    break;
                case State.GracePeriod:
                    Root.RunAnimation("LoadingShow", null);
                    break;
                case State.FinalLeaderboardPending:
                    Root.RunAnimation("LoadingHide", null);
                    // Content plays "Prize" or "NoPrize" depending on whether the local player's
                    // rank is eligible for a reward.
                    if (@event.IsEligibleForReward(tournamentProgress.LocalPlayer.LocalRank, 0))
                    {
                        content.RunAnimation("Prize", null);
                    }
                    else
                    {
                        content.RunAnimation("NoPrize", null);  
                    }
                    break;
                // These states have no animation but still update previousState. Any other enum
                // value throws ArgumentOutOfRangeException.
                case State.Initial:
                case State.UserScorePending:
                case State.RewardPending:
                case State.EndPending:
                case State.Completed:
                case State.Invalid:
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
            
            previousState = state;
        }

        /// <summary>
        /// Initial, EndPending, Completed and Invalid keep the badge hidden.
        /// </summary>
        public bool IsVisible(State s)
        {
            return s == State.ActiveAndRegistered
                   || s == State.ActiveNotRegistered
                   || s == State.FinalLeaderboardPending
                   || s == State.GracePeriod
                   || s == State.RewardPending
                   || s == State.UserScorePending;
        }

        public override bool Equals(object obj)
        {
            if (obj is TournamentBadge badge)
            {
                // The configs are compared by reference, so badges using the test config and the
                // live config are never equal, even if the base comparison matches.
                return base.Equals(badge) && (object)@event.Config == (object)badge.@event.Config;
            }
            return false;
        }

        IEnumerator<object> SizeUpdateTask()
        {
            while (true)
            {
                // The root height follows the content height times its vertical scale. For
                // example, height 100 at scale 0.5 gives 50. The loop never ends and runs once per
                // task update.
                Root.Size = new Vector2(Root.Size.X, (content.Size * content.Scale).Y);
                yield return null;
            }
        }
    }
}
