/*
 * Shows a double-tap badge when a referenced button is clicked. The click handler is gated by
 * GetIsEnabled and starts PlayTask on the first root node's task list. PlayTask plays "Show" on
 * TapGroup's ShowHide marker, then waits HideDelay seconds or until the group's own "Btn" is
 * clicked, which raises OnDoubleTap. It then plays "Hide". The Button subscription follows the
 * owner and is set up again after build.
 */
using System;
using System.Collections.Generic;
using Lime;
using Yuzu;

namespace TravelMatch.Types.Components
{
	[TangerineRegisterComponent]
	[AllowedComponentOwnerTypes(typeof(Widget))]
	public class DoubleTapBadgeComponent : NodeComponent
	{
		[YuzuMember]
		[TangerineTooltip("This button is used to activate the animation of double-tap appearance")]
		public NodeReference<Button> Button { get; set; } = new NodeReference<Button>("Btn");
		[YuzuMember]
		[TangerineTooltip("This group triggers animations for appearance and disappearance")]
		public NodeReference<Widget> TapGroup { get; set; } = new NodeReference<Widget>("TapGroup");
		[YuzuMember]
		[TangerineTooltip("Delay before the automatic disappearance of the double-tap animation")]
		public float HideDelay { get; set; } = 1.5f;

		public Action OnDoubleTap;
		public Func<bool> GetIsEnabled;

		// Puts the double-tap group straight into its hidden state.
		public void Hide() => TapGroup.GetNode(Owner)?.RunAnimation("Hidden", "ShowHide");

		/// <summary>
		/// Unsubscribes from the old owner's button before subscribing to the new one, so only the
		/// current owner's button triggers OnClick.
		/// </summary>
		protected override void OnOwnerChanged(Node oldOwner)
		{
			if (oldOwner != null) {
				var btn = Button.GetNode(oldOwner);
				if (btn != null) {
					btn.Clicked -= OnClick;
				}
			}
			if (Owner != null) {
				var btn = Button.GetNode(Owner);
				if (btn != null) {
					btn.Clicked += OnClick;
				}
			}
		}

		protected override void OnBuilt()
		{
			base.OnBuilt();
			// Passing Owner as the old owner removes the handler and adds it back, so the handler
			// ends up attached once.
			OnOwnerChanged(Owner);
		}

		private void OnClick() {
			// A null GetIsEnabled counts as enabled; only an explicit false blocks the click.
			if (GetIsEnabled?.Invoke() == false) {
				return;
			}
			var node = Owner.Manager.RootNodes[0];
			// Advance(0) runs the task up to its first yield at once, so "Show" starts within this
			// click.
			node.Tasks.Add(PlayTask).Advance(0);
		}

		IEnumerator<object> PlayTask()
		{
			var tapGroup = TapGroup.GetNode(Owner);

			if(tapGroup == null)
			{
				throw new System.ArgumentException($"TapGroup '{TapGroup.Id}' not found inside {Owner}");
			}

			bool clicked = false;

			void Click() {
				clicked = true;
				OnDoubleTap?.Invoke();
			}

			var button = tapGroup["Btn"];
			button.Clicked += Click;

			try {
				var animation = tapGroup.RunAnimation("Show", "ShowHide");
				// Waiting also stops if the group becomes globally frozen.
				yield return Task.WaitWhile(() => animation.IsRunning && !tapGroup.GloballyFrozen);

				var hideDelay = HideDelay;
				// Counts down HideDelay by each frame's delta. The loop ends when the time runs
				// out, the inner button is clicked, or the group freezes.
				while (!clicked && hideDelay > 0 && !tapGroup.GloballyFrozen) {
					yield return null;
					hideDelay -= Task.Current.Delta;
				}

				// A frozen group jumps straight to "Hidden" instead of waiting for the "Hide"
				// animation.
				if (tapGroup.GloballyFrozen) {
					tapGroup.RunAnimation("Hidden", "ShowHide");
				} else {
					yield return tapGroup.RunAnimation("Hide", "ShowHide");
				}
			} finally {
				// A finally block in an iterator also runs when the task is disposed early, so the
				// local Click handler is always removed.
				tapGroup["Btn"].Clicked -= Click;
			}
		}
	}
}
