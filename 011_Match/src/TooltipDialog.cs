using System.Linq;

namespace Match
{
	/// <summary>A hint shown as a dialog; CloseTooltip closes whichever hint is open.</summary>
	public abstract class TooltipDialog : Dialog
	{
		public static void CloseTooltip()
		{
			foreach (var d in VisibleDialogs.OfType<TooltipDialog>().ToList())
			{
				d.Close();
			}
		}
	}
}
