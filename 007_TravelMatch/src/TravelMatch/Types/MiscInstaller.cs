/*
 * Builds a schema of the island event from asset folders and checks it against the Island.tan
 * scene. Generate walks the Areas directories (spots, skins, upgrades, effects) and the
 * MonumentStatues directories. It skips any folder with no files beneath it and fills each entry
 * from its JSON data file when one exists. It then loads the scene and requires its area, spot,
 * upgrade and effect ids to match those on disk; if they differ, it throws with the ids found on
 * only one side. Finally it copies scene-only data into the schema: previous ids, names, spot
 * dependencies and monuments.
 */
using Lime;
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using Yuzu;
using Yuzu.Json;
using TravelMatch.Types.Components;

namespace TravelMatch.Types
{
	/// <summary>
	/// The root of the schema, keyed by folder name.
	/// </summary>
	public class MapSchema
	{
		[YuzuMember]
		public Dictionary<string, AreaSchema> Areas { get; set; } = new();
		[YuzuMember]
		public Dictionary<string, MonumentStatueSchema> MonumentStatues { get; set; } = new();
	}

	public class AreaSchema
	{
		[YuzuMember]
		public string PreviousAreaId { get; set; }
		[YuzuMember]
		public string Name { get; set; }
		[YuzuMember]
		public Dictionary<string, SpotSchema> Spots { get; set; } = new();
		[YuzuMember]
		public Dictionary<string, UpgradeSchema> Upgrades { get; set; } = new();
		[YuzuMember]
		public Dictionary<string, EffectSchema> Effects { get; set; } = new();
		[YuzuMember]
		public Dictionary<string, MonumentSchema> Monuments { get; set; } = new();
	}

	public class SpotSchema
	{
		[YuzuMember]
		public Dictionary<string, SkinSchema> Skins { get; set; } = new();
		/// <summary>
		/// These defaults are replaced with values from the scene for every spot found there.
		/// </summary>
		[YuzuMember]
		public string[] DependantSpotIds { get; set; } = new string[] {};
		[YuzuMember]
		public bool IsReskinable { get; set; } = true;
	}

	public class SkinSchema
	{
		[YuzuMember]
		public bool IsPremium { get; set; }
		[YuzuMember]
		public string PremiumPackName { get; set; }
	}

	public class UpgradeSchema
	{
		[YuzuMember]
		public bool IsPremium { get; set; }
		[YuzuMember]
		public string PremiumPackName { get; set; }
		[YuzuMember]
		public string SharedPlaceId { get; set; }
	}

	public class EffectSchema
	{
		[YuzuMember]
		public string PremiumPackName { get; set; }
	}

	/// <summary>
	/// Monument entries are created from the scene only, never from disk.
	/// </summary>
	public class MonumentSchema
	{
		[YuzuMember]
		public string PreviousMonumentId { get; set; }
	}

	public class MonumentStatueSchema
	{
	}

