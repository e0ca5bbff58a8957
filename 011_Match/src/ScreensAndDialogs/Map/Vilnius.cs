/*
 * Sets up a city map that derives straight from Map and has ten collectibles. One introducing
 * collectible waits, through a task on the map root, until the map is the top dialog and the
 * camera has no target widget. It then introduces its character and sets a static flag. The other
 * nine are tied to building ids 0, 1, 2, 4, 5, 6, 8, 9 and 10. In the Reward status, each of the
 * ten attaches an animation blender to a "Char" widget under its own root when one exists.
 */
using System.Collections.Generic;
using Lime;

namespace Match.ScreensAndDialogs.Map
{
    public class Vilnius : Map
    {
        /// <summary>
        /// Creation order follows this list; nothing is stored, so each object counts only for what
        /// its constructor does with this map.
        /// </summary>
        protected override void CreateCollectibles()
        {
            new VilniusHeaddress(this);
            new VilniusUniformVest(this);
            new VilniusHat(this);
            new VilniusStethoscope(this);
            new VilniusLaserModel(this);
            new VilniusMicrophone(this);
            new VilniusBriefcase(this);
            new VilniusPlate(this);
            new VilniusNeckerchief(this);
            new VilniusGlasses(this);
        }

        class VilniusHeaddress : ExtendedCollectible
        {
            /// <summary>
            /// Example: with Levels.Count == 0 and the flag unset, the second base argument is
            /// false; with one level, or after an earlier introduction in this process, it is true.
            /// </summary>
            public VilniusHeaddress(Map owner) : base(
                owner,
                owner.cityData.Levels.Count > 0 || characterIntroduced,
                0,
                null,
                null,
                GetCollectibleMetadataConfigs(owner.City)["VilniusHeaddress"],
                10
            )
            {
                // Only LockedHidden schedules the introduction; Reward sets up the character
                // widget, and other statuses do neither.
                if (status == Status.LockedHidden) {
                    m.Root.Tasks.Add(IntroduceTask(), null);
                } else if (status == Status.Reward && Root.TryFind<Widget>("Char", out var characterWidget)) {
                    Toolbox.AttachSimpleAnimationBlender(characterWidget);
                }
            }

            IEnumerator<object> IntroduceTask()
            {
                do {
                    // The check follows the first yield of 1f, so the wait is at least one
                    // interval; it repeats while the map is not the top dialog or the camera
                    // targets a widget.
                    yield return 1f;
                } while (!m.IsTopDialog() || m.Camera.CameraTargetWidget != null);
                // Skipped on closing, which leaves the flag false so that the task is scheduled
                // again the next time this collectible is built with zero levels.
                if (!m.closing) {
                    characterIntroduced = true;
                    IntroduceCharacter();
                }
            }

            /// <summary>
            /// Static: one value is shared by all instances for the rest of the process.
            /// </summary>
            static bool characterIntroduced;
        }

        class VilniusUniformVest : AfterBuildingCollectible
        {
            /// <summary>
            /// Tied to building id 0, the lowest in this map.
            /// </summary>
            const int AppearsAfterKeyBuildingId = 0;

            public VilniusUniformVest(Map owner) : base(
                owner,
                AppearsAfterKeyBuildingId,
                null,
                null,
                GetCollectibleMetadataConfigs(owner.City)["VilniusUniformVest"],
                10
            )
            {
                // Attaches the blender only when a "Char" widget is found under this collectible's
                // root; otherwise the Reward state is left as is.
                if (status == Status.Reward && Root.TryFind<Widget>("Char", out var characterWidget)) {
                    Toolbox.AttachSimpleAnimationBlender(characterWidget);
                }
            }
        }

        class VilniusHat : AfterBuildingCollectible
        {
            /// <summary>
            /// Tied to building id 1.
            /// </summary>
            const int AppearsAfterKeyBuildingId = 1;

            public VilniusHat(Map owner) : base(
                owner,
                AppearsAfterKeyBuildingId,
                null,
                null,
                GetCollectibleMetadataConfigs(owner.City)["VilniusHat"],
                10
            )
            {
                if (status == Status.Reward && Root.TryFind<Widget>("Char", out var characterWidget)) {
                    Toolbox.AttachSimpleAnimationBlender(characterWidget);
                }
            }
        }

        class VilniusStethoscope : AfterBuildingCollectible
        {
            /// <summary>
            /// Tied to building id 2; the next id used is 4, so no collectible here uses 3.
            /// </summary>
            const int AppearsAfterKeyBuildingId = 2;

