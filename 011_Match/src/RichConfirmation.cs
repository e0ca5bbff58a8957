/*
 * Shows a confirmation dialog with Sam skinned for the city and an optional cancel button. Both
 * buttons close the dialog before running their callback. Reef and Everest cities change the
 * backdrop. The back button behaves like cancel.
 */
using System;
using Lime;
using TravelMatch.Types.Sam;

namespace Match
{
    public class RichConfirmation : Dialog
    {
	    private bool canCancel;
	    private Action onCancel;
	    public RichConfirmation(City city, string text, Action onOk,
		    bool cancelButtonVisible = true, Action onCancel = null) 
		    : base("Shell/Confirmation.Rich", "Show", Layer.Alert, false) {

		    Root.Find<SamWidget>("Sam").Skin = city.GetSamSkin();

		    // A reef city drops the ice shade and plays the reef group's animation named after the
		    // city. An Everest city drops the reef art and shows the ice shade.
		    if (city.IsReef()) {
			    Root["ShadeIce"].UnlinkAndDispose();
			    Root["BigBarrierReefGroup"].Visible = true;
			    Root["Shade"].Visible = false;
			    Root["BigBarrierReefGroup"].RunAnimation(city.ToString());
		    }
		    if (city.IsEverest()) {
			    Root["BigBarrierReef"].UnlinkAndDispose();
			    Root["ShadeIce"].Visible = true;
			    Root["Shade"].Visible = false;
		    }
		    canCancel = cancelButtonVisible;
		    this.onCancel = onCancel;
            Root["Text"].Text = text;
            Root["BtnOk"].Clicked = () => {
                Close();
                onOk.SafeInvoke();
            };
            Root["BtnCancel"].Visible = cancelButtonVisible;
            Root["BtnCancel"].Clicked = () => {
                Close();
                onCancel.SafeInvoke();
            };
        }

        protected override bool NeedToAdjustForNotch(bool portrait) => false;

        /// <summary>
        /// Always handled. onCancel runs only when the cancel button was made visible, which
        /// matches what the visible buttons allow.
        /// </summary>
        protected override bool HandleAndroidBackButton() {
            Close();
            if (canCancel)
                onCancel.SafeInvoke();
            return true;
        }
    }
}
