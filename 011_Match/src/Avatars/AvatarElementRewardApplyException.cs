using System;
using GameTransition.Transitions.CityTransition;
using Lime;
using Match.Analytics;
using Match.BuildYourIsland;
using Match.BuildYourIsland.Animations;
using Match.BuildYourIsland.GameBoard;
using Match.BuildYourIsland.Shop;
using Match.Components;
using Match.IAPStore;
using Match.Onboarding;
using ProtoBuf;
using Yuzu;

namespace Match.Avatars
{
    /// <summary>
    /// Raised when an avatar element reward cannot be applied; the message carries the details.
    /// </summary>
    public class AvatarElementRewardApplyException : Exception
    {
        public AvatarElementRewardApplyException(string msg) : base(msg)
        {
        }
    }
}
