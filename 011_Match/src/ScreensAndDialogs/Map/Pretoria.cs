/*
 * Sets up a city map that derives straight from Map and has ten collectibles. One introducing
 * collectible uses a static flag and a delayed task to introduce its character once the map is the
 * top dialog and the camera has no target widget. The other nine pass fixed building ids 0, 1, 2,
 * 4, 5, 6, 8, 9 and 10 to the base. Each of the ten, in the Reward status, attaches an animation
 * blender to a "Char" widget under its own root if one exists.
 */
using System.Collections.Generic;
using Lime;

namespace Match.ScreensAndDialogs.Map
{
    public class Pretoria : Map
    {
        /// <summary>
        /// The objects are created in this order and none is stored, so each matters only for what
        /// its constructor does with this map.
        /// </summary>
        protected override void CreateCollectibles()
        {
            new PretoriaBouquet(this);
            new PretoriaMotherboard(this);
            new PretoriaFanHat(this);
            new PretoriaTrowel(this);
            new PretoriaHelmet(this);
            new PretoriaProtectiveGlasses(this);
            new PretoriaMicrophone(this);
            new PretoriaVuvuzela(this);
            new PretoriaFireAxe(this);
            new PretoriaApron(this);
        }

        class PretoriaBouquet : ExtendedCollectible
        {
            /// <summary>
            /// Example: on a first visit with Levels.Count == 0 and the flag unset, false is
            /// passed; after one introduction in this process, the same city passes true.
            /// </summary>
            public PretoriaBouquet(Map owner) : base(
                owner,
                owner.cityData.Levels.Count > 0 || characterIntroduced,
                0,
                null,
                null,
                GetCollectibleMetadataConfigs(owner.City)["PretoriaBouquet"],
                10
            )
            {
                // LockedHidden defers the introduction to a task on the map root; Reward only
                // prepares the character widget.
                if (status == Status.LockedHidden) {
                    m.Root.Tasks.Add(IntroduceTask(), null);
                } else if (status == Status.Reward && Root.TryFind<Widget>("Char", out var characterWidget)) {
                    Toolbox.AttachSimpleAnimationBlender(characterWidget);
                }
            }

            IEnumerator<object> IntroduceTask()
            {
                // Because the loop is a do-while, the first check follows one yield of 1f; it
                // repeats while another dialog is on top or the camera is targeting a widget.
                do {
                    yield return 1f;
                } while (!m.IsTopDialog() || m.Camera.CameraTargetWidget != null);
                // A closing map leaves the flag false, so the next construction with zero levels
                // schedules the task again.
                if (!m.closing) {
                    characterIntroduced = true;
                    IntroduceCharacter();
                }
            }

            /// <summary>
            /// Static: its value is shared across map instances for the rest of the process.
            /// </summary>
            static bool characterIntroduced;
        }

        class PretoriaMotherboard : AfterBuildingCollectible
        {
            /// <summary>
            /// Tied to building id 0, the lowest used in this map.
            /// </summary>
            const int AppearsAfterKeyBuildingId = 0;

            public PretoriaMotherboard(Map owner) : base(
                owner,
                AppearsAfterKeyBuildingId,
                null,
                null,
                GetCollectibleMetadataConfigs(owner.City)["PretoriaMotherboard"],
                10
            )
            {
                // If no "Char" widget is found, TryFind returns false and the Reward state gets no
                // blender.
                if (status == Status.Reward && Root.TryFind<Widget>("Char", out var characterWidget)) {
                    Toolbox.AttachSimpleAnimationBlender(characterWidget);
                }
            }
        }

        class PretoriaFanHat : AfterBuildingCollectible
        {
            /// <summary>
            /// Tied to building id 1.
            /// </summary>
            const int AppearsAfterKeyBuildingId = 1;

            public PretoriaFanHat(Map owner) : base(
                owner,
                AppearsAfterKeyBuildingId,
                null,
                null,
                GetCollectibleMetadataConfigs(owner.City)["PretoriaFanHat"],
                10
            )
            {
                if (status == Status.Reward && Root.TryFind<Widget>("Char", out var characterWidget)) {
                    Toolbox.AttachSimpleAnimationBlender(characterWidget);
                }
            }
        }

        class PretoriaTrowel : AfterBuildingCollectible
        {
            /// <summary>
            /// Tied to building id 2; the next collectible uses id 4, so no collectible here uses
            /// id 3.
            /// </summary>
            const int AppearsAfterKeyBuildingId = 2;

