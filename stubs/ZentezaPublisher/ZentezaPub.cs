// Stand-in for the publisher SDK's video-ad entry point (Com.Zenteza.Publisher.ZentezaPub) and its event listener,
// which 008 names nowhere: no ad loads, so none is playable, PlayAd shows nothing and no listener is called.
// Compiled into 008's own project, as the binding would hold it.
namespace Com.Zenteza.Publisher
{
	public class ZentezaPub : Java.Lang.Object
	{
		public static ZentezaPub Instance { get; } = new ZentezaPub();

		public bool IsAdPlayable => false;

		public void Init(Android.Content.Context context, string appId) { }
		public void SetEventListeners(params IEventListener[] listeners) { }
		public void ClearEventListeners() { }
		public void PlayAd() { }
	}

	public interface IEventListener
	{
		void OnAdEnd(bool wasCallToActionClicked);
		void OnAdEnd(bool wasSuccessfulView, bool wasCallToActionClicked);
		void OnAdPlayableChanged(bool isAdPlayable);
		void OnAdStart();
		void OnAdUnavailable(string reason);
		void OnVideoView(bool isCompletedView, int watchedMillis, int videoDurationMillis);
	}
}
