/*
 * Base for passport slots: it holds the slot's Root widget and the PassportController, and routes
 * its button's Clicked event to the overridable OnClicked. Dispose looks up the same button again
 * to unsubscribe.
 */
using System;
using Lime;
using Child = Lime.Node;

namespace Match.Passport
{
	namespace Slots
	{
		public abstract class PassportSlot : IDisposable
		{
            public Widget Root { get; }

            public PassportSlot(Widget root, PassportController passport)
			{
				// Root is set before GetButton runs, because overrides search under Root from
				// inside this constructor.
				Root = root;
				Passport = passport;

				var btn = GetButton();
				if (btn != null)
				{
					btn.Clicked += OnButtonClicked;
				}
			}

			protected virtual Button GetButton()
			{
				return Root.TryFind<Button>("Button");
			}

			protected PassportController Passport { get; }

            protected void OnButtonClicked()
			{
				OnClicked();
			}

			protected virtual void OnClicked()
			{

			}

			public virtual void Dispose()
			{
				// This is a fresh lookup, so an override must return the same button here as it
				// did at construction.
				var btn = GetButton();
				if (btn != null)
				{
					btn.Clicked -= OnButtonClicked;
				}
			}
		}
	}
}
