/*
 * Each update resizes the owner widget to its measured text size on the enabled axes, horizontal
 * by default. A disabled axis keeps the widget's current size.
 */
using Lime;
using Yuzu;

namespace TravelMatch.Types.Components
{
	[TangerineRegisterComponent]
	[AllowedComponentOwnerTypes(typeof(RichText), typeof(SimpleText))]
	public class TextSizeFittingComponent : NodeBehavior
	{
        [YuzuMember]
        public bool FitHorizontal { get; set; } = true;

        [YuzuMember]
        public bool FitVertical { get; set; }

        public IText TextWidget => (IText)base.Owner;

        public override void Update(float delta)
		{
			base.Update(delta);
			var owner = base.Owner.AsWidget;
			var textSize = TextWidget.MeasureText().Size;

			if (!FitHorizontal)
			{
				textSize.X = owner.Size.X;
			}
			if (!FitVertical)
			{
				textSize.Y = owner.Size.Y;
			}
			owner.Size = textSize;
		}
	}
}
