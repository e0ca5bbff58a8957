/*
 * Maps sprite paths through a rule that each subclass defines in ConvertPath. CreateSprite applies
 * the rule to new sprites, and ProcessSprite applies it to existing serializable ones. The default
 * manager keeps paths unchanged and overrides ProcessSprite to do nothing.
 */
using Lime;

namespace Match
{
    public abstract class SpriteManager
    {
        public static readonly SpriteManager Default = new DefaultSpriteManager();

        public abstract string ConvertPath(string path);

        public ISprite CreateSprite(string path)
        {
            return new SerializableSprite(ConvertPath(path));
        }

        public virtual void ProcessSprite(ISprite sprite)
        {
            // Sprites of any other ISprite type pass through unchanged.
            if (sprite is SerializableSprite)
            {
                var s = sprite as SerializableSprite;
                s.SerializationPath = ConvertPath(s.SerializationPath);
            }
        }
    }

    public class DefaultSpriteManager : SpriteManager
    {
        public override void ProcessSprite(ISprite sprite) { }

        public override string ConvertPath(string path) => path;
    }
}
