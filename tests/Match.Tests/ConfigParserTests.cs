/*
 * Feeds lines of text to GenericConfigLoader<Cfg> and checks both the fields it fills and the
 * messages it logs. Load tags each load with a fresh source name and hooks Logger.OnWrite only for
 * that call, so it keeps just that load's messages, with the prefix removed. Field and Dump turn
 * any field into one comma-joined invariant string, so scalar and collection results compare
 * alike. Unbalanced blocks are expected to throw ConfigParseException rather than log.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Lime;
using Match.ConfigParser;
using Xunit;

namespace Match.Tests
{
	public class ConfigParserTests
	{
		public enum Tint { Red, Green, Blue }

		public class Home
		{
			public string City;
			public float Speed;
			public int[] Doors;
		}

		public class Cfg
		{
			public string Name;
			public int Level;
			public bool Active;
			public float Ratio;
			public TimeSpan Wait;
			public Tint Color;
			public Vector2 Pos;
			public List<int> Scores;
			public List<string> Tags;
			/// <summary>
			/// Slots starts null, and an index path makes it three long, so "Slots.1: 5" gives
			/// 0,5,0, while index 3 or a two-item list is an error.
			/// </summary>
			[FixedSizeCollection(3)] public int[] Slots;
			[FixedSizeCollection(2)] public List<List<int>> Rows;
			[FixedSizeCollection(2)] public List<Home> Pets;
			public Dictionary<string, Home> Homes;
			public Home Home;
		}

		// Loads through the loader's default context; log lines of this load are kept as
		// "<line>: <message>" (the source-name prefix removed).
		static Cfg Load(List<(LogLevel Level, string Text)> log, params string[] lines)
		{
			var source = Guid.NewGuid().ToString("N");
			Action<LogLevel, string, object[]> onWrite = (level, text, args) => {
				if (text.StartsWith($"({source}) ")) {
					// Skips the 32-character name, its two parentheses and the space, so the kept
					// text starts at index 35.
					log.Add((level, text.Substring(source.Length + 3)));
				}
			};
			Logger.OnWrite += onWrite;
			try {
				return GenericConfigLoader<Cfg>.LoadFromLines(lines, source);
			} finally {
				Logger.OnWrite -= onWrite;
			}
		}

		static string Dump(object value)
		{
			// A string is left out here because it is a sequence of chars. Nested lists flatten,
			// so rows [1,2] and [3] dump as 1,2,3, and a null item joins as empty.
			if (value is IEnumerable items && !(value is string)) {
				return string.Join(",", items.Cast<object>().Select(Dump));
			}
			return value == null ? null : Convert.ToString(value, CultureInfo.InvariantCulture);
		}

		static string Field(Cfg cfg, string name) => Dump(typeof(Cfg).GetField(name).GetValue(cfg));

		[Fact]
		public void LoadsTypedConfigAndReportsBadValueWithItsLine()
		{
			var log = new List<(LogLevel Level, string Text)>();
			var cfg = Load(log,
				"// player profile",
				"Name: \"Tom Sawyer\"   // quotes are stripped",
				"Level: 7",
				"Color: Green",
				"Scores: 10, 20, 30",
				"",
				"Using: Home",
				"	City: Paris",
				"	Speed: fast",
				"UsingEnd",
				"Home.Doors: 2, 3");

			Assert.Equal("Tom Sawyer", cfg.Name);
			Assert.Equal(7, cfg.Level);
			Assert.Equal(Tint.Green, cfg.Color);
			Assert.Equal(new[] { 10, 20, 30 }, cfg.Scores);
			Assert.Equal("Paris", cfg.Home.City);
			Assert.Equal(0f, cfg.Home.Speed);
			Assert.Equal(new[] { 2, 3 }, cfg.Home.Doors);
			var entry = Assert.Single(log);
			Assert.Equal(LogLevel.Error, entry.Level);
			// "Speed: fast" is the ninth input line once the comment and the blank line are
			// counted. The message ends with a newline, a tab and the raw line. Speed stays 0
			// while the rest of the block still loads.
			Assert.StartsWith("9: [ReflectionFieldStatementParser] Failed to parse value 'Single' - 'fast'", entry.Text);
			Assert.EndsWith("\n\tSpeed: fast", entry.Text);
		}

		[Theory]
		[InlineData("Name: \"a b\"", "a b")]
		[InlineData("Name: \"\"a\"\"", "\"a\"")]
		[InlineData("Name :   plain  ", "plain")]
		[InlineData("Name: x // note", "x")]
		[InlineData("Name: http://host", "http:")]
		[InlineData("Name: a:b, c", "a:b, c")]
		[InlineData("Name:", "")]
		[InlineData("  // Name: x", null)]
		[InlineData("Name x", null)]
		public void LineSyntax(string line, string name)
		{
			Assert.Equal(name, Load(new List<(LogLevel, string)>(), line).Name);
		}

		// A null result means the value is rejected: one error on line 1, field left at its default.
		[Theory]
		[InlineData("Level", "1h 30m", "5400")]
		[InlineData("Level", "1d 1s", "86401")]
		[InlineData("Level", "1h 30", null)]
		[InlineData("Level", "1, 2", null)]
		[InlineData("Active", "2", "True")]
		[InlineData("Active", "true", "True")]
		[InlineData("Active", "yes", null)]
		[InlineData("Ratio", "1.5", "1.5")]
		[InlineData("Ratio", "1e3", null)]
		[InlineData("Wait", "90", "00:01:30")]
		[InlineData("Wait", "-5", null)]
		[InlineData("Color", "blue", null)]
		[InlineData("Pos", "1.5, -2", "1.5, -2")]
		[InlineData("Pos", "1", null)]
		public void ScalarValues(string key, string value, string expected)
		{
			var log = new List<(LogLevel Level, string Text)>();
			var cfg = Load(log, $"{key}: {value}");

			// For a rejected value, the expected dump comes from a fresh Cfg, such as 0 for Level
			// or False for Active.
			Assert.Equal(expected ?? Field(new Cfg(), key), Field(cfg, key));
			if (expected == null) {
				Assert.Equal(LogLevel.Error, Assert.Single(log).Level);
				Assert.StartsWith("1: ", log[0].Text);
			} else {
				Assert.Empty(log);
			}
		}

		// LogLevel.None: loaded without a report.
		[Theory]
		[InlineData("Scores: 1, 2, 3,", "Scores", "1,2,3", LogLevel.None)]
		[InlineData("Scores: 1,,2", "Scores", null, LogLevel.Error)]
		[InlineData("Scores:", "Scores", null, LogLevel.Warning)]
		[InlineData("Tags: a, b", "Tags", null, LogLevel.Error)]
		[InlineData("Slots: 1, 2", "Slots", null, LogLevel.Error)]
		[InlineData("Slots.1: 5", "Slots", "0,5,0", LogLevel.None)]
		[InlineData("Slots.3: 5", "Slots", null, LogLevel.Error)]
		[InlineData("Rows.2: 1, 2", "Rows", null, LogLevel.Error)]
		public void Collections(string line, string field, string expected, LogLevel report)
		{
			var log = new List<(LogLevel Level, string Text)>();
			var cfg = Load(log, line);

			Assert.Equal(expected, Field(cfg, field));
			Assert.Equal(report == LogLevel.None ? new LogLevel[0] : new[] { report }, log.Select(e => e.Level));
		}

		[Fact]
		public void IndexPathsCreateAndGrowContainers()
		{
			var log = new List<(LogLevel Level, string Text)>();
			var cfg = Load(log,
				"Home.Doors.2: 7",
				"Home.Doors.0: 1",
				"Scores.2: 9",
				"Homes.north.City: Oslo");

			Assert.Empty(log);
			// Doors.2 first makes the array three long, then Doors.0 fills its front, which gives
			// 1,0,7. Scores grows from null the same way, and Homes gets a new Home under the key
			// north.
			Assert.Equal(new[] { 1, 0, 7 }, cfg.Home.Doors);
			Assert.Equal(new[] { 0, 0, 9 }, cfg.Scores);
			Assert.Equal("Oslo", cfg.Homes["north"].City);
		}

		[Theory]
		[InlineData("Scores.-1: 3", LogLevel.Error, "List index '-1' can't be less than zero")]
		[InlineData("Scores.x: 3", LogLevel.Error, "Failed to parse list index 'x'")]
		[InlineData("Level.0: 3", LogLevel.Error, "Type 'Int32' doesn't support indexes '0'")]
		[InlineData("Home.Street: x", LogLevel.Warning, "Unknown field 'Street' in type 'Home'")]
		public void BadIndexPathsAreReported(string line, LogLevel level, string message)
		{
			var log = new List<(LogLevel Level, string Text)>();
			Load(log, line);

			var entry = Assert.Single(log);
			Assert.Equal(level, entry.Level);
			// An unknown field is only a warning, while a bad index is an error; either way, a
			// newline follows the message.
			Assert.StartsWith($"1: [ReflectionFieldStatementParser] {message}\n", entry.Text);
		}

		[Fact]
		public void UsingBlocksNestAndAnyEndClosesThem()
		{
			var log = new List<(LogLevel Level, string Text)>();
			// Inside "Using: Homes", a bare key opens a nested block on that entry, and a dotted
			// key reaches another entry. End closes the inner block and UsingEnd the outer one, so
			// Level lands on the root again.
			var cfg = Load(log,
				"Using: Homes",
				"	Using: east",
				"		City: Rome",
				"	End",
				"	west.Speed: 3",
				"UsingEnd",
				"Level: 2");

			Assert.Empty(log);
			Assert.Equal("Rome", cfg.Homes["east"].City);
			Assert.Equal(3f, cfg.Homes["west"].Speed);
			Assert.Equal(2, cfg.Level);
		}

		[Theory]
		[InlineData("Level: 1|UsingEnd", "2: Found end statement 'UsingEnd' but no blocks were started\nUsingEnd")]
		[InlineData("Using: Home|City: x||", "4: Reached the end but there are some amount (1) of not ended blocks: \nUsing: Home at line 1\n")]
		public void UnbalancedBlocksThrowWithLine(string text, string message)
		{
			var ex = Assert.Throws<GenericConfigLoader<Cfg>.ConfigParseException>(() => GenericConfigLoader<Cfg>.LoadFromLines(text.Split('|'), "src"));
			Assert.StartsWith($"(src) {message}", ex.Message);
		}

		// Parser faults: each test asserts the right result and stays skipped until the mend lands.

		[Fact]
		public void FailedUsingBlockIsSkipped()
		{
			var log = new List<(LogLevel Level, string Text)>();
			// An unknown block name is expected to give one report, and the lines inside that
			// block are expected to be left out, so Name stays "kept".
			var cfg = Load(log, "Name: kept", "Using: Hom", "Name: inner", "UsingEnd");

			Assert.Equal("kept", cfg.Name);
			Assert.StartsWith("2: [UsingBlockStatementParser] Unknown field 'Hom'", Assert.Single(log).Text);
		}

		[Fact]
		public void FixedSizeListOfObjectsFillsItsSlot()
		{
			var cfg = Load(new List<(LogLevel, string)>(), "Pets.1.City: Rome");

			Assert.Null(cfg.Pets[0]);
			Assert.Equal("Rome", cfg.Pets[1].City);
		}

		[Fact]
		public void FixedSizeLimitsOnlyTheOuterList()
		{
			var log = new List<(LogLevel Level, string Text)>();
			// Rows has fixed size two, yet three items in Rows[0] are expected to load without a
			// report.
			var cfg = Load(log, "Rows.0: 1, 2, 3");

			Assert.Empty(log);
			Assert.Equal(new[] { 1, 2, 3 }, cfg.Rows[0]);
		}
	}
}
