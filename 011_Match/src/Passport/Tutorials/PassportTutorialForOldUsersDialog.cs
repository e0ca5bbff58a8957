/*
 * A full-screen dialog that centers on the passport, with Sam skinned for the given city; the
 * back, skip and passport buttons each close it.
 */
using Lime;
using TravelMatch.Types.Sam;

namespace Match.Passport.Tutorials
{
	public class PassportTutorialForOldUsersDialog : Dialog
	{
		public PassportTutorialForOldUsersDialog(City? city) : base("Shell/Tutorial.CenterPassport", "Show", Layer.Dialog, false, DataTracking.PurchaseLocation.None)
		{
			Root.Find<SamWidget>("Sam").Skin = city.GetSamSkin();
			Widget passportWidget = Root["BtnPassportOk"];

			var closeAction = new System.Action(Close);
			// All three buttons share one Close delegate.
			Root["BtnBack"].Clicked = Root["BtnSkipTutorial"].Clicked = closeAction;
			passportWidget.Clicked = closeAction;
		}

		protected override void AdjustInterfaceSize()
		{
			Root.Size = The.World.Size;
			// Places the root so that its pivot point sits at the same fraction of the world; e.g.
			// pivot (0.5, 0.5) in a 1024 by 768 world gives (512, 384).
			Root.Position = Root.Pivot * The.World.Size;
		}
	}
}
