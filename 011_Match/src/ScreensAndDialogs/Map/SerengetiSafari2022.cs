/*
 * An event map with a fixed maximum scale of 2 and four collectibles built in CreateCollectibles.
 * The Microphones collectible can introduce its character: when its status is Missed, it queues a
 * task that waits for a quiet moment on the map. The other three are AfterBuildingCollectible
 * types tied to key buildings 0, 1 and 2. Any collectible that reaches Reward attaches an
 * animation blender to its Char widget if that widget exists.
 */
using Lime;
using System.Collections.Generic;

namespace Match.ScreensAndDialogs.Map
{
    public class SerengetiSafari2022 : EventCityMap
    {
        public override float MapScaleMax => 2f;

        protected override void CreateCollectibles()
        {
            // The instances are not kept here; each constructor gets the map as its owner.
            new SerengetiSafari2022Microphones(this);
            new SerengetiSafari2022CorkHats(this);
            new SerengetiSafari2022Sausages(this);
            new SerengetiSafari2022BirthdayInvations(this);
        }

        class SerengetiSafari2022Microphones : ExtendedCollectible
        {
            /// <summary>
            /// This flag is static, so once set it is shared by every instance for the rest of the
            /// process.
            /// </summary>
            static bool characterIntroduced = false;

            /// <summary>
            /// The second base argument becomes true once the city has any level entries or the
            /// character was already introduced.
            /// </summary>
            public SerengetiSafari2022Microphones(Map owner)
                : base(owner, owner.cityData.Levels.Count > 0 || characterIntroduced,
                      0,
                      metadata: GetCollectibleMetadataConfigs(owner.City)[nameof(SerengetiSafari2022Microphones)])
            {
                if (status == Status.Missed)
                    m.Root.Tasks.Add(IntroduceTask());
                else if (status == Status.Reward && Root.TryFind<Widget>("Char", out var character))
                    character.AttachSimpleAnimationBlender(7);
            }

            IEnumerator<object> IntroduceTask()
            {
                // Each check comes after a one-second wait, and the loop continues until the map
                // is the top dialog and no camera target widget is set.
                do yield return 1f;
                while (!m.IsTopDialog() || m.Camera.CameraTargetWidget != null);
                // If the map began closing during the wait, the flag stays unset and no
                // introduction happens.
                if (!m.closing)
                {
                    characterIntroduced = true;
                    IntroduceCharacter();
                }
            }
        }

        class SerengetiSafari2022CorkHats : AfterBuildingCollectible
        {
            /// <summary>
            /// The key building id that this collectible follows; Sausages uses 1 and
            /// BirthdayInvations uses 2.
            /// </summary>
            const int AppearsAfterKeyBuildingId = 0;
            public SerengetiSafari2022CorkHats(Map owner)
                : base(owner, AppearsAfterKeyBuildingId, metadata: GetCollectibleMetadataConfigs(owner.City)[nameof(SerengetiSafari2022CorkHats)])
            {
                if (status == Status.Reward && Root.TryFind<Widget>("Char", out var character))
                    character.AttachSimpleAnimationBlender(7);
            }
        }

        class SerengetiSafari2022Sausages : AfterBuildingCollectible
        {
            /// <summary>
            /// Reward state also attaches the same blender, with the value 7, to the Char widget
            /// when it is found.
            /// </summary>
            const int AppearsAfterKeyBuildingId = 1;
            public SerengetiSafari2022Sausages(Map owner)
                : base(owner, AppearsAfterKeyBuildingId, metadata: GetCollectibleMetadataConfigs(owner.City)[nameof(SerengetiSafari2022Sausages)])
            {
                if (status == Status.Reward && Root.TryFind<Widget>("Char", out var character))
                    character.AttachSimpleAnimationBlender(7);
            }
        }

        class SerengetiSafari2022BirthdayInvations : AfterBuildingCollectible
        {
            const int AppearsAfterKeyBuildingId = 2;
            public SerengetiSafari2022BirthdayInvations(Map owner)
                : base(owner, AppearsAfterKeyBuildingId, metadata: GetCollectibleMetadataConfigs(owner.City)[nameof(SerengetiSafari2022BirthdayInvations)])
            {
                if (status == Status.Reward && Root.TryFind<Widget>("Char", out var character))
                    character.AttachSimpleAnimationBlender(7);
            }
        }
    }
}
