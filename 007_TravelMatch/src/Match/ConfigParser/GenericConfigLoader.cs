using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Match.ConfigParser
{
	/// <summary>
	/// Builds a new T from a config text; block structure only groups statements, and all field
	/// statements are applied to the same root object in file order.
	/// </summary>
	public static class GenericConfigLoader<T> where T : new()
	{
		/// <summary>
		/// Default context: Error throws and stops loading, while value parse errors and warnings
		/// are only logged and loading continues.
		/// </summary>
		public class GenericLoaderContext : ParserContext
		{
			public readonly string SourceName;

			public GenericLoaderContext(string sourceName, Parser parser) : base(parser)
			{
				SourceName = sourceName;
			}

			public override void Error(string message)
			{
				throw new ConfigParseException(FormatMessage(message));
			}

			public override void ValueParseError(string message)
			{
				Logger.Error($"{FormatMessage(message)}");
			}

			public override void Warning(string message)
			{
				Logger.Warn($"{FormatMessage(message)}");
			}

			/// <summary>
			/// Example: "(levels.txt) 12: message" followed by the raw source line.
			/// </summary>
			string FormatMessage(string message) => $"({SourceName}) {LineNum}: {message}\n{Line}";
		}

		public class ConfigParseException : Exception
		{
			public ConfigParseException(string message) : base(message)
			{
			}
		}

		public static async Task<T> LoadFromFileAsync(string filePath)
		{
			return await LoadFromFileAsync(filePath, (parser) => new GenericLoaderContext(filePath, parser)).ConfigureAwait(false);
		}

		/// <summary>
		/// Loads config from file with specified context
		/// </summary>
		/// <param name="contextFactory">Creation context factory which returns context which is fully functional</param>
		public static async Task<T> LoadFromFileAsync(string filePath, Func<Parser, ParserContext> contextFactory)
		{
			return LoadFromLines(await File.ReadAllLinesAsync(filePath).ConfigureAwait(false), contextFactory);
		}

		/// <summary>
		/// Loads config from file with default generic context
		/// </summary>
		public static T LoadFromFile(string filePath)
		{
			return LoadFromFile(filePath, (parser) => new GenericLoaderContext(filePath, parser));
		}

		/// <summary>
		/// Loads config from file with specified context
		/// </summary>
		/// <param name="contextFactory">Creation context factory which returns context which is fully functional</param>
		public static T LoadFromFile(string filePath, Func<Parser, ParserContext> contextFactory)
		{
			var lines = File.ReadAllLines(filePath);
			return LoadFromLines(lines, contextFactory);
		}

		/// <summary>
		/// Use this to load anything that can provide a stream
		/// </summary>
		/// <param name="sourceName">Source name for error reports. Must not be null. Default: FileStream</param>
		public static T LoadFromStream(Stream stream, string sourceName = "FileStream")
		{
			return LoadFromStream(stream, (parser) => new GenericLoaderContext(sourceName, parser));
		}

		/// <summary>
		/// Use this to load anything that can provide a stream
		/// </summary>
		/// <param name="contextFactory">Creation context factory which returns context which is fully functional</param>
		public static T LoadFromStream(Stream fileStream, Func<Parser, ParserContext> contextFactory)
		{
			using (StreamReader sr = new StreamReader(fileStream)) {
				var lines = new List<string>();

				string line;
				while ((line = sr.ReadLine()) != null) {
					lines.Add(line);
				}

				return LoadFromLines(lines, contextFactory);
			}

		}

		public static Task<T> LoadFromStreamAsync(Stream stream, string sourceName = "FileStream")
			=> LoadFromStreamAsync(stream, (parser) => new GenericLoaderContext(sourceName, parser));

		public static async Task<T> LoadFromStreamAsync(Stream fileStream, Func<Parser, ParserContext> contextFactory)
		{
			using (StreamReader sr = new StreamReader(fileStream)) {
				var lines = new List<string>();

				string line;
				while ((line = await sr.ReadLineAsync().ConfigureAwait(false)) != null) {
					lines.Add(line);
				}

				return LoadFromLines(lines, contextFactory);
			}
		}

		/// <summary>
		/// Use this to load anything that can provide lines of text
		/// </summary>
		/// <param name="sourceName">Source name for error reports. Must not be null. Default: Lines</param>
		public static T LoadFromLines(IEnumerable<string> lines, string sourceName = "Lines")
		{
			return LoadFromLines(lines, (parser) => new GenericLoaderContext(sourceName, parser));
		}

		/// <summary>
		/// Use this to load anything that can provide lines of text
		/// </summary>
		/// <param name="contextFactory">Creation context factory which returns context which is fully functional</param>
		public static T LoadFromLines(IEnumerable<string> lines, Func<Parser, ParserContext> contextFactory)
		{
			var p = MakeParser();
			var storage = new List<Statement>();
			var context = contextFactory(p);

			// Parse is lazy, so it must be fully enumerated to fill storage and to run the
			// unclosed-block check at the end.
			foreach (var _ in p.Parse(lines, context, storage)) { }

			var config = new T();
			// Statements apply in order, so a later line for the same field overwrites an earlier
			// one.
			ApplyStatements(config, storage);

			return config;
		}

		static Parser MakeParser()
		{
			return new Parser(
				new CommonValueParser(SharedValueParsers.Parsers),
				new BlockStatementParser[] {
					new UsingBlockStatementParser(typeof(T))
				},
				new FieldStatementParser[] {
					new ReflectionFieldStatementParser(typeof(T))
				});
		}

		/// <summary>
		/// Recurses into blocks, skipping ignored ones; other statement types are ignored.
		/// </summary>
		static void ApplyStatements(object config, IEnumerable<Statement> roots)
		{
			foreach (var root in roots) {
				switch (root) {
					case IgnoredBlockStatement _:
						break;
					case BlockStatement block:
						ApplyStatements(config, block.Statements);
						break;
					case FieldStatement field:
						field.Apply(config);
						break;
				}
			}
		}
	}
}
