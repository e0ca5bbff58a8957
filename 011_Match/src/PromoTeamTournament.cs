/*
 * A modal promo dialog for the team tournament. It runs the text animations for the given goal
 * type and reports the player's choice and the hide-reminder checkbox state to a callback. It also
 * closes itself, without calling the callback, when social progress loads.
 */
using Lime;

namespace Match
{
	public class PromoTeamTournament : Dialog
	{
		public delegate void CloseHandler(bool accepted, bool hideRemainder);

		private CloseHandler onClose;
		private bool closing;
		private bool hideRemainder;

		public PromoTeamTournament(Tournament.TournamentGoalType goalType, CloseHandler onClose, bool hideCheckGroup = false, string scenePath = "Shell/Events/TeamTournament/PromoTeamTournament") : base(scenePath, "Show", Layer.Dialog, false, DataTracking.PurchaseLocation.None)
		{
			this.onClose = onClose;
			Root["CityName"].Text = "[27892]Team Tournament";
			Root["BtnClose"].Clicked = delegate
			{
				Close(accepted: false);
			};
			Root["BtnOk"].Clicked = delegate
			{
				Close(accepted: true);
			};
			Root["TournamentText"].RunAnimation(goalType.ToString());
			Root["TournamentTextGroup"].RunAnimation(goalType.ToString());
			Widget widget = Root["HideReminderCheckGroup"];
			widget.Visible = !hideCheckGroup;
			Widget check = widget["Check"];
			widget["BtnCheck"].Clicked = delegate
			{
				// Toggles are ignored while closing or while the check animation plays, which
				// keeps hideRemainder matching the drawn state.
				if (!closing && !check.DefaultAnimation.IsRunning)
				{
					hideRemainder = !hideRemainder;
					check.RunAnimation(hideRemainder ? "Check" : "Uncheck");
				}
			};
			Root["Dialog"].RunAnimation("Start");
			Root["MedalGroup"]["IcoInfoGroup"].Clicked = ShowDiagram;
			// Removed in Close(), so the dialog stops listening once it closes.
			The.SocialManager.ProgressLoaded += ProgressLoaded;
		}

		private void ShowDiagram()
		{
			new ScreensAndDialogs.TeamTournamentDiagram();
		}

		private void ProgressLoaded(bool manual)
		{
			if (!closing)
			{
				// Closing here skips onClose, so the caller gets no accept or decline result.
				Close();
			}
		}

		/// <summary>
		/// Both close paths end here, which sets closing and unsubscribes before the base dialog
		/// closes.
		/// </summary>
		public override void Close()
		{
			closing = true;
			The.SocialManager.ProgressLoaded -= ProgressLoaded;
			base.Close();
		}

		/// <summary>
		/// The closing flag lets onClose run at most once, for example when both buttons are
		/// pressed quickly.
		/// </summary>
		public void Close(bool accepted)
		{
			if (!closing)
			{
				if (onClose != null)
				{
					onClose(accepted, hideRemainder);
				}
				closing = true;
				Close();
			}
		}

		protected override bool HandleAndroidBackButton()
		{
			// The back button counts as a decline and reports the press as handled.
			Close(accepted: false);
			return true;
		}
	}
}
