/*
 * Turns an avatar element type into its localized display word.
 */
using System;
using Lime;

namespace Match.Avatars
{
    public static class AvatarElementTypeExtensions
    {
        private class InvalidAvatarElementTypeException : Exception
        {
            public InvalidAvatarElementTypeException() : base("Invalid avatar element type exception") { }
        }

        public static string Localize(this AvatarElementType type)
        {
            // Each of the three known types maps to a fixed localization key. Any other value,
            // such as an integer cast to the enum, throws the private exception instead of
            // returning text.
            return type switch
            {
                AvatarElementType.Portrait => "[32222]portrait".Localize(),
                AvatarElementType.Frame => "[32223]frame".Localize(),
                AvatarElementType.Background => "[32224]background".Localize(),
                _ => throw new InvalidAvatarElementTypeException()
            };
        }
    }
}
