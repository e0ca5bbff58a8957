using System;
using System.Linq;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading.Tasks;
using Match.ReskinnableCity;
using Match.ScreensAndDialogs.Map;
using Yuzu;

namespace Match
{
	public static class CityTools
	{
		public static CityConfig GetConfig(this City city)
		{
			return CityConfigs.Get(city);
		}

		public static Task<CityConfig> GetConfigAsync(this City city)
		{
			return CityConfigs.GetAsync(city);
		}

		public static CityConfigLight GetConfigLight(this City city)
		{
			return CityConfigs.GetConfigLight(city);
		}


		public static bool IsCompleted(this City city, GameProgress progress = null)
		{
			if (city.IsChallengeCity())
			{
				return IsChallengeFinished(city, progress);
			}

			if (city == City.GummyOlympics)
			{
				return The.EventManager.GummyOlympics.IsCompleted();
			}

			progress = progress ?? The.Progress;
			return progress.GetCityData(city).IsCityCompleted();
		}

		public static bool IsUnlocked(this City city)
		{
			return city.IsUnlockedInProgress(The.Progress);
		}

		public static TimeSpan GetUnlockRemainingTime(this City city)
		{
			var result = TimeSpan.Zero;
			var now = TimeServer.GetTime(false);
			var data = city.Data(The.Progress);

			if (!data.UnlockedUntil.Permanently() && now < data.UnlockedUntil)
			{
				result = data.UnlockedUntil - now;
			}

			var promoUnlock = city.PromoUnlock();
			if (promoUnlock.IsEffective(now, The.Progress))
			{
				var promoRemainingTime = promoUnlock.TimeRemaining(now);
				if (promoRemainingTime > result)
				{
					result = promoRemainingTime;
				}
			}

			return result;
		}

		public static void CheatComplete(this City city, GameProgress progress, CityData data = null, CityConfig config = null, LevelsGroup levels = null, DLCBundle bundle = null, Dictionary<int, int> branches = null)
		{
			if (data == null)
			{
				data = progress.GetCityData(city);
			}

			data.ArrivalShown = true;
			data.ArrivalShownTime = TimeServer.GetTime(false);

			if (city.IsReef())
			{
				data.CompletedReefBranches.AddRange(new[] { 1, 2 });
				data.Levels.Clear();
				data.CurrentReefBranch = 0;
				data.ChallengeFinishDate = TimeServer.GetTime(false);
				data.ChallengeWinCount += 1;
				return;
			}
			else
			{
				if (config == null)
				{
					config = city.GetConfig();
				}

				if (levels == null)
				{
					levels = new LevelsGroup(city);
				}

				if (bundle == null)
				{
					bundle = city.GetBundle();
				}

				var loaded = levels.TryLoad(false, false, null, true);
				if (!loaded && bundle != null && bundle.Attach())
				{
					loaded = levels.TryLoad(false, false, null, true);
				}

				if (loaded)
				{
					if (branches == null)
					{
						branches = city.GetBranches();
					}

					var count = levels.Count;
					foreach (var branch in branches)
					{
						count -= branch.Value;
					}

					while (data.Levels.Count < count)
					{
						data.Levels.Add(new LevelStats { rating = 1 });
					}

					foreach (var branch in branches)
					{
						if (data.Levels[branch.Key].BranchLevels == null)
						{
							data.Levels[branch.Key].BranchLevels = new List<LevelStats>();
						}

						var levelStats = data.Levels[branch.Key].BranchLevels;
						while (levelStats.Count < branch.Value)
						{
							levelStats.Add(new LevelStats { rating = 1 });
						}
					}
				}

				data.KeyBuildings = new List<bool>();
				data.ClaimedReward = true;

				for (var i = 0; i < config.KeyBuildings.Count; i++)
				{
					data.KeyBuildings.Add(true);
				}

				while (data.ResourceBuildings.Count < config.ResourceBuildings.Count)
				{
					data.ResourceBuildings.Add(new ResourceBuilding());
				}

				for (var i = 0; i < data.ResourceBuildings.Count; i++)
				{
					var resourceBuilding = data.ResourceBuildings[i];
					if (resourceBuilding.Type == ResourceBuildingType.None)
					{
						resourceBuilding.Type = config.ResourceBuildings[i].SpecificType != ResourceBuildingType.None
							? config.ResourceBuildings[i].SpecificType : ResourceBuildingType.Generator;
						resourceBuilding.LastResourcesCollectedTime = TimeServer.GetTime(false);
					}
				}

				if (city == City.SaloonTown)
				{
					data.ResourceBuildings[1].Type = ResourceBuildingType.ResourceExchange;
				}

				The.EventManager.BuildingRush.FixLastLevelIfNecessary(city);
				if (city.IsPuzzleEventCity())
				{
					PuzzleEventCity.LastCompletedPuzzleEvent = city.Id();
					data.ClaimedReward = false;
				}
			}

			progress.InvalidateCachedCurrentCity();
		}

