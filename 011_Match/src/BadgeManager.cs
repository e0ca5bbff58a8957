/*
 * Keeps a vertical, priority-ordered column of badges in a ListView built on the given frame, and
 * shows or hides each badge as its ShouldShow and ShouldHide answers change. AddBadge registers a
 * badge and fixes its priority, but the badge enters the list only when first shown. Update is
 * called each frame: it shows, hides and updates badges, then refreshes the scroll state.
 * badgesInView mirrors the order of shown items so that new ones land by priority and time left.
 * Up and down scroll buttons, found two levels above the frame, animate in and out as the list
 * reaches its ends, and counted locks can freeze scrolling.
 */
using System;
using System.Collections.Generic;
using Lime;
using System.Linq;

namespace Match
{
	public class BadgeManager : IDisposable
	{
		private readonly Frame root;
		private readonly ListView view;
		/// <summary>
		/// Whether the content fitted the frame at the last check, so that the fit transition hides
		/// the scroll buttons only once.
		/// </summary>
		private bool wasContentFit;
		/// <summary>
		/// The last state asked of each button group through Show or Hide, so that an animation
		/// starts only when the wanted state changes.
		/// </summary>
		bool buttonUpVisible;
		bool buttonDownVisible;
		/// <summary>
		/// Copies restored by EnableButtonDown.
		/// </summary>
		bool buttonDownVisibleSaved;
		/// <summary>
		/// While set, UpdateScrollView and OrientationChanged leave the down button group
		/// untouched.
		/// </summary>
		bool buttonDownDisabled;
		bool buttonDownGroupVisibleSaved;
		private readonly Widget buttonUpGroup;
		private readonly Widget buttonDownGroup;

		public IEnumerable<Badge> Badges {
			get { return badges; }
		}

		private readonly List<Badge> badges = new List<Badge> ();
		/// <summary>
		/// Indices into this list are passed directly as ListView insertion indices.
		/// </summary>
		private readonly List<Badge> badgesInView = new List<Badge> ();
		/// <summary>
		/// Registration order of each badge; smaller numbers sit nearer the top.
		/// </summary>
		private readonly Dictionary<Badge, int> badgePriorities = new Dictionary<Badge, int> ();
		/// <summary>
		/// Holds badges that TryShowBadges wanted shown while they were still hiding. Update shows
		/// them once the hide ends, even when InitOnce is set.
		/// </summary>
		private readonly HashSet<Badge> badgeWasHidingAtTimeOfShow = new HashSet<Badge> ();

		private int maxPriority;

		/// <summary>
		/// Expects the frame's grandparent to hold widgets named ButtonDown, ButtonUp,
		/// ButtonUpGroup and ButtonDownGroup.
		/// </summary>
		public BadgeManager (Frame root)
		{
			this.root = root;
			var buttonDown = this.root.Parent.Parent.AsWidget ["ButtonDown"];
			buttonDown.Clicked += () => ScrollByOneItem (true);
			var buttonUp = this.root.Parent.Parent.AsWidget ["ButtonUp"];
			buttonUp.Clicked += () => ScrollByOneItem (false);

			Widget mt = this.root.Parent.Parent.AsWidget;
			buttonUpGroup = mt ["ButtonUpGroup"];
			buttonDownGroup = mt ["ButtonDownGroup"];

			view = new ListView (root, ScrollDirection.Vertical, false) {
				ScrollWhenContentFits = false, CanScroll = true, ScrollToItemVelocity = 400
			};
			root.ClipChildren = ClipMethod.None;
			// Hit testing starts on; UpdateScrollView turns it off whenever the content fits.
			root.ParentWidget.HitTestTarget = true;
			this.root.HitTestTarget = true;
		}

