/*
 * Takes snapshots of game progress and city data, blanks fields that should not count toward a
 * comparison, and later writes the snapshots back, so a checksum reflects only meaningful
 * progress. Constructing either reset class changes its target at once, so every construction must
 * be followed by Restore before the data is used normally again. GameProgressChecksums wraps each
 * per-city checksum in a city-level reset and skips cities that are null or hash to the empty-city
 * value. CalcDiff compares a local and a server checksum set and returns the cities whose checksum
 * is missing or different on the server. Two small holders for callbacks and account deletion
 * results complete the file.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using BrainCloud;
using BrainCloud.Internal;
using Lime;
using Yuzu;
using Match.Testing;

namespace Match
{
	public partial class WELRARIOBrainCloudWrapper
	{
		public class GameProgressResetValues
		{
			private readonly GameProgress                         gameProgress;
			private readonly List<CityDataResetValues>            cityDataResetValues;
			private readonly DateTime                             savedUpdatedTimeStamp;
			private readonly DateTime                             savedLastTimeSeen;
			private readonly LevelAttemptsStatistics              savedLevelAttemptsStatistics;
			private readonly Dictionary<int, CityData>            savedCityDataMap;
			private readonly Dictionary<string, CityData>         savedReskinnableCitiesData;
			private readonly CityDataResetValues                  sydneyDataResetValues;
			private readonly DateTime                             savedUptimeDateTime;
			private readonly TimeSpan                             savedUptime;
			private readonly SessionProgress                      sessionProgress;
			private readonly ActivityTracker                      activityTracker;

			/// <summary>
			/// Every field is saved before anything is cleared. Each city gets its own
			/// CityDataResetValues before the emptiness test, so IsEmpty sees a city whose
			/// all-false lists and view fields are already blanked.
			/// </summary>
			public GameProgressResetValues(GameProgress gameProgress)
			{
				this.gameProgress            = gameProgress;
				this.savedUpdatedTimeStamp   = gameProgress.UpdatedTimeStamp;
				this.savedLastTimeSeen       = gameProgress.LastTimeSeen;
				this.savedLevelAttemptsStatistics = gameProgress.LevelAttemptsStatistics;
				this.savedCityDataMap        = gameProgress.GetDataForFlowCities();
				// The reskinnable map is copied into a new dictionary, so the loop below can
				// iterate the copy while removing entries from the live map. Restore later assigns
				// the copy back with the removed entries present. A null map stays null.
				this.savedReskinnableCitiesData = gameProgress.ReskinnableCitiesData?.ToDictionary(kv => kv.Key, kv => kv.Value);;
				this.sydneyDataResetValues   = gameProgress.SydneyData != null ? new CityDataResetValues(gameProgress.SydneyData) : null;
				this.savedUptimeDateTime     = gameProgress.UptimeDateTime;
				this.savedUptime             = gameProgress.Uptime;
				this.sessionProgress         = gameProgress.SessionProgress;
				this.activityTracker         = gameProgress.ActiveDaysTracker;

				cityDataResetValues = new();
				foreach (var city in savedCityDataMap)
				{
					cityDataResetValues.Add(new CityDataResetValues(city.Value));
					// An empty flow city is unset in progress here; Restore brings it back through
					// SetDataForFlowCities with the saved map.
					if (city.Value.IsEmpty())
						gameProgress.SetCityDataRaw((City)city.Key, null);
				}
				if (savedReskinnableCitiesData != null)
				{
					foreach (var reskinCity in savedReskinnableCitiesData)
					{
						cityDataResetValues.Add(new CityDataResetValues(reskinCity.Value));
						if (reskinCity.Value.IsEmpty())
							gameProgress.ReskinnableCitiesData.Remove(reskinCity.Key);
					}
				}
				// Sydney data is snapshotted separately above rather than in the city list, so it
				// can be nulled here with the other progress-wide fields.
				gameProgress.UpdatedTimeStamp            = DateTime.MinValue;
				gameProgress.LastTimeSeen                = DateTime.MinValue;
				gameProgress.LevelAttemptsStatistics     = null;
				gameProgress.SydneyData                  = null;
				gameProgress.UptimeDateTime              = DateTime.MinValue;
				gameProgress.Uptime                      = TimeSpan.Zero;
				gameProgress.SessionProgress             = null;
				gameProgress.ActiveDaysTracker           = null;
			}

			/// <summary>
			/// City contents are restored first, then the containers are reattached. If no Sydney
			/// data was saved, SydneyData stays null.
			/// </summary>
			public void Restore()
			{
				foreach (var cityDataReset in cityDataResetValues)
				{
					cityDataReset.Restore();
				}
				sydneyDataResetValues?.Restore();
				gameProgress.SydneyData = sydneyDataResetValues?.GetCityData();
				gameProgress.SetDataForFlowCities(savedCityDataMap);
				gameProgress.ReskinnableCitiesData       = savedReskinnableCitiesData;
				gameProgress.UpdatedTimeStamp            = savedUpdatedTimeStamp;
				gameProgress.LastTimeSeen                = savedLastTimeSeen;
				gameProgress.LevelAttemptsStatistics     = savedLevelAttemptsStatistics;
				gameProgress.UptimeDateTime              = savedUptimeDateTime;
				gameProgress.Uptime                      = savedUptime;
				gameProgress.SessionProgress             = sessionProgress;
				gameProgress.ActiveDaysTracker           = activityTracker;
			}
		}

		public class CityDataResetValues
		{
			private readonly CityData              cityData;
			private readonly List<bool>            keyBuildingStampsClaimed;
			private readonly List<bool>            keyBuildings;
			private readonly List<bool>            shownKeyBuildingsInvitations;
			private readonly List<bool>            timeGates;
			private readonly ProtoVector2          pos;
			private readonly float                 scale;
			private readonly PopupProgress         popupProgress;
			private readonly string                brainCloudEntityId;

			/// <summary>
			/// The four bool lists are copied with ToList, so clearing the live lists below leaves
			/// the snapshot intact.
			/// </summary>
			public CityDataResetValues(CityData cityData)
			{
				this.cityData                   = cityData;
				this.keyBuildingStampsClaimed   = cityData.KeyBuildingStampsClaimed.ToList();
				this.keyBuildings               = cityData.KeyBuildings.ToList();
				this.shownKeyBuildingsInvitations = cityData.ShownKeyBuildingsInvitations.ToList();
				this.timeGates                  = cityData.TimeGates.ToList();
				this.pos                        = cityData.MapViewPos;
				this.scale                      = cityData.MapViewScale;
				this.popupProgress              = cityData.PopupProgress;
				this.brainCloudEntityId         = cityData.BrainCloudEntityId;

				// A list is cleared when every entry is false, which an empty list also passes.
				// For example, [false, false] becomes [], while [false, true] stays as is.
				if (cityData.KeyBuildingStampsClaimed.All(c => !c))
					cityData.KeyBuildingStampsClaimed.Clear();
				if (cityData.KeyBuildings.All(c => !c))
					cityData.KeyBuildings.Clear();
				if (cityData.ShownKeyBuildingsInvitations.All(c => !c))
					cityData.ShownKeyBuildingsInvitations.Clear();
				if (cityData.TimeGates.All(c => !c))
					cityData.TimeGates.Clear();
				cityData.MapViewPos             = null;
				cityData.MapViewScale           = 0;
				cityData.PopupProgress          = new PopupProgress();
				cityData.BrainCloudEntityId     = null;
			}

			public void Restore()
			{
				// The snapshot copies are assigned, so after Restore the city holds new list
				// instances equal in content to the originals, not the original list objects.
				cityData.KeyBuildingStampsClaimed   = this.keyBuildingStampsClaimed;
				cityData.KeyBuildings               = this.keyBuildings;
				cityData.ShownKeyBuildingsInvitations = this.shownKeyBuildingsInvitations;
				cityData.TimeGates                  = this.timeGates;
				cityData.PopupProgress              = this.popupProgress;
				cityData.MapViewPos                 = this.pos;
				cityData.MapViewScale               = this.scale;
				// A missing or infinite position, or an infinite scale, is normalized to null and
				// 0. For example, position (Infinity, 3) with scale 1.5 becomes null and 0. A null
				// position also forces the scale to 0, whatever value was saved.
				if (cityData.MapViewPos == null || float.IsInfinity(cityData.MapViewPos.X) || float.IsInfinity(cityData.MapViewPos.Y) || 
				    float.IsInfinity(cityData.MapViewScale))
				{
					cityData.MapViewPos = null;
					cityData.MapViewScale = 0;
				}
				cityData.BrainCloudEntityId         = this.brainCloudEntityId;
			}

			public CityData GetCityData()
			{
				return cityData;
			}
		}

		/// <summary>
		/// Holds per-city checksums, keyed by City for regular cities and by name for reskinnable
		/// ones.
		/// </summary>
		private class GameProgressChecksums
		{
			private Dictionary<City, int>   citiesChecksums = new Dictionary<City, int>();
			private Dictionary<string, int> reskinnableCitiesChecksums = new Dictionary<string, int>();

			private class ConflictDuringCalculationCitiesChecksumsException: Exception
			{
				public ConflictDuringCalculationCitiesChecksumsException()
				:base("Trying to calculate checksum of the same city data twice and second time has different checksum")
				{
				}
			}

			/// <summary>
			/// Cities in CitiesBeforeCityDataMap are hashed first, then each key of CityDataMap,
			/// both through GetCityDataRaw. A city present in both is therefore hashed twice, which
			/// WriteCityDataChecksum accepts when both results match.
			/// </summary>
			public GameProgressChecksums(GameProgress progress)
			{
				foreach (var city in GameProgress.CitiesBeforeCityDataMap)
				{
					var cityData = progress.GetCityDataRaw(city);
					WriteCityDataChecksum(citiesChecksums, city, cityData);
				}
				foreach (var kv in progress.CityDataMap)
				{
					var city = (City) kv.Key;
					var cityData = progress.GetCityDataRaw(city);
					WriteCityDataChecksum(citiesChecksums, city, cityData);
				}
				foreach (var kv in progress.ReskinnableCitiesData)
				{
					WriteCityDataChecksum(reskinnableCitiesChecksums, kv.Key, kv.Value);
				}
			}
			
			private CityDataResetValues ResetValuesThatShouldBeIgnoredInChecksumCalculation(CityData cityData)
			{
				var stateToReset = new CityDataResetValues(cityData);
				return stateToReset;
			}
			
			/// <summary>
			/// Hashes the city with its ignored fields blanked and restores them right after, so
			/// the live city data is unchanged on return. Null city data and checksums equal to
			/// EmptyCityDataCheckSum are left out, so an empty city has no entry at all.
			/// </summary>
			private void WriteCityDataChecksum<T>(Dictionary<T, int> checksums, T key, CityData cityData)
			{
				if (cityData != null)
				{
					var stateToReset = ResetValuesThatShouldBeIgnoredInChecksumCalculation(cityData);
					int checksum = The.Persistence.CalcObjectCheckSum(cityData);
					stateToReset.Restore();

					if (checksum != CityData.EmptyCityDataCheckSum)
					{
						// A repeated key with the same checksum is kept silently; a different
						// checksum is logged and thrown as a conflict.
						if (!checksums.TryAdd(key, checksum))
						{
							if (checksums.TryGetValue(key, out var existingChecksum))
							{
								if (existingChecksum != checksum)
								{
									Logger.Write($"Trying to calculate checksum of the same city data twice and second time has different checksum: {key}, {existingChecksum} != {checksum}");
									throw new ConflictDuringCalculationCitiesChecksumsException();
								}
							}
							else
							{
								Logger.Write($"Failed to add checksum({checksum}) for {key}");
								throw new Exception($"Failed to add new checksum to the list");
							}
						}
					}
				}
			}

			/// <summary>
			/// Only keys in the local set are considered, so a city present only on the server is
			/// never reported. With a null server, every local city is returned. For example, local
			/// {A:5, B:7, C:9} against server {A:5, B:8} gives B (different) and C (missing).
			/// </summary>
			public static (List<City>, List<string>) CalcDiff(GameProgressChecksums local, GameProgressChecksums server)
			{
				var cities = new List<City>();
				foreach (var needToUpload in local.citiesChecksums)
				{
					if (server == null || !server.citiesChecksums.TryGetValue(needToUpload.Key, out var existingChecksum) || needToUpload.Value != existingChecksum)
					{
						cities.Add(needToUpload.Key);
					}
				}

				var reskinnableCities = new List<string>();
				foreach (var needToUpload in local.reskinnableCitiesChecksums)
				{
					if (server == null || !server.reskinnableCitiesChecksums.TryGetValue(needToUpload.Key, out var existingChecksum) || needToUpload.Value != existingChecksum)
					{
						reskinnableCities.Add(needToUpload.Key);
					}
				}
				return (cities,  reskinnableCities);
			}
		}
		
		/// <summary>
		/// Keeps a success and a failure callback together with their callback object and RaveId as
		/// one unit.
		/// </summary>
		private class WrapperCallback
		{
			public readonly string                   RaveId;
			public readonly BrainCloud.SuccessCallback SuccessCallback;
			public readonly BrainCloud.FailureCallback FailureCallback;
			public readonly object                     CallbackObject;

			public WrapperCallback(BrainCloud.SuccessCallback successCallback, BrainCloud.FailureCallback failureCallback, object callbackObject, string raveId)
			{
				SuccessCallback = successCallback;
				FailureCallback = failureCallback;
				CallbackObject  = callbackObject;
				RaveId = raveId;
			}
		}
		
		/// <summary>
		/// Holds the outcome of an account deletion: an error text, an overall result and three
		/// separate flags.
		/// </summary>
		public class DeleteUserAccountsTaskResult
		{
			// ReSharper disable once InconsistentNaming
			public string Error;
			public bool Result;
			public bool LeanplumAccountDeleted;
			public bool BrainCloudAccountDeleted;
			public bool UserMarkedForDeletion;
		}
	}
}