		public static bool[] GetCompletedTiers(this City city)
		{
			return CalcIncompleteLevelTiers(city, city.GetConfigLight(), The.Progress.GetCityData(city), city.GetBranches())
				.Select(count => count == 0).ToArray();
		}

		public static int[] CalcIncompleteLevelTiers(City city, CityConfigLight config, CityData cityData, Dictionary<int, int> branches)
		{
			var result = new[] { 0, 0, 0 };

			int count = config.KeyBuildingsCount;
			if (city == City.SaloonTown || city.IsTimeGateCity())
			{
				// в Saloon Town кол-во выполнений совпадает с кол-вом KeyBuildings
				count--;
			}

			var cityCount = city.IsReskinnableCity() ? ReskinnableCityConfig.GetConfig(city).CompletionLevelsCount : count * 10;
			if (city == City.GummyOlympics)
			{
				cityCount = The.EventManager.GummyOlympics.LevelsCount;
			}

			for (var i = 0; i < cityCount; ++i)
			{
				var currentTier = cityData.GetTier(i, -1);
				for (var j = 0; j < 3; ++j)
				{
					if (j >= currentTier)
					{
						++result[j];
					}
				}
			}

			if (branches != null)
			{
				foreach (var branch in branches)
				{
					for (int i = 0; i < branch.Value; ++i)
					{
						var currentTier = cityData.GetTier(branch.Key, i);

						for (var j = 0; j < 3; ++j)
						{
							if (j >= currentTier)
							{
								++result[j];
							}
						}
					}
				}
			}

			return result;
		}

		public static int CalcNumberOfLevels(this City city)
		{
			return CalcNumberOfLevels(city, city.GetConfigLight(), city.GetBranches());
		}

		public static int CalcNumberOfLevels(City city, CityConfigLight config, Dictionary<int, int> branches)
		{
			return CalcNumberOfLevels(city, config.KeyBuildingsCount, branches);
		}

		public static int CalcNumberOfLevels(City city, int kbCount, Dictionary<int, int> branches)
		{
			if (city.IsReskinnableCity())
			{
				return ReskinnableCityConfig.GetConfig(city).CompletionLevelsCount;
			}

			if (city == City.GummyOlympics)
			{
				return The.Config.GummyOlympicsLevelsCount;
			}

			var count = kbCount;

			if (city == City.SaloonTown || city.IsTimeGateCity())
			{
				// в Saloon Town кол-во выполнений совпадает с кол-вом KeyBuildings
				count--;
			}

			var result = count * 10 + branches.Sum(branch => branch.Value);

			return result;
		}

		public static int CalcNumberOfLevelsWithoutBranches(this City city)
		{
			return CalcNumberOfLevels(city, city.GetConfigLight(), new Dictionary<int, int>());
		}

		public static bool Is100PercentComplete(this City city)
		{
			return city.GetCompletionStatus().FullCompletion.IsCompleted;
		}

		public static CityCompletionStatus GetCompletionStatus(this City city)
		{
			return new CityCompletionStatus(city, The.Progress, city.GetConfigLight(), city.GetBranches());
		}

		public static bool IsChallengeFinished(this City city, GameProgress progress = null)
		{
			progress = progress ?? The.Progress;
			return city.IsChallengeCity() && progress.GetCityData(city).ChallengeFinishDate > city.PromoUnlock().Begin;
		}

		public static bool IsChallengeActive(this City city, GameProgress progress = null)
		{
			progress = progress ?? The.Progress;
			return city.IsChallengeCity() && city.IsUnlockedByPromo() && !city.IsChallengeFinished();
		}

