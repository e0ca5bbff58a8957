/*
 * Base class for skin variants that share one asset layout. A subclass supplies the assets
 * directory, unique id, and seen and unlocked flags. Every scene loader and icon path is derived
 * by appending a fixed name to that directory.
 */
using TravelMatch;
using Lime;

namespace Match.BuildYourIsland.IslandMap
{
    public abstract class BasicSkin : IEquitableById
    {
        public abstract string UniqueId { get; }

        public string Id { get; }
		
        public abstract bool WasSeen { get; }

        public abstract bool IsUnlocked { get; }

        protected BasicSkin(string id)
		{
            Id = id;
		}

        public override string ToString()
        {
            // Uses the runtime subclass name, so each skin type labels itself without overriding
            // this method.
            return GetType().Name + " : " + UniqueId;
        }

        public NodeAssetLoader<Lime.Widget> GetSkinSceneLoader()
        {
            // With an assets directory of "Skins/X", this loader points at "Skins/X/SkinScene".
            return new NodeAssetLoader<Lime.Widget>(GetSkinScenePath());
        }

        public NodeAssetLoader<Lime.Widget> GetInfoPreviewSceneLoader()
        {
            return new NodeAssetLoader<Lime.Widget>(GetInfoPreviewScenePath());
        }

        public abstract string GetAssetsDirectory();

        public ISprite LoadSidePanelIcon()
        {
            return new SerializableSprite(GetAssetsDirectory() + "/SidePanelIcon");
        }

        public ISprite LoadReskinPanelIcon()
        {
            return new SerializableSprite(GetAssetsDirectory() + "/Icon");
        }

        public ISprite LoadWhatsNewIcon()
        {
            // Reuses the reskin panel icon, so both places show the same "Icon" asset.
            return LoadReskinPanelIcon();
        }

        private string GetSkinScenePath()
        {
            return GetAssetsDirectory() + "/SkinScene";
        }

        private string GetInfoPreviewScenePath()
        {
            return GetAssetsDirectory() + "/InfoPreviewScene";
        }
    }
}
