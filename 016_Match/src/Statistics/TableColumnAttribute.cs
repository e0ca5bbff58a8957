/*
 * Attaches a column caption to a property, at most once per property.
 */
namespace Match.Statistics
{
    using System;

    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
    public class TableColumnAttribute : Attribute
    {
        public TableColumnAttribute(string columnName)
        {
            this.Name = columnName;
        }

        public string Name { get; private set; }
    }
}