		public static bool ShouldResetChallengeCity(this City city, GameProgress progress = null)
		{
			progress = progress ?? The.Progress;
			return city.IsChallengeCity() && city.PromoUnlock().Begin > city.Data(progress).ChallengeStartTime;
		}

		public static bool IsUnlockedByPromo(this City city) =>
			!city.IsUnlockedInFlow(The.Progress) &&
			city.PromoUnlock().IsEffective(
				TimeServer.GetTime(),
				The.Progress);

		public static bool IsUnlockedByPromoRegardlessProgress(this City city) =>
			city.PromoUnlock().IsEffective(
				TimeServer.GetTime(),
				The.Progress);

		public static int GetUnclaimedRewardsCount(this City city)
		{
			if (!city.IsInFlowOrEvent())
			{
				return 0;
			}

			if (city.IsReskinnableCity() || city.IsTimeGateCity())
			{
				return 0;
			}

			if (city.IsEventCity())
			{
				if (city.IsChallengeCity() || !city.IsUnlockedByPromo())
				{
					return 0;
				}
			}

			var data = The.Progress.GetCityData(city);

			if (city == City.SaloonTown)
			{
				if (data.KeyBuildingStampsClaimed.Count > 0)
				{
					data.KeyBuildingStampsClaimed[0] = true;
				}
				else
				{
					data.KeyBuildingStampsClaimed.Add(true);
				}
			}

			var config = city.GetConfigLight();

			var count = 0;

			var tiersCompleted = city.GetCompletedTiers();
			count += Enumerable.Range(0, 3).Count(i => tiersCompleted[i] && !data.HasClaimedTierReward(i));

			if (city.Is100PercentComplete() && !data.Claimed100PercentReward)
			{
				count++;
			}

			count += Enumerable.Range(0, config.KeyBuildingsCount).Count(i => city.IsKeybuildingFullyConstructed(i) && !data.IsKeyBuildingStampClaimed(i));

			return count;
		}

		public static City? GetFirstCityWithUnclaimedRewards()
		{
			foreach (var city in Toolbox.EnumerateAvailableCities())
			{
				if (city.IsEventCity() && city.IsUnlocked() && city.GetUnclaimedRewardsCount() > 0)
				{
					return city;
				}
			}
			
			foreach (var city in Toolbox.EnumerateAvailableCitiesInFlow())
			{
				if (city.GetUnclaimedRewardsCount() > 0)
				{
					return city;
				}
			}

			return null;
		}

		public static bool IsKeybuildingFullyConstructed(this City city, int id, GameProgress progress = null)
		{
			progress = progress ?? The.Progress;

			if (!progress.GetCityData(city).IsKeyBuildingConstructed(id))
			{
				return false;
			}
			
			return true;
		}

		public static bool IsTwoStageKeybuildingConstruction(this City city, int id)
		{
			return false;
		}

		public static bool IsDefined(int value)
		{
			return Enum.IsDefined(typeof(City), value);
		}

		public static City? GetNextAvailableFlowCity(this City city)
		{
			var available = Toolbox.EnumerateAvailableCitiesInFlow().ToList();
			var cityIndex = available.IndexOf(city);
			return cityIndex < 0 || cityIndex >= available.Count - 1 ? null : available[cityIndex + 1];
		}
	}

	public class BadIslandConfigException : Exception 
	{
		public BadIslandConfigException(string msg, Exception inner) : base(msg, inner)
		{
		}
	}

	public static class MsonParser
	{
		private struct Token
		{
			public Token(TokenType type, string value)
			{
				TokenType = type;
				Value = value;
			}

			public TokenType TokenType;
			public string Value;
		}

		private enum TokenType
		{
			Identifier,
			Separator,
			Operator,
			Literal
		}

		public struct MsonObject
		{
			public string Key;
			public object Value;

			public string AsString => Value as string;
			public int AsInt => int.Parse(AsString);
			public float AsSingle => float.Parse(AsString);

			public Dictionary<string, MsonObject> AsDictionary
			{
				get
				{
					var result = new Dictionary<string, MsonObject>();
					var list = Value as List<MsonObject>;

					if (list == null)
					{
						return result;
					}

					foreach (var item in list)
					{
						result.Add(item.Key, item);
					}

					return result;
				}
			}

