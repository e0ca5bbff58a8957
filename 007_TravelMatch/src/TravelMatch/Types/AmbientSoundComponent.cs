/*
 * Each late update, sets the auxiliary volume of all Audio descendants of the owner to the
 * strongest falloff among the owner's direct AmbientSoundSourceFrame children, heard from the root
 * widget's centre; with no such frames it becomes 0.
 */
using Lime;
using System.Linq;
using Yuzu;

namespace TravelMatch.Types
{
	[TangerineRegisterComponent]
	[UpdateStage(typeof(LateUpdateStage))]
	public class AmbientSoundComponent : BehaviorComponent
	{
		protected override void Update(float delta)
		{
			UpdateSounds(Owner.GetRoot().AsWidget.Size / 2.0f);
		}
		
		public void UpdateSounds(Vector2 globalPosition)
		{
			float maxFallOff = 0;
			foreach (var emitter in Owner.Nodes.OfType<AmbientSoundSourceFrame>()) {
				float r = (globalPosition - emitter.GlobalCenter).Length;
				float scale = emitter.LocalToWorldTransform.ToTransform2().Scale.X;
				// Falloff is the scaled radius over the distance, capped by the frame's Volume.
				// For example, radius 50, scale 2 and distance 200 give 0.5.
				float fallOff = NumericExtensions.Clamp(emitter.Radius * scale / r, 0.0f, emitter.Volume);
				maxFallOff = Mathf.Max(maxFallOff, fallOff);
			}

			foreach (var sound in Owner.Descendants.OfType<Audio>()) {
				sound.AuxiliaryVolume = maxFallOff;
			}
		}
		
	}
}
