/*
 * Avatar element unlocked by completing a city. Its asset path and unlock text come from the
 * config's city and type. It counts as unlocked only when it is enabled and its city is completed.
 */
using Lime;

namespace Match.Avatars.CityBased
{
    public class CityAvatarElementModel : AvatarElementModel
    {
        private readonly CityAvatarElementConfig config;
        /// <summary>
        /// Type Frame and city name X give Shell/Ui/Social/Avatars/Frame/City/X.
        /// </summary>
        public static string GetPath(string city, AvatarElementType type)
        {
            return $"Shell/Ui/Social/Avatars/{type}/City/{city}";
        }

        public override string AssetPath => GetPath(config.City.ToString(), config.Type);

        public override string UnlockMessage =>
            "[32225]Complete {0} to unlock this {1}".Localize(config.City.GetLocalizationName(), config.Type.Localize());

        public override bool IsUnlocked(GameProgress progress) => base.IsUnlocked(progress) && config.City.IsCompleted();

        public override string SeenTypeAnimationName { get; } = "NewIndication";

        public CityAvatarElementModel(CityAvatarElementConfig config, AvatarElementData data) : base(data) => this.config = config;
    }
}
