/*
 * Maps each listed Tutorial.Highlight value to the TutorialHighlight member of the same name, one
 * case at a time.
 */
using Lime;
using Yuzu;

namespace Match
{
    public static class TutorialEnumsExtensions
    {
        public static TutorialHighlight ToTutorialHighlight(this Tutorial.Highlight h)
        {
            switch (h)
            {
                case Tutorial.Highlight.Arrow:
                    return TutorialHighlight.Arrow;
                case Tutorial.Highlight.DoubleArrow:
                    return TutorialHighlight.DoubleArrow;
                case Tutorial.Highlight.DownArrow:
                    return TutorialHighlight.DownArrow;
                case Tutorial.Highlight.FingerDown:
                    return TutorialHighlight.FingerDown;
                case Tutorial.Highlight.FingerUp:
                    return TutorialHighlight.FingerUp;
                case Tutorial.Highlight.PinchInArrow:
                    return TutorialHighlight.PinchInArrow;
                case Tutorial.Highlight.PinchOutArrow:
                    return TutorialHighlight.PinchOutArrow;
                case Tutorial.Highlight.RotationArrow:
                    return TutorialHighlight.RotationArrow;
                // Every value without a case becomes None, so a new highlight kind shows no
                // highlight until a case is added here.
                default:
                    return TutorialHighlight.None;
            }
        }
    }
}
