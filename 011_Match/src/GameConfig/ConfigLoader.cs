/*
 * Builds a Config by reading a fixed set of text config files, parsing all of them into one list
 * of root statements, and then applying only the statements whose segment filters match the
 * current player. LoadAsync reads every base file concurrently and passes the combined lines to
 * LoadLines. LoadLines parses them with one shared Parser and a separate ParserContext for each
 * file, then walks the statement tree through ApplyStatements. Field statements write into the
 * config, block statements recurse into their children, and A/B test blocks also record their test
 * and group in Config.ActiveABTests. In a QA environment the parsed tree and each segment filter's
 * result are also kept on Config.QAData.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Task = System.Threading.Tasks.Task;
using Lime;
using Match.BuildYourIsland;
using Match.ConfigParser;
using Match.GameConfig.BlockStatements;
using Match.GameConfig.FieldStatements;



namespace Match.GameConfig
{
	public static class ConfigLoader
	{
		/// <summary>
		/// Parser context that tags every message with the file name, the current line number and
		/// the line text. Hard errors abort loading, while value-parse errors and warnings are only
		/// logged.
		/// </summary>
		public class LoaderContext : ParserContext
		{
			string fileName;

			public LoaderContext(string fileName, Parser parser) : base(parser)
			{
				this.fileName = fileName;
			}

			/// <summary>
			/// Throwing here propagates out of parser.Parse and LoadLines, so one malformed
			/// statement in any file makes the whole load fail.
			/// </summary>
			public override void Error(string message)
			{
				throw new ConfigParseException(FormatMessage(message));
			}

			/// <summary>
			/// Unlike Error, a value that fails to parse is only logged, and loading continues with
			/// the remaining statements.
			/// </summary>
			public override void  ValueParseError(string message)
			{
				Logger.Error(FormatMessage(message));
			}

			public override void Warning(string message)
			{
				Logger.Warn(FormatMessage(message));
			}

			private string FormatMessage(string message)
			{
				return $"({fileName}) {LineNum}: {message}\n{Line}";
			}
		}
		
		public class ConfigParseException : Exception
		{
			public ConfigParseException(string message) : base(message) {}
		}

        /// <summary>
        /// Overload that reports through LoaderContext, so structural parse errors throw
        /// ConfigParseException.
        /// </summary>
        public static async Task<Config> LoadAsync(
            string raveId,
            GameProgress progress,
            bool onlyLocal) => await LoadAsync(
                raveId,
                progress,
                onlyLocal,
                (file, parser) => new LoaderContext(file, parser)).ConfigureAwait(false);

		/// <summary>
		/// contextFactory lets a caller supply its own ParserContext for each file, and so decide
		/// how errors and warnings are handled.
		/// </summary>
		public static async Task<Config> LoadAsync(
            string raveId, 
            GameProgress progress, 
            bool onlyLocal,
            Func<string, Parser, ParserContext> contextFactory)
		{
			// Statements are applied onto a freshly prepared empty config rather than onto an
			// existing one.
			var config = Config.LoadEmptyConfig();
			config.PrepareReload();

            // The query is enumerated once, by Task.WhenAll. WhenAll returns results in the order
            // of GetConfigFileNames, so the flattened lines keep that order no matter which read
            // finishes first.
            var tasks = from f in GetConfigFileNames()
                select ReadLinesAsync(f, onlyLocal);
            var fileLines = await Task.WhenAll(tasks).ConfigureAwait(false);

            LoadLines(
                config, 
                fileLines.SelectMany(r => r),
                raveId,
                progress,
                contextFactory);

			// The application bundle is made current again before ReadCityDifficulties, after the
			// concurrent reads.
			Lime.AssetBundle.SetCurrent(Application.Bundle, false);
			
			config.ReadCityDifficulties(onlyLocal);
			return config;
		}
		
		public static void LoadLines(
            Config config, 
            IEnumerable<(string, List<string> lines)> fileLines, 
            string raveId,
            GameProgress progress)
		{
			LoadLines(config, fileLines, raveId, progress, (file, parser) => new LoaderContext(file, parser));
		}

		public static void LoadLines(
			Config config, 
			IEnumerable<(string, List<string> lines)> fileLines, 
			string raveId,
			GameProgress progress,
			Func<string, Parser, ParserContext> contextFactory)
		{
			// One parser serves every file. Each file gets its own context so that messages name
			// the right file.
			var parser = MakeParser<Config>();

			var allRoot = new List<Statement>();
			foreach (var (fileName, lines) in fileLines)
			{
				var parserContext = contextFactory(fileName, parser);
				// The loop body is empty because iterating is what drives Parse. Parse appends the
				// parsed root statements into allRoot.
				foreach (var _ in parser.Parse(lines, parserContext, allRoot))
				{
				}
			}

			// Computed once, so every segment filter check below sees the same player snapshot.
			var parameters = config.GetPlayerParameters(raveId, progress);

			// Visits the whole tree, including children of filters that fail, and records each
			// SegmentFilterBlockStatement's Check result. It must run only after QAData has been
			// assigned.
			void FillSegmentationState(IEnumerable<Statement> statements)
			{
				var blocks = statements.OfType<BlockStatement>();
				foreach (var blockStatement in blocks)
				{
					if (blockStatement is SegmentFilterBlockStatement statement)
					{
						config.QAData.Value.BlockStatementToActive[statement] = statement.Check(parameters);
					}

					FillSegmentationState(blockStatement.Statements);
				}
			}
			
			// Statements are applied before QAData is built, so the QA bookkeeping does not take
			// part in applying values.
			ApplyStatements(config, parameters, allRoot);
			if (Toolbox.QAEnvironment())
			{
				config.QAData = new Config.QAConfigData
				{
					ParsedRootStatements = allRoot,
					BlockStatementToActive = new Dictionary<SegmentFilterBlockStatement, bool>()
				};

				FillSegmentationState(allRoot);
			}
		}

		public static Parser MakeParser<T>() {
			return new Parser(
				new CommonValueParser(GameConfigValueParsers.Parsers),
				new BlockStatementParser[] {
					new TimeRangeBlockStatementParser(),
					new RaveIdBlockStatementParser(),
					new CityBlockStatementParser(),
					new GameFirstLaunchBlockStatementParser(),
					new CityArrivalShownBlockStatementParser(),
					new LapsedPayerBlockStatementParser(),
					new LapsedPayerLightBlockStatementParser(),
					new ActivePayerBlockStatementParser(),
					new NewNonPayerBlockStatementParser(),
					new NonPayerBlockStatementParser(),
					new StartedPlayingOnUWPBlockStatementParser(),
					new ABTestBlockStatementParser(),
					new PlayerSegmentatorBlockStatementParser(),
					new ConversionModelBlockStatementParser(),
					new RepurchaseModelBlockStatementParser(),
					new IsPayerBlockStatementParser(),
					new IsEocPlayerBlockStatementParser(),
					new IsInfiniteLivesActiveBlockStatementParser(),
					new IsInfiniteBoosterActiveBlockStatementParser(),
					new InstallDaysAgoBlockStatementParser(),
					new CoinBalanceBlockStatementParser(),
					new GoldBarBalanceBlockStatementParser(),
					new VoucherBalanceBlockStatementParser(),
					new LivesBalanceBlockStatementParser(),
					new CityLevelsCompletedBlockStatementParser(),
					new FirstPurchaseBlockStatementParser(),
					new LastPurchaseBlockStatementParser(),
					new IslandAreasUnlockedBlockStatementParser(),
					new PurchasesValueBlockStatementParser(),
					new LTVBlockStatementParser(),
					new AOVBlockStatementParser(),
					new SessionNumberBlockStatementParser(),
					new VoluntaryAdViewsBlockStatementParser(),
					new UsingBlockStatementParser(typeof(T)),
				},
				new FieldStatementParser[] {
					new BoardItemRatioFieldStatementParser(),
					new BoardTrashPeriodRatioFieldStatementParser(),
					new CityConfigBaseNameFieldStatementParser(),
					new SamSkinFieldStatementParser(),
					new SkinFieldStatementParser(),
					new CoinPackRewardTierFieldStatementParser(),
					new CoinPackShopDealTierFieldStatementParser(),
					new TierCoinRewardsFieldStatementParser(),
					new BingoRewardFieldStatementParser(),
					new CascadeEventRewardFieldStatementParser(),
					new TournamentFieldStatementParser(),
					new FTUETournamentFieldStatementParser(),
					new EoCTournamentFieldStatementParser(),
					new TeamTournamentFieldStatementParser(),
					new TeamTournamentLeagueFieldStatementParser(),
					new TeamTournamentPrizeRankFieldStatementParser(),
					new ReflectionFieldStatementParser(typeof(T)),
			});
		}

		/// <summary>
		/// A filter whose Check fails, and an ignored block, are skipped together with all of their
		/// children. Other blocks recurse in order. config is typed as object, and only a Config
		/// instance records A/B test entries.
		/// </summary>
		public static void ApplyStatements(
			object config, 
			PlayerParameters parameters, 
			IEnumerable<Statement> roots)
		{
			foreach(Statement statement in roots) {
				if(statement is IgnoredBlockStatement) {
					continue;
				}
				if(statement is SegmentFilterBlockStatement filter) {
					if(!filter.Check(parameters)) {
						continue;
					}
				}
				if(statement is BlockStatement block) {
					if(statement is ABTestBlockStatement testBlock) {
						// Combinations of (Stats Case, Opt Case) may result to:
						// * nested statements of same test-batch - duplicates shouldn't be added
						// * nested statements of different test-batch - need to add both of them
						if(config is Config c) {
							var entry = new Config.ABTestEntry {
								TestName = testBlock.TestName,
								GroupName = testBlock.GroupName,
							};
							// Example: the same test and group reached through two nested paths is
							// added once, while a different group or a different test name adds a
							// second entry.
							if(!c.ActiveABTests.Any(e => e.TestName == entry.TestName && e.GroupName == entry.GroupName)) {
								c.ActiveABTests.Add(entry);
							}
						}
					}
					ApplyStatements(config, parameters, block.Statements);
				} else if(statement is FieldStatement field) {
					field.Apply(config);
				}
			}
		}

		/// <summary>
		/// For each base name, this yields the plain .txt file first, then one file per active
		/// platform suffix, and then a .QA.txt file when cheats are enabled. The order matters
		/// because statements are applied in the order their files are read.
		/// </summary>
		public static IEnumerable<string> GetConfigFileNames()
		{
			var definitions = new[] {
				"Config",
				"PromoConfig",
				"BrainCloudConfig.Client",
                "BuildYourIslandConfig",
                "EventCityConfig",
                "AvatarsConfig",
			};

			foreach(var name in definitions) {
				yield return name + ".txt";
				foreach(var suffix in Config.GetActivePlatformSuffixes()) {
					yield return name + suffix + ".txt";
				}
				if(Toolbox.CheatsEnabled()) {
					yield return name + ".QA.txt";
				}
			}
		}
		
		/// <summary>
		/// Reads every file that CfgManager maps this base name to. Each file's name is kept with
		/// its lines so that parser messages can name it.
		/// </summary>
		private static async Task<List<(string name, List<string> lines)>> ReadLinesAsync(string baseFileName, bool onlyLocal)
		{
			var result = new List<(string name, List<string> lines)>();
			Lime.AssetBundle.SetCurrent(Application.Bundle, false);
			foreach (var fn in CfgManager.GetConfigFileNames(baseFileName, onlyLocal))
			{
				// Set before every open, not only once before the loop, so that each file is
				// opened with the application bundle current even after an await.
				Lime.AssetBundle.SetCurrent(Application.Bundle, false);
				using var stream = CfgManager.OpenConfigFile(fn, onlyLocal);
				var lines = await ReadLinesAsync(stream).ConfigureAwait(false);
				result.Add((fn, lines));
			}

			return result;
		}

		/// <summary>
		/// Reads the stream line by line until ReadLineAsync returns null. An empty stream gives an
		/// empty list. Disposing the StreamReader also disposes the stream.
		/// </summary>
		public static async Task<List<string>> ReadLinesAsync(this Stream stream)
		{
			var result = new List<string>();
			using var r = new StreamReader(stream);
			while (true)
			{
				var line = await r.ReadLineAsync().ConfigureAwait(false);
				if (line == null) break;
				result.Add(line);
			}

			return result;
		}
	}
}
