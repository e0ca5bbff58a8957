/*
 * Logging categories as bit flags, so severities and subsystem channels combine into one mask with
 * bitwise OR.
 */
using System;

namespace Match
{
	[Flags]
	public enum LogLevel
	{
		None = 0,
		Debug = 1 << 0,
		Trace = 1 << 1,
		Info = 1 << 2,
		Warning = 1 << 3,
		Error = 1 << 4,
		Fatal = 1 << 5,
		GameBox = 1 << 6,
		Script = 1 << 7,
		Engine = 1 << 8,
		DataTracking = 1 << 9,
		BrainCloud = 1 << 10,
		M3Tests = 1 << 11,
		FPS = 1 << 12,
		Message = 1 << 13,
		ERR = 1 << 14,
		RealWarning = 1 << 15,
		Status = 1 << 16,
		Stats = 1 << 17,
		Persistence = 1 << 18,
		Orange = 1 << 19,
		Localization = 1 << 20,
		Http = 1 << 21,
		Generator = 1 << 22,
		Critical = 1 << 23,
		Asset = 1 << 24,
		Analytics = 1 << 25,
		/// <summary>
		/// In two's complement -1 has every bit set, so All matches every flag above.
		/// </summary>
		All = -1
	}
}
