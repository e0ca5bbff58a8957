/*
 * Holds avatar settings: two category order lists, paid and reward element configs keyed by
 * string, and the Ids of disabled elements, which AvatarElementModel.IsDisabled checks.
 */
using System.Collections.Generic;
using Lime;
using Match.Avatars.Paid;
using Match.Avatars.Reward;
using Match.Tutorial;
using Match.Avatars.CityBased;

namespace Match.Avatars
{
    public class AvatarsConfig
    {
        /// <summary>
        /// SortOrder lists only three categories, while CategoryPriorities ranks all nine, with
        /// Current first and Other last.
        /// </summary>
        public List<AvatarElementCategory> SortOrder = new List<AvatarElementCategory>
        {
            AvatarElementCategory.NewAvailable,
            AvatarElementCategory.NewPaid,
            AvatarElementCategory.Achievable,
        };

        public List<AvatarElementCategory> CategoryPriorities = new List<AvatarElementCategory>
        {
            AvatarElementCategory.Current,
            AvatarElementCategory.NewAvailable,
            AvatarElementCategory.NewPaid,
            AvatarElementCategory.NewAchievable,
            AvatarElementCategory.New,
            AvatarElementCategory.Available,
            AvatarElementCategory.Paid,
            AvatarElementCategory.Achievable,
            AvatarElementCategory.Other,
        };

        /// <summary>
        /// Both dictionaries stay null unless filled in, unlike the lists, which start non-null.
        /// </summary>
        public Dictionary<string, PaidAvatarElementConfig> PaidAvatarElements;

        public Dictionary<string, RewardAvatarElementConfig> RewardAvatarElements;

        /// <summary>
        /// To disable an element, an entry must equal its Id in Name.Type form, such as 01.Frame.
        /// </summary>
        public List<string> DisabledAvatarElements = new List<string>();

        public enum AvatarElementCategory
        {
            Available,
            Paid,
            NewAvailable,
            NewPaid,
            NewAchievable,
            New,
            Current,
            Achievable,
            Other,
        }
    }
}
