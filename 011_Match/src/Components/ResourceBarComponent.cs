/*
 * Base for one resource slot in a bar. Subclasses supply the type and the current amount. Update
 * pushes that amount into a ScoreUpdater bound to the slot's "Amount" child. The slot can be made
 * clickable through its "Btn" child and can play a not-enough animation that callers wait on.
 */
using Lime;
using System;

namespace Match.Components
{
    public abstract class ResourceBarComponent
    {
		private readonly Widget widget;
		private readonly ScoreUpdater valueUpdater;

		public abstract ResourceType Type { get; }

		public abstract int GetAmount();

		protected ResourceBarComponent(Widget widget)
		{
			this.widget = widget;
			widget.Visible = true;
			// The counter starts at 0, so the first non-immediate Update animates from zero up to
			// the real amount.
			valueUpdater = new ScoreUpdater(widget["Amount"], 0);
		}

		public void Update(bool immediate)
		{
			valueUpdater.Set(GetAmount(), immediate);
		}

		public virtual Widget GetWidget()
		{
			return widget;
		}

		public void MakeClickable(Action onClick)
		{
			widget["Btn"].Visible = true;
			widget["Btn"].Clicked = onClick;
		}

		public WaitPredicate RunNotEnoughAni()
		{
			// Returns a predicate that a task can yield on, to wait for the not-enough animation
			// to finish.
			return Task.WaitForAnimation(widget.RunAnimation("NotEnoughAni", "NotEnoughAni"));
		}
	}
}
