/*
 * Switches between template and single-test modes. Setting CurrentMode raises that mode's
 * selection event at once, runs the matching root animation, and raises ModeChanged when the
 * animation stops.
 */
using System;
using Lime;

namespace Match.Source
{
    public class ModeSelection
    {
        public enum Mode
        {
            Templates,
            SingleTests
        }

        private Mode currentMode;
        private readonly Widget root;

        public event System.Action TemplateModeSelected;
        public event System.Action SingleModeSelected;

        public event Action<Mode> ModeChanged;

        public Mode CurrentMode
        {
            get => currentMode;
            // The setter switches even when the value is unchanged, so assigning the same mode
            // replays the animation and raises the events again.
            set
            {
                currentMode = value;
                Switch(currentMode);
            }
        }

        public ModeSelection(Widget root)
        {
            this.root = root;
        }
        
        private void Switch(Mode mode)
        {
            switch (mode)
            {
                case Mode.Templates:
                    TemplateModeSelected.SafeInvoke();
                    root.RunAnimation("TemplatesMode").Stopped += () => ModeChanged?.Invoke(mode);
                    root.Update(0);
                    break;
                case Mode.SingleTests:
                    SingleModeSelected.SafeInvoke();
                    root.RunAnimation("SingleTestsMode").Stopped += () => ModeChanged?.Invoke(mode);
                    root.Update(0);
                    break;
            }
        }
    }
}
