/*
 * Randomizes the owner's Scale keyframes for each Data entry. Keys between StartFrame and EndFrame
 * inclusive all receive one random scale within ScaleDispersion of the first key's value, with Y
 * equal to X when Square is set. Each key also moves to a random frame within FrameDispersion,
 * clamped to the range, and keeps its interpolation function.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lime;
using Yuzu;

namespace TravelMatch.Types.Components
{
	[TangerineMenuPath("Randomizer/Scale")]
	[TangerineRegisterComponent]
	[AllowedComponentOwnerTypes(typeof(Widget))]
	public class ScaleRandomizerComponent : NodeComponent, IItemRandomizerComponent
	{
		public class ScaleRandomizerData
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
			public Vector2 ScaleDispersion { get; set; }
			[YuzuMember]
			public bool Square { get; set; }
		}

		[YuzuMember]
		public List<ScaleRandomizerData> Data { get; set; }

		public void Randomize()
		{
			if (Data == null) return;
			foreach (var data in Data) {
				Randomize(data);
			}
		}

		void Randomize(ScaleRandomizerData data)
		{
			var animator = Owner.Animators["Scale", data.AnimationId];
			// ToList copies the selection, so removing keys from the animator in the later loop
			// does not disturb iteration.
			var frames =
				(from k in animator.Keys where data.StartFrame <= k.Frame && k.Frame <= data.EndFrame select k).ToList();
			if (!frames.Any()) return;
			var scale = (Vector2)frames.First().Value;
			var scaleValue = Mathf.RandomFloat(
				scale.X - data.ScaleDispersion.X, 
				scale.X + data.ScaleDispersion.X
			);
			var randomScale = new Vector2(scaleValue, 
				data.Square ? scaleValue : Mathf.RandomFloat(
				scale.Y - data.ScaleDispersion.Y, 
				scale.Y + data.ScaleDispersion.Y));
			foreach (var keyframe in frames) {
				animator.Keys.Remove(keyframe);
				AnimatorHelper.Add(
					animator.Keys,
					Mathf.RandomInt(
						Math.Max(data.StartFrame, keyframe.Frame - data.FrameDispersion), 
						Math.Min(data.EndFrame, keyframe.Frame + data.FrameDispersion)),
					randomScale,
					((ISimpleKeyframe)keyframe).Function
				);
			}
		}
	}
}