		/// <summary>
		/// When the content fits, the list is drawn plainly. When it overflows, the list is masked,
		/// buffered and clipped. In the overflow case the up button shows unless the list is within
		/// 5 units of the top, and the down button unless within 5 units of the bottom. For
		/// example, with MinScrollPosition 0, a ScrollPosition of 3 is 3 &lt;= 5, so the up button
		/// hides.
		/// </summary>
		private void UpdateScrollView ()
		{
			bool isContentFit = view.Frame.Size.Y >= view.Content.Size.Y;
			root.HitTestTarget = !isContentFit;
			root.ParentWidget.HitTestTarget = !isContentFit;
			var rootParent = root.Parent.Parent.AsWidget;
			Widget mask = rootParent ["BadgeMaskUp"];
			Frame wrapper = rootParent ["ControlPanelWrapper"] as Frame;
			var imr = rootParent.Find<ImageCombiner> ("BadgeImageCombiner");
			// Reads the static UseNewMaterial on every call, so changing it affects every instance
			// from the next frame.
			imr.CustomMaterial = UseNewMaterial ? ImageCombinerWithTransparentRenderTextureMaterital.Instance : null;
			imr.Enabled = !isContentFit;
			mask.Visible = !isContentFit;
			wrapper.RenderTarget = isContentFit ? RenderTarget.None : RenderTarget.Buffered;
			wrapper.ClipChildren = isContentFit ? ClipMethod.None : ClipMethod.ClipAndCull;
			if (!isContentFit) {
				// Skipped while the group's animation runs, so a Show or Hide in progress is not
				// restarted; the check repeats the next frame.
				if (!buttonUpGroup.DefaultAnimation.IsRunning) {
					bool btnUpState = view.ScrollPosition <= view.MinScrollPosition + 5f;
					if (btnUpState && buttonUpVisible) {
						buttonUpVisible = false;
						buttonUpGroup.RunAnimation ("Hide");
					} else if (!btnUpState && !buttonUpVisible) {
						buttonUpVisible = true;
						buttonUpGroup.RunAnimation ("Show");
					}
				}

				if (!buttonDownGroup.DefaultAnimation.IsRunning && !buttonDownDisabled) {
					bool btnDownState = view.ScrollPosition >= view.MaxScrollPosition - 5f;
					if (btnDownState && buttonDownVisible) {
						buttonDownVisible = false;
						buttonDownGroup.RunAnimation ("Hide");
					} else if (!btnDownState && !buttonDownVisible) {
						buttonDownVisible = true;
						buttonDownGroup.RunAnimation ("Show");
					}
				}
			} else if (!wasContentFit) {
				if (!buttonDownDisabled) {
					buttonDownGroup.RunBlendedAnimation (buttonDownVisible ? "Hide" : "Hidden", 0.2f);
				}
				buttonUpGroup.RunBlendedAnimation (buttonUpVisible ? "Hide" : "Hidden", 0.2f);
				buttonDownVisible = buttonUpVisible = false;			
			}
			wasContentFit = isContentFit;
		}

		public static bool UseNewMaterial = true;

		/// <summary>
		/// Snaps both buttons to Hidden without blending when the new layout fits. It also sets
		/// wasContentFit, so the next UpdateScrollView skips its blended hide.
		/// </summary>
		public void OrientationChanged ()
		{
			bool isContentFit = view.Frame.Size.Y >= view.Content.Size.Y;
			if (isContentFit) {
				if (!buttonDownDisabled) {
					buttonDownGroup.RunAnimation ("Hidden");
				}
				buttonUpGroup.RunAnimation ("Hidden");
				buttonDownVisible = buttonUpVisible = false;			
				wasContentFit = true;
			}
		}

		/// <summary>
		/// Nesting count of scroll locks. Scrolling resumes only when every lock has been undone.
		/// For example, Lock, Lock, Unlock leaves 1, so scrolling stays off. Extra unlocks clamp
		/// the count at 0.
		/// </summary>
		private int lockScrollingCounter;
		public void LockScrolling ()
		{
			lockScrollingCounter++;
			if (lockScrollingCounter < 1) {
				lockScrollingCounter = 1;
			}
			view.CanScroll = false;
		}

		public void UnlockScrolling ()
		{
			lockScrollingCounter--;
			if (lockScrollingCounter < 0) {
				lockScrollingCounter = 0;
			}
			if (lockScrollingCounter == 0) {
				view.CanScroll = true;
			}
		}

