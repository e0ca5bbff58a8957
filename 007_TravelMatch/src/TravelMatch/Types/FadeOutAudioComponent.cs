/*
 * Drives an Audio node's Volume from where a PositionSource widget sits relative to the root
 * widget's centre. The source is resolved against the audio's parent each Update. The audio plays
 * at BaseVolume inside FullVolumeRadius, fades linearly over the next FadeoutVolumeRadius, and is
 * silent beyond that. The active band is recorded in currentFadeOutState. When both static flags,
 * IsPresenterEnabled and IsBoundsVisible, are set, a debug presenter is attached to the audio's
 * parent widget. It draws the bands and fills the active one. The presenter is detached again by a
 * HierarchyChanged handler when the audio is unlinked from that parent, and by OnOwnerChanged.
 */
using System;
using Lime;
using Yuzu;
namespace TravelMatch.Types
{
	[TangerineRegisterComponent]
	[TangerineAllowedParentTypes(typeof(Audio))]
	public class FadeOutAudioComponent : NodeBehavior
	{
		/// <summary>
		/// X measures only the horizontal offset, Y only the vertical one, and Both the full 2D
		/// distance. Any other value makes both switches throw.
		/// </summary>
		public enum FadeOutAudioDirection
		{
			X = 1,
			Y = 2,
			Both = 3,
		}

		/// <summary>
		/// Full means inside FullVolumeRadius, FadeOut means inside the fade band, and None means
		/// beyond it, where Volume is 0. Update writes it and the presenter reads it to pick which
		/// band to fill.
		/// </summary>
		public enum FadeOutState
		{
			None,
			Full,
			FadeOut,
		}

		/// <summary>
		/// Created lazily in Update once both static flags are on, and kept for the component's
		/// lifetime afterwards.
		/// </summary>
		private IPresenter presenter;
		private FadeOutState currentFadeOutState;
		/// <summary>
		/// A static toggle shared by every instance. It gates creating and attaching the presenter,
		/// and is also re-read on each render to show or hide the overlay.
		/// </summary>
		public static bool IsBoundsVisible = false;

		private class FadeoutAudioPresenter : IPresenter
		{
			private readonly FadeOutAudioComponent component;

			public FadeoutAudioPresenter(FadeOutAudioComponent component)
			{
				this.component = component;
			}

			/// <summary>
			/// The node passed in is the widget the presenter was added to. The pooled object's
			/// Visible flag is reset on every call so a stale value from an earlier use cannot leak
			/// through.
			/// </summary>
			public RenderObject GetRenderObject(Node node)
			{
				var renderObject = RenderObjectPool<FadeOutAudioRenderObject>.Acquire();
				renderObject.Visible = true;
				if (component.Owner?.Parent == null) {
					renderObject.Visible = false;
					return renderObject;
				}
				var parentWidget = node as Widget;
				var audioNode = component.Owner as Audio;
				// The source is resolved against the audio's parent, the same way Update resolves
				// it, so both use the same widget.
				var positionSourceNode = component.PositionSource?.GetNode(audioNode.Parent);
				if (parentWidget == null || positionSourceNode == null) {
					renderObject.Visible = false;
					return renderObject;
				}
				// Even when everything resolves, drawing follows the static flag, so clearing it
				// hides the overlay without detaching the presenter.
				renderObject.Visible = IsBoundsVisible;
				var root = parentWidget.GetRoot() as Widget;
				// The root's render state is captured, and Render later resets Transform2 to
				// identity, so GlobalCenter and root.Size are drawn directly in root coordinates.
				renderObject.CaptureRenderState(root);
				renderObject.Pos = positionSourceNode.GlobalCenter;
				renderObject.ContainerSize = root.Size;
				// The outer edge of the fade band. For example, full 100 plus fade-out 50 gives
				// 150.
				renderObject.EffectiveFadeOutVolumeRadius = component.FullVolumeRadius + component.FadeoutVolumeRadius;
				renderObject.FullVolumeRadius = component.FullVolumeRadius;
				renderObject.Direction = component.Direction;
				renderObject.CurrentFadeOutState = component.currentFadeOutState;
				return renderObject;
			}
			
			public bool PartialHitTest(Node node, ref HitTestArgs args)
			{
				return false;
			}

