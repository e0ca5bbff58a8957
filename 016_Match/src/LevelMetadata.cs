/*
 * Level metadata holding a comment string, serialized property by property through
 * XmlSerializableObject and copyable through Clone.
 */
using System.Xml.Serialization;
using Lime;

namespace Match
{
	public class LevelMetadata : XmlSerializableObject
	{
		/// <summary>
		/// Returns a copy of current metadata.
		/// </summary>
		/// <returns></returns>
		public virtual LevelMetadata Clone()
		{
			var ret = new LevelMetadata();

			// Copies each public property value into a new instance; reference values are shared
			// with the copy, not duplicated.
			foreach (var prop in this.GetType().GetProperties())
			{
				var val = prop.GetValue(this, null);
				prop.SetValue(ret, val, null);
			}

			return ret;
		}

		public string Comment { get; set; }
	}
}
