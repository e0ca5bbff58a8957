/*
 * A frame that acts as an ambient sound source. It has a 0–1 volume and a read-only radius of
 * (width+height)/4, so a 100×60 frame gives 40.
 */
using System;
using Lime;
using Yuzu;

namespace TravelMatch.Types
{
	[TangerineRegisterNode]
	[TangerineAllowedChildrenTypes()]
	public class AmbientSoundSourceFrame : Lime.Frame
	{
		[YuzuMember]
		[Lime.Validation.Range(0f, 1f)]
		public float Volume { get; set; } = 1.0f;

		[TangerineInspect]
		[TangerineReadOnly]
		public float Radius
		{
			get
			{
				return (Size.X + Size.Y) * 0.25f;
			}
		}
	}
}
