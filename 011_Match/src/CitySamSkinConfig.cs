/*
 * Loads a keyed table of Sam skin settings from a bundled config file and resolves each key to a
 * City. After parsing, the loader passes every entry its own key through InitCity. GetCity then
 * returns the parsed enum when the key named one, and otherwise compares the key with the
 * configured mutable-event and weekend-getaway city ids. InitializeAsync keeps the table in a
 * static field meant to be filled once.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Task = System.Threading.Tasks.Task;
using Lime;
using Match.ConfigParser;
using Yuzu;
using ConfigContextFactoryType = System.Func<Match.ConfigParser.Parser, Match.ConfigParser.ParserContext>;
using TravelMatch.Types.Sam;
using TravelMatch.Types;
using System.Collections.Generic;

namespace Match
{
	public class CitySamSkinConfig
	{
		public SamSkin Skin;
		public CitySamSkinPriority Priority;

		private string id;
		private City? city;

		public void InitCity(string id)
		{
			this.id = id;
			// A key that is not a City name leaves city null, so GetCity falls back to the config
			// id checks.
			if (Toolbox.TryParseEnum<City>(id, out var city))
			{
				this.city = city;
			}
		}

		public City? GetCity()
		{
			if (city != null)
			{
				return city;
			}
			// Compared on every call, not cached, so the result follows the current config values.
			if (The.Config.MutableEventCityId == id)
			{
				return City.MutableCity;
			}
			if (The.Config.WeekendGetawayCityId == id)
			{
				return City.WeekendGetawayCity;
			}

			return null;
		}
	}

	public static class CitySamSkinConfigManager
	{
		private const string ConfigPath = "CitySamSkin.config";
		public static OrderedDictionary<string, CitySamSkinConfig> SamSkinConfig;

		public static async Task InitializeAsync()
		{
			if (SamSkinConfig != null)
			{
				// A second call only raises a QA alert; it still reloads and replaces the table.
				Toolbox.QAAlert(new InvalidOperationException("Trying to initialize CitySamSkin config twice"));
			}
			SamSkinConfig = await LoadFromFile(AssetBundle.Current, ConfigPath);
		}

		public static async Task<OrderedDictionary<string, CitySamSkinConfig>> LoadFromFile(AssetBundle bundle, string path, ConfigContextFactoryType contextFactory = null)
		{
			Logger.Write("Loading " + path);
			using (var fileStream = bundle.OpenFile(path, FileMode.Open))
			{
				OrderedDictionary<string, CitySamSkinConfig> samSkinConfigs;
				if (contextFactory == null)
				{
					samSkinConfigs = await GenericConfigLoader<OrderedDictionary<string, CitySamSkinConfig>>.LoadFromStreamAsync(fileStream, path).ConfigureAwait(false);
				}
				else
				{
					samSkinConfigs = await GenericConfigLoader<OrderedDictionary<string, CitySamSkinConfig>>.LoadFromStreamAsync(fileStream, contextFactory).ConfigureAwait(false);
				}
				foreach (var (k, v) in (IDictionary<string, CitySamSkinConfig>)samSkinConfigs)
				{
					// Entries need their key before GetCity can resolve anything, so this runs
					// before the table is returned.
					v.InitCity(k);
				}
				Logger.Write("Loading " + path + " - done");
				return samSkinConfigs;
			}
		}
	}
}
