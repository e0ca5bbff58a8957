/*
 * Switches the side panel's "BuildReady" animation between the "Ready" and "NotReady" markers,
 * blending each change over 0.15 seconds.
 */
using Lime;
using Match.BuildYourIsland.Animations;

namespace Match.BuildYourIsland.IslandMap.Interface.SidePanel
{
	public class BuildReady : BasicAnimation
	{
		/// <summary>
		/// Null until the first call, so IsRunning throws if read before RunReadyLoop or NotReady.
		/// RunReadyLoop skips an active loop, while NotReady always reblends.
		/// </summary>
		private bool? isRunning;

		public bool IsRunning => isRunning.Value;

		public BuildReady(SidePanelGroup sidePanel)
			: base(sidePanel.Root["SidePanelContent"].Animations.Find("BuildReady"))
		{
		}

		public void RunReadyLoop()
		{
			if (isRunning != true)
			{
				animation.OwnerNode.RunBlendedAnimation("Ready", 0.15f, animation.Id, true);
				isRunning = true;
			}
		}

		public void NotReady()
		{
			isRunning = false;
			animation.OwnerNode.RunBlendedAnimation("NotReady", 0.15f, animation.Id, true);
		}
	}
}
