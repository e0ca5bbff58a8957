/*
 * Base for passport pages. Each page clones a named template from the controller's PageTemplates,
 * owns that clone as Root and runs a swipe-detection task on it. Subclasses override the open,
 * close, orientation, claim and tutorial hooks, which do nothing here.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lime;
using Match.RewardDialogs.New;

namespace Match.Passport
{
	public abstract class Page: IDisposable
	{
		protected PassportController Passport;

		public Widget Root { get; }
		
		Widget holder;
		/// <summary>
		/// Setting a holder unlinks Root from its current parent and adds it under the new holder.
		/// </summary>
		public Widget Holder 
		{
			get { return holder; }
			set {
				holder = value;
				Root.Unlink();
				holder.AddNode(Root);
			}
		}
		
		public Vector2 DragDirection;
		
		public Action OnDrag;

		public virtual int UnclaimedRewardCount => 0;

		public virtual bool IsClaiming => false;

		protected Page(PassportController passport, string widgetName)
		{
			Passport = passport;
			Root = passport.Root["PageTemplates"][widgetName].DeepCloneFast().AsWidget;
			Root.Visible = true;
			Root.Tasks.Add(DragTask());
			MarkButtonsAsDraggable();
		}

		public virtual void OnPageOpened()
		{
		}
		
		public virtual void BeforePageClosed(Page nextPage)
		{
		}

		public virtual IEnumerator<object> BeforePageClosedTask(Page nextPage)
		{
			yield break;
		}

		void MarkButtonsAsDraggable()
		{
			foreach (var button in Root.Descendants.OfType<Button>()) {
			}
		}

		/// <summary>
		/// A press inside Root starts a gesture. On release, the offset is scaled componentwise by
		/// DragDirection, and OnDrag fires if the result points along that direction and is longer
		/// than 30. Example: direction (-1,0) and a swipe from x 200 to 150 give (50,0), with sum
		/// 50 and length 50, so OnDrag fires.
		/// </summary>
		IEnumerator<object> DragTask()
		{
			bool wasPressed = false;
			Vector2 startMousePosition = Vector2.Zero;
			Root.HitTestTarget = true;
			while (true) {
				if (Root.Input.WasMousePressed() && Root.HitTest(Root.Input.MousePosition)) {
					startMousePosition = Root.Input.MousePosition;
					wasPressed = true;
				}
				
				if (wasPressed && Root.Input.WasMouseReleased()) {
					var mousePosition = Root.Input.MousePosition - startMousePosition;
					var dragDirection = mousePosition * DragDirection;
					if (dragDirection.X + dragDirection.Y > 0) {
						if (dragDirection.Length > 30) {
							OnDrag.SafeInvoke();
						}
					}
					wasPressed = false;
				}

				yield return null;
			}
		}
		
		public void Unlink() => Root.Unlink();
		
		public virtual void Dispose()
		{
			Root.UnlinkAndDispose();
			Root.Visible = false;
		}

		public virtual void OrientationChanged()
		{
			
		}

		public virtual void RunClaimRewardAnimation(float speed, ClaimRewardCutScene cutScene)
		{
		}

		public virtual void ShowTutorialsIfNecessary()
		{
		}
	}
}