		/// <summary>
		/// Walks the items from the top when going down, or from the bottom when going up,
		/// remembering the last visible one. An item counts as visible when it is fully on screen
		/// or its centre lies within the frame height. The first hidden item after a visible one is
		/// scrolled fully into view, plus one unit further in the scroll direction. If there is no
		/// such item, the list scrolls to its end.
		/// </summary>
		private void ScrollByOneItem (bool downward)
		{
			Widget widget = null;
			int start = downward ? 0 : view.Count - 1;
			int end = downward ? view.Count : 0;
			int dir = downward ? 1 : -1;
			int inc = downward ? 1 : -1;
			bool found = false;
			for (int i = start; (downward ? i < end : end <= i); i += inc) {
				var child = view.Content.Nodes [i].AsWidget;
				if (
					view.IsItemFullyOnscreen (child) ||
					view.Content.Y + child.Center.Y >= 0 && view.Content.Y + child.Center.Y <= view.Frame.Height) {
					widget = child;
				} else if (widget != null) {
					view.ScrollTo (view.PositionToViewFully (child) + dir);
					found = true;
					break;
				}
			}
			if (!found) {
				view.ScrollTo (downward ? view.MaxScrollPosition : view.MinScrollPosition);
			}
		}

		/// <summary>
		/// Returns the index of the first shown badge that should sit below the new one: one with a
		/// larger priority number, or the same priority and more time left. For example, shown
		/// priorities [0, 2, 5] and a new priority 3 give index 2. If no badge qualifies, the new
		/// one goes last.
		/// </summary>
		int GetSuitableIndex (int priority, TimeSpan timeLeft)
		{
			foreach (var badgeInView in badgesInView) {
				var badgeInViewPriority = badgePriorities [badgeInView];
				if (badgeInViewPriority > priority || (badgeInViewPriority == priority && timeLeft < badgeInView.GetTimeLeft ()))
					return badgesInView.IndexOf (badgeInView);
			}
			return badgesInView.Count;
		}

		private void AddBadgeToListView (Badge badge)
		{
			// The badge's topmost node below the list content is inserted, not badge.Root itself.
			// The badge is removed before being reinserted so it never appears twice.
			Node top = badge.Root;
			while (top.Parent != null && top.Parent != view.Content) {
				top = top.Parent;
			}
			var node = top.AsWidget;
			bool wasInView = node.Parent == view.Content;
			int index = GetSuitableIndex (badgePriorities[badge], badge.GetTimeLeft ());
			node.Unlink ();
			view.Insert (index, node);
			badgesInView.Remove (badge);
			badgesInView.Insert (index, badge);
			// Shifts the pivot left by 10 units as a fraction of the width, once, when the node
			// first enters the list. For example, a node 200 wide gets its pivot X lowered by 0.05.
			if (!wasInView) {
				const float crutch = 10f;
				float diffX = crutch / node.Width;
				node.Pivot -= new Vector2 (diffX, 0);
			}
			// NOTE: ScrollView не адаптирует свою ширину под контент, поэтому приходится следить вручную
			if (node.Width > root.Width) {
				root.Width = node.Width;
			}
		}

		/// <summary>
		/// Priority is the order of addition, so earlier badges sort higher in the column. A null
		/// or duplicate badge (another instance of a registered badge's type) is disposed here
		/// instead of added, so the caller loses ownership of it either way; a badge already
		/// registered is left as it is.
		/// </summary>
		public void AddBadge (Badge badge)
		{
			if (badge == null || badges.Contains (badge)) {
				var disposableBadge = badge as IDisposable;
				if (disposableBadge != null && !badges.Any (b => ReferenceEquals (b, badge)))
					disposableBadge.Dispose ();
				return;
			}
			badges.Add (badge);
			// Adding to badgePriorities before incrementing gives the first badge priority 0, the
			// next 1, and so on.
			badgePriorities.Add (badge, maxPriority);
			maxPriority++;
		}

		public bool IsFullOnScreen<T> (T badge)
			where T : Badge
		{
			return view.IsItemFullyOnscreen (badge.Root);
		}

		public void RemoveFirstBadgeOfType (Type type, bool immediate = true)
		{
			Badge badge = GetFirstBadgeOfType (type);
			if (badge != null) {
				RemoveBadge (badge, immediate);
			}
		}

		public void RemoveFirstBadgeOfType <T> (bool immediate = true)
		{
			RemoveFirstBadgeOfType (typeof(T), immediate);
		}

