// Stand-in for the engine's assets (namespace Lime): bundles, textures, sprites and sounds. A packed bundle's files are
// read from a plain folder of its name; textures and sprites are blank placeholders of the size given (or none), and
// nothing plays.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Lime
{
	public abstract class AssetBundle : IDisposable
	{
		static AssetBundle current;

		public static AssetBundle Current
		{
			get => current;
			set => current = value;
		}

		public static bool Initialized => current != null;
		public static string CurrentLanguage { get; set; }

		public static void SetCurrent(AssetBundle bundle, bool resetTexturePool = false) => current = bundle;

		public abstract bool FileExists(string path);
		public abstract Stream OpenFile(string path, FileMode mode = FileMode.Open);
		public abstract IEnumerable<string> EnumerateFiles(string path = null, string extension = null);

		public string ReadAllText(string path)
		{
			using var reader = new StreamReader(OpenFile(path));
			return reader.ReadToEnd();
		}

		protected static IEnumerable<string> Filter(IEnumerable<string> files, string path, string extension) =>
			files.Where(f => (path == null || f.StartsWith(path)) && (extension == null || f.EndsWith(extension)));

		public virtual void Dispose() { }
	}

	[Flags]
	public enum AssetBundleFlags
	{
		None = 0,
		Writable = 1
	}

	/// <summary>
	/// A bundle read from a packed file. The engine's packed form isn't read here: a folder of the same name beside the
	/// program holds the bundle's files plainly; without one the bundle holds no files.
	/// </summary>
	public class PackedAssetBundle : AssetBundle
	{
		readonly string root;

		public PackedAssetBundle(string path, string assemblyName = null)
		{
			Path = path;
			root = System.IO.Path.Combine(AppContext.BaseDirectory, path);
		}

		public PackedAssetBundle(string path, AssetBundleFlags flags) : this(path) { }

		// No packed form here: there is nothing to patch.
		public void ApplyPatch(PackedAssetBundle patch) { }

		public string Path { get; }

		public static bool IsBundleCorrupt(string path) => false;

		public override bool FileExists(string path) => File.Exists(System.IO.Path.Combine(root, path));
		public override Stream OpenFile(string path, FileMode mode = FileMode.Open) => File.Open(System.IO.Path.Combine(root, path), mode);
		public override IEnumerable<string> EnumerateFiles(string path = null, string extension = null) =>
			Directory.Exists(root)
				? Filter(Directory.EnumerateFiles(root, "*", SearchOption.AllDirectories).Select(f => System.IO.Path.GetRelativePath(root, f).Replace('\\', '/')), path, extension)
				: Enumerable.Empty<string>();
	}

	/// <summary>
	/// Its bundles, searched last attached first.
	/// </summary>
	public partial class AggregateAssetBundle : AssetBundle
	{
		readonly List<AssetBundle> bundles = new List<AssetBundle>();

		public AggregateAssetBundle(params AssetBundle[] bundles)
		{
			this.bundles.AddRange(bundles);
		}

		bool attachLocked;

		public int Count => bundles.Count;
		public List<AssetBundle> GetBundles() => bundles.ToList();
		public bool IsAttachLocked() => attachLocked;
		public void LockAttaching() => attachLocked = true;
		public void UnlockAttaching() => attachLocked = false;

		// False, and nothing attached, while attaching is locked.
		public bool Attach(AssetBundle bundle)
		{
			if (!attachLocked) {
				bundles.Add(bundle);
			}
			return !attachLocked;
		}
		public void Detach(AssetBundle bundle) => bundles.Remove(bundle);

		// Waits for the attach lock to go, then attaches the bundles in order (nulls skipped).
		public IEnumerator<object> WaitAttachLockAndAttachTask(IEnumerable<AssetBundle> toAttach)
		{
			while (attachLocked) {
				yield return null;
			}
			bundles.AddRange(toAttach.Where(b => b != null));
		}

		public void ChangeBundlesAndLockAttach(IEnumerable<AssetBundle> newBundles, out List<AssetBundle> previous)
		{
			previous = GetBundles();
			bundles.Clear();
			bundles.AddRange(newBundles);
			attachLocked = true;
		}

		public void ChangeBundlesAndUnlockAttach(IEnumerable<AssetBundle> newBundles)
		{
			bundles.Clear();
			bundles.AddRange(newBundles);
			attachLocked = false;
		}

		public override bool FileExists(string path) => bundles.Any(b => b.FileExists(path));

		public override Stream OpenFile(string path, FileMode mode = FileMode.Open) =>
			(bundles.LastOrDefault(b => b.FileExists(path)) ?? throw new FileNotFoundException(path)).OpenFile(path, mode);

		public override IEnumerable<string> EnumerateFiles(string path = null, string extension = null) =>
			bundles.SelectMany(b => b.EnumerateFiles(path, extension)).Distinct();
	}

	public interface IPlatformTexture2D { }

	/// <summary>
	/// Textures by path: a blank placeholder made on first lookup (no file is there, and nothing reports it missing).
	/// </summary>
	public class TexturePool
	{
		readonly Dictionary<string, ITexture> textures = new Dictionary<string, ITexture>();

		public static TexturePool Instance { get; } = new TexturePool();

		public static event Action<string> TextureMissing;

		public ITexture GetTexture(string path) =>
			textures.TryGetValue(path, out var t) ? t : textures[path] = new SerializableTexture(path);

		public void DiscardTexturesUnderPressure() { }

		public void DiscardAllTextures() => textures.Clear();
	}

	public class TextureParams { }

	public interface ITexture : IDisposable
	{
		Size ImageSize { get; }
		Size SurfaceSize { get; }
		Rectangle AtlasUVRect { get; }
		ITexture AtlasTexture { get; }
		bool IsStubTexture { get; }
		int MemoryUsed { get; }
		bool IsDisposed { get; }
		TextureParams TextureParams { get; set; }
		void TransformUVCoordinatesToAtlasSpace(ref Vector2 uv);
		void SetAsRenderTarget();
		void RestoreRenderTarget();
		bool IsTransparentPixel(int x, int y);
		void MaybeDiscardUnderPressure();
		Color4[] GetPixels();
		IPlatformTexture2D GetPlatformTexture();
	}

	// No texture takes memory here.
	public class CommonTexture
	{
		public static long TotalMemoryUsed => 0;
		public static long TotalMemoryUsedMb => 0;
	}

	/// <summary>
	/// A blank texture: all its pixels transparent.
	/// </summary>
	public partial class Texture2D : ITexture
	{
		public Size ImageSize { get; protected set; }
		public Size SurfaceSize => ImageSize;
		public Rectangle AtlasUVRect => new Rectangle(Vector2.Zero, Vector2.One);
		public ITexture AtlasTexture => this;
		public virtual bool IsStubTexture => true;
		public int MemoryUsed => 0;
		public bool IsDisposed { get; private set; }
		public TextureParams TextureParams { get; set; } = new TextureParams();

		public void TransformUVCoordinatesToAtlasSpace(ref Vector2 uv) { }
		public void SetAsRenderTarget() { }
		public void RestoreRenderTarget() { }
		public bool IsTransparentPixel(int x, int y) => true;
		public void MaybeDiscardUnderPressure() { }
		public Color4[] GetPixels() => new Color4[ImageSize.Width * ImageSize.Height];
		public IPlatformTexture2D GetPlatformTexture() => null;
		public void Dispose() => IsDisposed = true;

		// No image is decoded: the texture stays blank and empty.
		public void LoadImage(byte[] bytes) { }
		public void LoadImage(Stream stream) { }
		public void LoadImage(Stream stream, bool createReadOnlyTexture) { }
		public void LoadImage(Color4[] pixels, int width, int height) => ImageSize = new Size(width, height);
		public void LoadSubImage(Color4[] pixels, int x, int y, int width, int height) { }

		// No texture is there to find.
		public static bool TryLocateTextureInCurrentBundle(string path, out string foundPath)
		{
			foundPath = null;
			return false;
		}
	}

	public class RenderTexture : Texture2D
	{
		public RenderTexture(int width, int height, Format format = Format.RGBA8888)
		{
			ImageSize = new Size(width, height);
		}
	}

	public enum Format { RGBA8888 }

	// Names a texture of the bundle; none is read.
	public class SerializableTexture : Texture2D
	{
		public SerializableTexture() { }

		public SerializableTexture(string path)
		{
			SerializationPath = path;
		}

		public string SerializationPath { get; set; }
	}

	public interface ISprite
	{
		ITexture AtlasTexture { get; }
		Vector2 Size { get; }
		Vector2 AtlasSize { get; }
		bool IsRectangular { get; }
		int VertexCount { get; }
		int IndexCount { get; }
		bool ValidateRectangular(Node node, string useContext = null);
		Vector2 GetVertex(int index);
		ushort GetIndex(int index);
		Vector2 GetUV(int index);
	}

	public static class SpriteExtensions
	{
		public static Vector2 TransformUVCoordinatesToAtlasSpace(this ISprite sprite, Vector2 uv)
		{
			sprite.AtlasTexture.TransformUVCoordinatesToAtlasSpace(ref uv);
			return uv;
		}
	}

	/// <summary>
	/// A rectangle over its texture: four corners, two triangles.
	/// </summary>
	public abstract class RectangularSprite : ISprite
	{
		static readonly ushort[] indices = { 0, 1, 2, 0, 2, 3 };
		static readonly Vector2[] corners = { Vector2.Zero, Vector2.Right, Vector2.One, Vector2.Down };

		public abstract ITexture AtlasTexture { get; }
		public Vector2 Size => (Vector2)AtlasTexture.ImageSize;
		public Vector2 AtlasSize => (Vector2)AtlasTexture.SurfaceSize;
		public bool IsRectangular => true;
		public int VertexCount => 4;
		public int IndexCount => 6;
		public bool ValidateRectangular(Node node, string useContext = null) => true;
		public Vector2 GetVertex(int index) => corners[index] * Size;
		public ushort GetIndex(int index) => indices[index];
		public Vector2 GetUV(int index) => corners[index];
	}

	public class SpriteData
	{
		public ITexture AtlasTexture { get; set; }

		public static SpriteData CreateRectangularFromTexture(ITexture texture) => new SpriteData { AtlasTexture = texture };
	}

	public class Sprite : RectangularSprite
	{
		public Sprite(SpriteData data)
		{
			Data = data;
		}

		public SpriteData Data { get; }
		public override ITexture AtlasTexture => Data.AtlasTexture;
	}

	// Names a sprite of the bundle; none is read, so its texture is blank and of no size.
	public class SerializableSprite : RectangularSprite
	{
		public SerializableSprite() { }

		public SerializableSprite(string path)
		{
			AssetPath = path;
		}

		public string AssetPath { get; set; }
		public string SerializationPath { get => AssetPath; set => AssetPath = value; }
		public override ITexture AtlasTexture { get; } = new SerializableTexture();
	}

	// No image is decoded: a bitmap read from a stream is empty.
	public class Bitmap : IDisposable
	{
		public Bitmap(Stream stream) { }
		public Bitmap() { }
		public void LoadFromStream(Stream stream) { }

		Bitmap(IntVector2 size)
		{
			Size = size;
		}

		public IntVector2 Size { get; }
		public int Width => Size.X;
		public int Height => Size.Y;

		public Bitmap Clone() => new Bitmap(Size);
		public Bitmap Crop(IntRectangle rect) => new Bitmap(rect.Size);

		public void Dispose() { }
	}

	public enum AudioChannelGroup
	{
		Effects,
		Music,
		Voice,
		Dialogue,
		Sound
	}

	public class SerializableSample
	{
		public SerializableSample(string path)
		{
			SerializationPath = path;
		}

		public string SerializationPath { get; set; }
	}

	public interface IAudioChannel
	{
		float Volume { get; set; }
		string SamplePath { get; }
	}

	/// <summary>
	/// A sound that never plays: stopped from the start, on no channel.
	/// </summary>
	public class Sound
	{
		public float Volume { get; set; } = 1;
		public bool IsStopped => true;
		public bool IsLoading => false;
		public IAudioChannel Channel => null;

		public void Stop(float fadeoutTime = 0) { }
		public void Resume(float fadeinTime = 0) { }
	}

	// No sound device: no stream is ever decoded.
	public static class OggDecoder
	{
		public static int GetCurrentStreamsCount() => 0;
	}

	/// <summary>
	/// No sound device: Play gives a stopped sound; the group volumes are kept.
	/// </summary>
	/// <summary>
	/// The OpenAL side of the audio system: no channel fills a buffer here, so OnFillBuffer is never raised.
	/// </summary>
	public static class PlatformAudioSystem
	{
		public static event Action<int, int, OpenTK.Audio.OpenAL.ALFormat, IntPtr, int, int, int, int, float, float, float> OnFillBuffer;
	}

	public static class AudioSystem
	{
		static readonly Dictionary<AudioChannelGroup, float> volumes = new Dictionary<AudioChannelGroup, float>();

		public static bool Active { get; set; } = true;

		public static event Action<string> AudioMissing;

		public static float GetGroupVolume(AudioChannelGroup group) => volumes.TryGetValue(group, out var v) ? v : 1;

		public static float SetGroupVolume(AudioChannelGroup group, float value)
		{
			var old = GetGroupVolume(group);
			volumes[group] = value;
			return old;
		}

		public static Sound Play(string path, AudioChannelGroup group, bool looping = false, float priority = 0.5f,
			float fadeinTime = 0, bool paused = false, float volume = 1, float pan = 0, float pitch = 1) => new Sound();

		public static Sound PlayEffect(string path, bool looping = false, float priority = 0.5f, float fadeinTime = 0,
			bool paused = false, float volume = 1, float pan = 0, float pitch = 1) => new Sound();

		public static void PauseAll() { }
		public static void ResumeAll() { }
		public static void PauseGroup(AudioChannelGroup group) { }
		public static void ResumeGroup(AudioChannelGroup group) { }
		public static void StopAll() { }
	}

	// The engine's stream of memory blocks: a plain memory stream, the block size its first capacity.
	public class MemoryBlockStream : System.IO.MemoryStream
	{
		public MemoryBlockStream(int blockSize) : base(blockSize) { }
	}

	// The engine's older name for the current bundle.
	public static class AssetsBundle
	{
		public static AssetBundle Instance => AssetBundle.Current;
	}
}
