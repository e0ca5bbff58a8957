/*
 * Grants honorary citizenship and shows an avatar element; CanBeShown stays true only until the
 * reward is granted.
 */
using Lime;
using Match.ScreensAndDialogs.SceneElements;

namespace Match
{
	class HonoraryCitizenReward : Dialog
	{
		public static bool CanBeShown => !The.Progress.HonoraryCitizen && The.Progress.IsEligibleForHonoring;

		public HonoraryCitizenReward() :
			base(@"Shell/HonoraryCitizenReward", "Show", Layer.Dialog, false, purchaseLocation: DataTracking.PurchaseLocation.None)
		{
			// The flag is set and saved on construction, before OK is pressed.
			The.Progress.HonoraryCitizen = true;
			The.ApplicationData.Save();
			Root["BtnOk"].Clicked = BtnOk_Clicked;
			AvatarElement.Create(Root["Avatar"]);
		}

		void BtnOk_Clicked()
		{
			Close();
		}
	}
}
