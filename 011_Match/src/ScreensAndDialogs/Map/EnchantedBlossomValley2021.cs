/*
 * Sets up an event city map with four collectibles: one introducing collectible and three tied to
 * building ids 0, 1 and 2. While its status is LockedHidden, the introducing one schedules
 * IntroduceTask on the map root. The task waits until the map is the top dialog and the camera has
 * no target widget, then introduces the character and records this in a static flag. The
 * building-tied collectibles only pass their id and config to the base and do no setup of their
 * own.
 */
using System.Collections.Generic;
using Lime;

namespace Match.ScreensAndDialogs.Map
{
    public class EnchantedBlossomValley2021 : EventCityMap
    {
        protected override void CreateCollectibles()
        {
            // These are not kept in any field; each is created only for what its constructor does
            // with this map.
            new EnchantedBlossomValley2021Violets(this);
            new EnchantedBlossomValley2021Acorns(this);
            new EnchantedBlossomValley2021SpringPlanting(this);
            new EnchantedBlossomValley2021Flowers(this);
        }

        class EnchantedBlossomValley2021Violets : ExtendedCollectible
        {
            /// <summary>
            /// The second base argument is false only for a city with Levels.Count == 0 whose
            /// character has not yet been introduced in this process.
            /// </summary>
            public EnchantedBlossomValley2021Violets(Map owner) : base(
                owner,
                owner.cityData.Levels.Count > 0 || characterIntroduced,
                0,
                null,
                null,
                GetCollectibleMetadataConfigs(owner.City)["EnchantedBlossomValley2021Violets"],
                10
            )
            {
                if (status == Status.LockedHidden) {
                    // This call passes the IntroduceTask method itself rather than a started
                    // enumerator, and there is no Reward-state branch in this class.
                    m.Root.Tasks.Add(IntroduceTask);
                }
            }
            
            IEnumerator<object> IntroduceTask()
            {
                do {
                    // The check runs after the first yield of 1f, so even a map that is already
                    // ready waits one interval.
                    yield return 1f;
                } while (!m.IsTopDialog() || m.Camera.CameraTargetWidget != null);
                // On closing, the static flag stays unset, so a later construction can schedule
                // the introduction again.
                if (!m.closing) {
                    characterIntroduced = true;
                    IntroduceCharacter();
                }
            }

            /// <summary>
            /// Shared by all instances of this class, so one successful introduction affects every
            /// later map built in the same process.
            /// </summary>
            static bool characterIntroduced;
        }

        class EnchantedBlossomValley2021Acorns : AfterBuildingCollectible
        {
            /// <summary>
            /// Tied to building id 0; the empty constructor body means no "Char" widget setup
            /// happens for this collectible.
            /// </summary>
            const int AppearsAfterKeyBuildingId = 0;

            public EnchantedBlossomValley2021Acorns(Map owner) : base(
                owner,
                AppearsAfterKeyBuildingId,
                null,
                null,
                GetCollectibleMetadataConfigs(owner.City)["EnchantedBlossomValley2021Acorns"],
                10
            )
            {                
            }
        }

        class EnchantedBlossomValley2021SpringPlanting : AfterBuildingCollectible
        {
            /// <summary>
            /// Tied to building id 1, with all setup left to the base.
            /// </summary>
            const int AppearsAfterKeyBuildingId = 1;

            public EnchantedBlossomValley2021SpringPlanting(Map owner) : base(
                owner,
                AppearsAfterKeyBuildingId,
                null,
                null,
                GetCollectibleMetadataConfigs(owner.City)["EnchantedBlossomValley2021SpringPlanting"],
                10
            )
            {                
            }
        }

        class EnchantedBlossomValley2021Flowers : AfterBuildingCollectible
        {
            /// <summary>
            /// Tied to building id 2, the highest id used in this map.
            /// </summary>
            const int AppearsAfterKeyBuildingId = 2;

            public EnchantedBlossomValley2021Flowers(Map owner) : base(
                owner,
                AppearsAfterKeyBuildingId,
                null,
                null,
                GetCollectibleMetadataConfigs(owner.City)["EnchantedBlossomValley2021Flowers"],
                10
            )
            {                
            }
        }
    }
}
