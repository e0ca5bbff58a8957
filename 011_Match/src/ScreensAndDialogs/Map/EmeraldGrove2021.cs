/*
 * Sets up an event city map with four collectibles and a custom step before the move to the next
 * town. CreateCollectibles builds one introducing collectible and three collectibles tied to
 * building ids 0, 1 and 2. The introducing collectible's constructor may schedule a character
 * introduction on the map's task list. When the next-town transition starts, FinishTask first
 * waits until camera dragging is unlocked and this map is the top dialog. It then flies to one
 * building and plays the gold animation under a LockingFrame, and only after that runs the base
 * transition.
 */
using System.Collections.Generic;
using Lime;

namespace Match.ScreensAndDialogs.Map
{
    public class EmeraldGrove2021 : EventCityMap
    {
        protected override void CreateCollectibles()
        {
            // None of these instances is stored here; each one matters only for what its
            // constructor does with the owner map, such as scheduling the introduction task.
            new EmeraldGrove2021WaterLilyFlowers(this);
            new EmeraldGrove2021BunchesOfHerbs(this);
            new EmeraldGrove2021SilverBells(this);
            new EmeraldGrove2021GreenSprouts(this);
        }

        /// <summary>
        /// Sends the base transition through FinishTask so the gold sequence runs first; FinishTask
        /// yields the base transition itself at its end.
        /// </summary>
        protected override IEnumerator<object> StartNextTownTransition()
        {
            yield return FinishTask();
        }

        IEnumerator<object> FinishTask()
        {
            while (Camera.IsDraggingLocked || !IsTopDialog()) yield return null;
            // Everything up to the end of this block runs while the LockingFrame exists, and it is
            // disposed when the block exits.
            using (new LockingFrame(Root, RootLayer, "FinishTask", 25)) {
                // Zooms to MapScaleMin on the building widget; the loop below waits out the
                // flight, so the gold animation starts only after the camera arrives.
                ZoomAndFlyTo(map["Building_4Ani"], MapScaleMin);
                while (IsCameraFlyingToViewTarget) yield return null;
                map["Gold"].RunAnimation("Start");
                // Yielding the Gold node inside the using block keeps the lock held for whatever
                // wait the task runner applies to that node.
                yield return map["Gold"];
            }
            // Placed after the using block, so the base transition starts only once the
            // LockingFrame has been released.
            yield return base.StartNextTownTransition();
        }

        /// <summary>
        /// Introducing collectible: its second base argument is true when the city already has
        /// levels or this class has introduced its character earlier in the process.
        /// </summary>
        class EmeraldGrove2021WaterLilyFlowers : ExtendedCollectible
        {
            public EmeraldGrove2021WaterLilyFlowers(Map owner) : base(
                owner,
                owner.cityData.Levels.Count > 0 || characterIntroduced,
                0,
                null,
                null,
                GetCollectibleMetadataConfigs(owner.City)["EmeraldGrove2021WaterLilyFlowers"],
                10
            )
            {
                // LockedHidden schedules IntroduceTask on the map root's tasks; Reward instead
                // attaches an animation blender to a "Char" widget under this collectible's root,
                // and if no such widget is found, it does nothing.
                if (status == Status.LockedHidden) {
                    m.Root.Tasks.Add(IntroduceTask(), null);
                } else if (status == Status.Reward && Root.TryFind<Widget>("Char", out var characterWidget)) {
                    Toolbox.AttachSimpleAnimationBlender(characterWidget);
                }
            }

            IEnumerator<object> IntroduceTask()
            {
                do {
                    // Because this is a do-while, it yields 1f before the first check, so even a
                    // ready map waits one interval; it keeps looping while the map is not the top
                    // dialog or the camera has a target widget.
                    yield return 1f;
                } while (!m.IsTopDialog() || m.Camera.CameraTargetWidget != null);
                // When the map is closing, the flag stays false and nothing is introduced, so a
                // later construction with zero levels schedules the task again.
                if (!m.closing) {
                    characterIntroduced = true;
                    IntroduceCharacter();
                }
            }

            /// <summary>
            /// Static, so it keeps its value across map instances for the life of the process; once
            /// true, later constructions pass true to the base even with zero levels.
            /// </summary>
            static bool characterIntroduced;
        }

        class EmeraldGrove2021BunchesOfHerbs : AfterBuildingCollectible
        {
            /// <summary>
            /// Tied to building id 0; the sibling collectibles below use ids 1 and 2.
            /// </summary>
            const int AppearsAfterKeyBuildingId = 0;

            public EmeraldGrove2021BunchesOfHerbs(Map owner) : base(
                owner,
                AppearsAfterKeyBuildingId,
                null,
                null,
                GetCollectibleMetadataConfigs(owner.City)["EmeraldGrove2021BunchesOfHerbs"],
                10
            )
            {
                // The Reward-state step here matches the introducing collectible: the blender is
                // attached only if a "Char" widget is found.
                if (status == Status.Reward && Root.TryFind<Widget>("Char", out var characterWidget)) {
                    Toolbox.AttachSimpleAnimationBlender(characterWidget);
                }
            }
        }

        class EmeraldGrove2021SilverBells : AfterBuildingCollectible
        {
            const int AppearsAfterKeyBuildingId = 1;

            public EmeraldGrove2021SilverBells(Map owner) : base(
                owner,
                AppearsAfterKeyBuildingId,
                null,
                null,
                GetCollectibleMetadataConfigs(owner.City)["EmeraldGrove2021SilverBells"],
                10
            )
            {
                if (status == Status.Reward && Root.TryFind<Widget>("Char", out var characterWidget)) {
                    Toolbox.AttachSimpleAnimationBlender(characterWidget);
                }
            }
        }

        class EmeraldGrove2021GreenSprouts : AfterBuildingCollectible
        {
            const int AppearsAfterKeyBuildingId = 2;

            public EmeraldGrove2021GreenSprouts(Map owner) : base(
                owner,
                AppearsAfterKeyBuildingId,
                null,
                null,
                GetCollectibleMetadataConfigs(owner.City)["EmeraldGrove2021GreenSprouts"],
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
