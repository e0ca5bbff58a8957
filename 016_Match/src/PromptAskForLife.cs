/*
 * Builds the dialog that asks a friend for a life. It fills in the message and widens the dialog
 * through numbered marker animations until the text fits at a readable size. Yes sends the
 * request.
 */
using Lime;
using Match.BFGServices;
using Match.Social;

namespace Match
{
	public class PromptAskForLife : Dialog
	{
		public PromptAskForLife(SocialUser friend, string confirmationMessage) : base("Shell/AskForLife", "Show")
		{
			Root["Text"].Text = confirmationMessage + "  " + "[6495]Would you like to ask {0} for a life?".Localize(friend.LocalizedName);
			var dialog = Root["Dialog"];
			dialog.RunAnimation("Normal");
			var text = Root["Text"] as SimpleText;
			text.OverflowMode = TextOverflowMode.Minify;
			float fontHeight = text.FontHeight;
			float spacing = text.Spacing;
			// Text may shrink to five sixths of its designed height (24 becomes 20) before a wider
			// layout is tried.
			float minFontHeight = fontHeight / 6f * 5f;
			int widerStep = 0;
			while (true)
			{
				// Each pass restores the original height and spacing, so fitting starts fresh
				// after the dialog is widened.
				text.FontHeight = fontHeight;
				text.Spacing = spacing;
				text.FitTextInsideWidgetArea(10f);
				if (text.FontHeight >= minFontHeight)
				{
					break;
				}
				widerStep++;
				string markerId = string.Format("Wider{0}", widerStep);
				if (dialog.Markers.TryFind(markerId) == null)
				{
					break;
				}
				// Markers Wider1, Wider2 and so on are tried in order, and the minified text is
				// kept once none is left. Update(0f) applies the new size before the next fit.
				dialog.RunAnimation(markerId, null);
				dialog.Update(0f);
			}

			Root["BtnYes"].Clicked = delegate
			{
				BFGServiceManager.SendLocalRequest(SocialRequestType.AskForLife, new[]
				{
					friend
				}, null, null, null, this, null);
				Close();
			};
			Root["BtnNo"].Clicked = delegate { Close(); };
		}
	}
}
