// Stand-in for Xamarin.iOS's AVFoundation: no audio session here, so setting its category does nothing and
// reports no error.
using Foundation;

namespace AVFoundation
{
	public enum AVAudioSessionCategory
	{
		Ambient,
	}

	public class AVAudioSession : NSObject
	{
		static readonly AVAudioSession shared = new AVAudioSession ();
		public static AVAudioSession SharedInstance () => shared;
		public NSError SetCategory (AVAudioSessionCategory category) => null;
	}
}
