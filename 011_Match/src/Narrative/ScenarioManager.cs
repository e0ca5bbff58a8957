/*
 * Saves, loads, lists, renames and deletes scenario files, which are serialized as Yuzu JSON
 * through one shared Persistence object. Reads and existence checks go through the current
 * AssetBundle using the local relative path. Writes, deletes, renames and listings use the file
 * system under the default directory. ScenarioAssetLoader connects LoadScenario to the AssetLoader
 * machinery that ScenarioTask uses.
 */
using System;
using System.IO;
using System.Collections.Generic;
using Lime;

namespace Match.Narrative
{
	public class ScenarioManager
	{
		public const string ScenarioExtension = "scenario";
		public const string DefaultScenariosDir = "../../../Data/Narrative/Scenarios/";
		public const string LocalScenariosDir = "Narrative/Scenarios/";

		/// <summary>
		/// Built once in the static constructor and used for both writing and reading, so saved
		/// files and read files share the same options.
		/// </summary>
		private static Persistence Persistence { get; }

		static ScenarioManager()
		{
			var commonOptions = new Yuzu.CommonOptions() {
				TagMode = Yuzu.TagMode.Aliases,
				AllowEmptyTypes = true,
				CheckForEmptyCollections = true
			};
			var jsonOptions = new Yuzu.Json.JsonSerializeOptions() {
				ArrayLengthPrefix = false,
				Indent = "\t",
				FieldSeparator = "\n",
				SaveClass = (Yuzu.Json.JsonSaveClass)11,
				Unordered = true,
				MaxOnelineFields = 8,
				BOM = true,
				EnumAsString = true
			};
			Persistence = new Persistence(commonOptions, jsonOptions);
		}

		internal static string GetScenarioPath(string fileName)
		{
			// For example, "Intro" becomes "../../../Data/Narrative/Scenarios/Intro.scenario".
			return Path.Combine(DefaultScenariosDir, fileName + "." + ScenarioExtension);
		}

		internal static string GetLocalScenarioPath(string fileName)
		{
			// For example, "Intro" becomes "Narrative/Scenarios/Intro.scenario", resolved against
			// the asset bundle.
			return Path.Combine(LocalScenariosDir, fileName + "." + ScenarioExtension);
		}

		internal static string GetScenarioName(string path)
		{
			return Path.GetFileNameWithoutExtension(path);
		}

		private static Stream OpenScenarioRead(string fileName)
		{
			return AssetBundle.Current.OpenFile(GetLocalScenarioPath(fileName), FileMode.Open);
		}

		private static Stream OpenScenarioWrite(string fileName)
		{
			// FileMode.Create replaces any existing file, and FileShare.ReadWrite lets other
			// readers and writers open it meanwhile.
			return File.Open(GetScenarioPath(fileName), FileMode.Create, FileAccess.Write, FileShare.ReadWrite);
		}

		public static bool ScenarioExists(string fileName)
		{
			return AssetBundle.Current.FileExists(GetLocalScenarioPath(fileName));
		}

		public static bool ScenarioExistsOnDiskOrBundle(string fileName)
		{
			return AssetBundle.Current.FileExists(GetLocalScenarioPath(fileName));
		}

		internal static void SaveScenario(Scenario scenario)
		{
			using (var stream = OpenScenarioWrite(scenario.Name)) {
				Persistence.WriteToStream(stream, scenario);
			}
		}

		private static Scenario LoadScenario(string fileName)
		{
			using (var stream = OpenScenarioRead(fileName)) {
				var scenario = Persistence.ReadFromStream<Scenario>(stream);
				// The name comes from the file name and not from the stored data, so a renamed
				// file loads under its new name.
				scenario.Name = fileName;
				return scenario;
			}
		}

		public static ScenarioAssetLoader GetScenarioLoader(string fileName)
		{
			return new ScenarioAssetLoader(fileName);
		}

		/// <summary>
		/// The out result is the object that holds the loaded Scenario once loading finishes;
		/// ScenarioTask reads its Asset.
		/// </summary>
		public static ScenarioAssetLoader GetScenarioLoader(string fileName, out AssetLoader<Scenario>.AssetResult assetResult)
		{
			return new ScenarioAssetLoader(fileName, out assetResult);
		}

		internal static void DeleteScenario(string fileName)
		{
			// File.Delete does not throw when the file is already missing.
			File.Delete(Path.Combine(DefaultScenariosDir, fileName + "." + ScenarioExtension));
		}

		internal static void RenameScenario(string fileName, string newName)
		{
			var filePath = Path.Combine(DefaultScenariosDir, fileName + "." + ScenarioExtension);
			var newFilePath = Path.Combine(DefaultScenariosDir, newName + "." + ScenarioExtension);
			// File.Move throws if a scenario with the new name already exists.
			File.Move(filePath, newFilePath);
		}

		internal static IEnumerable<string> EnumerateScenarios(string path = default)
		{
			var allFiles = new List<string>();

			try {
				// A null path falls back to the default directory. Names are returned without
				// their extension. Any exception, such as a missing directory, is logged and gives
				// back whatever was gathered before it.
				foreach (var file in Directory.EnumerateFiles(path ?? DefaultScenariosDir, "*." + ScenarioExtension)) {
					allFiles.Add(Path.GetFileNameWithoutExtension(file));
				}
			} catch (Exception e) {
				Logger.Write(e.Message);
			}

			return allFiles;
		}

		public class ScenarioAssetLoader : AssetLoader<Scenario>
		{
			public ScenarioAssetLoader(string path) : base(path) { }

			public ScenarioAssetLoader(string path, out AssetResult result) : base(path, out result) { }

			protected override void BeginLoadAsset()
			{
				// Loads synchronously and passes the result straight to EndLoadAsset.
				var data = ScenarioManager.LoadScenario(Path);
				EndLoadAsset(ref data);
			}

			public override bool CheckPathValid()
			{
				return ScenarioExistsOnDiskOrBundle(Path);
			}
		}
	}
}
