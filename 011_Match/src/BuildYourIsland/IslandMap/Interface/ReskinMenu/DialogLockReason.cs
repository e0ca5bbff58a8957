namespace Match.BuildYourIsland.IslandMap.Interface.ReskinMenu
{
	/// <summary>Bits of a button's enable mask, one a reason to lock it.</summary>
	public static class DialogLockReason
	{
		/// <summary>Locked until the skin purchase tutorial ends (the bit that tutorial releases).</summary>
		public const int Tutorial = 1;
	}
}
