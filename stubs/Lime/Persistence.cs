// Stand-in for the engine's persistence (namespace Lime): objects to and from JSON through the Yuzu attributes, and the
// legacy binary form through protobuf-net. Every Persistence format is written as JSON (Json indented, the others
// compact), so a stream reads back whatever format wrote it.
using System;
using System.IO;
using System.Text;
using ProtoBuf.Meta;
using Yuzu;
using Yuzu.Json;

namespace Lime
{
	public class Persistence
	{
		public enum Format
		{
			Json,
			Binary,
			Yuzu
		}

		readonly CommonOptions commonOptions;
		readonly JsonSerializeOptions jsonOptions;

		public Persistence() : this(new CommonOptions(), new JsonSerializeOptions()) { }

		public Persistence(CommonOptions commonOptions, JsonSerializeOptions jsonOptions)
		{
			this.commonOptions = commonOptions;
			this.jsonOptions = jsonOptions;
		}

		JsonSerializer Serializer(Format format) => new JsonSerializer {
			Options = commonOptions,
			JsonOptions = format == Format.Json ? jsonOptions : new JsonSerializeOptions { Indent = "", EnumAsString = jsonOptions.EnumAsString }
		};

		public void WriteToStream<T>(Stream stream, T obj, Format format = Format.Json) => Serializer(format).ToStream(obj, stream);

		public void WriteToFile<T>(string path, T obj, Format format = Format.Json)
		{
			using var stream = File.Create(path);
			WriteToStream(stream, obj, format);
		}

		public string WriteToJsonString<T>(T obj) => Serializer(Format.Json).ToString(obj);

		/// <summary>
		/// Fills obj, or a new T where it is null.
		/// </summary>
		public T ReadFromStream<T>(Stream stream, object obj = null) =>
			(T)new JsonDeserializer { Options = commonOptions, JsonOptions = jsonOptions }.FromStream(obj ?? Activator.CreateInstance(typeof(T), true), stream);

		public T ReadFromFile<T>(string path, object obj = null)
		{
			using var stream = File.OpenRead(path);
			return ReadFromStream<T>(stream, obj);
		}

		public T ReadFromString<T>(string json, object obj = null) => ReadFromStream<T>(new MemoryStream(Encoding.UTF8.GetBytes(json)), obj);

		public T ReadFromCurrentBundle<T>(string path, object obj = null)
		{
			using var stream = AssetBundle.Current.OpenFile(path);
			return ReadFromStream<T>(stream, obj);
		}

		public T Clone<T>(T obj)
		{
			var stream = new MemoryStream();
			WriteToStream(stream, obj, Format.Binary);
			stream.Position = 0;
			return ReadFromStream<T>(stream);
		}

		public int CalcObjectCheckSum<T>(T obj)
		{
			var stream = new MemoryStream();
			WriteToStream(stream, obj, Format.Binary);
			return LegacySerialization.CheckSum(stream.ToArray());
		}
	}

	/// <summary>
	/// The legacy binary form: protobuf-net through Serializer (the default model where none is set). Paths only name the
	/// data in messages.
	/// </summary>
	public static class LegacySerialization
	{
		static TypeModel serializer;

		public static TypeModel Serializer
		{
			get => serializer ?? RuntimeTypeModel.Default;
			set => serializer = value;
		}

		public static void WriteObject<T>(string path, Stream stream, T v) => Serializer.Serialize(stream, v);

		public static void WriteObject<T>(Stream stream, T v) => WriteObject(null, stream, v);

		public static void WriteObjectToFile<T>(string path, T v)
		{
			using var stream = File.Create(path);
			WriteObject(path, stream, v);
		}

		public static T ReadObject<T>(string path, Stream stream, object obj = null) => (T)Serializer.Deserialize(stream, obj, typeof(T));

		public static T ReadObject<T>(Stream stream) => ReadObject<T>(null, stream);

		public static T ReadObjectFromFile<T>(string path, object obj = null)
		{
			using var stream = File.OpenRead(path);
			return ReadObject<T>(path, stream, obj);
		}

		public static int CalcObjectCheckSum<T>(string path, T obj)
		{
			var stream = new MemoryStream();
			WriteObject(path, stream, obj);
			return CheckSum(stream.ToArray());
		}

		// FNV-1a over the bytes.
		internal static int CheckSum(byte[] bytes)
		{
			var h = 2166136261;
			foreach (var b in bytes) {
				h = (h ^ b) * 16777619;
			}
			return (int)h;
		}
	}
}
