/*
 * Config that pairs an avatar element type with the city that unlocks it.
 */
using System;
using System.CodeDom.Compiler;
using ProtoBuf;
using Yuzu;

namespace Match.Avatars.CityBased
{
    public class CityAvatarElementConfig
    {
        public AvatarElementType Type;
        public City City;
    }
}
