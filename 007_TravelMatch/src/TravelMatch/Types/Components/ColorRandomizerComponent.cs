/*
 * Randomizes the color animation keys on its owner widget. For each configured frame window it
 * picks one random color near the first key's color, then moves every key in that window to a
 * random nearby frame with that color. ItemSpawnerComponent calls Randomize through
 * IItemRandomizerComponent on every spawned item.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lime;
using Yuzu;

namespace TravelMatch.Types.Components
{
    [TangerineMenuPath("Randomizer/Color")]
    [TangerineRegisterComponent]
    [AllowedComponentOwnerTypes(typeof(Widget))]
    public class ColorRandomizerComponent : NodeComponent, IItemRandomizerComponent
    {
        [YuzuMember]
        public List<ColorRandomizerData> Data { get; set; }

        /// <summary>
        /// One randomization rule. The frame window includes both StartFrame and EndFrame, and each
        /// dispersion is a plus-or-minus amount around the original value.
        /// </summary>
        public class ColorRandomizerData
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
            public Color4 ColorDispersion { get; set; }
        }

        public void Randomize()
        {
            if (Data == null) return; 
            foreach (var randomizerData in Data)
            {
                Randomize(randomizerData);
            }
        }

        private void Randomize(ColorRandomizerData data)
        {
            IAnimator animator = Owner.Animators["Color", data.AnimationId];
            // The matching keys are copied into a list because the loop below removes and adds
            // keys on this same collection.
            List<IKeyframe> keyframes = animator.Keys.Where(k => data.StartFrame <= k.Frame && k.Frame <= data.EndFrame)
                .ToList();
            if (!keyframes.Any())
            {
                return;
            }
            Color4 originalValue = (Color4)keyframes.First().Value;
            // Each channel is drawn between its original value minus and plus its dispersion,
            // clipped to 0..255. For example, R 200 with dispersion 80 gives 120..255. Later calls
            // start from these new values, so the changes build up over calls.
            Color4 newValue = new Color4(
                (byte)Mathf.RandomInt(Math.Max(0, originalValue.R - data.ColorDispersion.R),
                    Math.Min(255, originalValue.R + data.ColorDispersion.R)),
                (byte)Mathf.RandomInt(Math.Max(0, originalValue.G - data.ColorDispersion.G),
                    Math.Min(255, originalValue.G + data.ColorDispersion.G)),
                (byte)Mathf.RandomInt(Math.Max(0, originalValue.B - data.ColorDispersion.B),
                    Math.Min(255, originalValue.B + data.ColorDispersion.B)),
                (byte)Mathf.RandomInt(Math.Max(0, originalValue.A - data.ColorDispersion.A),
                    Math.Min(255, originalValue.A + data.ColorDispersion.A)));
            
            foreach (var keyframe in keyframes)
            {
                animator.Keys.Remove(keyframe);
                // A key at frame 10 with dispersion 5 in window 0..12 moves to some frame in 5..12
                // and keeps its easing function.
                animator.Keys.Add<Color4>(Mathf.RandomInt(
                        Math.Max(data.StartFrame, keyframe.Frame - data.FrameDispersion),
                        Math.Min(data.EndFrame, keyframe.Frame + data.FrameDispersion)),
                    newValue, ((ISimpleKeyframe)keyframe).Function);
            }
        }
    }
}
