/*
 * Adds two public static tables to the Alexandria partial class: twelve SoConfig entries and
 * twelve KeyBuildingConfig entries. Both are built once by the static field initializers and can
 * be reached as Alexandria.SoConfigs and Alexandria.KbConfigs without a map instance. Every field
 * holds a string. The bracketed numbers continue the sequence used by the collectible texts,
 * running from 18777 to 18812 for buildings and from 18813 to 18860 for SOs. An entry's position
 * in its array matches the number in its texts, so index 0 holds SO1 and KB_01, and index 11 holds
 * SO12 and KB_12.
 */
using TravelMatch.Types.Configs;

namespace Match.ScreensAndDialogs.Map
{
    public partial class Alexandria : Map
    {
        /// <summary>
        /// readonly fixes only the array reference: elements can still be replaced, and because the
        /// field is static such a change is seen everywhere the array is read. Entries are written
        /// in SO order, so inserting one in the middle shifts the index of every later SO. The
        /// twelve Character values repeat: Mathematician, Guide and FarmOwner appear three times
        /// each, PopSinger twice and Writer once.
        /// </summary>
        public static readonly SoConfig[] SoConfigs = new SoConfig[]
        {
            new SoConfig
            {
                // Each entry takes four consecutive numbers in the order Title, Description,
                // CardName, GoalText. SO n therefore uses 18813 + 4(n−1) through 18816 + 4(n−1);
                // for SO12 that is 18857 to 18860. GoalText carries a single {0} composite-format
                // slot, which should stay in any rewording. CardImage is a bare number held as a
                // string rather than a path: "3" here, rising to "117" for SO12.
                Title = "[18813]Alexandria SO1 Title",
                Description = "[18814]Alexandria SO1 Desc",
                Character = "AlexandriaPopSinger",
                CardName = "[18815]Alexandria SO1 Card",
                CardImage = "3",
                GoalText = "[18816]Alexandria: Drop {0} SO1",
            },
            new SoConfig
            {
                Title = "[18817]Alexandria SO2 Title",
                Description = "[18818]Alexandria SO2 Desc",
                Character = "AlexandriaFarmOwner",
                CardName = "[18819]Alexandria SO2 Card",
                CardImage = "14",
                GoalText = "[18820]Alexandria: Drop {0} SO2",
            },
            new SoConfig
            {
                Title = "[18821]Alexandria SO3 Title",
                Description = "[18822]Alexandria SO3 Desc",
                Character = "AlexandriaMathematician",
                CardName = "[18823]Alexandria SO3 Card",
                CardImage = "25",
                GoalText = "[18824]Alexandria: Drop {0} SO3",
            },
            new SoConfig
            {
                Title = "[18825]Alexandria SO4 Title",
                Description = "[18826]Alexandria SO4 Desc",
                Character = "AlexandriaGuide",
                CardName = "[18827]Alexandria SO4 Card",
                CardImage = "36",
                GoalText = "[18828]Alexandria: Drop {0} SO4",
            },
            new SoConfig
            {
                Title = "[18829]Alexandria SO5 Title",
                Description = "[18830]Alexandria SO5 Desc",
                Character = "AlexandriaGuide",
                CardName = "[18831]Alexandria SO5 Card",
                CardImage = "44",
                GoalText = "[18832]Alexandria: Drop {0} SO5",
            },
            new SoConfig
            {
                Title = "[18833]Alexandria SO6 Title",
                Description = "[18834]Alexandria SO6 Desc",
                Character = "AlexandriaWriter",
                CardName = "[18835]Alexandria SO6 Card",
                CardImage = "55",
                GoalText = "[18836]Alexandria: Drop {0} SO6",
            },
            new SoConfig
            {
                Title = "[18837]Alexandria SO7 Title",
                Description = "[18838]Alexandria SO7 Desc",
                Character = "AlexandriaMathematician",
                CardName = "[18839]Alexandria SO7 Card",
                CardImage = "67",
                GoalText = "[18840]Alexandria: Drop {0} SO7",
            },
            new SoConfig
            {
                Title = "[18841]Alexandria SO8 Title",
                Description = "[18842]Alexandria SO8 Desc",
                Character = "AlexandriaFarmOwner",
                CardName = "[18843]Alexandria SO8 Card",
                CardImage = "72",
                GoalText = "[18844]Alexandria: Drop {0} SO8",
            },
            new SoConfig
            {
                Title = "[18845]Alexandria SO9 Title",
                Description = "[18846]Alexandria SO9 Desc",
                Character = "AlexandriaPopSinger",
                CardName = "[18847]Alexandria SO9 Card",
                CardImage = "84",
                GoalText = "[18848]Alexandria: Drop {0} SO9",
            },
            new SoConfig
            {
                Title = "[18849]Alexandria SO10 Title",
                Description = "[18850]Alexandria SO10 Desc",
                Character = "AlexandriaFarmOwner",
                CardName = "[18851]Alexandria SO10 Card",
                CardImage = "96",
                GoalText = "[18852]Alexandria: Drop {0} SO10",
            },
            new SoConfig
            {
                Title = "[18853]Alexandria SO11 Title",
                Description = "[18854]Alexandria SO11 Desc",
                Character = "AlexandriaMathematician",
                CardName = "[18855]Alexandria SO11 Card",
                CardImage = "109",
                GoalText = "[18856]Alexandria: Drop {0} SO11",
            },
            new SoConfig
            {
                Title = "[18857]Alexandria SO12 Title",
                Description = "[18858]Alexandria SO12 Desc",
                Character = "AlexandriaGuide",
                CardName = "[18859]Alexandria SO12 Card",
                CardImage = "117",
                GoalText = "[18860]Alexandria: Drop {0} SO12",
            },
        };

