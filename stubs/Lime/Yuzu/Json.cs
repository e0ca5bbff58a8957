// Stand-in for the serializer's JSON reader and writer (namespace Yuzu.Json): an object's members, as the Yuzu attributes
// mark them, to and from JSON, on System.Text.Json.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.Json.Serialization.Metadata;

namespace Yuzu.Json
{
	public enum JsonSaveClass
	{
		None,
		KnownRoot,
		UnknownOrRoot,
		Unknown
	}

	/// <summary>
	/// Only Indent, BOM and EnumAsString have any effect in this stub, and Indent only by being
	/// empty or not. FieldSeparator, Unordered, ArrayLengthPrefix, SaveClass and MaxOnelineFields
	/// are never read, while Yuzu's own JSON writer applies each of them.
	/// </summary>
	public class JsonSerializeOptions
	{
		public string FieldSeparator = "\n";
		public string Indent = "\t";
		public bool Unordered;
		public bool ArrayLengthPrefix;
		public JsonSaveClass SaveClass;
		public int MaxOnelineFields;
		public bool BOM;
		public bool EnumAsString;
	}

	/// <summary>
	/// The members of a type: fields and properties (public or not, base types included) with YuzuMember, YuzuOptional or
	/// YuzuRequired, or every public one under YuzuAll; named by alias, else by name.
	/// </summary>
	static class YuzuMembers
	{
		const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		public static IEnumerable<(string Name, MemberInfo Member, Type Type)> Of(Type type)
		{
			var all = type.IsDefined(typeof(YuzuAll), true);
			var seen = new HashSet<string>();
			for (var t = type; t != null && t != typeof(object); t = t.BaseType) {
				foreach (var m in t.GetMembers(Flags)) {
					var mt = m is FieldInfo f ? f.FieldType : m is PropertyInfo p && p.GetIndexParameters().Length == 0 ? p.PropertyType : null;
					var a = m.GetCustomAttribute<YuzuFieldAttribute>();
					if (mt == null || a == null && !(all && IsPublic(m)) || !seen.Add(m.Name)) {
						continue;
					}
					yield return (a?.Alias ?? m.Name, m, mt);
				}
			}
		}

		static bool IsPublic(MemberInfo m) => m is FieldInfo f ? f.IsPublic : ((PropertyInfo)m).GetMethod?.IsPublic == true;

		public static object Get(MemberInfo m, object obj) => m is FieldInfo f ? f.GetValue(obj) : ((PropertyInfo)m).GetValue(obj);

		/// <summary>
		/// Sets the member; a collection without a setter gets the value's items instead.
		/// </summary>
		public static void Set(MemberInfo m, object obj, object value)
		{
			if (m is FieldInfo f) {
				f.SetValue(obj, value);
			} else if (((PropertyInfo)m).CanWrite) {
				((PropertyInfo)m).SetValue(obj, value);
			} else if (Get(m, obj) is IDictionary d && value is IDictionary from) {
				d.Clear();
				foreach (DictionaryEntry e in from) {
					d[e.Key] = e.Value;
				}
			} else if (Get(m, obj) is IList l && value is IEnumerable items) {
				l.Clear();
				foreach (var i in items) {
					l.Add(i);
				}
			}
		}

		public static void Call<TAttribute>(object obj) where TAttribute : Attribute
		{
			for (var t = obj.GetType(); t != null; t = t.BaseType) {
				foreach (var m in t.GetMethods(Flags).Where(m => m.IsDefined(typeof(TAttribute)))) {
					m.Invoke(obj, null);
				}
			}
		}

