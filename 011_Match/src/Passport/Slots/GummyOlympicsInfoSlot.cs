/*
 * Opens the Gummy Olympics trophy room dialog from the "ButtonTrophyRoom" button. The slot is
 * visible only after the intro tutorial has been shown and while the event's assets are available.
 */
using Lime;
using Match.Events.GummyOlympics;
using Match.Events.GummyOlympics.Dialogs.TrophyRoom;

namespace Match.Passport.Slots
{
	public class GummyOlympicsInfoSlot : PassportSlot
	{
		protected override Button GetButton()
		{
			return Root.TryFind<Button>("ButtonTrophyRoom");
		}
		
		public GummyOlympicsInfoSlot(Widget root, PassportController passport) : base(root, passport)
		{
			GummyOlympicsEvent gummyOlympics = The.EventManager.GummyOlympics;
            root.Visible = Tutorial.TutorialTypeExtensions.IsShown(Tutorial.TutorialType.GummyOlympicsIntroTutorial) && 
                           gummyOlympics.IsAssetsAvailable();
		}

		protected override void OnClicked()
		{
			new GummyOlympicsTrophyRoomDialog(The.EventManager.GummyOlympics);
			base.OnClicked();
		}
	}
}
