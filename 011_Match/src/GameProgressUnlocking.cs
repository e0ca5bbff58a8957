/*
 * Parses, checks and formats time windows and level windows that decide when content is available.
 * CityUnlockRange and UnlockRange both read text of the form "from <date> until <date>" with an
 * optional event clause. They test a moment against their bounds and report the time remaining and
 * the elapsed fraction. CityUnlockRange also keeps an event name and a level requirement checked
 * against Sydney progress, and ToUnlockRange drops both to give the serializable UnlockRange.
 * LevelUnlockRange reads "from N to M" and tests a level count against it.
 */
using System;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Lime;
using ProtoBuf;
using Yuzu;

namespace Match
{
	public struct CityUnlockRange
	{
		/// <summary>
		/// Null when the parsed text has no event clause; ToString writes the clause only when this
		/// is set.
		/// </summary>
		public string Event;

		public DateTime Begin;

		public DateTime End;

		/// <summary>
		/// Stored zero-based: the text "from level 10" stores 9, and ToString adds 1 back. TryParse
		/// stores 24 when the clause is absent, and ToString leaves the clause out whenever the
		/// value is 24.
		/// </summary>
		public int FromLevel;

		/// <summary>
		/// A null progress skips the level check, so only the time window decides. Both bounds are
		/// exclusive, so a now equal to Begin or End is not effective.
		/// </summary>
		public bool IsEffective(DateTime now, GameProgress progress)
		{
			if ((progress == null || progress.GetCityData(City.Sydney).IsLevelCompleted(FromLevel)) && now > Begin)
			{
				return now < End;
			}
			return false;
		}

		public TimeSpan TimeRemaining(DateTime now)
		{
			return End - now;
		}

		/// <summary>
		/// Gives the elapsed fraction of the window without clamping it. With Begin 10:00, End
		/// 12:00 and now 11:00 it gives 3600 / 7200 = 0.5. Times outside the window give values
		/// below 0 or above 1, and a Begin equal to End makes the divisor zero.
		/// </summary>
		public double GetProgress(DateTime now)
		{
			return (now - Begin).TotalSeconds / (End - Begin).TotalSeconds;
		}

		public static bool TryParse(string s, out CityUnlockRange result)
		{
			result = default(CityUnlockRange);
			// The lazy From and Until groups stop at the first "until" with whitespace on both
			// sides. They also stop before the optional " event NAME" and " from level N" tails,
			// which must appear in that order. The regex is rebuilt on every call.
			Regex regex = new Regex("\\A\\s*from\\s+(?<From>.+?)\\s+until\\s+(?<Until>.+?)(\\s+event\\s+(?<Event>[a-zA-Z0-9_]+))?(\\s+from level\\s+(?<FromLevel>\\d+))?\\s*\\z");
			System.Text.RegularExpressions.Match match = regex.Match(s);
			if (!match.Success)
			{
				return false;
			}
			// Begin may already be written when a later step fails, so ignore result whenever
			// false is returned.
			if (!Toolbox.TryParseDateTime(match.Groups["From"].Value, out result.Begin))
			{
				return false;
			}
			if (!Toolbox.TryParseDateTime(match.Groups["Until"].Value, out result.End))
			{
				return false;
			}
			Group eventGroup = match.Groups["Event"];
			result.Event = (eventGroup.Success ? eventGroup.Value : null);
			Group fromLevelGroup = match.Groups["FromLevel"];
			int parsedLevel;
			if (fromLevelGroup.Success && int.TryParse(fromLevelGroup.Value, out parsedLevel))
			{
				result.FromLevel = parsedLevel - 1;
			}
			else
			{
				result.FromLevel = 24;
			}
			return true;
		}

		public override string ToString()
		{
			StringBuilder stringBuilder = new StringBuilder();
			// Uses the same 24-hour format as UnlockRange.ToString, with no seconds, so seconds in
			// the parsed dates do not survive a round trip through text.
			stringBuilder.Append($"from {Begin.ToString("MM'/'dd'/'yyyy H':'mm")} until {End.ToString("MM'/'dd'/'yyyy H':'mm")}");
			if (Event != null)
			{
				stringBuilder.Append($" event {Event}");
			}
			if (FromLevel != 24)
			{
				stringBuilder.Append($" from level {FromLevel + 1}");
			}
			return stringBuilder.ToString();
		}

		/// <summary>
		/// Event and FromLevel are dropped; only the two bounds carry over.
		/// </summary>
		public UnlockRange ToUnlockRange()
		{
			return new UnlockRange
			{
				Begin = Begin,
				End = End
			};
		}
	}

	/// <summary>
	/// Serialized by protobuf with field numbers 1 and 2 and also by Yuzu; renumbering the fields
	/// changes the wire layout of stored data.
	/// </summary>
	[ProtoContract]
	public struct UnlockRange
	{
		[YuzuMember]
		[ProtoMember(1)]
		public DateTime Begin;

