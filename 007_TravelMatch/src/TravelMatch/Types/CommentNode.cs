/*
 * An editor-only node for notes in the hierarchy. It is stripped when assets are cooked, and its
 * empty AddToRenderChain means it never draws anything.
 */
using Lime;

namespace TravelMatch.Types
{
	[RemoveOnAssetCook]
	[TangerineRegisterNode(CanBeRoot = false)]
	[TangerineNodeBuilder("AddCommentComponent")]
	[TangerineTooltip("Use this widget to add comments to the nodes hierarchy.\nIt will be removed at the stage of assembling assets and will not be included in the game.")]
	public class CommentNode : Node
	{
		public override void AddToRenderChain(RenderChain chain)
		{
		}
	}
}
