namespace Match
{
	public static class Misc
	{
		/// <summary>Upgrades a resource farm takes: config gives capacities for levels 1-3 and two upgrade costs.</summary>
		public const int ResourceFarmMaxLevel = 2;
	}
}
