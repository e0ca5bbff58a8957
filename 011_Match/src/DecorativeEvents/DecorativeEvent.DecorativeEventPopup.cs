/*
 * Decides when to show the decorative event promo popup and runs the path that follows it.
 * ShouldShow requires an enabled event and active, uncompleted progress. It also blocks the popup
 * if the reminder was hidden during the current unlock range, then applies the guardian checks.
 * ShowTask shows the promo dialog and, if it was accepted, may open the main event dialog. When
 * that dialog reports the event completed, it moves to the passport page on the global map. The
 * optional eventDialogClosed callback is hooked to the event dialog's Closed event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lime;
using TravelMatch.Types.Sam;
using Match.Tutorial;


namespace Match.DecorativeEvents;


partial class DecorativeEvent
{
    public class DecorativeEventPopup : EventPopup<DecorativeEvent>
    {
        private readonly IMapInternals map;
        private readonly Action eventDialogClosed;

        public DecorativeEventPopup(IMapInternals map, DecorativeEvent decorativeEvent,
            Action eventDialogClosed) : base(decorativeEvent)
        {
            this.map = map;
            this.eventDialogClosed = eventDialogClosed;
        }

        public override PopupProgress GetPopupProgress() => The.Progress.DecorativeEventData.CurrentProgress?.PopupProgress;

        public override bool ShouldShow(bool promoConfigEnabled, DateTime now, bool ignoreGuardians)
        {
            if (!@event.IsEnabled())
            {
                return false;
            }

            var progress = The.Progress.DecorativeEventData.CurrentProgress;
            if (progress == null || @event.IsCompleted(progress) || !@event.IsActiveInGameProgress(progress))
            {
                return false;
            }

            // An omission date inside the current unlock range means the player hid the reminder
            // during this run of the event.
            if (progress.UnlockRange.IsEffective(progress.PopupProgress.OmissionDate))
            {
                return false;
            }

            if (!CheckGuardians(promoConfigEnabled, now, ignoreGuardians))
            {
                return false;
            }

            return true;
        }

        public override IEnumerator<object> ShowTask()
        {
            var progress = The.Progress.DecorativeEventData.CurrentProgress;
            var shouldOpenEventDialog = false;
            var isPromoAcceptedByUser = false;

            if (@event.IsAssetsAvailable(progress))
            {
                var dialog = new DecorativeEventPromoDialog(progress, (accepted, hideRemainder) =>
                {
                    if (hideRemainder)
                    {
                        GetPopupProgress().OmissionDate = TimeServer.GetTime();
                    }

                    isPromoAcceptedByUser = accepted;
                    // Accepting opens the event dialog right away only when the map allows
                    // dialogs; with no map, only the checks below can request it.
                    if (accepted && map != null)
                    {
                        if (map.CanShowDialogs)
                        {
                            shouldOpenEventDialog = true;
                        }
                    }
                });
                
                yield return dialog.WaitForDisappear();
            }

            // True when every spot is done but the event itself is not yet complete.
            var nextTime = @event.IsCompletedBySpotProgress(progress) && !@event.IsCompleted();
            shouldOpenEventDialog |= !progress.EventDialogSeen || nextTime;

            // Example: a player who accepts but has already seen the event dialog, on a map that
            // blocks dialogs and with spots still unfinished, gets no event dialog; declining
            // never opens it.
            if (isPromoAcceptedByUser && shouldOpenEventDialog && @event.IsAssetsAvailable(progress) && @event.IsActive())
            {
                var dialogTaskResult = new TaskResult<DecorativeEventDialog>();
                yield return DecorativeEventDialog.Show(map, @event, dialogTaskResult,
                    eventCompleted =>
                    {
                        if (eventCompleted)
                        {
                            // The passport move needs a visible global map; without one,
                            // completion does nothing here.
                            var dialogs = Dialog.VisibleDialogs.FirstOrDefault(d => d is GlobalMap) as GlobalMap;
                            if (dialogs != null)
                            {
                                if (Toolbox.TryGetPassportUnavailableMessage(out var message))
                                {
                                    new AlertDialog(message);
                                }
                                else
                                {
                                    // The event name is passed as the close action only once the
                                    // passport tutorial has been shown; before that, null is
                                    // passed.
                                    var closeAction = Tutorial.TutorialType.DecorativeEventPassport.IsShown() ? progress.EventName : null;
                                    TransitionScreen.Transit(dialogs.PassportTransitTask(new Passport.OpenDecorativeEventStrategy(closeAction)));
                                }
                            }
                        }
                    });
                
                if (eventDialogClosed != null)
                {
                    // The result value is read after Show's task has finished, and the callback is
                    // attached only when one was given.
                    dialogTaskResult.Value.Closed += success =>
                    {
                        eventDialogClosed();
                    };
                }
                
                yield return dialogTaskResult.Value.WaitForDisappear();
            }
        }
    }
}
