/*
 * FireEvent flattens any number of StatGroup objects into one string map and sends it, with the
 * event's naming strings, to the analytics SDK. Each StatGroup subclass sets its fields in its
 * constructor, either from arguments or from global state such as time, user id, flags and
 * progress, so a group reflects the moment it was built. A group can also print itself or convert
 * to an NSDictionary.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Foundation;

namespace Match
{
	/// <summary>
	/// Analytics events: an event is named by four strings and a value, and each stat group adds its fields;
	/// the whole goes to the analytics SDK.
	/// </summary>
	public static partial class DataTracking
	{
		public enum PurchaseLocation
		{
			None, Promo, Extension, BuildYourIsland, StartLevel, Shop, Passport, Map, GlobalMap, GameScreen, ConversionOffers
		}

		/// <summary>
		/// Groups are merged in argument order and null groups are skipped; when two groups set the
		/// same key, the later one wins. Every value is sent as its ToString text, and a null value
		/// stays null.
		/// </summary>
		public static void FireEvent(string state, string region, string subject = "", string action = "", int value = 0, params StatGroup[] statGroups)
		{
			var fields = new Dictionary<string, object>();
			foreach (var group in statGroups.Where(g => g != null)) {
				foreach (var field in group.Fields) {
					fields[field.Key] = field.Value;
				}
			}
			Kontagent.FireEvent(action, value, 0, state, region, subject, null, fields.ToDictionary(f => f.Key, f => f.Value?.ToString()));
		}

		/// <summary>A set of fields that an event carries.</summary>
		public abstract class StatGroup
		{
			internal readonly Dictionary<string, object> Fields = new Dictionary<string, object>();
			readonly string name;

			protected StatGroup(string name = null) => this.name = name;

			/// <summary>
			/// Overwrites any earlier value under the same key.
			/// </summary>
			protected void Set(string key, object value) => Fields[key] = value;

			/// <summary>The fields are set when the group is made, so nothing is left to build.</summary>
			public void TryBuild() { }

			public virtual bool HasValue => Fields.Count > 0;

			/// <summary>
			/// Writes one line per field, indented by indent spaces and prefixed with the name and
			/// a dot when a name was given: name "loc", key "tier" and value 2 give "loc.tier = 2".
			/// </summary>
			public virtual void ToString(StringBuilder sb, int indent)
			{
				foreach (var field in Fields) {
					sb.Append(' ', indent).Append(name).Append(name == null ? "" : ".").Append(field.Key).Append(" = ").Append(field.Value).AppendLine();
				}
			}

			/// <summary>
			/// Keys and values stay paired because a Dictionary enumerates both in the same order;
			/// each value is converted to a string.
			/// </summary>
			public virtual NSDictionary ToNSDictionary() => NSDictionary.FromObjectsAndKeys(Fields.Values.Select(v => (object)v?.ToString()).ToArray(), Fields.Keys.ToArray());
		}

		public class StandardStats : StatGroup
		{
			public StandardStats()
			{
				// Both times are read at construction, not when the event is sent.
				Set("timestamp", TimeServer.GetTime());
				Set("session_start", TimeServer.GetSessionStartTime());
			}
		}

		public class UserStats : StatGroup
		{
			public UserStats() => Set("user_id", Toolbox.GetRaveID());
		}

		public class ABTestStats : StatGroup
		{
			public ABTestStats() => Set("cohort", Toolbox.GetCohort(Toolbox.GetRaveID()).ToString());
		}

		public class FlagStats : StatGroup
		{
			public FlagStats()
			{
				Set("cheats", Toolbox.CheatsEnabled());
				Set("online", Toolbox.IsNetworkAvailable());
			}
		}

		public class BalanceStats : StatGroup
		{
			public BalanceStats(City? city = null) => Set("balance_city", city?.ToString() ?? "");
		}

		public class EventStats : StatGroup
		{
			/// <summary>
			/// Joins the runtime type names of the events with commas, so two events give "A,B" and
			/// no events give an empty field.
			/// </summary>
			public EventStats(params Event[] events) => Set("events", string.Join(",", events.Select(e => e.GetType().Name)));
		}

		/// <summary>The memory game's counters from the progress.</summary>
		public class MemoryGameStats : StatGroup
		{
			public MemoryGameStats()
			{
				var progress = The.Progress.MemoryGameProgress;
				Set("memory_game_played", progress.TimesPlayed);
				Set("memory_game_completed", progress.TimesCompleted);
			}
		}

		public class LocationStats : StatGroup
		{
			public City? LocationCity { get; }

			/// <summary>
			/// A null level title is stored as an empty string; every other argument is stored as
			/// given.
			/// </summary>
			public LocationStats(City? city = null, string lvl_title = "", int tier = 0, int difficulty = 0, string mp_myStageType = "",
				string reason = "", int attempt = 0, bool mp_miss = false, bool blockerBombs = false, object level_hash = null, int helper = 0)
			{
				LocationCity = city;
				Set("city", city?.ToString() ?? "");
				Set("level", lvl_title ?? "");
				Set("tier", tier);
				Set("difficulty", difficulty);
				Set("stage_type", mp_myStageType);
				Set("reason", reason);
				Set("attempts", attempt);
				Set("surprise", mp_miss);
				Set("blockers", blockerBombs);
				Set("hash", level_hash);
				Set("helper", helper);
			}

			/// <summary>A level of a series that isn't a city's (the intro levels).</summary>
			public LocationStats(int level, int iteration, int levels, string type, int difficulty, int previousAttempts)
				: this(null, level.ToString(), iteration, difficulty, type, "", previousAttempts) => Set("levels", levels);

			/// <summary>
			/// Optional levels count as "grinding" and all others as "objective".
			/// </summary>
			public static string GetReason(LevelInfo info, int tier) => info.isOptional ? "grinding" : "objective";
		}
	}
}
