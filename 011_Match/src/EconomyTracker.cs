/*
 * Records a per-city log of resource snapshots while tracking is switched on from a cheat menu,
 * and exports that log as a CSV table. Starting tracking replaces Events with an empty list, while
 * finishing only clears Enabled, so recorded events stay available for export. While Enabled,
 * NewEvent and ResourcesHint each snapshot the player's current resources together with a required
 * price into an EconomyEvent and append it to the shared static Events list. ToCSV later writes
 * one row per event of the requested city, showing the change, held, required and difference
 * values.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace Match
{
	public static class EconomyTracker
	{
		/// <summary>
		/// Only StartTracking sets this, and it creates Events first, so the recording methods that
		/// check it never see a null list.
		/// </summary>
		public static bool Enabled { get; private set; }

		public static string CurrentResourcesHintFor;

		public enum EconomyEventType
		{
			CompleteLevel,
			BuildKB,
			BuyHHCard,
			FinishCollectible,
			CollectSpot,
			CollectResourceBuilding,
			IAP,
			CustomEvent,
			BuildResourceBuilding,
			UpgradeResourceBuilding,
			ResourcesHint,
			Offer,
		}

		/// <summary>
		/// One immutable row of the log. Diff is fixed at construction as Have minus Required, so a
		/// positive component means more was held than the price asked.
		/// </summary>
		private class EconomyEvent
		{
			public readonly string Id;
			public readonly EconomyEventType Type;
			public readonly Resources Change;
			public readonly Resources Have;
			public readonly Resources Required;
			public readonly Resources Diff;
			public readonly City City;

			public EconomyEvent(string id, EconomyEventType type, Resources change, Resources have, Resources required, City city)
			{
				Id = id;
				Type = type;
				Change = change;
				Have = have;
				Required = required;
				Diff = Have - Required;
				City = city;
			}

			/// <summary>
			/// Prefixes Id with a label for the event type, except CustomEvent, which uses the bare
			/// Id. All twelve named EconomyEventType values have a case, so the throw is reached
			/// only by a value outside them.
			/// </summary>
			public string GetEventName()
			{
				switch (Type) {
					case EconomyEventType.CompleteLevel:
						return "level " + Id;
					case EconomyEventType.BuildKB:
						return "KB " + Id;
					case EconomyEventType.BuyHHCard:
						return "HH " + Id;
					case EconomyEventType.FinishCollectible:
						return "Collectible " + Id;
					case EconomyEventType.CollectSpot:
						return "Spot " + Id;
					case EconomyEventType.CollectResourceBuilding:
						return "Collect RB " + Id;
					case EconomyEventType.IAP:
						return "IAP " + Id;
					case EconomyEventType.BuildResourceBuilding:
						return "Build RB " + Id;
					case EconomyEventType.UpgradeResourceBuilding:
						return "Upgrade RB " + Id;
					case EconomyEventType.CustomEvent:
						return Id;
					case EconomyEventType.Offer:
						return "Offer " + Id;
					case EconomyEventType.ResourcesHint:
						return "ResourcesHint " + Id;
				}
				throw new NotImplementedException ();
			}
		}

		/// <summary>
		/// Stays null until the first StartTracking call; ToCSV checks for that case.
		/// </summary>
		private static List<EconomyEvent> Events;

		private static void StartTracking()
		{
			Events = new List<EconomyEvent> ();
			Enabled = true;
		}

		private static void FinishTracking()
		{
			Enabled = false;
		}

		/// <summary>
		/// Builds the sheet in three parts: a leading sep= line naming the separator, two header
		/// rows, then one row per event of the given city in recording order.
		/// </summary>
		private static string ToCSV(City city, string separator = ",")
		{
			StringBuilder sb = new StringBuilder ();
			sb.Append ("sep=");
			sb.Append (separator);
			sb.AppendLine ();

			// Title row
			sb.Append ("Progression");
			// Each group label is followed by five separators, so the group spans five columns:
			// the label in the first and four empty cells after it, matching the five resource
			// columns of the sub-title row.
			sb.Append (separator);

			// EconomyEvent
			sb.Append ("Change");
			sb.Append (separator);
			sb.Append (separator);
			sb.Append (separator);
			sb.Append (separator);
			sb.Append (separator);

			// Before
			sb.Append ("Have");
			sb.Append (separator);
			sb.Append (separator);
			sb.Append (separator);
			sb.Append (separator);
			sb.Append (separator);
		
			// Required
			sb.Append ("Required");
			sb.Append (separator);
			sb.Append (separator);
			sb.Append (separator);
			sb.Append (separator);
			sb.Append (separator);

			// After
			sb.Append ("Diff");
			sb.Append (separator);
			sb.Append (separator);
			sb.Append (separator);
			sb.Append (separator);
			sb.Append (separator);

			// New Line
			sb.AppendLine();

			// Sub-title row
			sb.Append (separator);

			// EconomyEvent
			sb.Append ("Bricks");
			sb.Append (separator);
			sb.Append ("Hats");
			sb.Append (separator);
			sb.Append ("Pink Gems");
			sb.Append (separator);
			sb.Append ("GG");
			sb.Append (separator);
			sb.Append ("Coins");
			sb.Append (separator);

			// Before
			sb.Append ("Bricks");
			sb.Append (separator);
			sb.Append ("Hats");
			sb.Append (separator);
			sb.Append ("Pink Gems");
			sb.Append (separator);
			sb.Append ("GG");
			sb.Append (separator);
			sb.Append ("Coins");
			sb.Append (separator);

			// Required
			sb.Append ("Bricks");
			sb.Append (separator);
			sb.Append ("Hats");
			sb.Append (separator);
			sb.Append ("Pink Gems");
			sb.Append (separator);
			sb.Append ("GG");
			sb.Append (separator);
			sb.Append ("Coins");
			sb.Append (separator);

			// After
			sb.Append ("Bricks");
			sb.Append (separator);
			sb.Append ("Hats");
			sb.Append (separator);
			sb.Append ("Pink Gems");
			sb.Append (separator);
			sb.Append ("GG");
			sb.Append (separator);
			sb.Append ("Coins");
			sb.Append (separator);

			// New Line
			sb.AppendLine();

			if (Events != null){
				// Only events recorded for this city are exported. Every row, like each header
				// row, ends with a trailing separator.
				foreach (var e in Events.Where(c => c.City == city)) {
					sb.Append (e.GetEventName());
					sb.Append (separator);

					// Columns are written in the order Tech, Science, Art, GreenGem, Gold, which
					// the headings label Bricks, Hats, Pink Gems, GG and Coins.
					sb.Append (e.Change.Tech);
					sb.Append (separator);
					sb.Append (e.Change.Science);
					sb.Append (separator);
					sb.Append (e.Change.Art);
					sb.Append (separator);
					sb.Append (e.Change.GreenGem);
					sb.Append (separator);
					sb.Append (e.Change.Gold);
					sb.Append (separator);

					sb.Append (e.Have.Tech);
					sb.Append (separator);
					sb.Append (e.Have.Science);
					sb.Append (separator);
					sb.Append (e.Have.Art);
					sb.Append (separator);
					sb.Append (e.Have.GreenGem);
					sb.Append (separator);
					sb.Append (e.Have.Gold);
					sb.Append (separator);

					sb.Append (e.Required.Tech);
					sb.Append (separator);
					sb.Append (e.Required.Science);
					sb.Append (separator);
					sb.Append (e.Required.Art);
					sb.Append (separator);
					sb.Append (e.Required.GreenGem);
					sb.Append (separator);
					sb.Append (e.Required.Gold);
					sb.Append (separator);

					sb.Append (e.Diff.Tech);
					sb.Append (separator);
					sb.Append (e.Diff.Science);
					sb.Append (separator);
					sb.Append (e.Diff.Art);
					sb.Append (separator);
					sb.Append (e.Diff.GreenGem);
					sb.Append (separator);
					sb.Append (e.Diff.Gold);
					sb.Append (separator);

					sb.AppendLine ();
				}
			}

			return sb.ToString ();
		}

		private static void SaveToFile(City city)
		{
			// The file name is the short date text of TimeServer's time, inside a folder named by
			// the city id under Documents, so a second save on the same day replaces the first.
			File.WriteAllText(Path.Combine(Toolbox.GetDataDirectory(DataDirectoryType.Documents), city.Id(), TimeServer.GetTime().ToShortDateString()), ToCSV(city));
		}

		/// <summary>
		/// Logs a hint with a zero change, using the hinted price as the required value instead of
		/// a key-building cost. The id joins both arguments, so hintForId "A" with hintId "B" gives
		/// "A - B".
		/// </summary>
		public static void ResourcesHint(string hintId, string hintForId, Resources price, City city, GameProgress progress)
		{
			if (!Enabled) {
				return;
			}

			var cityProgress = progress.GetCityData (city);
			// Green gems and gold come from the player-wide progress, while tech, science and art
			// come from the given city's data.
			Resources resourcesBefore = new Resources (
				greenGem: progress.GemsResources,
				tech: cityProgress.TechResources,
				science: cityProgress.ScienceResources,
				art: cityProgress.ArtResources,
				gold: progress.Gold
			);

			var levelUpEvent = new EconomyEvent (
				hintForId + " - " + hintId,
				EconomyEventType.ResourcesHint,
				change: Resources.Zero,
				have: resourcesBefore,
				required: price,
				city: city
			);
			Events.Add (levelUpEvent);
		}

		public static void NewEvent (string id, EconomyEventType type, Resources change, City city, GameProgress progress)
		{
			if (!Enabled) {
				return;
			}

			var cityProgress = progress.GetCityData (city);
			Resources resourcesBefore = new Resources (
				greenGem: progress.GemsResources,
				tech: cityProgress.TechResources,
				science: cityProgress.ScienceResources,
				art: cityProgress.ArtResources,
				gold: progress.Gold
			);

			var levelConfig = CityTools.GetConfig (city);
			// Required is the cost of the first key building whose entry in the city's
			// KeyBuildings list is false. If no entry is false, IndexOf gives -1 and an empty
			// Resources is used instead.
			var kbIndex = cityProgress.KeyBuildings.IndexOf (false);
			var requiredPrice = kbIndex != -1 ? levelConfig.KeyBuildings [kbIndex].Cost : new Resources (); 

			var levelUpEvent = new EconomyEvent (
				id, 
				type,
				change: change,
				have: resourcesBefore,
				required: requiredPrice,
				city: city
			);
			Events.Add (levelUpEvent);
		}

		public static RainbowDash.Section AddCheatSection(RainbowDash.Menu menu, City city)
		{
			// The toggle item is chosen from Enabled when the section is built, so the opposite
			// toggle appears only after the menu is built again.
			RainbowDash.Section section = menu.Section($"Economy ({city.Id()})");
			if (Enabled) {
				section.Item ("Finish tracking", FinishTracking);
			} else {
				section.Item ("Start tracking", StartTracking);
			}

			section.Item ("Save as CSV to AppData", () => {
				// Names the file by city id and local time to the minute, so two saves within the
				// same minute write the same file.
				File.WriteAllText(Path.Combine(Toolbox.GetDataDirectory(DataDirectoryType.Documents), city.Id() + "_" + DateTime.Now.ToString("dd_MM_yyyy_HH_mm") + ".csv"), ToCSV(city));
			});

			section.Item("Set default level payouts", () => {
				// Clears CityCoinsConfig; the items below instead add a three-value list for every
				// City value.
				The.Config.CityCoinsConfig.ClearAll();
			});

			section.Item("Set 10,20,30 level payouts", () => {
				foreach (var cityEnum in Toolbox.GetEnumValues<City>()) {
					The.Config.CityCoinsConfig.Add(cityEnum, new System.Collections.Generic.List<int> { 10, 20, 30});
				}
			});

			section.Item("Set 10,10,10 level payouts", () => {
				foreach (var cityEnum in Toolbox.GetEnumValues<City>()) {
					The.Config.CityCoinsConfig.Add(cityEnum, new System.Collections.Generic.List<int> { 10, 10, 10 });
				}
			});

			section.Item("Set 10,30,60 level payouts", () => {
				foreach (var cityEnum in Toolbox.GetEnumValues<City>()) {
					The.Config.CityCoinsConfig.Add(cityEnum, new System.Collections.Generic.List<int> { 10, 30, 60 });
				}
			});
			return section;
		}
	}
}
