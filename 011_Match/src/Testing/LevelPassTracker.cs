/*
 * Collects level play summaries while tracking is enabled and exports them as a tab-separated
 * table. Toggle creates or discards the record list. Log appends to that list only while tracking
 * is on. ToCsv writes one header row followed by one row per summary, with columns in a fixed
 * order. SaveToDesktop writes that text to a time-stamped file on the desktop.
 */
using System;
using Lime;
using System.IO;
using System.Collections.Generic;
using System.Text;
using Match.Analytics.Types;

namespace Match.Testing
{
	public class LevelPassTracker
	{
		public static bool Enabled = false;
		/// <summary>
		/// Null whenever tracking is disabled; Toggle creates it when enabling and drops it when
		/// disabling.
		/// </summary>
		private static List<LevelPlaySummary> records;
		
		/// <summary>
		/// Disabling discards every collected record, so export before toggling off.
		/// </summary>
		public static void Toggle()
		{
			Enabled = !Enabled;
			if (Enabled) {
				records = new List<LevelPlaySummary>();
			} else {
				records.Clear();
				records = null;
			}
		}

		/// <summary>
		/// Every cell, including the last in a row, is followed by a tab, and AppendLine ends each
		/// row. The header and row sequences must stay in the same order, or columns shift under
		/// the wrong titles.
		/// </summary>
		public static string ToCsv()
		{
			StringBuilder builder = new StringBuilder();
			AddLine(ref builder, "Username");
			AddLine(ref builder, "Level");
			AddLine(ref builder, "Tier");
			AddLine(ref builder, "Difficulty");
			AddLine(ref builder, "Attempt");
			AddLine(ref builder, "Level helper enabled");
			AddLine(ref builder, "Current level helper");
			AddLine(ref builder, "Result");
			AddLine(ref builder, "Initial goals");
			AddLine(ref builder, "Remaining goals");
			AddLine(ref builder, "Goal completion");
			AddLine(ref builder, "Goal completion %");
			AddLine(ref builder, "Bricks");
			AddLine(ref builder, "Hats");
			AddLine(ref builder, "Pink gems");
			AddLine(ref builder, "Total bricks");
			AddLine(ref builder, "Total hats");
			AddLine(ref builder, "Total pink gems");
			AddLine(ref builder, "Turns used");
			AddLine(ref builder, "Turns left");
			AddLine(ref builder, "Total moves");
			AddLine(ref builder, "Elapsed time");
			AddLine(ref builder, "Time left");
			AddLine(ref builder, "Total time");
			AddLine(ref builder, "Real time used");
			AddLine(ref builder, "Total score");
			AddLine(ref builder, "Score after cascade");
			AddLine(ref builder, "Tiles");
			AddLine(ref builder, "Cornerstones");
			AddLine(ref builder, "Earned linear bonuses");
			AddLine(ref builder, "Earned bomb bonuses");
			AddLine(ref builder, "Earned lighting bonuses");
			AddLine(ref builder, "Bonuses used on marble");
			AddLine(ref builder, "Bonuses used on bonus");
			AddLine(ref builder, "Lightings used on lighting");
			AddLine(ref builder, "Cheats used");
			builder.AppendLine();
			// With tracking disabled, only the header row is produced.
			if (records is null) {
				return builder.ToString();
			}
			foreach (var record in records) {
				AddLine(ref builder, record.UserName);
				AddLine(ref builder, record.LevelTitle);
				AddLine(ref builder, record.Tier);
				AddLine(ref builder, record.Difficulty);
				AddLine(ref builder, record.Attempt);
				AddLine(ref builder, record.IsLevelHelperEnabled);
				AddLine(ref builder, record.CurrentLevelHelper);
				AddLine(ref builder, record.Result);
				AddLine(ref builder, record.InitialGoals);
				AddLine(ref builder, record.RemainingGoals);
				AddLine(ref builder, record.GoalCompletion);
				AddLine(ref builder, record.GoalCompletionPercent);
				AddLine(ref builder, record.EngineringScore);
				AddLine(ref builder, record.ScienceScore);
				AddLine(ref builder, record.AesteticScore);
				AddLine(ref builder, record.EngineringScoreTotal);
				AddLine(ref builder, record.ScienceScoreTotal);
				AddLine(ref builder, record.AesteticScoreTotal);
				AddLine(ref builder, record.TurnsUsed);
				AddLine(ref builder, record.TurnsLeft);
				// Total moves is derived, for example 20 used plus 5 left gives 25.
				AddLine(ref builder, record.TurnsLeft + record.TurnsUsed);
				AddLine(ref builder, record.ElapsedTime);
				// Time left is the limit minus the elapsed time, for example 120 minus 45 gives
				// 75.
				AddLine(ref builder, record.TimeLimit - record.ElapsedTime);
				AddLine(ref builder, record.TimeLimit);
				// Measured from the summary's starting time to the moment of export, not to the
				// end of the level.
				AddLine(ref builder, (DateTime.Now - record.StartingTime).TotalSeconds);
				AddLine(ref builder, record.Score);
				AddLine(ref builder, record.CascadeScore);
				AddLine(ref builder, record.TileScore);
				AddLine(ref builder, record.CornerstoneScore);
				AddLine(ref builder, record.EarnedLinearBonuses);
				AddLine(ref builder, record.EarnedBomb3x3Bonuses);
				AddLine(ref builder, record.EarnedLightningBonuses);
				AddLine(ref builder, record.UsedBonusOnMarble);
				AddLine(ref builder, record.UsedBonusOnBonus);
				AddLine(ref builder, record.UsedLightningOnLightningBonus);
				AddLine(ref builder, record.CheatsUsed);
				builder.AppendLine();
			}
			return builder.ToString();
		}

		static char separator = '\t';
		
		/// <summary>
		/// StringBuilder.Append(object) writes the value's ToString text, and a null value appends
		/// nothing, leaving an empty cell.
		/// </summary>
		private static void AddLine(ref StringBuilder builder, object obj)
		{
			builder.Append(obj);
			builder.Append(separator);
		}

		public static void Log(LevelPlaySummary summary)
		{
			if (!Enabled) {
				return;
			}
			records.Add(summary);
		}

		/// <summary>
		/// The file name has minute resolution, so two saves within the same minute write the same
		/// path and WriteAllText replaces the earlier file.
		/// </summary>
		public static void SaveToDesktop()
		{
			if (!Enabled) {
				return;
			}
			
			string myDocs = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
			string fileName = $"GD_LevelsPassTracker_{DateTime.Now:dd_MM_yyyy_HH_mm}.tsv";
			string file = Path.Combine(myDocs, fileName);
			string contents = ToCsv();
			File.WriteAllText(file, contents);
		}
	}
}
