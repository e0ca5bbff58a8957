/*
 * Reward dialog for a request: uses the given box scene with the plain shade and shows the
 * request's title and message, both localized.
 */
namespace Match.RewardDialogs.New
{
    using System.Collections.Generic;
    using BFGServices;
    using Lime;

    public class RequestRewardDialog : UniversalRewardDialog
    {
        public RequestRewardDialog(string boxPath, Request request, IEnumerable<ChestBonus> rewards) : base(boxPath, "Shell/UiScenes/CoolShadeLess", rewards)
        {
            Title = request.Title.Localize();
            Description = request.Message.Localize();
        }
    }
}
