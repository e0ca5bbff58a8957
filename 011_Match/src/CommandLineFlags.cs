/*
 * Builds a single lazily created set of debug flags and options from the process arguments,
 * skipping the executable path. Parsing happens only in the QA environment; elsewhere every flag
 * is false and every option is null. Flags are first taken from an XML config file, then from the
 * arguments. An argument containing a colon is read as a keyed option, and unrecognised keys fall
 * through to flag matching.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Lime;
using static System.Environment;

namespace Match
{
	public class CommandLineFlags
	{
		private static readonly Lazy<CommandLineFlags> instance = new Lazy<CommandLineFlags>(() => new CommandLineFlags(GetCommandLineArgs().Skip(1)));
		private readonly HashSet<CommandLineFlag> flags = new HashSet<CommandLineFlag>();

		public readonly string TestScript;
		public readonly string StatisticsFile;
		public readonly string InstanceId = null;
		public readonly City? BotTargetCity = null;
		public readonly string BotTargetCityName = null;

		public static CommandLineFlags Instance => instance.Value;

		public bool this[CommandLineFlag flag] => ( flags.Contains(flag) );

		private CommandLineFlags(IEnumerable<string> args)
		{
			if (Toolbox.QAEnvironment()) {
				// Parse flags from Orange
				ProcessOrangeCommandLineFlags();
				foreach (var arg in args) {
					if (arg.Contains(':')) {
						// Splitting into at most three parts keeps any further colons in the third
						// part. For example, "--StartBotInCity:paris:My Town" parses City
						// case-insensitively and sets the name to "My Town".
						var keyValuePair = arg.Split(':', 3);
						switch (keyValuePair[0]) {
							case "--testscript":
								TestScript = keyValuePair[1];
								break;
							case "--statfile":
								StatisticsFile = keyValuePair[1];
								break;
							case "--InstanceId":
								// A value of "0" leaves InstanceId null.
								if (keyValuePair[1] != "0") {
									InstanceId = keyValuePair[1];
								}
								break;
							case "--StartBotInCity":
								BotTargetCity = Enum.Parse<City>(keyValuePair[1], true);
								BotTargetCityName = keyValuePair.Length > 2 ? keyValuePair[2] : null;
								break;
							default:
								Set(arg);
								break;
						}
					} else {
						Set(arg);
					}
				}
			}
		}

		public void Set(string arg)
		{
			// Matching is exact and case-sensitive against "--" plus the enum name. Unknown
			// arguments are logged as warnings and do not throw.
			foreach (var value in Toolbox.GetEnumValues<CommandLineFlag>()) {
				if (arg == $"--{value}") {
					flags.Add(value);
					return;
				}
			}
			Logger.Write(LogLevel.Warning, $"Unknown command line argument: {arg}");
		}

		void ProcessOrangeCommandLineFlags()
		{
			var path = GetOrangeCommandLineFlagsFilePath();
			if (System.IO.File.Exists(path)) {
				XmlDocument doc = new XmlDocument();
				doc.Load(path);

				foreach (XmlNode node in doc.DocumentElement.SelectNodes("/Config/Option")) {
					var str = node.Attributes["Arg"].Value;
					// Only options with IsSet true are applied. Any IsSet text other than a
					// boolean makes bool.Parse throw.
					if (bool.Parse(node.Attributes["IsSet"].Value)) {
						Set(str);
					}
				}
			}
		}

		private static string GetOrangeCommandLineFlagsFilePath()
		{
			// The config file sits under the local application data folder. If it is absent, it is
			// silently skipped.
			var dataDir = System.IO.Path.Combine(System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData), "Hot Lava Games", "World Saga Orange Plugin", "0.1"), "config.xml");
			return dataDir;
		}
	}
}
