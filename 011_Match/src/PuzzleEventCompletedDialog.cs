/*
 * Shows a puzzle event's completion dialog, with its scene and map music looked up by paths built
 * from the event name; the music stops on close, and onClose runs through the Closed event.
 */
using Lime;
using TravelMatch;

namespace Match
{
	public class PuzzleEventCompletedDialog : Dialog
	{
		Sound music;
		public PuzzleEventCompletedDialog(string eventName, System.Action onClose)
			: base(GetScenePath(eventName), "Show", Layer.Dialog, false, DataTracking.PurchaseLocation.None)
		{
			Root.Components.Get<TravelMatch.Types.Components.OrientationComponent>().ApplyOrientation();
			Root["BtnOk"].Clicked = Close;
			music = The.SoundManager.PlayMusic(eventName + "/Map", true, 1f, 0.5f);
			Closed += onClose;
			new Camera(Root, Root["Main"], 2f);
		}

		static string GetScenePath(string eventName) {
			return "Game/Levels/" + eventName + "/CompletedEventDialog";
		}
		
		/// <summary>
		/// The music started in the constructor is stopped here, so every close path, the Ok button
		/// included, ends it.
		/// </summary>
		public override void Close() {
			music.Stop(0.5f);
			base.Close();
		}
	}
}
