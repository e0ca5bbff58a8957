// Stand-in for the serializer's JSON reader (namespace Yuzu.Json): fills an object's public properties from JSON.
using System;
using System.Text.Json;

namespace Yuzu
{
	public class CommonOptions
	{
		public bool AllowUnknownFields;
	}
}

namespace Yuzu.Json
{
	public class JsonSerializeOptions
	{
		public string FieldSeparator;
		public bool Unordered;
	}

	public class JsonDeserializer
	{
		public JsonSerializeOptions JsonOptions;
		public CommonOptions Options = new CommonOptions();

		public void FromBytes(object obj, byte[] bytes)
		{
			using var doc = JsonDocument.Parse(bytes);
			foreach (var field in doc.RootElement.EnumerateObject()) {
				var p = obj.GetType().GetProperty(field.Name);
				if (p != null) {
					p.SetValue(obj, field.Value.Deserialize(p.PropertyType));
				} else if (!Options.AllowUnknownFields) {
					throw new FormatException($"Unknown field '{field.Name}'");
				}
			}
		}
	}
}
