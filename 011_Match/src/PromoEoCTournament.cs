/*
 * Promo dialog for the end-of-city tournament that tells its caller whether it was accepted and
 * whether the reminder should be hidden. The info button toggles between a start view and a
 * diagram view, with a one-second cooldown counted down by Root.Updated. A looping task animates
 * the medal between its mark and line forms. The closing flag prevents a double close: onClose
 * fires only through Close(bool), and a progress reload closes the dialog without calling it.
 */
using Lime;
using RainbowDash;
using System.Collections.Generic;

namespace Match
{
    public class PromoEoCTournament : Dialog
    {
        public delegate void CloseHandler(bool accepted, bool hideRemainder);
        /// <summary>
        /// Called from Close(bool) with the button choice and the current hide-reminder state.
        /// </summary>
        CloseHandler onClose;

        bool closing = false;
        bool hideRemainder;
        bool diagramShown;
        /// <summary>
        /// Set by a view switch. It ends the medal's idle wait early and skips that pass's idle
        /// mark/line toggle.
        /// </summary>
        bool needSwitch;
        /// <summary>
        /// Seconds left before the info button responds again; Update counts it down.
        /// </summary>
        float switchCooldownTimer;
        private readonly IMapInternals mapInternals;

        public PromoEoCTournament(
            IMapInternals mapInternals,
            CloseHandler onClose,
            bool hideCheckGroup = false,
            string scenePath = "Shell/Events/EoCTournament/PromoEoCTournament.Sam"
            ) : base(scenePath, "Show", Layer.Dialog, false, DataTracking.PurchaseLocation.None)
        {
            Root.Updated += Update;
            Toolbox.ApplyEoCTournamentDecoration(Root);
            this.onClose = onClose;
            this.mapInternals = mapInternals;
            Root["CityName"].Text = "[21879] Gummy EOC Tournament PLACEHOLDER";

            Root["BtnClose"].Clicked = () => Close(false);
            Root["BtnOk"].Clicked = () => Close(true);
            Root["MedalGroup1/IcoInfoGroup"].Clicked = SwitchDiagramWindow;
            
            Widget checkGroup = Root["HideReminderCheckGroup"];
            checkGroup.Visible = !hideCheckGroup;
            Widget check = checkGroup["Check"];
            checkGroup["BtnCheck"].Clicked = () =>
            {
                // Clicks are ignored once closing has started or while the check animation is
                // running, so the reported flag always matches the shown state.
                if (closing || check.DefaultAnimation.IsRunning)
                    return;
                
                hideRemainder = !hideRemainder;
                check.RunAnimation(hideRemainder ? "Check" : "Uncheck");
            };

            Root["Sam"].TryRunAnimation("Joy");
            // When the check group is hidden, the dialog opens directly in the diagram view.
            diagramShown = hideCheckGroup;
            Root["Dialog"].RunAnimation(diagramShown ? "StartDiagram" : "Start");
            Root.Tasks.Add(MedalButtonTask);
            // Removed again in Close. If progress reloads while the dialog is open, it closes
            // without calling onClose.
            The.SocialManager.ProgressLoaded += ProgressLoaded;
        }

        private void ProgressLoaded(bool manual)
        {
            if (closing)
                return;

            Close();
        }

        public override void Close()
        {
            // Setting the flag here as well covers closes that do not go through Close(bool), such
            // as a progress reload.
            closing = true;
            The.SocialManager.ProgressLoaded -= ProgressLoaded;
            base.Close();
        }

        public void Close(bool accepted)
        {
            if (closing)
                return;

            // The callback runs before the dialog closes. The earlier closing check makes it fire
            // at most once.
            onClose?.Invoke(accepted, hideRemainder);
            closing = true;
            Close();
        }

        IEnumerator<object> MedalButtonTask()
        {
            var medal = Root["MedalGroup1"];
            medal.RunAnimation("ShowMark");
            bool medalInDiagramMode = false;
            bool isMark = true;
            // Seconds between idle toggles of the medal's mark and line forms.
            var timer = 1.0;

            while (true)
            {
                // Hands the medal widget to the task runner on each pass before the view state is
                // checked again.
                yield return medal;
                // On entering the diagram view, the medal switches from mark to line once.
                if (diagramShown && !medalInDiagramMode && isMark)
                {
                    medalInDiagramMode = true;
                    isMark = false;

                    medal.RunAnimation("ToLine");
                    needSwitch = false;
                }
                else if (!diagramShown && medalInDiagramMode && !isMark)
                {
                    medalInDiagramMode = false;
                    isMark = true;

                    medal.RunAnimation("ToMark");
                    needSwitch = false;
                }
                else if (!diagramShown && !medalInDiagramMode)
                {
                    // The wait ends early if a view switch sets needSwitch. In that case this
                    // pass's alternation is skipped.
                    while (timer > 0 && !needSwitch)
                    {
                        timer -= Task.Current.Delta;
                        yield return null;
                    }
                    timer = 1.0;

                    if (!needSwitch)
                    {
                        if (isMark)
                        {
                            medal.RunAnimation("ToLine");
                            isMark = false;
                        }
                        else
                        {
                            medal.RunAnimation("ToMark");
                            isMark = true;
                        }
                    }
                    needSwitch = false;
                }
            }
        }

        void SwitchDiagramWindow()
        {
            // While the cooldown is running, clicks are ignored. Each accepted click restarts it
            // at one second and flips the view.
            if (switchCooldownTimer <= 0)
            {
                switchCooldownTimer = 1f;
                if (diagramShown)
                {
                    diagramShown = false;
                    needSwitch = true;
                    Root["Dialog"].RunAnimation("Start");
                }
                else
                {
                    diagramShown = true;
                    needSwitch = true;
                    Root["Dialog"].RunAnimation("StartDiagram");
                }
            }
        }

        void Update(float delta)
        {
            if (switchCooldownTimer > 0)
                switchCooldownTimer -= delta;
        }

        protected override bool HandleAndroidBackButton()
        {
            // The Android back button counts as declining, and returning true marks the press as
            // handled.
            Close(false);

            return true;
        }
    }
}