			private class FadeOutAudioRenderObject : WidgetRenderObject
			{
				public Vector2 Pos;
				public Vector2 ContainerSize;
				public float EffectiveFadeOutVolumeRadius;
				public float FullVolumeRadius;
				public FadeOutAudioDirection Direction;
				public FadeOutState CurrentFadeOutState;
				public bool Visible;
				/// <summary>
				/// X draws vertical lines at Pos.X ± each radius across the container height, and Y
				/// draws horizontal lines. Both draws 20-segment circles. Only the band matching
				/// the current state gets a translucent fill, drawn before its own outline.
				/// </summary>
				public override void Render()
				{
					if (!Visible)
						return;
					PrepareRenderState();
					// The scissor state is saved here so the PopState after the switch restores
					// it.
					Renderer.PushState(RenderState.Scissor);
					// Identity transform, because Pos and ContainerSize are already in root
					// coordinates.
					Renderer.Transform2 = Matrix32.Identity;
					switch (Direction) {
						case FadeOutAudioDirection.X:
							if (CurrentFadeOutState == FadeOutState.FadeOut) {
								var min = new Vector2(Pos.X - EffectiveFadeOutVolumeRadius, 0);
								var max = new Vector2(Pos.X + EffectiveFadeOutVolumeRadius, ContainerSize.Y);
								var color = Color4.Yellow;
								Renderer.DrawRect(min, max, color.Transparentify(0.8f));
							}
						Renderer.DrawLine(new Vector2(Pos.X + EffectiveFadeOutVolumeRadius, 0), new Vector2(Pos.X + EffectiveFadeOutVolumeRadius, ContainerSize.Y), Color4.Yellow);
						Renderer.DrawLine(new Vector2(Pos.X - EffectiveFadeOutVolumeRadius, 0), new Vector2(Pos.X - EffectiveFadeOutVolumeRadius, ContainerSize.Y), Color4.Yellow);
							if (CurrentFadeOutState == FadeOutState.Full) {
								var min = new Vector2(Pos.X - FullVolumeRadius, 0);
								var max = new Vector2(Pos.X + FullVolumeRadius, ContainerSize.Y);
								var color = Color4.Red;
								Renderer.DrawRect(min, max, color.Transparentify(0.8f));
							}
						Renderer.DrawLine(new Vector2(Pos.X + FullVolumeRadius, 0), new Vector2(Pos.X + FullVolumeRadius, ContainerSize.Y), Color4.Red);
						Renderer.DrawLine(new Vector2(Pos.X - FullVolumeRadius, 0), new Vector2(Pos.X - FullVolumeRadius, ContainerSize.Y), Color4.Red);
						break;
						case FadeOutAudioDirection.Y:
							if (CurrentFadeOutState == FadeOutState.FadeOut) {
								var min = new Vector2(0, Pos.Y - EffectiveFadeOutVolumeRadius);
								var max = new Vector2(ContainerSize.X, Pos.Y + EffectiveFadeOutVolumeRadius);
								var color = Color4.Yellow;
								Renderer.DrawRect(min, max, color.Transparentify(0.8f));
							}
						Renderer.DrawLine(new Vector2(0, Pos.Y + EffectiveFadeOutVolumeRadius), new Vector2(ContainerSize.X, Pos.Y + EffectiveFadeOutVolumeRadius), Color4.Yellow);
						Renderer.DrawLine(new Vector2(0, Pos.Y - EffectiveFadeOutVolumeRadius), new Vector2(ContainerSize.X, Pos.Y - EffectiveFadeOutVolumeRadius), Color4.Yellow);
							if (CurrentFadeOutState == FadeOutState.Full) {
								var min = new Vector2(0, Pos.Y - FullVolumeRadius);
								var max = new Vector2(ContainerSize.X, Pos.Y + FullVolumeRadius);
								var color = Color4.Red;
								Renderer.DrawRect(min, max, color.Transparentify(0.8f));
							}
						Renderer.DrawLine(new Vector2(0, Pos.Y + FullVolumeRadius), new Vector2(ContainerSize.X, Pos.Y + FullVolumeRadius), Color4.Red);
						Renderer.DrawLine(new Vector2(0, Pos.Y - FullVolumeRadius), new Vector2(ContainerSize.X, Pos.Y - FullVolumeRadius), Color4.Red);
							break;
						case FadeOutAudioDirection.Both:
							if (CurrentFadeOutState == FadeOutState.FadeOut)
								Renderer.DrawRound(Pos, EffectiveFadeOutVolumeRadius, 20, Color4.Yellow.Transparentify(0.8f));
						Renderer.DrawCircle(Pos, EffectiveFadeOutVolumeRadius, 20, Color4.Yellow);
							if (CurrentFadeOutState == FadeOutState.Full)
								Renderer.DrawRound(Pos, FullVolumeRadius, 20, Color4.Red.Transparentify(0.8f));
						Renderer.DrawCircle(Pos, FullVolumeRadius, 20, Color4.Red);
						break;
						default:
						throw new ArgumentOutOfRangeException();
					}
					Renderer.PopState();
				}
			}
		}

		private static bool isPresenterEnabled = false;
		public static bool IsPresenterEnabled
		{
			get { return isPresenterEnabled; }
			set { isPresenterEnabled = value; }
		}

		/// <summary>
		/// Resolved against Owner.Parent. While it is null or unresolved, Update leaves Volume
		/// unchanged.
		/// </summary>
		[YuzuMember] public NodeReference<Widget> PositionSource { get; set; } = null;
		[YuzuMember] public FadeOutAudioDirection Direction { get; set; } = FadeOutAudioDirection.Both;
		[YuzuMember] public float FullVolumeRadius { get; set; }
		[YuzuMember] public float FadeoutVolumeRadius { get; set; }
		/// <summary>
		/// The volume used inside FullVolumeRadius and scaled down in the fade band. It defaults to
		/// 0, which keeps the audio silent until it is set.
		/// </summary>
		[YuzuMember] public float BaseVolume { get; set; }
		
