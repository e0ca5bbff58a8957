/*
 * Randomizes the Rotation animation keys on its owner widget. For each frame window, one random
 * angle near the first key's angle is given to every key in the window, and each key moves to a
 * random nearby frame. It runs on spawned items through IItemRandomizerComponent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lime;
using Yuzu;

namespace TravelMatch.Types.Components
{
    [TangerineMenuPath("Randomizer/Rotation")]
    [TangerineRegisterComponent]
    [AllowedComponentOwnerTypes(typeof(Widget))]
    public class RotationRandomizerComponent : NodeComponent, IItemRandomizerComponent
    {
        [YuzuMember]
        public List<RotationRandomizerData> Data { get; set; }

        public class RotationRandomizerData
        {
            [YuzuMember]
            public string AnimationId;

            [YuzuMember]
            public int StartFrame { get; set; }

            [YuzuMember]
            public int EndFrame { get; set; }

            [YuzuMember]
            public int FrameDispersion { get; set; }

            [YuzuMember]
            public float RotationDispersion { get; set; }
        }

        public void Randomize()
        {
            if (Data == null)
            {
                return;
            }
            foreach (var randomizerData in Data)
            {
                Randomize(randomizerData);
            }
        }

        private void Randomize(RotationRandomizerData data)
        {
            IAnimator animator = Owner.Animators["Rotation", data.AnimationId];
            // Copied to a list because the loop below removes and re-adds keys on this same
            // collection.
            List<IKeyframe> keyframes = animator.Keys.Where(k => data.StartFrame <= k.Frame && k.Frame <= data.EndFrame).ToList();
            if (!keyframes.Any())
            {
                return;
            }
            float angle = (float)keyframes.First().Value;
            // Angle 90 with dispersion 15 gives one value in 75..105, shared by all keys in the
            // window. The angle is not clamped.
            float angleRandom = Mathf.RandomFloat(angle - data.RotationDispersion, angle + data.RotationDispersion);
            foreach (var keyframe in keyframes)
            {
                animator.Keys.Remove(keyframe);
                // Frames stay inside the window: a key at frame 3 with dispersion 5 in window
                // 0..20 lands somewhere in 0..8.
                animator.Keys.Add<float>(Mathf.RandomInt(
                        Math.Max(data.StartFrame, keyframe.Frame - data.FrameDispersion),
                        Math.Min(data.EndFrame, keyframe.Frame + data.FrameDispersion)),
                    angleRandom, ((ISimpleKeyframe)keyframe).Function);
            }
        }
    }
}
