using Lime;

namespace Match.BoardItems
{
	/// <summary>
	/// Shallow copy through Clone, so Visual is shared with the original.
	/// </summary>
	public class HiddenObject: AreaBoardItem
	{
		//RenderAboveItems fixes issues with different rotations between object and items possibly covering the object.
		//For example: A vertically rotated object with a width of 4 and height of 3 would be partly invisible behind items widget.
		public bool RenderAboveItems;
		public string Id;
		public HiddenObjectType Type;
		public bool Rotated;
		public bool Collected;
		public IntVector2 SizeUnrotated;

		/// <summary>
		/// Shallow copy; reference fields such as Visual are shared.
		/// </summary>
		public HiddenObject Clone()
		{
			return (HiddenObject) MemberwiseClone();
		}
	}
}
