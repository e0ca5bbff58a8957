/*
 * Base class that maps each public property not marked XmlIgnore to a child element of the same
 * name, holding the value as text.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using System.Xml.Serialization;
using Lime;

namespace Match
{
	public abstract class XmlSerializableObject
	{
		public virtual void Load(XElement node)
		{
			foreach (var property in  GetType().GetProperties().Where(p => p.GetCustomAttributes(typeof(XmlIgnoreAttribute), false).Length == 0))
			{
				// Properties with no matching child element keep their current values.
				XElement value = node.Elements().Where(e => e.Name == property.Name).FirstOrDefault();
				if (value != null)
				{
					// The element text is converted with Convert.ChangeType, so a property type it
					// cannot convert from a string raises an exception.
					var newVal = Convert.ChangeType(value.Value, property.PropertyType);
					property.SetValue(this, newVal, null);
				}
			}
		}

		public virtual XElement Save(string name)
		{
			var node = new XElement(name);

			foreach (var property in GetType().GetProperties().Where(p => p.GetCustomAttributes(typeof(XmlIgnoreAttribute), false).Length == 0))
			{
				// A null value produces an empty element, which loads back as an empty string for
				// string properties.
				node.Add(new XElement(property.Name, property.GetValue(this, null)));
			}

			return node;
		}

	}
}
