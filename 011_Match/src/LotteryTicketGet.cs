/*
 * A message dialog: the constructor picks one of three texts by running an animation on "Dialog",
 * and OK or the Android back button closes it, then runs the callback given to the constructor.
 */
using Lime;
using System;
using Yuzu;


namespace Match
{
	public class LotteryTicketGet : Dialog
	{
		public enum Message
		{
			TicketIsWaiting,
			AnotherTicket,
			WonLocal,
		}

		private Action closed;

		public LotteryTicketGet(Message msg, Action closed)
			: base("Shell/LotteryTicketGet", "Show", purchaseLocation: DataTracking.PurchaseLocation.None)
		{
			(Root["ButtonCaption"] as IText).OverflowMode = TextOverflowMode.Minify;
			(Root["Title"] as IText).OverflowMode = TextOverflowMode.Minify;
			switch (msg)
			{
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
			// The callback runs after Close, so it can open another dialog, such as a new ticket.
			closed.SafeInvoke();
		}

		protected override bool HandleAndroidBackButton()
		{
			OkButton_Clicked();
			return true;
		}
	}
}