		/// <summary>
		/// Drops the badge from the list widget and from all three collections. When the removal is
		/// not immediate and the badge is shown, it runs from the badge's Hidden event after Hide.
		/// </summary>
		public void RemoveBadge (Badge badge, bool immediate = true)
		{
			Action remove = () =>
			{
				Widget node = badge.Root;
				if (node != null) {
					view.Remove (node.AsWidget);
				}
				badges.Remove (badge);
				badgesInView.Remove (badge);
				badgePriorities.Remove (badge);
			};

			if (immediate || !badge.Shown) {
				remove ();
			} else {
				badge.Hidden += remove;
				badge.Hide ();
			}
		}

		/// <summary>
		/// Returns the badge registered right after the target, or the target itself when it is
		/// last or not registered.
		/// </summary>
		public Badge GetNextBadge (Badge targetBadge)
		{
			Badge[] badgeArray = badges.ToArray ();
			for (int i = 0; i < badgeArray.Length; i++) {
				if (targetBadge.Equals (badgeArray[i]) && (i + 1) < badgeArray.Length) {
					return badgeArray[i + 1];
				}
			}

			return targetBadge;
		}

		public bool HasHiddingBadges ()
		{
			return badges.Any ((Badge badge) => badge.IsHiding);
		}

		/// <summary>
		/// Matches the exact runtime type only, so subclasses of the type are not found.
		/// </summary>
		public Badge GetFirstBadgeOfType (Type type)
		{
			return badges.FirstOrDefault ((Badge badge) => badge.GetType () == type);
		}

		public T GetFirstBadgeOfType<T> ()
			where T : Badge
		{
			// Returns null when no badge of that exact type is registered.
			return (T)GetFirstBadgeOfType (typeof(T));
		}

		public void ScrollTo<T> (bool instant = false)
			where T : Badge
		{
			T badge = GetFirstBadgeOfType<T> ();
			TryScrollToBadge (badge, instant);
		}

		public void ScrollTo (Badge badge, bool instant = false)
		{
			TryScrollToBadge (badge, instant);
		}

		/// <summary>
		/// Yields one wait that ends when the list stops scrolling. If the badge can't be scrolled
		/// to, only the wait remains.
		/// </summary>
		public IEnumerator<object> ScrollToTask (Badge badge)
		{
			TryScrollToBadge (badge);
			yield return Task.WaitWhile (() => view.IsScrolling ());
		}

		public IEnumerator<object> ScrollToPositionTask (float position, bool instant = false)
		{
			view.ScrollTo (position, instant);
			yield return Task.WaitWhile (() => view.IsScrolling ());
		}

		private void TryScrollToBadge (Badge badge, bool instant = false)
		{
			// Does nothing for a badge whose root is missing or has no parent.
			if (badge == null || badge.Root == null || badge.Root.Parent == null) {
				return;
			}
			view.ScrollToItem (badge.Root, instant);
		}

		/// <summary>
		/// A badge that is hiding is skipped for the frame and makes the list refresh. Otherwise, a
		/// hidden badge is shown when ShouldShow agrees and it either lacks InitOnce or was queued
		/// while hiding. A shown badge that asks to hide starts hiding. Shown badges then get the
		/// update. The scroll state is refreshed after all badges.
		/// </summary>
		public void Update (float delta)
		{
			bool isAnyBadgeHiding = false;

			foreach (Badge badge in badges) {
				if (badge.IsHiding) {
					isAnyBadgeHiding = true;
					continue;
				}

				if (!badge.Shown && (badgeWasHidingAtTimeOfShow.Contains (badge) || !badge.InitOnce) && badge.ShouldShow ()) {
					badgeWasHidingAtTimeOfShow.Remove (badge);
					// The badge's ForceShowImmediately decides between an instant and an animated
					// show.
					ShowBadge (badge, badge.ForceShowImmediately);
				} else if (badge.Shown && badge.ShouldHide ()) {
					HideBadge (badge);
				} 

				if (badge.Shown) {
					badge.Update (delta);
				}
			}
			if (isAnyBadgeHiding) {
				view.Refresh ();
			}
			UpdateScrollView ();
		}

		/// <summary>
		/// Badges still hiding are queued for Update rather than shown now. The immediate flag
		/// applies only to badges that WasBadgeShownInCurrentProgress reports as already shown.
		/// </summary>
		public void TryShowBadges (bool immediate = false)
		{
			foreach (Badge badge in badges) {
				if (!badge.Shown && badge.ShouldShow ()) {
					if (badge.IsHiding) {
						badgeWasHidingAtTimeOfShow.Add (badge);
					} else {
						ShowBadge (badge, immediate && badge.WasBadgeShownInCurrentProgress ());
					}
				}
			}
		}

