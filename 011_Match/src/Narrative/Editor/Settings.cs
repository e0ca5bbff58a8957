/*
 * Constant layout, zoom and colour values for the narrative node editor. They are
 * expression-bodied properties, so each read builds a fresh value, such as a new Color4.
 */
using Lime;

namespace Match.Narrative.Editor
{
	public static class Settings
	{
		/// <summary>
		/// Layout numbers for nodes and their container: a count per column, plus padding and
		/// spacing.
		/// </summary>
		public static int NodesPerColumn => 8;
		public static float NodeContainerPadding => 80;
		public static float NodeVerticalSpacing => 50;
		public static float NodeHorizontalSpacing => 100;

		/// <summary>
		/// Zoom steps by 0.05 on each axis within the range 0.1 to 3.
		/// </summary>
		public static Vector2 ZoomFactor => Vector2.One * 0.05f;
		public static Vector2 MinZoom => Vector2.One * 0.1f;
		public static Vector2 MaxZoom => Vector2.One * 3;

		public static Color4 LinkInProgressColor =>
			new Color4(0xB2, 0x66, 0xFF);

		public static Color4 DetachedNodeLinkColor =>
			new Color4(0xFF, 0xBF, 0x66);

		public static Color4 AttachedNodeLinkColor =>
			new Color4(0x9B, 0xFF, 0x00);

		/// <summary>
		/// Thickness, end-point radius and spline step for drawn links between nodes.
		/// </summary>
		public static float NodeLinkThickness => 5;
		public static float NodeLinkEndPointRadius => 6;
		public static float NodeLinkSplineStep => 10;

		public static Color4 CellBorderColor =>
			new Color4(0x7A, 0x7A, 0x7A);

		public static Color4 InnerCellBorderColor =>
			new Color4(0x83, 0x83, 0x83);

		public static Color4 InnerCellColor =>
			new Color4(0x8C, 0x8C, 0x8C);
	}
}
