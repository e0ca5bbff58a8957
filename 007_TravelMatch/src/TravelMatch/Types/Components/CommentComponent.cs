/*
 * Attaches a free-text note to any node for layout authors in the Tangerine editor; the attributes
 * list it under the Tools menu and mark it for removal when assets are cooked.
 */
using System;
using Lime;
using Yuzu;
using SerializableAttribute = Yuzu.YuzuCompactAttribute;

namespace TravelMatch.Types.Components
{
	[RemoveOnAssetCook]
	[TangerineRegisterComponent]
	[AllowedComponentOwnerTypes(typeof(Node))]
	[TangerineMenuPath("Tools/")]
	[TangerineTooltip("Use this component on a widget to leave comments for layout.\n" +
	                  "All text will be removed at the stage of assembling assets and will not be included in the game.")]
	public class CommentComponent : NodeComponent
	{
		[YuzuMember]
		[TangerineStaticProperty]
		[TangerineDisplayName("Comment")]
		public string Text { get; set; }
	}
}
