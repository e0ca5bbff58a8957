/*
 * Sets a gradient slot's name text and resizes its "NameGradient" widget to the measured width of
 * that text.
 */
using Lime;

namespace Match.BuildYourIsland.IslandMap.Interface.SidePanel
{
    public static class INameGradientSlotExtension
    {
        public static void SetName(this INameGradientSlot slot, string name)
        {
            var nameText = slot.GetGradientNameWidget();
            var text = (IText)nameText["Name"];
            text.Text = name;
            nameText["NameGradient"].Width = text.MeasureText().Width;
        }
    }
}