		[YuzuMember]
		[ProtoMember(2)]
		public DateTime End;

		/// <summary>
		/// Built on the first TryParse call and shared by every instance afterwards; Compiled makes
		/// construction slower and matching faster.
		/// </summary>
		private static Regex cachedRegex;

		/// <summary>
		/// Runs before Yuzu writes the struct and converts both bounds in place from UTC to an
		/// unspecified kind.
		/// </summary>
		[YuzuBeforeSerialization]
		public void BeforeYuzuSerialization()
		{
			Begin = DateTimeConverter.ConvertUtcDateTimeToUnspecified(Begin);
			End = DateTimeConverter.ConvertUtcDateTimeToUnspecified(End);
		}

		public bool IsEffective(DateTime now)
		{
			if (now > Begin)
			{
				return now < End;
			}
			return false;
		}

		/// <summary>
		/// Unlike IsEffective, both bounds are inclusive here. A range with either bound left at
		/// its default value never counts.
		/// </summary>
		public bool IsEffectiveInclusive(DateTime now)
		{
			if (Begin != default(DateTime) && End != default(DateTime) && now >= Begin)
			{
				return now <= End;
			}
			return false;
		}

		public TimeSpan TimeRemaining(DateTime now)
		{
			return End - now;
		}

		public double GetProgress(DateTime now)
		{
			return (now - Begin).TotalSeconds / (End - Begin).TotalSeconds;
		}

		public static bool TryParse(string s, out UnlockRange result)
		{
			if (cachedRegex == null)
			{
				// Singleline lets the date groups span line breaks. The event clause is accepted,
				// but its value is discarded.
				cachedRegex = new Regex("\\A\\s*from\\s+(?<From>.+?)\\s+until\\s+(?<Until>.+?)(\\s+event\\s+(?<Event>[a-zA-Z0-9_]+))?\\s*\\z", RegexOptions.Compiled | RegexOptions.Singleline);
			}
			result = default(UnlockRange);
			System.Text.RegularExpressions.Match match = cachedRegex.Match(s);
			if (!match.Success)
			{
				return false;
			}
			if (!Toolbox.TryParseDateTime(match.Groups["From"].Value, out result.Begin))
			{
				return false;
			}
			if (!Toolbox.TryParseDateTime(match.Groups["Until"].Value, out result.End))
			{
				return false;
			}
			return true;
		}

		public bool DeepEquals(UnlockRange other) => Begin == other.Begin && End == other.End;

		public bool IsDefault()
		{
			UnlockRange unlockRange = default(UnlockRange);
			return Begin == unlockRange.Begin && End == unlockRange.End;
		}

		public override string ToString()
		{
			return "from " + Begin.ToString("MM'/'dd'/'yyyy H':'mm") + " until " + End.ToString("MM'/'dd'/'yyyy H':'mm");
		}
	}

	public struct LevelUnlockRange
	{
		public int InitialLevel;

		public int LastLevel;

		/// <summary>
		/// The range is half-open: "from 5 to 10" includes levels 5 through 9. A range of 0 to 0
		/// counts as unset and includes nothing.
		/// </summary>
		public bool Includes(int level)
		{
			if (InitialLevel == 0 && LastLevel == 0)
			{
				return false;
			}
			if (level >= InitialLevel)
			{
				return level < LastLevel;
			}
			return false;
		}

		/// <summary>
		/// The range is closed, unlike Includes: "from 5 to 10" is effective at 10. Called without
		/// arguments, it checks the current player's total of completed levels.
		/// </summary>
		public bool IsEffective(GameProgress progress = null, int? level = null)
		{
			if (InitialLevel == 0 && LastLevel == 0)
			{
				return false;
			}
			progress = ((progress == null) ? The.Progress : progress);
			level = ((!level.HasValue) ? new int?(progress.TotalLevelsCompleted) : level);
			return level >= InitialLevel && level <= LastLevel;
		}

		public static bool TryParse(string s, out LevelUnlockRange result)
		{
			result = default(LevelUnlockRange);
			// The pattern is not anchored, so it can match anywhere in the text and any trailing
			// text is ignored. Numbers too large for an int make the int.TryParse calls fail.
			System.Text.RegularExpressions.Match match = Regex.Match(s, "\\s*from\\s*(\\d+)\\s*to\\s*(\\d+)");
			if (!match.Success)
			{
				return false;
			}
			if (!int.TryParse(match.Groups[1].Value, out result.InitialLevel))
			{
				return false;
			}
			if (!int.TryParse(match.Groups[2].Value, out result.LastLevel))
			{
				return false;
			}
			return true;
		}

		public override int GetHashCode()
		{
			return (17 * 23 + InitialLevel.GetHashCode()) * 23 + LastLevel.GetHashCode();
		}

		public override string ToString()
		{
			return $"from {InitialLevel} to {LastLevel}";
		}
	}
}
