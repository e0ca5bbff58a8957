/*
 * Progress states for map characters and buildings. Every enum here starts at NonExistent and ends
 * at Done, so a zero default value means NonExistent.
 */
namespace Match.ScreensAndDialogs.Map
{
	public enum DiverStatus
	{
		NonExistent,
		NotShownYet,
		Collecting,
		Reward,
		Done,
	}

	public enum DozerStatus
	{
		NonExistent,
		NotShownYet,
		Building,
		Done,
	}

	public enum GGGStatus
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
		Done,
	}

	/// <summary>
	/// Paint and pipe buildings have no NotShownYet, so Collecting is 1 here rather than 2.
	/// </summary>
	public enum PaintBuildingStatus
	{
		NonExistent,
		Collecting,
		Done,
	}

	public enum PipeBuildingStatus
	{
		NonExistent,
		Collecting,
		Done,
	}

	public enum RobotStatus
	{
		NonExistent,
		NotShownYet,
		Collecting,
		Done,
	}

	public enum SeaManStatus
	{
		NonExistent,
		NotShownYet,
		Waving,
		Beam,
		Done,
	}

	public enum TouristStatus
	{
		NonExistent,
		NotShownYet,
		Collecting,
		Reward,
		Done,
	}

	public enum TrainStationStatus
	{
		NonExistent,
		NotShownYet,
		Collecting,
		Done,
	}
}
