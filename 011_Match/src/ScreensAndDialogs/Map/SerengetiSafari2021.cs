/*
 * Sets up an event city map that raises the maximum camera scale to 2 and has four collectibles.
 * The first collectible introduces a character through a task that waits until the map is the top
 * dialog and the camera has no target widget. It records the introduction in a static flag that
 * later constructions read. The other three are tied to building ids 0, 1 and 2. In the Reward
 * status, all four attach an animation blender to a "Char" widget under their root if one is
 * found.
 */
using System.Collections.Generic;
using Lime;

namespace Match.ScreensAndDialogs.Map
{
    public class SerengetiSafari2021 : EventCityMap
    {
        /// <summary>
        /// Overrides the upper zoom limit for this map only; camera zoom code that reads
        /// MapScaleMax gets 2 here.
        /// </summary>
        public override float MapScaleMax => 2f;

        protected override void CreateCollectibles()
        {
            // No instance is kept; each one exists for the work its constructor does with this
            // map.
            new SerengetiSafari2021Microphones(this);
            new SerengetiSafari2021CorkHats(this);
            new SerengetiSafari2021Sausages(this);
            new SerengetiSafari2021BirthdayInvations(this);
        }
        
        class SerengetiSafari2021Microphones : ExtendedCollectible
        {
            /// <summary>
            /// Passes false as the second base argument only when the city has no levels and no
            /// introduction has happened yet in this process.
            /// </summary>
            public SerengetiSafari2021Microphones(Map owner) : base(
                owner,
                owner.cityData.Levels.Count > 0 || characterIntroduced,
                0,
                null,
                null,
                GetCollectibleMetadataConfigs(owner.City)["SerengetiSafari2021Microphones"],
                10
            )
            {
                // LockedHidden schedules IntroduceTask with a null second argument; Reward sets up
                // the "Char" widget instead, and other statuses do neither.
                if (status == Status.LockedHidden) {
                    m.Root.Tasks.Add(IntroduceTask(), null);
                } else if (status == Status.Reward && Root.TryFind<Widget>("Char", out var characterWidget)) {
                    Toolbox.AttachSimpleAnimationBlender(characterWidget);
                }
            }

            IEnumerator<object> IntroduceTask()
            {
                do {
                    // The first yield of 1f comes before any check; after that, the loop continues
                    // while another dialog is on top or the camera has a target widget.
                    yield return 1f;
                } while (!m.IsTopDialog() || m.Camera.CameraTargetWidget != null);
                // When the map is closing, the introduction is skipped and the flag stays false,
                // so a later construction schedules it again.
                if (!m.closing) {
                    characterIntroduced = true;
                    IntroduceCharacter();
                }
            }

            /// <summary>
            /// Static, so it holds across map instances for the life of the process.
            /// </summary>
            static bool characterIntroduced;
        }

        class SerengetiSafari2021CorkHats : AfterBuildingCollectible
        {
            /// <summary>
            /// Tied to building id 0.
            /// </summary>
            const int AppearsAfterKeyBuildingId = 0;

            public SerengetiSafari2021CorkHats(Map owner) : base(
                owner,
                AppearsAfterKeyBuildingId,
                null,
                null,
                GetCollectibleMetadataConfigs(owner.City)["SerengetiSafari2021CorkHats"],
                10
            )
            {
                // TryFind looks under this collectible's own root, not the map's; without a "Char"
                // widget, no blender is attached.
                if (status == Status.Reward && Root.TryFind<Widget>("Char", out var characterWidget)) {
                    Toolbox.AttachSimpleAnimationBlender(characterWidget);
                }
            }
        }

        class SerengetiSafari2021Sausages : AfterBuildingCollectible
        {
            /// <summary>
            /// Tied to building id 1.
            /// </summary>
            const int AppearsAfterKeyBuildingId = 1;

            public SerengetiSafari2021Sausages(Map owner) : base(
                owner,
                AppearsAfterKeyBuildingId,
                null,
                null,
                GetCollectibleMetadataConfigs(owner.City)["SerengetiSafari2021Sausages"],
                10
            )
            {
                if (status == Status.Reward && Root.TryFind<Widget>("Char", out var characterWidget)) {
                    Toolbox.AttachSimpleAnimationBlender(characterWidget);
                }
            }
        }

        class SerengetiSafari2021BirthdayInvations : AfterBuildingCollectible
        {
            /// <summary>
            /// Tied to building id 2, the highest used in this map.
            /// </summary>
            const int AppearsAfterKeyBuildingId = 2;

            public SerengetiSafari2021BirthdayInvations(Map owner) : base(
                owner,
                AppearsAfterKeyBuildingId,
                null,
                null,
                GetCollectibleMetadataConfigs(owner.City)["SerengetiSafari2021BirthdayInvations"],
                10
            )
            {
                if (status == Status.Reward && Root.TryFind<Widget>("Char", out var characterWidget)) {
                    Toolbox.AttachSimpleAnimationBlender(characterWidget);
                }
            }
        }
    }
}
