/*
 * Drives the test-runner screen around a run. Before tests it blocks root input, hides the right
 * panel and shows a stop button that alone takes input. After tests it reverses this and shows the
 * root again. Each of these changes, and Show and Hide, also resets the options panel to hidden.
 */
using Lime;

namespace Match.Source
{
    internal class Match3TestsUI
    {
        private readonly Widget root;
        private readonly Widget stopRunButton;
        private readonly Widget boostersGroup;
        private readonly Widget bg;
        private readonly Widget statusBar;
        private readonly Match3Options match3Options;
        
        /// <summary>
        /// Starts true so that the first EnableRootInput call restricts the scope.
        /// </summary>
        private bool uiInputDisabled = true;

        public Match3TestsUI(Widget root)
        {
            this.root = root;
            stopRunButton = root["StopRun"];
            boostersGroup = root["Right"].AsWidget;
            bg = root["bg"];
            match3Options = new Match3Options(root["BtnOptions"], root["OptionsGroup"]);
        }

        public void ForceStopWasTriggered()
        {
            // HideUIAfterTestsFinish puts this group back to Normal.
            stopRunButton["Group"].RunAnimation("Stopped");
        }

        public void HideUIAfterTestsFinish()
        {
            CloseGameScreen();
            stopRunButton["Group"].RunAnimation("Normal");
            stopRunButton.Visible = false;
            stopRunButton.Input.DerestrictScope();
            RestoreEditorWindow(true);
            ToggleRightPanel(true);
            // Show re-enables root input after the stop button has released its scope.
            Show();
            match3Options.Reset();
        }

        public void ShowUIBeforeTestsRunning()
        {
            DisableRootInput();
            ToggleRightPanel(false);
            stopRunButton.Visible = true;
            stopRunButton.Input.RestrictScope();
            match3Options.Reset();
        }

        public void Hide()
        {
			root.RunAnimation("Hide");
            DisableRootInput();
            match3Options.Reset();
        }

        public void Show()
        {
            root.RunAnimation("Show");
            EnableRootInput();
            match3Options.Reset();
        }

        public void EnableRootInput()
        {
            // The guard keeps repeated calls from restricting the scope again. Disabling always
            // derestricts and sets the flag.
            if (uiInputDisabled)
            {
                root.Input.RestrictScope();
                uiInputDisabled = false;
            }
        }

        public void DisableRootInput()
        {
            root.Input.DerestrictScope();
            uiInputDisabled = true;
        }

        private void RestoreEditorWindow(bool wasMaximized)
        {
        }

        private void CloseGameScreen()
        {
            
        }

        private void ToggleRightPanel(bool show)
        {
            boostersGroup.Visible = show;
            bg.Visible = show;
        }
    }
}