			public MsonObject(string key, object value)
			{
				Key = key;
				Value = value;
			}

			public override string ToString()
			{
				return AsString;
			}
		}

		public static bool TryParse(string str, out MsonObject result)
		{
			result = new MsonObject();
			using (var stream = new StringReader(str))
			{
				var tokens = Tokenize(stream, out var error);
				if (error != null)
				{
					Debug.Write("[ERROR][CONFIG]: failed to tokenize MsonObject: {0}", error);
					return false;
				}

				var i = 0;
				var parsedValues = ParseDict(tokens, ref i, out error);
				if (error != null)
				{
					Debug.Write("[ERROR][CONFIG]: failed to parse MsonObject: {0}", error);
					return false;
				}

				result = new MsonObject(null, parsedValues);
				return true;
			}
		}

		private static List<MsonObject> ParseDict(List<Token> tokens, ref int index, out Exception error)
		{
			error = null;
			if (tokens[index].Value != "(")
			{
				error = new Exception(("Invalid syntax."));
				return null;
			}

			index++;

			var result = new List<MsonObject>();
			if (tokens[index].Value == ")")
			{
				// Return empty dict if the dict is empty
				return result;
			}

			while (true)
			{
				var pair = ParsePair(tokens, ref index, out error);
				if (error != null)
				{
					return null;
				}

				result.Add(pair);
				if (tokens[index + 1].Value == ")")
				{
					index++;
					break;
				}

				if (tokens[index + 1].Value != ",")
				{
					error = new Exception("Values must be separated by comma");
					return null;
				}

				index += 2;
			}

			return result;
		}

		private static MsonObject ParsePair(List<Token> tokens, ref int index, out Exception error)
		{
			error = null;
			if (tokens[index].TokenType != TokenType.Identifier)
			{
				error = new Exception("Not identifier");
				return new MsonObject();
			}

			var key = tokens[index];
			if (tokens[index + 1].TokenType != TokenType.Operator)
			{
				error = new Exception("Indentifier must be followed by operator");
				return new MsonObject();
			}

			if (tokens[index + 2].TokenType == TokenType.Literal)
			{
				index += 2;
				return new MsonObject(key.Value, tokens[index].Value);
			}

			if (tokens[index + 2].Value == "[")
			{
				index += 3;
				var items = new List<object>();
				object current = null;

				for (var i = index; i < tokens.Count; i++)
				{
					if (tokens[i].TokenType == TokenType.Separator)
					{
						if (current == null)
						{
							error = new Exception("Invalid syntax");
							return new MsonObject();
						}

						items.Add(current);
						current = null;
						if (tokens[i].Value == "]")
						{
							index = i;
							break;
						}
					}

					if (tokens[i].TokenType == TokenType.Literal)
					{
						if (current != null)
						{
							error = new Exception("Invalid syntax.");
							return new MsonObject();
						}

						current = tokens[i].Value;
					}
				}

				return new MsonObject(key.Value, items);
			}

			if (tokens[index + 2].Value == "(")
			{
				index += 2;
				var dict = ParseDict(tokens, ref index, out error);
				if (error != null)
				{
					return new MsonObject();
				}

				return new MsonObject(key.Value, dict);
			}

			error = new Exception("Unknown type for key " + tokens[index].Value);
			return new MsonObject();
		}

