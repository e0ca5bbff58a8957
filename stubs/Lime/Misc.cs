// Stand-in for the engine's logging, localization, fonts and clipboard (namespace Lime). Localization looks keys up in
// the dictionary set on it; fonts are blank placeholders.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace Lime
{
	public static class Logger
	{
		// Each line written, formatted.
		public static event Action<string> OnWrite;

		public static void Write(string format, params object[] args)
		{
			var line = args.Length > 0 ? string.Format(format, args) : format;
			OnWrite?.Invoke(line);
			Console.WriteLine(line);
		}

		public static void Info(string format, params object[] args) => Write(format, args);
		public static void Warn(string format, params object[] args) => Write("Warning: " + format, args);
		public static void Error(string format, params object[] args) => Write("Error: " + format, args);
	}

	public static class Debug
	{
		public static void Write(string format, params object[] args) => Logger.Write(format, args);
	}

	public class LocalizationDictionary : Dictionary<string, string> { }

	// The dictionary's text form as read here: one "[key]text" line per entry; other lines are skipped.
	public static class LocalizationDictionaryTextSerializerAsync
	{
		static readonly Regex entry = new Regex(@"^\[([^\]]+)\](.*)$");

		public static async System.Threading.Tasks.Task ReadAsync(LocalizationDictionary dictionary, Stream stream, System.Threading.CancellationToken cancellationToken)
		{
			using var reader = new StreamReader(stream, leaveOpen: true);
			string line;
			while ((line = await reader.ReadLineAsync(cancellationToken)) != null) {
				var m = entry.Match(line);
				if (m.Success) {
					dictionary[m.Groups[1].Value] = m.Groups[2].Value;
				}
			}
		}
	}

	public static partial class Localization
	{
		public static LocalizationDictionary Dictionary { get; set; } = new LocalizationDictionary();
		public static bool UseNumericKeys { get; set; }

		// The device's language: the machine's (LANG), as a two-letter code.
		public static string GetCurrentLanguage() => CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;
		public static CultureInfo GetCurrentCultureInfo() => Application.CurrentCultureInfo;
	}

	public static class StringExtensions
	{
		static readonly Regex keyed = new Regex(@"^\[([^\]]*)\](.*)$", RegexOptions.Singleline);

		/// <summary>
		/// "[key]text": the dictionary's text for the key (the text after the key where the dictionary lacks it), then
		/// formatted with the arguments. Text without a key stays as it is.
		/// </summary>
		public static string Localize(this string text, params object[] args)
		{
			if (string.IsNullOrEmpty(text)) {
				return text;
			}
			var m = keyed.Match(text);
			if (m.Success) {
				var key = m.Groups[1].Value;
				text = key != "" && Localization.Dictionary.TryGetValue(key, out var s) ? s : m.Groups[2].Value;
			}
			return args.Length > 0 ? string.Format(text, args) : text;
		}

		public static bool IsNullOrWhiteSpace(this string text) => string.IsNullOrWhiteSpace(text);
	}

	// The engine's remote scripting client: no scripting host to connect to here.
	public static class RemoteScriptingClientExtension
	{
		public static void Initialize() { }
	}

	public static class Clipboard
	{
		public static string Text { get; set; }
	}

	public interface IFontCharSource
	{
		bool Contains(char c);
	}

	public interface IFont
	{
		string About { get; }
		IFontCharSource CharSource { get; }
		Vector2 MeasureTextLine(string text, float fontHeight);
	}

	// A font of no characters: text takes no room.
	public class Font : IFont
	{
		public string About => "";
		public IFontCharSource CharSource { get; } = new NoChars();

		public Vector2 MeasureTextLine(string text, float fontHeight) => new Vector2(0, fontHeight);

		class NoChars : IFontCharSource
		{
			public bool Contains(char c) => false;
		}
	}

	public class CompoundFont : Font
	{
		public CompoundFont(params IFont[] fonts)
		{
			Fonts = fonts;
		}

		public IFont[] Fonts { get; }
	}

	public class FontPool
	{
		readonly Dictionary<string, IFont> fonts = new Dictionary<string, IFont>();

		public static FontPool Instance { get; } = new FontPool();

		public Func<string, string> FontNameChanger { get; set; }

		public void AddFont(string name, IFont font) => fonts[name] = font;

		public void Clear(bool disposeFonts = true) => fonts.Clear();

		// A blank font, made on first lookup.
		public IFont this[string name]
		{
			get
			{
				name = FontNameChanger?.Invoke(name) ?? name;
				return fonts.TryGetValue(name ?? "", out var f) ? f : fonts[name ?? ""] = new Font();
			}
		}
	}
}