		public void TryHideBadges (bool immediate = false)
		{
			foreach (Badge badge in badges) {
				if (badge.Shown && badge.ShouldHide ()) {
					HideBadge (badge, immediate);
				}
			}
		}

		/// <summary>
		/// Returns false, and does nothing, for null, already shown badges and badges whose
		/// ShouldShow is false.
		/// </summary>
		public bool TryShowBadge (Badge badge, bool immediate = false)
		{
			if (badge == null || badge.Shown || !badge.ShouldShow ()) {
				return false;
			}
			ShowBadge (badge, immediate);
			return true;
		}

		public bool TryHideBadge (Badge badge, bool immediate = false)
		{
			if (badge == null || !badge.Shown || !badge.ShouldHide ()) {
				return false;
			}
			HideBadge (badge, immediate);
			return true;
		}

		public bool TryShowBadgeOfType <T> (bool immediate = false) where T : Badge
		{
			T badge = GetFirstBadgeOfType<T> ();            
			return TryShowBadge (badge, immediate);
		}

		public bool TryHideBadgeOfType<T> (bool immediate = false)
			where T : Badge
		{
			T badge = GetFirstBadgeOfType<T> ();            
			return TryHideBadge (badge, immediate);
		}

		/// <summary>
		/// Yields the badge's root once if a show started; otherwise yields nothing.
		/// </summary>
		public IEnumerator<object> TryShowBadgeTask (Badge badge, bool immediate = false)
		{
			if (TryShowBadge (badge, immediate)) {
				yield return badge.Root;
			}
		}

		/// <summary>
		/// Yields the root only for an animated hide that started; immediate hides yield nothing.
		/// </summary>
		public IEnumerator<object> TryHideBadgeTask (Badge badge, bool immediate = false)
		{
			bool result = TryHideBadge (badge, immediate);
			if (result && !immediate) {
				yield return badge.Root;
			}
		}

		/// <summary>
		/// Yields the inner enumerator itself as a single item, not its items.
		/// </summary>
		public IEnumerator<object> TryShowBadgeOfTypeTask <T> (bool immediate = false) where T : Badge
		{
			T badge = GetFirstBadgeOfType<T> ();         
			yield return TryShowBadgeTask (badge, immediate);
		}

		public IEnumerator<object> TryHideBadgeOfTypeTask <T> (bool immediate = false) where T : Badge
		{
			T badge = GetFirstBadgeOfType<T> ();         
			yield return TryHideBadgeTask (badge, immediate);
		}

		/// <summary>
		/// Init runs on every show, before the badge is placed by priority. Show or ShowImmediately
		/// then runs with the root already in the list.
		/// </summary>
		private void ShowBadge (Badge badge, bool immediate = false)
		{
			Logger.Write (string.Format ("[BadgeManager]: Showing badge '{0}' immediate:{1}", badge, immediate));
			badge.Init ();
			AddBadgeToListView (badge);
			if (immediate) {
				badge.ShowImmediately ();
			} else {
				badge.Show ();
			}
		}

		/// <summary>
		/// A non-immediate hide of a badge that is already hiding is ignored, while an immediate
		/// one still cuts it short. In an animated hide the badge stays in badgesInView until
		/// Hidden fires.
		/// </summary>
		private void HideBadge (Badge badge, bool immediate = false)
		{
			Logger.Write (string.Format ("[BadgeManager]: Hiding badge '{0}' immediate:{1}", badge, immediate));
			if (badge.IsHiding && !immediate)
				return;
			if (immediate) {
				badge.HideImmediately ();
				badgesInView.Remove (badge);
			} else {
				// Declared before it is assigned so that the lambda can unsubscribe itself,
				// leaving no handler behind after each hide.
				Action onHidden = null;
				onHidden = () => {
					badgesInView.Remove (badge);
					badge.Hidden -= onHidden;
				};
				badge.Hidden += onHidden;
				badge.Hide ();
			}
		}

		/// <summary>
		/// With countOnlyShown, counts the shown badges among those in the list; otherwise counts
		/// all registered badges.
		/// </summary>
		public int Count (bool countOnlyShown = false)
		{
			return countOnlyShown ? badgesInView.Count (b => b.Shown) : badges.Count;
		}