		private static List<Token> Tokenize(StringReader stream, out Exception error)
		{
			var current = 0;
			var character = '\0';
			var next = new Func<char>(() =>
			{
				current = stream.Read();
				character = (char)current;
				return character;
			});
			var peek = new Func<char>(() =>
			{
				current = stream.Peek();
				character = (char)current;
				return character;
			});

			var tokens = new List<Token>();

			var inLiteral = false;

			next();
			while (current != -1)
			{
				if (character == ',')
				{
					tokens.Add(new Token(TokenType.Separator, character.ToString()));
				}
				else if (character == '(')
				{
					tokens.Add(new Token(TokenType.Separator, character.ToString()));
				}
				else if (character == ')')
				{
					tokens.Add(new Token(TokenType.Separator, character.ToString()));
				}
				else if (character == '[')
				{
					inLiteral = true;
					tokens.Add(new Token(TokenType.Separator, character.ToString()));
				}
				else if (character == ']')
				{
					inLiteral = false;
					tokens.Add(new Token(TokenType.Separator, character.ToString()));
				}
				else if (character == '=')
				{
					tokens.Add(new Token(TokenType.Operator, character.ToString()));
				}
				else if (char.IsLetterOrDigit(character) || character == '-' || character == '+')
				{
					var builder = new StringBuilder();
					builder.Append(character);
					peek();

					while (current != -1 && (char.IsLetterOrDigit(character) || character == '.' || character == '-' || character == '+'))
					{
						next();
						builder.Append(character);
						peek();
					}

					var type = TokenType.Identifier;
					if (inLiteral ||
						tokens.Count > 0 && tokens[tokens.Count - 1].TokenType == TokenType.Operator)
					{
						type = TokenType.Literal;
					}

					tokens.Add(new Token(type, builder.ToString()));
				}
				else if (character != ' ')
				{
					error = new Exception(("Invalid symbol: " + character));
					return null;
				}

				next();
			}

			error = null;
			return tokens;
		}
	}

	public static class DelegateExtensions
	{
		public static void SafeInvoke(this Action handler)
		{
			if (handler != null)
			{
				handler();
			}
		}

		public static void SafeInvoke(this Lime.UpdateHandler handler, float delta)
		{
			if (handler != null)
			{
				handler(delta);
			}
		}

		public static void SafeInvoke<T>(this Action<T> handler, T value)
		{
			if (handler != null)
			{
				handler(value);
			}
		}
	}

	[ProtoBuf.ProtoContract]
	public class LevelIdentity : IComparable<LevelIdentity>, ICloneable
	{
		[YuzuMember]
		[ProtoBuf.ProtoMember(1)] public City City;
		
		[YuzuMember]
		[ProtoBuf.ProtoMember(2)] public int Index;
		
		[YuzuMember]
		[ProtoBuf.ProtoMember(3)] public int SubIndex;

		// LV specific variables. lasVegasKBIndex == -1 means that this level isn't LV
		public int lasVegasKBIndex = -1;

		public LevelIdentity()
		{
		}

		public LevelIdentity(City city, int index, int subIndex = -1)
		{
			City = city;
			Index = index;
			SubIndex = subIndex;
		}

		public ExtendedLevelIdentity ToExtendedLevelIdentity(ReefCityMap.ReefBranch reefBranch, int tier) => new ExtendedLevelIdentity
		{
			LevelIdentity = this,
			ReefBranch = reefBranch,
			Tier = tier,
			ReskinnableCityId = ReskinnableCityConfig.GetReskinnableCityId(City)
		};

		public override bool Equals(object obj)
		{
			if (obj == null || GetType() != obj.GetType())
			{
				return false;
			}

			var other = (LevelIdentity) obj;
			return City == other.City && Index == other.Index && SubIndex == other.SubIndex;
		}

		public override int GetHashCode()
		{
			return HashCode.Combine(City, Index, SubIndex);
		}

		public override string ToString()
		{
			return $"{City}_{Index}_{SubIndex}";
		}

		public static LevelIdentity Parse(string s)
		{
			string[] parts = s.Split('_');
			if (parts.Length != 3)
			{
				throw new ArgumentException("Input string is not in the correct format.");
			}

			City city = Enum.Parse<City>(parts[0]);
			int index = int.Parse(parts[1]);
			int subIndex = int.Parse(parts[2]);

			return new LevelIdentity(city, index, subIndex);
		}

		public int CompareTo(LevelIdentity other)
		{
			if (other == null)
			{
				return 1;
			}

			int cityComparison = City.CompareTo(other.City);
			if (cityComparison != 0)
			{
				return cityComparison;
			}

			int indexComparison = Index.CompareTo(other.Index);
			if (indexComparison != 0)
			{
				return indexComparison;
			}

			return SubIndex.CompareTo(other.SubIndex);
		}

		[System.CodeDom.Compiler.GeneratedCode("DeepCloneGenerator", "0.0.1")]
		public LevelIdentity DeepClone()
		{
			return (LevelIdentity)MemberwiseClone();
		}
		
		[System.CodeDom.Compiler.GeneratedCode("DeepCloneGenerator", "0.0.1")]
		object ICloneable.Clone()
		{
			return DeepClone();
		}
	}
}
