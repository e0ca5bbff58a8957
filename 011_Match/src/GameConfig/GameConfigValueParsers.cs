/*
 * Supplies the value parsers for config field values. It merges the shared parsers with
 * game-specific ones keyed by target type into the single collection that MakeParser hands to
 * CommonValueParser. Each game-specific parser first calls the type's TryParse. Some parsers then
 * check ranges or ordering, and they report problems as a failed ValueParseResult with a message
 * instead of throwing. Every entry here uses the same dump function, which turns a value back into
 * text with ToString. The parse function is picked by the value's target type, so adding a type
 * means adding one dictionary entry with a parse method.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Match.ConfigParser;

namespace Match.GameConfig
{
    public static class GameConfigValueParsers
    {
        /// <summary>
        /// Built once, when the class is first initialized.
        /// </summary>
        public static readonly ValueParsersCollection Parsers = new ValueParsersCollection(GetParsers());

        private static Dictionary<Type, IValueParser> GetParsers()
        {
            // The shared entries and the game entries are flattened into one dictionary. With the
            // standard LINQ ToDictionary, a type present in both sources throws an exception,
            // which would fail type initialization.
            var dictionaries = new []
            {
                SharedValueParsers.Parsers.GetValueParsers(),
                new Dictionary<Type, IValueParser>
                {
                    { typeof(ShopDeal), new StaticValueParser(false, ParseShopDeal, DumpCommonObject) },
                    { typeof(LevelUnlockRange), new StaticValueParser(false, ParseLevelUnlockRange, DumpCommonObject) },
                    { typeof(CityUnlockRange), new StaticValueParser(false, ParseCityUnlockRange, DumpCommonObject) },
                    { typeof(UnlockRange), new StaticValueParser(false, ParseUnlockRange, DumpCommonObject) },
                    { typeof(DifficultyCurveValue), new StaticValueParser(false, ParseDifficultyCurveValue, DumpCommonObject) },
                    { typeof(IntRange), new StaticValueParser(true, ParseIntRange, DumpCommonObject) },
                    { typeof(BoardItemRatio), new StaticValueParser(true, ParseBoardItemRatio, DumpCommonObject) },
                    { typeof(BoardTrashPeriodRatio), new StaticValueParser(true, ParseBoardTrashPeriodRatio, DumpCommonObject) },
                    { typeof(ChestBonusConfig), new StaticValueParser(false, ParseChestBonusConfig, DumpCommonObject) },
                    { typeof(SpawnableBonus), new StaticValueParser(false, ParseSpawnableBonus, DumpCommonObject) },
                    { typeof(MsonParser.MsonObject), new StaticValueParser(false, ParseMson, DumpCommonObject) },
                    { typeof(TravelJarRewardConfig), new StaticValueParser(true, ParseTravelJarRewardConfig, DumpCommonObject) },
                    { typeof(LevelsConfig), new StaticValueParser(false, ParseLevelsConfig, DumpCommonObject) },
                    { typeof(DifficultyConfig), new StaticValueParser(false, ParseDifficultyConfig, DumpCommonObject) },
                },
            };
            
            return dictionaries
                .SelectMany(dict => dict)
                .ToDictionary();
        }
        
        /// <summary>
        /// Percent off must lie between 0 and 100 inclusive, so 0 and 100 pass and 101 fails. An
        /// unlock range is checked only when one is present.
        /// </summary>
        private static ValueParseResult ParseShopDeal(string valueString) {
            if(!ShopDeal.TryParse(valueString, out var result)) {
                return ValueParseResult.FailedResult("Value parse failed");
            }
            
            if(result.PercentOff < 0) {
                return ValueParseResult.FailedResult($"Negative percent is not allowed '{result.PercentOff}'");
            }

            if(result.PercentOff > 100) {
                return ValueParseResult.FailedResult($"Percent can't be bigger than 100 '{result.PercentOff}'");
            }
            
            // Reuses the shared range check, so a deal with begin after end fails with the same
            // message as a plain UnlockRange.
            if(result.UnlockRange.HasValue && !TryValidateUnlockRange(result.UnlockRange.Value, out var validationResult)) {
                return validationResult;
            }
            
            return ValueParseResult.SuccessResult(result);
        }
        
        /// <summary>
        /// An initial level equal to the last level is accepted. Only initial &gt; last fails; for
        /// example, 10..5 fails.
        /// </summary>
        private static ValueParseResult ParseLevelUnlockRange(string valueString) {
            if(!LevelUnlockRange.TryParse(valueString, out var result)) {
                return ValueParseResult.FailedResult("Value parse failed");
            }
            
            if(result.InitialLevel > result.LastLevel) {
                return ValueParseResult.FailedResult($"Level unlock range initial level '{result.InitialLevel}' is bigger than last level '{result.LastLevel}'");
            }

            return ValueParseResult.SuccessResult(result);
        }
        
        /// <summary>
        /// Checks that Begin does not exceed End and that FromLevel is not negative. A FromLevel of
        /// zero is accepted.
        /// </summary>
        private static ValueParseResult ParseCityUnlockRange(string valueString) {
            if(!CityUnlockRange.TryParse(valueString, out var result)) {
                    return ValueParseResult.FailedResult("Value parse failed");
            }
            
            if(result.Begin > result.End) {
                return ValueParseResult.FailedResult($"City unlock range begin '{result.Begin}' is bigger than it's end '{result.End}'");
            }
            
            if(result.FromLevel < 0) {
                return ValueParseResult.FailedResult($"City unlock range level is negative '{result.FromLevel}'");
            }
            
            return ValueParseResult.SuccessResult(result);
        }
        
        /// <summary>
        /// Used by ParseShopDeal and ParseUnlockRange. Begin equal to End passes. On success,
        /// result is default, and callers use it only on failure.
        /// </summary>
        private static bool TryValidateUnlockRange(UnlockRange value, out ValueParseResult result)
        {
            if(value.Begin > value.End) {
                result = ValueParseResult.FailedResult($"Unlock range begin '{value.Begin}' is bigger than it's end '{value.End}'");
                return false;
            }

            result = default;
            return true;
        }

        /// <summary>
        /// The range is first parsed, then validated by the shared check.
        /// </summary>
        private static ValueParseResult ParseUnlockRange(string valueString)
        {
            if(!UnlockRange.TryParse(valueString, out var result)) {
                return ValueParseResult.FailedResult("Value parse failed");
            }
            
            if (!TryValidateUnlockRange(result, out var validationResult))
            {
                return validationResult;
            }

            return ValueParseResult.SuccessResult(result);
        }

        /// <summary>
        /// Equal bounds are valid. For example, LeftBound 5 with RightBound 3 fails.
        /// </summary>
        private static ValueParseResult ParseIntRange(string valueString)
        {
            if(!IntRange.TryParse(valueString, out var result)) {
                return ValueParseResult.FailedResult("Value parse failed");
            }
            
            if(result.RightBound < result.LeftBound) {
                return ValueParseResult.FailedResult($"IntRange LeftBound '{result.LeftBound}' is bigger than RightBound '{result.RightBound}'");
            }

            return ValueParseResult.SuccessResult(result);
        }

        /// <summary>
        /// Accepts whatever TryParse accepts, with no further range checks.
        /// </summary>
        private static ValueParseResult ParseBoardItemRatio(string valueString)
        {
            if(!BoardItemRatio.TryParse(valueString, out var result)) {
                return ValueParseResult.FailedResult("Value parse failed");
            }

            return ValueParseResult.SuccessResult(result);
        }

        private static ValueParseResult ParseBoardTrashPeriodRatio(string valueString)
        {
            if(!BoardTrashPeriodRatio.TryParse(valueString, out var result)) {
                return ValueParseResult.FailedResult("Value parse failed");
            }

            return ValueParseResult.SuccessResult(result);
        }

        /// <summary>
        /// Both amounts must be at least 1, and min must not exceed max. 1..1 passes, 0..3 fails on
        /// min, and 4..2 fails on ordering because each amount alone is valid.
        /// </summary>
        private static ValueParseResult ParseChestBonusConfig(string valueString)
        {
            if(!ChestBonusConfig.TryParse(valueString, out var result)) {
                return ValueParseResult.FailedResult("Value parse failed");
            }
            
            if(result.MinAmount < 1) {
                return ValueParseResult.FailedResult($"Min amount '{result.MinAmount}' is less than 1");
            }
            
            if(result.MaxAmount < 1) {
                return ValueParseResult.FailedResult($"Max amount '{result.MaxAmount}' is less than 1");
            }
            
            if(result.MaxAmount < result.MinAmount) {
                return ValueParseResult.FailedResult($"Min amount '{result.MinAmount}' is bigger than max amount '{result.MaxAmount}'");
            }
            
            return ValueParseResult.SuccessResult(result);
        }

        /// <summary>
        /// An amount of zero or below is rejected, so every spawnable bonus spawns at least one
        /// item.
        /// </summary>
        private static ValueParseResult ParseSpawnableBonus(string valueString)
        {
            if(!SpawnableBonus.TryParse(valueString, out var result)) {
                return ValueParseResult.FailedResult("Value parse failed");
            }
            
            if(result.Amount < 1) {
                return ValueParseResult.FailedResult($"Amount '{result.Amount}' is less than 1");
            }

            return ValueParseResult.SuccessResult(result);
        }

        /// <summary>
        /// Only syntax is checked here; the parsed levels config is accepted as is.
        /// </summary>
        private static ValueParseResult ParseLevelsConfig(string valueString)
        {
            if(!LevelsConfig.TryParse(valueString, out var result)) {
                return ValueParseResult.FailedResult("Value parse failed");
            }
            
            return ValueParseResult.SuccessResult(result);
        }
        
        /// <summary>
        /// Only syntax is checked here; no value ranges are validated.
        /// </summary>
        private static ValueParseResult ParseDifficultyConfig(string valueString)
        {
            if(!DifficultyConfig.TryParse(valueString, out var result)) {
                return ValueParseResult.FailedResult("Value parse failed");
            }
            
            return ValueParseResult.SuccessResult(result);
        }
        
        /// <summary>
        /// Only syntax is checked; no amount or range checks apply.
        /// </summary>
        private static ValueParseResult ParseTravelJarRewardConfig(string valueString)
        {
            if (!TravelJarRewardConfig.TryParse(valueString, out var result))
            {
                return ValueParseResult.FailedResult("Value parse failed");
            }
            return ValueParseResult.SuccessResult(result);
        }

        /// <summary>
        /// The text is parsed by MsonParser into an MsonObject, with no checks on its content.
        /// </summary>
        private static ValueParseResult ParseMson(string valueString) 
        {
            if(!MsonParser.TryParse(valueString, out var result)) {
                return ValueParseResult.FailedResult("Value parse failed");
            }
            
            return ValueParseResult.SuccessResult(result);
        }
        
        /// <summary>
        /// A difficulty of zero is accepted; only negative values fail.
        /// </summary>
        private static ValueParseResult ParseDifficultyCurveValue(string valueString) {
            if(!DifficultyCurveValue.TryParse(valueString, out var result)) {
                return ValueParseResult.FailedResult("Value parse failed");
            }
            
            if(result.Difficulty < 0) {
                return ValueParseResult.FailedResult($"Negative difficulty is not allowed '{result.Difficulty}'");
            }
            
            return ValueParseResult.SuccessResult(result);
        }
        
        /// <summary>
        /// Shared dump function for every entry in this table. It writes a value back as its
        /// ToString text.
        /// </summary>
        private static string DumpCommonObject(object @object)
        {
            return @object.ToString();
        }
    }
}
