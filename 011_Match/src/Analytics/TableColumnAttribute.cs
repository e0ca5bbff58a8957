/*
 * Declares four attributes that apply only to properties, each at most once per property. Three of
 * them keep a string passed to their constructor, while MedianAttribute carries no data.
 */
using System;

namespace Match.Analytics
{
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
    public class TableColumnAttribute : Attribute
    {
        public TableColumnAttribute(string columnName)
        {
            this.Name = columnName;
        }

        /// <summary>
        /// Set only by the constructor and not checked, so a null or empty column name is kept as
        /// given.
        /// </summary>
        public string Name { get; private set; }
    }

    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
    public class TsvAttribute : Attribute
    {
        public TsvAttribute(string columnName)
        {
            this.Name = columnName;
        }

        public string Name { get; private set; }
    }

    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
    public class MedianAttribute : Attribute
    {
        /// <summary>
        /// Takes no arguments, so only its presence on a property carries meaning.
        /// </summary>
        public MedianAttribute()
        {
        } 
    }

    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
    public class MedianTextAttribute : Attribute
    {
        public MedianTextAttribute(string text)
        {
            this.Text = text;
        }

        public string Text { get; private set; }
    }

}