            public VilniusStethoscope(Map owner) : base(
                owner,
                AppearsAfterKeyBuildingId,
                null,
                null,
                GetCollectibleMetadataConfigs(owner.City)["VilniusStethoscope"],
                10
            )
            {
                if (status == Status.Reward && Root.TryFind<Widget>("Char", out var characterWidget)) {
                    Toolbox.AttachSimpleAnimationBlender(characterWidget);
                }
            }
        }

        class VilniusLaserModel : AfterBuildingCollectible
        {
            /// <summary>
            /// Tied to building id 4.
            /// </summary>
            const int AppearsAfterKeyBuildingId = 4;

            public VilniusLaserModel(Map owner) : base(
                owner,
                AppearsAfterKeyBuildingId,
                null,
                null,
                GetCollectibleMetadataConfigs(owner.City)["VilniusLaserModel"],
                10
            )
            {
                if (status == Status.Reward && Root.TryFind<Widget>("Char", out var characterWidget)) {
                    Toolbox.AttachSimpleAnimationBlender(characterWidget);
                }
            }
        }

        class VilniusMicrophone : AfterBuildingCollectible
        {
            /// <summary>
            /// Tied to building id 5.
            /// </summary>
            const int AppearsAfterKeyBuildingId = 5;

            public VilniusMicrophone(Map owner) : base(
                owner,
                AppearsAfterKeyBuildingId,
                null,
                null,
                GetCollectibleMetadataConfigs(owner.City)["VilniusMicrophone"],
                10
            )
            {
                if (status == Status.Reward && Root.TryFind<Widget>("Char", out var characterWidget)) {
                    Toolbox.AttachSimpleAnimationBlender(characterWidget);
                }
            }
        }

        class VilniusBriefcase : AfterBuildingCollectible
        {
            /// <summary>
            /// Tied to building id 6; the next id used is 8, so 7 is skipped.
            /// </summary>
            const int AppearsAfterKeyBuildingId = 6;

            public VilniusBriefcase(Map owner) : base(
                owner,
                AppearsAfterKeyBuildingId,
                null,
                null,
                GetCollectibleMetadataConfigs(owner.City)["VilniusBriefcase"],
                10
            )
            {
                if (status == Status.Reward && Root.TryFind<Widget>("Char", out var characterWidget)) {
                    Toolbox.AttachSimpleAnimationBlender(characterWidget);
                }
            }
        }

        class VilniusPlate : AfterBuildingCollectible
        {
            /// <summary>
            /// Tied to building id 8.
            /// </summary>
            const int AppearsAfterKeyBuildingId = 8;

            public VilniusPlate(Map owner) : base(
                owner,
                AppearsAfterKeyBuildingId,
                null,
                null,
                GetCollectibleMetadataConfigs(owner.City)["VilniusPlate"],
                10
            )
            {
                if (status == Status.Reward && Root.TryFind<Widget>("Char", out var characterWidget)) {
                    Toolbox.AttachSimpleAnimationBlender(characterWidget);
                }
            }
        }

        class VilniusNeckerchief : AfterBuildingCollectible
        {
            /// <summary>
            /// Tied to building id 9.
            /// </summary>
            const int AppearsAfterKeyBuildingId = 9;

            public VilniusNeckerchief(Map owner) : base(
                owner,
                AppearsAfterKeyBuildingId,
                null,
                null,
                GetCollectibleMetadataConfigs(owner.City)["VilniusNeckerchief"],
                10
            )
            {
                if (status == Status.Reward && Root.TryFind<Widget>("Char", out var characterWidget)) {
                    Toolbox.AttachSimpleAnimationBlender(characterWidget);
                }
            }
        }

        class VilniusGlasses : AfterBuildingCollectible
        {
            /// <summary>
            /// Tied to building id 10, the highest used in this map.
            /// </summary>
            const int AppearsAfterKeyBuildingId = 10;

            public VilniusGlasses(Map owner) : base(
                owner,
                AppearsAfterKeyBuildingId,
                null,
                null,
                GetCollectibleMetadataConfigs(owner.City)["VilniusGlasses"],
                10
            )
            {
                // Like the others, a missing "Char" widget here means no blender and no error.
                if (status == Status.Reward && Root.TryFind<Widget>("Char", out var characterWidget)) {
                    Toolbox.AttachSimpleAnimationBlender(characterWidget);
                }
            }
        }
    }
}