        /// <summary>
        /// Twelve key buildings, one for each index from 0 to 11, written in the order of their KB_
        /// image numbers. The same readonly rule as SoConfigs applies: the reference is fixed, but
        /// the elements are not.
        /// </summary>
        public static readonly KeyBuildingConfig[] KbConfigs = new KeyBuildingConfig[]
        {
            new KeyBuildingConfig
            {
                // Each entry uses three consecutive numbers, for Name, Description and
                // HelperMessage. Building n (counting from 1) therefore uses 18777 + 3(n−1)
                // through 18779 + 3(n−1); Montaza Palace, with n = 12, gets 18810 to 18812. The
                // Image path ends in KB_ followed by n as two zero-padded digits, so KB_01 sits at
                // index 0 and KB_12 at index 11.
                Name = "[18777]Alexandria: Misr Railway Station",
                Description = "[18778]Alexandria: Misr Railway Station Description",
                HelperMessage = "[18779]Alexandria: You can't unlock new levels until you've built the Misr Railway Station",
                Image = "Game/Levels/Alexandria/Data/KeyBuildings/KB_01",
            },
            new KeyBuildingConfig
            {
                Name = "[18780]Alexandria: Alexandria Opera House",
                Description = "[18781]Alexandria: Alexandria Opera House Description",
                HelperMessage = "[18782]Alexandria: You can't unlock new levels until you've built the Alexandria Opera House",
                Image = "Game/Levels/Alexandria/Data/KeyBuildings/KB_02",
            },
            new KeyBuildingConfig
            {
                Name = "[18783]Alexandria: Alexandria Stadium",
                Description = "[18784]Alexandria: Alexandria Stadium Description",
                HelperMessage = "[18785]Alexandria: You can't unlock new levels until you've built the Alexandria Stadium",
                Image = "Game/Levels/Alexandria/Data/KeyBuildings/KB_03",
            },
            new KeyBuildingConfig
            {
                Name = "[18786]Alexandria: Abu al-Abbas al-Mursi Mosque",
                Description = "[18787]Alexandria: Abu al-Abbas al-Mursi Mosque Description",
                HelperMessage = "[18788]Alexandria: You can't unlock new levels until you've built the Abu al-Abbas al-Mursi Mosque",
                Image = "Game/Levels/Alexandria/Data/KeyBuildings/KB_04",
            },
            new KeyBuildingConfig
            {
                Name = "[18789]Alexandria: Citadel of Qaitbay",
                Description = "[18790]Alexandria: Citadel of Qaitbay Description",
                HelperMessage = "[18791]Alexandria: You can't unlock new levels until you've built the Citadel of Qaitbay",
                Image = "Game/Levels/Alexandria/Data/KeyBuildings/KB_05",
            },
            new KeyBuildingConfig
            {
                Name = "[18792]Alexandria: College Saint Marc",
                Description = "[18793]Alexandria: College Saint Marc Description",
                HelperMessage = "[18794]Alexandria: You can't unlock new levels until you've built the College Saint Marc",
                Image = "Game/Levels/Alexandria/Data/KeyBuildings/KB_06",
            },
            new KeyBuildingConfig
            {
                Name = "[18795]Alexandria: Bibliotheca Alexandrina",
                Description = "[18796]Alexandria: Bibliotheca Alexandrina Description",
                HelperMessage = "[18797]Alexandria: You can't unlock new levels until you've built the Bibliotheca Alexandrina",
                Image = "Game/Levels/Alexandria/Data/KeyBuildings/KB_07",
            },
            new KeyBuildingConfig
            {
                Name = "[18798]Alexandria: Alexandria National Museum",
                Description = "[18799]Alexandria: Alexandria National Museum Description",
                HelperMessage = "[18800]Alexandria: You can't unlock new levels until you've built the Alexandria National Museum",
                Image = "Game/Levels/Alexandria/Data/KeyBuildings/KB_08",
            },
            new KeyBuildingConfig
            {
                Name = "[18801]Alexandria: Stanley Bridge",
                Description = "[18802]Alexandria: Stanley Bridge Description",
                HelperMessage = "[18803]Alexandria: You can't unlock new levels until you've built the Stanley Bridge",
                Image = "Game/Levels/Alexandria/Data/KeyBuildings/KB_09",
            },
            new KeyBuildingConfig
            {
                Name = "[18804]Alexandria: Lycee Francais d'Alexandrie",
                Description = "[18805]Alexandria: Lycee Francais d'Alexandrie Description",
                HelperMessage = "[18806]Alexandria: You can't unlock new levels until you've built the Lycee Francais d'Alexandrie",
                Image = "Game/Levels/Alexandria/Data/KeyBuildings/KB_10",
            },
            new KeyBuildingConfig
            {
                Name = "[18807]Alexandria: San Stefano Grand Plaza",
                Description = "[18808]Alexandria: San Stefano Grand Plaza Description",
                HelperMessage = "[18809]Alexandria: You can't unlock new levels until you've built the San Stefano Grand Plaza",
                Image = "Game/Levels/Alexandria/Data/KeyBuildings/KB_11",
            },
            new KeyBuildingConfig
            {
                Name = "[18810]Alexandria: Montaza Palace",
                Description = "[18811]Alexandria: Montaza Palace Description",
                HelperMessage = "[18812]Alexandria: You can't unlock new levels until you've built the Montaza Palace",
                Image = "Game/Levels/Alexandria/Data/KeyBuildings/KB_12",
            },
        };
    }
}
