// The Android head's start on the Android stand-in: the host's launcher runs the [Activity (MainLauncher = true)] class.
static class Start
{
	static void Main (string [] args)
	{
		// The game's log goes to the console, as the iOS start's app delegate has it.
		Match.Logger.OnWrite += Match.ConsoleLogger.WriteLog;
		// The game's shared code (Match.dll) is the iOS build's: its crash reporter calls Foundation, which reaches the
		// iOS stand-in's native entry points once that stand-in has made its first object.
		System.GC.KeepAlive (new Foundation.NSObject ());
		// That code also hooks the engine's iOS app delegate (AppDelegate.Instance), as on the iOS start.
		System.GC.KeepAlive (new Lime.AppDelegate ());
		Android.App.Activity.Launch (typeof (Start).Assembly, args);
	}
}
