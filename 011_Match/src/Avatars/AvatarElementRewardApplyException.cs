/*
 * An exception that carries only a message, for signalling that an avatar element reward could not
 * be applied.
 */
using System;
using Lime;
using Match.Analytics;
using Match.BuildYourIsland;
using Match.BuildYourIsland.Animations;
using Match.Components;
using ProtoBuf;
using Yuzu;

namespace Match.Avatars
{
    public class AvatarElementRewardApplyException : Exception
    {
        public AvatarElementRewardApplyException(string msg) : base(msg)
        {
        }
    }
}
