/*
 * Handles keys starting with ConfigFileBaseNameFor, taking the rest of the key as a city name and
 * the value as a config base name. The city name is resolved only at Apply time. A known City
 * member is stored in CityConfigBaseNames; anything else goes into ReskinnableCityConfigBaseNames,
 * keyed by the raw string.
 */
using System;
using System.Linq;
using Match.ConfigParser;

namespace Match.GameConfig.FieldStatements {
    public class CityConfigBaseNameFieldStatementParser : FieldStatementParser {
        // e.g: ConfigFileBaseNameForSecondCity
        private const string Prefix = "ConfigFileBaseNameFor";

        public override bool Match(ReadOnlySpan<char> key) {
            return key.StartsWith(Prefix);
        }

        public override Statement Parse(ParserContext context) {
            var cityName = context.Key[Prefix.Length..];

            // A key that is only the prefix leaves no city name.
            if (!cityName.Any()) {
                return IgnoredFieldStatement.Error(this, "Empty city name", context);
            }

            return new CityConfigBaseNameFieldStatement(cityName, context.Value, context);
        }
    }

    public class CityConfigBaseNameFieldStatement : FieldStatement<Config> {
        public readonly string CityName;
        public readonly string Name;
        
        public CityConfigBaseNameFieldStatement(string city, string name, ParserContext context) : base(context) {
            CityName = city;
            Name = name;
        }

        public override void Apply(Config config) {
            // Unknown names are not errors; they fall through to the reskinnable map.
            if (Enum.TryParse(CityName, out City city)) {
                config.CityConfigBaseNames[city] = Name;
            } else {
                config.ReskinnableCityConfigBaseNames[CityName] = Name;
            }
        }
    }
}
