/*
 * Marker attributes: Median flags an int property for averaging, and MedianText gives fixed
 * display text for averaged rows.
 */
namespace Match.Statistics
{
    using System;

    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
    public class MedianAttribute : Attribute
    {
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
