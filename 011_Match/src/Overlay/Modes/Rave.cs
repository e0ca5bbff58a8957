/*
 * Shows the Rave app id and access token, read from the top-level Match.Rave type.
 */
namespace Match.Overlay.Modes
{
	public class Rave : OverlayMode
	{
		public Rave() : base("Rave")
		{
		}

		public override void Update(float delta)
		{
			AddInfoString("AppId: " + global::Match.Rave.AppId);
			AddInfoString("AccessToken: " + global::Match.Rave.AccessToken);
		}
	}
}