	public class IslandSchemaGenerator
	{
		public static MapSchema Generate(string assetsDirectory)
		{
			var json = new JsonDeserializer {
				JsonOptions = new JsonSerializeOptions {
					FieldSeparator = "\r\n",
					Unordered = true
				}
			};
			// Unknown fields are allowed, so extra keys in the data files do not stop
			// deserialisation.
			json.Options.AllowUnknownFields = true;

			string eventLocation = Path.Combine(assetsDirectory, "Shell", "Events", "BuildYourIsland");
			string areasLocation = Path.Combine(eventLocation, "Data", "Areas");
			string monumentsLocation = Path.Combine(eventLocation, "Data", "MonumentStatues");

			MapSchema result = new MapSchema();

			foreach (var areaDir in Directory.GetDirectories(areasLocation)) {
				if (!EnsureDirectoryNotEmpty(areaDir)) {
					continue;
				}
				// The folder name is the key, and the new schema is also kept in a local variable
				// for filling.
				var area = result.Areas[Path.GetFileName(areaDir)] = new AreaSchema();
				string spotsLocation = Path.Combine(areaDir, "Spots");
				string upgradesLocation = Path.Combine(areaDir, "Upgrades");
				string effectsLocation = Path.Combine(areaDir, "Effects");
				// Unlike Upgrades and Effects, the Spots and Skins folders are not checked for
				// existence, so a missing one makes GetDirectories throw.
				foreach (var spotDir in Directory.GetDirectories(spotsLocation)) {
					if (!EnsureDirectoryNotEmpty(spotDir)) {
						continue;
					}
					var spot = area.Spots[Path.GetFileName(spotDir)] = new SpotSchema();
					foreach (var skinDir in Directory.GetDirectories(Path.Combine(spotDir, "Skins"))) {
						if (!EnsureDirectoryNotEmpty(skinDir)) {
							continue;
						}
						var skin = spot.Skins[Path.GetFileName(skinDir)] = new SkinSchema();
						string skinDataPath = Path.Combine(skinDir, "SkinData.json");
						// Without a data file, the skin keeps its defaults: IsPremium false and
						// PremiumPackName null.
						if (File.Exists(skinDataPath)) {
							json.FromBytes(skin, File.ReadAllBytes(skinDataPath));
						}
					}
				}
				if (Directory.Exists(upgradesLocation)) {
					foreach (var upgradeDir in Directory.GetDirectories(upgradesLocation)) {
						if (!EnsureDirectoryNotEmpty(upgradeDir)) {
							continue;
						}
						var upgrade = area.Upgrades[Path.GetFileName(upgradeDir)] = new UpgradeSchema();
						string upgradeDataPath = Path.Combine(upgradeDir, "UpgradeData.json");
						if (File.Exists(upgradeDataPath)) {
							json.FromBytes(upgrade, File.ReadAllBytes(upgradeDataPath));
						}
					}
				}
				if (Directory.Exists(effectsLocation)) {
					foreach (var effectDir in Directory.GetDirectories(effectsLocation)) {
						if (!EnsureDirectoryNotEmpty(effectDir)) {
							continue;
						}
						var effect = area.Effects[Path.GetFileName(effectDir)] = new EffectSchema();
						string effectDataPath = Path.Combine(effectDir, "EffectData.json");
						if (File.Exists(effectDataPath)) {
							json.FromBytes(effect, File.ReadAllBytes(effectDataPath));
						}
					}
				}
			}

			// Statue entries carry no data; only their folder names are recorded.
			foreach (var monumentDir in Directory.GetDirectories(monumentsLocation)) {
				if (!EnsureDirectoryNotEmpty(monumentDir)) {
					continue;
				}
				result.MonumentStatues[Path.GetFileName(monumentDir)] = new MonumentStatueSchema();
			}

			// check scene
			using (var stream = new FileStream(Path.Combine(eventLocation, "Island.tan"), FileMode.Open, FileAccess.Read))
			using (var widget = Node.Load(stream, "Island.tan", null)) {
				// The query is lazy, so the scene is searched again each time it is enumerated
				// below.
				var areaComponents = widget
					.SelfAndDescendants
					.Where(n => n.Components.Contains<AreaComponent>())
					.Select(n => n.Components.Get<AreaComponent>());

				{
					// Example: disk areas {A, B} and scene areas {B, C} give the message "A, C".
					// Repeated ids count once.
					var removedAreas = SymmetricDifference(result.Areas.Keys, areaComponents.Select(c => c.AreaId));
					if (removedAreas.Any()) {
						throw new IslandSchemaGenerationException($"Area scene and content missmatch '{string.Join(", ", removedAreas)}'");
					}
				}

				foreach (var ac in areaComponents) {
					// The check above guarantees every scene area id is a key on disk, so this
					// lookup cannot miss.
					var area = result.Areas[ac.AreaId];
					var spots = ac.Owner
						.Descendants
						.Where(n => n.Components.Contains<SpotComponent>())
						.Select(n => n.Components.Get<SpotComponent>());
					// Monuments are not checked against disk contents.
					var monuments = ac.Owner
						.Descendants
						.Where(n => n.Components.Contains<MonumentComponent>())
						.Select(n => n.Components.Get<MonumentComponent>());
					// remove elements that share originals since they are not specified in original node (only link)
					var upgrades = ac.Owner
						.Descendants
						.Where(n => n.Components.Contains<UpgradePartComponent>())
						.Select(n => n.Components.Get<UpgradePartComponent>())
						.Distinct((r, l) => r.UpgradeId == l.UpgradeId);
					var effects = ac.Owner
						.Descendants
						.Where(n => n.Components.Contains<EffectComponent>())
						.Select(n => n.Components.Get<EffectComponent>());

					var removedSpots = SymmetricDifference(area.Spots.Keys, spots.Select(c => c.SpotId));
					if (removedSpots.Any()) {
						throw new IslandSchemaGenerationException($"Spot scene and content missmatch '{string.Join(", ", removedSpots)}'");
					}

					var removedUpgrades = SymmetricDifference(area.Upgrades.Keys, upgrades.Select(c => c.UpgradeId));
					if (removedUpgrades.Any()) {
						throw new IslandSchemaGenerationException($"Upgrade scene and content missmatch '{string.Join(", ", removedUpgrades)}'");
					}

					var removedEffects = SymmetricDifference(area.Effects.Keys, effects.Select(c => c.EffectId));
					if (removedEffects.Any()) {
						throw new IslandSchemaGenerationException($"Effect scene and content missmatch '{string.Join(", ", removedEffects)}'");
					}

					// Only non-empty values overwrite PreviousAreaId; Name is always copied.
					if (!string.IsNullOrEmpty(ac.PreviousAreaId)) {
						area.PreviousAreaId = ac.PreviousAreaId;
					}
					area.Name = ac.Name;

					foreach (var spot in spots) {
						var schema = area.Spots[spot.SpotId];
						// ToArray gives the schema its own array, separate from the component's
						// collection.
						schema.DependantSpotIds = spot.DependantSpotIds.ToArray();
						schema.IsReskinable = spot.IsReskinable;
					}
					foreach (var monument in monuments) {
						// Repeated monument ids in an area share one entry, and a later non-empty
						// PreviousMonumentId replaces an earlier one.
						if (!area.Monuments.TryGetValue(monument.MonumentId, out var schema)) {
							area.Monuments[monument.MonumentId] = schema = new MonumentSchema();
						}
						if (!String.IsNullOrEmpty(monument.PreviousMonumentId)) {
							schema.PreviousMonumentId = monument.PreviousMonumentId;
						}
					}
				}

				// Validation ended
				return result;
			}

			// Searches recursively and returns true as soon as any file is found at any depth. A
			// folder holding only empty subfolders counts as empty.
			bool EnsureDirectoryNotEmpty(string path) 
			{
				if (Directory.EnumerateFiles(path).Any()) {
					return true;
				}
				foreach (var child in Directory.EnumerateDirectories(path)) {
					if (EnsureDirectoryNotEmpty(child)) {
						return true;
					}
				}
				return false;
			}
		}

		/// <summary>
		/// Yields the values that are in exactly one of the two sequences; Except removes
		/// duplicates from each side.
		/// </summary>
		static IEnumerable<T> SymmetricDifference<T>(IEnumerable<T> first, IEnumerable<T> second)
		{
			return first.Except(second).Concat(second.Except(first));
		}
	}

	public class IslandSchemaGenerationException : Exception
	{
		public IslandSchemaGenerationException(string message) : base(message)
		{
		}
	}
}
