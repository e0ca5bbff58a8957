/*
 * Asks the player to confirm asking a friend for a life. The message is fitted into its text area,
 * and the dialog steps to wider layouts when fitting would shrink the font below five sixths of
 * its design height. Yes sends the request as a background task when messaging is enabled and the
 * network is up.
 */
using Lime;
using Match.Tutorial;
using Match.Social;

namespace Match
{
	public class PromptAskForLife : Dialog
	{
		public PromptAskForLife(SocialUser friend, string confirmationMessage) : base("Shell/AskForLife", "Show", Layer.Dialog)
		{
			Root["Text"].Text = confirmationMessage + "  " + "[6495]Would you like to ask {0} for a life?".Localize(friend.LocalizedName);

			var dialog = Root["Dialog"];
			dialog.RunAnimation("Normal");
			SimpleText text = Root["Text"] as SimpleText;
			text.OverflowMode = TextOverflowMode.Ellipsis;
			var fontHeight = text.FontHeight;
			var spacing = text.Spacing;
			// For example, a 30 px font may shrink to 25 px before a wider layout is tried.
			var minimalFontHeight = fontHeight / 6 * 5;
			int marker = 0;
			// Each pass restores the font size and spacing, then refits. The loop stops when the
			// font is large enough or when no marker remains for the next WiderN name (Wider1,
			// Wider2, and so on). Update(0) applies the new layout before the next fit.
			while (true)
			{
				text.FontHeight = fontHeight;
				text.Spacing = spacing;
				text.FitTextInsideWidgetArea();

				if (text.FontHeight >= minimalFontHeight)
				{
					break;
				}
				++marker;
				var animationName = $"Wider{marker}";
				if (dialog.DefaultAnimation.Markers.TryFind(animationName) == null)
				{
					break;
				}
				dialog.RunAnimation(animationName);
				dialog.Update(0);
			}

			Root["BtnYes"].Clicked = () =>
			{
				if (The.BrainCloud.MessagingEnabled)
				{
					if (Toolbox.IsNetworkAvailable()) {
						The.World.Tasks.Add(Messaging.SendRequest(friend.RaveId, SocialRequestType.AskForLife, "start_level"));
						Close();
					} else {
						new NoInternetConnectionDialog(Layer.Alert);
					}
				}
				else
				{
					// With messaging disabled the dialog just closes and sends nothing.
					Close();
				}
			};

			Root["BtnNo"].Clicked = () =>
			{
				Close();
			};
		}
	}
}
