/*
 * Silences every Audio node in its owner's subtree while attached: playing ones are stopped and
 * all are frozen. A HierarchyChanged subscription on the owner's node manager mutes nodes attached
 * later under the owner and unfreezes nodes detached from it. Changing owner unfreezes the old
 * owner's subtree before muting the new one.
 */
using System.Linq;
using Lime;

namespace Match
{
	public class AudioMuterComponent : NodeComponent
	{
		private NodeManager nodeManager;
		
		protected override void OnOwnerChanged(Node oldOwner)
		{
			if (oldOwner != null) {
				RestoreAudio(oldOwner);
			}
			if (nodeManager != null) {
				nodeManager.HierarchyChanged -= OnHierarchyChanged;
				nodeManager = null;
			}
			if (Owner != null) {
				nodeManager = Owner.Manager;
				nodeManager.HierarchyChanged += OnHierarchyChanged;
				MuteAudio(Owner);
			}
		}

		public override void Dispose()
		{
			if (nodeManager != null) {
				nodeManager.HierarchyChanged -= OnHierarchyChanged;
				nodeManager = null;
			}
			base.Dispose();
		}

		private void MuteAudio(Node node)
		{
			foreach (var a in node.SelfAndDescendants.OfType<Audio>()) {
				if (a.IsPlaying()) {
					a.Stop();
				}
				a.Frozen = true;
			}
		}
		
		private void RestoreAudio(Node node)
		{
			foreach (var a in node.SelfAndDescendants.OfType<Audio>()) {
				a.Frozen = false;
			}
		}
		
		private void OnHierarchyChanged(HierarchyChangedEventArgs e)
		{
			// Events whose parent is outside the owner's subtree are ignored; any action other
			// than Attach unfreezes the child's subtree.
			if (e.Parent != Owner && !e.Parent.IsDescendantOf(Owner)) {
				return;
			}
			if (e.Action == HierarchyAction.Attach) {
				MuteAudio(e.Child);
			} else {
				RestoreAudio(e.Child);
			}
		}
	}
}
