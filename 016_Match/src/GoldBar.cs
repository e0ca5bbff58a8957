using System;
using Lime;

namespace Match
{
	/// <summary>
	/// This structure defines what and how abstract game element (coin, diamond, clock, something else) should be shown
	/// and manipulated
	/// </summary>
	public class GoldBar
	{
		/// <summary>
		/// Widget that holds visual representation of an element in a shop
		/// </summary>
		/// <value>The icon.</value>
		public Widget Icon;
		/// <summary>
		/// Called to update icon's number
		/// </summary>
		public Action <int> AmountUpdater;
		/// <summary>
		/// Called after item was delivered (purchased somewhere, earned as bonus, etc)
		/// </summary>
		public Action ItemDeliveryHandler;
	}
}
