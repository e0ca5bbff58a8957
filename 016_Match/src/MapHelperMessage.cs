/*
 * Shows the helper character with a message and, when a Facebook message is passed and social
 * features are on, a share button. Each frame a polling task swaps that button for a connect
 * button depending on whether an access token exists. Sharing marks the message as posted, which
 * stops the polling and hides both buttons. After the wall post completes, the dialog closes
 * itself.
 */
using Lime;
using System;
using System.Collections.Generic;

namespace Match
{
	public class MapHelperMessage : Dialog
	{
		public Action Closed;
		Button btnShare;
		Button btnConnect;
		bool fbMsgPosted = false;
			
		public bool Posted { get { return fbMsgPosted; } }
		/// <summary>
		/// The city is resolved twice, once for the base constructor and once here for the skin and
		/// offline dialog; when no skin is given, the resolved city's skin is used.
		/// </summary>
		public MapHelperMessage(string text, Sam.Animation emotion = Sam.Animation.IdleSmiling, bool suppressCarnival = true, bool isLasVegas = false, string fbMsg = null, string fbIcon = null, string fbTitle = null, City? city = null, Sam.Skin? samSkin = null)
			: base("Shell/MapHelperMessage.Sam.scene", "Show", Layer.Dialog, suppressCarnival, GetCity(isLasVegas, city))
		{
			city = GetCity (isLasVegas, city);
			if (samSkin == null) {
				samSkin = city.GetSamSkin ();
			}
			Sam.Clip(Root);
			var sam = new Sam(Root);
			sam.Apply(samSkin.Value);
			sam.Animate(emotion);
			Root["HelperText"].Text = text;
			(Root["HelperText"] as SimpleText).OverflowMode = TextOverflowMode.Minify;
			Root["CloseBtn"].Clicked = Close;
			Root["SecretaryGroup"].RunAnimation("Show");
			btnShare = (Button)Root["BtnShare"];
			btnConnect = (Button)Root["BtnConnect"];
			if (fbMsg != null && !The.Application.NonSocialMode) {
				// Advance runs the first polling step at once, so the buttons are correct before
				// the first frame is drawn.
				Root.Tasks.Add(UpdateFBTask()).Advance();
				btnConnect.Clicked = The.SocialManager.RequestFacebookConnection;
					
				btnShare.Clicked = () => {
					if (!Toolbox.IsNetworkAvailable()) {
						new NoInternetConnectionDialog(city == City.LasVegas, Layer.Alert);
					} else {
						// Set before the post starts, so UpdateFBTask ends on its next step and
						// Posted reports true even while the post is still in flight.
						fbMsgPosted = true;
						Root.Tasks.Add(PostFbMsg(fbMsg, fbIcon, fbTitle)).Advance();
					}
				};
			} else {
				btnShare.Visible = btnConnect.Visible = false;
			}
			
		}

		IEnumerator<object> UpdateFBTask()
		{
			while (true) {
				if (fbMsgPosted) {
					break;
				}
				bool ok = The.SocialDatabase.AccessToken != null;
				btnShare.Visible = ok;
				btnConnect.Visible = !ok;
				btnConnect.Enabled = !The.SocialManager.IsSyncing;
				yield return null;
			}
			btnShare.Visible = btnConnect.Visible = false;
		}

		IEnumerator<object> PostFbMsg(string msg, string icon, string title)
		{
			var messageTitle = (title == null) ? "[37]Yeah!".Localize() : title.Localize();
			yield return The.SocialManager.PostUserWall(messageTitle, msg, null, icon);
			Close();
		}

		/// <summary>
		/// The LasVegas flag overrides any given city; with neither a flag nor a city, Sydney is
		/// used.
		/// </summary>
		static City GetCity(bool isLasVegas, City? city)
		{
			if (isLasVegas) {
				return City.LasVegas;
			}
			return city == null ? City.Sydney : (City)city;
		}
		
		protected override bool HandleAndroidBackButton()
		{
			Close();
			return true;
		}
		
		/// <summary>
		/// Starts the hide animation and notifies Closed before the base class closes the dialog.
		/// </summary>
		public override void Close()
		{
			Root["SecretaryGroup"].RunAnimation("Hide");
			Closed.SafeInvoke();
			base.Close();
		}
	}
}
