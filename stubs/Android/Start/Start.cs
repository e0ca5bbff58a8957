// The Android head's start on the Android stand-in: the host's launcher runs the [Activity (MainLauncher = true)] class.
static class Start
{
	static void Main (string [] args) => Android.App.Activity.Launch (typeof (Start).Assembly, args);
}