		/// <summary>
		/// Disposes only the badges that implement IDisposable; the collections and list widgets
		/// stay as they are.
		/// </summary>
		public void Dispose ()
		{
			foreach (var badge in Badges) {
				var disposableBadge = badge as IDisposable;
				if (disposableBadge != null)
					disposableBadge.Dispose ();
			}
		}


		#region LockOnBadge methods

		/// <summary>
		/// While set and the content overflows, OnUpdated scrolls instantly to this badge on every
		/// update of the root.
		/// </summary>
		private Badge lockedBadge;

		/// <summary>
		/// Each call adds a scroll lock and an OnUpdated subscription, and each DisableLockOnBadge
		/// takes away one of each, so calls must be paired.
		/// </summary>
		public void LockOnBadge (Badge badge)
		{
			LockScrolling ();
			lockedBadge = badge;
			root.Updated += OnUpdated;
		}

		public void DisableLockOnBadge ()
		{
			UnlockScrolling ();
			lockedBadge = null;
			root.Updated -= OnUpdated;
		}

		private void OnUpdated (float delta)
		{
			if (!wasContentFit && lockedBadge != null && lockedBadge.Root != null && lockedBadge.Root.Parent != null) {
				view.ScrollToItem (lockedBadge.Root, true);
			}
		}

		#endregion

		/// <summary>
		/// Makes sure at least one node follows the template in its parent by inserting empty
		/// clones named StubBadge right after it. count is the number of nodes after the template:
		/// with the template last, count is 0, delta is 1 and one stub is added; with any node
		/// after it, nothing is added. Stubs get the same 10-unit pivot shift as real badges.
		/// Returns whether a stub was added; RemoveStubBadges removes stubs by their Id.
		/// </summary>
		public bool TryAddStubBadgesForOffset (Badge template)
		{
			bool result = false;
			Node parent = template.Root.Parent;
			int index = parent.Nodes.IndexOf (template.Root);
			if (index != -1) {
				int count = parent.Nodes.Count - index - 1;
				if (count < 1) {
					int delta = 1 - count;
					for (var i = 0; i < delta; i++) {
						var stubBadge = template.Root.Clone<Widget> ();
						stubBadge.Unlink ();
						stubBadge.Id = "StubBadge";
						stubBadge.Nodes.Clear ();
						view.Insert (index + 1 + i, stubBadge);
						const float crutch = 10f;
						float diffX = crutch / stubBadge.Width;
						stubBadge.Pivot -= new Vector2 (diffX, 0);
						result = true;
					}
				}
			}
			return result;
		}

		public void RemoveStubBadges ()
		{
			view.RemoveAll (widget => widget.Id == "StubBadge");
		}

		/// <summary>
		/// Saves the down button's flags and hides its group until EnableButtonDown restores them.
		/// UpdateScrollView leaves the group alone in the meantime.
		/// </summary>
		public void DisableButtonDown ()
		{
			buttonDownVisibleSaved = buttonDownVisible;
			buttonDownVisible = false;
			buttonDownDisabled = true;
			buttonDownGroupVisibleSaved = buttonDownGroup.Visible;
			buttonDownGroup.Visible = false;
		}

		public void EnableButtonDown ()
		{
			buttonDownVisible = buttonDownVisibleSaved;
			buttonDownDisabled = false;
			buttonDownGroup.Visible = buttonDownGroupVisibleSaved;
		}

		/// <summary>
		/// Badges take no taps until EnableButtons; with withScrollButtons the scroll buttons don't either.
		/// </summary>
		public void DisableButtons (bool withScrollButtons)
		{
			SetButtonsEnabled (false, withScrollButtons);
		}

		public void EnableButtons ()
		{
			SetButtonsEnabled (true, true);
		}

		/// <summary>
		/// Badges without a root are skipped.
		/// </summary>
		void SetButtonsEnabled (bool enabled, bool withScrollButtons)
		{
			foreach (var badge in badges) {
				if (badge.Root != null) {
					badge.Root.Enabled = enabled;
				}
			}
			if (withScrollButtons) {
				buttonUpGroup.Enabled = enabled;
				buttonDownGroup.Enabled = enabled;
			}
		}
	}
}
