/*
 * Abstract base for one avatar element's model. It wraps an AvatarElementData and takes its Id
 * from it. Seen, disabled and available states come from looking that Id up in global progress and
 * config. Subclasses supply the asset path, unlock text and seen animation.
 */
using Lime;

namespace Match.Avatars
{
    public abstract class AvatarElementModel
    {
        public virtual bool IsUnlocked(GameProgress progress) => !IsDisabled;

        public virtual bool MarkAsSeenOnClose => false;
        
        public abstract string AssetPath { get; }
        public abstract string UnlockMessage { get; }
        
        public string Id => Data.Id;

        public bool IsSeen => The.Progress.AvatarsProgress.AvatarElementsSeen.Contains(Id);
        
        /// <summary>
        /// Available needs an enabled Id and also a file at AssetPath plus ".sprite" in the current
        /// asset bundle.
        /// </summary>
        public bool IsAvailable => !IsDisabled && AssetBundle.Current.FileExists(AssetPath + ".sprite");
        
        public bool IsDisabled => The.Config.AvatarsConfig.DisabledAvatarElements.Contains(Id);

        public AvatarElementData Data { get; }
        
        public abstract string SeenTypeAnimationName { get; }
        
        protected AvatarElementModel(AvatarElementData data) => Data = data;

        public virtual void SetupAvatarElement(SelectAvatarDialog.AvatarElement avatarElement, GameProgress progress)
        {
            
        }
    }
}
