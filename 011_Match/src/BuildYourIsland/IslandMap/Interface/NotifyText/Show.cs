/*
 * Plays the ShowAni animation of a notification text and keeps the text pinned to a point given in
 * island coordinates while it runs. The task lives in a behavior updated in the
 * PostLateUpdateStage. As a result, the position is set after the frame's other update stages.
 */
using System.Collections.Generic;
using Match.BuildYourIsland.Animations;
using Lime;

namespace Match.BuildYourIsland.IslandMap.Interface.NotifyText
{
	public class Show : BasicAnimation
	{
		[NodeComponentDontSerialize, UpdateStage(typeof(PostLateUpdateStage))]
		public class SuperLateTasksBehavior : BehaviorComponent
		{
			public TaskList Tasks { get; private set; } = new TaskList();

			protected override void Update(float delta) => Tasks.Update(delta);

			/// <summary>
			/// Stopping the tasks when the owner changes, or when the behavior is disposed, ends
			/// any running ShowTask along with them.
			/// </summary>
			protected override void OnOwnerChanged(Node oldOwner) => Tasks?.Stop();

			public override void Dispose() => Tasks?.Stop();
		}

		private Widget Root;

		public Show(Widget root) : base(root.Animations.Find("ShowAni"))
		{
			Root = root;
		}

		public WaitPredicate Run(Widget islandRoot, Vector2 mousePos)
		{
			// GetOrAdd reuses one behavior per root, so repeated calls add their tasks to the same
			// list.
			Task t = Root.Components.GetOrAdd<SuperLateTasksBehavior>().Tasks.Add(ShowTask(islandRoot, mousePos));
			t.Advance();
			return t.WaitTask();
		}

		private IEnumerator<object> ShowTask(Widget islandRoot, Vector2 mousePos)
		{
			animation.Run("Start");
			while (animation.IsRunning)
			{
				// Recomputed every frame from the island's current transform, so the text follows
				// the island point while mousePos stays in island space.
				Root.Position = islandRoot.CalcTransitionToSpaceOf(Root.ParentWidget) * mousePos;
				yield return null;
			}
		}
	}
}
