/*
 * Applies a named font style from FontStylesManager to its owner text node. The style lookup
 * returns a pair. The second part is copied onto a SignedDistanceFieldComponent on the owner,
 * which is added if missing. The first part is copied onto the SimpleText or TextStyle text
 * properties. Syncing happens whenever Style is set and again once the node is built, and the
 * cached SDF component is dropped when the owner changes.
 */
using System.Collections.Generic;
using System;
using Lime;
using Yuzu;

namespace TravelMatch.Types.Components
{
    /// <summary>
    /// Must be used with <see cref="SimpleText"/> or <see cref="TextStyle"/>.
    /// </summary>
    [TangerineRegisterComponent]
    [TangerineMenuPath("Font/")]
    [AllowOnlyOneComponent]
    [AllowedComponentOwnerTypes(typeof(SimpleText), typeof(TextStyle))]
    public class StyledSignedDistanceFieldComponent : NodeComponent
    {
        [YuzuMember]
        [TangerineDropDownListPropertyEditor(nameof(TangerineListStyles))]
        public string Style
        {
            get => styleId;
            // Setting the style re-applies it at once. During loading the owner may still be null,
            // in which case OnBuilt applies the style later.
            [Obsolete("Yuzu Only")]
            set
            {
                styleId = value;
                SyncStyle();
            }
        }

        private SignedDistanceFieldComponent sdfComponent;
        [Obsolete("For Yuzu only")]
        private string styleId = "";

        protected override void OnOwnerChanged(Node oldOwner)
        {
            if (Owner != oldOwner)
            {
                // Clears the cache so the next sync finds or adds the SDF component on the new
                // owner.
                sdfComponent = null;
            }
            base.OnOwnerChanged(oldOwner);
        }

        protected override void OnBuilt()
        {
            base.OnBuilt();
            SyncStyle();
        }

        private void SyncStyle()
        {
            var style = FontStylesManager.Instance.GetStyle(Style);
            // Nothing is applied when there is no owner or when the style has neither part.
            if (Owner == null ||
                style is { Item1: null, Item2: null })
            {
                return;
            }
            // Looked up once per owner and reused on later syncs.
            sdfComponent ??= Owner.Components.GetOrAdd<SignedDistanceFieldComponent>();
            if (style.Item2 != null)
            {
                sdfComponent.BaseColor = style.Item2.BaseColor;
                sdfComponent.Dilate = style.Item2.Dilate;
                sdfComponent.Gradient = style.Item2.Gradient;
                sdfComponent.Thickness = style.Item2.Thickness;
                sdfComponent.Softness = style.Item2.Softness;
                sdfComponent.GradientAngle = style.Item2.GradientAngle;
                sdfComponent.GradientEnabled = style.Item2.GradientEnabled;
                sdfComponent.OutlineColor = style.Item2.OutlineColor;
                // The lists are cleared and refilled with clones of the style's entries, so the
                // owner's effects match the style exactly without holding the style's own objects.
                sdfComponent.Overlays.Clear();
                sdfComponent.Shadows.Clear();
                sdfComponent.InnerShadows.Clear();
                foreach (var overlay in style.Item2.Overlays)
                {
                    sdfComponent.Overlays.Add(Cloner.Clone(overlay));
                }
                foreach (var shadow in style.Item2.Shadows)
                {
                    sdfComponent.Shadows.Add(Cloner.Clone(shadow));
                }
                foreach (var innerShadow in style.Item2.InnerShadows)
                {
                    sdfComponent.InnerShadows.Add(Cloner.Clone(innerShadow));
                }
            }
            if (style.Item1 != null)
            {
                // Any other owner type receives only the SDF settings.
                switch (Owner)
                {
                    case SimpleText simleText:
                        simleText.Font = style.Item1.Font;
                        simleText.Spacing = style.Item1.Spacing;
                        simleText.TextColor = style.Item1.TextColor;
                        simleText.GradientMapIndex = style.Item1.GradientMapIndex;
                        simleText.LetterSpacing = style.Item1.LetterSpacing;
                        break;
                    case TextStyle textStyle:
                        textStyle.Font = style.Item1.Font;
                        // For TextStyle, the style's Spacing value goes into SpaceAfter.
                        textStyle.SpaceAfter = style.Item1.Spacing;
                        textStyle.TextColor = style.Item1.TextColor;
                        textStyle.GradientMapIndex = style.Item1.GradientMapIndex;
                        textStyle.LetterSpacing = style.Item1.LetterSpacing;
                        break;
                }
            }
        }

        /// <summary>
        /// Supplies the dropdown editor for Style with every style id, using the id as both caption
        /// and value.
        /// </summary>
        public IEnumerable<(string caption, object value)> TangerineListStyles()
        {
            foreach (string style in FontStylesManager.Instance.GetStyleIds())
            {
                yield return (style, style);
            }
        }
    }
}
