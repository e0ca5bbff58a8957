/*
 * Shows a purchase panel that follows a SpotSkinSlot, displays that skin's purchase price and
 * queues a PurchaseClicked event when its button is pressed. Two loops run on Root's LateTasks
 * each frame. One moves Root onto the bound slot's PurchaseOfferTarget. The other shows or hides
 * the panel by how close that target is to the edges of the bounds widget. Slots are held by weak
 * reference, so a collected or detached slot only makes the offer hide.
 */
using System;
using System.Collections.Generic;
using Lime;
using Match.BuildYourIsland.Animations;
using Match.BuildYourIsland.IslandMap.Interface.SidePanel;
using ShowHide = Match.BuildYourIsland.Animations.ShowHide;

namespace Match.BuildYourIsland.IslandMap.Interface.ReskinMenu
{
	
	public class SkinPurchaseOffer
	{
		public readonly Lime.Widget Root;

		public ShowHide ShowHideAni { get; }
		public NotEnoughTickets NotEnoughAni { get; }

		/// <summary>
		/// bindedSlot is the slot the offer follows now; nextBindSlot holds a slot that BindTo
		/// queued while another was bound, and UpdateShowHideTask binds it once the offer has
		/// hidden.
		/// </summary>
		private WeakReference<SpotSkinSlot> bindedSlot;
		private WeakReference<SpotSkinSlot> nextBindSlot;
		private Widget boundsWidget;
		private ScoreUpdater scoreUpdater;


		public SkinPurchaseOffer(Widget root, Widget bounds, EventQueue eventQueue)
		{

			Root = root;
			boundsWidget = bounds;

			// Animations
			ShowHideAni = new ShowHide(Root);
			NotEnoughAni = new NotEnoughTickets(Root.Animations.Find("NotEnoughAni"));

			// Starts hidden; UpdateShowHideTask shows it only after a slot is bound and its target
			// is far enough from the bounds edges.
			ShowHideAni.Hide(true);

			Root["BtnPurchase"].Clicked += () => eventQueue.Enqueue(BasicEventInstanced<PurchaseClicked>.Instance);

			Root.LateTasks.Add(new[] { UpdatePositionTask(), UpdateShowHideTask() }.RunParallel());
		}


		/// <summary>
		/// Bind to skin slot, if currenly binded to other, offer is moved to the new slot with animation.
		/// </summary>
		public void BindTo(SpotSkinSlot skinSlot)
		{
			// A live bound slot means the offer may be on screen, so the switch is queued and
			// finished by UpdateShowHideTask after the hide animation; with no live slot, binding
			// happens at once.
			if (TryGetSlot(out _))
				nextBindSlot = new WeakReference<SpotSkinSlot>(skinSlot);
			else
				BindToInternal(skinSlot);
		}

		private void BindToInternal(SpotSkinSlot skinSlot)
		{
			bindedSlot = new WeakReference<SpotSkinSlot>(skinSlot);
			var textWidget = Root["PearlPrice"];
			// Each bind makes a new ScoreUpdater starting at 0, and the instant Set writes the
			// price straight away, e.g. a price of 50 shows "50" in PearlPrice.
			scoreUpdater = new ScoreUpdater(textWidget, 0, v => ((IText)textWidget).SetLocalizeArguments(v.ToString()));
			scoreUpdater.Set(skinSlot.Skin.Model.PurchasePrice, true, -1);
		}

		/// <summary>
		/// Unbind skin offer from slot, this will hide the offer.
		/// </summary>
		public void Unbind(bool instant = false)
		{
			// With bindedSlot cleared, TryGetSlot fails, so UpdateShowHideTask hides the offer
			// with animation on its next pass unless instant is set.
			bindedSlot = null;
			nextBindSlot = null;
			if (instant)
				ShowHideAni.Hide(true);
		}

		public void ResetTutorialAni()
		{
			Root.RunAnimation("Def", "TutorialFree");
		}

		public WaitPredicate RunTutorialFreeAni()
		{
			var animation = Root.Animations.Find("TutorialFree");
			// The countdown runs for the time between the Countdown and CountUntilHere markers and
			// brings the shown price down to 0.
			var duration = (float)animation.CalcDurationForMarker("Countdown", "CountUntilHere");

			void MarkerAction()
			{
				// Relies on an earlier bind having created scoreUpdater.
				scoreUpdater.Set(0, false, duration);
				var marker = animation.Markers["Countdown"];
				// The handler removes itself, so it fires once per run and repeated calls don't
				// stack handlers.
				marker.CustomAction -= MarkerAction;
			}


			var m = animation.Markers["Countdown"];
			m.CustomAction += MarkerAction;
			animation.Run("Run");

			return Task.WaitForAnimation(animation);
		}

		public WaitPredicate RunAttractionAni()
		{
			return Task.WaitForAnimation(Root.RunAnimation("Run", "AttractionAni"));
		}

		private float CalcDistance(Widget target)
		{
			var targetPos = target.CalcPositionInSpaceOf(Root.ParentWidget);
			var boundsPos = boundsWidget.CalcPositionInSpaceOf(Root.ParentWidget);
			// Distance from the target's X to the nearer left or right edge of the bounds, both in
			// Root's parent space; negative outside. E.g. bounds centred at 100 with width 200
			// span 0..200, and a target at 30 gives min(170, 30) = 30.
			return (boundsPos.X + boundsWidget.Size.X / 2 - targetPos.X).Min(targetPos.X - (boundsPos.X - boundsWidget.Size.X / 2));
		}

		private bool TryGetSlot(out SpotSkinSlot slot)
		{
			slot = null;
			SpotSkinSlot newSlot = null;
			// True only when a reference is set, its target is alive and the slot's Root is
			// non-null; slot is assigned only in that case.
			return (bindedSlot?.TryGetTarget(out newSlot) ?? false) && newSlot.Root != null && (slot = newSlot) != null;
		}

		private IEnumerator<object> UpdatePositionTask()
		{
			for (;;)
			{
				if (TryGetSlot(out var slot))
				{
					var target = slot.PurchaseOfferTarget;
					Root.Position = target.CalcPositionInSpaceOf(Root.ParentWidget);
				}

				yield return null;
			}
		}

		private IEnumerator<object> UpdateShowHideTask()
		{
			for (;;)
			{
				if (TryGetSlot(out var slot))
				{
					var distance = CalcDistance(slot.PurchaseOfferTarget);
					// Hides when the target is within 20% of the slot width from an edge or
					// outside the bounds, e.g. a slot width of 100 hides below 20.
					if (distance < slot.Root.Size.X * 0.2)
					{
						yield return ShowHideAni.Hide();
						SpotSkinSlot queued = null;
						// The queued slot is bound only once the offer is hidden, so the price
						// changes while it is out of sight.
						if (nextBindSlot?.TryGetTarget(out queued) ?? false)
						{
							BindToInternal(queued);
							nextBindSlot = null;
						}
					}
					else
					{
						yield return ShowHideAni.Show();

						SpotSkinSlot next = null;
						if (nextBindSlot?.TryGetTarget(out next) ?? false)
						{
							yield return ShowHideAni.Hide();
							// Checked again after the hide because Unbind may have cleared
							// nextBindSlot, or BindTo replaced it, during the animation.
							if (nextBindSlot?.TryGetTarget(out next) ?? false)
							{
								BindToInternal(next);
								nextBindSlot = null;
							}
						}
					}
				}
				else
				{
					yield return ShowHideAni.Hide();
				}

				yield return null;
			}
		}
	}
}
