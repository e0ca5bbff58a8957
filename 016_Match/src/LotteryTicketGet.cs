/*
 * Shows a ticket notice dialog whose text animation is chosen by the message kind. Pressing OK or
 * the back button closes it and then runs the supplied callback.
 */
using System;
using Lime;

namespace Match
{
	public class LotteryTicketGet : Dialog
	{
		/// <summary>
		/// Runs after closing; the gifting flow uses it to open the next ticket.
		/// </summary>
		private Action closed;

		public LotteryTicketGet(Message msg, Action closed)
			: base("Shell/LotteryTicketGet", "Show", Layer.Dialog, city: City.Sydney)
		{
			(Root["ButtonCaption"] as IText).OverflowMode = TextOverflowMode.Ellipsis;
			(Root["Title"] as IText).OverflowMode = TextOverflowMode.Ellipsis;
			// Each message kind runs its own animation on the dialog; any other value leaves the
			// default.
			switch (msg) {
			case Message.TicketIsWaiting:
				Root["Dialog"].RunAnimation("Def");
				break;
			case Message.AnotherTicket:
				Root["Dialog"].RunAnimation("Another");
				break;
			case Message.WonLocal:
				Root["Dialog"].RunAnimation("First");
				break;
			}
			this.closed = closed;
			Root["BtnOk"].Clicked = OkButton_Clicked;
		}

		void OkButton_Clicked()
		{
			Close();
			// The dialog closes before the callback runs, so a dialog opened by the callback is
			// not closed with it.
			closed.SafeInvoke();
		}

		protected override bool HandleAndroidBackButton()
		{
			// Back acts exactly like OK, so the callback runs either way.
			OkButton_Clicked();
			return true;
		}

		public enum Message
		{
			TicketIsWaiting,
			AnotherTicket,
			WonLocal,
		}
	}
}
