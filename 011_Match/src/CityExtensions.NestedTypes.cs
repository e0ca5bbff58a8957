/*
 * Declares nested helper types for CityExtensions: a private exception with an optional message, a
 * public immutable holder of four share strings, and a private struct pairing a City with a flag.
 */
namespace Match
{
	using System;
	using System.Runtime.InteropServices;
	using ScreensAndDialogs.Map;

	public static partial class CityExtensions
	{
		class FetchingCityDataFromOtherThread : Exception
		{
			public FetchingCityDataFromOtherThread(string message = null) : base(message)
			{
			}
		}

		public class FacebookShareAsset
		{
			public readonly string Message;
			public readonly string Icon;
			public readonly string Text;
			public readonly string Title;
			/// <summary>
			/// Stores each argument as given, nulls included; the readonly fields keep the asset
			/// unchanged after construction.
			/// </summary>
			public FacebookShareAsset(string message, string icon, string text, string title)
			{
				Message = message;
				Icon = icon;
				Text = text;
				Title = title;
			}
		}

		/// <summary>
		/// Auto layout lets the runtime choose field order and padding, so this struct cannot be
		/// marshalled to unmanaged code.
		/// </summary>
		[StructLayout(LayoutKind.Auto)]
		struct aid
		{
			public City city;
			public bool configuredSkinPresented;
		}
	}
}
