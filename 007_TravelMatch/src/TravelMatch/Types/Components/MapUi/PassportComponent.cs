/*
 * Map UI component registered in Tangerine whose only member is an obsolete flag that Yuzu still
 * serializes.
 */
using System;
using Lime;
using Yuzu;

namespace TravelMatch.Types.Components.MapUi
{
	[TangerineMenuPath("MapUI/")]
	[TangerineRegisterComponent]
	public class PassportComponent : NodeComponent
	{ 
		[Obsolete("Deprecated")]
		[YuzuMember]
		public bool ShouldCheckRewardsCountOnEveryUpdate { get; set; } 
	}
}
