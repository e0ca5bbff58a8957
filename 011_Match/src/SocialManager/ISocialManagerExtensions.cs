using System;

namespace Match
{
	public static class ISocialManagerExtensions
	{
		/// <summary>Whether this platform's social SDK has started.</summary>
		public static bool IsRaveInitialized(this SocialManager.ISocialManager socialManager) => OperatingSystem.IsAndroid()
			? Com.Dalrivel.Belvadex.Bfgreporting.BfgRave.SharedInstance().IsRaveInitialized
			: CyvaRio.bfgRave.IsRaveInitialized;
	}
}
