/*
 * Status enums for map characters and buildings. Each starts at NonExistent, so a
 * default-initialized field reads as NonExistent. Most go through NotShownYet, then an active
 * phase, then Done.
 */
namespace Match.ScreensAndDialogs.Map
{
	public enum DozerStatus
	{
		NonExistent,
		NotShownYet,
		Building,
		Done
	};

	/// <summary>
	/// Unlike most statuses here, the pipe and paint ones have no NotShownYet step.
	/// </summary>
	public enum PipeBuildingStatus
	{
		NonExistent,
		Collecting,
		Done,
	}

	public enum PaintBuildingStatus
	{
		NonExistent,
		Collecting,
		Done,
	}

	public enum TouristStatus
	{
		NonExistent,
		NotShownYet,
		Collecting,
		Reward,
		Done
	};

	public enum TrainStationStatus
	{
		NonExistent,
		NotShownYet,
		Collecting,
		Done
	};


	public enum SeaManStatus
	{
		NonExistent,
		NotShownYet,
		Waving,
		Beam,
		Done
	};


	public enum GGGStatus
	{
		NonExistent,
		NotShownYet,
		Collecting,
		Reward,
		Done,
	}

	public enum DiverStatus
	{
		NonExistent,
		NotShownYet,
		Collecting,
		Reward,
		Done,
	}

	public enum HippieStatus
	{
		NonExistent,
		NotShownYet,
		Collecting,
		Reward,
		Done
	}

	public enum RobotStatus
	{
		NonExistent,
		NotShownYet,
		Collecting,
		Done,
	}
}
