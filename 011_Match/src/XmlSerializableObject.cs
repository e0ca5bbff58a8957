/*
 * Loads and saves public properties not marked XmlIgnore through reflection, with one child
 * element per property named after it.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using System.Xml.Serialization;

namespace Match
{
	public abstract class XmlSerializableObject
	{
		public virtual void Load(XElement node)
		{
			foreach (var property in GetType().GetProperties().Where(p => p.GetCustomAttributes(typeof(XmlIgnoreAttribute), false).Length == 0))
			{
				// The first child with a matching name wins, and a property with no matching child
				// keeps its current value.
				var child = node.Elements().Where(e => e.Name == property.Name).FirstOrDefault();
				if (child != null)
				{
					// The text is converted through Convert.ChangeType, which throws for property
					// types a string can't convert to.
					object propertyValue = Convert.ChangeType(child.Value, property.PropertyType);
					property.SetValue(this, propertyValue, null);
				}
			}
		}

		public virtual XElement Save(string name)
		{
			var node = new XElement(name);
			foreach (var property in GetType().GetProperties().Where(p => p.GetCustomAttributes(typeof(XmlIgnoreAttribute), false).Length == 0))
			{
				node.Add(new XElement(property.Name, property.GetValue(this, null)));
			}
			return node;
		}
	}
}
