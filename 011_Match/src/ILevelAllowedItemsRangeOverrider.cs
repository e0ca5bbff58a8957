/*
 * Per-level item replacement hook; TryGetTargetItem returns a bool and hands the item back through
 * out.
 */
using Lime;
namespace Match
{
    using Match.ScreensAndDialogs.Map;

    public interface ILevelAllowedItemsRangeOverrider
    {
        bool TryGetTargetItem(out ItemKind item);
        bool ShouldReplaceItems(LevelInfo info, int levelTier);
        bool ShouldReplaceItemsSprite(LevelInfo info, int levelTier);
        ISprite GetItemSpriteReplacement();
    }
}
