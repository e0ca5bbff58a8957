using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Lime;

namespace Match
{
	/// <summary>
	///  This activity allows our main activity to use normal orientation
	///  because it is different activity.
	///  This is necessary to show pretty things such as ads or Facebook.
	/// </summary>
	[Activity(Theme = "@android:style/Theme.NoTitleBar.Fullscreen", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize | ConfigChanges.KeyboardHidden, ScreenOrientation = ScreenOrientation.Landscape, LaunchMode = LaunchMode.SingleTask)]			
	public class TransparentActivity : Android.Support.V4.App.FragmentActivity
	{
		/// <summary>
		/// Set before the base OnCreate runs, and never cleared in this class, so once true it
		/// stays true for the rest of the process.
		/// </summary>
		public static bool Shown;

		protected override void OnCreate(Bundle bundle)
		{
			Shown = true;
			base.OnCreate(bundle);

			// This removes the status bar.
			Window.DecorView.SystemUiVisibility = (StatusBarVisibility)SystemUiFlags.Fullscreen;
			// Sets the orientation for our tiny empty activity to sensor portrait.
			// We do it because in different games we need it.
			RequestedOrientation = Android.Content.PM.ScreenOrientation.SensorPortrait;

			// Finishes inside OnCreate, so the activity closes as soon as it starts; the portrait
			// request above is issued first, before it closes.
			Finish();
		}
	}
}
