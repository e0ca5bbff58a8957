using System.Collections.Generic;
using Lime;
using Yuzu;

namespace TravelMatch.Types.Components
{
	[TangerineRegisterComponent, TangerineMenuPath("BuildYourIsland/")]
	public class SpotComponent : SpotPartComponent
	{
		public SpotComponent()
		{
			// Spots, unlike plain spot parts, raise their layer on confirmation and are reskinable
			// by default.
			NeedRaiseLayerOnConfirmation = true;
			IsReskinable = true;
		}

		[YuzuMember]
		public string Name { get; set; }

		/// <summary>
		/// Effects referencing this spot become broken if this spot is disabled or removed
		/// </summary>
		[YuzuMember]
		public List<string> DependantSpotIds { get; set; }

		[YuzuMember]
		public bool IsReskinable { get; set; }
	}
}
