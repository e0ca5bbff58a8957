/*
 * Dumps the player's community goal state: the active and availability checks first, then, when
 * progress exists, the goal's fields, the pending reward count and the time until the next update.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Match;
using Match.GameConfig.BlockStatements;

namespace Match.Overlay.Modes
{
    public class CommunityGoal : OverlayMode
    {
        public CommunityGoal() : base("CommunityGoal")
        {
        }

        public override void Update(float delta)
        {
            CommunityGoalProgress communityGoal = The.Progress.CommunityGoalProgress;
            this.AddInfoString($"IsActiveInGameProgress :{Match.CommunityGoal.IsActiveInGameProgress(communityGoal)}");
            this.AddInfoString($"IsAvailableInConfig: {Match.CommunityGoal.IsAvailableInConfig(The.Progress)}");
            // The two checks above run even with null progress; every line below needs a non-null
            // goal.
            if (communityGoal == null)
                return;
            this.AddInfoString($"UnlockRange: {communityGoal.UnlockRange}");
            this.AddInfoString($"GoalName: {communityGoal.GoalName}");
            this.AddInfoString($"Goal {communityGoal.Goal}");
            this.AddInfoString($"TotalContribution {communityGoal.TotalContribution}");
            this.AddInfoString($"PlayerContribution: {communityGoal.PlayerContribution}");
            // Stage contributions are joined with commas, for example 5,0,12.
            this.AddInfoString($"StageContributions: {String.Join<int>(",", (IEnumerable<int>) communityGoal.StageContributions)}");
            this.AddInfoString($"NotYetCommitedContribution: {communityGoal.NotYetCommitedContribution}");
            this.AddInfoString($"ProcessingContribution: {communityGoal.ProcessingContribution}");
            // Counts only entries whose value has at least one element; null entries or values are
            // not counted, and null pending rewards print an empty value.
            this.AddInfoString($"PendingRewards: {communityGoal.PendingRewards?.Count(r => r?.Value?.Any() == true)}");
            this.AddInfoString($"LastUpdate: {communityGoal.LastUpdateTime}");
            // The seconds left are wrapped in a TimeSpan before formatting.
            this.AddInfoString($"TimeToNextUpate: {Toolbox.GetFormattedTime(TimeSpan.FromSeconds(Match.CommunityGoal.GetSecondsLeftToNextUpdate(communityGoal)), true, false, false)}");
        }
    }
}
