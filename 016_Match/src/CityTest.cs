/*
 * Runs a series of checks against one City and writes each finding to the logger. PerformTests
 * loads the city config and level groups, then calls each city method through CheckImplemented.
 * CheckImplemented turns a NotImplementedForCityException into a log line naming the method, so
 * one missing method does not stop the later checks. Bundle attachment is tried before the
 * key-building checks load mask textures.
 */
using System;
using System.Collections.Generic;
using Lime;

namespace Match
{
	class CityTest
	{
		private City city;
		private string id;
		private CityConfig config;
		private DLCBundle bundle;
		/// <summary>
		/// Set to true when the city returns no bundle, so a city without one counts as attached;
		/// otherwise it holds the result of Attach.
		/// </summary>
		private bool bundleAttached = false;
		private System.Collections.Generic.Dictionary<int, int> branches;
		private LevelsGroup levels;
		private string[] keyBuildingNames;

		public CityTest(City city)
		{
			this.city = city;
			this.id = city.Id();
		}

		public void PerformTests()
		{
			Write("Performing tests for city {0}...", id);

			// A failed config load is only logged, and config stays null, so the key-building
			// checks below are skipped.
			try {
				config = new CityConfig(city);
			} catch (Exception e) {
				Write("Can't load city config file: " + e.Message);
			}

			CheckImplemented("GetBundle", () =>
				{
					bundle = city.GetBundle();
					if (bundle == null)
						bundleAttached = true; // pass
				}
			);

			CheckImplemented("GetBundleSize", () =>
				{
					city.GetBundleSize();
				}
			);

			if (bundle != null) {
				bundleAttached = bundle.Attach();
				if (!bundleAttached)
					Write("Can't attach bundle, resource tests will not be performed");
			}

			CheckImplemented("GetLocalizationName", () =>
				{
					if (string.IsNullOrEmpty(city.GetLocalizationName(false)))
						throw new NotImplementedForCityException(city);
				}
			);

			CheckImplemented("GetBranches", () =>
				{
					branches = city.GetBranches();
				}
			);

			// Declared outside the lambda so that the value assigned inside CheckImplemented stays
			// visible here.
			string configBase = null;
			CheckImplemented("GetConfigBase", () =>
				{
					configBase = city.GetConfigBase();
					if (string.IsNullOrEmpty(configBase))
						throw new NotImplementedForCityException(city);
				}
			);

			try {
				levels = new LevelsGroup(city, false);
			} catch (Exception e) {
				Write("Can't load level configs: " + e.Message);
			}

			CheckImplemented("KontagentName", () =>
				{
					if (string.IsNullOrEmpty(city.KontagentName()))
						throw new NotImplementedForCityException(city);
				}
			);

			if (config != null) {
				int numKeyBuildings = config.KeyBuildings.Count;
				if (numKeyBuildings > 0) {
					TestKeyBuildings(numKeyBuildings);
				} else
					Write("City config doesn't define any Key Buildings");
			}

			// One GameProgress instance is shared, so the reset check runs on the same object that
			// Data was given.
			var progress = new GameProgress();
			CheckImplemented("Data", () =>
				{
					city.Data(progress);
				}
			);

			CheckImplemented("CheatResetCurrentProgress", () =>
				{
					city.ResetCurrentProgress(progress);
				}
			);
		}

		/// <summary>
		/// Each of the three loops has its own try block. The first empty result aborts only that
		/// loop and logs a single message, so the later loops still run.
		/// </summary>
		void TestKeyBuildings(int numKeyBuildings)
		{
			keyBuildingNames = new string[numKeyBuildings];

			try {
				for (int i = 0; i < numKeyBuildings; i++) {
					keyBuildingNames[i] = city.KeyBuildingName(i);
					if (string.IsNullOrEmpty(keyBuildingNames[i]))
						throw new NotImplementedForCityException(city);
				}
			} catch (NotImplementedForCityException) {
				NotImplementedMsg("KeyBuildingName");
			}

			try {
				for (int i = 0; i < numKeyBuildings; i++) {
					if (string.IsNullOrEmpty(city.BuildingHelperMessage(i)))
						throw new NotImplementedForCityException(city);
				}
			} catch (NotImplementedForCityException) {
				NotImplementedMsg("BuildingHelperMessage");
			}

			try {
				for (int i = 0; i < numKeyBuildings; i++) {
					// Mask indices start at 1, so building 0 is checked against mask 1.
					var mask = (SerializableSprite)city.CreateMapMask(i + 1);
					if (mask.AtlasTexture.IsStubTexture)
						Write("Can't load city mask texture: " + mask.SerializationPath);
				}
			} catch (NotImplementedForCityException) {
				NotImplementedMsg("CreateMapMask");
			}
		}

		/// <summary>
		/// Only NotImplementedForCityException is absorbed here; any other exception from the call
		/// propagates out of PerformTests.
		/// </summary>
		void CheckImplemented(string name, Action call)
		{
			try {
				call();
			} catch (NotImplementedForCityException) {
				NotImplementedMsg(name);
			}
		}

		void NotImplementedMsg(string name)
		{
			Write("CityExtensions.{0}() is not implemented for {1}",
				name, city.ToString());
		}

		/// <summary>
		/// Messages built by concatenation come through here, so braces inside them are not treated
		/// as format placeholders.
		/// </summary>
		void Write(string msg)
		{
			Logger.Write(msg);
		}

		void Write(string format, params object[] args)
		{
			Write(string.Format(format, args));
		}
	}
}
