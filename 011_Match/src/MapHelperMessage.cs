/*
 * Shows a helper dialog with a character, a message and optional Facebook share and connect
 * buttons, plus a widget that draws a soft spotlight around a point. When a share message is
 * given, a per-frame task switches between Connect and Share depending on whether an access token
 * exists, until a share is started. A share click logs a tracking event, marks the message posted
 * and starts a task that posts to the user's wall and then closes the dialog. The highlight widget
 * copies its target, radius, color and transform into a render object, which draws a blurred
 * circle sprite in a square and fills the area around that square with the same color.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Lime;
using Math = System.Math;
using TravelMatch.Types.Sam;
using Yuzu;

namespace Match
{
	public class MapHelperMessage : Dialog
	{
		/// <summary>
		/// Invoked from Close, so it fires for the close button, the back button and the automatic
		/// close after a wall post.
		/// </summary>
		public Action Closed;

		Button btnShare;
		Button btnConnect;
		/// <summary>
		/// Set when Share is clicked, before the post finishes; it ends UpdateFBTask and is what
		/// Posted reports.
		/// </summary>
		bool fbMsgPosted = false;

		public bool Posted => fbMsgPosted;

		public MapHelperMessage(string text, string fbMsg = null, string fbIcon = null, string fbTitle = null, City? city = null, SamSkin samSkin = SamSkin.Invalid, 
			SamAnimation samAnimation = SamAnimation.Invalid, SocialManager.LoginPlacement loginPlacement = SocialManager.LoginPlacement.Unknown, string shareName = "")
				: base("Shell/MapHelperMessage.Sam", "Show")
		{

			// The tracking location falls back to the player's current city, while the skin below
			// falls back to Sydney when no city is passed.
			var shareCity = city ?? The.Progress.GetCurrentCity();
			if (city == null)
				city = City.Sydney;
			if(samSkin == SamSkin.Invalid)
				samSkin = city.GetSamSkin();
			if (Root.TryFind<SamWidget>("Sam", out SamWidget samWdg)) {
				samWdg.Skin = samSkin;
				samWdg.Animation = samAnimation;
			}

			Root["HelperText"].Text = text;
			(Root["HelperText"] as SimpleText).OverflowMode = TextOverflowMode.Ellipsis;

			Root["CloseBtn"].Clicked = Close;

			Root["SecretaryGroup"].RunAnimation("Show");

			btnShare = (Button)Root["BtnShare"];
			btnConnect = (Button)Root["BtnConnect"];

			if(fbMsg != null) {
				// Advanced by zero right after being added, so button visibility is set before the
				// dialog's first update.
				Root.Tasks.Add(UpdateFBTask()).Advance(0);

				btnConnect.Clicked = () => {
					The.SocialManager.RequestFacebookConnection(loginPlacement);
				};

				btnShare.Clicked = () => {
					if(!Toolbox.IsNetworkAvailable()) {
						new NoInternetConnectionDialog(Layer.Alert);
					} else {
						DataTracking.FireEvent("UI", "event_complete", shareName, "fb_sharing", 0, new DataTracking.StatGroup[] {
							new DataTracking.StandardStats(),
							new DataTracking.LocationStats(shareCity),
							new DataTracking.ABTestStats(),
							new DataTracking.FlagStats(),
							new DataTracking.UserStats()
						});
						
						// Setting this first stops UpdateFBTask, which then hides both buttons, so
						// a second share click can't start another post.
						fbMsgPosted = true;
						Root.Tasks.Add(PostFbMsg(fbMsg, fbIcon, fbTitle)).Advance(0);
					}
				};

			} else {
				// Without a share message, neither Facebook button is shown and no update task
				// runs.
				btnShare.Visible = btnConnect.Visible = false;
			}
		}

		private IEnumerator<object> UpdateFBTask() {
			// Re-evaluated each frame: a null token shows Connect, any token shows Share, and
			// Connect is disabled while the social manager is syncing.
			while(!fbMsgPosted) {
				bool isConnected = The.SocialDatabase.AccessToken != null;
				btnShare.Visible = isConnected;
				btnConnect.Visible = !isConnected;
				btnConnect.Enabled = !The.SocialManager.IsSyncing;
				yield return null;
			}
			btnShare.Visible = btnConnect.Visible = false;
		}

		private IEnumerator<object> PostFbMsg(string msg, string icon, string title) {
			// With no title, a fixed localized default is used.
			var name = title != null ? title.Localize() : "[37]Yeah!".Localize();

			yield return The.SocialManager.PostUserWall(name, msg, null, icon, null);

			// The dialog closes once the wall post step yields back; its outcome is not read here.
			Close();
		}

		protected override bool HandleAndroidBackButton() {
			Close();
			return true;
		}

		public override void Close() {
			// Runs the Hide animation on the character group, matching the Show run in the
			// constructor, before listeners are told and the base dialog closes.
			Root["SecretaryGroup"].RunAnimation("Hide");
			Closed.SafeInvoke();
			base.Close();
		}
	}

	public class HighlightWidget : Widget {
		private ISprite sprite;
		/// <summary>
		/// Holds a snapshot of widget state taken in GetRenderObject, so rendering reads these
		/// copies rather than the widget itself.
		/// </summary>
		private class HighlightRenderObject : RenderObject {
			public Blending GlobalBlending;
			public Matrix32 LocalToWorldTransform;
			public float Radius;
			public Vector2 Target;
			public SerializableSprite sprite;
			public Color4 GlobalColor;

			public override void Render() {
				RendererWrapper.Current.Blending = GlobalBlending;
				RendererWrapper.Current.Shader = ShaderId.Diffuse;
				RendererWrapper.Current.Transform1 = LocalToWorldTransform;
				// a, b, c and d are the square's corners around Target; with Target (100, 50) and
				// Radius 20 they are (80, 30), (80, 70), (120, 30) and (120, 70). The blurred
				// sprite fills this square.
				var a = Target + new Lime.Vector2(-Radius, -Radius);
				var b = Target + new Lime.Vector2(-Radius, Radius);
				var c = Target + new Lime.Vector2(Radius, -Radius);
				var d = Target + new Lime.Vector2(Radius, Radius);
				Toolbox.DrawQuad(sprite, a, c, d, b, GlobalColor);
				// Each following quad is untextured and pushes the square's edges 9999 units
				// outward, so the eight pieces tile the area around the square in GlobalColor.
				var zeros = new Vector2(9999, 9999);
				var zerox = new Vector2(9999, 0);
				var zeroy = new Vector2(0, 9999);
				Toolbox.DrawQuad(null, a - zeros, a - zeroy, a, a - zerox, GlobalColor); // top left
				Toolbox.DrawQuad(null, a - zeroy, c - zeroy, c, a, GlobalColor); // top middle
				Toolbox.DrawQuad(null, c - zeroy, c + new Vector2(zeros.X, -zeros.Y), c + zerox, c, GlobalColor); // top right
				Toolbox.DrawQuad(null, a - zerox, a, b, b - zerox, GlobalColor); // left
				Toolbox.DrawQuad(null, c, c + zerox, d + zerox, d, GlobalColor); // right
				Toolbox.DrawQuad(null, b - zerox, b, b + zeroy, b + new Vector2(-zeros.X, zeros.Y), GlobalColor); // bottom left
				Toolbox.DrawQuad(null, b, d, d + zeroy, b + zeroy, GlobalColor); // bottom middle
				Toolbox.DrawQuad(null, d, d + zerox, d + zeros, d + zeroy, GlobalColor); // bottom right
			}
		}

		public Vector2 Target { get; set; }

		public float Radius { get; set; }

		public IEnumerator<object> FadeIn(Color4 color, float duration)
		{
			Color = color;
			return Toolbox.FadeIn(this, duration);
		}

		public IEnumerator<object> FadeOut(float duration) => Toolbox.FadeOut(this, duration);

		public HighlightWidget()
		{
			sprite = new SerializableSprite("Game/Stuff/CircleBlured");
		}

		/// <summary>
		/// Captures the current property values, casting the sprite to SerializableSprite, which is
		/// the type the constructor creates.
		/// </summary>
		protected override RenderObject GetRenderObject() {
			return new HighlightRenderObject {
				GlobalBlending = GlobalBlending,
				LocalToWorldTransform = LocalToWorldTransform,
				Radius = Radius,
				Target = Target,
				sprite = sprite as SerializableSprite,
				GlobalColor = GlobalColor
			};
		}

		public override void AddToRenderChain(RenderChain chain) {
			// Widgets that are not globally visible add nothing to the render chain.
			if (GloballyVisible) {
				chain.Add(this, Presenter);
			}
		}
	}
}