		static void Modify(JsonTypeInfo info)
		{
			if (info.Kind != JsonTypeInfoKind.Object) {
				return;
			}
			info.Properties.Clear();
			foreach (var (name, m, type) in Of(info.Type)) {
				var p = info.CreateJsonPropertyInfo(type, name);
				var member = m;
				p.Get = obj => Get(member, obj);
				p.Set = (obj, value) => Set(member, obj, value);
				var onlyIf = m.GetCustomAttribute<YuzuSerializeIf>();
				if (onlyIf != null) {
					var check = info.Type.GetMethod(onlyIf.Method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
					p.ShouldSerialize = (obj, value) => (bool)check.Invoke(obj, null);
				}
				info.Properties.Add(p);
			}
			info.OnSerializing = Call<YuzuBeforeSerializationAttribute>;
			info.OnSerialized = Call<YuzuAfterSerializationAttribute>;
			info.OnDeserializing = Call<YuzuBeforeDeserializationAttribute>;
			info.OnDeserialized = Call<YuzuAfterDeserializationAttribute>;
		}

		public static JsonSerializerOptions Options(JsonSerializeOptions json)
		{
			// A non-empty Indent turns on System.Text.Json's own indentation of two spaces per
			// level, so the Indent string itself never appears in the output.
			var options = new JsonSerializerOptions {
				TypeInfoResolver = new DefaultJsonTypeInfoResolver { Modifiers = { Modify } },
				WriteIndented = !string.IsNullOrEmpty(json?.Indent),
				NumberHandling = JsonNumberHandling.AllowNamedFloatingPointLiterals,
				IncludeFields = true
			};
			if (json?.EnumAsString == true) {
				options.Converters.Add(new JsonStringEnumConverter());
			}
			return options;
		}
	}

	public class JsonSerializer
	{
		public JsonSerializeOptions JsonOptions = new JsonSerializeOptions();
		public CommonOptions Options = new CommonOptions();

		public byte[] ToBytes(object obj)
		{
			var bytes = System.Text.Json.JsonSerializer.SerializeToUtf8Bytes(obj, obj.GetType(), YuzuMembers.Options(JsonOptions));
			return JsonOptions.BOM ? Encoding.UTF8.GetPreamble().Concat(bytes).ToArray() : bytes;
		}

		public string ToString(object obj) => System.Text.Json.JsonSerializer.Serialize(obj, obj.GetType(), YuzuMembers.Options(JsonOptions));

		public void ToStream(object obj, Stream stream)
		{
			var bytes = ToBytes(obj);
			stream.Write(bytes, 0, bytes.Length);
		}
	}

	public class JsonDeserializer
	{
		static readonly Dictionary<Type, Func<object, object>> keyParsers = new Dictionary<Type, Func<object, object>>();

		public JsonSerializeOptions JsonOptions = new JsonSerializeOptions();
		public CommonOptions Options = new CommonOptions();

		// Kept for dictionary keys of that type; the reader here takes keys that System.Text.Json reads itself.
		public static void RegisterKeyParser(Type type, Func<object, object> parser) => keyParsers[type] = parser;

		/// <summary>
		/// Fills the object's members from the JSON object; a field the type doesn't have throws unless AllowUnknownFields.
		/// A JSON array fills a list with its items, a JSON object a dictionary with its entries.
		/// </summary>
		public object FromBytes(object obj, byte[] bytes)
		{
			var text = Encoding.UTF8.GetString(bytes).TrimStart('\uFEFF');
			using var doc = JsonDocument.Parse(text, new JsonDocumentOptions { AllowTrailingCommas = true });
			var options = YuzuMembers.Options(JsonOptions);
			if (doc.RootElement.ValueKind == JsonValueKind.Array && obj is System.Collections.IList list) {
				foreach (var item in (System.Collections.IList)doc.RootElement.Deserialize(obj.GetType(), options)) {
					list.Add(item);
				}
				return obj;
			}
			if (doc.RootElement.ValueKind == JsonValueKind.Object && obj is IDictionary dictionary) {
				foreach (DictionaryEntry entry in (IDictionary)doc.RootElement.Deserialize(obj.GetType(), options)) {
					dictionary[entry.Key] = entry.Value;
				}
				return obj;
			}
			var members = YuzuMembers.Of(obj.GetType()).ToDictionary(m => m.Name);
			YuzuMembers.Call<YuzuBeforeDeserializationAttribute>(obj);
			foreach (var field in doc.RootElement.EnumerateObject()) {
				if (members.TryGetValue(field.Name, out var m)) {
					YuzuMembers.Set(m.Member, obj, field.Value.Deserialize(m.Type, options));
				} else if (!Options.AllowUnknownFields) {
					throw new FormatException($"Unknown field '{field.Name}'");
				}
			}
			YuzuMembers.Call<YuzuAfterDeserializationAttribute>(obj);
			return obj;
		}

		public object FromString(object obj, string json) => FromBytes(obj, Encoding.UTF8.GetBytes(json));

		public object FromStream(object obj, Stream stream)
		{
			using var memory = new MemoryStream();
			stream.CopyTo(memory);
			return FromBytes(obj, memory.ToArray());
		}
	}
}
