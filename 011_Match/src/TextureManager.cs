/*
 * Sends texture paths through ConvertPath: CreateTexture builds a SerializableTexture from a
 * converted path, and ProcessTexture rewrites an existing one's path. The shared Default instance
 * returns paths unchanged and leaves textures untouched.
 */
using Lime;

namespace Match
{
	public abstract class TextureManager
	{
		public static readonly TextureManager Default = new DefaultTextureManager();

		public abstract string ConvertPath(string path);

		public ITexture CreateTexture(string path) => new SerializableTexture(this.ConvertPath(path));

		public virtual void ProcessTexture(ITexture texture)
		{
			if (texture is SerializableTexture t)
			{
				t.SerializationPath = this.ConvertPath(t.SerializationPath);
			}
		}
	}

	public class DefaultTextureManager : TextureManager
	{
		public override void ProcessTexture(ITexture texture)
		{
		}

		public override string ConvertPath(string path)
		{
			return path;
		}
	}
}