            public PretoriaTrowel(Map owner) : base(
                owner,
                AppearsAfterKeyBuildingId,
                null,
                null,
                GetCollectibleMetadataConfigs(owner.City)["PretoriaTrowel"],
                10
            )
            {
                if (status == Status.Reward && Root.TryFind<Widget>("Char", out var characterWidget)) {
                    Toolbox.AttachSimpleAnimationBlender(characterWidget);
                }
            }
        }

        class PretoriaHelmet : AfterBuildingCollectible
        {
            /// <summary>
            /// Tied to building id 4.
            /// </summary>
            const int AppearsAfterKeyBuildingId = 4;

            public PretoriaHelmet(Map owner) : base(
                owner,
                AppearsAfterKeyBuildingId,
                null,
                null,
                GetCollectibleMetadataConfigs(owner.City)["PretoriaHelmet"],
                10
            )
            {
                if (status == Status.Reward && Root.TryFind<Widget>("Char", out var characterWidget)) {
                    Toolbox.AttachSimpleAnimationBlender(characterWidget);
                }
            }
        }

        class PretoriaProtectiveGlasses : AfterBuildingCollectible
        {
            /// <summary>
            /// Tied to building id 5.
            /// </summary>
            const int AppearsAfterKeyBuildingId = 5;

            public PretoriaProtectiveGlasses(Map owner) : base(
                owner,
                AppearsAfterKeyBuildingId,
                null,
                null,
                GetCollectibleMetadataConfigs(owner.City)["PretoriaProtectiveGlasses"],
                10
            )
            {
                if (status == Status.Reward && Root.TryFind<Widget>("Char", out var characterWidget)) {
                    Toolbox.AttachSimpleAnimationBlender(characterWidget);
                }
            }
        }

        class PretoriaMicrophone : AfterBuildingCollectible
        {
            /// <summary>
            /// Tied to building id 6; the next collectible uses id 8, so id 7 is not used here.
            /// </summary>
            const int AppearsAfterKeyBuildingId = 6;

            public PretoriaMicrophone(Map owner) : base(
                owner,
                AppearsAfterKeyBuildingId,
                null,
                null,
                GetCollectibleMetadataConfigs(owner.City)["PretoriaMicrophone"],
                10
            )
            {
                if (status == Status.Reward && Root.TryFind<Widget>("Char", out var characterWidget)) {
                    Toolbox.AttachSimpleAnimationBlender(characterWidget);
                }
            }
        }

        class PretoriaVuvuzela : AfterBuildingCollectible
        {
            /// <summary>
            /// Tied to building id 8.
            /// </summary>
            const int AppearsAfterKeyBuildingId = 8;

            public PretoriaVuvuzela(Map owner) : base(
                owner,
                AppearsAfterKeyBuildingId,
                null,
                null,
                GetCollectibleMetadataConfigs(owner.City)["PretoriaVuvuzela"],
                10
            )
            {
                if (status == Status.Reward && Root.TryFind<Widget>("Char", out var characterWidget)) {
                    Toolbox.AttachSimpleAnimationBlender(characterWidget);
                }
            }
        }

        class PretoriaFireAxe : AfterBuildingCollectible
        {
            /// <summary>
            /// Tied to building id 9.
            /// </summary>
            const int AppearsAfterKeyBuildingId = 9;

            public PretoriaFireAxe(Map owner) : base(
                owner,
                AppearsAfterKeyBuildingId,
                null,
                null,
                GetCollectibleMetadataConfigs(owner.City)["PretoriaFireAxe"],
                10
            )
            {
                if (status == Status.Reward && Root.TryFind<Widget>("Char", out var characterWidget)) {
                    Toolbox.AttachSimpleAnimationBlender(characterWidget);
                }
            }
        }

        class PretoriaApron : AfterBuildingCollectible
        {
            /// <summary>
            /// Tied to building id 10, the highest in this map.
            /// </summary>
            const int AppearsAfterKeyBuildingId = 10;

            public PretoriaApron(Map owner) : base(
                owner,
                AppearsAfterKeyBuildingId,
                null,
                null,
                GetCollectibleMetadataConfigs(owner.City)["PretoriaApron"],
                10
            )
            {
                // As with every collectible in this map, a missing "Char" widget leaves this one
                // without a blender and raises nothing.
                if (status == Status.Reward && Root.TryFind<Widget>("Char", out var characterWidget)) {
                    Toolbox.AttachSimpleAnimationBlender(characterWidget);
                }
            }
        }
    }
}