		/// <summary>
		/// Unsubscribes the unlink handler from the old owner's manager and removes the presenter
		/// from the container it was added to.
		/// </summary>
		protected override void OnOwnerChanged(Node oldOwner)
		{
			base.OnOwnerChanged(oldOwner);
			
			if (oldOwner?.Manager != null) {
				oldOwner.Manager.HierarchyChanged -= CleanUpOnUnlink;
			}
			if (presenter != null) {
				presenterContainer?.CompoundPostPresenter.Remove(presenter);
			}
		}

		/// <summary>
		/// The cast throws if the owner is not an Audio.
		/// </summary>
		private Audio audioSource => (Audio)Owner;

		/// <summary>
		/// The widget resolved in the previous Update, compared with the new one to detect a change
		/// of source.
		/// </summary>
		private Widget currentPositionSource;
		/// <summary>
		/// The parent widget the presenter was last added to. CleanUpOnUnlink and OnOwnerChanged
		/// remove the presenter from it.
		/// </summary>
		private Widget presenterContainer;

		public override void Update(float delta)
		{
			base.Update(delta);

			// Without a parent, PositionSource cannot be resolved, so nothing, including Volume,
			// is updated.
			if (Owner.Parent == null)
				return;

			var currentPositionSource = PositionSource?.GetNode(Owner.Parent);

			// When the source changes, the presenter is taken off the previous source's
			// post-presenters if it is there.
			if (this.currentPositionSource != currentPositionSource && presenter != null && this.currentPositionSource != null &&
			    this.currentPositionSource.CompoundPostPresenter.Contains(presenter)) {
				this.currentPositionSource.CompoundPostPresenter.Remove(presenter);
			}

			this.currentPositionSource = currentPositionSource;

			var isBoundsVisible = FadeOutAudioComponent.IsBoundsVisible;

			var parentWidget = Owner.Parent as Widget;
			if (presenter == null && isBoundsVisible && IsPresenterEnabled) {
				presenter = new FadeoutAudioPresenter(this);
			}
			// The Contains check keeps the presenter from being added twice, and also keeps the
			// handler from being subscribed twice, since both happen together.
			if (IsPresenterEnabled && parentWidget != null && currentPositionSource != null && isBoundsVisible) {
				presenterContainer = parentWidget;
				if (!presenterContainer.CompoundPostPresenter.Contains(presenter)) {
					Owner.Manager.HierarchyChanged += CleanUpOnUnlink;
					presenterContainer.CompoundPostPresenter.Add(presenter);
				}
			}

			if (currentPositionSource == null || audioSource == null)
				return;

			var root = currentPositionSource.GetRoot() as Widget;
			if (root == null)
				return;
				
			var localPosition = currentPositionSource.GlobalCenter;
			// The offset runs from the root's centre to the source. For example, root 1000×600 has
			// centre (500,300), and a source at (620,340) gives (-120,-40).
			var localDistanceVector = root.Center - localPosition;
			switch (Direction) {
				// Component-wise multiplication by a unit axis vector keeps only the offset along
				// that axis before the length is taken.
				case FadeOutAudioDirection.X:
					localDistanceVector *= Vector2.Right;
					break;
				case FadeOutAudioDirection.Y:
					localDistanceVector *= Vector2.Down;
					break;
				case FadeOutAudioDirection.Both:
					break;
				default:
					throw new ArgumentOutOfRangeException();
			}
			float fullVolumeRadius = FullVolumeRadius;
			float fadeOutVolumeRadius = FullVolumeRadius + FadeoutVolumeRadius;
			// Example with full 100, fade-out 50 and BaseVolume 0.8. Distance 90 gives 0.8.
			// Distance 120 gives 0.8×(1−20/50)=0.48. Distance 160 gives 0. If FadeoutVolumeRadius
			// is 0, the middle branch is unreachable because equal lengths hit this branch, so
			// there is no division by zero.
			if (localDistanceVector.Length <= fullVolumeRadius) {
				audioSource.Volume = BaseVolume;
				currentFadeOutState = FadeOutState.Full;
			} else if (localDistanceVector.Length <= fadeOutVolumeRadius) {
				var newBaseAmplitude = 1.0f - (localDistanceVector.Length - fullVolumeRadius) / (fadeOutVolumeRadius - fullVolumeRadius);
				audioSource.Volume = BaseVolume * newBaseAmplitude;
				currentFadeOutState = FadeOutState.FadeOut;
			} else {
				audioSource.Volume = 0;
				currentFadeOutState = FadeOutState.None;
			}
		}

		/// <summary>
		/// Acts only when this owner is unlinked from presenterContainer. It then removes the
		/// presenter and stops listening.
		/// </summary>
		private void CleanUpOnUnlink(HierarchyChangedEventArgs e)
		{
			if (presenterContainer != e.Parent || Owner != e.Child || e.Action != HierarchyAction.Unlink ||
			    presenter == null || presenterContainer == null)
				return;
				
			presenterContainer.CompoundPostPresenter.Remove(presenter);
			presenterContainer.Manager.HierarchyChanged -= CleanUpOnUnlink;
		}
	}
}
