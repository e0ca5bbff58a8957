/*
 * Marks an enum field with an identifier, a message and an optional resource amount, which can be
 * scaled by a configured multiplier once a city is completed.
 */
using Lime;
using System;
using System.Net.NetworkInformation;

namespace Match
{
	[AttributeUsage(AttributeTargets.Field)]
	public class FBRequestAttribute : Attribute
	{
		public string Id { get; protected set; }
		public string Message { get; protected set; }
		public int ResourceValue { get; protected set; }

		public FBRequestAttribute(string id, string message, int resourceValue = 0)
		{
			Id = id;
			Message = message;
			ResourceValue = resourceValue;
		}

		/// <summary>
		/// Multiplies ResourceValue by The.Config.TokyoResourceMultiplier when SydneyData reports
		/// its city completed, otherwise by 1; for example 2000 with a multiplier of 3 gives 6000.
		/// </summary>
		public int GetAdjustedResourceValue()
		{
			bool tokyoCompleted = The.Progress.SydneyData.IsCityCompleted();
			int multiplier = tokyoCompleted ? The.Config.TokyoResourceMultiplier : 1;
			return ResourceValue * multiplier;
		}
	}
}
