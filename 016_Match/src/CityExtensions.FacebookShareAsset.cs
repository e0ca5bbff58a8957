/*
 * Holds four share strings (message, icon, text and title), which are set once in the constructor
 * and are read-only afterwards.
 */
using Lime;

namespace Match
{
	public static partial class CityExtensions
	{
		public class FacebookShareAsset
		{
			public readonly string Message;
			public readonly string Icon;
			public readonly string Text;
			public readonly string Title;

			public FacebookShareAsset(string message, string icon, string text, string title)
			{
				Message = message;
				Icon = icon;
				Text = text;
				Title = title;
			}
		};
	}
}
