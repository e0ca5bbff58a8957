/*
 * Badge for monument statues on the Build Your Island map. It loads its widget and keeps an
 * unseen-activity count indicator current through a never-ending task on the root widget. It is
 * shown only after the monument statue selection tutorial has been shown and at least one statue
 * is unlocked.
 */
using System.Collections.Generic;
using System.Linq;
using Match.BuildYourIsland.Animations;
using Lime;
using Match.Tutorial;

namespace Match.BuildYourIsland.IslandMap.Interface.Badges
{
    public class MonumentsSeparateBadge : EventBadge<BuildYourIsland>
    {
        public IndicationCount IndicationAni { get; private set; }

        public Button Button { get; private set; }

        public MonumentsSeparateBadge(BuildYourIsland @event) : base(@event) { }

        public override System.TimeSpan GetTimeLeft()
        {
            return System.TimeSpan.MaxValue;
        }

        public override void Update(float delta) { }

        protected override void InitInternal()
        {
            Root = Node.Load<Widget>(@event.GetFolderPath() + "/MonumentsSeparateBadge");
            Button = Root[ButtonPath].AsButton;
            IndicationAni = new IndicationCount(Root);
            // The first adjustment is instant, so no animation plays on load.
            RefreshIndication(instant: true);
            Root.Tasks.Add(RefreshIndicationTask);
        }

        private IEnumerator<object> RefreshIndicationTask()
        {
            // Each pass waits for the count adjustment to finish, then yields once more before
            // checking the count again.
            while (true)
            {
                yield return RefreshIndication();
                yield return null;
            }
        }

        public System.Action Clicked;

        protected override void OnClick()
        {
            Clicked?.Invoke();
        }

        /// <summary>
        /// Hides whenever the show conditions fail, so the two answers are always opposite.
        /// </summary>
        public override bool ShouldHide() => !ShouldShow();

        public override bool ShouldShow()
        {
            return TutorialType.BuildYourIslandMonumentStatueSelection.IsShown()
                && (@event.Model.MonumentStatues.Any(s => s.IsUnlocked));
        }

        /// <summary>
        /// The count comes from the economy manager's unseen monument activity for the event model.
        /// </summary>
        public WaitPredicate RefreshIndication(bool instant = false)
            => IndicationAni.AdjustForCount(@event.EconomyManager.GetMonumentSummaryUnseenActivityCount(@event.Model), instant);
    }
}
