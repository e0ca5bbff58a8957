/*
 * Holds the configuration for one tutorial step: text, highlight and accent templates with their
 * callbacks, placement options and delegates that compute target geometry. Most geometry is given
 * as delegates, so values are worked out when they are called rather than when the info is built.
 */
using System;
using System.Linq;
using Lime;
using TravelMatch.Types.Sam;

namespace Match
{
    public class TutorialInfo
    {
        public string Text;
        [Obsolete("This field is obsolete and will be deleted at sometime. Use CalcTargetPoints instead")]
        public Func<Vector2> CalcTargetPoint { private get { throw new InvalidOperationException(); } set => CalcTargetPoints = () => new[] { value() }; }
        [Obsolete("This field is obsolete and will be deleted at sometime. Use CalcTargetRects instead")]
        public Func<Rectangle> CalcTargetRect { private get { throw new InvalidOperationException(); } set => CalcTargetRects = () => new[] { value() }; }
        /// <summary>
        /// Read from the config each time an instance is constructed.
        /// </summary>
        public float CompulsoryShowTime = The.Config.TutorialTapDelay;
        public float CircleAccentRadius = 150f;
        public float FadeInSpeed = 1f;
        public float FadeOutSpeed = 1f;

        public Func<string> GetText;
        public string SafeText {
            // GetText, when set, takes priority over Text. If the chosen source yields null, the
            // result is an empty string, so callers never get null.
            get => (GetText == null ? Text : GetText()) ?? string.Empty;
        }

        public bool EnableCloseButton;

        public bool Intro;
        public bool UpdateHighlightEveryFrame;
        public TutorialPlacement? ForcePlacement;
        public PositionMode PositionMode;
        public TutorialSize? ForceSize;
        public TutorialHighlight Highlight;
        public TutorialAccent Accent;
        public TutorialCloseMode CloseMode;
        public TutorialBackgroundDim DimMode;
        public SamAnimation? SamAnimation;
        public Widget ForceInputSource;
        public Widget CustomAccentTemplate;
        public Widget CustomHighlightTemplate;
        public Action<Widget> CustomHighlightSetup;
        public Action<Widget> CustomAccentSetup;
        public Action<Widget> CustomHighlightRelease;
        public Action<Widget> CustomAccentRelease;
        public float PointRadius;
        public Func<Widget, Vector2> BubbleWidgetOffsetFunc;
        public Func<Vector2> CalcHighlightOffset;
        public Func<Vector2[]> CalcCellMask;
        public Func<Vector2> CalcCellSize;
        public Func<float> CalcCircleAccentRadius;
        public bool DontUseBoardCellsMaskFuncForBubblePositioning;
        public Action LongTapStarted;
        public bool ForceCompact;
        public Func<float> CalcHighlightRotationAngle;
        public Func<Vector2> CalcHighlightScale;
        public Func<Vector2[]> CalcTargetPoints;
        public Func<Rectangle[]> CalcTargetRects;

        public Action<TutorialScene> ReleaseCallback;
        public Action<TutorialScene> AccentAreaHitCallback;

        public Match.Tutorial.TutorialType TutorialType;

        public TutorialInfo()
        {
            // Copies whatever tutorial type was last checked at the moment of construction; it is
            // not updated later.
            TutorialType = Match.Tutorial.TutorialTypeExtensions.LastCheckedTutorialType;
        }

        /// <summary>
        /// Calls CalcTargetPoints once and takes the first point. If the delegate is unset, returns
        /// null or returns an empty array, point becomes NaN and the result is false.
        /// </summary>
        public bool TryGetAnyTargetPoint(out Vector2 point)
        {
            var calcTargetPoints = CalcTargetPoints?.Invoke();
            if (calcTargetPoints != null && calcTargetPoints.Any()) {
                point = calcTargetPoints.First();
                return true;
            }

            point = Vector2.NaN;
            return false;
        }
    }
}
